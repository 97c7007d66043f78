using UnityEngine;
using DRData;

/// <summary>
/// 装備品のレアリティでアサインされているPrefabを生成する
/// </summary>
public class DREquipmentCreatePrefabFromRarityRankPattern : DRCreatePrefabRankPatternBase
{
	
	/// <summary>
	/// 装備品データの更新イベント.
	/// </summary>
	/// <param name="data"></param>
	void OnModifiedEquipment(DRDataEquipment data)
	{
		// Rarity starts at 1, so rarity 1 selects the first prefab.
		Create(data.Rarity - 1);
	}
}
