/*
 * Lets the player pay to bring a dispatched party back before its scheduled feedback time, using
 * either gold or magic coins (labelled as return stones). Initialize must run first: it stores the
 * reward popup and party, computes both costs from the time left, and fills the labels for the
 * cleared-quest or failed-quest layout. Each pay button checks the player's balance against its
 * cost, then starts a PutUserPartyPossession request. The request's feedback type and success
 * callback depend on whether the reward popup reports the party as already returned. Success
 * callbacks store the server result in DRTemporaryGameData, record the outcome and close this
 * popup. Callers read that outcome through GetSelectForceReturnType.
 */
using UnityEngine;
using System;

using DRData;

/// <summary>
/// 強制帰還の種類選択ポップアップクラス.
/// </summary>
public class DRForceReturnTypeSelectPopUp : DRPopUpWindowBase
{
	//=====================================================================
	/// <summary>
	/// 強制帰還で選択した強制帰還の種類.
	/// </summary>
	public enum SelectType
	{
		/// <summary> 未選択. </summary>
		NotSelect = 0,
		/// <summary> ゴールド. </summary>
		UseGold = 1,
		/// <summary> ゴールド不足. </summary>
		ShortageGold = 2,
		/// <summary> 帰還石. </summary>
		UseReturnStone = 3,
		/// <summary> 帰還石不足. </summary>
		ShortageReturnStone = 4,
		/// <summary> 帰還済み未消費ゴールド. </summary>
		AlreadyReturnedNotUseGold = 5,
		/// <summary> 帰還済み未消費魔法石. </summary>
		AlreadyReturnedNotUseMagicCoin = 6,
	}

	/// <summary>
	/// 使った強制帰還の種類.
	/// </summary>
	public enum UseType
	{
		/// <summary> ゴールド. </summary>
		Gold = 0,
		/// <summary> 帰還石. </summary>
		MagicCoin = 1,
	}

	//=====================================================================
	//private
	/// <summary>
	/// 強制帰還必要ゴールド.
	/// </summary>
	long ForceReturnNeedGold;

	/// <summary>
	/// 強制帰還必要帰還石.
	/// </summary>
	long ForceReturnNeedReturnStone;

	/// <summary>
	/// パーティデータ.
	/// </summary>
	DRDataParty PartyData;

	/// <summary>
	/// 選択したした強制帰還の種類.
	/// </summary>
	SelectType SelectForceReturnType = SelectType.NotSelect;

	/// <summary>
	/// クエスト報酬ポップアップウインドウ.
	/// </summary>
	DRSortieGateQuestRewardPopUp RewardPopUp;

	/// <summary>
	/// 使った強制帰還の種類.
	/// </summary>
	UseType UseTypeID;

