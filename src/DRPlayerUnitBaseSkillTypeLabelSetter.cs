/// <summary>
/// プレイヤーユニットデータ更新通知に対応したアクティブスキルタイプラベル設定コンポーネント.
/// </summary>
public class DRPlayerUnitBaseSkillTypeLabelSetter : DRObserverSyncComponentBase<UILabel>
{
	/// <summary>
	/// プレイヤーユニットデータ更新通知関数.
	/// </summary>
	private void OnModifiedPlayerUnitBaseData(DRData.DRDataPlayerUnitBase data)
	{
		// Fills the label with the localized Gacha_Skill_Type format, inserting the active skill's
		// type name from DRCommonUIUtility.
		refContent.text = Localization.Format("Gacha_Skill_Type", DRCommonUIUtility.GetUnitActiveSkillTypeName(data.ActiveSkill));
	}
}
