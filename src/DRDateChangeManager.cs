/*
 * When OnStartScene is called, clears the user's yell information and, after half a second, shows
 * a single-button date change popup whose back key maps to that button. Pressing it starts the
 * pre-resource download communication. On success the same popup is closed and the resource
 * download scene is pushed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DRDateChangeManager : MonoBehaviour {

	private DRCommonPopUpMessageBox.Settings DateChangePopupSettings = null;

	/// <summary>
	/// ダウンロード通信.
	/// </summary>
	DRPreResourceDownloadSceneCommunication PreCommunication;
	
	void OnStartScene(){

		DRData.DRDataManager.Instance.UserManager.ClearYellInformation();

		StartCoroutine(WaitPopUpCreate());

	}

	IEnumerator WaitPopUpCreate(){

		yield return new WaitForSeconds(0.5f);

		// The settings object is kept in a field so OnSuccess can close this exact popup.
		DateChangePopupSettings = DRPopUpUtility.GetDefaultPopupMessageBoxSettings();

		DRCommonPopUpFrameBase.OnClickDelegateType OnDateChangePopupClick = delegate(DRCommonPopUpFrameBase popupBox, DRCommonPopUpUIBase.EButtonType buttonType) {
			// Each press creates and starts a new communication object, replacing the previous
			// reference.
			PreCommunication = new DRPreResourceDownloadSceneCommunication(OnSuccess,null);
			PreCommunication.Init();
		};

		DateChangePopupSettings.UseDarkFade = false;
		DateChangePopupSettings.NumberOfButtons = DRCommonPopUpUIBase.EButtonNumber.One;
		DateChangePopupSettings.Button1Style = DRCommonPopUpFrameBase.EButtonStyle.Green;
		DateChangePopupSettings.Button1Text = Localization.Get ("Common_Ok");
		DateChangePopupSettings.BackButtonType = DRCommonPopUpUIBase.EBackKeyButtonType.Button1;
		DateChangePopupSettings.Message = Localization.Get ("Common_Date_Change");
		DateChangePopupSettings.OnClickDelegate = OnDateChangePopupClick;

		DRPopUpUtility.Add (DateChangePopupSettings);
	}

	void OnSuccess(){
		DRPopUpUtility.Close (DateChangePopupSettings);
		DRSceneTransCtrl.Inst.PushScene("ResourceDownloadScene", DRFadeManager.FadeType.DarkFade, true, false);
	}

}
