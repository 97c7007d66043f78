/*
 * Reads an enemy's HP divisions for one group_id and links each division to its abilities, its
 * penalty skill, its react skills and its shoot-back gun set. The constructor reads the rows and
 * keeps their foreign IDs. LinkDataReferences resolves them through DRDataManager's unit and skill
 * managers and sets the two Has flags. ShootBackGunSetList is rebuilt in the same loop, so its
 * indices match HPAbilityDivisionList.
 */
using System;
using System.Collections.Generic;
using Mono.Data.Sqlite;

namespace DRData
{
	/// <summary>
	/// An enemy's abilities by HP division: the enemy_battle_abilities rows of one group_id,
	/// ordered by numbering. Rows with the same numbering are alternatives for one division, drawn
	/// by their transformation weight.<br />
	/// </summary>
	public class DRDataBattleAbilityTable : ADRDatabaseInitializedData
	{
		/// <summary>
		/// One enemy_battle_abilities row.
		/// </summary>
		public class HPAbilityDivision
		{
			public long ID { get; set; }

			public int Numbering { get; set; }

			/// <summary>
			/// Share of the HP bar that the division covers, e.g. 0.3 for 30%.
			/// </summary>
			public float HPRatio { get; set; }

			/// <summary>
			/// Null when the row gives no weight.
			/// </summary>
			public int? TransformationWeight { get; set; }

			/// <summary>
			/// Cast straight from the stored integer.
			/// </summary>
			public EElement? TransformationElement { get; set; }

			public List<DRDataBattleAbility> AbilityList { get; set; } = new List<DRDataBattleAbility>();

			public DRDataEnemyPenaltySkill EnemyPenaltySkill { get; set; }

			public List<DRDataEnemyReactSkill> EnemyReactSkillList { get; set; } = new List<DRDataEnemyReactSkill>();

			/// <summary>
			/// The three IDs are kept for LinkDataReferences to resolve; each is null when its
			/// column is empty.
			/// </summary>
			public long? BattleAbilitySetID { get; set; }

			public long? EnemyPenaltySkillID { get; set; }

			public long? EnemyReactSkillGroupID { get; set; }
		}

		/// <param name="id">group_id of enemy_battle_abilities.</param>
		public DRDataBattleAbilityTable(long id) : base(id)
		{
			// ID is the group_id, not a row ID, so the query can return many rows.
			InitializeFromDB();
		}

		public List<HPAbilityDivision> HPAbilityDivisionList { get; private set; } = new List<HPAbilityDivision>();

		/// <summary>
		/// The shoot-back gun set of each division, by the index of HPAbilityDivisionList; null
		/// where a division has none.
		/// </summary>
		public List<DRDataGunSet> ShootBackGunSetList { get; private set; } = new List<DRDataGunSet>();

		public bool HasReactSkill { get; private set; }

		public bool HasPenaltySkill { get; private set; }

		public override void InitializeFromDB()
		{
			DRDatabaseManager db = DRDatabaseManager.Instance;
			// Cleared first so a second read replaces the divisions instead of adding to them.
			HPAbilityDivisionList.Clear();
			try
			{
				CommandStatementBuilder.Length = 0;
				CommandStatementBuilder.Append("SELECT id , numbering , hp_ratio , transformation_weight , transformation_element , ");
				CommandStatementBuilder.Append("battle_ability_set_id , enemy_penalty_skill_id , enemy_react_skill_group_id ");
				CommandStatementBuilder.Append("FROM enemy_battle_abilities WHERE group_id = @p0");
				// Rows with the same numbering come out next to each other, ordered by id among
				// themselves.
				CommandStatementBuilder.Append(" ORDER BY numbering , id");

				SqliteDataReader reader = db.ExecuteQuery(CommandStatementBuilder.ToString(), ID);
				while (reader.Read())
				{
					int cursor = 0;
					HPAbilityDivision division = new HPAbilityDivision();
					division.ID = reader.GetInt64(cursor); cursor++;
					division.Numbering = reader.IsDBNull(cursor) ? 0 : reader.GetInt32(cursor); cursor++;
					// hp_ratio is stored as an integer and converted by DBIntegerToFloat; an empty
					// column gives 0.
					division.HPRatio = reader.IsDBNull(cursor) ? 0f : DRUtility.Data.DBIntegerToFloat(reader.GetInt32(cursor)); cursor++;
					division.TransformationWeight = reader.IsDBNull(cursor) ? (int?)null : reader.GetInt32(cursor); cursor++;
					division.TransformationElement = reader.IsDBNull(cursor) ? (EElement?)null : (EElement)reader.GetInt32(cursor); cursor++;
					division.BattleAbilitySetID = reader.IsDBNull(cursor) ? (long?)null : reader.GetInt64(cursor); cursor++;
					division.EnemyPenaltySkillID = reader.IsDBNull(cursor) ? (long?)null : reader.GetInt64(cursor); cursor++;
					division.EnemyReactSkillGroupID = reader.IsDBNull(cursor) ? (long?)null : reader.GetInt64(cursor); cursor++;
					HPAbilityDivisionList.Add(division);
				}
				reader.Dispose();
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// The ability lists are those of the sets, which fill them when they are linked.
		/// </summary>
		public override void LinkDataReferences()
		{
			DRDataManager dataManager = DRDataManager.Instance;
			// The list and both flags are reset so each call works them out again.
			ShootBackGunSetList.Clear();
			HasReactSkill = false;
			HasPenaltySkill = false;
			foreach (HPAbilityDivision division in HPAbilityDivisionList)
			{
				DRDataBattleAbilitySet abilitySet = (division.BattleAbilitySetID == null) ? null : dataManager.UnitManager.GetBattleAbilitySet(division.BattleAbilitySetID.Value);
				// The set's list object is used itself, not a copy, so abilities that the set
				// links later still show up in the division.
				division.AbilityList = (abilitySet == null) ? new List<DRDataBattleAbility>() : abilitySet.AbilityList;

				division.EnemyPenaltySkill = (division.EnemyPenaltySkillID == null) ? null : dataManager.SkillManager.GetEnemyPenaltySkill(division.EnemyPenaltySkillID.Value);
				// True as soon as any division has a penalty skill.
				HasPenaltySkill |= division.EnemyPenaltySkill != null;

				division.EnemyReactSkillList = new List<DRDataEnemyReactSkill>();
				if (division.EnemyReactSkillGroupID != null)
				{
					// The react skill group gives a list of IDs, and each ID is looked up as a
					// react skill.
					foreach (long reactSkillID in dataManager.SkillManager.GetEnemyCounterAttackIDList(division.EnemyReactSkillGroupID.Value))
					{
						division.EnemyReactSkillList.Add(dataManager.SkillManager.GetEnemyReactSkill(reactSkillID));
					}
				}
				// True when any division ends up with at least one react skill.
				HasReactSkill |= division.EnemyReactSkillList.Count > 0;

				// Looked up by the division's own row ID, not by the group ID.
				DRDataEnemyShootBack shootBack = dataManager.UnitManager.GetEnemyShootBack(division.ID);
				// An entry is added even when there is no shoot-back, so index i always belongs to
				// division i.
				ShootBackGunSetList.Add((shootBack == null) ? null : shootBack.ShootBackGunSet);
			}
		}
	}
}
