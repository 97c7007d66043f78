/// <summary>
/// プレイヤーユニットマスターデータ更新通知に対応したプレハブ生成ランクパターン.
/// </summary>
public class DRPlayerUnitBaseCreatePrefabFromRarityRankPattern : DRCreatePrefabRankPatternBase
{
	/// <summary>
	/// マスターデータ更新通知関数.
	/// </summary>
	private void OnModifiedPlayerUnitBaseData(DRData.DRDataPlayerUnitBase data)
	{
		Create(data.Rank - 1);
	}
}
