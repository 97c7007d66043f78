/*
 * Runs the gift box scene, which has three tabs: presents, yells (item rewards of yell type) and
 * serial codes. OnStartScene picks the scene that Back returns to and the opening tab, then
 * Initialize rebuilds the filtered and sorted data, the tab badges, the receive-all button state
 * and the row elements. Tab clicks select a new tab and hand ReCreatePresentList to the slide UI
 * for a list-only rebuild. Receive-all checks unit and equipment capacity and may ask for
 * confirmation. OnCommunicationGetPresent then sends at most ten gift IDs to the server, and the
 * popup shown on success rebuilds the list when it closes. NowListType is read by nearly every
 * method, so a Select method must run before Initialize.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using DRData;
using PathologicalGames;

public class DRPresentListManager : MonoBehaviour
{
	#region enum type.
	public enum ListTypeID
	{
		Present,
		Yell,
		Serial,
	}
	#endregion

	#region private variables.
	[SerializeField] private DRUIMoveSceneStart RefSlideFadeUIData;
	[SerializeField] private DRSceneChange RefSceneChange;
	/// <summary>
	/// A fixed set of row objects. InitializeListData positions them, shows only as many as there
	/// are entries, and fills them through OnPresentItemElementVisible.
	/// </summary>
	[SerializeField] private List<DRPresentItemData> RefPresentItemDataElementList = new List<DRPresentItemData>();
	[SerializeField] private GameObject RefAllRecieveButton;
	[SerializeField] private Transform RefNoPresentNaviTransform;
	[SerializeField] private UILabel RefNoPresentNaviMessageLabel;
	[SerializeField] private GameObject RefNaviObj;
	[SerializeField] private DRScrollListData RefScrollListData;
	[SerializeField] private SwitchTabButtonData RefPresentTabData;
	[SerializeField] private SwitchTabButtonData RefYellTabData;
	[SerializeField] private SwitchTabButtonData RefSerialTabData;

	/// <summary>
	/// Entry count of the current tab: filtered gifts for Present and Yell, codes for Serial. It
	/// drives row visibility, the empty navi, the scroll bar and the button grayout.
	/// </summary>
	private int PresentItemListCount;
	private List<DRData.DRDataPresent> PresentItemDataList = new List<DRData.DRDataPresent>();
	private List<DRData.DRSerialCode> SerialCodeDataList = new List<DRData.DRSerialCode>();
	/// <summary>
	/// Row spacing per tab, written into WrapContent.itemSize. It also sets the vertical step
	/// between the fixed row elements.
	/// </summary>
	private int PresentAndYellOffset = 145;
	private int SerialOffset = 185;
	/// <summary>
	/// Written into FitElementNum when the tab is shown.
	/// </summary>
	private int JustFitPresentAndYellElementCount = 3;
	private int JustFitSerialElementCount = 2;
	/// <summary>
	/// True only for rebuilds from ReCreatePresentList. It picks the list-only slide instead of the
	/// full scene slide, and InitializeListData clears it after each build.
	/// </summary>
	private bool IsListOnlySlideMove;
	private ListTypeID NowListType;

	private DRCommonPopUpMessageBox.Settings AllReceivePopUpSetting;
	#endregion

	/// <summary>
	/// Cleared when a capacity warning opens and set only by its Yes button. The warning's close
	/// delegate reads it to decide whether to go on receiving.
	/// </summary>
	public bool IsStartGetPresent { get; set; }

	#region serialize class.
	[Serializable]
	public class SwitchTabButtonData
	{
		public UISprite BackgroundSprite;
		public UISprite ArrowIconSprite;
		public BoxCollider2D ButtonCollider;
		public GameObject BadgeIconObj; //!< 通知機能はタブにも表示するので、タブに表示するものは分けておく.
	}
	#endregion

	#region mono method
	private void OnEnable()
	{
		RefScrollListData.AddDragNotification();
	}

	private void OnDisable()
	{
		RefScrollListData.RemoveDragNotification();
	}
	#endregion

	#region private methods.
	private void OnStartScene()
	{
		// When arriving from the yell notice scene, Back goes to the stored quest-finish scene, or
		// to MainQuestCategoryScene if none is stored. Otherwise Back returns to the previous
		// scene.
		if (DRTemporaryGameData.DRSceneNameHistory.PrevSceneName == "YellReceivingNoticeScene") 
		{
			RefSceneChange.NextSceneName =
				!string.IsNullOrEmpty(DRTemporaryGameData.DRQuestSelectData.QuestFinishBackSceneName)
				? DRTemporaryGameData.DRQuestSelectData.QuestFinishBackSceneName
				: "MainQuestCategoryScene";
		}
		else 
		{
			RefSceneChange.NextSceneName = DRTemporaryGameData.DRSceneNameHistory.PrevSceneName;
		}

		IsListOnlySlideMove = false;

		// Opens on the Yell tab when yells are pending, otherwise on Present.
		if (DRTemporaryGameData.Network.YellCount <= 0)
			SelectPresentList();
		else
			SelectYellList();

		Initialize();
	}

	//	受け取ったプレゼント群.
	public void OnPresentButtonClick()
	{
		SelectPresentList();
		// The tab state changes at once, and ReCreatePresentList is named as the callback for the
		// slide UI, so the list is rebuilt for the new tab.
		RefSlideFadeUIData.EndTempMoveUIDataMove(this.gameObject, "ReCreatePresentList");
	}

	//	エールプレゼント群.
	public void OnYellButtonClick()
	{
		SelectYellList();
		RefSlideFadeUIData.EndTempMoveUIDataMove(this.gameObject, "ReCreatePresentList");
	}

	//	シリアルコードで受け取ったもの.
	public void OnSerialButtonClick()
	{
		SelectSerialList();
		RefSlideFadeUIData.EndTempMoveUIDataMove(this.gameObject, "ReCreatePresentList");
	}

	public void OnBackButtonClick()
	{
		// Back returns to the scene stored in OnStartScene.
		DRCommonUIUtility.ChangeScene(RefSceneChange.NextSceneName, RefSlideFadeUIData);
	}

	public void ReCreatePresentList()
	{
		// Marks this build as list-only, so only the rows slide and the whole scene UI does not
		// replay its entrance.
		IsListOnlySlideMove = true;
		Initialize();
	}

	#region Recieve.
	public void OnAllRecieveButtonClick()
	{
		// This is the current tab's filtered and sorted list, not the whole present box.
		List<DRDataPresent> PresentAllList = this.PresentItemDataList;
		int getUnitNum = 0;
		int getEquipmentNum = 0;

		//!< 現状保持できるユニット、装備数が限界かどうか.
		bool isMaxOverPlayerUnit = (DRDataManager.Instance.UnitManager.PlayerUnitOwnedDict.Count >= DRDataManager.Instance.UnitManager.UnitCountMyMax);
		bool isMaxOverEquipments = (DRDataManager.Instance.EquipmentManager.EquipmentCountMyMax != null) &&
				                   (DRDataManager.Instance.EquipmentManager.GetEquipedUnitCount(EEquipmentState.OFF) >= DRDataManager.Instance.EquipmentManager.EquipmentCountMyMax);

		// 入手装備、ユニット数を取得.
		for (int i = 0; i < PresentAllList.Count; ++i)
		{
			// Only the first ten gifts are counted, matching the ten-item limit on what
			// OnCommunicationGetPresent sends.
			if (i >= 10)
				break;

			// Amounts are summed, so a single gift of 3 units adds 3.
			if (PresentAllList[i].Reward.Type == ERewardType.Unit)
				getUnitNum += PresentAllList[i].Reward.Amount;

			if (PresentAllList[i].Reward.Type == ERewardType.Equipment)
				getEquipmentNum += PresentAllList[i].Reward.Amount;
		}

		// The Yell tab skips the capacity check and goes straight to receiving.
		if (this.NowListType != ListTypeID.Yell)
		{
			if (DRCommonUIUtility.CheckGetUnitNumOver(getUnitNum) || DRCommonUIUtility.CheckGetEquipmentNumOver(getEquipmentNum))
			{
				string messageText = string.Empty;
				// The message depends on the current state. Both full, units full, or equipment
				// full each get their own text. If neither is full yet but these gifts would push
				// past a cap, the generic alert is shown.
				if (isMaxOverPlayerUnit && isMaxOverEquipments)
				{
					messageText = Localization.Get("GiftBox_Already_UnitAndEquipmentOver_AllRecieve");
				} 
				else if (isMaxOverPlayerUnit) 
				{
					messageText = Localization.Get("GiftBox_Already_UnitOver_AllRecieve");
				} 
				else if (isMaxOverEquipments) 
				{
					messageText = Localization.Get("GiftBox_Already_EquipmentOver_AllRecieve");
				} 
				else 
				{
					messageText = Localization.Get("GiftBox_AlertMessage");
				}

				// Runs when the warning closes, whichever button closed it. Receiving continues
				// only if Yes set IsStartGetPresent.
				DRCommonPopUpUIBase.OnCloseDelegateType closeDelegate = () =>
				{
					if (IsStartGetPresent) 
					{
						OnCommunicationGetPresent();
					}
				};
				
				// ポップアップを表示.
				CreateAlertPopUp(messageText, closeDelegate);
				return;
			}
		}

		//!< 現状保持できるユニット、装備数がオーバーしていない場合は通常処理.
		OnCommunicationGetPresent();
	}
	#endregion

	public void CreateAlertPopUp(string message, DRCommonPopUpUIBase.OnCloseDelegateType closeDelegate)
	{
		// Cleared first, so a Yes from an earlier warning cannot carry over.
		IsStartGetPresent = false;
		
		// 警告ポップアップ
		DRCommonPopUpMessageBox.Settings PopupSettings = DRPopUpUtility.GetDefaultPopupMessageBoxSettings();
		
		DRCommonPopUpFrameBase.OnClickDelegateType clickDelegate = (DRCommonPopUpFrameBase popupBox, DRCommonPopUpUIBase.EButtonType buttonType) =>
		{	
			// Only Button1, labelled Yes, allows receiving. No and the device back key (mapped to
			// Button2) leave the flag false, and every button closes the popup.
			if (buttonType == DRCommonPopUpUIBase.EButtonType.Button1)
			{
				IsStartGetPresent = true;
			}
			
			DRPopUpUtility.Close(PopupSettings);
		};
		
		PopupSettings.Location = new Vector2(0f, 0f);
		PopupSettings.PriorityLevel = DRCommonPopUpUIBase.EPriorityLevel.System;
		PopupSettings.NumberOfButtons = DRCommonPopUpUIBase.EButtonNumber.Two;					// 選択型ボタン数.
		PopupSettings.Button1Style = DRCommonPopUpFrameBase.EButtonStyle.Green;					// ボタン1のスタイル.
		PopupSettings.Button1Text = Localization.Get("Common_Yes");
		PopupSettings.Button2Style = DRCommonPopUpFrameBase.EButtonStyle.Blue;					// ボタン2のスタイル.
		PopupSettings.Button2Text = Localization.Get("Common_No");
		PopupSettings.BackButtonType = DRCommonPopUpUIBase.EBackKeyButtonType.Button2;			// 端末の戻るボタンでどのボタンを処理するか.
		PopupSettings.Message = message;
		PopupSettings.MessageSize = 24;
		PopupSettings.OnClickDelegate = clickDelegate;                                  		// Clickデリゲートを登録.
		PopupSettings.OnCloseDelegate = closeDelegate;                                  		// Closeデリゲートを登録.

		DRPopUpUtility.Add(PopupSettings);
	}

	/// <summary>
	/// ポップアップを閉じた際の処理.
	/// </summary>
	public void OnRecievePopUpClose()
	{
		// Rebuilds the list so received gifts disappear and the badges update.
		ReCreatePresentList();
	}

	#region public method.
	/// <summary>
	/// 現在選択しているリストの種類を返す.
	/// </summary>
	/// <returns>The now list type.</returns>
	public ListTypeID GetNowListTypeID()
	{
		return this.NowListType;
	}
	#endregion

	private void Initialize()
	{
		// Both lists are fresh copies of the manager's current data on every build.
		List<DRData.DRDataPresent> PresentAllList = new List<DRData.DRDataPresent>(DRData.DRDataManager.Instance.EconomyManager.PresentBox.Values);
		SerialCodeDataList = new List<DRSerialCode>(DRData.DRDataManager.Instance.EconomyManager.ActiveSerialCodeList);

		switch (NowListType)
		{
		case ListTypeID.Present:
		{
			// Everything except yell-type items. The cast to DRRewardItem is reached only when
			// Reward.Type is Item, thanks to short-circuit evaluation. The Yell filter is the
			// exact complement, so each gift appears in exactly one of the two tabs. On the Serial
			// tab PresentItemDataList is left as it was, and only the serial list is used.
			PresentItemDataList = PresentAllList.FindAll(item => (item.Reward.Type != ERewardType.Item || ((DRRewardItem)item.Reward).Item.Type != EItemType.Yell));
			break;
		}
		case ListTypeID.Yell:
		{
			PresentItemDataList = PresentAllList.FindAll(item => (item.Reward.Type == ERewardType.Item && ((DRRewardItem)item.Reward).Item.Type == EItemType.Yell));
			break;
		}
		}

		if ((NowListType == ListTypeID.Present) || (NowListType == ListTypeID.Yell))
		{
			// presentとyellは同じリスト.それぞれの条件のリストを作って並び変える.
			PresentItemDataList.Sort(delegate(DRData.DRDataPresent gift1, DRData.DRDataPresent gift2)
			{
				// Newest TimeReceived first, with ties broken by larger ID first. For example, two
				// gifts received at the same time with IDs 5 and 7 sort as 7, then 5.
				var compDate = DateTime.Compare(gift2.TimeReceived, gift1.TimeReceived);
				return (compDate == 0) ? gift2.ID.CompareTo(gift1.ID) : compDate;
			});

			PresentItemListCount = PresentItemDataList.Count;
		} 
		else 
		{
			PresentItemListCount = SerialCodeDataList.Count;
		}

		// Badge counts come from the whole box and the serial list, so every tab's badge updates
		// whichever tab is shown.
		int giftPresentCount = PresentAllList.FindAll(item => (item.Reward.Type != ERewardType.Item || ((DRRewardItem)item.Reward).Item.Type != EItemType.Yell)).Count;
		int giftYellCount = PresentAllList.FindAll(item => (item.Reward.Type == ERewardType.Item && ((DRRewardItem)item.Reward).Item.Type == EItemType.Yell)).Count;
		int giftSerialCount = SerialCodeDataList.Count;
		RefPresentTabData.BadgeIconObj.SetActive(giftPresentCount > 0);
		RefYellTabData.BadgeIconObj.SetActive(giftYellCount > 0);
		RefSerialTabData.BadgeIconObj.SetActive(giftSerialCount > 0);
		
		// 選択リストにプレゼントがない	もしくは	シリアルリストはそのまま置いとく、グレーアウトにしない.
		bool isNeedGrayOut = (PresentItemListCount <= 0) || (NowListType == ListTypeID.Serial);
		DRCommonUIUtility.ChangeButtonGrayOut(isNeedGrayOut, !isNeedGrayOut, RefAllRecieveButton);

		InitializeListData();	//!< 各リストデータ.
		
		// After a rebuild, the scroll bar, clip offset and scroll view position all return to the
		// top.
		RefScrollListData.ListScrollBar.value = 0.0f;
		RefScrollListData.ListScrollView.panel.clipOffset = Vector2.zero;
		RefScrollListData.ListScrollView.transform.localPosition = Vector3.zero;
	}

	private void InitializeListData()
	{
		RefSlideFadeUIData.InitializeMoveUI();
		// The navi is parked at x 800, the same point its slide-in starts from when the list is
		// empty.
		RefNoPresentNaviTransform.localPosition = new Vector3(800.0f, 0.0f, 0.0f);
		
		switch (NowListType)
		{
		//受け取ったプレゼント群.
		case ListTypeID.Present:
		{
			RefNoPresentNaviMessageLabel.text = Localization.Get("GiftBox_Zero_Recieve");
			RefScrollListData.WrapContent.itemSize = PresentAndYellOffset;
			RefScrollListData.FitElementNum = JustFitPresentAndYellElementCount;
			break;
		}
		//エールプレゼント群.
		case ListTypeID.Yell:
		{
			RefNoPresentNaviMessageLabel.text = Localization.Get("GiftBox_Zero_Recieve_Yell");
			RefScrollListData.WrapContent.itemSize = PresentAndYellOffset;
			RefScrollListData.FitElementNum = JustFitPresentAndYellElementCount;
			break;
		}
		//シリアルコードで受け取ったもの.
		case ListTypeID.Serial:
		{
			RefNoPresentNaviMessageLabel.text = Localization.Get("GiftBox_Zero_Recieve_Serial");
			RefScrollListData.WrapContent.itemSize = SerialOffset;
			RefScrollListData.FitElementNum = JustFitSerialElementCount;
			break;
		}
		}
		
		// ナビゲーション.
		bool isNavi = PresentItemListCount <= 0;
		if (isNavi)
		{
			RefSlideFadeUIData.AddMoveUI(RefNoPresentNaviTransform.gameObject,
			                             false,
			                             new Vector3(800.0f, 0.0f),
			                             new Vector3(0.0f, 0.0f),
			                             RefNoPresentNaviTransform.gameObject,
			                             string.Empty,
			                             0.0f);
		}
		RefNaviObj.SetActive(isNavi);
		
		// データの方に入っている	かつ	Elementにも入っている場合でelemNumSetを比較.
		float rowY = 0.0f;
		for (int i = 0; i < RefPresentItemDataElementList.Count; ++i)
		{
			// A row is shown only when its index has an entry. With 2 entries and 5 rows, rows 0
			// and 1 are shown and 2 to 4 are hidden.
			bool isSet = (i <= (PresentItemListCount - 1));
			
			// Elementの位置を決める.
			RefPresentItemDataElementList[i].gameObject.transform.localPosition = new Vector3(0.0f, rowY, 0.0f);
			RefPresentItemDataElementList[i].gameObject.SetActive(isSet);
			if (isSet == true)
			{
				Transform tweenParent = RefPresentItemDataElementList[i].RefTweenParentTransform;
				// Each shown row slides in from x 800 to x 0 while keeping the tween parent's own
				// y position.
				Vector3 startPos = new Vector3(800.0f, tweenParent.localPosition.y, 0.0f);
				Vector3 endPos = new Vector3(0.0f, tweenParent.localPosition.y, 0.0f);
				
				RefSlideFadeUIData.AddMoveUI(RefPresentItemDataElementList[i].RefTweenParentTransform.gameObject,
				                             false,
				                             startPos,
				                             endPos,
				                             RefPresentItemDataElementList[i].gameObject,
				                             "OnFinishSlideInMove",
				                             rowY);
			}
			
			rowY -= RefScrollListData.WrapContent.itemSize;
		}
		
		// スクロールバーの表示調整.
		RefScrollListData.ListScrollView.verticalScrollBar.gameObject.SetActive(PresentItemListCount > 0);
		// ダミーエレメントのサイズ調整.
		RefScrollListData.DammyElementWidget.height = 1;
		
		// The wrap list is built only when there are entries. It is given the count and
		// OnPresentItemElementVisible to fill each visible row.
		if (!isNavi)
		{
			// リスト構築.
			RefScrollListData.RefreshList(DRScrollListData.ListType.Vertical,
			                              PresentItemListCount,
			                              new UIWrapContent.OnInitializeItem(this.OnPresentItemElementVisible),
			                              true);
		}
		
		RefSlideFadeUIData.SortingAdditionalUIDataHeight();
		// The first build plays the full scene entrance, and tab switches and refreshes replay
		// only the temporary list slide.
		if (IsListOnlySlideMove == false)
		{
			RefSlideFadeUIData.StartMoveUI();
		}
		else
		{
			RefSlideFadeUIData.StartTempMoveUIDataMove(string.Empty);
		}
		
		IsListOnlySlideMove = false;
	}

	private void SelectPresentList()
	{
		this.NowListType = ListTypeID.Present;
		SwitchTabButton(RefPresentTabData, true);
		SwitchTabButton(RefYellTabData, false);
		SwitchTabButton(RefSerialTabData, false);
	}

	private void SelectYellList()
	{
		this.NowListType = ListTypeID.Yell;
		SwitchTabButton(RefPresentTabData, false);
		SwitchTabButton(RefYellTabData, true);
		SwitchTabButton(RefSerialTabData, false);
	}

	private void SelectSerialList()
	{
		this.NowListType = ListTypeID.Serial;
		SwitchTabButton(RefPresentTabData, false);
		SwitchTabButton(RefYellTabData, false);
		SwitchTabButton(RefSerialTabData, true);
	}

	private void SwitchTabButton(SwitchTabButtonData tabData, bool isEnable)
	{
		tabData.ArrowIconSprite.gameObject.SetActive(isEnable);
		tabData.BackgroundSprite.spriteName = isEnable ? "Shop_LimitButton_Select" : "Shop_LimitButton";
		// The selected tab's collider is disabled, so it cannot be clicked again, and the other
		// two stay clickable.
		tabData.ButtonCollider.enabled = !isEnable;
	}

	private void OnPresentItemElementVisible(GameObject elementObject, int wrapIndex, int realIndex)
	{
		// マイナス値は条件分岐に引っかからないので置いておく.
		realIndex = Mathf.Abs(realIndex);

		DRPresentItemData presentItemData = elementObject.GetComponent<DRPresentItemData>();
		// componentの取得ができてない(こんなメソッドが走っているんだからあり得ない.)のはあり得ないかもしれないけどもエラー回避.
		if (presentItemData == null)
		{
			return;
		}

		switch (NowListType)
		{
		case ListTypeID.Present:
			{
				// A row whose index is past the end of the data is left unfilled and keeps its
				// position unchanged.
				if (realIndex > (PresentItemDataList.Count - 1))
				{
					return;
				}
				
				presentItemData.SetPresentItemData(PresentItemDataList[realIndex], this);
				break;
			}
		case ListTypeID.Yell:
			{
				if (realIndex > (PresentItemDataList.Count - 1))
				{
					return;
				}
				
				presentItemData.SetPresentItemData(PresentItemDataList[realIndex], this);
				break;
			}
		case ListTypeID.Serial:
			{
				if (realIndex > (SerialCodeDataList.Count - 1))
				{
					return;
				}
				
				presentItemData.SetSerialData(SerialCodeDataList[realIndex], this);
				break;
			}
		}
		
		// 位置の調整をする.
		RefSlideFadeUIData.RefreshAdditionalUIDataPosition(elementObject);
	}

	//!< サーバと通信して報酬を受け取る.
	private void OnCommunicationGetPresent()
	{
		List<long> receiveIDList = new List<long>();		// 受取リスト.

		const int MAX_NUM = 50;
		// The smaller of 50 and the list size, but the loop below stops at ten, so at most ten IDs
		// are sent.
		int giftMax = MAX_NUM < PresentItemDataList.Count ? MAX_NUM : PresentItemDataList.Count;
		
		int staminaAfterYells = 0;
		bool isOver = false;

		int stamina = 0;
		for (int i = 0; i < giftMax; ++i)
		{
			if (i >= 10)
				break;
			
			// エール受け取りの場合.
			if (this.NowListType == ListTypeID.Yell)
			{
				// Computed before this yell's stamina is added, from the current stamina plus any
				// earlier yells in this batch. The loop stops only when a yell would exceed max
				// while stamina was already at max. Example: stamina 90, max 100, recovery 10 per
				// amount 1. The first yell gives isMax false and a total of 100, so it is kept.
				// The second gives isMax true and a total of 110, so the loop stops with one ID.
				bool isMax = DRData.DRDataManager.Instance.UserManager.Player.Stamina + stamina >= DRData.DRDataManager.Instance.UserManager.Player.StaminaMax;
				
				stamina +=
					DRDataManager.Instance.ParameterManager.YellParameters.ReceiverStaminaRecoveryValue *
					this.PresentItemDataList[i].Reward.Amount;
				// 現在のスタミナとその回復量が現在の最大数を超えた場合はエールのみ全て受け取り不可のポップアップを表示して処理を中断
				staminaAfterYells = DRDataManager.Instance.UserManager.Player.Stamina + stamina;
				
				// 限界を超えているなら受け取らないものを表示.
				if (staminaAfterYells > DRData.DRDataManager.Instance.UserManager.Player.StaminaMax && isMax)
				{
					isOver = true;
					break;
				}
			}
			
			receiveIDList.Add(PresentItemDataList[i].ID);
		}
		
		// 限界がすでに決まっていて、最大値を超えてしまっているなら処理を終了.
		if ( (receiveIDList.Count <= 0) && isOver )
		{
			// スタミナが最大なので受け取りでというポップアップを出す.
			DRPopUpUtility.CreateAlertPopup(
				string.Empty,
				Localization.Get( "GiftBox_Yell_Not_Receive_Message" ),
				Localization.Get( "Common_Close" ),
				DRCommonPopUpFrameBase.EButtonStyle.Blue,
				DRCommonPopUpUIBase.EPriorityLevel.Game,
				null);
			return;
		}

		// Starts the receive request and registers only a success handler. The IDs are passed to
		// the network object through Init.
		DRPutUserPresentReceiveNetworkCtrl network =
			DRCommunicationManager.StartCommunication(
				DRConstant.ECommunicationType.PutUserPresentsReceive,
				false, false) as DRPutUserPresentReceiveNetworkCtrl;

		// デリゲートの登録.
		DRNetworkEvent<DRPutUserPresentReceiveNetworkCtrl.Result> networkEvent = new DRNetworkEvent<DRPutUserPresentReceiveNetworkCtrl.Result>();
		networkEvent.OnSuccess = this.OnSuccess;
		
		network.Init(receiveIDList, networkEvent);
	}

	//!< プレゼント受け取りのリザルトを受けて、取得したアイテムポップアップを生成する.
	private void OnSuccess(DRPutUserPresentReceiveNetworkCtrl.Result result)
	{
		string messageText = string.Empty;
		// 受け取ったプレゼントが1つ以上の場合は、取得したアイテム受け取りポップアップを表示する.
		if (result.Rewards.Count > 0)
		{
			// The message reports the number of returned rewards. On the Yell tab it also reports
			// the total stamina gained.
			switch (NowListType)
			{
			//受け取ったプレゼント群.
			case ListTypeID.Present:
			{
				messageText = string.Format(Localization.Get("GiftBox_AllRecieve_Message"), result.Rewards.Count.ToString());
				break;
			}
			//エールプレゼント群.
			case ListTypeID.Yell:
			{
				// 回復したYell数.
				int totalStamina = 0;
				for (int i = 0; i < result.Rewards.Count; ++i)
				{
					// Total stamina is the recovery value per yell times each returned reward's
					// Amount. For example, a recovery value of 10 and amounts 1 and 2 give 30.
					totalStamina +=
						DRDataManager.Instance.ParameterManager.YellParameters.ReceiverStaminaRecoveryValue *
						result.Rewards[i].Amount;
				}

				messageText = string.Format(Localization.Get("GiftBox_Yell_AllRecieve_Message"), result.Rewards.Count.ToString(), totalStamina.ToString());
				break;
			}
			}

			// もし報酬内にチケットがあった場合、許可を初期化する.
			if (result.Rewards.Find(data => data.Type == ERewardType.Ticket) != null)
				DRPlayerPrefs.SetInt(DRCommonUIUtility.TicketGetCheckSaveKey, 0);
		}
		else
		{
			messageText = Localization.Get("GiftBox_Zero_Recieve");
		}
		
		// ポップアップを表示.
		AllReceivePopUpSetting = DRPopUpUtility.GetDefaultPopupMessageBoxSettings();
		AllReceivePopUpSetting.NumberOfButtons = DRCommonPopUpUIBase.EButtonNumber.One;
		AllReceivePopUpSetting.Message = messageText;
		AllReceivePopUpSetting.Button1Text = Localization.Get("GiftBox_RecievePopUp_Btn");
		AllReceivePopUpSetting.Button1Style = DRCommonPopUpFrameBase.EButtonStyle.Green;
		AllReceivePopUpSetting.BackButtonType = DRCommonPopUpUIBase.EBackKeyButtonType.Button1;
		AllReceivePopUpSetting.PriorityLevel = DRCommonPopUpUIBase.EPriorityLevel.System;
		// Closing the result popup rebuilds the list through OnRecievePopUpClose.
		AllReceivePopUpSetting.OnCloseDelegate = this.OnRecievePopUpClose;
		DRPopUpUtility.Add(AllReceivePopUpSetting);
		
		// 受け取ったらホームのNEWが減る可能性があるかもなので更新する.
		DRSharedUIUtility.ChangeHomeBadge();
		
		// 受け取ったら 3. ガシャ のNEWが減る可能性があるかもなので更新する.
		DRSharedUIUtility.ChangeGachaBadge();
	}
	#endregion
}
