/*
 * Sets the remaining-draw count label on the continuous gacha result screen at scene start.
 * IsException flags Undefined, single friend and single ticket types by logging an
 * InvalidOperationException, but execution carries on. Friend continuation shows the possible
 * friend gacha count. Ticket and equipment-ticket continuation divide the owned ticket amount by
 * the per-draw cost. Rare continuation shows empty text, and every other type shows a count of 0.
 */
using static DRConstant;
using DRData;
using UnityEngine;

/// <summary>
/// ガチャ結果画面の残りガチャ回数ラベルを設定するクラス
/// </summary>
public class DRContinuityGachaRemainderTurnCountLabelSetter : MonoBehaviour
{
    #region Fields

    [SerializeField] private UILabel refLabel;       // 参照ラベル

    #endregion

    #region MonoBehaviour functions

    /// <summary> シーン開始時に呼ばれる関数 </summary>
    private void OnStartScene()
    {
        SelectGachaTypeID selectGachaType = DRTemporaryGameData.GachaResultData.SelectGachaType;

        // This only logs; it does not return, so flagged types still fall through and display a
        // count of 0.
        if (this.IsException(DRTemporaryGameData.GachaResultData.SelectGachaType))
        {
            Debug.LogException(new System.InvalidOperationException(), this.gameObject);
        }

        // Stays 0 for every type the switch does not handle.
        int remainderTurnCount = 0;

        switch (selectGachaType)
        {
            case SelectGachaTypeID.FriendContinuationGacha:
                remainderTurnCount = DRGachaUtility.PossibleFriendGachaCount;
                break;
            case SelectGachaTypeID.TicketContinuationGacha:
            case SelectGachaTypeID.EquipmentTicketContinuationGacha:
                // The ticket type is taken from CostPerDrawAsRewardTicket, while the divisor below
                // comes from CostPerDraw.
                DRData.ETicketType ticketType = DRTemporaryGameData.GachaResultData.TicketContinuityGachaTableData.CostPerDrawAsRewardTicket.Ticket.Type;

                // Integer division floors the result, e.g. 7 tickets owned at a cost of 3 per draw
                // gives 2 remaining draws.
                remainderTurnCount = DRData.DRDataManager.Instance.EconomyManager.GetTicketOwned((int)ticketType, false).Amount / DRTemporaryGameData.GachaResultData.TicketContinuityGachaTableData.CostPerDraw.Amount;
                break;
        }

        // 残りX回召喚が可能です.
        this.refLabel.text = (selectGachaType == SelectGachaTypeID.RareContinuationGacha) ?
        string.Empty : string.Format(Localization.Get("Gacha_Remainder_Summon_Count"), remainderTurnCount);
    }

    /// <summary>
    /// 処理対象か判定します
    /// </summary>
    /// <param name="gachaType">ガチャタイプ</param>
    /// <returns>true=処理対象外</returns>
    private bool IsException(SelectGachaTypeID gachaType)
    {
        // Returns true for the types this label is not meant to handle.
        return (gachaType == SelectGachaTypeID.Undefined)
        || (gachaType == SelectGachaTypeID.FriendGacha)
        || (gachaType == SelectGachaTypeID.TicketGacha);
    }

    #endregion
}
