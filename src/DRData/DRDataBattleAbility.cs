/*
 * Builds one enemy ability in two steps. The constructor reads its battle_abilities row and keeps
 * the skill, gun set and servant IDs as raw values. LinkDataReferences later turns those IDs into
 * objects through DRDataManager's skill, weapon and unit managers, so it must run after those
 * managers hold their data.
 */
using System;
using System.Collections.Generic;
using Mono.Data.Sqlite;

namespace DRData
{
	/// <summary>
	/// One ability an enemy can draw: a skill, a weapon change or servants, with its lot priority
	/// and count.<br />
	/// battle_abilitiesと対応しています。<br />
	/// </summary>
	public class DRDataBattleAbility : ADRDatabaseInitializedData
	{
		public DRDataBattleAbility(long id) : base(id)
		{
			InitializeFromDB();
		}

		public int Priority { get; private set; }

		public int Count { get; private set; }

		/// <summary>
		/// Seconds before the skill is used; null when the row gives none.
		/// </summary>
		public float? SkillTime { get; private set; }

		public DRDataActiveSkillEnemy Skill { get; private set; }

		public DRDataGunSet GunSet { get; private set; }

		public List<DRDataServant> ServantList { get; private set; }

		private long? _skillID;
		private long? _gunSetID;
		private long[] _servantIDs;

		/// <summary>
		/// DBからの構築を行います。<br />
		/// </summary>
		public override void InitializeFromDB()
		{
			DRDatabaseManager db = DRDatabaseManager.Instance;
			try
			{
				CommandStatementBuilder.Length = 0;
				CommandStatementBuilder.Append("SELECT priority , count , enemy_skill_id , skill_time , weapon_set_id , servant_ids ");
				CommandStatementBuilder.Append("FROM battle_abilities WHERE id = @p0");

				// The row's ID is bound to the @p0 parameter.
				SqliteDataReader reader = db.ExecuteQuery(CommandStatementBuilder.ToString(), ID);
				// With no row, Priority and Count stay 0, the references stay null and _servantIDs
				// stays null.
				if (reader.HasRows)
				{
					// The cursor moves through the columns in SELECT order, so a column added to
					// the query must be read at the same position.
					int cursor = 0;
					reader.Read();
					Priority = reader.IsDBNull(cursor) ? 0 : reader.GetInt32(cursor); cursor++;
					Count = reader.IsDBNull(cursor) ? 0 : reader.GetInt32(cursor); cursor++;
					_skillID = reader.IsDBNull(cursor) ? (long?)null : reader.GetInt64(cursor); cursor++;
					// skill_time is stored as an integer and turned into a float by
					// DBIntegerToFloat.
					SkillTime = reader.IsDBNull(cursor) ? (float?)null : DRUtility.Data.DBIntegerToFloat(reader.GetInt32(cursor)); cursor++;
					_gunSetID = reader.IsDBNull(cursor) ? (long?)null : reader.GetInt64(cursor); cursor++;
					// servant_ids is comma-separated text; an empty column gives an empty array,
					// so no servants.
					_servantIDs = reader.IsDBNull(cursor) ? new long[0] : DRUtility.Data.StringCSVToLongArray(reader.GetString(cursor)); cursor++;
				}
				reader.Dispose();
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// ID参照先のProperyの作成を行います。<br />
		/// </summary>
		public override void LinkDataReferences()
		{
			DRDataManager dataManager = DRDataManager.Instance;
			// A missing ID gives a null reference and no lookup.
			Skill = (_skillID == null) ? null : dataManager.SkillManager.GetEnemyActiveSkill(_skillID.Value);
			GunSet = (_gunSetID == null) ? null : dataManager.WeaponManager.GetGunSet(_gunSetID.Value);
			// A new list is made on each call, so ServantList is never null after linking.
			ServantList = new List<DRDataServant>();
			if (_servantIDs != null)
			{
				foreach (long servantID in _servantIDs)
				{
					// One entry is added per ID, in the text's order, with duplicates kept,
					// holding whatever GetServant returns.
					ServantList.Add(dataManager.UnitManager.GetServant(servantID));
				}
			}
		}
	}
}
