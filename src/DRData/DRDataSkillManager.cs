/*
 * Holds all skill data as one dictionary per kind, keyed by database ID. InitializeFromDB fills
 * the dictionaries, either with bulk queries on unit_skills, enemy_skills and enemy_penalty_skills
 * that create a subclass chosen by each row's kind column, or through the record types' own
 * LoadFromDB. LinkDataReferences then asks every stored record to resolve its IDs into objects, so
 * it must follow InitializeFromDB. The getters look records up by ID. On a miss, leader,
 * leader-condition, support and utmost skills are fetched from the database and cached, which
 * covers the case where PreloadData is off.
 */
using System;
using System.Collections.Generic;
using Mono.Data.Sqlite;

namespace DRData {
	public class DRDataSkillManager : IDRDatabaseInitialized, IDRDatabaseInitializedManager {
		private DRDataDictionary<long, DRDataLeaderSkill> _leaderSkillDict;
		private DRDataDictionary<long, DRDataLeaderSkillCondition> _leaderSkillConditionDict;
		private DRDataDictionary<long, DRDataActiveSkillPlayer> _activeSkillPlayerDict;
		private DRDataDictionary<long, DRDataActiveSkillEnemy> _activeSkillEnemyDict;
		private DRDataDictionary<long, DRDataActiveSkillActionPlayer> _activeSkillActionPlayerDict;
		private DRDataDictionary<long, DRDataActiveSkillActionEnemy> _activeSkillActionEnemyDict;
		private DRDataDictionary<long, DRDataEnemyPenaltySkill> _enemyPenaltySkillDict;
		private DRDataDictionary<long, DRDataEffectivePattern> _effectivePatternDict;
		private DRDataDictionary<long, DRDataSupportSkill> _supportSkillDict;
		private DRDataDictionary<long, DRDataEnemyReactSkill> _enemyReactSkillDict;
		private DRDataDictionary<long, DRDataUtmostSkill> _utmostSkillDict;
		
		/// <summary>
		/// All eleven dictionaries are created here, so lookups made before InitializeFromDB run
		/// against empty dictionaries rather than null fields.
		/// </summary>
		public  DRDataSkillManager()
		{
			_leaderSkillDict = new DRDataDictionary<long, DRDataLeaderSkill>();
			_leaderSkillConditionDict = new DRDataDictionary<long, DRDataLeaderSkillCondition>();
			_supportSkillDict = new DRDataDictionary<long, DRDataSupportSkill>();
			
			_activeSkillPlayerDict = new DRDataDictionary<long, DRDataActiveSkillPlayer>();
			_activeSkillEnemyDict = new DRDataDictionary<long, DRDataActiveSkillEnemy>();
			_activeSkillActionPlayerDict = new DRDataDictionary<long, DRDataActiveSkillActionPlayer>();
			_activeSkillActionEnemyDict = new DRDataDictionary<long, DRDataActiveSkillActionEnemy>();
			_enemyPenaltySkillDict = new DRDataDictionary<long, DRDataEnemyPenaltySkill>();
			_effectivePatternDict = new DRDataDictionary<long, DRDataEffectivePattern>();
			_enemyReactSkillDict = new DRDataDictionary<long, DRDataEnemyReactSkill>();
			_utmostSkillDict = new DRDataDictionary<long, DRDataUtmostSkill>();
		}
		
		#region IDRDatabaseInitialized implementation
		/// <summary>
		/// Action dictionaries are filled before the skill dictionaries. Skill records only look
		/// actions up in LinkDataReferences, which starts after every load here has finished.
		/// </summary>
		public void InitializeFromDB ()
		{
			LoadDBLeaderSkills();
			LoadDBLeaderSkillConditions();
			LoadDBPlayerActiveSkillActions();
			LoadDBEnemyActiveSkillActions();
			LoadDBPlayerActiveSkills();
			LoadDBEnemyActiveSkills();
			LoadDBEnemyPenaltySkills();
			LoadDBDamagePatterns();
			LoadDBSupportSkills();
			LoadDBEnemyReactSkillDict();
			LoadDBUtmostSkillDict();
		}
		
		public void InitializeFromNonThreadSafe ()
		{}
		
