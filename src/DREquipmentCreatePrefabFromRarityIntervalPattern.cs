using UnityEngine;
using DRData;

/// <summary>
/// 装備品のレアリティの数だけ指定の画像を一列に並べて生成する
/// </summary>
public class DREquipmentCreatePrefabFromRarityIntervalPattern : DRCreatePrefabIntervalPatternBase
{

	/// <summary>
	/// 装備品データの更新イベント.
	/// </summary>
	/// <param name="data"></param>
	void OnModifiedEquipment(DRDataEquipment data)
	{
		// One copy is placed for each rarity step, so a rarity of 3 gives three.
		Create(data.Rarity);
	}
}
