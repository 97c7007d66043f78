namespace DRData
{
	/// <summary>
	/// Venom: a poison area that follows the player and deals a share of the maximum HP at
	/// intervals while the player stands in it.<br />
	/// </summary>
	public class DRDataEnemyPenaltySkillVenom : DRDataEnemyPenaltySkill
	{
		public DRDataEnemyPenaltySkillVenom(long id) : base(id)
		{
			InitializeFromDB();
		}

		public float DotAreaRadius { get; private set; }

		public float DotAreaSpeed { get; private set; }

		/// <summary>
		/// Seconds between hits after the first.
		/// </summary>
		public float DotDamageInterval { get; private set; }

		public float DotDamageRatio { get; private set; }

		/// <summary>
		/// Seconds before the first hit.
		/// </summary>
		public float DotFirstDamageTiming { get; private set; }

		public override void InitializeFromDB()
		{
			base.InitializeFromDB();
			float[] values = ReadFloatColumns("dot_area_radius , dot_area_speed , dot_damage_interval , dot_damage_ratio , dot_first_damage_timing", 5);
			DotAreaRadius = values[0];
			DotAreaSpeed = values[1];
			DotDamageInterval = values[2];
			DotDamageRatio = values[3];
			DotFirstDamageTiming = values[4];
		}
	}
}