		/// <summary>
		/// Player skills link before player actions. Linking a skill only fetches action objects by
		/// ID from a dictionary that InitializeFromDB already filled, and those same objects are
		/// linked in place a few loops later.
		/// </summary>
		public void LinkDataReferences ()
		{
			foreach (var leaderSkill in _leaderSkillDict.Values) {
				leaderSkill.LinkDataReferences();
			}
			foreach (var leaderSkillCond in _leaderSkillConditionDict.Values) {
				leaderSkillCond.LinkDataReferences();
			}
			foreach (var playerActiveSkill in _activeSkillPlayerDict.Values) {
				playerActiveSkill.LinkDataReferences();
			}
			foreach (var enemyActiveSkill in _activeSkillEnemyDict.Values) {
				enemyActiveSkill.LinkDataReferences();
			}
			foreach (var playerActiveSkillAction in _activeSkillActionPlayerDict.Values) {
				playerActiveSkillAction.LinkDataReferences();
			}
			foreach (var enemyActiveSkillAction in _activeSkillActionEnemyDict.Values) {
				enemyActiveSkillAction.LinkDataReferences();
			}
			foreach (var enemyPenaltySkill in _enemyPenaltySkillDict.Values) {
				enemyPenaltySkill.LinkDataReferences();
			}
			foreach (var dmgPattern in _effectivePatternDict.Values) {
				dmgPattern.LinkDataReferences();
			}
			foreach (var supportSkill in _supportSkillDict.Values) {
				supportSkill.LinkDataReferences();
			}
			foreach (var enemyReactSkill in _enemyReactSkillDict.Values) {
				enemyReactSkill.LinkDataReferences();
			}
			foreach (var utmostSkill in _utmostSkillDict.Values) {
				utmostSkill.LinkDataReferences();
			}
		}
		#endregion
		#region IDRDatabaseInitializedManager implementation
		public void PostInitialization ()
		{}
		#endregion

		#region Load DB methods
		private void LoadDBLeaderSkills()
		{
			_leaderSkillDict.Clear();
			
			// With PreloadData off the dictionary stays empty, and GetLeaderSkill fills it one ID
			// at a time.
			if(DRDataManager.PreloadData) {
				DRDataLeaderSkill.LoadFromDB(ref _leaderSkillDict);
			}
		}
		
		private void LoadDBLeaderSkillConditions()
		{
			_leaderSkillConditionDict.Clear();
			if(DRDataManager.PreloadData) {
				DRDataLeaderSkillCondition.LoadFromDB(ref _leaderSkillConditionDict);
			}
		}
		
		private void LoadDBPlayerActiveSkillActions()
		{
			_activeSkillActionPlayerDict.Clear();
			
			var db = DRDatabaseManager.Instance;
			// IDs and kinds go into parallel lists, and the reader is disposed before any action
			// object is created, so the construction loop below runs with no reader open.
			var skillIDList = new List<long>();
			var skillTypeList = new List<EPlayerSkillType>();
			try {
				// If the query throws part-way, the exception is swallowed and the rows read
				// before the failure still become actions below.
				var reader = db.ExecuteQuery("SELECT id , kind FROM unit_skills");
				if(reader.HasRows) {
					while (reader.Read()) {
						skillIDList.Add(reader.GetInt64(0));
						skillTypeList.Add((EPlayerSkillType)reader.GetInt32(1));
					}
				} else {
				} 
				reader.Dispose();
			} catch(Exception) {
			}
		
			for (int i = 0; i < skillIDList.Count; i++) {
				var skillID = skillIDList[i];
				var skillType = skillTypeList[i];
				// Each unit_skills row gets the action subclass that matches its kind. A kind not
				// listed here gets no dictionary entry, so GetPlayerActiveSkillAction has nothing
				// to return for that ID.
				switch(skillType) {
				case EPlayerSkillType.Damage:
					_activeSkillActionPlayerDict.Add(skillID, new DRDataActiveSkillActionPlayerDamage(skillID));
					break;
				case EPlayerSkillType.Delay:
					_activeSkillActionPlayerDict.Add(skillID, new DRDataActiveSkillActionPlayerDelay(skillID));
					break;
				case EPlayerSkillType.Recover:
					_activeSkillActionPlayerDict.Add(skillID, new DRDataActiveSkillActionPlayerHeal(skillID));
					break;
				case EPlayerSkillType.Shield:
					_activeSkillActionPlayerDict.Add(skillID, new DRDataActiveSkillActionPlayerShield(skillID));
					break;
				case EPlayerSkillType.ShotChange:
					_activeSkillActionPlayerDict.Add(skillID, new DRDataActiveSkillActionPlayerShotChange(skillID));
					break;
				case EPlayerSkillType.RecoverShotTime:
					_activeSkillActionPlayerDict.Add(skillID, new DRDataActiveSkillActionPlayerRecoverShotTime(skillID));
					break;
				case EPlayerSkillType.BreakSkillTime:
					_activeSkillActionPlayerDict.Add(skillID, new DRDataActiveSkillActionPlayerBreakSkillTime(skillID));
					break;
				case EPlayerSkillType.ChargeSkill:
					_activeSkillActionPlayerDict.Add(skillID, new DRDataActiveSkillActionPlayerChargeSkill(skillID));
					break;
				case EPlayerSkillType.ReinforceAttack:
					_activeSkillActionPlayerDict.Add(skillID, new DRDataActiveSkillActionPlayerReinforceAttack(skillID));
					break;
				case EPlayerSkillType.ReducedDefenseHalf:
					_activeSkillActionPlayerDict.Add(skillID, new DRDataActiveSkillActionPlayerReducedDefenseHalf(skillID));
					break;
				}
			}
		}
		
