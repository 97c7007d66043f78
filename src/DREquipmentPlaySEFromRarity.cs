using UnityEngine;
using DRData;

/// <summary>
/// 装備品のレアリティを元にSEを再生するクラス
/// </summary>
public class DREquipmentPlaySEFromRarity : DRObserverSyncComponentBase<DRPlaySEFromId>
{
	/// <summary>
	/// 装備品データの更新イベント.
	/// </summary>
	/// <param name="data"></param>
	void OnModifiedEquipment(DRDataEquipment data)
	{
		// Sound index is rarity minus one, so rarity 1 plays the first sound.
		refContent.Play(data.Rarity - 1, null);
	}
}
