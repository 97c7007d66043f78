/*
 * Shows the unit's Cost as text in the bound label whenever unit master data is updated.
 */
using UnityEngine;

/// <summary>
/// プレイヤーユニットマスターデータ更新通知に対応したコストのラベル設定コンポーネント.
/// </summary>
public class DRPlayerUnitBaseCostLabelSetter : DRObserverSyncComponentBase<UILabel>
{
	/// <summary>
	/// マスターデータ更新通知関数.
	/// </summary>
	private void OnModifiedPlayerUnitBaseData(DRData.DRDataPlayerUnitBase data)
	{
		refContent.text = data.Cost.ToString();
	}
}
