/*
 * Copies the unit's Name into the bound label whenever unit master data is updated.
 */
using UnityEngine;

/// <summary>
/// プレイヤーユニットマスターデータ更新通知に対応した名前のラベル設定コンポーネント.
/// </summary>
public class DRPlayerUnitBaseNameLabelSetter : DRObserverSyncComponentBase<UILabel>
{
	/// <summary>
	/// マスターデータ更新通知関数.
	/// </summary>
	private void OnModifiedPlayerUnitBaseData(DRData.DRDataPlayerUnitBase data)
	{
		refContent.text = data.Name;
	}
}
