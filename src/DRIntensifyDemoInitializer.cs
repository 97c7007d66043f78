/*
 * Prepares a reinforce-synthesis demo by running the base initialization, then passing the base
 * unit and material list from DRTemporaryGameData's reinforced synthetic data to the inherited
 * setters.
 */
using DRData;

/// <summary>
/// 強化（合成）のデモプレイ時に何が錬成されるのかを前もって決定しておくスクリプト
/// </summary>
public class DRIntensifyDemoInitializer : DRSyntheticDemoInitializer
{
	protected override void Init()
	{
		base.Init();
		SetBaseUnitData( DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitData );
		SetMaterialUnitData( DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticMaterialUnitDataList );
	}
}
