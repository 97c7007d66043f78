using System;
using System.Collections.Generic;
using Mono.Data.Sqlite;

namespace DRData
{
	/// <summary>
	/// The abilities an enemy draws from while it is in one HP division: the battle_abilities rows
	/// whose battle_ability_set_id is this set.<br />
	/// battle_ability_setsと対応しています。<br />
	/// </summary>
	public class DRDataBattleAbilitySet : ADRDatabaseInitializedData
	{
		public DRDataBattleAbilitySet(long id) : base(id)
		{
			InitializeFromDB();
		}

		/// <summary>
		/// Filled by LinkDataReferences; the list object stays the same, so holders of it see the
		/// abilities once they are linked.
		/// </summary>
		public List<DRDataBattleAbility> AbilityList { get; private set; } = new List<DRDataBattleAbility>();

		private List<long> _abilityIDList = new List<long>();

		public override void InitializeFromDB()
		{
			DRDatabaseManager db = DRDatabaseManager.Instance;
			_abilityIDList.Clear();
			try
			{
				CommandStatementBuilder.Length = 0;
				CommandStatementBuilder.Append("SELECT id FROM battle_abilities WHERE battle_ability_set_id = @p0");
				CommandStatementBuilder.Append(" ORDER BY id");

				SqliteDataReader reader = db.ExecuteQuery(CommandStatementBuilder.ToString(), ID);
				while (reader.Read())
				{
					_abilityIDList.Add(reader.GetInt64(0));
				}
				reader.Dispose();
			}
			catch (Exception)
			{
			}
		}

		public override void LinkDataReferences()
		{
			DRDataUnitManager unitManager = DRDataManager.Instance.UnitManager;
			AbilityList.Clear();
			foreach (long abilityID in _abilityIDList)
			{
				DRDataBattleAbility ability = unitManager.GetBattleAbility(abilityID);
				if (ability != null)
				{
					AbilityList.Add(ability);
				}
			}
		}
	}
}
