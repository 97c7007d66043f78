using UnityEngine;

/// <summary>
/// プレイヤーユニットマスターデータ更新通知に対応したテクスチャアセットバンドル設定コンポーネント.
/// </summary>
public class DRPlayerUnitBaseTextureAssetBundleSetter : DRAssetBundleLoadSyncComponentBase
{
	/// <summary>
	/// アセットバンドルタイプ.
	/// </summary>
	[SerializeField]
	private DRConstant.DetailedAssetBundleType type;

	/// <summary>
	/// マスターデータ更新通知関数.
	/// </summary>
	private void OnModifiedPlayerUnitBaseData(DRData.DRDataPlayerUnitBase data)
	{
		Load(type, data, data.ID);
	}
}
