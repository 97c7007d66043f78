/*
 * Loads an asset-bundle texture into the referenced UITexture and positions the widget with helper
 * Transforms. Load skips the request when the image id matches the last one, unless cachedTexture
 * is off, then starts DRUtility.AsyncLoadAssetBundle with OnComplete as its callback. Until that
 * callback runs, the widget sits at refLoadingPosition. OnComplete sets isComplete and moves it to
 * refCompletePosition. Moving and resizing apply only while isFixedTransform is true.
 */
using UnityEngine;
using DRData;

/// <summary>
/// AssetBundleのローディングを直に扱うコンポーネントの基底クラス
/// </summary>
public class DRAssetBundleLoadSyncComponentBase : DRObserverSyncComponentBase<UITexture>
{
	/// <summary>
	/// ロード終了後も座標の同期をするか
	/// </summary>
	[SerializeField] bool isFixedTransform = true;

	/// <summary>
	/// ロード終了後もサイズの同期をするか
	/// </summary>
	[SerializeField] bool IsFixedTransformScale;
	/// <summary>
	/// ロード中の座標を行うTransform
	/// </summary>
	[SerializeField] Transform refLoadingPosition;
	/// <summary>
	/// ロード完了後の座標を行うTransform
	/// </summary>
	[SerializeField] Transform refCompletePosition;

	[SerializeField] bool cachedTexture = true;

	/// <summary>
	/// Id from the last Load call; it starts at -1, so the first call with any other id loads.
	/// </summary>
	long imageId = -1;

	bool isComplete = false;

  protected void Load(DRConstant.DetailedAssetBundleType type, object data, long imageId)
  {
    this.isComplete = false;
		if(this.cachedTexture == false)
		{
			this.imageId = -1;
		}
		// 画像を差し替えなければ取り直す必要はない.
		if(this.imageId == imageId) return;
		this.imageId = imageId;
		var useType = type;
		var useDataObject = data;
		// ガチャ100%の場合に中身を確認して排出されるユニットと関係ない画像を表示する事になるので、
		// そうならないようにガチャ周りの画像表示についてはここで再設定を行う.
		if(DRDataManager.Instance.MiscManager.Tutorial.IsFinishedTutorial == false)
		{
			if(type == DRConstant.DetailedAssetBundleType.TexGachaRareImage)
			{
				useType = DRConstant.DetailedAssetBundleType.TexGachaRareImage;
				useDataObject = DRDataManager.Instance.EconomyManager.GachaTutorialTable;
			}
		}
    DRUtility.AsyncLoadAssetBundle(useType, useDataObject, this.refContent, this.OnComplete, false);

    // If the callback already ran inside the load call, the completion position is kept rather
    // than overwritten with the loading one.
    if (this.isComplete == false)
    {
      this.SyncLocalPosition(this.refLoadingPosition);
      this.SyncLocalScale();
    }
  }

  private void OnComplete()
  {
    this.isComplete = true;

    this.SyncLocalPosition(this.refCompletePosition);
    this.SyncLocalScale();
  }

  private void SyncLocalPosition(Transform posObject)
  {
    if (this.isFixedTransform == false) return;

    this.refContent.transform.localPosition = posObject.localPosition;
  }

  private void SyncLocalScale()
  {
    // Resizing runs only with isFixedTransform on and IsFixedTransformScale off, and matches the
    // texture's pixels: a 256x128 texture gives a 256x128 widget.
    if (this.isFixedTransform == false ||
			this.IsFixedTransformScale == true) return;

		if(this.refContent.mainTexture == null) return;

		this.refContent.SetDimensions(this.refContent.mainTexture.width, this.refContent.mainTexture.height);
  }
}
