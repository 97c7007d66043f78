namespace DRData
{
	/// <summary>
	/// Heat: each enemy shot that hits costs the player a share of the maximum HP.<br />
	/// </summary>
	public class DRDataEnemyPenaltySkillHeat : DRDataEnemyPenaltySkill
	{
		public DRDataEnemyPenaltySkillHeat(long id) : base(id)
		{
			InitializeFromDB();
		}

		/// <summary>
		/// Share of the maximum HP lost per shot, e.g. 0.05.
		/// </summary>
		public float ShotDamageRatio { get; private set; }

		public override void InitializeFromDB()
		{
			base.InitializeFromDB();
			ShotDamageRatio = ReadFloatColumns("shot_damage_ratio", 1)[0];
		}
	}
}
