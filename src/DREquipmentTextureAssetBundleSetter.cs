using UnityEngine;
using DRData;

/// <summary>
/// 装備品に設定されたIDで画像をAssetBundleからロードをするクラス
/// </summary>
public class DREquipmentTextureAssetBundleSetter : DRAssetBundleLoadSyncComponentBase
{
	/// <summary>
	/// 装備品データの更新イベント.
	/// </summary>
	/// <param name="data"></param>
	void OnModifiedEquipment(DRDataEquipment data)
	{
		// The equipment ID is also the image ID, so reloading the same item does not fetch again.
		Load(DRConstant.DetailedAssetBundleType.TexEquipmentFull, data, data.ID);
	}
}
