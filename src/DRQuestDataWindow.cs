/*
 * Drives one quest entry in a quest list. SetQuestData takes a DRDataQuest and fills in the
 * treasure icons, name styling, stamina or time-limit values, condition buttons, best-time panels
 * and background, then polls the quest's open period every five seconds through CheckQuestUnlock.
 * Update, and two handlers subscribed to the static
 * DRGlobalCalculateManager.OnQuestTypeIconTweenStart event, keep the icons and best-time widgets
 * in step with shared global tweens. Selecting the quest runs OnSelectQuest, which checks for a
 * date change, then stamina for Main and Special quests or sortie capacity for Gate quests, and
 * either moves to the helper select scene or opens a chain of popups. Those popups pass the user's
 * choice from their click handlers to their close handlers through the PushButtonYesNo field.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DRData;
using UnityEngine;

/// <summary>
/// クエストデータ管理クラス
/// </summary>
public class DRQuestDataWindow : DRQuestDataWindowBase
{
	#region Unityインスペクター

	/// <summary>宝物の埋め込みクラス</summary>
	[SerializeField]
	public TreasureIcon RefTreasures1;

	/// <summary>宝物の埋め込みクラス</summary>
	[SerializeField]
	public TreasureIcon RefTreasures2;

	/// <summary>宝物の埋め込みクラス</summary>
	[SerializeField]
	public TreasureIcon RefTreasures3;

	/// <summary>クエスト選択ボタン</summary>
	[SerializeField]
	public UIButton RefQuestUIButton;

	/// <summary>最大レベルを値するラベル</summary>
	[SerializeField]
	public UILabel RefLevelLabel;

	/// <summary>スタミナと表示するラベル</summary>
	[SerializeField]
	public UILabel RefStaminaLabel;

	/// <summary>クエストに必要なスタミナを値するラベル</summary>
	[SerializeField]
	public UILabel RefStaminaValueLabel;

	/// <summary>制限時間と表示するラベル</summary>
	[SerializeField]
	public UILabel RefLimitTimeLabel;

	/// <summary>制限時間を値するラベル</summary>
	[SerializeField]
	public UILabel RefLimitTimeValueLabel;

	/// <summary>制限時間の単位を表示するラベル</summary>
	[SerializeField]
	public UILabel RefLimitTimeHourLabel;

	/// <summary>バトルを表すラベル</summary>
	[SerializeField]
	public UILabel RefBattleLabel;

	/// <summary>残り挑戦可能期間の時刻を表示するラベル</summary>
	[SerializeField]
	public UILabel RefRemainingDateTimeLabel;

	/// <summary>クエストの背景</summary>
	[SerializeField]
	public UISprite RefQuestBG;

	/// <summary>クエストの種類を簡易的に表すスプライト</summary>
	[SerializeField]
	public UISprite RefQuestTypeIconSprite;

	/// <summary>クエストのスタミナ消費量</summary>
	[SerializeField]
	public GameObject RefStaminaDataObj;

	/// <summary>クエストの制限時間</summary>
	[SerializeField]
	public GameObject RefLimitTimeDataObj;

	/// <summary>クエストの状態表示するアイコン（NEW）</summary>
	[SerializeField]
	public GameObject RefStateNewIcon;

	/// <summary>クエストの状態表示するアイコン（クリア済み）</summary>
	[SerializeField]
	public GameObject RefStateClearIcon;

	/// <summary>クエストの状態表示するアイコン（からくり封印解除）</summary>
	[SerializeField]
	public GameObject RefStateSpecialClearIcon;

	/// <summary>からくり封印解除条件</summary>
	[SerializeField]
	public ButtonData RefSpecialClearConditionData;

	/// <summary>クリアカウント報酬</summary>
	[SerializeField]
	public ButtonData RefClearCountRewardConditionData;

	/// <summary>出撃条件</summary>
	[SerializeField]
	public ButtonData RefSortieConditionData;

	/// <summary>タイムアタッククエスト用のデータ</summary>
	[SerializeField]
	public TimeQuestData RefTimeAttackData;

	/// <summary>制限時間のあるタイムアタッククエスト用のデータ</summary>
	[SerializeField]
	public TimeQuestData RefTimeLimitData;

	/// <summary>タイムアタッククエストでかつ制限時間のあるクエスト用のデータ</summary>
	[SerializeField]
	public TimeQuestData RefTimeAttackAndTimeLimitData;

	/// <summary>クリアカウント報酬リストのポップアップのレイヤー</summary>
	[SerializeField]
	public DRCommonPopUpUIBase.EPriorityLevel ClearCountUpPopUpPriorityLevel;


	#endregion

	#region 内部変数
	/// <summary>通常クエックの名称のラベル色</summary>
	protected Color NormalQuestNameLabelColor = new Color(0.25882353f, 0.00000000f, 0.00000000f, 1.00000000f);

	/// <summary>特殊（チャレンジ）クエストの名称のラベル色</summary>
	protected Color TechnicalQuestNameLabelColor = Color.white;

	/// <summary>特殊（チャレンジ）クエストの名称のラベル縁取り色</summary>
	protected Color TechnicalQuestNameOutlineLabelColor = new Color(
		0.17254902f,
		0.01568628f,
		0.01568628f,
		1.00000000f);

	/// <summary>Quest.json.jsonに記載の背景イメージに対応する、通常クエストのメインバナーのスプライト名</summary>
	protected string NormalMainQuestBaseSpriteName = "Quest_Base";

	/// <summary>Quest.json.jsonに記載の背景イメージに対応する、通常クエストの秘密クエストのスプライト名</summary>
	protected string NormalSpecialQuestBaseSpriteName = "Quest_Base_Special";

	/// <summary>Quest.json.jsonに記載の背景イメージに対応する、通常クエストのフレンドクエストのスプライト名</summary>
	protected string NormalFriendQuestBaseSpriteName = "Quest_Base_Friend";

	/// <summary>Quest.json.jsonに記載の背景イメージに対応する、通常クエストの救助要請クエストのスプライト名</summary>
	protected string NormalRequestFriendQuestBaseSpriteName = "Quest_Base_Friend02";

	/// <summary>Quest.json.jsonに記載の背景イメージに対応する、通常クエストの未解放フレンド系クエストのスプライト名</summary>
	protected string NormalUnopenFriendQuestBaseSpriteName = "Quest_Base_Friend_Unopen";

	/// <summary>Quest.json.jsonに記載の背景イメージに対応する、特殊クエストのメインバナーのスプライト名</summary>
	protected string TechnicalMainQuestBaseSpriteName = "Quest_BaseTechnical";

	/// <summary>Quest.json.jsonに記載の背景イメージに対応する、特殊クエストの秘密クエストのスプライト名</summary>
	protected string TechnicalSpecialQuestBaseSpriteName = "Quest_BaseTechnical_Special";

	/// <summary>Quest.json.jsonに記載の背景イメージに対応する、特殊クエストのフレンドクエストのスプライト名</summary>
	protected string TechnicalFriendQuestBaseSpriteName = "Quest_BaseTechnical_Friend";

	/// <summary>Quest.json.jsonに記載の背景イメージに対応する、特殊クエストの救助要請クエストのスプライト名</summary>
	protected string TechnicalRequestFriendQuestBaseSpriteName = "Quest_BaseTechnical_Friend02";

	/// <summary>Quest.json.jsonに記載の背景イメージに対応する、通常クエストの未解放フレンド系クエストのスプライト名</summary>
	protected string TechnicalUnopenFriendQuestBaseSpriteName = "Quest_BaseTechnical_Friend_Unopen";

	/// <summary>特殊（チャレンジ）クエストのアイコンのスプライト名</summary>
	private readonly string TechnicalQuestIconSpriteName = "Quest_TechnicalIcon";

	/// <summary>連続挑戦不可能クエストのアイコンのスプライト名</summary>
	private readonly string ImpossibleContinueIconSpriteName = "Quest_NotContinue";

	/// <summary>「○連続挑戦のアイコンのスプライト名を判断し返却する。</summary>
	private string SpecialContinueSpriteName
	{
		get
		{
			// Only the exact language code "th" selects the alternate sprite; every other value
			// gets the default name. SwitchQuestTypeIcon compares the current sprite name against
			// this property, so both reads must see the same language for the toggle to recognize
			// the sprite.
			return
				GARVONO.JALMEVIODataObject.CurrentLang == "th"
					? "Quest_SuperContinue_th"
					: "Quest_SuperContinue";
		}
	}

	/// <summary>スタミナの上限が足りないか</summary>
	private bool IsStaminaUpperLimitShortage;

	/// <summary>クエストタイプのアイコンを切り替えるか</summary>
	protected bool IsSwitchQuestTypeIcon;

	/// <summary>この端末で押されたボタンが「はい」か「いいえ」かを判定するのに使う列挙型</summary>
	protected EMSPopUpPushButtonYesNo PushButtonYesNo;

	/// <summary>受け取ったクエストデータ</summary>
	protected DRDataQuest QuestData;

	/// <summary>スタミナ上限不足ポップアップの設定</summary>
	protected DRCommonPopUpMessageBox.Settings StaminaShortPopupSettings;

	/// <summary>スタミナ回復アイテムがあるかを聞くポップアップの設定</summary>
	protected DRCommonPopUpMessageBox.Settings StaminaRecoveryItemPopupSettings;

	/// <summary>魔石の数が足りないというメッセージを表示するポップアップの設定</summary>
	protected DRCommonPopUpMessageBox.Settings MagicStoneShortPopupSettings;
	#endregion

	#region 通知・イベント処理

	/// <summary>
	/// 毎フレーム更新する処理
	/// </summary>
	protected virtual void Update()
	{
		// IsStaminaUpperLimitShortage is set true only by SettingQuestDetailData, when current
		// stamina is below the cost. The label is already red then, and here its alpha follows a
		// shared global tween every frame so the value pulses.
		if (IsStaminaUpperLimitShortage)
		{
			// Only alpha changes; r, g and b are copied back from the label so the red set during
			// setup is kept.
			RefStaminaValueLabel.color = new Color(
				RefStaminaValueLabel.color.r,
				RefStaminaValueLabel.color.g,
				RefStaminaValueLabel.color.b,
				DRGlobalCalculateManager.Inst.RefNewIconLowSpeedSyncTweenAlpha.value);
		}

		// 残り挑戦可能期間の次フレーム更新処理
		if (RefRemainingDateTimeLabel != null && RefRemainingDateTimeLabel.gameObject.activeSelf)
		{
			// Only applies while the label object is active, so a hidden label keeps its last
			// alpha.
			RefRemainingDateTimeLabel.alpha = DRGlobalCalculateManager.Inst.RefUnitSetIconSyncTweenAlpha.value;
		}

		// When the icon is not switching it is forced back to full alpha, so a tween alpha left
		// from an earlier Technical quest does not remain after the entry is reused for a Normal
		// one.
		RefQuestTypeIconSprite.alpha =
			IsSwitchQuestTypeIcon
			? DRGlobalCalculateManager.Inst.RefQuestTypeIconTweenAlpha.value
			: 1f;

		// ベストタイム更新
		if (QuestData != null && QuestData.IsEntriedRanking)
		{
			// Only quests entered in a ranking fade their best-time widgets; SwitchBestTimeRecord
			// decides which one is active and this call sets their alpha.
			UpdateBestTimeRecordTween();
		}
	}

	//-------------------------------------------------------------
	/// <summary>
	///     クエストが表示されている間に残り時間チェック用のメソッド
	/// </summary>
	//-------------------------------------------------------------
	void OnDisable()
	{
		// Stops the five-second polling started by SetQuestData while the entry is disabled;
		// SetQuestData is what starts it again.
		if (IsInvoking("CheckQuestUnlock"))
		{
			CancelInvoke("CheckQuestUnlock");
		}
	}

	/// <summary>シーン遷移するときの処理</summary>
	private void OnFinishScene()
	{
		// Cancels polling and removes the static event handlers under the same flags SetQuestData
		// used to add them, so the static event stops calling into this entry after the scene
		// ends.
		if (IsInvoking("CheckQuestUnlock"))
		{
			CancelInvoke("CheckQuestUnlock");
		}
		if (IsSwitchQuestTypeIcon)
		{
			DRGlobalCalculateManager.OnQuestTypeIconTweenStart -= SwitchQuestTypeIcon;
		}
		// QuestData must already be set here, since IsEntriedRanking is read from it directly.
		if (QuestData.IsEntriedRanking)
		{
			DRGlobalCalculateManager.OnQuestTypeIconTweenStart -= SwitchBestTimeRecord;
		}
	}

	/// <summary>クエスト（ボタン）を選択されてたときに呼ばれる</summary>
	public override void OnSelectQuest()
	{
		// A date rollover check runs first; when it reports a crossing the selection is dropped
		// and nothing else happens.
		if (DRDateChangeCheck.Inst.CheckDateChange())
			//日付変更跨ぎのチェック（true：跨ぎあり　false：跨ぎなし）
		{
			return;
		}

		// Main and Special quests cost stamina; Gate quests are limited by how many parties are
		// already out. Any other quest type matches no case, so selecting it does nothing.
		switch (QuestData.QuestGroup.Type)
		{
			case EQuestType.Main:
			case EQuestType.Special:
				// スタミナのチェック
				var needStaminaValue = GetNeedStaminaValue();
				// Enough stamina goes straight to helper selection; otherwise CheckQuestUseStamina
				// chooses which popup explains the shortage. Example: a cost of 15 with 20 stamina
				// proceeds, with 10 stamina it opens a popup.
				if (DRSharedUIUtility.GetNowUserStamina() >= needStaminaValue)
				{
					ChangeQuestHelperSelectScene();
				}
				else
				{
					CheckQuestUseStamina(needStaminaValue);
				}

				break;

			case EQuestType.Gate:
				// 出撃制限のチェック
				List<DRDataParty> orderedParties = new List<DRDataParty>(DRDataManager.Instance.UnitManager
					.PlayerPartyOrderedList.FindAll(
						delegate(DRDataParty data) { return data.SortieStatus.HasValue == true; }));
				// A party counts as sortied when its SortieStatus has a value. With a limit of 3,
				// two sortied parties allow the selection, while three bring up the Gate alert
				// instead.
				if (orderedParties.Count < DRDataManager.Instance.UnitManager.PartySortieCountMyMax)
				{
					ChangeQuestHelperSelectScene();
				}
				else
				{
					CreateGateQuestAlertPopUp();
				}

				break;
		}
	}

	/// <summary>からくり封印解除条件を選択したときに呼ばれる</summary>
	public void OnSelectSpecialQuestCondition()
	{
		CreateSpecialClearConditionPopUp();
	}

	/// <summary>クリアカウント達成条件を選択したときに呼ばれる</summary>
	public void OnSelectClearNumCondition()
	{
		CreateClearCountConditionPopUp();
	}

	/// <summary>出撃条件を選択したときに呼ばれる</summary>
	public void OnSelectSortieCondition()
	{
		// The sortie condition text stores line breaks as a backslash followed by n; they are
		// turned into real newlines before display. The settings are built without being added so
		// the message size and left alignment can be changed before Add shows the popup.
		var settings = DRPopUpUtility.CreateAlertPopupNotAdd(
			Localization.Get("QuestData_SortieCondition"),
			QuestData.SortieConditionSet.Description.Replace("\\n", "\n"),
			Localization.Get("Common_Close"),
			DRCommonPopUpFrameBase.EButtonStyle.Blue,
			DRCommonPopUpUIBase.EPriorityLevel.System,
			null);

		settings.MessageSize = 23f;
		settings.MessagePivotType = DRCommonPopUpMessageBox.EPivotType.Left;

		DRPopUpUtility.Add(settings);
	}

	/// <summary>
	/// スタミナ回復アイテムを保持しているかを判定する処理の終了
	/// </summary>
	public void OnClickStaminaRecoveryPopUp(DRCommonPopUpFrameBase popupFrame,
		DRCommonPopUpUIBase.EButtonType buttonType)
	{
		// Button1 means yes and Button2 means no; any other button type leaves PushButtonYesNo as
		// it was, so the close handler reads the earlier value.
		switch (buttonType)
		{
			case DRCommonPopUpUIBase.EButtonType.Button1:
				// はいボタンを押したとき
				PushButtonYesNo = EMSPopUpPushButtonYesNo.Yes;
				break;

			case DRCommonPopUpUIBase.EButtonType.Button2:
				// いいえボタンを押したとき
				PushButtonYesNo = EMSPopUpPushButtonYesNo.No;
				break;
		}

		// The stored choice is acted on by OnCloseStaminaRecoveryPopUp, registered as this popup's
		// close handler in CheckQuestUseStamina, not here.
		DRPopUpUtility.Close(StaminaRecoveryItemPopupSettings);
	}

	/// <summary>
	/// スタミナ回復アイテムを保持しているかを判定する処理の後処理
	/// </summary>
	public void OnCloseStaminaRecoveryPopUp()
	{
		// Yes fetches the user's presents from the server and, on success, opens the present box
		// scene through OnSuccessGiftBox; No or None offers the magic stone recovery popup
		// instead.
		if (PushButtonYesNo == EMSPopUpPushButtonYesNo.Yes)
		{
			var ctrl
				= DRCommunicationManager
					.StartCommunication(DRConstant.ECommunicationType.GetUserPresents, false, false)
				as DRGetUserPresentsNetworkCtrl;

			DRNetworkEventDefault data = new DRNetworkEventDefault();
			data.OnSuccess = OnSuccessGiftBox; // 接続成功したとき
			// The communication controller is obtained with an as cast, so the GetUserPresents
			// type must yield a DRGetUserPresentsNetworkCtrl for Init to be reached.
			ctrl.Init(data);
		}
		else
		{
			CreateUseMagicStoneRecoveryStaminaPopUp();
		}
	}

	/// <summary>
	/// ボタンが押された時の処理
	/// </summary>
	/// <param name="popupFrame">ポップアップフレーム</param>
	/// <param name="buttonType">ボタン列挙（Yes,No）</param>
	public void OnClickStaminaPopUp(DRCommonPopUpFrameBase popupFrame, DRCommonPopUpUIBase.EButtonType buttonType)
	{
		// ボタンを押したことを記憶
		if (buttonType == DRCommonPopUpUIBase.EButtonType.Button1)
		{
			PushButtonYesNo = EMSPopUpPushButtonYesNo.Yes;

			// でも魔石が足りない場合は、現時点で参照しているポップアップを閉じて魔石不足のポップアップを出す
			if (DRDataManager.Instance.EconomyManager.MagicStones < 1)
			{
				// With zero stones the Yes is still recorded, but a second popup offering to buy
				// stones opens. OnCloseStaminaPopUp checks the stone count again, so in this case
				// no recovery request is sent.
				MagicStoneShortPopupSettings = DRPopUpUtility.GetDefaultPopupMessageBoxSettings();
				MagicStoneShortPopupSettings.NumberOfButtons = DRCommonPopUpUIBase.EButtonNumber.Two;
				MagicStoneShortPopupSettings.Title = Localization.Get("Quest_MagicStoneShortTitle");
				MagicStoneShortPopupSettings.Message = Localization.Get("Quest_MagicStoneShortText");
				MagicStoneShortPopupSettings.Button1Text = Localization.Get("Common_Yes");
				MagicStoneShortPopupSettings.Button2Text = Localization.Get("Common_No");
				MagicStoneShortPopupSettings.PriorityLevel = DRCommonPopUpUIBase.EPriorityLevel.System;
				MagicStoneShortPopupSettings.OnClickDelegate = OnClickMagicStonePopUp;
				DRPopUpUtility.Add(MagicStoneShortPopupSettings);
			}
		}
		else
		{
			PushButtonYesNo = EMSPopUpPushButtonYesNo.No;
		}

		// The stamina popup is closed on every button; its close handler then decides whether to
		// send the recovery request.
		DRPopUpUtility.Close(StaminaShortPopupSettings);
	}

	/// <summary>
	/// スタミナ回復アイテムを所持していない時にその場でスタミナを回復できるかを判定する処理のポップアップが終了後の処理
	/// </summary>
	public virtual void OnCloseStaminaPopUp()
	{
		// 魔石を使って回復を使うと押し、ポップアップが閉じられた場合
		if (PushButtonYesNo == EMSPopUpPushButtonYesNo.Yes
			&& DRDataManager.Instance.EconomyManager.MagicStones >= 1)
		{
			// Recovery is requested only when the choice was Yes and at least one stone is held
			// when the popup closes; No, or zero stones, ends the flow with no request.
			var ctrl
				= DRCommunicationManager
					.StartCommunication(DRConstant.ECommunicationType.PutUserStaminaRecover, false, false)
				as DRPutUserStaminaRecoverNetworkCtrl;

			DRNetworkEventDefault data = new DRNetworkEventDefault();
			data.OnSuccess = OnStaminaRecoverSuccess;
			ctrl.Init(data);
		}
	}

	/// <summary>
	///  スタミナを回復した後に、満タンになるまでスタミナが回復したことを知らせるメッセージを表示する処理
	/// </summary>
	public void OnStaminaRecoverSuccess()
	{
		// スタミナが回復した音を奏でる
		SysGame.Sound.PlaySE("SE_Cmn_Recover_Stamina");

		// A one-button confirmation whose back key maps to OK. It has no click handler, so closing
		// it ends the flow and the quest has to be selected again to proceed.
		DRCommonPopUpMessageBox.Settings PopupRecoverOKSettings = DRPopUpUtility.GetDefaultPopupMessageBoxSettings();
		PopupRecoverOKSettings.NumberOfButtons = DRCommonPopUpUIBase.EButtonNumber.One;
		PopupRecoverOKSettings.Title = Localization.Get("Quest_StaminaFullTitle");
		PopupRecoverOKSettings.Message = Localization.Get("Quest_StaminaFullText");
		PopupRecoverOKSettings.PriorityLevel = DRCommonPopUpUIBase.EPriorityLevel.System;
		PopupRecoverOKSettings.Button1Text = Localization.Get("Common_Ok");
		PopupRecoverOKSettings.BackButtonType = DRCommonPopUpUIBase.EBackKeyButtonType.Button1;
		DRPopUpUtility.Add(PopupRecoverOKSettings);
	}

	/// <summary>
	/// 「はい」、「いいえ」を選択し終えた後の処理
	/// </summary>
	/// <param name="popupFrame">ポップアップ</param>
	/// <param name="buttonType">ボタンの種類</param>
	public virtual void OnClickMagicStonePopUp(DRCommonPopUpFrameBase popupFrame,
		DRCommonPopUpUIBase.EButtonType buttonType)
	{
		// Button1 pushes the stone purchase scene with a dark fade; any other button only closes
		// the popup.
		if (buttonType == DRCommonPopUpUIBase.EButtonType.Button1)
		{
			DRSceneTransCtrl.Inst.PushScene("PurchaseMagicStoneScene", DRFadeManager.FadeType.DarkFade, true, false);
		}

		DRPopUpUtility.Close(MagicStoneShortPopupSettings);
	}
	#endregion

	#region 内部処理

	/// <summary>
	/// クエストのデータをセットしたときに呼ばれる
	/// </summary>
	/// <param name="inQuestData">クエストデータ</param>
	public void SetQuestData(DRDataQuest inQuestData)
	{
		// QuestData is stored first because every Setting method below reads it.
		QuestData = inQuestData;
		// Background and icon colors go back to white, since ChangeQuestActiveColor may have
		// grayed them for an earlier, closed quest shown by this entry.
		RefQuestBG.color = Color.white;
		RefQuestTypeIconSprite.color = Color.white;

		// 宝物の情報
		SettingTreasureData();

		// クエストの詳細情報（レベル、スタミナ、制限時間、バトル数、クエストの状態）
		SettingQuestDetailData();

		// からくり封印解除条件
		SettingSpecialClearConditionsData();

		// クリア条件カウント
		SettingClearNumConditionsData();

		// 出撃条件
		SettingSortieConditionsData();

		// タイム関連のデータ
		SettingTimeQuestData();

		// クエストの背景
		SettingQuestBG();

		// The button is enabled again here; CheckQuestUnlock just below may disable it at once for
		// a closed or finished quest.
		if (RefQuestUIButton != null)
		{
			RefQuestUIButton.isEnabled = true;
		}

		// クエストの残りの開催期間を定期的に確認する
		CheckQuestUnlock();
		// CheckQuestUnlock runs once now so the label and colors are right on first display, then
		// every 5 seconds after a 5 second delay. The IsInvoking guard keeps repeated SetQuestData
		// calls from stacking several repeating invokes.
		if (!IsInvoking("CheckQuestUnlock"))
		{
			InvokeRepeating("CheckQuestUnlock", 5, 5);
		}
	}

	///<summary>宝箱アイコンのクリック処理</summary>
	public void OnTreasureIconClick()
	{
		// 宝箱が１つもないクエストではクリックできないようにする
		if (QuestData.TreasureList.Count == 0)
		{
			// Quests with no treasures ignore the click; TreasureList must be non-null at this
			// point.
			return;
		}

		// 宝箱情報
		DRTemporaryGameData.DRQuestSelectData.SelectTreasureQuestData = QuestData;
		// 宝箱取得ミッションシーン
		DRCommonUIUtility.ChangeScene(
			"QuestTreasureMissionScene",
			RefListManager.RefSlideFadeUIData);
	}

	/// <summary>
	/// 宝物情報をセッティングする
	/// </summary>
	private void SettingTreasureData()
	{
		TreasureIcon treasure = null;
		int treasureNum = 0;
		// A null TreasureList is treated as zero treasures.
		if (QuestData.TreasureList != null)
		{
			treasureNum = QuestData.TreasureList.Count;
		}

		SwitchDisplayTreasureIcon(treasureNum);

		// Picks the one layout whose slot count equals the treasure count. A count of 0, or more
		// than 3, leaves treasure null, so every layout stays hidden and the method returns.
		switch (treasureNum)
		{
			case 1:
				treasure = RefTreasures1;
				break;

			case 2:
				treasure = RefTreasures2;
				break;

			case 3:
				treasure = RefTreasures3;
				break;
		}

		if (treasure == null)
		{
			return;
		}

		DRDataTreasure firstTreasure = QuestData.TreasureList != null && QuestData.TreasureList.Count > 0
			? QuestData.TreasureList[0]
			: null;
		if (firstTreasure != null)
		{
			// Every background sprite in the layout takes the element sprite of the first
			// treasure, so the other treasures' elements are not shown.
			foreach (UISprite iconBgSprite in treasure.Icon_BG)
			{
				iconBgSprite.spriteName = DRCommonUIUtility.GetTreasureElementSpriteName(firstTreasure.Element);
			}
		}

		if (QuestData.TreasureList != null)
		{
			// Treasure i uses Icon[i], so the chosen layout's Icon list needs at least as many
			// entries as the count: 1, 2 or 3 for the three layouts. Collected treasures show the
			// Get sprite.
			for (int i = 0; i < QuestData.TreasureList.Count; i++)
			{
				treasure.Icon[i].spriteName = QuestData.TreasureList[i].Collected ? "Quest_TreasureIcon_Get" : "Quest_TreasureIcon";
			}
		}
	}

	/// <summary>
	/// クエスト情報をセッティング
	/// </summary>
	private void SettingQuestDetailData()
	{
		// クエストの名前
		string nameWithoutHead = QuestData.Name;
		// Name[0] throws on an empty quest name, so QuestData.Name must have at least one
		// character. frontChara and nameWithoutHead are computed here, but the name label below is given
		// the full Name.
		string frontChara = QuestData.Name[0].ToString();
		nameWithoutHead = nameWithoutHead.Remove(0, 1);

		// クエスト名を表示する
		switch (QuestData.RoutineType)
		{
			// 特殊（チャレンジ）クエスト
			case EQuestRoutineType.Technical:
				// Technical quests get an outlined name on both labels, offset 1.5 pixels, in the
				// Technical name color.
				RefQuestHeadNameLabel.effectStyle = UILabel.Effect.Outline;
				RefQuestHeadNameLabel.effectColor = TechnicalQuestNameOutlineLabelColor;
				RefQuestHeadNameLabel.effectDistance = new Vector2(1.5f, 1.5f);
				RefQuestHeadNameLabel.color = TechnicalQuestNameLabelColor;

				RefQuestNameLabel.effectStyle = UILabel.Effect.Outline;
				RefQuestNameLabel.effectColor = TechnicalQuestNameOutlineLabelColor;
				RefQuestNameLabel.effectDistance = new Vector2(1.5f, 1.5f);
				RefQuestNameLabel.color = TechnicalQuestNameLabelColor;

				// The Technical icon alternates with a continue icon when the quest cannot be
				// continued, has a time limit, or has IsSpecialContinueImpossible false; otherwise
				// it stays on the Technical icon.
				IsSwitchQuestTypeIcon =
					QuestData.IsContinueImpossible
					|| QuestData.TimeLimit != null
					|| !QuestData.IsSpecialContinueImpossible;

				RefQuestTypeIconSprite.gameObject.SetActive(true);
				RefQuestTypeIconSprite.spriteName = TechnicalQuestIconSpriteName;
				break;

			// 通常のクエスト
			default:
			// Default and Normal share this branch. Normal quests never alternate; the icon shows
			// under the same three conditions, and the not-continue sprite wins over the special
			// continue sprite. Example: a time-limited quest with IsSpecialContinueImpossible
			// false shows the not-continue sprite.
			case EQuestRoutineType.Normal:
				RefQuestHeadNameLabel.effectStyle = UILabel.Effect.None;
				RefQuestHeadNameLabel.color = NormalQuestNameLabelColor;

				RefQuestNameLabel.effectStyle = UILabel.Effect.None;
				RefQuestNameLabel.color = NormalQuestNameLabelColor;

				IsSwitchQuestTypeIcon = false;
				RefQuestTypeIconSprite.gameObject.SetActive(
					QuestData.IsContinueImpossible
					|| QuestData.TimeLimit != null
					|| !QuestData.IsSpecialContinueImpossible);

				if (QuestData.IsContinueImpossible || QuestData.TimeLimit != null)
				{
					RefQuestTypeIconSprite.spriteName = ImpossibleContinueIconSpriteName;
				}
				else if (QuestData.IsSpecialContinueImpossible == false)
				{
					RefQuestTypeIconSprite.spriteName = SpecialContinueSpriteName;
				}

				break;
		}

		// MakePixelPerfect resizes the sprite to the native size of its current sprite, since the
		// icons can differ in size.
		RefQuestTypeIconSprite.MakePixelPerfect();

		DRGlobalCalculateManager.OnQuestTypeIconTweenStart -= SwitchQuestTypeIcon;
		DRGlobalCalculateManager.OnQuestTypeIconTweenStart -= SwitchBestTimeRecord;

		if (IsSwitchQuestTypeIcon)
		{
			// Subscribes to a static event. OnFinishScene unsubscribes using the same
			// IsSwitchQuestTypeIcon and IsEntriedRanking flags. Handlers from any earlier
			// SetQuestData on this instance are removed above, so at most one copy is held.
			DRGlobalCalculateManager.OnQuestTypeIconTweenStart += SwitchQuestTypeIcon;
		}

		// ベストタイムの更新
		if (QuestData.IsEntriedRanking)
		{
			// On each tween start SwitchBestTimeRecord swaps the best-time widget and the ranking
			// label, and Update fades them through UpdateBestTimeRecordTween.
			DRGlobalCalculateManager.OnQuestTypeIconTweenStart += SwitchBestTimeRecord;
		}

		SettingQuestNameData(QuestData.Name);
		var namePos = RefQuestNameLabel.transform.localPosition;
		var nameWide = RefQuestHeadNameLabel.transform.localPosition.x + RefQuestHeadNameLabel.width;

		// クエストのレベルの表示
		RefLevelLabel.text = string.Format(
			Localization.Get("QuestData_Level"),
			QuestData.Difficulty);

		// Main and Special show the stamina block and Gate shows the limit-time block; other types
		// change neither block nor IsStaminaUpperLimitShortage.
		switch (QuestData.QuestGroup.Type)
		{
			// メイン・秘密クエストを選択したとき
			case EQuestType.Main:
			case EQuestType.Special:
				RefStaminaDataObj.SetActive(true);
				RefLimitTimeDataObj.SetActive(false);

				// Uses the same event-adjusted cost as OnSelectQuest, so the value shown and the
				// value checked agree.
				int useStaminaValue = GetNeedStaminaValue();
				RefStaminaLabel.text = Localization.Get("QuestData_Stamina_Title");
				RefStaminaValueLabel.text = useStaminaValue.ToString();
				// The title is placed left of the value by the value's width. Example: a value at
				// x 100 with width 30 puts the title at x 70.
				RefStaminaLabel.gameObject.transform.localPosition
					= new Vector3(
						RefStaminaValueLabel.gameObject.transform.localPosition.x - RefStaminaValueLabel.width,
						RefStaminaLabel.gameObject.transform.localPosition.y,
						RefStaminaLabel.gameObject.transform.localPosition.z);
				// The level label moves to x -4 here and to x -28 for Gate quests, with y and z
				// kept.
				RefLevelLabel.gameObject.transform.localPosition
					= new Vector3(-4, RefLevelLabel.gameObject.transform.localPosition.y, RefLevelLabel.gameObject.transform.localPosition.z);

				// 上限が足りない場合は、文字を赤くして上限不足とわかるようにするフラグを立てる
				if (DRSharedUIUtility.GetNowUserStamina() < useStaminaValue)
				{
					// Too little current stamina turns the value red and lets Update pulse its
					// alpha; otherwise it is shown in green at full alpha.
					IsStaminaUpperLimitShortage = true;
					RefStaminaValueLabel.color = Color.red;
				}
				else
				{
					IsStaminaUpperLimitShortage = false;
					RefStaminaValueLabel.color = new Color(0f, 0.4392157f, 0f, 1);
				}

				break;

			// 秘境クエストを選択したとき
			case EQuestType.Gate:
				RefStaminaDataObj.SetActive(false);
				RefLimitTimeDataObj.SetActive(true);

				// Gate quests show StaminaRequired in the limit-time value label, not as a stamina
				// cost.
				RefLimitTimeValueLabel.text = QuestData.StaminaRequired.ToString();
				RefLimitTimeLabel.gameObject.transform.localPosition
					= new Vector3(
						RefLimitTimeValueLabel.gameObject.transform.localPosition.x -
						RefLimitTimeValueLabel.width,
						RefLimitTimeLabel.gameObject.transform.localPosition.y,
						RefLimitTimeLabel.gameObject.transform.localPosition.z);
				RefLevelLabel.gameObject.transform.localPosition
					= new Vector3(-28, RefLevelLabel.gameObject.transform.localPosition.y,
						RefLevelLabel.gameObject.transform.localPosition.z);
				// Cleared so Update stops pulsing a label that an earlier quest left in shortage.
				IsStaminaUpperLimitShortage = false;

				break;
		}

		// The battle count comes from the first route's WaveCount, so RouteList must hold at least
		// one route.
		RefBattleLabel.text = string.Format(Localization.Get("QuestData_Battle"), QuestData.RouteList[0].WaveCount);

		// NEW / Clear / SpecialClear表示
		TweenAlpha tween = RefStateNewIcon.GetComponent<TweenAlpha>();
		if (tween)
		{
			// Each status icon's TweenAlpha is reset before the icons change, so a reused entry
			// starts its fade from the beginning.
			tween.ResetToBeginning();
		}

		tween = RefStateClearIcon.GetComponent<TweenAlpha>();
		if (tween)
		{
			tween.ResetToBeginning();
		}

		tween = RefStateSpecialClearIcon.GetComponent<TweenAlpha>();
		if (tween)
		{
			tween.ResetToBeginning();
		}

		// All three are hidden first and at most one is shown; any other status shows none.
		RefStateNewIcon.SetActive(false);
		RefStateClearIcon.SetActive(false);
		RefStateSpecialClearIcon.SetActive(false);
		switch (QuestData.Status)
		{
			case EQuestStatus.New:
				RefStateNewIcon.SetActive(true);
				break;

			case EQuestStatus.Cleared:
				RefStateClearIcon.SetActive(true);
				break;

			case EQuestStatus.SpecialCleared:
				RefStateSpecialClearIcon.SetActive(true);
				break;
		}
	}

	/// <summary>スタミナを必要とするクエストを挑戦するのに、消費スタミナを算出して返却する。
	/// 開催中のイベントを参照して消費スタミナを算出する。</summary>
	/// <returns>クエストに必要なスタミナ</returns>
	private int GetNeedStaminaValue()
	{
		var needStamina = 0;
		// Only an active event of type Stamina lowers the cost, to StaminaRequired times (1 -
		// Factor), floored. Example: 15 with Factor 0.5 gives 7.5, floored to 7. Events of other
		// types, or no active event, leave StaminaRequired unchanged.
		var currentEvent = QuestData.QuestGroup.GetActiveEvent(DRServerTime.Time);
		if (currentEvent != null)
		{
			var calculatedStamina = QuestData.StaminaRequired * (1f - currentEvent.Factor);
			needStamina =
				currentEvent.Type == EQuestEventType.Stamina
					? Mathf.FloorToInt(calculatedStamina)
					: QuestData.StaminaRequired;
		}
		else
		{
			needStamina = QuestData.StaminaRequired;
		}

		return needStamina;
	}

	/// <summary>からくり封印解除条件初期化</summary>
	private void SettingSpecialClearConditionsData()
	{
		// If ButtonObj is unassigned in the inspector, this setup is skipped.
		if (RefSpecialClearConditionData.ButtonObj == null)
		{
			return;
		}

		// 出撃条件が存在する場合、からくり封印解除条件よりも出撃条件を優先して表示する
		// クエストが挑戦不可の場合は、表示しない
		// からくり封印解除条件の状態が「挑戦不可」の場合も表示しない
		if (QuestData.SortieConditionSet != null
		    || QuestData.Status == EQuestStatus.Unavailable
		    || QuestData.SpecialClearConditionStatus == DRDataQuest.ESpecialClearConditionStatus.Unavailable)
		{
			// A sortie condition takes this slot, so this button is hidden whenever one exists,
			// and also for unavailable quests or conditions.
			RefSpecialClearConditionData.ButtonObj.SetActive(false);
			return;
		}

		// 「封印解除条件」ボタンの状態を表示する
		// からくり封印解除済みなら、ボタンの背景を切り替え、チェックマークを表示する
		// それ以外の場合は、通常の背景にし、チェックマークは非表示
		if (QuestData.Status == EQuestStatus.SpecialCleared)
		{
			// Mini02 with a visible check mark marks the condition as met; Mini01 without the mark
			// otherwise. The clear-count button uses the same pair.
			RefSpecialClearConditionData.ButtonSprite.spriteName = "Cmn_Button_Mini02";
			RefSpecialClearConditionData.CheckIconSprite.gameObject.SetActive(true);
		}
		else
		{
			RefSpecialClearConditionData.ButtonSprite.spriteName = "Cmn_Button_Mini01";
			RefSpecialClearConditionData.CheckIconSprite.gameObject.SetActive(false);
		}

		RefSpecialClearConditionData.ButtonObj.SetActive(true);
	}

	/// <summary>//クリア条件カウントの初期化</summary>
	private void SettingClearNumConditionsData()
	{
		// クリアカウント報酬が存在しないクエストの場合はクリアカウント報酬ボタンが出ないようにしています。
		if (QuestData.QuestClearCountRewardList.Count <= 0)
		{
			// An empty reward list hides the button; QuestClearCountRewardList must be non-null.
			RefClearCountRewardConditionData.ButtonObj.SetActive(false);
		}
		else
		{
			RefClearCountRewardConditionData.ButtonObj.SetActive(true);

			// 報酬の詳細がQuestClearCountRewardList配列に昇順に入っている前提で書かれています。
			if(QuestData.ClearCount >= QuestData.QuestClearCountRewardList[QuestData.QuestClearCountRewardList.Count - 1].ClearCount)
			{
				// Reaching the last, highest threshold means every reward is earned. Example:
				// thresholds 5, 10 and 30 with ClearCount 30 show the check; 29 does not.
				RefClearCountRewardConditionData.ButtonSprite.spriteName = "Cmn_Button_Mini02";
				RefClearCountRewardConditionData.CheckIconSprite.gameObject.SetActive(true);
			}
			else
			{
				RefClearCountRewardConditionData.ButtonSprite.spriteName = "Cmn_Button_Mini01";
				RefClearCountRewardConditionData.CheckIconSprite.gameObject.SetActive(false);
			}
		}
	}

	/// <summary>出撃条件初期化</summary>
	private void SettingSortieConditionsData()
	{
		if (RefSortieConditionData.ButtonObj == null)
		{
			return;
		}

		// 出撃条件が存在しないクエストの場合は出撃条件ボタンが出ないようにする
		if (QuestData.SortieConditionSet == null)
		{
			RefSortieConditionData.ButtonObj.SetActive(false);
		}
		else
		{
			// A sortie condition always shows the plain Mini01 button with no check mark; it has
			// no met state.
			RefSortieConditionData.ButtonSprite.spriteName = "Cmn_Button_Mini01";
			RefSortieConditionData.CheckIconSprite.gameObject.SetActive(false);
			RefSortieConditionData.ButtonObj.SetActive(true);
		}
	}

	/// <summary>タイム関連の初期化</summary>
	private void SettingTimeQuestData()
	{
		// At most one of the three flags is set, so at most one time panel stays visible; a quest
		// that is neither time attack nor time limited hides all three.
		var isSetTimeAttackData = false;
		var isSetTimeLimitData = false;
		var isSetTimeAttackAndTimeLimitData = false;
		var noRecord = "- -";
		var minutes = noRecord;
		var seconds = noRecord;
		var milliseconds = "- - - -";

		// The dash placeholders stay when there is no best record; ConvertTimeRecordToString
		// overwrites all three strings when one exists.
		if (QuestData.BestRecord.HasValue)
		{
			DRCommonUIUtility.ConvertTimeRecordToString(QuestData.BestRecord.Value, out minutes, out seconds,
				out milliseconds);
		}

		// タイムアタッククエストの場合
		if (QuestData.QuestGroup.IsTimeAttackQuest())
		{
			// タイムアタック + 制限時間のあるクエスト
			if (QuestData.TimeLimit != null)
			{
				isSetTimeAttackAndTimeLimitData = true;
				// TimeLimit is read as whole seconds. Example: 90 gives "01 : 30" with the D2
				// format.
				TimeSpan timeLimit = new TimeSpan(0, 0, (int)QuestData.TimeLimit);
				if (RefTimeAttackAndTimeLimitData.TimeLimitHeadLabel != null)
				{
					RefTimeAttackAndTimeLimitData.TimeLimitHeadLabel.text = timeLimit.Minutes.ToString("D2") + " : " +
						timeLimit.Seconds.ToString("D2");
				}

				if (RefTimeAttackAndTimeLimitData.TimeLimitBackLabel != null)
				{
					// The fraction after the limit's seconds is shown as fixed zeros.
					RefTimeAttackAndTimeLimitData.TimeLimitBackLabel.text = ": 0000";
				}

				RefTimeAttackAndTimeLimitData.BestTimeHeadLabel.text = minutes + " : " + seconds;
				RefTimeAttackAndTimeLimitData.BestTimeBackLabel.text = ": " + milliseconds;
				// A missing record uses font size 18 for the dash placeholder; a real time uses
				// 16.
				RefTimeAttackAndTimeLimitData.BestTimeBackLabel.fontSize = QuestData.BestRecord == null ? 18 : 16;
				// Best time starts visible at full alpha with the ranking label hidden;
				// SwitchBestTimeRecord then swaps the two on each tween start.
				RefTimeAttackAndTimeLimitData.BestTimeRecordWidget.alpha = 1;
				RefTimeAttackAndTimeLimitData.BestTimeRecordWidget.gameObject.SetActive(true);
				RefTimeAttackAndTimeLimitData.JoinRankingLabel.gameObject.SetActive(false);
			}
				// タイムアタッククエスト
			else
			{
				isSetTimeAttackData = true;
				RefTimeAttackData.BestTimeHeadLabel.text = minutes + " : " + seconds;
				RefTimeAttackData.BestTimeBackLabel.text = ": " + milliseconds;
				RefTimeAttackData.BestTimeBackLabel.fontSize = QuestData.BestRecord == null ? 18 : 16;
				RefTimeAttackData.BestTimeRecordWidget.alpha = 1;
				RefTimeAttackData.BestTimeRecordWidget.gameObject.SetActive(true);
				RefTimeAttackData.JoinRankingLabel.gameObject.SetActive(false);
			}

		} // タイムアタッククエストでない場合
		else
		{
			if (QuestData.TimeLimit != null)
			{
				isSetTimeLimitData = true;
				TimeSpan timeLimit = new TimeSpan(0, 0, (int)QuestData.TimeLimit);
				if (RefTimeLimitData.TimeLimitHeadLabel != null)
				{
					RefTimeLimitData.TimeLimitHeadLabel.text = timeLimit.Minutes.ToString("D2") + " : " + timeLimit.Seconds.ToString("D2");
				}

				if (RefTimeLimitData.TimeLimitBackLabel != null)
				{
					RefTimeLimitData.TimeLimitBackLabel.text = ": 0000";
				}

				RefTimeLimitData.BestTimeHeadLabel.text = minutes + " : " + seconds;
				RefTimeLimitData.BestTimeBackLabel.text = ": " + milliseconds;
				RefTimeLimitData.BestTimeBackLabel.fontSize = QuestData.BestRecord == null ? 18 : 16;
				RefTimeLimitData.BestTimeRecordWidget.alpha = 1;
				RefTimeLimitData.BestTimeRecordWidget.gameObject.SetActive(true);
				RefTimeLimitData.JoinRankingLabel.gameObject.SetActive(false);
			}
		}

		// Each panel object is switched only when assigned, so a layout can leave out panels it
		// never uses.
		if (RefTimeAttackData.DataObj != null)
		{
			RefTimeAttackData.DataObj.SetActive(isSetTimeAttackData);
		}

		if (RefTimeLimitData.DataObj != null)
		{
			RefTimeLimitData.DataObj.SetActive(isSetTimeLimitData);
		}

		if (RefTimeAttackAndTimeLimitData.DataObj != null)
		{
			RefTimeAttackAndTimeLimitData.DataObj.SetActive(isSetTimeAttackAndTimeLimitData);
		}
	}

	/// <summary>クエストの背景セッティング</summary>
	protected void SettingQuestBG()
	{
		var isTechnical = QuestData.RoutineType == EQuestRoutineType.Technical;
		if (RefQuestBG == null)
		{
			return;
		}

		// 初期化時の背景
		switch (QuestData.QuestGroup.Type)
		{
			// Gate quests use the Friend backgrounds, and any type other than Gate or Special
			// falls back to the Main background, Technical or Normal in each case.
			case EQuestType.Gate:
				RefQuestBG.spriteName = isTechnical ? TechnicalFriendQuestBaseSpriteName : NormalFriendQuestBaseSpriteName;
				break;

			case EQuestType.Special:
				RefQuestBG.spriteName = isTechnical ? TechnicalSpecialQuestBaseSpriteName : NormalSpecialQuestBaseSpriteName;
				break;

			default:
			case EQuestType.Main:
				RefQuestBG.spriteName = isTechnical ? TechnicalMainQuestBaseSpriteName : NormalMainQuestBaseSpriteName;
				break;
		}
	}

	/// <summary>からくり封印条件解除のPopUpを表示する</summary>
	private void CreateSpecialClearConditionPopUp()
	{
		// Does nothing when no popup prefab is assigned.
		if (RefSpecialClearConditionData.PopUpObj == null)
		{
			return;
		}

		// The prefab is instantiated under this entry. The popup gets its settings and this
		// quest's data before DRPopUpUtility.Add shows it.
		GameObject popup = DRUtility.Instantiate(
			RefSpecialClearConditionData.PopUpObj,
			gameObject.transform);

		DRPopUpOriginalBox.Settings PopupSettings = DRPopUpUtility.GetDefaultOriginalPopupSettings();
		PopupSettings.Panel = popup.GetComponent<UIPanel>();
		PopupSettings.CenterPanel = false;
		PopupSettings.Location = new Vector2(0, 0);
		PopupSettings.UseDarkFade = true;
		PopupSettings.PriorityLevel = DRCommonPopUpUIBase.EPriorityLevel.System;

		DRSpecialClearConditionListPopUp specialClearConditionPopUp = popup.GetComponent<DRSpecialClearConditionListPopUp>();
		specialClearConditionPopUp.Settings = PopupSettings;

		//特定クエストデータのセッティング関数を呼ぶ
		specialClearConditionPopUp.SettingQuestData(QuestData);
		DRPopUpUtility.Add(PopupSettings);
	}

	/// <summary>クリアカウント達成条件のPopUpを表示する</summary>
	private void CreateClearCountConditionPopUp()
	{
		if (RefClearCountRewardConditionData.PopUpObj == null)
		{
			return;
		}

		GameObject popup = DRUtility.Instantiate(
			RefClearCountRewardConditionData.PopUpObj,
			gameObject.transform);

		DRPopUpOriginalBox.Settings PopupSettings = DRPopUpUtility.GetDefaultOriginalPopupSettings();
		PopupSettings.Panel = popup.GetComponent<UIPanel>();
		PopupSettings.CenterPanel = false;
		// Unlike the seal condition popup, this one is placed 36 up, does not set UseDarkFade, and
		// uses the inspector priority level for both its settings and its layer.
		PopupSettings.Location = new Vector2(0, 36);
		PopupSettings.PriorityLevel = ClearCountUpPopUpPriorityLevel;
		DRClearCountRewardConditionPopUp clearCountPopUp = popup.GetComponent<DRClearCountRewardConditionPopUp>();
		clearCountPopUp.Settings = PopupSettings;

		clearCountPopUp.SettingClearCountRewardCondition(QuestData, false);
		clearCountPopUp.SettingPopUpLayer(ClearCountUpPopUpPriorityLevel);
		DRPopUpUtility.Add(PopupSettings);
	}

	/// <summary>
	/// 秘境クエストの注意文を表示するためのポップアップを表示
	/// </summary>
	private void CreateGateQuestAlertPopUp()
	{
		// Title size 27, description size 22, one green OK button with no callback, at Game
		// priority.
		DRPopUpUtility.CreateAlertPopup(
			Localization.Get("Quest_Gate_Alert_Title"),
			27,
			Localization.Get("Quest_Gate_Alert_Description"),
			22,
			Localization.Get("Common_Ok"),
			DRCommonPopUpFrameBase.EButtonStyle.Green,
			DRCommonPopUpUIBase.EPriorityLevel.Game,
			null);
	}

	/// <summary>
	/// クエストヘルパー選択シーンに移動
	/// </summary>
	protected void ChangeQuestHelperSelectScene()
	{
		// quest情報をmove(フェード)
		RefListManager.SetQuestDataOutMove();

		// ヘルパー選択シーンの選択時の前シーン設定
		DRTemporaryGameData.DRHelperSelectData.UpdatePrevSceneName(
			DRTemporaryGameData.DRSceneNameHistory.NowSceneName, true);

		// クエストデータの受け渡し
		DRTemporaryGameData.DRQuestSelectData.SelectQuestData = QuestData;
		// 詳細表示に戻ったときのスクロール位置のリセット
		DRTemporaryGameData.PreviousScrollData.ResetPreviousScrollData(
			DRTemporaryGameData.PreviousScrollData.ScrollType.UnitDetail);
		// The quest list's scroll position is saved only while the scroll data is visible, with
		// alpha above 0; otherwise 0 is stored.
		var scrollValue =
			RefListManager.RefScrollData.alpha > 0
				? RefListManager.RefScrollView.verticalScrollBar.value
				: 0f;
		DRTemporaryGameData.PreviousScrollData.SettingPreviousScrollValue(
			scrollValue,
			DRTemporaryGameData.PreviousScrollData.ScrollType.QuestSelect);
		// マップの移動を行う
		Vector2 moveVector = QuestData.MapPosition;
		// MapPosition is shifted by 512 on both axes and x is negated. Example: (600, 300) becomes
		// (88, -212), then (-88, -212).
		moveVector.x -= 512;
		moveVector.y -= 512;
		moveVector.x *= -1;
		// NextSceneName must be set before MoveMapAnimation, which receives the same scene
		// changer.
		RefSceneChanger.NextSceneName = "QuestHelperSelectScene";
		DRBackgroundUIUtility.MapMover.MoveMapAnimation(
			RefSceneChanger,
			RefSceneChanger.SlideFadeUIData,
			moveVector,
			true);
	}

	/// <summary>開催中の判断のために隔時で呼ばれる処理</summary>
	private void CheckQuestUnlock()
	{
		if (RefRemainingDateTimeLabel == null)
		{
			return;
		}

		// This also runs on the repeating invoke, so the label is cleared and rebuilt on every
		// call.
		RefRemainingDateTimeLabel.text = String.Empty;

		// メインや他のクエストには残している開催期間の時間を表示するものがない。
		if (QuestData.QuestGroup.Type != EQuestType.Special)
		{
			// Only Special quests show a remaining-time text. For other types the label stays
			// empty and the button and colors are left as they were.
			return;
		}

		if (QuestData.IsDaily)
		{
			// 残り時間のテキストは隔時、配置に空にして書かれる。
			RefRemainingDateTimeLabel.text = String.Empty;

			// 開催中／開催中以外
			var isUserUnlock = true;
			// NotDaily goes through the time conditions like a non-daily quest. NotCleared stays
			// open; Cleared shows the next-day text and locks the quest; Finished locks it with an
			// empty label.
			switch (QuestData.DailyStatus)
			{
				// 条件設定なしはノーマルクエスト扱いと同じ。
				case EQuestDailyStatus.NotDaily:
					SettingQuestTimeConditionData();
					return;
				// １日未クリア
				case EQuestDailyStatus.NotCleared:
					isUserUnlock = true;
					break;
				// １日１回クリア済み
				case EQuestDailyStatus.Cleared:
					RefRemainingDateTimeLabel.text = Localization.Get("Quest_Next_Day");
					isUserUnlock = false;
					break;
				// １日のクリア回数まで挑戦完了
				case EQuestDailyStatus.Finished:
					isUserUnlock = false;
					break;
			}

			ChangeQuestActiveColor(isUserUnlock);
		}
		// ノーマルサブクエストや、秘密クエストのとき
		else
		{
			// セッティングに挑戦できる期間に関する設定がある場合は、開催中以外・開催中にはなる。
			// 期間設定、無条件はノーマルクエストとして案内する。
			SettingQuestTimeConditionData();
		}
	}

	/// <summary>セッティングに挑戦できる期間に関する設定をするか処理。
	/// 意味合いでいうと、バーナークエストや秘密クエストのうちに、期間に関する設定追加があったら、このメソッドが通る。
	/// </summary>
	private void SettingQuestTimeConditionData()
	{
		if (QuestData == null)
		{
			return;
		}

		// Quests without time conditions keep an empty label and leave the button state unchanged.
		if (QuestData.TimeConditionGroupSet == null)
		{
			return;
		}

		// 現在の時間から次にそのクエストに触ることができなくなる時間を取得する
		var endTime = QuestData.TimeConditionGroupSet.GetPeriodBoundary(
			DRServerTime.Time,
			DRDataTimeCondition.EPeriodBoundaryType.End);
		// A null end boundary means no open period contains the current server time.
		var isQuestOpen = endTime != null;
		// 取得できなかったら開催期間外なので、期間外であることを案内する。
		if (!isQuestOpen)
		{
			RefRemainingDateTimeLabel.text = Localization.Get("Quest_RemainingTime_Limit");
		}
		else
		{
			// 取得したendTimeから現在の時刻を引き残り時間を算出する
			TimeSpan remaining = ((DateTime)endTime) - DRServerTime.Time;

			RefRemainingDateTimeLabel.text = DRCommonUIUtility.GetRemainingDateTimeString(
				remaining,
				"Quest_RemainingTime_Special",
				"Quest_RemainingTimeHour_Special",
				"Quest_RemainingTimeMinute_Special");
		}

		// The button and colors follow the same open flag as the label text.
		ChangeQuestActiveColor(isQuestOpen);
	}

	/// <param name="isQuestOpen">クエストが開催中か。</param>
	/// <summary>クエストの開催状態に応じて、ボタンと表示色を切り替える処理</summary>
	private void ChangeQuestActiveColor(bool isQuestOpen)
	{
		// A closed quest disables the button and tints the icon to 0.5 gray while keeping its
		// current alpha, and grays the background.
		RefQuestUIButton.isEnabled = isQuestOpen;

		var colorGrayScale = isQuestOpen ? 1f : 0.5f;
		var colorAlpha = RefQuestTypeIconSprite.alpha;
		var iconColor = new Color(colorGrayScale, colorGrayScale, colorGrayScale, colorAlpha);
		RefQuestBG.color = isQuestOpen ? Color.white : Color.gray;
		RefQuestTypeIconSprite.color = iconColor;

		// Only Technical name labels are recolored; Normal quest names keep their dark color when
		// closed.
		switch (QuestData.RoutineType)
		{
			case EQuestRoutineType.Technical:
				RefQuestHeadNameLabel.effectColor = TechnicalQuestNameOutlineLabelColor;
				RefQuestHeadNameLabel.color = isQuestOpen ? TechnicalQuestNameLabelColor : Color.gray;
				RefQuestNameLabel.effectColor = TechnicalQuestNameOutlineLabelColor;
				RefQuestNameLabel.color = isQuestOpen ? TechnicalQuestNameLabelColor : Color.gray;

				break;
		}
	}

	/// <summary>宝物アイコンを表示を切り替えるか処理</summary>
	/// <param name="treasureNum">宝物の数</param>
	private void SwitchDisplayTreasureIcon(int treasureNum)
	{
		// Exactly one layout is active for counts 1 to 3; 0 or more than 3 hides all of them, and
		// more than 3 also logs a warning.
		RefTreasures1.Parent.SetActive(treasureNum == 1);
		RefTreasures2.Parent.SetActive(treasureNum == 2);
		RefTreasures3.Parent.SetActive(treasureNum == 3);

		if (treasureNum > 3)
		{
			Debug.LogWarning(
				string.Format(
					"QuestData.CanGainTreasureList.Count is invalid. treasureNum=[{0}]",
					treasureNum));
		}
	}

	/// <summary>表示しているクエストタイプのアイコンを切り替えます。</summary>
	protected void SwitchQuestTypeIcon()
	{
		// スプライト名の判定を行い、スプライトを切り替えます
		if (RefQuestTypeIconSprite.spriteName.Equals(TechnicalQuestIconSpriteName))
		{
			// From the Technical icon, the alternate is the not-continue sprite when the quest
			// cannot be continued or has a time limit, and the special continue sprite otherwise.
			if (QuestData.IsContinueImpossible || QuestData.TimeLimit != null)
			{
				RefQuestTypeIconSprite.spriteName = ImpossibleContinueIconSpriteName;
			}
			else
			{
				RefQuestTypeIconSprite.spriteName = SpecialContinueSpriteName;
			}
		}
		else if(RefQuestTypeIconSprite.spriteName.Equals(ImpossibleContinueIconSpriteName)
		        || RefQuestTypeIconSprite.spriteName.Equals(SpecialContinueSpriteName))
		{
			// Either alternate sprite goes back to the Technical icon. Any other sprite name is
			// left unchanged, so a Normal quest's icon is not changed here.
			RefQuestTypeIconSprite.spriteName = TechnicalQuestIconSpriteName;
		}

		RefQuestTypeIconSprite.MakePixelPerfect();
	}

	/// <summary>表示を切り替えます</summary>
	protected void SwitchBestTimeRecord()
	{
		// タイムアタッククエストの場合
		if (QuestData.QuestGroup.IsTimeAttackQuest())
		{
			// タイムアタック＋制限時間のあるクエストの場合
			if (QuestData.TimeLimit != null)
			{
				// The active states are flipped, so the widget and the label alternate only
				// because SettingTimeQuestData left them in opposite states.
				RefTimeAttackAndTimeLimitData.BestTimeRecordWidget.gameObject.SetActive(
					!RefTimeAttackAndTimeLimitData.BestTimeRecordWidget.gameObject.activeSelf);
				RefTimeAttackAndTimeLimitData.JoinRankingLabel.gameObject.SetActive(
					!RefTimeAttackAndTimeLimitData.JoinRankingLabel.gameObject.activeSelf);
			}
				// タイムアタッククエストの場合
			else
			{
				RefTimeAttackData.BestTimeRecordWidget.gameObject.SetActive(
					!RefTimeAttackData.BestTimeRecordWidget.gameObject.activeSelf);
				RefTimeAttackData.JoinRankingLabel.gameObject.SetActive(
					!RefTimeAttackData.JoinRankingLabel.gameObject.activeSelf);
			}
		}
			// 制限時間のあるクエスト
		else
		{
			if (QuestData.TimeLimit != null)
			{
				RefTimeLimitData.BestTimeRecordWidget.gameObject.SetActive(
					!RefTimeLimitData.BestTimeRecordWidget.gameObject.activeSelf);
				RefTimeLimitData.JoinRankingLabel.gameObject.SetActive(
					!RefTimeLimitData.JoinRankingLabel.gameObject.activeSelf);
			}
		}
	}
	#endregion

	#region ポップアップ

	/// <summary>クエスト選択したときにスタミナチェックをかける</summary>
	/// <param name="needStamina">必要スタミナ</param>
	protected void CheckQuestUseStamina(int needStamina)
	{
		// The ceiling checked is current stamina plus max while current does not exceed max, else
		// max. Example: 30 with max 100 gives 130, so a cost of 150 shows the upper-limit popup;
		// 120 with max 100 gives 100.
		var staminaLimitMax =
			DRSharedUIUtility.GetNowUserStamina() <= DRDataManager.Instance.UserManager.Player.StaminaMax
				? DRSharedUIUtility.GetNowUserStamina() + DRDataManager.Instance.UserManager.Player.StaminaMax
				: DRDataManager.Instance.UserManager.Player.StaminaMax;

		// スタミナ上限不足
		if (staminaLimitMax < needStamina)
		{
			StaminaShortPopupSettings = DRPopUpUtility.GetDefaultPopupMessageBoxSettings();
			StaminaShortPopupSettings.NumberOfButtons = DRCommonPopUpUIBase.EButtonNumber.One;
			StaminaShortPopupSettings.Message = Localization.Get("Quest_Stamina_Upper_Limit_Shortage");
			StaminaShortPopupSettings.Button1Text = Localization.Get("Common_Close");
			StaminaShortPopupSettings.Button1Style = DRCommonPopUpFrameBase.EButtonStyle.Blue;
			StaminaShortPopupSettings.BackButtonType = DRCommonPopUpUIBase.EBackKeyButtonType.Button1;
			StaminaShortPopupSettings.PriorityLevel = DRCommonPopUpUIBase.EPriorityLevel.System;
			DRPopUpUtility.Add(StaminaShortPopupSettings);
		}
		// スタミナ回復アイテムがある、受け取りをさせる
		else if (DRTemporaryGameData.Network.YellCount > 0
		         && DRSharedUIUtility.GetNowUserStamina() < DRDataManager.Instance.UserManager.Player.StaminaMax)
		{
			// スタミナ回復アイテムがある（スタミナが全回復しているときは残してるはない）
			StaminaRecoveryItemPopupSettings = DRPopUpUtility.GetDefaultPopupMessageBoxSettings();
			// This branch needs a positive YellCount and stamina below max; at full stamina the
			// flow goes to the magic stone popup.
			StaminaRecoveryItemPopupSettings.NumberOfButtons = DRCommonPopUpUIBase.EButtonNumber.Two;
			StaminaRecoveryItemPopupSettings.Title = Localization.Get("Quest_StaminaFullTitle");
			StaminaRecoveryItemPopupSettings.Message = Localization.Get("Quest_StaminaRecoveryItem");
			StaminaRecoveryItemPopupSettings.MessageSize = 24.0f;
			StaminaRecoveryItemPopupSettings.Button1Text = Localization.Get("Common_Yes");
			StaminaRecoveryItemPopupSettings.Button2Text = Localization.Get("Common_No");
			StaminaRecoveryItemPopupSettings.BackButtonType = DRCommonPopUpUIBase.EBackKeyButtonType.Button2;
			StaminaRecoveryItemPopupSettings.PriorityLevel = DRCommonPopUpUIBase.EPriorityLevel.System;
			StaminaRecoveryItemPopupSettings.OnClickDelegate = OnClickStaminaRecoveryPopUp;
			StaminaRecoveryItemPopupSettings.OnCloseDelegate = OnCloseStaminaRecoveryPopUp;
			DRPopUpUtility.Add(StaminaRecoveryItemPopupSettings);
		}
		else
		{
			// スタミナ回復アイテムがない
			CreateUseMagicStoneRecoveryStaminaPopUp();
		}
	}

	/// <summary>魔石でのスタミナ回復をするポップアップ表示する</summary>
	protected void CreateUseMagicStoneRecoveryStaminaPopUp()
	{
		// スタミナ回復に必要な魔石数を取得
		int cost = DRDataManager.Instance.EconomyManager.CostStaminaRecover;

		// StaminaShortPopupSettings is reused for this popup and replaces the upper-limit
		// settings; OnClickStaminaPopUp closes whatever this field holds.
		StaminaShortPopupSettings = DRPopUpUtility.GetDefaultPopupMessageBoxSettings();
		StaminaShortPopupSettings.NumberOfButtons = DRCommonPopUpUIBase.EButtonNumber.Two;
		StaminaShortPopupSettings.Title = Localization.Get("Quest_StaminaFullTitle");
		StaminaShortPopupSettings.Message = string.Format(
			Localization.Get("Quest_StaminaShortText"),
			cost.ToString());
		StaminaShortPopupSettings.Button1Text = Localization.Get("Quest_StaminaShortYes");
		StaminaShortPopupSettings.Button2Text = Localization.Get("Common_No");
		StaminaShortPopupSettings.BackButtonType = DRCommonPopUpUIBase.EBackKeyButtonType.Button2;
		StaminaShortPopupSettings.PriorityLevel = DRCommonPopUpUIBase.EPriorityLevel.System;
		StaminaShortPopupSettings.OnClickDelegate = OnClickStaminaPopUp;
		StaminaShortPopupSettings.OnCloseDelegate = OnCloseStaminaPopUp;
		DRPopUpUtility.Add(StaminaShortPopupSettings);
	}

	/// <summary>プレゼント取得成功時の処理</summary>
	private void OnSuccessGiftBox()
	{
		DRCommonUIUtility.ChangeScene("PresentBoxScene");
	}

	/// <summary>リアルタイム更新で最新の数値を取りながら、UIの値を変更する処理</summary>
	protected void UpdateBestTimeRecordTween()
	{
		// Uses the same three-way branch as SettingTimeQuestData, so the panel faded here is the
		// one made visible there.
		if (QuestData.QuestGroup.IsTimeAttackQuest())
		{
			if (QuestData.TimeLimit != null)
			{
				RefTimeAttackAndTimeLimitData.BestTimeRecordWidget.alpha =
					DRGlobalCalculateManager.Inst.RefQuestTypeIconTweenAlpha.value;
				RefTimeAttackAndTimeLimitData.JoinRankingLabel.alpha =
					DRGlobalCalculateManager.Inst.RefQuestTypeIconTweenAlpha.value;
			}
			else
			{
				RefTimeAttackData.BestTimeRecordWidget.alpha =
					DRGlobalCalculateManager.Inst.RefQuestTypeIconTweenAlpha.value;
				RefTimeAttackData.JoinRankingLabel.alpha =
					DRGlobalCalculateManager.Inst.RefQuestTypeIconTweenAlpha.value;
			}
		}
		else
		{
			if (QuestData.TimeLimit != null)
			{
				RefTimeLimitData.BestTimeRecordWidget.alpha =
					DRGlobalCalculateManager.Inst.RefQuestTypeIconTweenAlpha.value;
				RefTimeLimitData.JoinRankingLabel.alpha =
					DRGlobalCalculateManager.Inst.RefQuestTypeIconTweenAlpha.value;
			}
		}
	}
	#endregion

	/// <summary>宝物のデータ</summary>
	[Serializable]
	public class TreasureIcon
	{
		/// <summary>
		/// Parent is switched by SwitchDisplayTreasureIcon; Icon holds one sprite per treasure slot
		/// and Icon_BG the background sprites set from the first treasure's element.
		/// </summary>
		public GameObject Parent;
		public UISprite BG;
		public List<UISprite> Icon;
		public List<UISprite> Icon_BG;
		public List<UISprite> Icon_Eff;
	}

	/// <summary>制限時間、ベスト記録などのデータ</summary>
	[Serializable]
	public class TimeQuestData
	{
		/// <summary>
		/// DataObj is the panel switched as a whole; TimeLimitHeadLabel and TimeLimitBackLabel are
		/// checked for null before use.
		/// </summary>
		public GameObject DataObj;
		public UILabel TimeLimitHeadLabel;
		public UILabel TimeLimitBackLabel;
		public UILabel BestTimeHeadLabel;
		public UILabel BestTimeBackLabel;
		public UILabel JoinRankingLabel;
		public UIWidget BestTimeRecordWidget;
	}

	/// <summary>封印解除条件、クリアカウント報酬、出撃条件のデータ</summary>
	[Serializable]
	public class ButtonData
	{
		/// <summary>
		/// PopUpObj is the prefab instantiated for the condition popup; ButtonObj, ButtonSprite and
		/// CheckIconSprite form the button whose Mini01 or Mini02 sprite and check mark show its
		/// state.
		/// </summary>
		public GameObject PopUpObj;
		public GameObject ButtonObj;
		public UISprite ButtonSprite;
		public UISprite CheckIconSprite;
	}

	/// <summary>
	/// この端末で押されたボタンが「はい」か「いいえ」かを判定するのに使う列挙クラス（スタミナを回復するかを判断する）
	/// </summary>
	public enum EMSPopUpPushButtonYesNo
	{
		/// <summary>未設定</summary>
		None = 0,

		/// <summary>「はい」が押された</summary>
		Yes,

		/// <summary>「いいえ」が押された</summary>
		No,
	}
}
