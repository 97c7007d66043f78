/*
 * On a unit master data update, passes the unit's Class and the bound label to SetUnitClassName.
 */
using UnityEngine;

/// <summary>
/// プレイヤーバトルユニット職業名ラベル設定コンポーネント.
/// </summary>
public class DRPlayerUnitBaseClassNameLabelSetter : DRObserverSyncComponentBase<UILabel>
{
	/// <summary>
	/// プレイヤーユニットマスターデータ更新通知関数.
	/// </summary>
	private void OnModifiedPlayerUnitBaseData(DRData.DRDataPlayerUnitBase data)
	{
		DRCommonUIUtility.SetUnitClassName(data.Class, refContent);
	}
}
