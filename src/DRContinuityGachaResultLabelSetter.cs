/*
 * Writes the ordinal of the current draw on the continuous gacha result screen at scene start. The
 * number is the size of the unit result list for unit gacha, and of the equipment result list
 * otherwise.
 */
using UnityEngine;

/// <summary>
/// ガチャ結果画面のX回目の召喚結果ラベルを設定するクラス
/// </summary>
public class DRContinuityGachaResultLabelSetter : MonoBehaviour
{
    #region Fields

    /// <summary>参照ラベル</summary>
    [SerializeField] private UILabel refLabel;

    #endregion

    #region MonoBehaviour functions

    /// <summary> シーン開始時に呼ばれる関数 </summary>
    private void OnStartScene()
    {
        //xx回目
        int turnCount = DRTemporaryGameData.GachaResultData.IsUnitGacha ?
         DRTemporaryGameData.GachaResultData.GachaResultUnitList.Count : DRTemporaryGameData.GachaResultData.GachaResultEquipmentList.Count;
        // The count is converted to a string before being passed to the localized format.
        this.refLabel.GetComponent<UILabel>().text = string.Format(Localization.Get("Gacha_Result_Continuation_Count"), turnCount.ToString());
    }

    #endregion
}