		private void LoadDBEnemyActiveSkillActions()
		{
			_activeSkillActionEnemyDict.Clear();

			var db = DRDatabaseManager.Instance;
			var skillIDList = new List<long>();
			var skillTypeList = new List<EEnemySkillType>();
			try {
				// Enemy actions follow the same two-phase scheme as player actions, driven by the
				// kind column of enemy_skills.
				var reader = db.ExecuteQuery("SELECT id , kind FROM enemy_skills");
				if(reader.HasRows) {
					while (reader.Read()) {
						skillIDList.Add(reader.GetInt64(0));
						skillTypeList.Add((EEnemySkillType)reader.GetInt32(1));
					}
				} else {
				} 
				reader.Dispose();
			} catch(Exception) {
			}
		
			for (int i = 0; i < skillIDList.Count; i++) {
				var skillID = skillIDList[i];
				var skillType = skillTypeList[i];
				switch(skillType) {
				case EEnemySkillType.Damage:
					_activeSkillActionEnemyDict.Add(skillID, new DRDataActiveSkillActionEnemyDamage(skillID));
					break;
				case EEnemySkillType.Recover:
					_activeSkillActionEnemyDict.Add(skillID, new DRDataActiveSkillActionEnemyHeal(skillID));
					break;
				case EEnemySkillType.Shield:
					_activeSkillActionEnemyDict.Add(skillID, new DRDataActiveSkillActionEnemyShield(skillID));
					break;
				case EEnemySkillType.SpeedUp:
					_activeSkillActionEnemyDict.Add(skillID, new DRDataActiveSkillActionEnemySpeedUp(skillID));
					break;
				case EEnemySkillType.Delay:
					_activeSkillActionEnemyDict.Add(skillID, new DRDataActiveSkillActionEnemyDelay(skillID));
					break;
				case EEnemySkillType.Flee:
					_activeSkillActionEnemyDict.Add(skillID, new DRDataActiveSkillActionEnemyFlee(skillID));
					break;
				case EEnemySkillType.Fever:
					_activeSkillActionEnemyDict.Add(skillID, new DRDataActiveSkillActionEnemyFever(skillID));
					break;
				case EEnemySkillType.BlackCurtain:
					_activeSkillActionEnemyDict.Add(skillID, new DRDataActiveSkillActionEnemyBlackCurtain(skillID));
					break;
				// SpecialAttack rows are built with the same Damage action class as Damage rows.
				case EEnemySkillType.SpecialAttack:
					_activeSkillActionEnemyDict.Add(skillID, new DRDataActiveSkillActionEnemyDamage(skillID));
					break;
				case EEnemySkillType.Barrier:
					_activeSkillActionEnemyDict.Add(skillID, new DRDataActiveSkillActionEnemyBarrier(skillID));
					break;
				case EEnemySkillType.DecreaseSkill:
					_activeSkillActionEnemyDict.Add(skillID, new DRDataActiveSkillActionEnemyDecreaseSkill(skillID));
					break;
				case EEnemySkillType.EnhancementCancel:
					_activeSkillActionEnemyDict.Add(skillID, new DRDataActiveSkillActionEnemyEnhancementCancel(skillID));
					break;
				}
			}
		}
		