	//=====================================================================
	//public
	/// <summary>
	/// パーティデータをセットし初期化を行う
	/// </summary>
	/// <param name="partyData">ターゲットとなるパーティデータ</param>
	public void Initialize( DRSortieGateQuestRewardPopUp popUp, DRDataParty partyData, bool isClearQuest )
	{
		// 各データ登録.
		RewardPopUp	= popUp;
		// Initialize resets the outcome to NotSelect, so a reused popup does not report a choice
		// from an earlier opening. PartyData.FeedbackScheduledTime must have a value, because the
		// next step reads .Value.
		PartyData	= partyData;
		SelectForceReturnType = SelectType.NotSelect;
		
		// 必要なゴールドと帰還石を計算.
		TimeSpan timeSpan = PartyData.FeedbackScheduledTime.Value - DRServerTime.Time;
		// Converts the time left into whole seconds. For example, 1 day 2 h 3 min 4 s gives
		// restHours 26, restMinutes 1563 and restSeconds 93784. A deadline already passed gives a
		// negative total.
		long restHours = timeSpan.Days * 24 + timeSpan.Hours;
		long restMinutes = restHours * 60 + timeSpan.Minutes;
		long restSeconds = restMinutes * 60 + timeSpan.Seconds;
		// Gives the number of charge units left. Both currencies use this same ratio, so their
		// prices stay proportional.
		decimal difVal = Convert.ToDecimal( restSeconds ) / DRDataManager.Instance.ParameterManager.EconomyParameters.ForceFeedbackConsumptionGoldSeconds;
		// Each cost is the per-unit price times the unit ratio. For example, with 600 seconds per
		// unit, a price of 100 and 93784 s left, difVal is about 156.31 and goldVal is about
		// 15630.67.
		decimal goldVal		= DRDataManager.Instance.ParameterManager.EconomyParameters.ForceFeedbackConsumpsionGold * difVal;
		decimal magicCoinVal	= DRDataManager.Instance.ParameterManager.EconomyParameters.ForceFeedbackConsumpsionMagicCoin * difVal;
		// Costs are rounded up, so 15630.67 becomes 15631. A zero or negative result, such as
		// after the deadline, becomes a minimum charge of 1.
		ForceReturnNeedGold			= goldVal > 0 ? (long)Math.Ceiling( goldVal ) : 1;
		ForceReturnNeedReturnStone	= magicCoinVal > 0 ? (long)Math.Ceiling( magicCoinVal ) : 1;

		// The clear layout shows both currencies and the daily stone limit. The failed layout
		// shows gold only.
		if( isClearQuest )
		{
			// クリア時の初期化.
			InitializeClearQuest();
		}
		else
		{
			// 失敗時の初期化.
			InitializeFailedQuest();
		}
	}

	/// <summary>
	/// 消費タイプゴールドボタンクリック時のイベントハンドラー.
	/// </summary>
	public void OnUseGoldButtonClick()
	{
		// ゴールド足りていない時はその旨のPOPUP出して終了.
		if( ForceReturnNeedGold > DRDataManager.Instance.EconomyManager.Gold )
		{
			// Records the shortage and shows an alert, but leaves this popup open and sends no
			// request.
			SelectForceReturnType = SelectType.ShortageGold;
			DRPopUpUtility.CreateAlertPopup( string.Empty, Localization.Get( "Quest_Gate_Force_Return_Shortage_Gold" ), Localization.Get( "Common_Close" ), DRCommonPopUpFrameBase.EButtonStyle.Blue, DRCommonPopUpUIBase.EPriorityLevel.Communication );
			return;
		}

		// 帰還済みかどうか.
		if( RewardPopUp.IsAlreadyReturnedParty() )
		{
			// 強制帰還に使用したゴールドを選択.
			UseTypeID = UseType.Gold;

			// 帰還済み強制帰還通信と帰還済み強制帰還成功処理登録.
			DRPutUserPartyPossessionNetworkCtrl networkCtrl = DRCommunicationManager.StartCommunication( DRConstant.ECommunicationType.PutUserPartyPossession, false ) as DRPutUserPartyPossessionNetworkCtrl;
			// UseTypeID was just set, so OnSuccessReturnedPartyCommunication can tell which
			// currency the player picked. Both already-returned branches send the Complete
			// feedback type instead of a currency-specific one.
			DRNetworkEvent<DRPutQuestResultNetworkData> networkSuccessEvent = new DRNetworkEvent<DRPutQuestResultNetworkData>();
			networkSuccessEvent.OnSuccess = OnSuccessReturnedPartyCommunication;
			networkCtrl.Init( PartyData.ID, DRPutUserPartyPossessionNetworkCtrl.EFeedbackType.Complete, networkSuccessEvent );
		}
		else
		{
			// 通常の強制帰還通信と強制帰還成功処理登録.
			DRPutUserPartyPossessionNetworkCtrl networkCtrl = DRCommunicationManager.StartCommunication( DRConstant.ECommunicationType.PutUserPartyPossession, false ) as DRPutUserPartyPossessionNetworkCtrl;
			DRNetworkEvent<DRPutQuestResultNetworkData> networkSuccessEvent = new DRNetworkEvent<DRPutQuestResultNetworkData>();
			// The non-returned gold path pays with ForceByGold. Its callback records UseGold.
			networkSuccessEvent.OnSuccess = OnSuccessUseGoldForcePartyCommunication;
			networkCtrl.Init( PartyData.ID, DRPutUserPartyPossessionNetworkCtrl.EFeedbackType.ForceByGold, networkSuccessEvent );
		}
	}

