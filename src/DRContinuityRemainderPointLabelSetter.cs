/*
 * Sets a label to the player's remaining balance of the currency that the selected gacha spent.
 * For the rare continuous gacha, this is magic stones or magic coins, following the consumption
 * type chosen on the gacha top screen. For the friend gachas it is friend points, and for ticket
 * continuous gachas it is the owned amount of the ticket type charged per draw. Each amount is
 * passed through DRCommonUIUtility.CheckValueCountStop before being shown as text.
 */
using UnityEngine;
using static DRConstant;
using System;

/// <summary>
/// 表示しているガチャの残りポイントの表示を行う
/// </summary>
public class DRContinuityRemainderPointLabelSetter : MonoBehaviour
{

	/// <summary>
	/// 残りポイント表示
	/// </summary>
	[SerializeField]
	private UILabel refLabel;

    #region private method
    /// <summary>
    /// シーン起動時の呼び出し関数
    /// </summary>
    private void OnStartScene ()
    {
        switch( DRTemporaryGameData.GachaResultData.SelectGachaType )
        {
            case SelectGachaTypeID.RareContinuationGacha:
                // 選択中の消費タイプの残高を表示する
                if ( DRTemporaryGameData.GachaTopData.NowSelectActiveRareGachaConsumeType == DRData.EGachaConsumptionAmountConsumeType.MagicStone )
                {
                    // The balance shown depends on NowSelectActiveRareGachaConsumeType; any other
                    // consumption type blanks the label.
                    refLabel.text = DRCommonUIUtility.CheckValueCountStop( DRCommonUIUtility.CountStopCheckType.MagicStone, DRData.DRDataManager.Instance.EconomyManager.MagicStones ).ToString();
                }
                else if ( DRTemporaryGameData.GachaTopData.NowSelectActiveRareGachaConsumeType == DRData.EGachaConsumptionAmountConsumeType.MagicCoin )
                {
                    refLabel.text = DRCommonUIUtility.CheckValueCountStop( DRCommonUIUtility.CountStopCheckType.MagicCoin, DRData.DRDataManager.Instance.EconomyManager.MagicCoins ).ToString();
                    
                }
                else
                {
                    refLabel.text = string.Empty;
                }
                break;
            case SelectGachaTypeID.FriendGacha:
            case SelectGachaTypeID.FriendContinuationGacha:
            case SelectGachaTypeID.HighFriendGacha:
                // All three friend gacha types share the friend point balance.
                refLabel.text = DRCommonUIUtility.CheckValueCountStop( DRCommonUIUtility.CountStopCheckType.FriendPoint, DRData.DRDataManager.Instance.EconomyManager.FriendPoints ).ToString();
                break;
            case SelectGachaTypeID.TicketContinuationGacha:
            case SelectGachaTypeID.EquipmentTicketContinuationGacha:
                // ガチャ情報が取れない場合は空表示にする
                if ( DRTemporaryGameData.GachaResultData.TicketContinuityGachaTableData != null )
                {
                    // The ticket type comes from the table's per-draw cost and is looked up as an
                    // int; the displayed number is the Amount of that ownership entry.
                    DRData.ETicketType ticketType = DRTemporaryGameData.GachaResultData.TicketContinuityGachaTableData.CostPerDrawAsRewardTicket.Ticket.Type;
                    refLabel.text = DRCommonUIUtility.CheckValueCountStop(
                        DRCommonUIUtility.CountStopCheckType.Ticket, DRData.DRDataManager.Instance.EconomyManager.GetTicketOwned( (int)ticketType, false ).Amount ).ToString();
                }
                else
                {
                    refLabel.text = string.Empty;
                }
                break;
            default:
                // Any other gacha type, including the single-draw rare and ticket types, which
                // have no case here, only logs the exception. The label then keeps whatever text
                // it already had.
                Debug.LogException( (new InvalidOperationException()), gameObject );
                break;
        }
    }
	#endregion
}
