/*
 * Shows recovery at max level: RecoveryBase plus the RecoveryTable value at LevelMax, so 30 and 45
 * show 75.
 */
using UnityEngine;

/// <summary>
/// プレイヤーユニットマスターデータ更新通知に対応した回復力（最大レベル）のラベル設定コンポーネント.
/// </summary>
public class DRPlayerUnitBaseMaxLevelRecoveryLabelSetter : DRObserverSyncComponentBase<UILabel>
{
	/// <summary>
	/// マスターデータ更新通知関数.
	/// </summary>
	private void OnModifiedPlayerUnitBaseData(DRData.DRDataPlayerUnitBase data)
	{
		refContent.text = (data.RecoveryBase + data.RecoveryTable.ValueDict.DRGetValue(data.LevelMax, true)).ToString();
	}
}
