/*
 * Loads one player unit's master-data row from the SQLite database and turns the IDs it stores
 * into linked data objects. InitializeFromDB queries units for this ID and copies scalar stats
 * into fields. It keeps referenced IDs (skills, growth tables, weapon set) as raw numbers, then
 * collects the arousal ability and voice IDs that belong to the row's set IDs. LinkDataReferences
 * runs afterwards and resolves those IDs through the DRDataManager sub-managers into skill, table
 * and voice objects, sorting voices into per-type lists. Most public getters call PostInitialize
 * first whenever _initialized is false.
 */
using System.Collections.Generic;
using System.Linq;
using Mono.Data.Sqlite;
using System;

namespace DRData
{
	/// <summary>
	/// Holds one unit's fixed stats and linked references; values are filled only by
	/// InitializeFromDB and LinkDataReferences, since every setter is private.
	/// </summary>
	public class DRDataPlayerUnitBase : DRDataUnit
	{
		public DRDataPlayerUnitBase(long id) : base(id) { }

		private int _levelMax;

		/// <summary>
		/// Like most getters in this class, it runs PostInitialize when _initialized is false and
		/// then returns the backing field.
		/// </summary>
		public int LevelMax
		{
			get { if (!_initialized) PostInitialize(); return _levelMax; }
			private set { _levelMax = value; }
		}

		private int _overRank;

		public int OverRank
		{
			get { if (!_initialized) PostInitialize(); return _overRank; }
			private set { _overRank = value; }
		}

		private int _cost;

		public int Cost
		{
			get { if (!_initialized) PostInitialize(); return _cost; }
			private set { _cost = value; }
		}

		private int _experienceMax;

		public int ExperienceMax
		{
			get { if (!_initialized) PostInitialize(); return _experienceMax; }
			private set { _experienceMax = value; }
		}

		/// <summary>
		/// Null when growth_up_exp_type is 0; the other growth tables linked in LinkDataReferences
		/// follow the same 0-means-none rule.
		/// </summary>
		private DRDataGrowthUpTable _expsTable;

		public DRDataGrowthUpTable ExpsTable
		{
			get { if (!_initialized) PostInitialize(); return _expsTable; }
			private set { _expsTable = value; }
		}

		private int _hpBase;

		public int HPBase
		{
			get { if (!_initialized) PostInitialize(); return _hpBase; }
			private set { _hpBase = value; }
		}

		private int _attackBase;

		public int AttackBase
		{
			get { if (!_initialized) PostInitialize(); return _attackBase; }
			private set { _attackBase = value; }
		}

		private int _recoveryBase;

		public int RecoveryBase
		{
			get { if (!_initialized) PostInitialize(); return _recoveryBase; }
			private set { _recoveryBase = value; }
		}

		private DRDataGrowthUpTable _hpTable;

		public DRDataGrowthUpTable HPTable
		{
			get { if (!_initialized) PostInitialize(); return _hpTable; }
			private set { _hpTable = value; }
		}

		private DRDataGrowthUpTable _attackTable;

		public DRDataGrowthUpTable AttackTable
		{
			get { if (!_initialized) PostInitialize(); return _attackTable; }
			private set { _attackTable = value; }
		}

		private DRDataGrowthUpTable _recoveryTable;

		public DRDataGrowthUpTable RecoveryTable
		{
			get { if (!_initialized) PostInitialize(); return _recoveryTable; }
			private set { _recoveryTable = value; }
		}

		private int _skillGaugeMax;

		/// <summary>
		/// Copied from ActiveSkill.GaugeRequired during linking; 0 when there is no active skill or
		/// the skill has no gauge value.
		/// </summary>
		public int SkillGaugeMax
		{
			get { if (!_initialized) PostInitialize(); return _skillGaugeMax; }
			private set { _skillGaugeMax = value; }
		}

		/// <summary>
		/// First entry of LeaderSkills, or null when that list is null or empty; reading
		/// LeaderSkills runs the lazy initialization check.
		/// </summary>
		public DRDataLeaderSkill LeaderSkill
		{
			get { return (LeaderSkills != null && LeaderSkills.Count > 0) ? LeaderSkills[0] : null; }
		}

		private List<DRDataLeaderSkill> _leaderSkills;

