//--------------------------------------
// 戦闘挑戦:パーティ枠
//--------------------------------------
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// One party slot in the gate quest sortie list. SetUpUnitData fills it, Update recomputes its
/// return status every frame while the party is sortied, and a tap either opens the reward popup or
/// reports the return to the server.
/// </summary>
public class DRSortiePartySlotData : DRSelectableUnitIconBase 
{
    /********************
     * ローカル
     ********************/
	[SerializeField] 
	private OptionCardUnitData			OptionUnitData = null;					// オプションデータ
	[SerializeField]
	private GameObject					RefGateQuestRewardPopUpObj = null; 		// ポップアップ表示オブジェ
	[SerializeField]
	private Transform					RefStatusIconTransform = null; 			// 帰還済み表示スケールを変更するため
    
	/// <summary>
	/// True when the party exists with a non-null SortieStatus. It is decided once in
	/// SetUpUnitData.
	/// </summary>
	private bool						IsNowSortie = false;					// 出撃中かどうか
	/// <summary>
	/// Recomputed every frame by CalculateReturnTime from FeedbackScheduledTime and the server
	/// time.
	/// </summary>
	private bool						IsReturnedParty = false;				// 帰還済みか
	private DRData.DRDataParty			PartyData = null;						// パーティデータ
	private DRGateQuestSortiePartyListManager	SortiePartyListManager = null;	// ゲート挑戦パーティリストマネージャーデータ
	private DRPopUpOriginalBox.Settings	PopUpSetting = null;					// ポップアップのデータ
	private UISprite 					StatusIconSprite = null;				// 出撃状態のアイコンのフレーム
	
	/********************
     * パブリック
     ********************/
    /// <summary>
    /// １フレームの更新処理
    /// </summary>
    void Update()
    {
		// Per-frame work happens only for a party whose SortieStatus is non-null.
		if (PartyData != null)
		{
			if (PartyData.SortieStatus != null)
			{
				CalculateReturnTime();
			}
		}
    }

	void OnEnable()
	{
		// Clears the base class's wait and scene-change state each time the slot is enabled,
		// before OnEnableObject runs.
		IsWaitStartButtonPress = false;
		WaitCounter = 0.0f;
		IsChangingScene = false;
		
		OnEnableObject();
	}
	
	void OnDisable()
	{
		OnDisableObject();
	}
	
	/// <summary>ユニットデータ設定</summary>
	public void SetUpUnitData(DRData.DRDataParty partyData, DRUIMoveSceneStart slideFadeUIData, DRGateQuestSortiePartyListManager manager, UISprite statusIcon)
	{
		// パーティがある場合
		PlayerUnitData = (partyData != null) ? partyData.PlayerUnitList[0] : null;
		SlideFadeUIData = slideFadeUIData;
		PartyData = partyData;
		SortiePartyListManager = manager;
		StatusIconSprite = statusIcon;
		if (StatusIconSprite != null)
		{
			// The sub icon is optional: a null sprite is skipped here and in SettingSortieStatus.
			StatusIconSprite.gameObject.SetActive(true);
		}
		
		// （出撃中）は特別処理
		IsNowSortie = (PartyData != null && PartyData.SortieStatus != null) ? true : false;
		// Reset here, then given its real value by CalculateReturnTime from SettingPartyData.
		IsReturnedParty = false;
		
		// ユニット用ピースアイコン選択時処理
		UnitIconButtonDataList.Clear();
		ButtonMessageList.Clear();
		ButtonMessageList.AddRange(UnitData.UnitSelectButtonObj.GetComponents<UIButtonMessage>());
		SettingButtonMessage("OnUnitIconClick", UIButtonMessage.Trigger.OnClick);
		
		// リミットブレイクアイコン初期設定
		SettingLimitBreakIcon(false);
		
		// アイコンのマスク用選択ボタン初期設定
		SettingIconButton(UnitIconButtonDataList);
		
		// パーティ設定
		StartCoroutine(SettingPartyData());
		
		//パーティ帰還イメージ縮小
		if(OptionUnitData.SortieStatusSprite.spriteName == "Card_Add_GateOk"){
			// "Card_Add_GateOk" is shrunk to 61 x 50, here and again in SettingSortieStatus after
			// MakePixelPerfect resizes it.
			OptionUnitData.SortieStatusSprite.SetDimensions(61,50);
		}
	}

