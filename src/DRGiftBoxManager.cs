/*
 * Shows the gift box popup as a scrolling list of pooled row objects, one for each of the newest
 * presents in the economy manager's present box, and handles claiming them all at once. Start
 * builds the list. The receive-all button first totals unit and equipment rewards. If taking them
 * would exceed capacity, it shows a Yes/No alert whose close callback goes ahead only when Yes set
 * IsStartGetPresent. Claiming sends present IDs to the server, and a result popup then reports the
 * reward count. When that popup closes, this window either closes (box empty) or rebuilds the
 * list.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using PathologicalGames;
using DRData;

public class DRGiftBoxManager : DRPopUpWindowBase
{
	/// <summary>
	/// Row layout: the first row sits at StartHeight and each later row is ListHeight lower, so
	/// with the defaults the row at index 2 sits at 190 - 130 * 2 = -70.
	/// </summary>
	public float StartHeight = 190.0f;
	public float ListHeight = 130.0f;
	/// <summary>
	/// Prefab handed to the pool for every row; each spawned instance must carry a DRGiftItemData
	/// component, which CreateGiftItemData fills.
	/// </summary>
	public GameObject RefGiftItemDataObj = null;
	public UIScrollBar RefScrollBar = null;
	private DRCommonPopUpMessageBox.Settings AllReceivePopUpSetting = null;

	/// <summary>
	/// Rows spawned by the last build; they are despawned back into the pool before each rebuild so
	/// repeated rebuilds do not stack rows.
	/// </summary>
	private List<GameObject> GiftBoxItemList = new List<GameObject>();

	/// <summary>
	/// Set true only by the alert's first (Yes) button; CreateAlertPopUp resets it to false and the
	/// alert's close callback reads it to decide whether to claim.
	/// </summary>
	public bool IsStartGetPresent	{ get; set; }
	/// <summary>
	/// Both layout counters are reset to StartHeight and zero at the start of every rebuild.
	/// </summary>
	private float NowHeight			= 190.0f;
	private int HeightCount			= 0;

	private void Start()
	{
		CreateGiftItemData();
	}

	private void Update()
	{
		if (IsPushingAndroidBackButton())
		{
			OnCloseButtonClick();
		}
	}

	public void OnCloseButtonClick()
	{
		DRPopUpUtility.Close(Settings);
	}

	public void OnAllRecieveButtonClick()
	{
		List<DRDataPresent> GiftValueList = new List<DRDataPresent>(DRDataManager.Instance.EconomyManager.PresentBox.Values);
		// Unit storage counts as full once the owned unit count reaches the player's maximum.
		bool isUnitStorageFull = DRDataManager.Instance.UnitManager.PlayerUnitOwnedDict.Count >= DRDataManager.Instance.UnitManager.UnitCountMyMax;
		// Equipment counts as full only when a maximum is set and the count in the OFF
		// (unequipped) state has reached it; with no maximum it is never full.
		bool isEquipmentStorageFull = DRDataManager.Instance.EquipmentManager.EquipmentCountMyMax.HasValue &&
								(DRDataManager.Instance.EquipmentManager.GetEquipedUnitCount(EEquipmentState.OFF) >=
								DRDataManager.Instance.EquipmentManager.EquipmentCountMyMax.Value);

		var unitRewardAmount = 0;
		var equipmentRewardAmount = 0;
		// Sums reward amounts per type across every present, ignoring other reward types; for
		// example, unit gifts of 1 and 3 give unitRewardAmount 4.
		for (var rewardIndex = 0; rewardIndex < GiftValueList.Count; rewardIndex++)
		{
			if (GiftValueList[rewardIndex].Reward.Type == ERewardType.Unit) { unitRewardAmount += GiftValueList[rewardIndex].Reward.Amount; }
			if (GiftValueList[rewardIndex].Reward.Type == ERewardType.Equipment)	{equipmentRewardAmount += GiftValueList[rewardIndex].Reward.Amount;	}
		}

		// The alert appears only when taking everything would overflow; the message then depends
		// on which storage is already full, with the general alert used when neither is full yet
		// but the totals would push one over.
		if ( DRCommonUIUtility.CheckGetUnitNumOver(unitRewardAmount) || DRCommonUIUtility.CheckGetEquipmentNumOver(equipmentRewardAmount))
		{
			var message = string.Empty;
			if (isUnitStorageFull && isEquipmentStorageFull)
			{
				message = Localization.Get("GiftBox_Already_UnitAndEquipmentOver_AllRecieve");
			}
			else if (isUnitStorageFull)
			{
				message = Localization.Get("GiftBox_Already_UnitOver_AllRecieve");
			}
			else if (isEquipmentStorageFull)
			{
				message = Localization.Get("GiftBox_Already_EquipmentOver_AllRecieve");
			}
			else
			{
				message = Localization.Get("GiftBox_AlertMessage");
			}

			// Runs whenever the alert closes, whichever button closed it, and claims only if Yes
			// was pressed.
			DRCommonPopUpUIBase.OnCloseDelegateType mesPopUpCloseDelegate = delegate()
			{
				if (IsStartGetPresent)
				{
					OnCommunicationGetPresent();
				}
			};

			CreateAlertPopUp(message, mesPopUpCloseDelegate);
		}
		else
		{
			// No overflow, so the claim starts without asking.
			OnCommunicationGetPresent();
		}
	}

	/************
	 * GiftList *
	 ************/

	public void CreateGiftItemData()
	{
		// Resets the scroll bar value to 0 before the rows are rebuilt.
		RefScrollBar.value = 0.0f;
		// A pool named "GiftItemDataPool" must be registered with PoolManager before this runs.
		SpawnPool pool = PoolManager.Pools["GiftItemDataPool"];
		for(var giftIndex = 0; giftIndex < GiftBoxItemList.Count; giftIndex++)
		{
			pool.Despawn(GiftBoxItemList[giftIndex].transform);
		}
		GiftBoxItemList.Clear();

		NowHeight = StartHeight;
		HeightCount = 0;

		Transform giftItemDataObj = null;
		List<DRDataPresent> GiftValueList = new List<DRDataPresent>(DRDataManager.Instance.EconomyManager.PresentBox.Values);
		// Comparing t2 against t1 reverses the order, so the most recently received present comes
		// first.
		GiftValueList.Sort((gift1, gift2) =>
		{
			var t1 = gift1.TimeReceived;
			var t2 = gift2.TimeReceived;
			return DateTime.Compare(t2,t1);
		});
		// At most 50 rows are built; older presents stay in the box but are not listed.
		var GiftValueNum = (GiftValueList.Count > 50) ? 50 : GiftValueList.Count;

		for (var giftIndex = 0; giftIndex < GiftValueNum; giftIndex++)
		{
			giftItemDataObj =  pool.Spawn(RefGiftItemDataObj.transform);
			giftItemDataObj.localPosition = new Vector3(0.0f, NowHeight - ListHeight * HeightCount, 0.0f);
			// Each row receives its present and this manager.
			giftItemDataObj.gameObject.GetComponent<DRGiftItemData>().SettingGiftItemData(GiftValueList[giftIndex], this);
			GiftBoxItemList.Add(giftItemDataObj.gameObject);
			HeightCount++;
		}
	}

	/// <summary>
	/// Close callback of the result popup: an empty box closes the whole window, otherwise the list
	/// is rebuilt from the updated box.
	/// </summary>
	public void OnRecievePopUpClose()
	{
		if (DRDataManager.Instance.EconomyManager.PresentBox.Count <= 0)
		{
			DRPopUpUtility.Close(Settings);
		}
		else
		{
			CreateGiftItemData();
		}
	}

	/*****************
	 * PopUp Section *
	 *****************/

	public void CreateAlertPopUp(string message, DRCommonPopUpUIBase.OnCloseDelegateType closeDelegate)
	{
		// Cleared first so that closing the alert with No or the back key does not start a claim.
		IsStartGetPresent = false;
		DRCommonPopUpMessageBox.Settings PopupSettings = DRPopUpUtility.GetDefaultPopupMessageBoxSettings();
		DRCommonPopUpFrameBase.OnClickDelegateType ClickType = delegate(DRCommonPopUpFrameBase popupBox, DRCommonPopUpUIBase.EButtonType bType)
		{
			// Any button closes the alert, but only Button1 sets the flag, and it does so before
			// Close runs.
			if (bType == DRCommonPopUpUIBase.EButtonType.Button1) { IsStartGetPresent = true;	}
			DRPopUpUtility.Close(PopupSettings);
		};
		PopupSettings.Location					= new Vector2(0.0f, 0.0f);
		PopupSettings.PriorityLevel				= DRCommonPopUpUIBase.EPriorityLevel.System;
		PopupSettings.NumberOfButtons			= DRCommonPopUpUIBase.EButtonNumber.Two;
		PopupSettings.Button1Style				= DRCommonPopUpFrameBase.EButtonStyle.Green;
		PopupSettings.Button1Text				= Localization.Get("Common_Yes");
		PopupSettings.Button2Style				= DRCommonPopUpFrameBase.EButtonStyle.Blue;
		PopupSettings.Button2Text				= Localization.Get("Common_No");
		// The back key acts as No.
		PopupSettings.BackButtonType			= DRCommonPopUpUIBase.EBackKeyButtonType.Button2;
		PopupSettings.Message					= message;
		PopupSettings.MessageSize				= 24.0f;
		PopupSettings.OnClickDelegate			= ClickType;
		PopupSettings.OnCloseDelegate			= closeDelegate;
		DRPopUpUtility.Add(PopupSettings);
	}

	/******************
	 * Communication  *
	 ******************/

	private void OnCommunicationGetPresent()
	{
		// The request object is fetched first; it receives the ID list and the callbacks through
		// Init at the end.
		var networkCtrl = DRCommunicationManager.StartCommunication(DRConstant.ECommunicationType.PutUserPresentsReceive, false, false) as DRPutUserPresentReceiveNetworkCtrl;

		List<DRDataPresent> GiftValueList = new List<DRDataPresent>(DRDataManager.Instance.EconomyManager.PresentBox.Values);
		// Uses the same newest-first order as the displayed list, so the claimed presents are the
		// top rows.
		GiftValueList.Sort((gift1, gift2) =>
		{
			var t1 = gift1.TimeReceived;
			var t2 = gift2.TimeReceived;
			return DateTime.Compare(t2,t1);
		});
		var GiftValueNum	= (GiftValueList.Count > 50) ? 50 : GiftValueList.Count;
		List<long> presentIds = new List<long>();
		// Only the 10 newest presents are considered, and Yell item rewards among them are skipped
		// without being replaced; for example, 10 newest with 3 Yell items sends 7 IDs.
		for(var i=0; i < GiftValueNum; i++)
		{
			if(i >= 10)
			{
				break;
			}
			// イエルはもらわない
			if (GiftValueList[i].Reward.Type == ERewardType.Item)
			{
				// Item-type rewards are cast to DRRewardItem to read the item's type.
				var rewardItem = GiftValueList[i].Reward as DRRewardItem;
				if (rewardItem.Item.Type == EItemType.Yell)
				{
					continue;
				}
			}
			presentIds.Add(GiftValueList[i].ID);
		}

		// On success the result popup is shown; closing a fatal error popup closes this window.
		DRNetworkEvent<DRPutUserPresentReceiveNetworkCtrl.Result> networkEvent = new DRNetworkEvent<DRPutUserPresentReceiveNetworkCtrl.Result>();
		networkEvent.OnSuccess			= OnSuccess;
		networkEvent.OnCloseFatalPopUp	= OnCloseFatalErrorPopUp;
		networkCtrl.Init(presentIds, networkEvent);
	}

	private void OnSuccess(DRPutUserPresentReceiveNetworkCtrl.Result result)
	{
		AllReceivePopUpSetting							= DRPopUpUtility.GetDefaultPopupMessageBoxSettings();
		AllReceivePopUpSetting.NumberOfButtons			= DRCommonPopUpUIBase.EButtonNumber.One;
		// The message carries the number of rewards the server returned, or the zero-received text
		// when that number is 0.
		AllReceivePopUpSetting.Message					= (result.Rewards.Count > 0) ? string.Format(Localization.Get("GiftBox_AllRecieve_Message"), result.Rewards.Count.ToString()) : Localization.Get("GiftBox_Zero_Recieve");
		AllReceivePopUpSetting.Button1Text				= Localization.Get("GiftBox_RecievePopUp_Btn");
		AllReceivePopUpSetting.Button1Style				= DRCommonPopUpFrameBase.EButtonStyle.Green;
		// The back key acts as the only button.
		AllReceivePopUpSetting.BackButtonType			= DRCommonPopUpUIBase.EBackKeyButtonType.Button1;
		AllReceivePopUpSetting.PriorityLevel			= DRCommonPopUpUIBase.EPriorityLevel.System;
		// Closing leads to OnRecievePopUpClose, which either closes this window or rebuilds the
		// list.
		AllReceivePopUpSetting.OnCloseDelegate			= OnRecievePopUpClose;
		DRPopUpUtility.Add(AllReceivePopUpSetting);

		// Refreshes the home badge after the box contents changed.
		DRSharedUIUtility.ChangeHomeBadge();
	}

	private void OnCloseFatalErrorPopUp()
	{
		DRPopUpUtility.Close(Settings);
	}
}
