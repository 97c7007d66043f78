/*
 * Reads a Curse penalty: the columns shared by all penalties, then its own weapon_set_id.
 * LinkDataReferences turns that ID into a gun set, so it must run after the weapon manager is
 * loaded.
 */
using System;
using Mono.Data.Sqlite;

namespace DRData
{
	/// <summary>
	/// Curse: the enemy fires the guns of a weapon set back at the player.<br />
	/// </summary>
	public class DRDataEnemyPenaltySkillCurse : DRDataEnemyPenaltySkill
	{
		public DRDataEnemyPenaltySkillCurse(long id) : base(id)
		{
			InitializeFromDB();
		}

		public DRDataGunSet GunSet { get; private set; }

		private long? _gunSetID;

		public override void InitializeFromDB()
		{
			// The shared columns are read first; a second query then reads the weapon set column.
			base.InitializeFromDB();
			try
			{
				CommandStatementBuilder.Length = 0;
				CommandStatementBuilder.Append("SELECT weapon_set_id FROM enemy_penalty_skills WHERE id = @p0");

				SqliteDataReader reader = DRDatabaseManager.Instance.ExecuteQuery(CommandStatementBuilder.ToString(), ID);
				if (reader.HasRows)
				{
					reader.Read();
					// An empty column leaves the ID null, and linking then gives no gun set.
					_gunSetID = reader.IsDBNull(0) ? (long?)null : reader.GetInt64(0);
				}
				reader.Dispose();
			}
			catch (Exception)
			{
			}
		}

		public override void LinkDataReferences()
		{
			GunSet = (_gunSetID == null) ? null : DRDataManager.Instance.WeaponManager.GetGunSet(_gunSetID.Value);
		}
	}
}
