/// <summary>
/// プレイヤーユニットデータ更新通知に対応したリーダースキル名ラベル設定コンポーネント.
/// </summary>
public class DRPlayerUnitBaseLeaderSkillNameLabelSetter : DRObserverSyncComponentBase<UILabel>
{
	/// <summary>
	/// プレイヤーユニットデータ更新通知関数.
	/// </summary>
	private void OnModifiedPlayerUnitBaseData(DRData.DRDataPlayerUnitBase data)
	{
		// Shows the name of the unit's leader skill in the bound label on each unit data update.
		refContent.text = data.LeaderSkill.Name;
	}
}
