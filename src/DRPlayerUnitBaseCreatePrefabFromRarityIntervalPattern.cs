/// <summary>
/// プレイヤーユニットマスターデータ更新通知に対応したプレハブ生成間隔パターン.
/// </summary>
public class DRPlayerUnitBaseCreatePrefabFromRarityIntervalPattern : DRCreatePrefabIntervalPatternBase
{
	/// <summary>
	/// マスターデータ更新通知関数.
	/// </summary>
	private void OnModifiedPlayerUnitBaseData(DRData.DRDataPlayerUnitBase data)
	{
		// Passes Rank unchanged to the base Create; the rank-pattern variant passes Rank - 1.
		Create(data.Rank);
	}
}
