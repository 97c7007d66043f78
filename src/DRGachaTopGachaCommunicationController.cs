/*
 * Prepares and runs the gacha request for the button that was pressed. Each click message stores a
 * communication object for that gacha kind and draw count. StartCommunication then runs the stored
 * object and broadcasts the start message, and the success callback broadcasts the success
 * message. A click handler must run before StartCommunication, and a later click replaces the
 * stored object.
 */
using SpicyPixel.Threading;
using System;
using UnityEngine;

/// <summary>
/// ガチャトップシーンのガチャの通信をするクラス
/// </summary>
public class DRGachaTopGachaCommunicationController
	: DRUIMonoBehaviour
{
	/// <summary>
	/// Null until the first click message, and overwritten by every click after that.
	/// </summary>
	private DRGachaCommunicationBase gachaCommunication;

	/// <summary>
	/// 一括(レア)ガチャボタン押下時
	/// </summary>
	private void OnClickOnceRareGachaButton()
	{
		DRData.DRDataMiscManager miscManager = DRData.DRDataManager.Instance.MiscManager;
		// Before the tutorial is finished, a single rare draw uses the tutorial communication.
		if (miscManager.Tutorial.IsFinishedTutorial == false)
		{
			this.gachaCommunication = new DRTutorialGachaCommunication();
		}
		else
		{
			this.gachaCommunication = new DRRareGachaCommunication(1);
		}
	}

	/// <summary>
	/// 連続(レア)ガチャボタン押下時
	/// </summary>
	private void OnClickContinuityRareGachaButton()
	{
		// Draws DRGachaUtility.RareGachaMaxDrawCount times, not a count based on what the player
		// owns.
		this.gachaCommunication = new DRRareGachaCommunication(DRGachaUtility.RareGachaMaxDrawCount);
	}

	/// <summary>
	/// 一括(フレンド)ガチャボタン押下時
	/// </summary>
	private void OnClickOnceFriendGachaButton()
	{
		this.gachaCommunication = new DRFriendGachaCommunication(1, false, DRData.DRDataManager.Instance.EconomyManager.ActiveGachaFriendPointTable, null);
	}

	/// <summary>
	/// 連続(フレンド)ガチャボタン押下時
	/// </summary>
	private void OnClickContinuityFriendGachaButton()
	{
		// The draw count comes from DRGachaUtility.PossibleActiveFriendGachaCount; the table is
		// the same active friend-point table as for a single draw.
		this.gachaCommunication = new DRFriendGachaCommunication(DRGachaUtility.PossibleActiveFriendGachaCount, false, DRData.DRDataManager.Instance.EconomyManager.ActiveGachaFriendPointTable, null);
	}

	/// <summary>
	/// 一括(高)フレンドガチャボタン押下時
	/// </summary>
	private void OnClickHighFriendGachaButton()
	{
		// Same as a single friend draw, but uses the high friend-point table.
		this.gachaCommunication = new DRFriendGachaCommunication(1, false, DRData.DRDataManager.Instance.EconomyManager.ActiveGachaHighFriendPointTable, null);
	}

	/// <summary>
	/// 一括ガチャボタン押下時
	/// </summary>
	/// <param name="data">通信に必要なデータ</param>
	private void OnClickTicketGachaButton(DRData.DRDataGachaTable data)
	{
		if (data.Type == DRData.EGachaType.Ticket)
		{
			this.gachaCommunication = new DRTicketGachaCommunication(data.ID, 1);
		}
		else if (data.Type == DRData.EGachaType.Equipment)
		{
			this.gachaCommunication = new DREquipmentTicketGachaCommunication(data.ID, 1);
		}
		else
		{
			// For any other type the error is only logged, and the communication from the previous
			// click is kept.
			UnityEngine.Debug.LogException(new System.ArgumentException("チケットガチャ・装備チケットガチャ以外のデータが入りました."));
		}
	}

	/// <summary>
	/// 連続ガチャボタン押下時
	/// </summary>
	/// <param name="data">通信に必要なデータ</param>
	private void OnClickContinuityTicketGachaButton(DRData.DRDataGachaTable data)
	{
		//所持チケット取得
		long itemId = (int)((DRData.DRRewardTicket)data.CostPerDraw).Ticket.Type;
		// The item ID is the ticket type of the per-draw cost, as an integer.
		DRData.DRDataTicketOwned ownedTicket = DRData.DRDataManager.Instance.EconomyManager.GetTicketOwned(itemId, false);

		//所持枚数から最大何連できるか計算
		int possibleDrawCnt = ownedTicket.Amount / data.CostPerDraw.Amount;

		//最大連ガチャ回数を超えていたら、最大連ガチャ回数分ガチャ
		int maxDrawCnt = data.MaxDrawCount;
		// Takes the smaller of what the owned tickets allow and MaxDrawCount. With 25 owned, 2 per
		// draw and a cap of 10: 25 / 2 = 12, so the count is 10. With 3 owned and 5 per draw the
		// integer division gives 0.
		int drawCount = possibleDrawCnt >= maxDrawCnt ? maxDrawCnt : possibleDrawCnt;
		if (data.Type == DRData.EGachaType.Ticket)
		{
			this.gachaCommunication = new DRTicketGachaCommunication(data.ID, drawCount);
		}
		else if (data.Type == DRData.EGachaType.Equipment)
		{
			this.gachaCommunication = new DREquipmentTicketGachaCommunication(data.ID, drawCount);
		}
		else
		{
			// Same fallback as a single ticket draw: the error is logged and the stored
			// communication is not replaced.
			UnityEngine.Debug.LogException(new System.ArgumentException("チケットガチャ・装備チケットガチャ以外のデータが入りました."));
		}
	}

	/// <summary>
	/// ガチャ通信を開始する
	/// </summary>
	public void StartCommunication()
	{
		// SuccessCommunication is passed as the callback, and the start message is broadcast right
		// after the request begins.
		this.gachaCommunication.StartCommunication(this.SuccessCommunication);

		//ガチャの通信開始を送る
		BroadcastMessage(this.gameObject, DRGachaSceneConstants.StartGachaCommunicationMessage, SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>
	/// ガチャの通信の結果取得完了
	/// </summary>
	private void SuccessCommunication()
	{
		BroadcastMessage(this.gameObject, DRGachaSceneConstants.SuccessGachaCommunicationMessage, SendMessageOptions.DontRequireReceiver);
	}
}