	/// <summary>ユニット用アイコンボタン押下時処理</summary>
	public void OnUnitIconClick()
	{
		// プレイヤーのパーティデータが無い場合は処理終了
		if (PartyData == null || PlayerUnitData == null)
		{
			// Empty slots do nothing when tapped.
			return;
		}
		
		// 帰還前の場合は報酬ポップアップ表示
		if (!IsReturnedParty)
		{
			// Before the return time passes, a tap shows the reward and countdown popup.
			CreateSortieRewardPopUp();
			return;
		}

		// 結果として出力データの取得と各シーンに遷移する機能
		DRPutUserPartyPossessionNetworkCtrl networkCtrl = DRCommunicationManager.StartCommunication(DRConstant.ECommunicationType.PutUserPartyPossession, false, false) as DRPutUserPartyPossessionNetworkCtrl;
		DRNetworkEvent<DRPutQuestResultNetworkData> eventData = new DRNetworkEvent<DRPutQuestResultNetworkData>();
		eventData.OnSuccess = OnSuccessReturnedPartyCommunication;
		networkCtrl.Init(PartyData.ID, DRPutUserPartyPossessionNetworkCtrl.EFeedbackType.Complete, eventData);
	}

	/// <summary>ユニットデータをセットする</summary>
	private IEnumerator SettingPartyData()
	{
		/*　パーティ中はサムネを表示　*/
		UnitData.UnitIconTexture.gameObject.SetActive(IsNowSortie);
		// A slot that is not sortied shows the sortie-possible icon in place of the unit
		// thumbnail.
		OptionUnitData.SortiePossibleIconSprite.gameObject.SetActive(!IsNowSortie);
		OptionUnitData.SortieStatusSprite.MakePixelPerfect();
		
		// 帰るタイムUIの初期化
		CalculateReturnTime();
		
		// パーティ番号ラベル設定
		OptionUnitData.PartyNumberSprite.gameObject.SetActive(IsNowSortie);
		if (IsNowSortie == true)
		{
			// For example, Order 3 gives the sprite "Card_Add_PT03".
			OptionUnitData.PartyNumberSprite.spriteName = "Card_Add_PT" + PartyData.Order.ToString("D2");
		}
		
		// キャラサムネの設定(アシストキャラは読み込みタイミングの関係上ここでは設定できない)
		if (IsNowSortie == true)
		{
			// 初期化
			UnitData.UnitIconTexture.mainTexture = null;
			// Calls SettingUnitAssetBundle again once per frame until the icon texture is
			// non-null.
			while (UnitData.UnitIconTexture.mainTexture == null)
			{
				SettingUnitAssetBundle(null);
				yield return 0;
			}
		}
	}
	
	/// <summary>帰るタイムを計算する</summary>
	private void CalculateReturnTime()
	{
		// 帰還済みか取得
		IsReturnedParty = (PartyData != null && PartyData.FeedbackScheduledTime != null) ?  DRCommonUIUtility.CheckLimitTime(DRServerTime.Time, PartyData.FeedbackScheduledTime.Value) : false;
		// Applies the icons and gauge for the status just computed.
		SettingSortieStatus();
	}
	
	/// <summary>パーティ出撃ステータスを設定する</summary>
	private void SettingSortieStatus()
	{
		// Defaults used for a slot that is not sortied.
		string changeMainStatusSpriteName = "Card_Add_GateOk";
		string changeSubStatusSpriteName = "Quest_GateInfo01";
		
		if (IsNowSortie)
		{
			// Sortied slots switch between returning and returned sprites as IsReturnedParty
			// changes.
			changeMainStatusSpriteName = IsReturnedParty ? "Card_Add_GateReturned" : "Card_Add_GateReturning";
			changeSubStatusSpriteName = IsReturnedParty ? "Quest_GateInfo03" : "Quest_GateInfo02";
		}

		// メインアイコン表示の変更
		if (OptionUnitData.SortieStatusSprite.spriteName != changeMainStatusSpriteName)
		{
			OptionUnitData.SortieStatusSprite.spriteName = changeMainStatusSpriteName;
			// Resized only when the name actually changes, so the 61 x 50 shrink is not undone
			// every frame.
			OptionUnitData.SortieStatusSprite.MakePixelPerfect();
			
			// 画像縮小
			if(OptionUnitData.SortieStatusSprite.spriteName == "Card_Add_GateOk"){
				OptionUnitData.SortieStatusSprite.SetDimensions(61,50);
			}
		}

		
		// サブアイコン表示の変更
		if (StatusIconSprite != null)
		{
			if (StatusIconSprite.spriteName != changeSubStatusSpriteName)
			{
				StatusIconSprite.spriteName = changeSubStatusSpriteName;
			}
		}

		// 帰還済みならば、アイコン表示に演出エフェクト発生
		if (IsNowSortie && IsReturnedParty)
		{
			// Applied every frame while the party is returned, so the icon tracks the manager's
			// shared tween scale.
			RefStatusIconTransform.localScale = SortiePartyListManager.GetReturnedTweenScale();
		}

		// 出撃中でない、または帰還済みならゲージ無し
		if ((IsNowSortie == false) || (IsReturnedParty == true))
		{
			// An empty gauge is shown both for idle slots and for returned parties.
			OptionUnitData.ReturnTimeSprite.fillAmount = 0.0f;
			return;
		}

		// 出撃ゲージ計算
		long partySortieTime = PartyData.SortieTime.Value.Ticks / System.TimeSpan.TicksPerSecond;
		long partyReturnTime = PartyData.FeedbackScheduledTime.Value.Ticks / System.TimeSpan.TicksPerSecond;
		long nowTime = DRServerTime.Time.Ticks / System.TimeSpan.TicksPerSecond;
		// The fill is one minus InverseLerp of now between the sortie time and the return time.
		// For example, a result of 0.25 leaves the gauge at 0.75.
		OptionUnitData.ReturnTimeSprite.fillAmount = (float)(1.0 - DRCommonUIUtility.InverseLerp(partySortieTime, partyReturnTime, nowTime));
	}
	
