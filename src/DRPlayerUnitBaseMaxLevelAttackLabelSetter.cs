/*
 * Shows attack at max level: AttackBase plus the AttackTable value at LevelMax, so a base of 100
 * and a table value of 250 show 350.
 */
using UnityEngine;

/// <summary>
/// プレイヤーユニットマスターデータ更新通知に対応した攻撃力（最大レベル）のラベル設定コンポーネント.
/// </summary>
public class DRPlayerUnitBaseMaxLevelAttackLabelSetter : DRObserverSyncComponentBase<UILabel>
{
	/// <summary>
	/// マスターデータ更新通知関数.
	/// </summary>
	private void OnModifiedPlayerUnitBaseData(DRData.DRDataPlayerUnitBase data)
	{
		refContent.text = (data.AttackBase + data.AttackTable.ValueDict.DRGetValue(data.LevelMax, true)).ToString();
	}
}