	/// <summary>
	/// 消費タイプ帰還石ボタンクリック時のイベントハンドラー.
	/// </summary>
	public void OnUseReturnStoneButtonClick()
	{
		// 帰還石足りていない時はその旨のPOPUP出して終了.
		if( ForceReturnNeedReturnStone > DRDataManager.Instance.EconomyManager.MagicCoins )
		{
			// The popup is built without being added, so its priority can be raised before
			// DRPopUpUtility.Add. The back key acts as Button2, which leaves the outcome unset.
			DRCommonPopUpMessageBox.Settings popUpData = DRPopUpUtility.CreateYesNoPopupNotAdd( string.Empty, Localization.Get( "Quest_Gate_Force_Return_Shortage_ReturnStone" ), OnShortageReturnStonePopUpClick, OnShortageReturnStonePopUpClose,
																								DRCommonPopUpUIBase.EBackKeyButtonType.Button2 );
			popUpData.PriorityLevel = DRCommonPopUpUIBase.EPriorityLevel.Communication;
			DRPopUpUtility.Add( popUpData );
			return;
		}

		// 帰還済みかどうか.
		if( RewardPopUp.IsAlreadyReturnedParty() )
		{
			// 強制帰還に使用した魔法石を選択.
			UseTypeID = UseType.MagicCoin;

			// 帰還済み強制帰還通信と帰還済み強制帰還成功処理登録.
			DRPutUserPartyPossessionNetworkCtrl networkCtrl = DRCommunicationManager.StartCommunication( DRConstant.ECommunicationType.PutUserPartyPossession, false ) as DRPutUserPartyPossessionNetworkCtrl;
			DRNetworkEvent<DRPutQuestResultNetworkData> networkSuccessEvent = new DRNetworkEvent<DRPutQuestResultNetworkData>();
			networkSuccessEvent.OnSuccess = OnSuccessReturnedPartyCommunication;
			networkCtrl.Init( PartyData.ID, DRPutUserPartyPossessionNetworkCtrl.EFeedbackType.Complete, networkSuccessEvent );
		}
		else
		{
			// 通常の強制帰還通信と強制帰還成功処理登録.
			DRPutUserPartyPossessionNetworkCtrl networkCtrl = DRCommunicationManager.StartCommunication( DRConstant.ECommunicationType.PutUserPartyPossession, false ) as DRPutUserPartyPossessionNetworkCtrl;
			DRNetworkEvent<DRPutQuestResultNetworkData> networkSuccessEvent = new DRNetworkEvent<DRPutQuestResultNetworkData>();
			// The non-returned stone path pays with ForceByStone. Its callback records
			// UseReturnStone.
			networkSuccessEvent.OnSuccess = OnSuccessUseReturnStoneForcePartyCommunication;
			networkCtrl.Init( PartyData.ID, DRPutUserPartyPossessionNetworkCtrl.EFeedbackType.ForceByStone, networkSuccessEvent );
		}
	}
	
	/// <summary>
	/// 閉じるボタンクリック時のイベントハンドラー.
	/// </summary>
	public void OnPushCloseButton()
	{
		// 通信を挟まないで終了する.
		SelectForceReturnType = SelectType.NotSelect;
		// Closing without a request reports NotSelect to the caller.
		ClosePopUpWindow();
	}