		/// <summary>
		/// Creates one player skill per unit_skills row, with the same ID as the action built from
		/// that row. This is what lets DRDataActiveSkillPlayer fall back to its own ID when it has
		/// no normal action ID.
		/// </summary>
		private void LoadDBPlayerActiveSkills()
		{
			_activeSkillPlayerDict.Clear();
			
			var db = DRDatabaseManager.Instance;
			var skillIDList = new List<long>();
			try {
				var reader = db.ExecuteQuery("SELECT id FROM unit_skills");
				if(reader.HasRows) {
					while (reader.Read()) {
						skillIDList.Add(reader.GetInt64(0));
					}
				} else {
				} 
				reader.Dispose();
			} catch(Exception) {
			}
		
			for (int i = 0; i < skillIDList.Count; i++) {
				var skillID = skillIDList[i];
				_activeSkillPlayerDict.Add(skillID, new DRDataActiveSkillPlayer(skillID));
			}
		}
		
		/// <summary>
		/// Creates one enemy skill per enemy_skills row, with the same ID as the enemy action
		/// created from that row in LoadDBEnemyActiveSkillActions.
		/// </summary>
		private void LoadDBEnemyActiveSkills()
		{
			_activeSkillEnemyDict.Clear();
			
			var db = DRDatabaseManager.Instance;
			var skillIDList = new List<long>();
			try {
				var reader = db.ExecuteQuery("SELECT id FROM enemy_skills");
				if(reader.HasRows) {
					while (reader.Read()) {
						skillIDList.Add(reader.GetInt64(0));
					}
				} else {
				} 
				reader.Dispose();
			} catch(Exception) {
			}
		
			for (int i = 0; i < skillIDList.Count; i++) {
				var skillID = skillIDList[i];
				_activeSkillEnemyDict.Add(skillID, new DRDataActiveSkillEnemy(skillID));
			}
		}
		
		private void LoadDBEnemyPenaltySkills()
		{
			_enemyPenaltySkillDict.Clear();
			
			var db = DRDatabaseManager.Instance;
			var skillIDList = new List<long>();
			var skillTypeList = new List<EPenaltyType>();
			try {
				var reader = db.ExecuteQuery("SELECT id , penalty_kind FROM enemy_penalty_skills");
				if(reader.HasRows) {
					while (reader.Read()) {
						skillIDList.Add(reader.GetInt64(0));
						skillTypeList.Add((EPenaltyType)reader.GetInt32(1));
					}
				} else {
				} 
				reader.Dispose();
			} catch(Exception) {
			}
		
			for (int i = 0; i < skillIDList.Count; i++) {
				var skillID = skillIDList[i];
				var skillType = skillTypeList[i];
				// Rows whose penalty_kind is not Heat, Curse or Venom get no entry.
				switch (skillType) {
				case EPenaltyType.Heat:
					_enemyPenaltySkillDict.Add(skillID, new DRDataEnemyPenaltySkillHeat(skillID));
					break;
				case EPenaltyType.Curse:
					_enemyPenaltySkillDict.Add(skillID, new DRDataEnemyPenaltySkillCurse(skillID));
					break;
				case EPenaltyType.Venom:
					_enemyPenaltySkillDict.Add(skillID, new DRDataEnemyPenaltySkillVenom(skillID));
					break;
				}
			}
		}

		private void LoadDBDamagePatterns()
		{
			_effectivePatternDict.Clear();
			
			// Effective patterns, and enemy react skills below, are always bulk loaded whatever
			// PreloadData says. Their getters do not go back to the database.
			DRDataEffectivePattern.LoadFromDB(ref _effectivePatternDict);
		}
		
		private void LoadDBSupportSkills()
		{
			_supportSkillDict.Clear();
			if(DRDataManager.PreloadData) {
				DRDataSupportSkill.LoadFromDB(ref _supportSkillDict);
			}
		}

		private void LoadDBEnemyReactSkillDict ()
		{
			_enemyReactSkillDict.Clear();
			DRDataEnemyReactSkill.LoadFromDB(ref _enemyReactSkillDict);
		}

