/*
 * Loads the featured unit's blurb texture into the UITexture, sizing the widget 128 by 128 while
 * loading and 400 by 200 once the load callback fires.
 */
using UnityEngine;

public class DRGachaFeaturedUnitTextAssetBundleSetter : DRObserverSyncComponentBase<UITexture>
{
    // 読み込み時のサイズ
    readonly Vector3 LoadingScale = new Vector3(128, 128, 1);
    // 表示サイズ
    readonly Vector3 CompleteScale = new Vector3(400, 200, 1);

    void OnModifiedGachaFeaturedUnitData(DRData.DRDataGachaFeaturedUnit data)
    {        
        // ロードされてくる画像サイズが、表示場所と異なるので、
        // ロード時にサイズを合わせて、完了時にもとに戻す。
        refContent.SetDimensions(Mathf.RoundToInt(LoadingScale.x), Mathf.RoundToInt(LoadingScale.y));
     
        DRUtility.AsyncLoadAssetBundle(DRConstant.DetailedAssetBundleType.TexGachaRareBlurb, data, refContent, OnComplete);
    }

    /// <summary>
    /// Runs only as the completion callback passed to AsyncLoadAssetBundle, and only the x and y of
    /// each vector are used.
    /// </summary>
    void OnComplete()
    {
        refContent.SetDimensions(Mathf.RoundToInt(CompleteScale.x), Mathf.RoundToInt(CompleteScale.y));
    }
}
