/*
 * Shows HP at max level: HPBase plus the HPTable value at LevelMax, so a base of 500 and a table
 * value of 700 show 1200.
 */
using UnityEngine;

/// <summary>
/// プレイヤーユニットマスターデータ更新通知に対応したHP（最大レベル）のラベル設定コンポーネント.
/// </summary>
public class DRPlayerUnitBaseMaxLevelHitPointLabelSetter : DRObserverSyncComponentBase<UILabel>
{
	/// <summary>
	/// マスターデータ更新通知関数.
	/// </summary>
	private void OnModifiedPlayerUnitBaseData(DRData.DRDataPlayerUnitBase data)
	{
		refContent.text = (data.HPBase + data.HPTable.ValueDict.DRGetValue(data.LevelMax, true)).ToString();
	}
}