	/// <summary>
	/// 選択した強制帰還タイプを取得.
	/// </summary>
	/// <returns> 選択した強制帰還タイプ. </returns>
	public SelectType GetSelectForceReturnType()
	{
		// The value stays NotSelect until a success callback, a shortage or a Button1 choice
		// changes it.
		return SelectForceReturnType;
	}

	//===========================================================
	//private
	/// <summary>
	/// クリアしたクエストの強制帰還デザイン初期化処理.
	/// </summary>
	void InitializeClearQuest()
	{
		// 必要帰還石表示.
		if( RefNeedMagicCoinLabel != null )
		{
			// Each label in this layout is set only if it is assigned, so a prefab without the
			// stone labels still initializes.
			RefNeedMagicCoinLabel.text = Localization.Format( "Quest_Gate_Force_Return_Need_MagicCoin", ForceReturnNeedReturnStone.ToString() );
		}

		// 所持帰還石表示.
		if( RefPossessionMagicCoinLabel != null )
		{
			RefPossessionMagicCoinLabel.text = Localization.Format( "Quest_Gate_Force_Return_Possession_MagicCoin", DRDataManager.Instance.EconomyManager.MagicCoins.ToString() );
		}

		// 必要ゴールド表示.
		if( RefNeedGoldLabel != null )
		{
			RefNeedGoldLabel.text = Localization.Format( "Quest_Gate_Force_Return_Need_Gold", ForceReturnNeedGold.ToString() );
		}

		// 所持ゴールド表示.
		if( RefPossessionGoldLabel != null )
		{
			RefPossessionGoldLabel.text = Localization.Format( "Quest_Gate_Force_Return_Possession_Gold", DRDataManager.Instance.EconomyManager.Gold.ToString() );
		}

		// 残り帰還石連続利用回数.
		int restReturnStoneCount = DRDataManager.Instance.ParameterManager.UserParameters.ForceFeedbackMagicCoinDailyMax - DRDataManager.Instance.UserManager.Player.MagicCoinFeedbackNumber;
		// Shows the stone uses left today: the daily maximum minus the count already used. For
		// example, 3 − 3 gives 0.
		RefReturnStoneRestCountLabel.text = Localization.Format( "Common_Rest_Count", restReturnStoneCount.ToString() );
		// At zero or below, the gray-out flag is true and the second flag is false for the stone
		// button.
		bool isReturnStoneRestTime = restReturnStoneCount <= 0;
		DRCommonUIUtility.ChangeButtonGrayOut( isReturnStoneRestTime, !isReturnStoneRestTime, RefReturnStoneButtonObj );		// 残り回数がないときはボタン非活性.
	}

	/// <summary>
	/// 失敗したクエストの強制帰還デザイン初期化処理.
	/// </summary>
	void InitializeFailedQuest()
	{
		// 必要ゴールド表示.
		RefNeedGoldLabel.text = Localization.Format( "Quest_Gate_Force_Return_Failed_Quest_Need_Gold", ForceReturnNeedGold.ToString() );

		// 所持ゴールド表示.
		RefPossessionGoldLabel.text = Localization.Format( "Quest_Gate_Force_Return_Possession_Gold", DRDataManager.Instance.EconomyManager.Gold.ToString() );
	}

	/// <summary>
	/// ゴールド強制帰還成功通信.
	/// </summary>
	/// <param name="resultData"> 成功結果受け取りクラス. </param>
	void OnSuccessUseGoldForcePartyCommunication( DRPutQuestResultNetworkData resultData )
	{
		// ゾンビ処理登録.
		DRCommonUIUtility.RegisterLocalNotification();

		// 結果クラス作成と登録.
		DRTemporaryGameData.BattleClearResultData.ClearData = resultData;
		// The outcome is set before the close request, so GetSelectForceReturnType already returns
		// UseGold when the popup closes.
		SelectForceReturnType = SelectType.UseGold;
		DRPopUpUtility.Close( this.Settings );
	}

