/*
 * After the scene starts and a half-second wait, shows a Yes/No popup with the number of Yell
 * received during the last battle. The click handler remembers the button and closes the popup;
 * the close handler then acts on it. Yes fetches presents and opens PresentBoxScene; No returns to
 * the quest-finish back scene.
 */
using UnityEngine;
using System.Collections;
using DRData;

public class DRYellReceivingNotice : MonoBehaviour
{
	private		DRCommonPopUpMessageBox.Settings ReceivingNoticePopupSettings									= null;
	/// <summary>
	/// Defaults to Button1 and is overwritten by the click handler before the close handler reads
	/// it.
	/// </summary>
	private		DRCommonPopUpUIBase.EButtonType	 NowClickButtonType												= DRCommonPopUpUIBase.EButtonType.Button1;

	private void OnStartScene()
	{
		StartCoroutine(WaitPopUpCreate(0.5f));
	}

	public void OnClickStaminaRecoveryPopUp(DRCommonPopUpFrameBase popupFrame, DRCommonPopUpUIBase.EButtonType buttonType)
	{
		NowClickButtonType = buttonType;
		DRPopUpUtility.Close(ReceivingNoticePopupSettings);
	}

	public void OnCloseStaminaRecoveryPopUp()
	{
		if (NowClickButtonType == DRCommonPopUpUIBase.EButtonType.Button1)
		{
			var networkCtrl		= DRCommunicationManager.StartCommunication(DRConstant.ECommunicationType.GetUserPresents, false, false) as DRGetUserPresentsNetworkCtrl;
			DRNetworkEventDefault networkEvent	= new DRNetworkEventDefault();
			networkEvent.OnSuccess				= OnSuccessGiftBox;
			networkCtrl.Init(networkEvent);
		}
		else
		{
			// Falls back to MainQuestCategoryScene when no back scene name is stored.
			var backScene = !string.IsNullOrEmpty(DRTemporaryGameData.DRQuestSelectData.QuestFinishBackSceneName)
							? (DRTemporaryGameData.DRQuestSelectData.QuestFinishBackSceneName)
							: "MainQuestCategoryScene";

			// Each over-check returns true when it has taken over the scene change, in which case
			// the plain change below is skipped.
			if (DRCommonUIUtility.ChangeSceneWithUnitOverCheck(backScene)) { return; }
			if (DRCommonUIUtility.ChangeSceneWithEquipmentOverCheck(backScene))	{ return; }

			DRCommonUIUtility.ChangeScene(backScene);
		}
	}

	private IEnumerator WaitPopUpCreate(float waitTime)
	{
		yield return new WaitForSeconds(waitTime);

		ReceivingNoticePopupSettings					= DRPopUpUtility.GetDefaultPopupMessageBoxSettings();
		ReceivingNoticePopupSettings.NumberOfButtons	= DRCommonPopUpUIBase.EButtonNumber.Two;
		ReceivingNoticePopupSettings.Message			= string.Format(Localization.Get("Yell_ReceivingNotice_Message"), DRTemporaryGameData.Network.ReceiveYellCountDuringLastBattle.ToString());
		ReceivingNoticePopupSettings.MessageSize		= 24.0f;
		ReceivingNoticePopupSettings.Button1Text		= Localization.Get("Common_Yes");
		ReceivingNoticePopupSettings.Button2Text		= Localization.Get("Common_No");
		// The back key acts as No, leading to the back-scene path.
		ReceivingNoticePopupSettings.BackButtonType		= DRCommonPopUpUIBase.EBackKeyButtonType.Button2;
		ReceivingNoticePopupSettings.PriorityLevel		= DRCommonPopUpUIBase.EPriorityLevel.System;
		ReceivingNoticePopupSettings.OnClickDelegate	= OnClickStaminaRecoveryPopUp;
		ReceivingNoticePopupSettings.OnCloseDelegate	= OnCloseStaminaRecoveryPopUp;
		DRPopUpUtility.Add(ReceivingNoticePopupSettings);
	}


	/*******************
	 * Communication   *
	 *******************/

	private void OnSuccessGiftBox()
	{
		DRCommonUIUtility.ChangeScene("PresentBoxScene");
	}
}