		private void LoadDBUtmostSkillDict ()
		{
			_utmostSkillDict.Clear();

			if(DRDataManager.PreloadData) {
				DRDataUtmostSkill.LoadFromDB(ref _utmostSkillDict);
			}
		}
		#endregion
		
		#region Getter
		#region LeaderSkill
		public DRDataLeaderSkill GetLeaderSkill(long id)
		{
			// On a miss the skill is loaded by ID and cached under the requested id.
			// GetLeaderSkillCondition, GetSupportSkill and GetUtmostSkill cache under the loaded
			// record's ID instead, which is the same key only when that record carries the
			// requested ID.
			var skill = _leaderSkillDict.DRGetValue(id, false);
			if(skill == null) {
				skill = DRDataLeaderSkill.LoadFromDB(id);
				_leaderSkillDict.Add(id, skill);
			}
			return skill;
		}
		
		public DRDataLeaderSkillCondition GetLeaderSkillCondition(long id)
		{
			var cond = _leaderSkillConditionDict.DRGetValue(id, false);

			if(cond == null) {
				cond = DRDataLeaderSkillCondition.LoadFromDB(id);
				_leaderSkillConditionDict.Add(cond.ID, cond);
			}
			return cond;
		}
		#endregion
		#region ActiveSkill
		/// <summary>
		/// Player and enemy skills, their actions, effective patterns, react skills and penalty
		/// skills are only looked up in what the bulk load stored; none of these getters reads the
		/// database.
		/// </summary>
		public DRDataActiveSkillPlayer GetPlayerActiveSkill(long id)
		{
			return _activeSkillPlayerDict.DRGetValue(id, true);
		}
		
		//敵アクティブスキル
		public DRDataActiveSkillEnemy GetEnemyActiveSkill(long id)
		{
			return _activeSkillEnemyDict.DRGetValue(id, true);
		}

		#region Actions
		public DRDataActiveSkillActionEnemy GetEnemyActiveSkillAction(long id)
		{
			return _activeSkillActionEnemyDict.DRGetValue(id, true);
		}

		public DRDataActiveSkillActionPlayer GetPlayerActiveSkillAction(long id)
		{
			return _activeSkillActionPlayerDict.DRGetValue(id, true);
		}

		#endregion

		public DRDataEffectivePattern GetEffectivePattern(long id)
		{
			return _effectivePatternDict.DRGetValue(id, true);
		}
		
		public DRDataSupportSkill GetSupportSkill(long id)
		{
			// Same lazy load-and-cache path as GetLeaderSkill, needed when PreloadData left the
			// support skill dictionary empty.
			var skill = _supportSkillDict.DRGetValue(id, false);
			if(skill == null) {
				skill = DRDataSupportSkill.LoadFromDB(id);
				_supportSkillDict.Add(skill.ID, skill);
			}
			return skill;
		}
		
		public DRDataEnemyReactSkill GetEnemyReactSkill(long id)
		{
			return _enemyReactSkillDict.DRGetValue(id, true);
		}
		
		//ターン終了時カウンターアタックを含むスキルIDのリストを返す
		public List<long> GetEnemyCounterAttackIDList(long groupID)
		{
			// Scans every react skill and collects the IDs of those whose GroupID equals groupID.
			// An unmatched group gives an empty list, and the IDs come out in the dictionary's
			// enumeration order.
			var keyList = new List<long>();

			foreach (var index in _enemyReactSkillDict) {
				if (index.Value.GroupID != groupID) {
					continue;
				}

				keyList.Add(index.Value.ID);
			}

			return keyList;
		}
		
		//敵ペナルティスキル
		public DRDataEnemyPenaltySkill GetEnemyPenaltySkill(long id)
		{
			return _enemyPenaltySkillDict.DRGetValue(id, true);
		}

		public DRDataUtmostSkill GetUtmostSkill(long id)
		{
			// Same lazy load-and-cache path as GetSupportSkill, for when PreloadData is off or the
			// ID was not in the bulk load.
			var skill = _utmostSkillDict.DRGetValue(id, false);
			if(skill == null) {
				skill = DRDataUtmostSkill.LoadFromDB(id);
				_utmostSkillDict.Add(skill.ID, skill);
			}
			return skill;
		}
		#endregion
		#endregion
	}
}
