using UnityEngine;
using DRData;

/// <summary>
/// 装備品を監視するクラス
/// </summary>
public class DREquipmentObserver : DRObserverBase<DRDataEquipment>
{

	/// <summary>
	/// 監視対象のイベント.
	/// </summary>
	protected override string ModifiedMessageMethod { get { return "OnModifiedEquipment"; } }
}
