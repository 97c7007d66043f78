/// <summary>
/// プレイヤーユニットデータ更新通知に対応したアクティブスキル名ラベル設定コンポーネント.
/// </summary>
public class DRPlayerUnitBaseSkillNameLabelSetter : DRObserverSyncComponentBase<UILabel>
{
	/// <summary>
	/// プレイヤーユニットデータ更新通知関数.
	/// </summary>
	private void OnModifiedPlayerUnitBaseData(DRData.DRDataPlayerUnitBase data)
	{
		// Shows the name of the unit's active skill in the bound label on each unit data update.
		refContent.text = data.ActiveSkill.Name;
	}
}
