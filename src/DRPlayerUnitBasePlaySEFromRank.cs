/// <summary>
/// プレイヤーユニットマスターデータ更新通知に対応したランクからSE再生.
/// </summary>
public class DRPlayerUnitBasePlaySEFromRank : DRObserverSyncComponentBase<DRPlaySEFromId>
{
	/// <summary>
	/// SE再生.
	/// </summary>
	private void OnModifiedPlayerUnitBaseData(DRData.DRDataPlayerUnitBase data)
	{
		refContent.Play(data.Rank - 1);
	}
}