		public List<DRDataLeaderSkill> LeaderSkills
		{
			get { if (!_initialized) PostInitialize(); return _leaderSkills; }
			private set { _leaderSkills = value; }
		}

		private DRDataActiveSkillPlayer _activeSkill;

		public DRDataActiveSkillPlayer ActiveSkill
		{
			get { if (!_initialized) PostInitialize(); return _activeSkill; }
			private set { _activeSkill = value; }
		}

		/// <summary>
		/// Returns 0 with no active skill; otherwise it reads MaxSkillLevel.Value, so that value
		/// must be present on the skill.
		/// </summary>
		public int SkillLevelMax
		{
			get
			{
				if (!_initialized) PostInitialize();
				return ActiveSkill != null ? ActiveSkill.MaxSkillLevel.Value : 0;
			}
		}

		private int _skillGetLevel;

		public int SkillGetLevel
		{
			get{ if (!_initialized) PostInitialize(); return _skillGetLevel; }
			private set { _skillGetLevel = value; }
		}

		/// <summary>
		/// Refilled in LinkDataReferences in the over_rank ascending order of the ID query; it is
		/// cleared in place, so a list already handed out by ArousalAbilities sees the refill.
		/// </summary>
		private List<DRDataArousalAbility> _arousalAbilities = new List<DRDataArousalAbility>();

		public List<DRDataArousalAbility> ArousalAbilities
		{
			get { if (!_initialized) PostInitialize(); return _arousalAbilities; }
		}

		private int _combineExperienceBase;

		public int CombineExperienceBase
		{
			get { if (!_initialized) PostInitialize(); return _combineExperienceBase; }
			private set { _combineExperienceBase = value; }
		}

		private DRDataGrowthUpTable _combineExperienceTable;

		public DRDataGrowthUpTable CombineExperienceTable
		{
			get { if (!_initialized) PostInitialize(); return _combineExperienceTable; }
			private set { _combineExperienceTable = value; }
		}

		private int _sellPriceBase;

		public int SellPriceBase
		{
			get { if (!_initialized) PostInitialize(); return _sellPriceBase; }
			private set { _sellPriceBase = value; }
		}

		private DRDataGrowthUpTable _sellPriceTable;

		public DRDataGrowthUpTable SellPriceTable
		{
			get { if (!_initialized) PostInitialize(); return _sellPriceTable; }
			private set { _sellPriceTable = value; }
		}

		/// <summary>
		/// Read from the price_plus column and converted with DBIntegerToFloat.
		/// </summary>
		private float _sellPriceDopingFactor;

		public float SellPriceDopingFactor
		{
			get { if (!_initialized) PostInitialize(); return _sellPriceDopingFactor; }
			private set { _sellPriceDopingFactor = value; }
		}

		private DRDataEvolutionTable _evolutionTable;

		public DRDataEvolutionTable EvolutionTable
		{
			get { if (!_initialized) PostInitialize(); return _evolutionTable; }
			private set { _evolutionTable = value; }
		}

		private int _dopingMax;

		public int DopingMax
		{
			get { if (!_initialized) PostInitialize(); return _dopingMax; }
			private set { _dopingMax = value; }
		}

		private DRDataGrowthUpTable _combineGoldTable;

		public DRDataGrowthUpTable CombineGoldTable
		{
			get { if (!_initialized) PostInitialize(); return _combineGoldTable; }
			private set { _combineGoldTable = value; }
		}

		/// <summary>
		/// Looked up from the unit manager by ID on every read instead of being cached in a field.
		/// </summary>
		public DRDataEncyclopediaEntry EncyclopediaEntry
		{
			get
			{
				if (!_initialized) PostInitialize();
				return DRDataManager.Instance.UnitManager.GetEncyclopediaEntry(ID);
			}
		}

		private DRDataGrowthUpExpCorrectionUnit _growthUpExpCorrection;
		public DRDataGrowthUpExpCorrectionUnit GrowthUpExpCorrection
		{
			get
			{
				if (!_initialized)
					PostInitialize();
				return _growthUpExpCorrection;
			}
		}

		private DRDataSupportSkill _supportSkill;

		public DRDataSupportSkill SupportSkill
		{
			get { if (!_initialized) PostInitialize(); return _supportSkill; }
		}

		private DRDataUtmostSkill _utmostSkill;

