/*
 * Turns gacha and exchange button presses into confirmation popups and, once the player confirms,
 * hands off to the gacha or exchange communication controller. Each gacha handler picks a table
 * (the rare list selection, or a fixed table while the tutorial is unfinished) and asks
 * EconomyManager for the cost. It then opens one of several popups: a yes/no confirm, a stone/coin
 * choice, an insufficient-currency notice or the high friend point check. Yes/no popups go through
 * CreatePopup, which sets the back key and broadcasts open and close messages. In the click
 * callbacks only Button1 goes on; any other button just closes the popup.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DRGachaTopPopupController : DRUIMonoBehaviour
{
	/// <summary>	ガチャ用通信管理.	</summary>
	[SerializeField]
	private DRGachaTopGachaCommunicationController refGachaCommunicationController;

	/// <summary>	交換用通信管理.	</summary>
	[SerializeField]
	private DRGachaTopExchangeCommunicationController refExchangeCommunicationController;	

	/// <summary>	魔法石購入画面起動.	</summary>
	[SerializeField]
	private GameObject prefabPurchaseMagicStonePopupPanel = null;	

	/// <summary>	使用選択ポップアップ.	</summary>
	[SerializeField]
	private GameObject refUseSelectPopupObj = null;

	/// <summary>	高友情確認ポップアップ.	</summary>
	[SerializeField]
	private GameObject refHighFriendPointGachaCheckPopUpObj = null;
	/// <summary>
	/// Component of the last high friend point check popup created, set in
	/// CreateHighFriendPointGachaCheckPopUp and read by its close handler to learn whether Yes was
	/// pressed.
	/// </summary>
	private DRGachaTopHighFriendPointGachaCheckPopUp HighFriendPointGachaCheckPopUpData;

	#region ポップアップ

	/// <summary>	[レア]１回ガチャボタン	.	</summary>
	private void OnClickOnceRareGachaButton()
	{
		// The selected rare table is written to DRTemporaryGameData by
		// DRGachaTopRareGachaListNodeController when a list node is clicked; the tutorial path
		// ignores it and loads a fixed table ID.
		DRData.DRDataGachaTable gachaData = null;
		DRData.DRDataManager dataManager = DRData.DRDataManager.Instance;

		// チュートリアル状態であるかを見て、データを変更する.
		if ( dataManager.MiscManager.Tutorial.IsFinishedTutorial == true)
		{
			// チュートリアル以外の時.
			gachaData = DRTemporaryGameData.GachaTopData.NowSelectActiveRareGachaTableData;
		}
		else
		{
			// チュートリアルの時.
			gachaData = dataManager.EconomyManager.GetGachaTable( 99999L );

			// ガチャから来たことを分かるようにする.
			DRPlayerPrefs.SetString( DRCommonUIUtility.ViewFirstHomeTipsSaveKey, string.Empty);
		}
		
		// 回す時に必要な魔法石/魔法石の数を取得.
		bool isVariable = false;
		// When CostPerDraw is null these keep their defaults, so isDailyReset stays false and the
		// normal branch below is taken.
		int oneConsumeMagicStones = 0;
		int oneConsumeMagicCoins = 0;
		bool isDiscount = false;
		bool isDailyReset = false;
		if( gachaData.CostPerDraw != null )	// 今選択されているのがチケットガチャじゃないかを判定([0]確定戻り値無い のルールに合わせて分岐する).
		{
			// Called for one draw mainly to learn isDailyReset; the stone cost it returns is
			// reused directly by the daily branch.
			dataManager.EconomyManager.CalculateGachaConsumptionAmount(gachaData.ID, DRData.EGachaConsumptionAmountConsumeType.MagicStone, 1, out isVariable, out oneConsumeMagicStones, out isDiscount, out isDailyReset);
		}

		// A daily-reset table offers stones only: no stone/coin choice is shown, and the message
		// uses the _Daily text key.
		if( isDailyReset )			// デイリー通常ガチャの確認.
		{
			// 必要な魔法石の数を所持魔法石の数で判定.
			if(oneConsumeMagicStones <= dataManager.EconomyManager.MagicStones)
			{
				string titleText = Localization.Get("Gacha_PopUpRare_Title");
				
				// 確認メッセージに出すために魔法石を桁変換する.
				string consumeStonesText = oneConsumeMagicStones.ToString();
				
				// 魔法石所持数を桁変換する.
				string ownedStonesText = DRCommonUIUtility.CheckValueCountStop(DRCommonUIUtility.CountStopCheckType.MagicStone, DRData.DRDataManager.Instance.EconomyManager.MagicStones).ToString();
				
				string messageText = Localization.Format("Gacha_PopUpRare_Message_Daily", 
				                                          consumeStonesText,
				                                          ownedStonesText );
				// Confirming this popup reaches GachaCommunicationConfirmPopupClick, which starts
				// the gacha request.
				CreateGachaCommunicationConfirmPopup(titleText, messageText);
			}
			else
			{
				// Not enough stones, so the player is offered the magic stone purchase screen
				// instead of a confirm.
				CreateMagicStoneInsufficientPopup();
			}
		}
		else			// 通常の確認ポップアップ
		{
			// The stone/coin choice is offered only when both a stone cost and a coin cost exist
			// and the coin draw type allows a single draw (SingleDraw or BothDraw).
			if( gachaData.CostPerDraw != null && gachaData.CoinCostPerDraw != null &&
			    ( gachaData.CoinDrawType == DRData.EDrawType.SingleDraw || gachaData.CoinDrawType == DRData.EDrawType.BothDraw ) )
			{
				// 魔法石/魔法石で１連召喚をする時に必要な消費数を取得.
				dataManager.EconomyManager.CalculateGachaConsumptionAmount(gachaData.ID, DRData.EGachaConsumptionAmountConsumeType.MagicStone, 1, out isVariable, out oneConsumeMagicStones, out isDiscount, out isDailyReset);
				// Each call overwrites isVariable, isDiscount and isDailyReset; only the two cost
				// values are used afterwards.
				dataManager.EconomyManager.CalculateGachaConsumptionAmount(gachaData.ID, DRData.EGachaConsumptionAmountConsumeType.MagicCoin, 1, out isVariable, out oneConsumeMagicCoins, out isDiscount, out isDailyReset);
				// Draw count 1 and both single-draw costs go to the choice popup, which also
				// receives the gacha communication controller.
				CreateUseSelectPopup( gachaData, 1, oneConsumeMagicStones,oneConsumeMagicCoins );
			}
			else
			{
				// 必要な魔法石の数を所持魔法石の数で判定.
				dataManager.EconomyManager.CalculateGachaConsumptionAmount(gachaData.ID, DRData.EGachaConsumptionAmountConsumeType.MagicStone, 1, out isVariable, out oneConsumeMagicStones, out isDiscount, out isDailyReset);
				// Equality counts as enough: a cost of 5 with 5 stones owned opens the confirm,
				// while 4 owned opens the insufficient popup.
				if(oneConsumeMagicStones <= dataManager.EconomyManager.MagicStones)
				{
					// Records stones as the currency for the request, since this path offers no
					// coin option.
					DRTemporaryGameData.GachaTopData.NowSelectActiveRareGachaConsumeType = DRData.EGachaConsumptionAmountConsumeType.MagicStone;
					
					string titleText = Localization.Get("Gacha_PopUpRare_Title");
					
					// 確認メッセージに出すために魔法石を桁変換する.
					string consumeStonesText = oneConsumeMagicStones.ToString();
					
					// 魔法石所持数を桁変換する.
					string ownedStonesText = DRCommonUIUtility.CheckValueCountStop(DRCommonUIUtility.CountStopCheckType.MagicStone, DRData.DRDataManager.Instance.EconomyManager.MagicStones).ToString();
					
					string messageText = Localization.Format("Gacha_PopUpRare_Message", 
					                                          consumeStonesText,
					                                          ownedStonesText );
					CreateGachaCommunicationConfirmPopup(titleText, messageText);
				}
				else
				{
					CreateMagicStoneInsufficientPopup();
				}
			}
		}
	}

	/// <summary>	[レア]１０回ガチャボタン	.	</summary>
	private void OnClickContinuityRareGachaButton()
	{
		// プランニング上から１が決め打ちで来たのでここも決め打ちで.
		int drawCount = DRGachaUtility.RareGachaMaxDrawCount;
		
		// Same table choice as the single draw, except the tutorial path here does not touch the
		// home tips key.
		DRData.DRDataGachaTable gachaData = null;
		DRData.DRDataManager dataManager = DRData.DRDataManager.Instance;

		// チュートリアル状態であるかを見て、データを変更する.
		if ( dataManager.MiscManager.Tutorial.IsFinishedTutorial == true)
		{
			// チュートリアル以外の時.
			gachaData = DRTemporaryGameData.GachaTopData.NowSelectActiveRareGachaTableData;
		}
		else
		{
			// チュートリアルの時.
			gachaData = dataManager.EconomyManager.GetGachaTable( 99999L );
		}

		// まずは回す時に必要な魔法石/魔法石の数を取得.
		bool isVariable = false;
		// All costs in this method are totals for drawCount draws at once, not per-draw amounts.
		int someDrawConsumeMagicStones = 0;
		int someDrawConsumeMagicCoins = 0;
		bool isDiscount = false;
		bool isDailyReset = false;
		// Mirrors the single-draw check but needs a coin draw type of MultipleDraw or BothDraw;
		// multi draws have no daily-reset branch.
		if( gachaData.CostPerDraw != null && gachaData.CoinCostPerDraw != null &&		// 今選択されているのがチケットガチャじゃないかを判定([0]確定戻り値無い のルールに合わせて分岐する).
		    ( gachaData.CoinDrawType == DRData.EDrawType.MultipleDraw || gachaData.CoinDrawType == DRData.EDrawType.BothDraw ) )
		{
			// 魔法石/魔法石で１０連召喚をする時に必要な消費数を取得.
			dataManager.EconomyManager.CalculateGachaConsumptionAmount(gachaData.ID, DRData.EGachaConsumptionAmountConsumeType.MagicStone, drawCount, out isVariable, out someDrawConsumeMagicStones, out isDiscount, out isDailyReset);
			dataManager.EconomyManager.CalculateGachaConsumptionAmount(gachaData.ID, DRData.EGachaConsumptionAmountConsumeType.MagicCoin, drawCount, out isVariable, out someDrawConsumeMagicCoins, out isDiscount, out isDailyReset);
			// The popup is told the same draw count the costs were calculated with.
			CreateUseSelectPopup( gachaData, drawCount, someDrawConsumeMagicStones, someDrawConsumeMagicCoins );
		}
		else
		{
			// 必要な魔法石の数を所持魔法石の数で判定.
			dataManager.EconomyManager.CalculateGachaConsumptionAmount(gachaData.ID, DRData.EGachaConsumptionAmountConsumeType.MagicStone, drawCount, out isVariable, out someDrawConsumeMagicStones, out isDiscount, out isDailyReset);
			// Same rule as the single draw: the total for drawCount draws must not exceed the
			// owned stones.
			if(someDrawConsumeMagicStones <= dataManager.EconomyManager.MagicStones)
			{
				 DRTemporaryGameData.GachaTopData.NowSelectActiveRareGachaConsumeType = DRData.EGachaConsumptionAmountConsumeType.MagicStone;

				// The title embeds the draw count, e.g. a RareGachaMaxDrawCount of 10 is formatted
				// into the Gacha_RareContinuationGacha text.
				string titleText = Localization.Format("Gacha_RareContinuationGacha", drawCount);

				// 確認メッセージに出すために魔法石を桁変換する.
				string drawCountText = drawCount.ToString();
				string consumeStonesText = someDrawConsumeMagicStones.ToString();
				
				// 魔法石所持数を桁変換する.
				string ownedStonesText = DRCommonUIUtility.CheckValueCountStop(DRCommonUIUtility.CountStopCheckType.MagicStone, DRData.DRDataManager.Instance.EconomyManager.MagicStones).ToString();

				string messageText = Localization.Format("Gacha_PopUpRare_ContinuationMessage", 
				                                          drawCountText, 
				                                          consumeStonesText,
				                                          ownedStonesText );
				CreateGachaCommunicationConfirmPopup(titleText, messageText);
			}
			else
			{
				CreateMagicStoneInsufficientPopup();
			}
		}
	}

	/// <summary>	[フレンド]１回ガチャボタン	.	</summary>
	private void OnClickOnceFriendGachaButton()
	{
			// Shows the per-draw cost of the active friend point table next to the owned friend
			// points; no affordability check is made before the confirm.
			string titleText = Localization.Get("Gacha_PopUpFriend_Title");		
			
			// 確認メッセージに出すために友情ポイント必要数を桁変換する.
			string friendPointCostText = DRData.DRDataManager.Instance.EconomyManager.ActiveGachaFriendPointTable.CostPerDraw.Amount.ToString();
			
			// 友情ポイント所持数を桁変換する.
			string ownedFriendPointText = DRCommonUIUtility.CheckValueCountStop(DRCommonUIUtility.CountStopCheckType.FriendPoint, DRData.DRDataManager.Instance.EconomyManager.FriendPoints).ToString();

			string messageText = Localization.Format("Gacha_PopUpFriend_Message", friendPointCostText, ownedFriendPointText);
			CreateGachaCommunicationConfirmPopup(titleText, messageText);
	}

	/// <summary>	[フレンド]１０回ガチャボタン	.	</summary>
	private void OnClickContinuityFriendGachaButton()
	{
		// リクエスト可能な回数
		int drawCount = DRGachaUtility.PossibleActiveFriendGachaCount;
		// Total cost is per-draw amount times the requestable count, e.g. 200 per draw with a
		// count of 5 gives 1000.
		int FriendPointCost = DRData.DRDataManager.Instance.EconomyManager.ActiveGachaFriendPointTable.CostPerDraw.Amount * drawCount;
			string titleText = Localization.Get("Gacha_PopUpFriend_Title");
			
			// 確認メッセージに出すために友情ポイントを桁変換する.
			string drawCountText = drawCount.ToString();
			string friendPointCostText = FriendPointCost.ToString();
			
			// 友情ポイント所持数を桁変換する.
			string ownedFriendPointText = DRData.DRDataManager.Instance.EconomyManager.FriendPoints.ToString();

			// Arguments in order: draw count, total friend point cost, owned friend points.
			string messageText = Localization.Format("Gacha_PopUpFriend_ContinuationMessage", 
			                                          drawCountText, 
			                                          friendPointCostText,
			                                          ownedFriendPointText );
			CreateGachaCommunicationConfirmPopup(titleText, messageText);
	}

	/// <summary>	[高友情ポイント]	.	</summary>
	private void OnClickHighFriendGachaButton()
	{
		// The request for this gacha starts from the popup's close callback, not from a button
		// callback.
		CreateHighFriendPointGachaCheckPopUp();
	}
	
	/// <summary>	[チケットガチャ]ボタン	.	</summary>
	private void OnClickTicketGachaButton( DRData.DRDataGachaTable data )
	{
		// チケットID.
		long id = (int)((DRData.DRRewardTicket)data.CostPerDraw).Ticket.Type;

		// 現在の所持枚数で残り何回引けるかを算出する.
		int restCount = DRData.DRDataManager.Instance.EconomyManager.GetTicketOwned(id, false).Amount / data.CostPerDraw.Amount;

		// restCount is integer division of owned tickets by tickets per draw, e.g. 7 owned at 2
		// per draw gives 3; this popup is shown whatever restCount is.
		string titleText = Localization.Get("Gacha_PopUpTicket_Title");

		string restCountStr = restCount.ToString();
		// Arguments in order: table name, ticket name, tickets per draw, owned tickets, remaining
		// draws.
		string messageText = Localization.Format("Gacha_PopUpTicket_Message_Rest_Count", 
		                                         data.Name, 
		                                         data.CostPerDraw.Name,
		                                         data.CostPerDraw.Amount, 
		                                         DRCommonUIUtility.CheckValueCountStop( DRCommonUIUtility.CountStopCheckType.Ticket, DRData.DRDataManager.Instance.EconomyManager.GetTicketOwned(id, false).Amount).ToString(),
		                                         restCountStr);
		CreateGachaCommunicationConfirmPopup(titleText, messageText);
	}
	
	/// <summary>	[チケットガチャ]１０回ボタン	.	</summary>
	private void OnClickContinuityTicketGachaButton( DRData.DRDataGachaTable data )
	{
		// チケットID.
		long id = (int)((DRData.DRRewardTicket)data.CostPerDraw).Ticket.Type;

		// 現在の所持枚数で残り何回引けるかを算出する.
		int restCount = DRData.DRDataManager.Instance.EconomyManager.GetTicketOwned(id, false).Amount / data.CostPerDraw.Amount;

		// １０回もあるか		
		int maxDrawCount = data.MaxDrawCount;
		// Asks for as many draws as the tickets allow, capped at MaxDrawCount: with a cap of 10, 3
		// affordable draws give 3 and 15 give 10.
		int requestDrawCount = restCount >= maxDrawCount?maxDrawCount:restCount;

		// 一時退避.
		DRTemporaryGameData.GachaResultData.TicketContinuityGachaTableData = data;

		// The table was stored in GachaResultData before this check, so it is kept even when no
		// draw is affordable and only the insufficient alert opens.
		if( requestDrawCount > 0 )
		{
			string titleText = Localization.Format("Gacha_PopUpTicket_ContinuationTitle", requestDrawCount);
			// Ticket cost is per-draw amount times requested draws, e.g. 2 per draw for 3 draws
			// shows 6.
			string ticketCostText = (data.CostPerDraw.Amount*requestDrawCount).ToString();
			string messageText = Localization.Format("Gacha_PopUpTicket_Message", 
			                                         data.Name,
			                                         data.CostPerDraw.Name,
			                                         ticketCostText, 
			                                         DRCommonUIUtility.CheckValueCountStop( DRCommonUIUtility.CountStopCheckType.Ticket, DRData.DRDataManager.Instance.EconomyManager.GetTicketOwned(id, false).Amount).ToString());
			CreateGachaCommunicationConfirmPopup(titleText, messageText);
		}
		else
		{
			// チケットが足りないよのポップ.
			CreateTicketInsufficientPopup();
		}
	}

	/// <summary>	ユニットの交換ボタン	.	</summary>
	private void OnClickExchangeButton(DRGachaTopExchangeDataListCreator.ExchangeData data)
	{
		// 交換用のダイアログを生成する.
		CreateExchangePopup( data );
	}

	/// <summary>	武具の交換が成功した.	</summary>
	private void OnSuccessFragmentSoulExchangeCommunication(List<DRData.DRDataPresent> list)
	{
		string titleText = Localization.Get("Gacha_FragmentSoul_Exchange_Title");
		// Expects at least one present in the list; only the first one is named in the message.
		string messageText = Localization.Format( "Gacha_FragmentSoul_Success_Exchange_Message" , list[0].Reward.Name);
		DRPopUpUtility.CreateAlertPopup(titleText, messageText, Localization.Get("Common_Ok"), DRCommonPopUpFrameBase.EButtonStyle.Green);
	}

	/// <summary>	指輪の交換が成功した.	</summary>
	private void OnSuccessRingExchangeCommunication(List<DRData.DRDataPresent> list)
	{
		string titleText = Localization.Get("Gacha_Ring_Exchange_Title");
		// Reuses the fragment soul success message key; only the title differs for rings.
		string messageText = Localization.Format( "Gacha_FragmentSoul_Success_Exchange_Message" , list[0].Reward.Name);
		DRPopUpUtility.CreateAlertPopup(titleText, messageText, Localization.Get("Common_Ok"), DRCommonPopUpFrameBase.EButtonStyle.Green);
	}

	/// <summary>	依頼達成報酬の受け取りの通知.	</summary>
	private void OnAcquiredPresent( DRGachaTopPresentNoticeController.NoticeData data )
    {
		string titleText = Localization.Get("Gacha_PopUpPresent_Title");
		// data.Message is the text already built by NoticeData's constructor.
		DRPopUpUtility.CreateAlertPopup(titleText, data.Message, Localization.Get("Common_Ok"), DRCommonPopUpFrameBase.EButtonStyle.Green);
	}

	#endregion

	#region ポップアップ生成メソッド
	
	/// <summary>	ガチャ通信確認のポップアップを生成する.	</summary>
	private void CreateGachaCommunicationConfirmPopup(string title, string message)
	{
		// No close delegate of its own is passed; CreatePopup still adds the close broadcast.
		CreatePopup( title, message, GachaCommunicationConfirmPopupClick, null);
	}

	/// <summary>	魔法石不足のポップアップを生成する.	</summary>
	private void CreateMagicStoneInsufficientPopup()
	{
			string titleText = Localization.Get("UnitCheck_PurchaseMagicStone_PopUpTitle");		
			string messageText = Localization.Get("UnitCheck_PurchaseMagicStone_PopUpMessage");

			// Confirming leads to PurchaseMagicStonePopupClick, which opens the purchase scene on
			// Button1.
			CreatePopup(titleText, messageText, PurchaseMagicStonePopupClick, null);
	}

	/// <summary>	交換ポップアップを生成する.	</summary>
	private void CreateExchangePopup( DRGachaTopExchangeDataListCreator.ExchangeData data )
	{
		// フラグメントか指輪かで分けて生成.
		if( data.FragmentSoulData != null &&
		    data.RingData == null )
		{
			// Exactly one of FragmentSoulData and RingData must be set; if both or neither are,
			// neither branch runs and no popup appears.
			string titleText = Localization.Get("Gacha_FragmentSoul_Exchange_Title");		
			string messageText = Localization.Format("Gacha_FragmentSoul_Exchange_Message", data.NeedConsume.ToString() );			
			CreatePopup(titleText, messageText, UnitExchangeConfirmPopupClick, null);			
		}
		else
		if( data.FragmentSoulData == null &&
		    data.RingData != null )
		{
			string titleText = Localization.Get("Gacha_Ring_Exchange_Title");		
			string messageText = Localization.Format("Gacha_Ring_Exchange_Message", data.NeedConsume.ToString() );			
			CreatePopup(titleText, messageText, UnitExchangeConfirmPopupClick, null);			
		}
	}

	/// <summary>	チケットが足りないよ！ポップアップを生成する	.	</summary>
	private void CreateTicketInsufficientPopup()
	{
		string message = Localization.Get("Gacha_Ticket_Insufficient_Message");
		// Alert with an empty title and one close button; its button press is not observed here.
		DRPopUpUtility.CreateAlertPopup(string.Empty, message, Localization.Get("Common_Close"), DRCommonPopUpFrameBase.EButtonStyle.Blue);
	}

	/// <summary>	共通形式のポップアップ生成	.	</summary>
	private void CreatePopup(string title, string message, DRCommonPopUpFrameBase.OnClickDelegateType onClickDelegate, DRCommonPopUpUIBase.OnCloseDelegateType onCloseDelegate)
	{
		// バックキーが有効か無効か切り替え
		DRCommonPopUpUIBase.EBackKeyButtonType backKey 
			= (DRData.DRDataManager.Instance.MiscManager.Tutorial.IsFinishedTutorial)
				? DRCommonPopUpUIBase.EBackKeyButtonType.Button2 : DRCommonPopUpUIBase.EBackKeyButtonType.None;

		// Built with the NotAdd variant so the close delegates can be attached before Add
		// registers it. The back key maps to Button2 outside the tutorial, so it acts like any
		// non-Button1 press, and is disabled (None) during the tutorial.
		var settings = DRPopUpUtility.CreateYesNoPopupNotAdd(title, message, onClickDelegate, null, backKey);
		// The caller's delegate runs before the close broadcast; a null onCloseDelegate adds
		// nothing.
		settings.OnCloseDelegate += onCloseDelegate;
		settings.OnCloseDelegate += BroadcastCloseAnyPopupMessage;

		DRPopUpUtility.Add(settings);

		// Sent after Add, and paired with the close broadcast wired above.
		BroadcastOpenAnyPopupMessage();
	}

	/// <summary>	高友情確認ポップアップ生成	.	</summary>
	private void CreateHighFriendPointGachaCheckPopUp()
	{
		// Instantiated under this object and registered as a custom panel at game priority, placed
		// at an offset of 5 on y instead of centred.
		GameObject popup = DRUtility.Instantiate( refHighFriendPointGachaCheckPopUpObj, gameObject.transform );
		var settings = DRPopUpUtility.GetDefaultOriginalPopupSettings();
		settings.Panel = popup.GetComponent<UIPanel>();
		settings.CenterPanel = false;
		settings.Location = new Vector2( 0.0f, 5.0f );
		settings.PriorityLevel = DRCommonPopUpUIBase.EPriorityLevel.Game;
		// Only the close broadcast is attached here; this method sends no open broadcast.
		settings.OnCloseDelegate += BroadcastCloseAnyPopupMessage;

		// Added after the broadcast, so it runs second and decides whether to start the gacha
		// request.
		settings.OnCloseDelegate += OnHighFriendPointGachaCheckPopUpClose;

		string messageText = Localization.Format("Gacha_PopUpHighFriend_Message",
		                                               DRData.DRDataManager.Instance.EconomyManager.ActiveGachaHighFriendPointTable.CostPerDraw.Amount.ToString(),
		                                                             DRCommonUIUtility.CheckValueCountStop(DRCommonUIUtility.CountStopCheckType.FriendPoint, DRData.DRDataManager.Instance.EconomyManager.FriendPoints).ToString() );
		
		HighFriendPointGachaCheckPopUpData = popup.GetComponent<DRGachaTopHighFriendPointGachaCheckPopUp>();
		// Settings are assigned before Initialize so the popup has them while setting itself up.
		HighFriendPointGachaCheckPopUpData.Settings = settings;
		HighFriendPointGachaCheckPopUpData.Initialize(messageText);

		DRPopUpUtility.Add(settings);
	}

	/// <summary>	高友情確認ポップアップを閉じた時.	</summary>
	private void OnHighFriendPointGachaCheckPopUpClose()
	{
		// NOだったらポップアップを出さない.
		if( HighFriendPointGachaCheckPopUpData.IsYesButtonClick == false )
		{
			// Closed without Yes: nothing more happens.
			return;
		}
		
		// A missing controller reference throws instead of silently skipping the request.
		if (refGachaCommunicationController == null)
		{
			throw new MissingReferenceException("refCommunicationController is Null.");
		}
		refGachaCommunicationController.StartCommunication();
	}
	
	/// <summary>	魔法石購入ポップアップ生成.	</summary>
	private void CreatePurchaseMagicStonePopup()
	{
		// Pushes the purchase scene with a dark fade instead of opening a popup.
		DRSceneTransCtrl.Inst.PushScene( "PurchaseMagicStoneScene" , DRFadeManager.FadeType.DarkFade );
	}
	
	
	/// <summary>	使用選択ポップアップ生成	.	</summary>
	private void CreateUseSelectPopup( DRData.DRDataGachaTable gachaData, int drawCount, int needMagicStone, int needMagicCoin)
	{
		// Built the same way as the high friend point popup: custom panel at game priority, offset
		// 5 on y, close broadcast attached.
		GameObject popup = DRUtility.Instantiate( refUseSelectPopupObj, gameObject.transform );
		var settings = DRPopUpUtility.GetDefaultOriginalPopupSettings();
		settings.Panel = popup.GetComponent<UIPanel>();
		settings.CenterPanel = false;
		settings.Location = new Vector2( 0.0f, 5.0f );
		settings.PriorityLevel = DRCommonPopUpUIBase.EPriorityLevel.Game;
		settings.OnCloseDelegate += BroadcastCloseAnyPopupMessage;
		
		DRRareGachaUseSelectPopUp PopUpData = popup.GetComponent<DRRareGachaUseSelectPopUp>();
		PopUpData.Settings = settings;
		// The popup receives the draw count, both costs and the gacha communication controller.
		PopUpData.Initialize(drawCount, needMagicStone, needMagicCoin, refGachaCommunicationController);
		
		DRPopUpUtility.Add(settings);
	}

	#endregion
	
	#region ポップアップハンドリングメソッド
	
	/// <summary>	共通の通信確認ダイアログを押した時のコールバック.	</summary>
	/// <param name="popupBox">Popup box.</param>
	/// <param name="buttonType">Button type.</param>
	public void GachaCommunicationConfirmPopupClick( DRCommonPopUpFrameBase popupBox, DRCommonPopUpUIBase.EButtonType buttonType )
	{
		// Closes first, so the popup goes away whatever was pressed; a null popupBox throws in
		// ClosePopupBox.
		ClosePopupBox(popupBox);
		
		// Only Button1 continues; Button2 and the back key just close.
		if (buttonType != DRCommonPopUpUIBase.EButtonType.Button1)
		{
			return;
		}
		
		if (refGachaCommunicationController == null)
		{
			throw new MissingReferenceException("refCommunicationController is Null.");
		}
		// No gacha data is passed here; StartCommunication takes no arguments.
		refGachaCommunicationController.StartCommunication();
	}
	
	/// <summary>	魔法石購入画面へのボタンを押した時のコールバック.	</summary>
	public void PurchaseMagicStonePopupClick( DRCommonPopUpUIBase popupBox, DRCommonPopUpUIBase.EButtonType buttonType )
	{
		ClosePopupBox(popupBox);
		
		if (buttonType != DRCommonPopUpUIBase.EButtonType.Button1)
		{
			return;
		}
		
		// On Button1 the purchase scene is pushed by PurchaseMagicStonePopupClose when this
		// popup's close delegate fires.
		popupBox.OnCloseDelegate += PurchaseMagicStonePopupClose;
	}
	
	/// <summary>共通のユニット交換押下時のコールバック.</summary>
	/// <param name="popupBox">Popup box.</param>
	/// <param name="buttonType">Button type.</param>
	private void UnitExchangeConfirmPopupClick(DRCommonPopUpUIBase popupBox, DRCommonPopUpUIBase.EButtonType buttonType )
	{
		ClosePopupBox(popupBox);
		
		if (buttonType != DRCommonPopUpUIBase.EButtonType.Button1)
		{
			return;
		}
		
		// Starts the exchange request; the chosen exchange data is not passed here.
		refExchangeCommunicationController.StartCommunication();
	}
	
	/// <summary>チケットが足りないよのOKボタンを押した時のコールバック	.</summary>
	private void TicketInsufficientPopupClick(DRCommonPopUpUIBase popupBox, DRCommonPopUpUIBase.EButtonType buttonType )
	{
		ClosePopupBox(popupBox);
		
		if (buttonType != DRCommonPopUpUIBase.EButtonType.Button1)
		{
			return;
		}
	}

	#endregion

	#region ポップアップ終了時の通知メソッド	

	/// <summary>	魔法石購入画面終了時	.	</summary>
	private void PurchaseMagicStonePopupClose()
	{
		// Same scene push and fade as CreatePurchaseMagicStonePopup.
		DRSceneTransCtrl.Inst.PushScene( "PurchaseMagicStoneScene" , DRFadeManager.FadeType.DarkFade );
	}

	#endregion	//	ポップアップ終了時の通知メソッド	


	#region 見守り役

	/// <summary>
	/// ポップアップが生まれたことを親に伝える
	/// </summary>
	private void BroadcastOpenAnyPopupMessage()
	{
		// DontRequireReceiver means no error is raised if nothing handles OpenAnyPopupMessage.
		DRUIMonoBehaviour.BroadcastMessage( gameObject, DRGachaSceneConstants.OpenAnyPopupMessage,SendMessageOptions.DontRequireReceiver );
	}

	/// <summary>
	/// ポップアップが死んでしまったことを親に伝える
	/// </summary>
	private void BroadcastCloseAnyPopupMessage()
	{
		// Attached as a close delegate by CreatePopup, CreateHighFriendPointGachaCheckPopUp and
		// CreateUseSelectPopup.
		DRUIMonoBehaviour.BroadcastMessage( gameObject,DRGachaSceneConstants.CloseAnyPopupMessage,SendMessageOptions.DontRequireReceiver );
	}

	#endregion

	/// <summary>
	/// ポップアップを消します
	/// </summary>
	/// <param name="popupBox">Popup box.</param>
	private void ClosePopupBox(DRCommonPopUpUIBase popupBox)
	{
		// Throws on null so a callback never continues without closing its popup.
		if (popupBox == null)
		{
			throw new ArgumentNullException("popupBox");
		}
		
		popupBox.Close();
	}
}
