/*
 * Popup confirming the chosen starter party. The character window fills it with the party faces,
 * the user name and the type, and pressing register sends that type to the server. On success the
 * popup closes and hands control back to the owning window's FinishCharacterSelect. If a fatal
 * error popup closes, the tutorial is turned off and this popup closes.
 */
using UnityEngine;
using System.Collections.Generic;

public class DRTutorialRegistrationPopup : DRPopUpWindowBase
{
	public UILabel UserName;
	public List<UITexture> PartyTextureList = new List<UITexture>();
	public DRTutorialUserCharacterRegist TutorialWindow;
	public DRData.EInitialUnitsType SelectType;
	#region MonoBehaviour methods

	void Update()
	{
		// The Android back key behaves like the popup's back button.
		if(IsPushingAndroidBackButton())
		{
			OnPushBuckButton();
		}
	}
	
	#endregion
	
	//--------------------------------------------
	// Public methods
	//--------------------------------------------
	#region Public methods
	
	public void OnPushBuckButton()
	{
		DRPopUpUtility.Close(Settings);
		// Restores the full white tint, undoing the half grey that the character window applies
		// when it opens this popup.
		Color NormalColor = new Color(1.0f,1.0f,1.0f);
		DRTutorialUtility.SetTutorialWindowColor(NormalColor);
	}

	public void OnPushRegistButton()
	{
		DRPutTutorialInitialUnitNetworkCtrl NetworkCtrl
			= DRCommunicationManager.StartCommunication(DRConstant.ECommunicationType.PutTutorialInitialUnit) as DRPutTutorialInitialUnitNetworkCtrl;
		DRNetworkEventDefault Event = new DRNetworkEventDefault();
		Event.OnSuccess = OnSuccessSelectInitialUnit;
		Event.OnCloseFatalPopUp = OnCloseFatalPopUp;
		// The type sent is whatever InitializeType last stored.
		NetworkCtrl.Init(SelectType, Event);
	}
	#endregion

	//--------------------------------------------
	// Private methods
	//--------------------------------------------
	#region Private methods
	
	private void OnSuccessSelectInitialUnit()
	{
		DRPopUpUtility.Close(Settings);
		// TutorialWindow is set by the window that spawned this popup, before the popup is shown.
		TutorialWindow.FinishCharacterSelect();
	}


	private void OnCloseFatalPopUp()
	{
		DRTutorialUtility.DisableTutorial();
		DRPopUpUtility.Close(Settings);
	}
	#endregion

	//--------------------------------------------
	// Public methods
	//--------------------------------------------
	#region Public methods

	public void InitializePartyList(DRData.DRDataInitialUnitGroup GroupData)
	{
		// Texture i gets UnitList[i], starting at 0, so the group must hold at least as many units
		// as there are textures.
		for(int Search = 0;Search < PartyTextureList.Count;++Search)
		{
			DRUtility.AsyncLoadAssetBundle(DRConstant.DetailedAssetBundleType.TexUnitFace, GroupData.UnitList[Search], PartyTextureList[Search]
				, null);
		}
	}

	public void InitializeUserName()
	{
		// This is the name stored after the name-registration request succeeded.
		UserName.text = DRTemporaryGameData.NewUserRegistData.UserName;
	}

	public void InitializeType(DRData.EInitialUnitsType type)
	{
		SelectType = type;
	}
	#endregion
}