		public DRDataUtmostSkill UtmostSkill
		{
			get { if (!_initialized) PostInitialize(); return _utmostSkill; }
		}

		#region internal

		/// <summary>
		/// Raw IDs and table type numbers from the units row, kept between InitializeFromDB and
		/// LinkDataReferences; the link step resolves them into objects.
		/// </summary>
		private long _templateUnitID;
		private long? _gunSetID;
		private int _experienceTableType;
		private int _healthTableType;
		private int _attackTableType;
		private int _recoveryTableType;
		private int _combineExperienceTableType;
		private int _combinePriceTableType;
		private int _priceTableType;
		private long? _activeSkillID;
		/// <summary>
		/// Built by StringCSVToLongArray from leader_skill_id; null when that column is NULL, which
		/// LinkDataReferences treats as no leader skills.
		/// </summary>
		private long[] _leaderSkillIDs;
		private long? _subLeaderSkillID;
		private int _fragmentSoulValue;
		private float _skillCompositionUpRate;
		/// <summary>
		/// Null and 0 both make CompositionRarityRate fall back to UnitBase.Rank.
		/// </summary>
		private int? _rootUnitRank;
		private long? _unitSupportSkillID;
		private bool _skillCompositionIsWildcard;
		private float _skillCompositionSubCorrectionToBase;
		private float _skillCompositionMulCorrectionToAdd;
		private long? _equipmentLimitID;
		private EPartyUnitType _partyUnitType;
		private long? _utmostSkillID;

		/// <summary>
		/// Filled by the set queries in InitializeFromDB and cleared at its start.
		/// </summary>
		private List<long> _arousalAbilityIDs = new List<long>();
		private List<long> _voiceIDs = new List<long>();

		public int FragmentSoulValue { get { if (!_initialized) PostInitialize(); return _fragmentSoulValue; } }
		public float SkillCompositionUpRate { get { if (!_initialized) PostInitialize(); return _skillCompositionUpRate; } }
		/// <summary>
		/// Picks the rank that indexes CompositionSkillRankCoefficient: with _rootUnitRank null or
		/// 0 it uses UnitBase.Rank, so a base rank of 3 reads entry 3, while a stored root rank of
		/// 5 reads entry 5 whatever the base rank is. It skips the _initialized check, so UnitBase
		/// and _rootUnitRank must already be loaded and linked.
		/// </summary>
		public float CompositionRarityRate {
			get
			{
				int rootUnitRank = _rootUnitRank.GetValueOrDefault() == 0 ? UnitBase.Rank : _rootUnitRank.Value;
				return DRDataManager.Instance.ParameterManager.UnitParameters.CompositionSkillRankCoefficient[rootUnitRank];
			}
		}

		public bool SkillCompositionIsWildcard { get { if (!_initialized) PostInitialize(); return _skillCompositionIsWildcard; } }
		public float SkillCompositionSubCorrectionToBase { get { if (!_initialized) PostInitialize(); return _skillCompositionSubCorrectionToBase; } }
		public float SkillCompositionMulCorrectionToAdd { get { if (!_initialized) PostInitialize(); return _skillCompositionMulCorrectionToAdd; } }
		public long? EquipmentLimitID { get { if (!_initialized) PostInitialize(); return _equipmentLimitID; } }
		public EPartyUnitType PartyUnitType { get { if (!_initialized) PostInitialize(); return _partyUnitType; } }

