/*
 * Sets the heading above the remaining-balance label to a localized string for the currency the
 * selected gacha uses. It follows the same choices as the point label setter and also covers the
 * single-draw rare and ticket types. Gacha types with no case, or a rare gacha with another
 * consumption type, leave titleName empty and the label blank.
 */
using UnityEngine;
using static DRConstant;

/// <summary>
/// 表示しているガチャの残りポイントのタイトル表示を行う
/// </summary>
public class DRContinuityRemainderTitleLabelSetter : MonoBehaviour
{

	/// <summary>
	/// 残りポイントのタイトル表示
	/// </summary>
	[SerializeField]
	private UILabel refLabel;

    #region private method
    /// <summary>
    /// シーン起動時の呼び出し関数
    /// </summary>
    private void OnStartScene()
    {
        string titleName = string.Empty;
        switch (DRTemporaryGameData.GachaResultData.SelectGachaType)
        {
            case SelectGachaTypeID.RareGacha:
            case SelectGachaTypeID.RareContinuationGacha:
				// The heading follows the consumption type chosen on the gacha top screen; any
				// other consumption type leaves titleName empty.
				if ( DRTemporaryGameData.GachaTopData.NowSelectActiveRareGachaConsumeType == DRData.EGachaConsumptionAmountConsumeType.MagicStone )
				{
					titleName = "Gacha_Result_Remainder_MagicStone";
				}
				else if ( DRTemporaryGameData.GachaTopData.NowSelectActiveRareGachaConsumeType == DRData.EGachaConsumptionAmountConsumeType.MagicCoin )
				{
					titleName = "Gacha_Result_Remainder_MagicCoin";
				}
                break;
            case SelectGachaTypeID.FriendGacha:
            case SelectGachaTypeID.FriendContinuationGacha:
            case SelectGachaTypeID.HighFriendGacha:
                titleName = "Gacha_Result_Remainder_FriendPoint";
                break;
            case SelectGachaTypeID.TicketGacha:
            case SelectGachaTypeID.TicketContinuationGacha:
            case SelectGachaTypeID.EquipmentTicketGacha:
            case SelectGachaTypeID.EquipmentTicketContinuationGacha:
                // ガチャ情報が取れない場合は空表示にする
                if ( DRTemporaryGameData.GachaResultData.TicketContinuityGachaTableData != null )
                {
                    titleName = "Gacha_Result_Remainder_Ticket";
                }
                else
                {
                    refLabel.text = string.Empty;
                    // Returns early after blanking, so the Localization call below is skipped.
                    return;
                }
                break;
        }

        // An empty key gives empty text instead of a Localization lookup. For example, FriendGacha
        // shows the localized "Gacha_Result_Remainder_FriendPoint".
        refLabel.text = titleName != string.Empty ? Localization.Get ( titleName ) : string.Empty;
    }
	#endregion
}
