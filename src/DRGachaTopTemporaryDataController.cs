/*
 * Records in DRTemporaryGameData which gacha the player chose, based on the messages from the
 * summon buttons and the exchange tab. Each click handler only overwrites
 * GachaResultData.SelectGachaType with the matching SelectGachaTypeID, so the last click before
 * the next scene wins.
 */
using UnityEngine;
using System;
using static DRConstant;
using DRData;

public class DRGachaTopTemporaryDataController : MonoBehaviour
{
	#region Gacha

	private void OnClickOnceRareGachaButton()
	{
		DRTemporaryGameData.GachaResultData.SelectGachaType = SelectGachaTypeID.RareGacha;
	}

	private void OnClickContinuityRareGachaButton()
	{
		DRTemporaryGameData.GachaResultData.SelectGachaType = SelectGachaTypeID.RareContinuationGacha;
	}

	private void OnClickOnceFriendGachaButton()
	{
		DRTemporaryGameData.GachaResultData.SelectGachaType = SelectGachaTypeID.FriendGacha;
	}

	private void OnClickContinuityFriendGachaButton()
	{
		DRTemporaryGameData.GachaResultData.SelectGachaType = SelectGachaTypeID.FriendContinuationGacha;
	}

	private void OnClickHighFriendGachaButton()
	{
		DRTemporaryGameData.GachaResultData.SelectGachaType = SelectGachaTypeID.HighFriendGacha;
	}

	private void OnClickTicketGachaButton(DRDataGachaTable data)
	{
		// Only Ticket and Equipment tables are mapped, to TicketGacha and EquipmentTicketGacha.
		// Any other type logs an ArgumentException and leaves SelectGachaType as it was, without
		// throwing.
		if (data.Type == EGachaType.Ticket)
		{
			DRTemporaryGameData.GachaResultData.SelectGachaType = SelectGachaTypeID.TicketGacha;
		}
		else if (data.Type == EGachaType.Equipment)
		{
			DRTemporaryGameData.GachaResultData.SelectGachaType = SelectGachaTypeID.EquipmentTicketGacha;
		}
		else
		{
			Debug.LogException(new ArgumentException("チケットガチャ・装備チケットガチャ以外のデータが入りました."));
		}
	}
	
	private void OnClickContinuityTicketGachaButton(DRDataGachaTable data)
	{
		if (data.Type == EGachaType.Ticket)
		{
			DRTemporaryGameData.GachaResultData.SelectGachaType = SelectGachaTypeID.TicketContinuationGacha;
		}
		else if (data.Type == EGachaType.Equipment)
		{
			DRTemporaryGameData.GachaResultData.SelectGachaType = SelectGachaTypeID.EquipmentTicketContinuationGacha;
		}
		else
		{
			Debug.LogException(new ArgumentException("チケットガチャ・装備チケットガチャ以外のデータが入りました."));
		}
	}
		
	/// <summary>
	/// Kept in GachaTopData, where it outlives this component.
	/// </summary>
	private void OnModifiedExchangeTabType(DRData.EExchangeType type)
	{
		// 選択コンプロバイトを保存
		DRTemporaryGameData.GachaTopData.CurrentFragmentSoulTabType = type;
	}
	#endregion
}