	/// <summary>パーティ帰還通知成功</summary>
	private void OnSuccessReturnedPartyCommunication(DRPutQuestResultNetworkData resultData)
	{
		// リザルト情報取得
		DRTemporaryGameData.BattleClearResultData.ClearData = resultData;
				
		// クリアに失敗していたら処理終了
		if (DRTemporaryGameData.BattleClearResultData.ClearData.Cleared == false)
		{
			// A failed quest only refreshes the slot list and does not change scene.
			SortiePartyListManager.RefreshSortiePartySlotData();
			return;
		}
		
		// ゲートクエストリザルトシーンから帰還するので何処から来たのかを現在のシーンネームで取得
		DRTemporaryGameData.DRQuestSelectData.GateQuestResultFinishBackSceneName = DRTemporaryGameData.DRSceneNameHistory.NowSceneName;
		
		// リザルトシーンへ
		DRCommonUIUtility.ChangeScene("BattleResultScene");
	}
	
	/// <summary>帰還報酬ポップアップ表示</summary>
	private void CreateSortieRewardPopUp()
	{
		// Created as a child of this slot each time the slot is tapped before the party returns.
		GameObject originalBoxObj = DRUtility.Instantiate(RefGateQuestRewardPopUpObj, gameObject.transform);
		PopUpSetting = DRPopUpUtility.GetDefaultOriginalPopupSettings();
		DRSortieGateQuestRewardPopUp TempGateQuestRewardPopUp = originalBoxObj.GetComponent<DRSortieGateQuestRewardPopUp>();
		// The closure captures this popup instance and reads its IsGetResultData when the popup
		// closes.
		DRCommonPopUpUIBase.OnCloseDelegateType TemporaryClosePopUpFunction = (() => 
		{
			// 強制帰還の結果を取得した場合は遷移
			if (TempGateQuestRewardPopUp.IsGetResultData == true)
			{
				// ゲートクエストリザルトシーンから帰還するので何処から来たのかを現在のシーンネームで取得
				DRTemporaryGameData.DRQuestSelectData.GateQuestResultFinishBackSceneName = DRTemporaryGameData.DRSceneNameHistory.NowSceneName;
				
				// リザルトシーンへ
				DRCommonUIUtility.ChangeScene("BattleResultScene");
			}
			else
			{
				// Without result data, the list is refreshed so the slots pick up any change in
				// state.
				SortiePartyListManager.RefreshSortiePartySlotData();
			}
		});
		
		PopUpSetting.Panel = originalBoxObj.GetComponent<UIPanel>();
		PopUpSetting.CenterPanel = false;
		PopUpSetting.Location = new Vector2(0.0f, 15.0f);
		PopUpSetting.OnCloseDelegate = TemporaryClosePopUpFunction;
		TempGateQuestRewardPopUp.Settings = PopUpSetting;
		// Always opens in the returning layout, because false is passed.
		TempGateQuestRewardPopUp.SettingGateQuestRewardCondition(PartyData, false);
		DRPopUpUtility.Add(PopUpSetting);
	}
	
    /********************
     * クラス
     ********************/
	[System.Serializable]
	public class OptionCardUnitData
	{
		/// <summary>
		/// Shown only while the party is not sortied.
		/// </summary>
		public UISprite			SortiePossibleIconSprite = null;		// 出撃中でない場合のアイコン
		public UISprite			PartyNumberSprite = null;			// パーティ番号
		public UISprite			SortieStatusSprite = null;			// 出撃状態のアイコン
		/// <summary>
		/// Fill gauge set by SettingSortieStatus.
		/// </summary>
		public UISprite			ReturnTimeSprite = null;			// 帰還までのゲージ
	}
}
