/// <summary>
/// Pairs a player unit with an IsDoping flag for battle drops.
/// </summary>
public class DRBattleDropUnitData
{
	public DRData.DRDataPlayerUnitBase UnitData;
	public bool IsDoping;
}
