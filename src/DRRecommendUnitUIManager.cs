/*
 * Holds one featured unit for a carousel slot. SettingRecommendUnit pushes the unit into two
 * observers for display and keeps it, so the detail button can open the unit's picture book page
 * with GachaTopScene as the return scene.
 */
using UnityEngine;

public class DRRecommendUnitUIManager : MonoBehaviour
{
    [SerializeField]
    private DRGachaFeaturedUnitObserver refGachaFeaturedUnitObserver;
    [SerializeField]
    private DRPlayerUnitBaseObserver refPlayerUnitBaseObserver;

    // Observerパターン用データ
    private DRData.DRDataGachaFeaturedUnit RecommendUnitData;

    //===========================================================================================================
    //===========================================================================================================
    public void OnRecommendUnitDetailButton()
    {
        // A slot that was never given data ignores the detail button.
        if (RecommendUnitData == null)
        {
            return;
        }

        // 図鑑に遷移
        DRCommonUIUtility.ChangePictorialBookScene("GachaTopScene", RecommendUnitData.Unit);
    }

    /// <summary>
    /// リコメンドユニットのデータを貼り付ける.
    /// </summary>
    /// <param name="recommendUnit"></param>
    public void SettingRecommendUnit(DRData.DRDataGachaFeaturedUnit recommendUnit, UICenterOnChild centerOnChild )
    {
        // プロパティへ設定
        refGachaFeaturedUnitObserver.Content = recommendUnit;
        // recommendUnit must not be null, because its Unit is read here.
        refPlayerUnitBaseObserver.Content = recommendUnit.Unit;

        // 追跡用保持
        RecommendUnitData = recommendUnit;
    }
}
