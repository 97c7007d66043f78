/*
 * Observer for featured-unit data; its receivers define a method named exactly as the string
 * returned below.
 */
using DRData;

public class DRGachaFeaturedUnitObserver : DRObserverBase<DRDataGachaFeaturedUnit>
{
    // 変更時に呼ばれるメソッド名を指定する
    protected override string ModifiedMessageMethod { get { return "OnModifiedGachaFeaturedUnitData"; } }
}
