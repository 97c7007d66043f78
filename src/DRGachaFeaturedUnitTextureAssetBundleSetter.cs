/*
 * Loads the featured unit's recommendation texture into the UITexture whenever the featured unit
 * data changes, with OnComplete as the callback.
 */
using UnityEngine;

public class DRGachaFeaturedUnitTextureAssetBundleSetter : DRObserverSyncComponentBase<UITexture>
{
    // 変更前身長とサイズ。
    const int OldTextureHeight = 440;
    const int ResizeHeight = 640;

    void OnModifiedGachaFeaturedUnitData(DRData.DRDataGachaFeaturedUnit data)
    {
        DRUtility.AsyncLoadAssetBundle(DRConstant.DetailedAssetBundleType.TexGachaRareRecommend, data, refContent, OnComplete);
    }

    void OnComplete()
    {
        // When no texture was assigned this returns early, so height is only read from an existing
        // texture.
        if (refContent.mainTexture == null)
        {
            return;
        }

        if (refContent.mainTexture.height == OldTextureHeight)
        {
            return;
        }
    }
}
