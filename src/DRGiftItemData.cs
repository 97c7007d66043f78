/*
 * Shows one gift box entry and claims it. SettingGiftItemData fills the labels and the icon. A
 * receive click checks unit or equipment capacity, may warn through the gift box manager, then
 * sends a receive request for this present's ID. On success a result popup appears; closing it
 * shuts the gift box when no presents remain, or else asks the manager to rebuild the list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DRGiftItemData : MonoBehaviour
{
	public UILabel ItemNameLabel;

	public UILabel GiftTitleLabel;

	public UILabel GiftRecieveLimitPeriodLabel;

	public UITexture ItemIconTexture;

	private DRCommonPopUpMessageBox.Settings ItemReceivePopUpSetting;

	private DRData.DRDataPresent PresentData;

	private DRGiftBoxManager GiftBoxManager;

	public void SettingGiftItemData(DRData.DRDataPresent presentData, DRGiftBoxManager giftBoxManager)
	{
		PresentData = presentData;
		GiftBoxManager = giftBoxManager;
		InitializeGiftData();
		// Presents with no expiry show the localized none text instead of a period.
		if (PresentData.TimeExpires.HasValue)
		{
			DateTime expireTime = PresentData.TimeExpires.Value;
			expireTime = GARVONO.JALMEVIOUtilities.LocalOffsetTimeAppend(expireTime);
			GiftRecieveLimitPeriodLabel.text = string.Format(Localization.Get("Common_Period"), expireTime.ToString("MM/dd HH:mm"));
		}
		else
		{
			GiftRecieveLimitPeriodLabel.text = Localization.Get("Common_None");
		}
	}

	public void OnItemRecieveButtonClick()
	{
		// Units count as full when owned units reach the cap. Equipment compares unequipped items
		// against its cap and never counts as full when no cap is set.
		bool isUnitStorageFull = DRData.DRDataManager.Instance.UnitManager.PlayerUnitOwnedDict.Count >= DRData.DRDataManager.Instance.UnitManager.UnitCountMyMax;
		int? equipmentCountMyMax = DRData.DRDataManager.Instance.EquipmentManager.EquipmentCountMyMax;
		bool isEquipmentStorageFull = equipmentCountMyMax.HasValue && DRData.DRDataManager.Instance.EquipmentManager.GetEquipedUnitCount(DRData.EEquipmentState.OFF) >= equipmentCountMyMax.Value;
		// Units or equipment that would go over the limit get a warning first. If storage is
		// already full, the claim stops with an alert. Otherwise the manager's alert popup is
		// shown, and the request is sent on close only if IsStartGetPresent is set.
		if (PresentData.Reward.Type == DRData.ERewardType.Unit && DRCommonUIUtility.CheckGetUnitNumOver(PresentData.Reward.Amount))
		{
			if (isUnitStorageFull)
			{
				DRPopUpUtility.CreateAlertPopup(string.Empty, Localization.Get("GiftBox_Already_UnitOver"), Localization.Get("Common_Yes"), DRCommonPopUpFrameBase.EButtonStyle.Green, DRCommonPopUpUIBase.EPriorityLevel.System, null);
				return;
			}
			DRCommonPopUpUIBase.OnCloseDelegateType onCloseDelegate = delegate
			{
				if (GiftBoxManager.IsStartGetPresent)
				{
					OnCommunicationGetPresent();
				}
			};
			GiftBoxManager.CreateAlertPopUp(Localization.Get("GiftBox_AlertMessage"), onCloseDelegate);
		}
		else if (PresentData.Reward.Type == DRData.ERewardType.Equipment && DRCommonUIUtility.CheckGetEquipmentNumOver(PresentData.Reward.Amount))
		{
			if (isEquipmentStorageFull)
			{
				DRPopUpUtility.CreateAlertPopup(string.Empty, Localization.Get("GiftBox_Already_EquipmentOver"), Localization.Get("Common_Yes"), DRCommonPopUpFrameBase.EButtonStyle.Green, DRCommonPopUpUIBase.EPriorityLevel.System, null);
				return;
			}
			DRCommonPopUpUIBase.OnCloseDelegateType onCloseDelegate = delegate
			{
				if (GiftBoxManager.IsStartGetPresent)
				{
					OnCommunicationGetPresent();
				}
			};
			GiftBoxManager.CreateAlertPopUp(Localization.Get("GiftBox_AlertMessage_Equipment"), onCloseDelegate);
		}
		else
		{
			// All other rewards, and units or equipment within the limit, are claimed with no
			// prompt.
			OnCommunicationGetPresent();
		}
	}

	public void OnItemRecievePopUpClose()
	{
		// After a claim, an empty present box closes the whole gift box popup; otherwise the
		// manager rebuilds the entries.
		if (DRData.DRDataManager.Instance.EconomyManager.PresentBox.Count <= 0)
		{
			DRPopUpUtility.Close(GiftBoxManager.Settings);
		}
		else
		{
			GiftBoxManager.CreateGiftItemData();
		}
	}

	private void InitializeGiftData()
	{
		GiftTitleLabel.text = PresentData.Message;
		DRUtility.AsyncLoadAssetBundle(DRConstant.DetailedAssetBundleType.TexItem, PresentData.Reward, ItemIconTexture);
		ItemNameLabel.text = DRCommonUIUtility.GetRewardDataName(PresentData.Reward);
	}

	private void OnCommunicationGetPresent()
	{
		DRPutUserPresentReceiveNetworkCtrl presentReceiveCtrl = DRCommunicationManager.StartCommunication(DRConstant.ECommunicationType.PutUserPresentsReceive) as DRPutUserPresentReceiveNetworkCtrl;
		// The receive call takes a list, which here holds only this present's ID.
		List<long> presentIDs = new List<long>();
		presentIDs.Add(PresentData.ID);
		DRNetworkEvent<DRPutUserPresentReceiveNetworkCtrl.Result> networkEvent = new DRNetworkEvent<DRPutUserPresentReceiveNetworkCtrl.Result>();
		networkEvent.OnSuccess = OnSuccess;
		networkEvent.OnCloseFatalPopUp = OnCloseFatalErrorPopUp;
		presentReceiveCtrl.Init(presentIDs, networkEvent);
	}

	private void OnSuccess(DRPutUserPresentReceiveNetworkCtrl.Result result)
	{
		string message = string.Empty;
		// A non-empty server Alert replaces the localized message. Item rewards are named through
		// GetRewardItemName; other rewards use the reward's Name and Amount.
		if (PresentData.Reward.Type == DRData.ERewardType.Item)
		{
			DRData.DRRewardItem item = PresentData.Reward as DRData.DRRewardItem;
			message = (string.IsNullOrEmpty(result.Alert) ? string.Format(Localization.Get("GiftBox_ItemRecieve_Message_Item"), DRCommonUIUtility.GetRewardItemName(item)) : result.Alert);
		}
		else
		{
			message = (string.IsNullOrEmpty(result.Alert) ? string.Format(Localization.Get("GiftBox_ItemRecieve_Message"), PresentData.Reward.Name, PresentData.Reward.Amount) : result.Alert);
		}
		ItemReceivePopUpSetting = DRPopUpUtility.GetDefaultPopupMessageBoxSettings();
		ItemReceivePopUpSetting.NumberOfButtons = DRCommonPopUpUIBase.EButtonNumber.One;
		ItemReceivePopUpSetting.Message = message;
		ItemReceivePopUpSetting.Button1Text = Localization.Get("GiftBox_RecievePopUp_Btn");
		ItemReceivePopUpSetting.Button1Style = DRCommonPopUpFrameBase.EButtonStyle.Green;
		ItemReceivePopUpSetting.BackButtonType = DRCommonPopUpUIBase.EBackKeyButtonType.Button1;
		ItemReceivePopUpSetting.PriorityLevel = DRCommonPopUpUIBase.EPriorityLevel.System;
		ItemReceivePopUpSetting.OnCloseDelegate = delegate
		{
			OnItemRecievePopUpClose();
		};
		DRPopUpUtility.Add(ItemReceivePopUpSetting);
		DRSharedUIUtility.ChangeHomeBadge();
	}

	private void OnCloseFatalErrorPopUp()
	{
		// A fatal error on the receive request closes the gift box popup.
		DRPopUpUtility.Close(GiftBoxManager.Settings);
	}
}
