/*
 * Picks the heading text for the continuous-draw gacha result screen and writes it into the
 * serialized label when the scene starts. The gacha type comes from the shared result data. Rare
 * and friend types map to fixed localization keys. Ticket and equipment-ticket types use the
 * ticket key only when ticket continuity table data exists; otherwise the label is blanked and no
 * lookup is made.
 */
using UnityEngine;

/// <summary>
/// ガチャ結果画面のガチャ並びタイトルラベルを設定するクラス
/// </summary>
public class DRContinuityGachaBackPageTitleLabelSetter : MonoBehaviour
{
    #region Fields

    /// <summary>参照ラベル</summary>
    [SerializeField] private UILabel refLabel;

    #endregion

    #region MonoBehaviour functions

    /// <summary> シーン開始時に呼ばれる関数 </summary>
    private void OnStartScene()
    {
        // Any type not listed in the switch leaves this empty, and the empty key is still passed
        // to Localization.Get below.
        string localizeKey = string.Empty;

        switch (DRTemporaryGameData.GachaResultData.SelectGachaType)
        {
            case DRConstant.SelectGachaTypeID.RareGacha:
            case DRConstant.SelectGachaTypeID.RareContinuationGacha:
                localizeKey = "Gacha_Result_Rare_Continuation_Title";
                break;
            case DRConstant.SelectGachaTypeID.FriendGacha:
            case DRConstant.SelectGachaTypeID.FriendContinuationGacha:
            case DRConstant.SelectGachaTypeID.HighFriendGacha:
                localizeKey = "Gacha_Result_Friend_Continuation_Title";
                break;
            case DRConstant.SelectGachaTypeID.TicketGacha:
            case DRConstant.SelectGachaTypeID.TicketContinuationGacha:
            case DRConstant.SelectGachaTypeID.EquipmentTicketGacha:
            case DRConstant.SelectGachaTypeID.EquipmentTicketContinuationGacha:
                // All four ticket-style types, single or continuation, share this check.
                if (DRTemporaryGameData.GachaResultData.TicketContinuityGachaTableData != null)
                {
                    localizeKey = "Gacha_Result_Ticket_Continuation_Title";
                }
                else
                {
                    // With no ticket continuity table data, the label is cleared and the method
                    // returns before the localization lookup.
                    this.refLabel.text = string.Empty;
                    return;
                }
                break;
        }

        // テキストを設定.
        this.refLabel.text = Localization.Get(localizeKey);
    }

    #endregion
}
