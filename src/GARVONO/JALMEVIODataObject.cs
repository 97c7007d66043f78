/*
 * Keeps the SDK's session and device data on one GameObject that survives scene loads: the first
 * instance to run Start registers itself, and any later instance destroys its own GameObject. It
 * copies the language into the static CurrentLang, decodes Base64 in-app data, and routes a scene
 * name from a push notification either to the boot title tap handler or to the scene transition
 * controller. Many fields are static, so other classes can read them without holding a reference.
 */
using UnityEngine;
using System.Text;
using System;

namespace GARVONO
{
    public class JALMEVIODataObject : MonoBehaviour
    {
        public static string CurrentLang;

        [HideInInspector]
        public string JALMEVIOUserID = string.Empty,
                      JALMEVIOSessionKey = string.Empty,
                      JALMEVIOPlatform = string.Empty;
        public string JALMEVIOGameID = string.Empty,
                      JALMEVIOLang = string.Empty,
                      JALMEVIOCountryID = string.Empty,
                      JALMEVIOGameVersion = string.Empty;
        public string MBXinapp_data { get; private set;}
        [HideInInspector]
        public string GARVONOVersion = string.Empty;
        [HideInInspector]
        public byte[] JALMEVIODeviceToken;
        [HideInInspector]
        public string JALMEVIODeviceHash = string.Empty;
        [HideInInspector]
        public string JALMEVIOHexDeviceToken = string.Empty;
        [HideInInspector]
        public int JALMEVIORequestCode;
        [HideInInspector]
        public string JALMEVIOAndroidPackageID;
        [HideInInspector]
        public string IsFacebookEnable;

        [HideInInspector]
        public static bool IsBindingAccount;

        private static JALMEVIODataObject singletonObj;
        private static bool isDestroy;
        public static bool IsFullPrinevoSessionExpired=false;
		// fullPrinevo static data.
		public static string fullPrinevoUserAgent=string.Empty;
		public static string fullPrinevoSSID=string.Empty;
		public static string fullPrinevoBaseHash=string.Empty;
		public static string fullPrinevoDBPath=string.Empty;
		public static int fullPrinevoPurchaseRate=10;
		public static string PushSceneName=string.Empty;
		public static bool fullPrinevoIsTutorialEnd=true;
		public static string fullPrinevoCurrency=string.Empty;

        void Start()
        {
            // The check runs in Start, so a duplicate stays alive until its own Start runs and
            // destroys it.
            if (singletonObj == null)
            {
                singletonObj = this;

                DontDestroyOnLoad(this.gameObject);

                CurrentLang = singletonObj.JALMEVIOLang;
            }
            else
                DestorySelf();
        }

        public void AddAndroidInAppData(string inapp_data)
        {
            // Throws FormatException if the input is not valid Base64; the decoded bytes are read
            // as UTF-8.
            byte[] base64Bytes = System.Convert.FromBase64String(inapp_data);
            MBXinapp_data = System.Text.Encoding.UTF8.GetString(base64Bytes);
        }

        /// <summary>
        /// Clears the identity and version fields only; the device token, device hash, Android
        /// package id and static fields are kept.
        /// </summary>
        public void ResetValue()
        {
            JALMEVIOUserID = string.Empty;
            JALMEVIOSessionKey = string.Empty;
            JALMEVIOPlatform = string.Empty;
            JALMEVIOGameID = string.Empty;
            JALMEVIOLang = string.Empty;
            JALMEVIOCountryID = string.Empty;
            GARVONOVersion = string.Empty;
            JALMEVIOGameVersion = string.Empty;
            CurrentLang = string.Empty;
            JALMEVIORequestCode = 0;
            MBXinapp_data = string.Empty;
        }

        void Update()
        {
            // Runs every frame while CurrentLang is empty, so after ResetValue it picks up
            // JALMEVIOLang again as soon as that field is set.
            if (CurrentLang == string.Empty)
                CurrentLang = JALMEVIOLang;
        }

        public void DestorySelf()
        {
            // Destroys the whole GameObject, not just this component.
            DestroyObject(this.gameObject);
        }

        public void SetBindingAccount()
        {
            IsBindingAccount = true;
        }
        
        #region notification method
        
        /// <summary>
        /// Records the scene name, then follows one of two paths. "BootTitleScene" triggers a tap
        /// on the title screen found by a fixed hierarchy path, and does nothing more if that path
        /// is absent. For other names, the resource download and battle scenes are never pushed,
        /// and any remaining name goes to PushScene with no fade.
        /// </summary>
        public void remoteNotificationReceivedAtBackground (string pushSceneName)
        {
			PushSceneName = pushSceneName;
			if(pushSceneName == "BootTitleScene")
			{
				JALMEVIONotificationScript.PushSceneName = pushSceneName;
				GameObject root = GameObject.Find("BootTitleSceneRoot/D01 - X2000 - 2DCommonUI/2DUI/01_Default/TapCollision");
				if(root!=null)
			    {
			    	// Start CMN_BootTitle for push judgement.
		    		root.GetComponent<DRBootTitleStartTap>().TapScreen();
		    	}
				return;
			}
			
			if(pushSceneName != "ResourceDownloadScene" && 
			   pushSceneName!= "BattleScene")
				DRSceneTransCtrl.Inst.PushScene(pushSceneName, DRFadeManager.FadeType.None,true,false);
        }
        
        void OnApplicationPause (bool pause)
        {
        	if(pause == false){
				// On resume (pause is false), passes this GameObject's name to the Java class's
				// GetSceneName; the private GetSceneName below takes the scene name and routes it.
				AndroidJavaObject jo = new AndroidJavaObject ("com.jalmevio.furubokkosea.MBXGCM");
				jo.Call("GetSceneName",gameObject.name);
			}
        }
        
        private void GetSceneName(string sceneName)
        {
        	// An empty name means there is no pending scene, so nothing is routed.
        	if(sceneName != string.Empty)
			{
			    remoteNotificationReceivedAtBackground(sceneName);
			}
        }
        
        #endregion
    }
}