	/// <summary>
	/// 帰還石強制帰還成功時の処理.
	/// </summary>
	/// <param name="resultData"> 成功結果受け取りクラス. </param>
	void OnSuccessUseReturnStoneForcePartyCommunication( DRPutQuestResultNetworkData resultData )
	{
		// ゾンビ処理登録.
		DRCommonUIUtility.RegisterLocalNotification();

		// 結果クラス作成と登録.
		DRTemporaryGameData.BattleClearResultData.ClearData = resultData;
		SelectForceReturnType = SelectType.UseReturnStone;
		DRPopUpUtility.Close( this.Settings );
	}

	/// <summary>
	/// 帰還石不足メッセージPopUpの処理ハンドラー.
	/// </summary>
	/// <param name="popUp">メッセージボックスのポップアップオブジェクト.</param>
	/// <param name="buttonType">左ボタンなのか右ボタンなのかを判別.</param>
	void OnShortageReturnStonePopUpClick( DRCommonPopUpUIBase popUp, DRCommonPopUpUIBase.EButtonType buttonType )
	{
		// 不足状態で移動を指定した時に、クエスト帰還石報酬を取得する処理を行うシーンに遷移する.
		if( buttonType == DRCommonPopUpUIBase.EButtonType.Button1 )
		{
			// Only Button1 records ShortageReturnStone. Any other button leaves the outcome as it
			// was, normally NotSelect.
			SelectForceReturnType = SelectType.ShortageReturnStone;
		}
		// OnShortageReturnStonePopUpClose was passed to the yes/no popup as its close handler, and
		// it decides whether this window closes too.
		popUp.Close();
	}

	/// <summary>
	/// 帰還石不足メッセージPopUpの処理ハンドラー.
	/// </summary>
	void OnShortageReturnStonePopUpClose()
	{
		// 選択状態が初期状態じゃなければウィンドウを閉じる処理を実施.
		if( SelectForceReturnType == SelectType.NotSelect ) return;
		// This window closes only after a Button1 choice. Otherwise the player returns to the
		// currency selection.
		ClosePopUpWindow();
	}

	/// <summary>
	// 帰還済み時に強制帰還を呼ぶ処理.
	/// </summary>
	/// <param name="resultData"> 成功結果受け取りクラス. </param>
	void OnSuccessReturnedPartyCommunication( DRPutQuestResultNetworkData resultData )
	{
		// ゾンビ処理登録.
		DRCommonUIUtility.RegisterLocalNotification();

		// 結果クラス作成と登録.
		DRTemporaryGameData.BattleClearResultData.ClearData = resultData;

		// 使用した強制帰還の種類に応じて帰還済みの揮発タイプを登録.
		switch( UseTypeID )
		{
		// UseTypeID is assigned only in the already-returned branches, so it matches the click
		// that started this request.
		case UseType.Gold:
			SelectForceReturnType = SelectType.AlreadyReturnedNotUseGold;
			break;
		case UseType.MagicCoin:
			SelectForceReturnType = SelectType.AlreadyReturnedNotUseMagicCoin;
			break;
		}
		// Closes with an already-returned outcome recorded. If UseTypeID matched no case, the
		// previous value would stay.
		DRPopUpUtility.Close( this.Settings );
	}

	//=====================================================================
	//serialize
	[SerializeField]
	UILabel		RefNeedMagicCoinLabel;		// 強制帰還に必要な帰還石表示ラベル.

	[SerializeField]
	UILabel		RefPossessionMagicCoinLabel;	// 所持している帰還石表示ラベル.

	[SerializeField]
	UILabel		RefNeedGoldLabel;				// 強制帰還に必要なゴールド表示ラベル.

	[SerializeField]
	UILabel		RefPossessionGoldLabel;		// 所持しているゴールド表示ラベル.

	[SerializeField]
	GameObject	RefReturnStoneButtonObj;		// 帰還石ボタンオブジェクト.

	[SerializeField]
	UILabel		RefReturnStoneRestCountLabel;	// 帰還石連続回数表示ラベル.
}
