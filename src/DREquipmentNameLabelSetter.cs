using UnityEngine;
using DRData;

/// <summary>
/// 装備品の名前をLabelにセットするクラス
/// </summary>
public class DREquipmentNameLabelSetter : DRObserverSyncComponentBase<UILabel>
{

	/// <summary>
	/// 装備品データの更新イベント.
	/// </summary>
	/// <param name="data"></param>
	void OnModifiedEquipment(DRDataEquipment data)
	{
		refContent.text = data.EquipmentName;
	}
}
