/*
 * Shows a popup for one sortied party: its quest group and quest names, the possessions it carries
 * laid out as a pooled five-column grid, and either a live countdown to its scheduled return or
 * the already-returned view. SettingGateQuestRewardCondition must run first to fill PartyData and
 * the pool, Start then builds the grid after a 0.17 second delay, and Update refreshes the
 * countdown every frame until the return time passes. The force-return button opens a type-select
 * popup. Its close callback reads the chosen type, sets IsGetResultData for the opener, and may
 * chain into return-stone and magic-stone purchase popups that reopen one another when closed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using PathologicalGames;
using DRData;

/// <summary>
/// Uses Settings, IsPushingAndroidBackButton and ClosePopUpWindow from DRPopUpWindowBase. The
/// opener assigns Settings, with its own OnCloseDelegate, before adding this popup.
/// </summary>
public class DRSortieGateQuestRewardPopUp : DRPopUpWindowBase 
{
	[SerializeField]
	private UIScrollView		RefScrollView = null;										// Scroll View
	[SerializeField]
	private Transform			RefListParentTransform = null;								// List Parent
	/// <summary>
	/// Prefab passed to ListItemPoolData.Spawn once for each possession in CreateRewardItemData.
	/// </summary>
	[SerializeField]
	private Transform			RefListItemTransform = null;								// List Item
	
	[SerializeField]
	private UILabel				RefQuestGroupNameLabel = null;								// クエストグループ名ラベル
	[SerializeField]
	private UILabel				RefQuestNameLabel = null;									// クエスト名ラベル
	
	/// <summary>
	/// Shown while the party is still returning and holds the countdown label and the force-return
	/// button.
	/// </summary>
	[SerializeField]
	private NowReturnData		RefNowReturnData = null;									// 帰還待ち時のデータ
	
	/// <summary>
	/// Shown instead of RefNowReturnData once the party has returned.
	/// </summary>
	[SerializeField]
	private AlreadyReturnData	RefAlreadyReturnData = null;								// 帰還済み時のデータ
	
	[SerializeField]
	private Transform			RefRewardDataTransform = null;								// 報酬リストデータのトランスフォーム
	[SerializeField]
	private UILabel				RefRewardNoneLabel = null;									// 報酬items無しラベル
	
	/// <summary>
	/// OnForceReturnButtonClick uses this prefab when the party's SortieStatus is Clear or
	/// SpecialClear. Otherwise it uses the failed prefab below.
	/// </summary>
	[SerializeField]
	private GameObject			RefClearQuestForceReturnTypeSelectPopUpObj = null;			// クリア済みクエスト強制帰還選択ポップアップ
	[SerializeField]
	private GameObject			RefFailedQuestForceReturnTypeSelectPopUpObj = null;			// クリア失敗クエスト強制帰還選択ポップアップ
	[SerializeField]
	private GameObject			RefPurchaseReturnStonePopUpObj = null;						// 帰還石購入確認ポップアップ
	[SerializeField]
	private GameObject			RefPurchaseMagicStonePopUpObj = null;						// 魔法石購入ポップアップ
	
	/// <summary>
	/// Key into PoolManager.Pools, read in SettingGateQuestRewardCondition, so a pool with this
	/// name must exist by then.
	/// </summary>
	[SerializeField]
	private string				SpawnPoolName = string.Empty;								// プール名
	/// <summary>
	/// Left edge of the grid. With DataWidth 104, the five columns sit at x = -208, -104, 0, 104,
	/// 208, centred on zero.
	/// </summary>
	[SerializeField]
	private float				StartWidth = -208.0f;										// 配置開始地点:横
	/// <summary>
	/// Y of the first row. Each later row is DataHeight lower: 104, 0, -104 and so on.
	/// </summary>
	[SerializeField]
	private float				StartHeight = 104.0f;										// 配置開始地点:縦
	
	private DRData.DRDataParty	PartyData = null;											// データ
	private List<DRRewardItemData>	GateQuestRewardItemDataList = new List<DRRewardItemData>();	// 報酬リスト
	private SpawnPool			ListItemPoolData = null;									// ListItemプールのデータ
	/// <summary>
	/// Taken from PossessionList.Count, or 0 when the list is null, in which case no cells are
	/// spawned and the none label shows.
	/// </summary>
	private int					ListItemNum = 0;											// ListItemの数
	private float				DataWidth = 104.0f;											// データの横幅
	private float				DataHeight = 104.0f;										// データの縦幅
	/// <summary>
	/// Set by the caller and then switched to true by CheckCountDown once the return time passes.
	/// From that point the countdown stops updating.
	/// </summary>
	private bool				IsAlreadyReturn = false;									// 帰還済みか
	
	/*強制帰還ポップアップ用*/
	private DRForceReturnTypeSelectPopUp		ForceReturnTypeSelectPopUpData = null;				// 強制帰還ポップアップデータ
	/// <summary>
	/// Kept so PurchaseReturnStonePopUpClose can read the player's choice after the confirmation
	/// closes.
	/// </summary>
	private DRPurchaseReturnStonePopUp			PurchaseReturnStonePopUpData = null;				// 帰還石購入確認ポップアップデータ
	
	/********************
     * プロパティ
     ********************/
 	/// <summary>リザルトシーン内で生成したポップアップ内で帰還したのか判定するため</summary>
 	public bool IsGetResultData { get; set; }
	
	/********************
     * パブリック
     ********************/
	void Start()
	{
		// Invoke looks the method up by its name string, so renaming CreateRewardItemData would
		// silently stop the grid being built.
		Invoke("CreateRewardItemData", 0.17f);
	}
	
	/// <summary>更新</summary>
	void Update()
	{
		// Androidの戻るキー処理
		if (IsPushingAndroidBackButton() == true)
		{
			// The Android back key closes the popup the same way the close button does, so the
			// opener's close delegate handles both.
			OnPushCloseButton();
		}
		
		// Runs every frame but returns at once after the party is marked returned.
		CheckCountDown();
	}
	
	/// <summary>
	/// クリア条件とクリアした場合の報酬を設定
	/// </summary>
	public void SettingGateQuestRewardCondition(DRData.DRDataParty partyData, bool isReturnedParty = false)
	{
		// 初期化
		IsGetResultData = false;
		// DRSortiePartySlotData always passes false here, so that path always opens in the
		// countdown layout.
		IsAlreadyReturn = isReturnedParty;
		
		// パーティデータ
		PartyData = partyData;
		// PartyData, its SortieQuest and its QuestGroup must be non-null, because they are
		// dereferenced here without checks.
		RefQuestGroupNameLabel.text = PartyData.SortieQuest.QuestGroup.Name;
		RefQuestNameLabel.text = PartyData.SortieQuest.Name;
		
		// リストデータ(報酬)設定
		ListItemPoolData = PoolManager.Pools[SpawnPoolName];
		// The count is fixed here, so possessions added later are not shown until the popup is
		// reopened.
		ListItemNum = (PartyData.PossessionList != null) ? PartyData.PossessionList.Count : 0;
		
		// 帰還の状態でラベルの初期化
		if (IsAlreadyReturn == true)
		{
			// Already-returned layout: the countdown block is hidden and the reward block is
			// placed at y = -6 instead of 20.
			RefNowReturnData.DataObj.SetActive(false);
			RefAlreadyReturnData.DataObj.SetActive(true);
			
			// Y座標移動
			RefRewardDataTransform.localPosition = new Vector3(0.0f, -6.0f, 0.0f);
		}
		else
		{
			// Returning layout: the countdown block is shown. The special-clear label is visible
			// only when SortieStatus is SpecialClear.
			RefNowReturnData.DataObj.SetActive(true);
			RefAlreadyReturnData.DataObj.SetActive(false);
			
			// Y座標移動
			RefRewardDataTransform.localPosition = new Vector3(0.0f, 20.0f, 0.0f);
			
			// 特級クリア条件初期化
			RefNowReturnData.SpecialClearConditionLabel.gameObject.SetActive((PartyData != null && PartyData.SortieStatus != null && PartyData.SortieStatus == DRData.ESortieStatus.SpecialClear) ? true : false);
		}
	}
	
	/// <summary>閉じるボタン押下</summary>
	public void OnPushCloseButton()
	{
		// Settings carries the opener's OnCloseDelegate, which checks IsGetResultData to decide
		// between changing scene and refreshing the slot list.
		DRPopUpUtility.Close(Settings);
	}
	
	/// <summary>強制帰還ボタン押下</summary>
	public void OnForceReturnButtonClick()
	{
		// 強制帰還ポップアップ生成
		bool isClear = (PartyData.SortieStatus != null && (PartyData.SortieStatus == DRData.ESortieStatus.Clear || PartyData.SortieStatus == DRData.ESortieStatus.SpecialClear));
		// Example: a null status or a non-clear status gives isClear false, so the failed-quest
		// prefab is used.
		GameObject tempPopUpObj = isClear ? RefClearQuestForceReturnTypeSelectPopUpObj : RefFailedQuestForceReturnTypeSelectPopUpObj;
		// Created as a child of this popup, and it is created again each time the button is
		// pressed.
		GameObject originalBoxObj = DRUtility.Instantiate(tempPopUpObj, gameObject.transform);
		DRPopUpOriginalBox.Settings setting = DRPopUpUtility.GetDefaultOriginalPopupSettings();
		setting.Panel = originalBoxObj.GetComponent<UIPanel>();
		setting.CenterPanel = false;
		setting.Location = new Vector2(0.0f, 5.0f);
		setting.PriorityLevel = DRCommonPopUpUIBase.EPriorityLevel.System;
		// When the select popup closes, ForcePartyReturnPopUpClose reads the chosen type from
		// ForceReturnTypeSelectPopUpData.
		setting.OnCloseDelegate = this.ForcePartyReturnPopUpClose;
		// Stored before Initialize so the close handler can reach the same instance. Reopening
		// replaces it with the new one.
		ForceReturnTypeSelectPopUpData = originalBoxObj.GetComponent<DRForceReturnTypeSelectPopUp>();
		ForceReturnTypeSelectPopUpData.Settings = setting;
		ForceReturnTypeSelectPopUpData.Initialize(this, PartyData, isClear);
		// Added only after Settings has been fully filled and assigned to the component.
		DRPopUpUtility.Add(setting);
	}
	
	/// <summary>帰還済みか取得</summary>
	public bool IsAlreadyReturnedParty()
	{
		// Reflects any switch to true made by CheckCountDown, not only the value passed in at
		// setup.
		return IsAlreadyReturn;
	}
	
	/********************
     * プライベート
     ********************/
	/// <summary>報酬itemデータ生成</summary>
	private void CreateRewardItemData()
	{
		// Lays the pooled cells out row by row, left to right, starting at (StartWidth,
		// StartHeight).
		Transform listItem;
		float nowWidth = StartWidth;
		float nowHeight = StartHeight;
		
		// 指定個数ループ
		int listCount = 0, dataCount = 0;
		// Trace: i = 5 finds listCount 5, so x resets to -208, y drops from 104 to 0 and dataCount
		// becomes 1. At i = 10 y is -104 and dataCount is 2.
		for (int i = 0; i < ListItemNum; i++)
		{
			if (listCount >= 5)
			{
				nowWidth = StartWidth;
				nowHeight -= DataHeight;
				listCount = 0;
				// dataCount is the zero-based row index, and it is passed on to each cell.
				dataCount++;
			}
			
			// 生成し座標を設定
			listItem = ListItemPoolData.Spawn(RefListItemTransform);
			listItem.localPosition = new Vector3(nowWidth, nowHeight, 0.0f);
			// The scale is reset because a spawned or reused transform may come out with a
			// different scale.
			listItem.localScale = Vector3.one;
			DRRewardItemData rewardData = listItem.gameObject.GetComponent<DRRewardItemData>();
			// Each cell receives its Reward, the scroll view's panel, its row index and the grid
			// origin.
			rewardData.SettingRewardItemData(PartyData.PossessionList[i].Reward, RefScrollView.panel, dataCount, StartWidth, StartHeight);
			// This list's count, not ListItemNum, is what decides whether the none label is shown
			// below.
			GateQuestRewardItemDataList.Add(rewardData);
			
			// 次の座標へ移動
			nowWidth += DataWidth;
			// Moves one column to the right, 104 units by default.
			listCount++;
		}
		
		// リストが無かったならNoneラベル表示
		RefRewardNoneLabel.gameObject.SetActive((GateQuestRewardItemDataList.Count > 0) ? false : true);
	}
	
	/// <summary>帰還までの時間をチェック/カウントダウン</summary>
	private void CheckCountDown()
	{
		// Once returned, the label keeps the zeros written below and the button stays greyed out.
		if (IsAlreadyReturn == true)
		{
			return;
		}
		
		// 空の場合は処理終了
		if (PartyData.FeedbackScheduledTime == null)
		{
			// With no scheduled return time, the countdown label is left as it is.
			return;
		}
		
		// 帰還済みならば帰還済み表示
		IsAlreadyReturn = DRCommonUIUtility.CheckLimitTime(DRServerTime.Time, PartyData.FeedbackScheduledTime.Value);
		
		// 帰還までの残り時間を取得
		TimeSpan dateTimeSpan = PartyData.FeedbackScheduledTime.Value - DRServerTime.Time;
		// Days are folded into hours. For example, 1 day 2 h 5 m 9 s gives "26", "05", "09".
		RefNowReturnData.CountDownLabel.text = Localization.Format("Common_CountDown_Time",
										((dateTimeSpan.Days * 24) + dateTimeSpan.Hours).ToString("D2"),
										dateTimeSpan.Minutes.ToString("D2"), 
										dateTimeSpan.Seconds.ToString("D2"));
		
		// 帰還済みならば帰還ボタングレーアウト表示
		if (IsAlreadyReturn == true)
		{
			// When CheckLimitTime reports that the limit has been reached, the button is greyed
			// out and the label just written is replaced with zeros in the same frame.
			DRCommonUIUtility.ChangeButtonGrayOut(true, false, RefNowReturnData.ForceReturnButtonObj);
			RefNowReturnData.CountDownLabel.text = Localization.Format("Common_CountDown_Time", "00", "00", "00");
		}
	}
	
	/// <summary>帰還石購入確認ポップアップ生成</summary>
	private void CreatePurchaseReturnStonePopUp()
	{
		// 生成
		GameObject originalBoxObj = DRUtility.Instantiate(RefPurchaseReturnStonePopUpObj, gameObject.transform);
		// Follows the same setup as the force-return popup, with a System priority and a fixed
		// offset of (0, 5).
		DRPopUpOriginalBox.Settings setting = DRPopUpUtility.GetDefaultOriginalPopupSettings();
		setting.Panel = originalBoxObj.GetComponent<UIPanel>();
		setting.CenterPanel = false;
		setting.Location = new Vector2(0.0f, 5.0f);
		setting.PriorityLevel = DRCommonPopUpUIBase.EPriorityLevel.System;
		// Closing the confirmation leads to PurchaseReturnStonePopUpClose, which either opens the
		// magic-stone shop or reopens the type select.
		setting.OnCloseDelegate = this.PurchaseReturnStonePopUpClose;
		// Kept so the close handler can read IsCreatePurchaseMagicStone.
		PurchaseReturnStonePopUpData = originalBoxObj.GetComponent<DRPurchaseReturnStonePopUp>();
		PurchaseReturnStonePopUpData.Settings = setting;
		DRPopUpUtility.Add(setting);
	}
	
	/// <summary>強制帰還ポップアップを閉じる</summary>
	private void ForcePartyReturnPopUpClose()
	{
		// リザルトデータ取得命令
		IsGetResultData = false;
		
		// 設定された強制帰還の種類で処理を変更
		switch (ForceReturnTypeSelectPopUpData.GetSelectForceReturnType())
		{
		// No choice was made, so IsGetResultData stays false and this popup stays open.
		case DRForceReturnTypeSelectPopUp.SelectType.NotSelect:
			// 未選択
			break;
		// The gold spent is the before gold minus the after gold in the stored clear result. For
		// example, 5000 - 3800 = 1200 is shown in the alert. ClearData must already be set,
		// because it is dereferenced here.
		case DRForceReturnTypeSelectPopUp.SelectType.UseGold:
			// 必要金額からゴールドを消費してパーティ強制帰還(リザルトでのUI表示に遷移)
			int tempUseGoldNum = DRTemporaryGameData.BattleClearResultData.ClearData.BeforeUserInfo.Gold - DRTemporaryGameData.BattleClearResultData.ClearData.AfterUserInfo.Gold;
			// Set before closing so the opener's close delegate moves to BattleResultScene.
			IsGetResultData = true;
			// Only a positive amount shows an alert, whose close button runs OnPushCloseButton.
			// Zero or less closes this popup directly.
			if (tempUseGoldNum > 0)
			{
				DRPopUpUtility.CreateAlertPopup(
													string.Empty
													, 26
													, Localization.Format("Quest_Gate_Force_Return_Use_Gold", tempUseGoldNum.ToString())
													, 23
													, Localization.Get("Common_Close")
													, DRCommonPopUpFrameBase.EButtonStyle.Blue
													, DRCommonPopUpUIBase.EPriorityLevel.System
													, OnPushCloseButton
													);
			}
			else
			{
				ClosePopUpWindow();
			}
			break;
		// Nothing can be selected when gold is short, so nothing happens.
		case DRForceReturnTypeSelectPopUp.SelectType.ShortageGold:
			// ゴールド不足による未選択(選択不可なので処理不要)
			break;
		case DRForceReturnTypeSelectPopUp.SelectType.UseReturnStone:
			// 必要金額と帰還石所持数を比べて有効数を渡しパーティ強制帰還
			int tempUseReturnStoneNum = DRTemporaryGameData.BattleClearResultData.ClearData.BeforeUserInfo.MagicCoinAmount - DRTemporaryGameData.BattleClearResultData.ClearData.AfterUserInfo.MagicCoinAmount;
			IsGetResultData = true;
			if (tempUseReturnStoneNum > 0)
			{
				DRPopUpUtility.CreateAlertPopup(
													string.Empty
													, 26
													, Localization.Format("Quest_Gate_Force_Return_Use_ReturnStone", tempUseReturnStoneNum.ToString())
													, 23
													, Localization.Get("Common_Close")
													, DRCommonPopUpFrameBase.EButtonStyle.Blue
													, DRCommonPopUpUIBase.EPriorityLevel.System
													, OnPushCloseButton
													);
			}
			else
			{
				ClosePopUpWindow();
			}
			break;
		// Instead of returning, the return-stone purchase confirmation is opened. IsGetResultData
		// stays false.
		case DRForceReturnTypeSelectPopUp.SelectType.ShortageReturnStone:
			// 帰還石不足ポップアップ生成
			CreatePurchaseReturnStonePopUp();
			break;
		// The party had already returned, so no gold was spent. The result is still fetched, and
		// the alert's close runs OnPushCloseButton.
		case DRForceReturnTypeSelectPopUp.SelectType.AlreadyReturnedNotUseGold:
			IsGetResultData = true;
			DRPopUpUtility.CreateAlertPopup(
												string.Empty
												, 30
												, Localization.Get("Quest_Gate_Already_Returned_Not_Use_Gold")
												, 24
												, Localization.Get("Common_Close")
												, DRCommonPopUpFrameBase.EButtonStyle.Blue
												, DRCommonPopUpUIBase.EPriorityLevel.System
												, OnPushCloseButton
												);
			break;
		// Same as the gold case above, but for magic coin.
		case DRForceReturnTypeSelectPopUp.SelectType.AlreadyReturnedNotUseMagicCoin:
			IsGetResultData = true;
			DRPopUpUtility.CreateAlertPopup(
												string.Empty
												, 30
												, Localization.Get("Quest_Gate_Already_Returned_Not_Use_MagicCoin")
												, 24
												, Localization.Get("Common_Close")
												, DRCommonPopUpFrameBase.EButtonStyle.Blue
												, DRCommonPopUpUIBase.EPriorityLevel.System
												, OnPushCloseButton
												);
			break;
		}
	}
	
	/// <summary>帰還石購入確認ポップアップを閉じる</summary>
	private void PurchaseReturnStonePopUpClose()
	{
		// The player chose to buy magic stone, so the purchase shop is opened on top of this
		// popup.
		if (PurchaseReturnStonePopUpData.IsCreatePurchaseMagicStone == true)
		{
			// 生成
			GameObject originalBoxObj = DRUtility.Instantiate(RefPurchaseMagicStonePopUpObj, gameObject.transform);
			DRPopUpOriginalBox.Settings setting = DRPopUpUtility.GetDefaultOriginalPopupSettings();
			setting.Panel = originalBoxObj.GetComponent<UIPanel>();
			setting.CenterPanel = false;
			setting.Location = new Vector2(0.0f, 5.0f);
			setting.PriorityLevel = DRCommonPopUpUIBase.EPriorityLevel.System;
			// Closing the shop reopens the return-stone confirmation, so the two popups alternate
			// until the player declines. Declining reopens the force-return type select.
			setting.OnCloseDelegate = this.MagicStonePurchasePopUpClose;
			DRPopUpPurchaseMagicStoneManager magicStoneBuyData = originalBoxObj.GetComponent<DRPopUpPurchaseMagicStoneManager>();
			magicStoneBuyData.Settings = setting;
			DRPopUpUtility.Add(setting);
		}
		else
		{
			// 強制帰還ポップアップを再度開く
			this.OnForceReturnButtonClick();
		}
	}
	
	/// <summary>魔法石購入ポップアップを閉じた時の処理</summary>
	private void MagicStonePurchasePopUpClose()
	{
		// 帰還石購入確認ポップアップ生成
		CreatePurchaseReturnStonePopUp();
	}
	
	/********************
     * クラス
     ********************/
	/// <summary>帰還待ち時のデータ</summary>
    [System.Serializable]
	public class NowReturnData
	{
	    /// <summary>
	    /// Root object toggled by SettingGateQuestRewardCondition.
	    /// </summary>
	    public GameObject	DataObj = null;					// データトップ
	    /// <summary>
	    /// Rewritten every frame by CheckCountDown while the party is returning.
	    /// </summary>
	    public UILabel		CountDownLabel = null;			// カウントダウンラベル
	    public UILabel		SpecialClearConditionLabel = null;		// 特級クリア条件ラベル
	    /// <summary>
	    /// Greyed out by CheckCountDown once the return time passes.
	    /// </summary>
	    public GameObject	ForceReturnButtonObj = null;	// 強制帰還ボタン
	}
	
	/// <summary>帰還済み時のデータ</summary>
    [System.Serializable]
	public class AlreadyReturnData
	{
	    /// <summary>
	    /// Root object shown only in the already-returned layout.
	    /// </summary>
	    public GameObject	DataObj = null;					// データトップ
	}
}