		public override void InitializeFromDB()
		{
			// Clearing first keeps a repeated load from appending the same IDs a second time.
			_arousalAbilityIDs.Clear();
			_voiceIDs.Clear();

			base.InitializeFromDB();

			DRDatabaseManager m = DRDatabaseManager.Instance;
			// Any exception from the queries is caught and dropped, so the method returns normally
			// and fields keep whatever was assigned before the failure.
			try
			{
				// These stay null unless the units row supplies them, and null skips the matching
				// follow-up query.
				long? arousalAbilitySetID = null;
				long? voiceSetID = null;

				// Setting Length to 0 empties the shared builder so text from an earlier query is
				// not left in front.
				CommandStatementBuilder.Length = 0;
				// The column order must match the index sequence in the read block: each read
				// advances index by one, so base_unit_id is 0, cost is 6, fragment_soul_value is
				// 20 and voice_set_id is 31. Adding or moving a column means changing both places
				// together.
				CommandStatementBuilder.Append("SELECT base_unit_id , over_rank , max_level , hp , attack , recovery_capacity , ");
				CommandStatementBuilder.Append("cost , weapon_set_id , growth_up_exp_type , ");
				CommandStatementBuilder.Append("growth_up_hp_type , growth_up_attack_type , growth_up_recovery_capacity_type , ");
				CommandStatementBuilder.Append("price , price_plus , growth_up_price_type , leader_skill_id , skill_id , ");
				CommandStatementBuilder.Append("composition_exp , growth_up_composition_gold_type , growth_up_composition_exp_type , ");
				CommandStatementBuilder.Append("fragment_soul_value , skill_composition_up_rate , root_unit_rank , unit_support_skill_id , ");
				CommandStatementBuilder.Append("skill_composition_wildcard , skill_composition_correction_to_base , skill_composition_correction_to_add , ");
				CommandStatementBuilder.Append("equipment_limit_id , party_unit_type , utmost_skill_id , arousal_ability_set_id , voice_set_id ");
				CommandStatementBuilder.Append("FROM units WHERE id = ");

				CommandStatementBuilder.Append(ID);

				SqliteDataReader reader = m.ExecuteQuery(CommandStatementBuilder.ToString());
				// Only the first matching row is read; with no row every field keeps its previous
				// value and both set IDs stay null.
				if (reader.HasRows)
				{
					int index = 0;
					reader.Read();
					_templateUnitID = reader.GetInt64(index); index++;
					OverRank = reader.GetInt32(index); index++;
					LevelMax = reader.GetInt32(index); index++;
					HPBase = reader.GetInt32(index); index++;
					AttackBase = reader.GetInt32(index); index++;
					RecoveryBase = reader.GetInt32(index); index++;
					Cost = reader.GetInt32(index); index++;
					_gunSetID = reader.IsDBNull(index) ? (long?)null : reader.GetInt64(index); index++;
					_experienceTableType = reader.GetInt32(index); index++;
					_healthTableType = reader.GetInt32(index); index++;
					_attackTableType = reader.GetInt32(index); index++;
					_recoveryTableType = reader.GetInt32(index); index++;
					SellPriceBase = reader.GetInt32(index); index++;
					SellPriceDopingFactor = DRUtility.Data.DBIntegerToFloat(reader.GetInt32(index)); index++;
					_priceTableType = reader.GetInt32(index); index++;
					_leaderSkillIDs = reader.IsDBNull(index) ? null : DRUtility.Data.StringCSVToLongArray(reader.GetString(index)); index++;
					_activeSkillID = reader.IsDBNull(index) ? (long?)null : reader.GetInt64(index); index++;
					CombineExperienceBase = reader.GetInt32(index); index++;
					// growth_up_composition_gold_type feeds the gold table type and
					// growth_up_composition_exp_type the experience table type, matching the
					// SELECT order.
					_combinePriceTableType = reader.GetInt32(index); index++;
					_combineExperienceTableType = reader.GetInt32(index); index++;

					// From here the columns may be NULL; each NULL maps to a default (0, false,
					// null or the enum's zero value) before any typed getter is called.
					if (reader.IsDBNull(index))
					{
						_fragmentSoulValue = 0;
					}
					else
					{
						_fragmentSoulValue = reader.GetInt32(index);
					}
					index++;

					if (reader.IsDBNull(index))
					{
						_skillCompositionUpRate = 0f;
					}
					else
					{
						_skillCompositionUpRate = DRUtility.Data.DBIntegerToFloat(reader.GetInt32(index)); 
					}
					index++;

					if (reader.IsDBNull(index))
					{
						_rootUnitRank = null;
					}
					else
					{
						_rootUnitRank = reader.GetInt32(index);
					}
					index++;

					if (reader.IsDBNull(index))
					{
						_unitSupportSkillID = null;

					}
					else
					{
						_unitSupportSkillID = reader.GetInt64(index);

					}
					index++;

					if (reader.IsDBNull(index))
					{
						_skillCompositionIsWildcard = false;
					}
					else
					{
						_skillCompositionIsWildcard = DRUtility.Data.DBIntegerToBool(reader.GetInt32(index));
					}
					index++;

					if (reader.IsDBNull(index))
					{
						_skillCompositionSubCorrectionToBase = 0.0f;
					}
					else
					{
						_skillCompositionSubCorrectionToBase = DRUtility.Data.DBIntegerToFloat(reader.GetInt32(index));
					}
					index++;

					// Unlike the other float columns, a NULL here becomes 1.0 instead of 0.
					if (reader.IsDBNull(index))
					{
						_skillCompositionMulCorrectionToAdd = 1.0f;
					}
					else
					{
						_skillCompositionMulCorrectionToAdd = DRUtility.Data.DBIntegerToFloat(reader.GetInt32(index));
					}
					index++;

					if (reader.IsDBNull(index))
					{
						_equipmentLimitID = null;
					}
					else
					{
						_equipmentLimitID = reader.GetInt64(index);
					}
					index++;

					_partyUnitType = reader.IsDBNull(index) ? default(EPartyUnitType) : (EPartyUnitType)reader.GetInt32(index); index++;

					if (reader.IsDBNull(index))
					{
						_utmostSkillID = null;
					}
					else
					{
						_utmostSkillID = reader.GetInt64(index);
					}
					
					index++; //utmost

					arousalAbilitySetID = reader.IsDBNull(index) ? (long?)null : reader.GetInt64(index); index++;
					voiceSetID = reader.IsDBNull(index) ? (long?)null : reader.GetInt64(index); index++;
				}

				// The first reader is disposed before the variable is reused for the set queries.
				reader.Dispose();

				// Arousal IDs come back sorted by over_rank ascending, and that order carries into
				// ArousalAbilities.
				if (arousalAbilitySetID.HasValue)
				{
					CommandStatementBuilder.Length = 0;
					CommandStatementBuilder.Append("SELECT id FROM unit_arousal_abilities ");
					CommandStatementBuilder.Append(" WHERE set_id = ").Append(arousalAbilitySetID.Value);
					CommandStatementBuilder.Append(" ORDER BY over_rank ASC ");

					reader = m.ExecuteQuery(CommandStatementBuilder.ToString());
					if (reader.HasRows)
					{
						while (reader.Read())
						{
							_arousalAbilityIDs.Add(reader.GetInt64(0));
						}
					}
				}

				reader.Dispose();

				// Voice IDs are fetched without ordering; LinkDataReferences splits them by type.
				if (voiceSetID.HasValue)
				{
					CommandStatementBuilder.Length = 0;
					CommandStatementBuilder.Append("SELECT id FROM unit_voices ");
					CommandStatementBuilder.Append(" WHERE set_id = ").Append(voiceSetID.Value);

					reader = m.ExecuteQuery(CommandStatementBuilder.ToString());
					if (reader.HasRows)
					{
						while (reader.Read())
						{
							_voiceIDs.Add(reader.GetInt64(0));
						}
					}
				}
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Must run after InitializeFromDB; it returns after the base link without resolving
		/// anything when _initialized is false.
		/// </summary>
		public override void LinkDataReferences()
		{
			base.LinkDataReferences();

			if (!_initialized)
				return;

			_arousalAbilities.Clear();

			// New list instances instead of Clear, so lists already returned by GetVoiceList keep
			// their old contents after a relink.
			_encyclopediaVoices = new List<DRDataVoice>();
			_skillCutinVoices = new List<DRDataVoice>();
			_superSkillCutinVoices = new List<DRDataVoice>();
			_skillAttackVoices = new List<DRDataVoice>();
			_moveWaveVoices = new List<DRDataVoice>();

			DRDataManager m = DRDataManager.Instance;
			DRDataTableManager tm = m.TableManager;
			DRDataUnitManager um = m.UnitManager;

			UnitBase = m.UnitManager.UnitBaseDict.DRGetValue(_templateUnitID, true);
			GunSet = _gunSetID == null ? null : m.WeaponManager.GetGunSet(_gunSetID.Value);
			ActiveSkill = _activeSkillID == null ? null : m.SkillManager.GetPlayerActiveSkill(_activeSkillID.Value);
			SkillGaugeMax = ActiveSkill == null || !ActiveSkill.GaugeRequired.HasValue ? 0 : ActiveSkill.GaugeRequired.Value;

			// A table type of 0 means the unit has no such table, so the property is set to null
			// without a lookup.
			ExpsTable = _experienceTableType == 0 ? null : tm.GetExpTable(_experienceTableType);
			HPTable = _healthTableType == 0 ? null : tm.GetHPTable(_healthTableType);
			AttackTable = _attackTableType == 0 ? null : tm.GetAttackTable(_attackTableType);
			RecoveryTable = _recoveryTableType == 0 ? null : tm.GetRecoveryTable(_recoveryTableType);
			CombineExperienceTable = _combineExperienceTableType == 0 ? null : tm.GetCombineExpTable(_combineExperienceTableType);
			CombineGoldTable = _combinePriceTableType == 0 ? null : tm.GetCombineGoldTable(_combinePriceTableType);
			SellPriceTable = _priceTableType == 0 ? null : tm.GetPriceTable(_priceTableType);
			EvolutionTable = tm.GetEvolutionTable(ID, false);
			_growthUpExpCorrection = m.UnitManager.GetGrowthUpExpCorrectionUnitDict(ID);

			// Leader skills keep the stored ID order; IDs the skill manager returns null for are
			// left out, so LeaderSkill is the first one that resolved.
			LeaderSkills = new List<DRDataLeaderSkill>();
			if (_leaderSkillIDs != null)
			{
				foreach (long leaderSkillID in _leaderSkillIDs)
				{
					DRDataLeaderSkill s = m.SkillManager.GetLeaderSkill(leaderSkillID);
					if (s != null)
						LeaderSkills.Add(s);
				}
			}

			if (_unitSupportSkillID.HasValue)
			{
				_supportSkill = m.SkillManager.GetSupportSkill(_unitSupportSkillID.Value);
			}
			else
			{
				_supportSkill = null;
			}

			// No else branch: with a NULL utmost_skill_id any utmost skill linked earlier stays in
			// place.
			if (_utmostSkillID.HasValue)
			{
				_utmostSkill = m.SkillManager.GetUtmostSkill(_utmostSkillID.Value);
			}

			foreach (long id in _arousalAbilityIDs)
			{
				_arousalAbilities.Add(tm.GetArousalAbility(id, true));
			}

			DRDataVoice voice;
			// Each voice goes to the list for its Type; voices of any other type are not kept in
			// any list.
			foreach (long id in _voiceIDs)
			{
				voice = um.GetUnitVoice(id);

				switch (voice.Type)
				{
					case EVoiceType.Encyclopedia: { _encyclopediaVoices.Add(voice); break; }
					case EVoiceType.SkillCutin: { _skillCutinVoices.Add(voice); break; }
					case EVoiceType.SuperSkillCutin: { _superSkillCutinVoices.Add(voice); break; }
					case EVoiceType.SkillAttack: { _skillAttackVoices.Add(voice); break; }
					case EVoiceType.MoveWave: { _moveWaveVoices.Add(voice); break; }
				}
			}
		}
		#endregion

		#region inner

		private List<DRDataVoice> _encyclopediaVoices = new List<DRDataVoice>();
		private List<DRDataVoice> _skillCutinVoices = new List<DRDataVoice>();
		private List<DRDataVoice> _superSkillCutinVoices = new List<DRDataVoice>();
		private List<DRDataVoice> _skillAttackVoices = new List<DRDataVoice>();
		private List<DRDataVoice> _moveWaveVoices = new List<DRDataVoice>();

		/// <summary>
		/// Returns the class's own list for the five known types, so a caller's changes show up in
		/// later calls until the next relink; any other type gets a new empty list.
		/// </summary>
		public List<DRDataVoice> GetVoiceList(EVoiceType voiceType)
		{
			List<DRDataVoice> voiceList = new List<DRDataVoice>();

			switch (voiceType)
			{
				case EVoiceType.Encyclopedia: { voiceList = _encyclopediaVoices; break; }
				case EVoiceType.SkillCutin: { voiceList = _skillCutinVoices; break; }
				case EVoiceType.SuperSkillCutin: { voiceList = _superSkillCutinVoices; break; }
				case EVoiceType.SkillAttack: { voiceList = _skillAttackVoices; break; }
				case EVoiceType.MoveWave: { voiceList = _moveWaveVoices; break; }
			}

			return voiceList;
		}

		#endregion
	}
}
