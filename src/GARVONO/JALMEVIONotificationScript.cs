/*
 * On Start, asks an Android Java class for a push token, passing this GameObject's name and the
 * sender id. GetAndroidPushToken stores the token in EvraNexAPIClient.HexDeviceTotken and asks the
 * same class for the scene name, which GetSceneName stores in the static PushSceneName. A launch
 * dictionary can also set PushSceneName from its "sceneName" key.
 */
using System;
using UnityEngine;

namespace GARVONO
{
    public class JALMEVIONotificationScript : MonoBehaviour
    {
		[HideInInspector]
		public string AD_SenderID = "YOUR_GCM_SENDER_ID";//Main Server SenderID
        private float tokenStartTime;

		public static bool IsSetNextScene;

		// Scene Name for starting.
        public static string PushSceneName = string.Empty;
        private bool isUniqueIDHasValue;

        /// <summary>
        /// Seconds elapsed since Awake, measured with Time.time.
        /// </summary>
        private float tokenPastTime
        {
            get
            {
                return (Time.time - tokenStartTime);
            }
        }

        // Use this for initialization
        void Awake()
        {
           tokenStartTime = Time.time;
        }

        void Start()
        {
            isUniqueIDHasValue = false;

			AndroidJavaObject jo = new AndroidJavaObject ("com.jalmevio.furubokkosea.MBXGCM");
			jo.Call("GetAndroidPushToken",gameObject.name,AD_SenderID);
        }

		public void remoteNotificationReceivedAtLaunchEvent(System.Collections.IDictionary dic)
        {
        	// Keys other than "sceneName" are ignored, and the value is stored through ToString.
        	if(dic.Contains("sceneName"))
			{
        		PushSceneName = dic["sceneName"].ToString();
			}
        }
        
		// Update is called once per frame
        void Update()
        {
        }
        
        
        public void GetAndroidPushToken(string token)
        {
            EvraNexAPIClient.HexDeviceTotken = token;
			AndroidJavaObject jo = new AndroidJavaObject ("com.jalmevio.furubokkosea.MBXGCM");
			jo.Call("GetSceneName",gameObject.name);
        }
        
        public void GetSceneName(string sceneName)
        {
        	PushSceneName = sceneName;
        }

    }
}
