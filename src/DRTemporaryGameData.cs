/*
 * Holds process-wide static state that scenes use to hand data to each other, grouped into nested
 * static classes that are never instantiated. The battle action log is built up by Add/Set calls
 * keyed by wave, unit or position. Each call finds or creates its record, and
 * CreateGameClearActionLog or CreateGameOverActionLog then turns the lists into one
 * RequestActionLog. Party editing works on a snapshot: CachePartyListData copies the live party
 * and support layout from DRDataManager, scenes edit that copy, and
 * CheckPartyAndSupportUnitDifference compares the copy with the live lists to find what changed.
 * Other groups hold selections, return-scene names, scroll positions and gacha results. Their
 * values stay until a setter or reset overwrites them; the top-level Reset clears only party
 * selection and bonus state.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using DRData;
using static DRConstant;

/// <summary>
/// 一時的に利用するゲームデータの管理を行うクラスです
/// </summary>
public static class DRTemporaryGameData  {

	/// <summary>パーティ情報とボーナス判定をリセットします</summary>
	public static void Reset()
	{
		// AllClear is used here rather than ResetPartyUnitData so that FocusPartyData and
		// FocusHomePartyUnit are cleared too; action-log, gacha, synthesis and other nested groups
		// are not touched by Reset.
		SelectPartyUnitData.AllClear();
		BonusData.Reset();
	}

	/// <summary>
	/// Every public Add/Set method goes through a private Find/Get helper that creates the record
	/// on first use, so callers never register a wave or unit in advance. The lists keep their
	/// contents across calls until ClearTempActionLog, which means data from an earlier battle
	/// would be found by the same wave id and added to.
	/// </summary>
	public static class DRActionLogData
	{
		/// <summary>
		/// Holds one record per wave id, created by FindPlayerData the first time that wave is
		/// touched; list order is first-touch order, which is the order CreateGameClearActionLog
		/// sends them in.
		/// </summary>
		public static List<DRTempPlayerData> PlayerDatas = new List<DRTempPlayerData>();
		/// <summary>
		/// Holds one record per unit id; CreateGameClearActionLog sorts this list in place by
		/// SortNum before reading it.
		/// </summary>
		public static List<DRTempUnitData>   UnitDatas   = new List<DRTempUnitData>();
		/// <summary>
		/// Holds one record per wave id; each record keeps its own per-grid damage entries.
		/// </summary>
		public static List<DRTempEnemyData>  EnemyDatas  = new List<DRTempEnemyData>();
		/// <summary>
		/// Records are matched by wave id plus PosId; a player slot index and an enemy grid
		/// position with the same number resolve to the same record, and its PlayerSkill and
		/// EnemySkill lists keep the two apart.
		/// </summary>
		public static List<DRTempSkillData>  SkillDatas  = new List<DRTempSkillData>();
		/// <summary>
		/// Stays null until SetKilledEnemy, SetGameOverWave or SetReasonOfDeath runs;
		/// CreateGameOverActionLog dereferences it, so one of those must be called after the last
		/// ClearTempActionLog.
		/// </summary>
		public static DRTempLoseData         LoseData    = null;

		public class DRTempPlayerData
		{
			/// <summary>
			/// Holds the skill damage total for one party slot; the slot is the entry's index in
			/// SkillDamageList.
			/// </summary>
			public class DRTempSkillDamage
			{
				public int UnitId;
				public int SkillDamage;
			}

			public long WaveId;
			public int DamageFromEnemy;
			public int DeadLineNum;
			public int ContinueNum;
			/// <summary>
			/// Pre-filled by the constructor so AddPlayerSkillDamage can index straight into it by
			/// slot.
			/// </summary>
			public List<DRTempSkillDamage> SkillDamageList;
			public int WaveEndHP;
			public bool IsFever;

			public DRTempPlayerData(long waveId)
			{
				WaveId = waveId;
				DamageFromEnemy = 0;
				DeadLineNum = 0;
				ContinueNum = 0;
				// Six zeroed entries, one per slot index 0 to 5; AddPlayerSkillDamage with an
				// index of 6 or more, or a negative one, throws ArgumentOutOfRangeException.
				SkillDamageList = new List<DRTempSkillDamage>(){ 
					new DRTempSkillDamage(),
					new DRTempSkillDamage(),
					new DRTempSkillDamage(),
					new DRTempSkillDamage(),
					new DRTempSkillDamage(),
					new DRTempSkillDamage(),
				};
				WaveEndHP = 0;
				IsFever = false;
			}
		}
		/// <summary>
		/// Per-unit battle totals; UsedTime grows through AddUsedUnitTime, and the other stats are
		/// overwritten by SetUsedUnitInfo.
		/// </summary>
		public class DRTempUnitData
		{
			public long UnitId;
			public long unitBaseId;
			public double UsedTime;
			public int UnitHp;
			public int UnitAttack;
			public int SortNum;

			/// <summary>
			/// Only the id is known when FindUnitData creates the record; the base id, HP, attack
			/// and sort number stay 0 until SetUsedUnitInfo runs.
			/// </summary>
			public DRTempUnitData(long unitId)
			{
				UnitId = unitId;
				unitBaseId = 0;
				UsedTime = 0;
				UnitHp = 0;
				UnitAttack = 0;
				SortNum = 0;
			}
		}
		public class DRTempEnemyData
		{
			public long WaveId;
			/// <summary>
			/// FindWaveEnemyData keeps at most one entry per enemy_grid in this list and adds to
			/// it, so each grid position carries a running total.
			/// </summary>
			public List<RequestActionLog.Wave_enemy> Damage;

			public DRTempEnemyData(long waveId)
			{
				WaveId = waveId;
				Damage = new List<RequestActionLog.Wave_enemy>();
			}
		}
		public class DRTempSkillData
		{
			public long WaveId;
			public int PosId;
			/// <summary>
			/// Each list holds one Wave entry per skill id, and the entry's count says how often
			/// that skill was used in this wave at this position.
			/// </summary>
			public List<RequestActionLog.Wave> PlayerSkill;
			public List<RequestActionLog.Wave> EnemySkill;

			public DRTempSkillData(long waveId, int posId)
			{
				WaveId = waveId;
				PosId = posId;
				PlayerSkill = new List<RequestActionLog.Wave>();
				EnemySkill = new List<RequestActionLog.Wave>();
			}
		}
		public class DRTempLoseData
		{
			
			public long GameOverRouteId;//　敗北ルート
			public long GameOverWaveId;//　敗北ウェーブ
			public int  KilledEnemyGridPos;//　敵の誘別
			public RequestActionLog.ReasonOFDeath Reason;//　死因

			/// <summary>
			/// Starts with route 0 and reason byDeadLine, so if only SetKilledEnemy runs, the
			/// game-over log reports those defaults.
			/// </summary>
			public DRTempLoseData(long waveId)
			{
				GameOverRouteId = 0;
				GameOverWaveId = waveId;
				KilledEnemyGridPos = 0;
				Reason = RequestActionLog.ReasonOFDeath.byDeadLine;
			}
		}

		/// <summary>
		/// Call this before a new battle; LoseData is set back to null, so the next lose setter
		/// builds a fresh record with its own wave id.
		/// </summary>
		public static void ClearTempActionLog()
		{
			PlayerDatas.Clear();
			UnitDatas.Clear();
			EnemyDatas.Clear();
			SkillDatas.Clear();
			LoseData = null;
		}

		/// <summary>
		/// Sends each wave's player stats in PlayerDatas order, then units sorted by SortNum, then
		/// enemy damage and skill history. Skill damage is passed by slot index rather than by
		/// wave: with two waves, each index 0 to 5 is sent twice, first with wave one's total, then
		/// with wave two's.
		/// </summary>
		public static RequestActionLog CreateGameClearActionLog()
		{
			RequestActionLog actionLog = new RequestActionLog();
			foreach(var playerData in PlayerDatas)
			{
				long waveId = playerData.WaveId;
				actionLog.Set_Damage_of_player(waveId, playerData.DamageFromEnemy);
				actionLog.Set_Dead_line(waveId, playerData.DeadLineNum);
				// Only fever waves are reported; a wave whose IsFever is false makes no call.
				if(playerData.IsFever)
					actionLog.Set_fullboko_wave_id(waveId);
				for(int i=0;i < playerData.SkillDamageList.Count;i++)
				{
					actionLog.Set_Damage_from_player_skill(i, playerData.SkillDamageList[i].SkillDamage);
				}
				actionLog.Set_remain_hp(waveId, playerData.WaveEndHP);
				actionLog.Set_Continue(waveId, playerData.ContinueNum);
			}

			// Sorts the shared UnitDatas list itself, not a copy, so it stays in SortNum order
			// afterwards. With SortNum 3, 1, 2 the units are sent in the order 1, 2, 3; a negative
			// difference puts a first.
			UnitDatas.Sort(delegate(DRTempUnitData a, DRTempUnitData b) {
				return ( a.SortNum - b.SortNum );
			});

			foreach(var unitData in UnitDatas)
			{
				long unitId = unitData.UnitId;
				actionLog.Set_Total_time_of_each_unit(unitId, unitData.UsedTime);
				// Units that only had AddUsedUnitTime called are still sent here, with base id, HP
				// and attack left at 0.
				actionLog.Set_party_unit(unitData.UnitId, unitData.unitBaseId, unitData.UnitHp, unitData.UnitAttack);
			}
			foreach(var enemyData in EnemyDatas)
			{
				long waveId = enemyData.WaveId;
				actionLog.Set_Damage_from_enemy(waveId, enemyData.Damage);
			}
			foreach(var skillData in SkillDatas)
			{
				long waveId = skillData.WaveId;
				actionLog.Set_skill_history(waveId, skillData.PlayerSkill, skillData.EnemySkill);
			}
			return actionLog;
		}
		
		/// <summary>
		/// Reads only LoseData; the per-wave lists are ignored, and a null LoseData throws
		/// NullReferenceException on the first access.
		/// </summary>
		public static RequestActionLog CreateGameOverActionLog()
		{
			RequestActionLog actionLog = new RequestActionLog();
			actionLog.Set_killed_by(LoseData.GameOverWaveId, LoseData.KilledEnemyGridPos);
			actionLog.Set_gameover_wave(LoseData.GameOverRouteId, LoseData.GameOverWaveId);
			actionLog.Set_Reason_of_death(LoseData.Reason);
			return actionLog;
		}

		/// <summary>
		/// The wave record is matched by wave id alone, and gridPos then picks or creates the entry
		/// inside it. For example, (wave 5, grid 2, 100) followed by (wave 5, grid 2, 40) leaves
		/// one entry for grid 2 with damage 140.
		/// </summary>
		public static void AddEnemySumDamage(long waveId, int gridPos, int addDamage)
		{
			DRTempEnemyData enemyData = FindEnemyData(waveId,gridPos);
			RequestActionLog.Wave_enemy waveEnemyData = FindWaveEnemyData(enemyData, gridPos);
			waveEnemyData.damage += addDamage;
		}
		/// <summary>
		/// Adds to the running total, so calls of 1.5 and then 2.0 for the same unit leave UsedTime
		/// at 3.5.
		/// </summary>
		public static void AddUsedUnitTime(long unitId,double time)
		{
			DRTempUnitData unitData = FindUnitData(unitId);
			unitData.UsedTime += time;
		}
		/// <summary>
		/// Overwrites rather than adds, so the last call for a unit wins; it also creates the unit
		/// record if none exists yet.
		/// </summary>
		public static void SetUsedUnitInfo(long unitId,long unitBaseId, int hp, int attack,int sortNum)
		{
			DRTempUnitData unitData = FindUnitData(unitId);
			unitData.unitBaseId = unitBaseId;
			unitData.UnitHp = hp;
			unitData.UnitAttack = attack;
			unitData.SortNum = sortNum;
		}
		/// <summary>
		/// Each call adds one to the wave's deadline count; the first call for a wave also creates
		/// its player record.
		/// </summary>
		public static void AddDeadLineCount(long waveId)
		{
			DRTempPlayerData  data = FindPlayerData(waveId);
			data.DeadLineNum++;
		}
		/// <summary>
		/// Adds to the wave's damage total; a negative addDamage lowers it.
		/// </summary>
		public static void AddPlayerDamage(long waveID, int addDamage)
		{
			DRTempPlayerData  data = FindPlayerData(waveID);
			data.DamageFromEnemy += addDamage;
		}
		/// <summary>
		/// playerIdx indexes the six slots prepared in the constructor; the record is found by wave
		/// first, so each wave keeps separate slot totals.
		/// </summary>
		public static void AddPlayerSkillDamage(long waveID, int playerIdx, int addDamage)
		{
			DRTempPlayerData data = FindPlayerData(waveID);
			data.SkillDamageList[playerIdx].SkillDamage += addDamage;
		}
		/// <summary>
		/// Defaults to true; passing false clears the flag again for that wave.
		/// </summary>
		public static void SetFeverWaveId(long waveId, bool Enable = true)
		{
			DRTempPlayerData data = FindPlayerData(waveId);
			data.IsFever = Enable;
		}
		/// <summary>
		/// Overwrites, so the HP given in the last call for the wave is the one reported.
		/// </summary>
		public static void SetRemainPlayerHP(long waveId, int remainHp)
		{
			DRTempPlayerData data = FindPlayerData(waveId);
			data.WaveEndHP = remainHp;
		}
		public static void AddContinueNum(long waveId)
		{
			DRTempPlayerData data = FindPlayerData(waveId);
			data.ContinueNum++;
		}
		/// <summary>
		/// Counts uses per (wave, position, skill). Three calls with the same arguments give one
		/// Wave entry with count 3. The record and entry already carry these ids, so the
		/// assignments after the lookup write the same values again.
		/// </summary>
		public static void AddPlayerSkillHistory(long waveId, int playerIdx,long skillId)
		{
			DRTempSkillData  data = FindSkillData(waveId,playerIdx);
			data.PosId = playerIdx;
			var	waveData = FindWaveSkillData( data, skillId, true);
			waveData.count++;
			waveData.id = waveId;
			waveData.skill_id = skillId;
		}
		/// <summary>
		/// Works the same way as AddPlayerSkillHistory but fills the EnemySkill list, with the
		/// enemy grid position used as PosId.
		/// </summary>
		public static void AddEnemySkillHistory(long waveId,int gridPos, long skillId)
		{
			DRTempSkillData data = FindSkillData(waveId,gridPos);
			data.PosId = gridPos;
			RequestActionLog.Wave waveData = FindWaveSkillData( data, skillId, false);
			waveData.count++;
			waveData.id = waveId;
			waveData.skill_id = skillId;
		}
		/// <summary>
		/// Whichever lose setter runs first creates LoseData with its wave id; later calls reuse
		/// that record and ignore their own waveId here.
		/// </summary>
		public static void SetKilledEnemy(long waveId, int enemyGrid)
		{
			DRTempLoseData  data = GetLoseData(waveId);
			data.KilledEnemyGridPos = enemyGrid;
		}
		/// <summary>
		/// Unlike the other lose setters, this one also overwrites GameOverWaveId, so its wave id
		/// wins over the one used at creation.
		/// </summary>
		public static void SetGameOverWave(long routeId, long waveId)
		{
			DRTempLoseData  data = GetLoseData(waveId);
			data.GameOverRouteId = routeId;
			data.GameOverWaveId = waveId;
		}

		/// <summary>
		/// The wave id only matters if this is the first lose setter to run, because it becomes
		/// GameOverWaveId in the new record.
		/// </summary>
		public static void SetReasonOfDeath(long waveId, RequestActionLog.ReasonOFDeath Reason)
		{
			DRTempLoseData  data = GetLoseData(waveId);
			data.Reason = Reason;
		}

		/// <summary>
		/// Linear search by wave id; a miss appends a new record, so the result is never null.
		/// </summary>
		private static DRTempPlayerData FindPlayerData(long waveId)
		{
			DRTempPlayerData data = null;
			data = PlayerDatas.Find(delegate(DRTempPlayerData v) {return v.WaveId==waveId;});
			if(data == null)
			{
				data = new DRTempPlayerData(waveId);
				PlayerDatas.Add(data);
			}
			return data;
		}
		
		/// <summary>
		/// Linear search by unit id; a miss appends a new record with only the id set.
		/// </summary>
		private static DRTempUnitData FindUnitData(long unitId)
		{
			DRTempUnitData data = null;
			data = UnitDatas.Find(delegate(DRTempUnitData v) {return v.UnitId == unitId;});
			if(data == null)
			{
				data = new DRTempUnitData(unitId);
				UnitDatas.Add(data);
			}
			return data;
		}

		/// <summary>
		/// Matches on wave id only; gridPos does not take part in the lookup or in the new record.
		/// </summary>
		private static DRTempEnemyData FindEnemyData(long waveId, int gridPos)
		{
			DRTempEnemyData data = null;;
			data = EnemyDatas.Find(delegate(DRTempEnemyData v) {return v.WaveId==waveId;});
			if(data == null)
			{
				data = new DRTempEnemyData(waveId);
				EnemyDatas.Add(data);
			}
			return data;
		}

		/// <summary>
		/// Returns the entry for gridPos, creating one with damage 0 if none exists, so the caller
		/// can add to it at once.
		/// </summary>
		private static RequestActionLog.Wave_enemy FindWaveEnemyData(DRTempEnemyData data, int gridPos)
		{
			RequestActionLog.Wave_enemy wave_enemy = null;
			wave_enemy = data.Damage.Find(delegate(RequestActionLog.Wave_enemy v) {return v.enemy_grid == gridPos;});
			if(wave_enemy == null)
			{
				wave_enemy = new RequestActionLog.Wave_enemy();
				wave_enemy.enemy_grid = gridPos;
				wave_enemy.damage = 0;
				data.Damage.Add(wave_enemy);
			}
			return wave_enemy;
		}

		/// <summary>
		/// First narrows SkillDatas to the wave, then looks for the position. If either step finds
		/// nothing, a new record is appended, so the result is never null.
		/// </summary>
		private static DRTempSkillData FindSkillData(long waveId, int idx)
		{
			DRTempSkillData data = null;
			List<DRTempSkillData> list = SkillDatas.FindAll(delegate(DRTempSkillData v) {return v.WaveId == waveId;});

			// List.FindAll returns an empty list rather than null, so only the Count test matters;
			// an empty result leaves data null, and creation follows.
			if(list == null || list.Count == 0)
			{
			}
			else
			{
				data = list.Find(delegate(DRTempSkillData v) {return v.PosId == idx;});
			}
			if(data == null)
			{
				data = new DRTempSkillData(waveId, idx);
				SkillDatas.Add(data);
			}
			return data;
		}

		/// <summary>
		/// isPlayer picks which of the record's two lists is searched and, on a miss, which one
		/// receives the new entry.
		/// </summary>
		private static RequestActionLog.Wave FindWaveSkillData(DRTempSkillData data, long skillId, bool isPlayer)
		{
			RequestActionLog.Wave wave = null;
			if(isPlayer)
			{
				wave = data.PlayerSkill.Find(delegate(RequestActionLog.Wave v) {return v.skill_id == skillId;});
			}
			else{
				wave = data.EnemySkill.Find(delegate(RequestActionLog.Wave v) {return v.skill_id == skillId;});
			}

			if(wave == null)
			{
				// A new entry starts with its count at the default value, and the caller
				// increments it straight away, so the first use counts as 1.
				wave = new RequestActionLog.Wave();
				wave.skill_id = skillId;
				wave.id = data.WaveId;
				if(isPlayer)
				{
					data.PlayerSkill.Add(wave);
				}
				else
				{
					data.EnemySkill.Add(wave);
				}
			}
			return wave;
		}

		/// <summary>
		/// Creates the record on first use only; while LoseData is non-null, waveId is ignored
		/// here.
		/// </summary>
		private static DRTempLoseData GetLoseData(long waveId)
		{
			if( LoseData == null)
			{
				LoseData = new DRTempLoseData(waveId);
			}
			return LoseData;
		}
	}

	/// <summary>
	/// リソース用
	/// </summary>
	public static class Resource
	{
		/// <summary>リソースのマニフェスト情報</summary>
		public static DRDataDictionary<string, string> ResourcesManifest = new DRDataDictionary<string, string>();

		/// <summary>今回ダウンロードしたリソースのマニフェスト情報</summary>
		public static DRDataDictionary<string, string> NowDownloadedManifest = new DRDataDictionary<string, string>();
	}

	/// <summary>
	/// Keeps the equipment selection in progress and routes back after the equipment flow.
	/// SetBackSceneData records where to return, and ChangeBackScene uses that name once and then
	/// clears it.
	/// </summary>
	public static class FormationEquipmentData
	{
		public static DRDataPlayerUnitInstance SelectAttachEquipTargetUnitData;
		public static DRDataUserEquipment SelectEquipmentData;
		// 装備の売却管理用データ構造
		public static List<DRDataUserEquipment> SaleEquipmentDataList = new List<DRDataUserEquipment>();
		/// <summary>
		/// Shared scroll position for the equipment lists; ResetPreviousScrollData sets it back to
		/// 0.
		/// </summary>
		public static float PreviousScrollValue = 0f;

		//　ユニット選択画面の場合、以下を使って復帰処理を行う。
		public class BackSceneData
		{
			public DRUnitSelectUIUtility.UITypeID UIType;
			public DRUnitSelectUIUtility.SelectTypeID SelectType;
			public string PreviousSceneName = string.Empty;
			public string PageTitleName = string.Empty;
		}
		
		public static void ResetSelectAttachEquipTargetUnitData()
		{
			SelectAttachEquipTargetUnitData = null;
		}
		
		public static void ResetSelectEquipmentData()
		{
			SelectEquipmentData = null;
		}

		public static void ResetPreviousScrollData()
		{
			PreviousScrollValue = 0;
		}

		/// <summary>
		/// Empty until SetBackSceneData records a name, and set back to empty by each
		/// ChangeBackScene call.
		/// </summary>
		private static string BackSceneName = string.Empty;
		/// <summary>
		/// One instance reused for every recorded UnitSelectScene; each recording overwrites its
		/// four fields.
		/// </summary>
		private static BackSceneData BackUnitSelectSceneData = new BackSceneData();

		public static string GetBackSceneName()
		{
			return BackSceneName;
		}

		/// <summary>
		/// Ignores "AttachEquipScene", and ignores "UnitSelectScene" while the select type is
		/// AttachEquipmentBase, so the earlier return target stays in place. Any other name
		/// replaces BackSceneName.
		/// </summary>
		public static void SetBackSceneData( string sceneName )
		{
			if( sceneName == "AttachEquipScene")
			{
				return;
			}

			if( sceneName == "UnitSelectScene")
			{
				if(DRUnitSelectUIUtility.SelectType == DRUnitSelectUIUtility.SelectTypeID.AttachEquipmentBase)
				{
					return;
				}
			}
			
			BackSceneName = sceneName;

			// Copies the unit-select UI's static settings at the time of recording so
			// ChangeBackScene can restore them later through SetUpUnitSelectUI.
			if(BackSceneName == "UnitSelectScene")
			{
				BackUnitSelectSceneData.UIType = DRUnitSelectUIUtility.UIType;
				BackUnitSelectSceneData.SelectType = DRUnitSelectUIUtility.SelectType;
				BackUnitSelectSceneData.PreviousSceneName = DRUnitSelectUIUtility.PreviousSceneName;
				BackUnitSelectSceneData.PageTitleName = DRUnitSelectUIUtility.PageTitleName;
			}
		}

		/// <summary>
		/// Restores the unit-select settings first, then changes scene. "HomeScene" and
		/// "QuestSortieConfirmationScene" use the ChangeScene overload without slideFadeUIData. If
		/// nothing was recorded, the empty name is passed to ChangeScene.
		/// </summary>
		public static void ChangeBackScene( DRUIMoveSceneStart slideFadeUIData)
		{
			if(BackSceneName == "UnitSelectScene")
			{
				// This runs before ChangeScene, so the UI settings are already restored when
				// UnitSelectScene starts.
				DRUnitSelectUIUtility.SetUpUnitSelectUI(BackUnitSelectSceneData.UIType,
				                                        BackUnitSelectSceneData.SelectType,
				                                        BackUnitSelectSceneData.PreviousSceneName,
				                                        BackUnitSelectSceneData.PageTitleName);
			}

			if( BackSceneName == "HomeScene" || BackSceneName == "QuestSortieConfirmationScene")
			{
				DRCommonUIUtility.ChangeScene( BackSceneName );
			}
			else
			{
				DRCommonUIUtility.ChangeScene( BackSceneName , slideFadeUIData);
			}

			// Cleared after use so a second call does not reuse the same target.
			BackSceneName = string.Empty;
		}
	}

	/// <summary>
	/// 強化合成データ
	/// </summary>
	public static class ReinforcedSyntheticData
	{
		// ベースユニットデータ
		public static DRDataPlayerUnitInstance ReinforcedSyntheticBaseUnitData = null;

		// 素材ユニットデータリスト
		public static List<DRDataPlayerUnitInstance> ReinforcedSyntheticMaterialUnitDataList = new List<DRDataPlayerUnitInstance>();
		/// <summary>
		/// Growth result of the synthesis; it starts as Good and is not touched by either reset
		/// method.
		/// </summary>
		public static EGrownStatus ReinforcedSyntheticStatus = EGrownStatus.Good;
		// 合成前、後のレベル、スキルレベル、限界突破数
		public static int ReinforcedSyntheticBaseUnitLevel = 1;
		public static int ReinforcedSyntheticBaseUnitSkillLevel = 1;
		public static int ReinforcedSyntheticBaseUnitAfterSkillLevel = 1;
		public static int ReinforcedSyntheticBaseUnitLimitBreakNum = 0;
		public static int ReinforcedSyntheticBaseUnitAfterLimitBreakNum = 0;
		// 合成後のデータ
		public static DRDataPlayerUnitInstance ReinforcedSyntheticAfterBaseUnitData = null;

		// 素材ユニットデータ選択リストリセット
		public static void ResetReinforcedSyentheticMaterialUnitData()
		{
			// Clears only the material list; the base unit and the before/after values stay.
			ReinforcedSyntheticMaterialUnitDataList.Clear();
		}

		// 強化合成データリセット
		public static void ResetReinforcedSyntheticData()
		{
			// Clears the base unit and materials but keeps status, levels and the after-synthesis
			// unit.
			ReinforcedSyntheticBaseUnitData = null;
			ReinforcedSyntheticMaterialUnitDataList.Clear();
		}

		// 選択した素材ユニットデータを格納する
		public static void AddSelectUnitData(DRDataPlayerUnitInstance selectUnitData)
		{
			// No duplicate check: adding the same instance twice stores it twice.
			ReinforcedSyntheticMaterialUnitDataList.Add( selectUnitData);
		}

		// 既に選択された素材ユニットデータを削除する
		public static void RemoveSelectSyntheticUnitData(DRDataPlayerUnitInstance removeUnitData)
		{
			// List.Remove drops only the first matching entry, so a unit added twice needs two
			// removals.
			ReinforcedSyntheticMaterialUnitDataList.Remove( removeUnitData);
		}
	}

	public static class EvolutionData
	{
		// ベースユニットデータ
		public static DRDataPlayerUnitInstance SelectEvolutionBaseUnitData =null;

		// 進化パターンリスト
		public static List<DRDataPlayerUnitInstance> EvolutionPatternList =new List<DRDataPlayerUnitInstance>();
		
		// 選択進化パターンID
		public static int SelectEvolutionPatternId =0;
		
		// 進化条件ユニット
		public static DRDataPlayerUnitBase EvolutionUnitData =null;

		// 進化先ユニットデータ
		public static DRDataPlayerUnitInstance EvolutionAfterUnitData =null;

		/// <summary>
		/// Material units the selected evolution needs; ResetEvolutionData clears it.
		/// </summary>
		public static List<DRDataPlayerUnitBase> NeedEvolutionMaterialUnitList = new List<DRDataPlayerUnitBase>();
		// 選択した進化素材ユニットデータリスト
		public static List<DRDataPlayerUnitInstance> SelectEvolutionMaterialUnitList = new List<DRDataPlayerUnitInstance>();

		// 選択した進化素材ユニットのBaseID
		public static long SelectEvolutionMaterialUnitBaseID =0;
		// 選択した進化素材ユニットの現在のインデックス
		public static int SelectEvolutionMaterialUnitTargetIndex =0;
			
		// 進化素材ユニットリセットフラグ
		public static  bool IsResetSelectEvolutionMaterialUnit = true;
		
		// 進化データリセット
		public static void ResetEvolutionData()
		{
			// Does not clear SelectEvolutionMaterialUnitList, SelectEvolutionMaterialUnitBaseID,
			// SelectEvolutionMaterialUnitTargetIndex or IsResetSelectEvolutionMaterialUnit; those
			// keep their values.
			SelectEvolutionBaseUnitData= null;
			EvolutionPatternList.Clear();
			SelectEvolutionPatternId = 0;
			EvolutionUnitData= null;
			EvolutionAfterUnitData = null;
			NeedEvolutionMaterialUnitList.Clear();
		}
	}

	public static class ReincarnationData
	{
		/// <summary>
		/// 輪廻のユニット
		/// </summary>
		public static DRDataPlayerUnitInstance ReincarnationUnit1;
		
		/// <summary>
		/// 輪廻の対象のユニット
		/// </summary>
		public static DRDataPlayerUnitInstance ReincarnationUnit2;
		
		public static void ResetReincarnationData()
		{
			// Clears both selections, so the reincarnation flow starts again with nothing picked.
			ReincarnationUnit1 =null;
			ReincarnationUnit2 = null;
		}
	}

	public static class SaleUnitData
	{
		// 売却するユニットリスト
		public static List<DRDataPlayerUnitInstance> SaleUnitDataList = new List<DRDataPlayerUnitInstance>();

		// 売却ユニットデータリストリセット
		public static void ResetSaleUnitData()
		{
			SaleUnitDataList.Clear();
		}
		
		// 選択した売却ユニットデータを格納する
		public static void AddSelectSaleUnitData(DRDataPlayerUnitInstance selectUnitData)
		{
			// No duplicate check; RemoveSelectSaleUnitData removes one occurrence per call.
			SaleUnitDataList.Add( selectUnitData );
		}
		
		// 既に選択された売却ユニットデータを削除する
		public static void RemoveSelectSaleUnitData(DRDataPlayerUnitInstance removeUnitData)
		{
			SaleUnitDataList.Remove( removeUnitData );
		}
	}
	
	public static class PreviousScrollData
	{
		/// <summary>
		/// A type with no key reads as false, and GetScrollValueChange handles that, so the key
		/// does not need to be added in advance.
		/// </summary>
		private static Dictionary<ScrollType, bool> ScrollChangeStateDictionary = new Dictionary<ScrollType, bool>();
		/// <summary>
		/// A type with no key reads as 0, the same value ResetPreviousScrollData writes.
		/// </summary>
		private static Dictionary<ScrollType, float> PreviousScrollValueDictionary = new Dictionary<ScrollType, float>();

		public enum ScrollType
		{
			UnitDetail,

			QuestGroup,

			QuestSelect,
			
			Helper,

			Mission,

			QuestCategory,

			EvolutionPattern,
		}

		/// <summary>
		/// Only resets types that already have keys; absent types already read as false and 0.
		/// </summary>
		public static void ResetPreviousScrollData(ScrollType type)
		{
			if(ScrollChangeStateDictionary.ContainsKey(type))
			{
				ScrollChangeStateDictionary[type] = false;
			}
			if(PreviousScrollValueDictionary.ContainsKey(type))
			{
				PreviousScrollValueDictionary[type] = 0;
			}
		}

		/// <summary>
		/// Adds the key on the first call and overwrites it on later ones; the value is stored as
		/// given, with no clamping.
		/// </summary>
		public static void SettingPreviousScrollValue(float scrollValue, ScrollType type)
		{
			if(!PreviousScrollValueDictionary.ContainsKey(type))
			{
				PreviousScrollValueDictionary.Add(type, scrollValue);
			}
			PreviousScrollValueDictionary[type] = scrollValue;
		}

		public static void SettingScrollValueChange(bool isChange, ScrollType type)
		{
			if(!ScrollChangeStateDictionary.ContainsKey(type))
			{
				ScrollChangeStateDictionary.Add(type, isChange);
			}
			ScrollChangeStateDictionary[type] = isChange;
		}

		/// <summary>
		/// Returns 0 for a type that was never set, for example QuestGroup before its first
		/// SettingPreviousScrollValue.
		/// </summary>
		public static float GetPreviousScrollValue(ScrollType type)
		{
			if(!PreviousScrollValueDictionary.ContainsKey(type))
			{
				return 0;
			}
			return PreviousScrollValueDictionary[type];
		}

		public static bool GetScrollValueChange (ScrollType type)
		{
			if(!ScrollChangeStateDictionary.ContainsKey(type))
			{
				return false;
			}
			return ScrollChangeStateDictionary[type];
		}
	}

	/// <summary>
	/// Holds a cached copy of the party and support layout for the formation scenes.
	/// CachePartyListData builds it from the live DRDataManager lists, the scenes edit the copy,
	/// and the Check methods compare it with the live data or search it.
	/// </summary>
	public static class SelectPartyUnitData
	{
		// パーティ編成の順番で格納されているパーティ情報
		public static List<DRDataParty> PartyOrderedList = new List<DRDataParty>();

		/// <summary>選択しているパーティ情報</summary>
		public static DRDataParty FocusPartyData;
		
		// パーティ編成の順番で格納されている、パーティのユニットデータ
		public static List<List<DRDataPlayerUnitInstance>> PartyUnitList = new List<List<DRDataPlayerUnitInstance>>();

		/// <summary>各パーティのサポートユニットの情報</summary>
		public static List<List<SupportUnitsData>> SupportUnitDataList = new List<List<SupportUnitsData>>();
		
		// パーティのユニットをタッチした時、一時的に格納する
		public static GameObject SelectedUnitInPartyList;
		
		// ユニットリストのユニットをタッチした時、一時的に格納する
		public static DRDataPlayerUnitInstance SelectedUnitInUnitList;

		/// <summary>ホーム画面から押されたパーティユニットの情報<br/>(ユニットの配置、レベル等の関係により、特定が困難になる為、保持。)</summary>
		public static GameObject FocusHomePartyUnit;

		/// <summary>廃止予定のサポートユニット解除用ポップアップが生成された事があるか</summary>
		public static bool IsCreatedSupportUnitRemovePopUp = false;
		
		// 1つのパーティのサポートユニット情報
		public class SupportUnitsData
		{
			/// <summary>
			/// The three lists run in parallel: index k in each describes the same support slot, so
			/// they must be added to and cleared together.
			/// </summary>
			public List<DRDataPlayerUnitInstance> SupportUnitList = new List<DRDataPlayerUnitInstance>();
			public List<int> ReleaseRankList = new List<int>();
			public List<bool> IsReleaseSlotList = new List<bool>();
		}
        
		/// <summary>
		/// Resets every field except IsCreatedSupportUnitRemovePopUp.
		/// </summary>
		public static void AllClear()
		{
			PartyOrderedList.Clear();
			FocusPartyData = null;
			PartyUnitList.Clear();
			SupportUnitDataList.Clear();
			SelectedUnitInPartyList = null;
			SelectedUnitInUnitList = null;
			FocusHomePartyUnit = null;
		}

		/// <summary>
		/// Unlike AllClear, this keeps FocusPartyData and FocusHomePartyUnit, so the focused tab
		/// survives a cache reset.
		/// </summary>
		public static void ResetPartyUnitData()
		{
			PartyOrderedList.Clear();
			PartyUnitList.Clear();
			SupportUnitDataList.Clear();
			SelectedUnitInPartyList = null;
			SelectedUnitInUnitList = null;
		}

		public static void ResetSelectedUnitInPartyList()
		{
			SelectedUnitInPartyList = null;
		}

		public static void ResetSelectedUnitInUnitList()
		{
			SelectedUnitInUnitList = null;
		}

		/// <summary>ホーム画面から押されたパーティユニットの情報をリセットする</summary>
		public static void ResetFocusHomePartyUnit()
		{
			FocusHomePartyUnit = null;
		}

		/// <summary>現在のパーティタブがパーティ編成の順番の何個目か</summary>
		public static int GetNowFocusPartyIndex()
		{
			// Returns 0 both when nothing is focused and when the focused party is not in the
			// list, which is the same as the first tab. Matching is by reference: if the focused
			// party is the third list entry, the result is 2.
			int nowFocusPartyIndex = 0;
			if (FocusPartyData == null)
			{
				return nowFocusPartyIndex;
			}
			for (int i = 0; i < DRDataManager.Instance.UnitManager.PlayerPartyOrderedList.Count; i++)
			{
				if (FocusPartyData != DRDataManager.Instance.UnitManager.PlayerPartyOrderedList[i])
				{
					continue;
				}
				nowFocusPartyIndex = i;
				break;
			}
			return nowFocusPartyIndex;
		}

		// パーティ、サポートパーティの配置をキャッシュしておく(ユニット組み合わせ、サポート組み合わせシーンを初期化する時に一回のみ)
		public static void CachePartyListData()
		{
			// Only skips when both caches are filled; if just one is filled, both are cleared and
			// rebuilt so they stay aligned.
			if (PartyUnitList.Count > 0 && SupportUnitDataList.Count > 0)
			{
				return;
			}

			//繰り返し呼ぶのを防ぐ為
			PartyUnitList.Clear();
			SupportUnitDataList.Clear();
			
			SupportUnitsData supportUnitData = null;
			List<DRDataSupportSlotInfo> supportUnitList = new List<DRDataSupportSlotInfo>();
			
			// 全てのパーティの配置状況を確認する(キャッシュ)
			for (int i = 0; i < DRDataManager.Instance.UnitManager.PlayerPartyOrderedList.Count; i++)
			{
				// Copies the member list so edits to PartyUnitList leave the manager's list alone;
				// the unit instances inside are shared, not copied.
				PartyUnitList.Add(new List<DRDataPlayerUnitInstance>(DRDataManager.Instance.UnitManager.PlayerPartyOrderedList[i].PlayerUnitList));
				
				List<SupportUnitsData> tempSupportUnitDataList = new List<SupportUnitsData>();
				// Builds one SupportUnitsData per party member slot j from SupportSlots[j], so
				// SupportUnitDataList[i][j] pairs with PartyUnitList[i][j].
				for (int j = 0; j < DRDataManager.Instance.UnitManager.PlayerPartyOrderedList[i].PlayerUnitList.Count; j++)
				{
					supportUnitData = new SupportUnitsData();
					supportUnitList = new List<DRDataSupportSlotInfo>(DRDataManager.Instance.UnitManager.PlayerPartyOrderedList[i].SupportSlots[j]);
					
					// サポート5枠分の処理
					for (int h = 0; h < supportUnitList.Count; h++)
					{
						// A locked slot is stored as null with IsReleased false, so every slot
						// keeps its index even without a unit.
						DRDataPlayerUnitInstance unit = supportUnitList[h].IsReleased ? supportUnitList[h].DBData.PlayerUnit : null;
						supportUnitData.SupportUnitList.Add(unit);
						supportUnitData.ReleaseRankList.Add(supportUnitList[h].ReleaseLevel);
						supportUnitData.IsReleaseSlotList.Add(supportUnitList[h].IsReleased);
					}
					
					// 1つのパーティのサポートパーティを格納
					tempSupportUnitDataList.Add(supportUnitData);
				}
				
				// 全てのパーティのサポートパーティを格納
				SupportUnitDataList.Add(tempSupportUnitDataList);
			}
		}
		
		// ユニットの組み合わせシーンでパーティの空を確認するための処理
		public static bool CheckEmptyPartySlot(out List<int> emptyPartyIndexList)
		{
			// Reports parties that are only partly filled. With five slots and three units, 2
			// nulls and 3 units are both under 5, so the index is added; a party with all five
			// slots empty or all five filled is skipped.
			bool isEmpty = false;
			
			emptyPartyIndexList = new List<int>();
			
			for(int i=0; i< PartyUnitList.Count; i++)
			{
				if(PartyUnitList[i].FindAll( data => data == null).Count >= 5)
				{
					continue;
				}
				
				if( PartyUnitList[i].FindAll( data => data != null).Count >= 5)
				{
					continue;
				}
				emptyPartyIndexList.Add(i);
				isEmpty = true;
			}
			
			return  isEmpty;
		}
		
		// パーティ、サポートパーティの差分をチェックする
		public static bool CheckPartyAndSupportUnitDifference(out List<SupportSlot> supportSlotList,ref bool  isSupportFormationDifference)
		{
			// Makes three passes: party members by ID, released support slots, and then whether
			// the focused tab matches the main party's position. supportSlotList gets one entry
			// per support slot that differs, and isSupportFormationDifference is only ever set to
			// true here, never back to false.
			bool isDifference = false;
			
			// パーティ編成に差分があるかどうか
			// サポートユニットに変更があった場合、差分チェック時に差分を取るような同じインスタンスを使用しない
			for(int i=0; i< DRDataManager.Instance.UnitManager.PlayerPartyOrderedList.Count; i++)
			{
				// Stops when the cache holds fewer parties than the live list, so parties added
				// after caching are not compared.
				if(PartyUnitList.Count <= i)
				{
					break;
				}
				
				for(int j =0; j <DRDataManager.Instance.UnitManager.PlayerPartyOrderedList[i].PlayerUnitList.Count;j++)
				{
					// A slot filled on one side and empty on the other counts as a difference;
					// both empty is a match.
					if (PartyUnitList[i][j] == null && DRDataManager.Instance.UnitManager.PlayerPartyOrderedList[i].PlayerUnitList[j] != null) 
					{
						isDifference= true;
						break;
					}
					else if (PartyUnitList[i][j] != null && DRDataManager.Instance.UnitManager.PlayerPartyOrderedList[i].PlayerUnitList[j] == null) 
					{
						isDifference= true;
						break;
					}
					else if (PartyUnitList[i][j] == null && DRDataManager.Instance.UnitManager.PlayerPartyOrderedList[i].PlayerUnitList[j] == null)
					{
						continue;
					}
					else
					{
						// Compares IDs rather than references, so a reloaded instance of the same
						// unit is not a difference.
						if (PartyUnitList[i][j].ID != DRDataManager.Instance.UnitManager.PlayerPartyOrderedList[i].PlayerUnitList[j].ID) 
						{
							isDifference= true;
							break;
						}
					}
				}
				
				if(isDifference)
				{
					break;
				}
			}
			
			// Always assigned, so callers get an empty list when no support slot differs.
			supportSlotList = new List<SupportSlot>();
			// サポートパーティに差分があるかどうか
			int columnNum = 0;
			int rowNum = 0;
			for(int i=0; i < DRDataManager.Instance.UnitManager.PlayerPartyOrderedList.Count; i++)
			{
				if(SupportUnitDataList.Count <= i)
				{
					break;
				}
				// Same partly-filled test as CheckEmptyPartySlot. For such a party, every released
				// support slot is reported with a null unit, whatever the cache holds.
				bool isEmpty = PartyUnitList[i].FindAll( data => data != null).Count < 5 &&
					PartyUnitList[i].FindAll( data => data == null).Count < 5;
				
				for(int z = 0; z <  DRDataManager.Instance.UnitManager.PlayerPartyOrderedList[i].SupportSlots.Count;z++)
				{
					for(int y = 0; y < DRDataManager.Instance.UnitManager.PlayerPartyOrderedList[i].SupportSlots[z].Count;y++)
					{
						// Locked slots are skipped; only released slots have DBData row and column
						// positions to report.
						if(!DRDataManager.Instance.UnitManager.PlayerPartyOrderedList[i].SupportSlots[z][y].IsReleased)
						{
							continue;
						}
						else
						{
							rowNum = DRDataManager.Instance.UnitManager.PlayerPartyOrderedList[i].SupportSlots[z][y].DBData.SlotRowNumber;
							columnNum = DRDataManager.Instance.UnitManager.PlayerPartyOrderedList[i].SupportSlots[z][y].DBData.SlotColumnNumber;
							
							if(isEmpty)
							{
								isDifference = true;
								isSupportFormationDifference = true;
								supportSlotList.Add(new SupportSlot(DRDataManager.Instance.UnitManager.PlayerPartyOrderedList[i].ID,
								                                    (DRDataPlayerUnitInstance)null, rowNum, columnNum));
								continue;
							}
							else
							{
								// The live slot has a unit and the cache has none, so the slot is
								// reported with null to empty it.
								if(DRDataManager.Instance.UnitManager.PlayerPartyOrderedList[i].SupportSlots[z][y].DBData.PlayerUnit != null &&
								   SupportUnitDataList[i][z].SupportUnitList[y] == null)
								{
									isDifference = true;
									isSupportFormationDifference = true;
									supportSlotList.Add(new SupportSlot(DRDataManager.Instance.UnitManager.PlayerPartyOrderedList[i].ID, (DRDataPlayerUnitInstance)null, rowNum, columnNum));
									continue;
								}
								else if(DRDataManager.Instance.UnitManager.PlayerPartyOrderedList[i].SupportSlots[z][y].DBData.PlayerUnit == null &&
								        SupportUnitDataList[i][z].SupportUnitList[y] != null)
								{
									// The cache has a unit and the live slot is empty, so the
									// cached unit is reported for that row and column.
									isDifference = true;
									isSupportFormationDifference = true;
									supportSlotList.Add(new SupportSlot(DRDataManager.Instance.UnitManager.PlayerPartyOrderedList[i].ID,
									                                    SupportUnitDataList[i][z].SupportUnitList[y], rowNum, columnNum));
									continue;
								}
								else if(DRDataManager.Instance.UnitManager.PlayerPartyOrderedList[i].SupportSlots[z][y].DBData.PlayerUnit == null &&
								        SupportUnitDataList[i][z].SupportUnitList[y] == null)
								{
									continue;
								}
								else
								{
									// Both sides hold a unit, so IDs decide; a different ID
									// reports the cached unit.
									long plID = DRDataManager.Instance.UnitManager.
										PlayerPartyOrderedList[i].SupportSlots[z][y].DBData.
											PlayerUnit.ID;
									
									long supID = SupportUnitDataList[i][z].SupportUnitList[y].ID;
									
									if(plID != supID) {
										isDifference = true;
										isSupportFormationDifference = true;
										supportSlotList.Add(new SupportSlot(DRDataManager.Instance.UnitManager.PlayerPartyOrderedList[i].ID,
										                                    SupportUnitDataList[i][z].SupportUnitList[y], rowNum, columnNum));
									}
								}
							}
						}
					}
				}
			}
			
			// パーティタブの順番が変わっていないかチェック
			if ( FocusPartyData != null )
			{
				// Finds the tab positions of PlayerMainParty and of the focused party by ID. If
				// the party the user was viewing is no longer at the main party's position, the
				// result is a difference.
				List<DRDataParty>	plPartys = DRDataManager.Instance.UnitManager.PlayerPartyOrderedList;
				
				int mainPartyIndex		= 0;	// プレイヤーズパーティのタブ順
				int nowFocusPartyIndex	= 0;	// ユーザが見ていたパーティのタブ順
				for (int i = 0; i < plPartys.Count; i++)
				{
					if (DRDataManager.Instance.UnitManager.PlayerMainParty.ID == plPartys[i].ID)
					{
						mainPartyIndex = i;
					}
					if (FocusPartyData.ID == plPartys[i].ID)
					{
						nowFocusPartyIndex = i;
					}
				}
				
				// タブの配置が変わっていたら差分アリ
				if (mainPartyIndex != nowFocusPartyIndex)
				{
					// This sets only isDifference; a tab-order change leaves
					// isSupportFormationDifference and supportSlotList as they were.
					isDifference = true;
				}
			}
			
			return isDifference;
		}

		// ユニットがパーティ、サポートパーティにセットされているかチェックする
		public static bool CheckPartyOrSupportSetUnit(DRDataPlayerUnitInstance unitData)
		{
			// A null unit returns false at once; otherwise the party cache is searched by ID
			// before the support cache.
			bool isSetUnit = false;

			if(unitData ==null)
			{
				return isSetUnit;
			}
			
			// リストの中でユニットがヒットしたら終了
			for(int i=0; i < PartyUnitList.Count;i++)
			{
				for(int j =0; j < PartyUnitList[i].Count;j++)
				{
					if(PartyUnitList[i][j] == null)
					{
						continue;
					}
					if(PartyUnitList[i][j].ID != unitData.ID)
					{
						continue;
					}
					isSetUnit = true;
					break;
				}
				
				if(isSetUnit)
				{
					break;
				}
			}
			
			if(isSetUnit)
			{
				return isSetUnit;
			}
			
			// リストの中でユニットがヒットしたら終了
			for(int i=0; i < SupportUnitDataList.Count;i++)
			{
				for(int j =0; j < SupportUnitDataList[i].Count;j++)
				{
					// Nulls are skipped inside the predicate, and Find returning null means this
					// member's support list has no unit with that ID.
					if(SupportUnitDataList[i][j].SupportUnitList.Find( data => data != null &&  data.ID == unitData.ID) == null)
					{
						continue;
					}
					isSetUnit = true;
					break;
				}
				
				if(isSetUnit)
				{
					break;
				}
			}
			
			return isSetUnit;
		}
		
		// 削除する指定したユニットがパーティ、サポートパーティ上で使用しているなら削除する
		public static void RemovePartyOrSupportSetUnit(DRDataPlayerUnitInstance unitData)
		{
			//パーティ編成で使用しているなら、リスト上から消す
			for(int i=0; i < PartyUnitList.Count;i++)
			{
				// unitData is not null-checked here, so a null argument throws when the first
				// filled slot's ID is compared.
				for(int j =0; j < PartyUnitList[i].Count;j++)
				{
					if(PartyUnitList[i][j] == null)
					{
						continue;
					}
					if(PartyUnitList[i][j].ID != unitData.ID)
					{
						continue;
					}
					// Removing a party member also empties every support slot attached to that
					// member, because supports hang off slot j.
					PartyUnitList[i][j] = null;
					// サポートが使用されていた場合は、さらにサポートユニットの配置状況を初期化
					if(SupportUnitDataList.Count <= PartyUnitList.Count && SupportUnitDataList[i].Count <= PartyUnitList[i].Count)
					{
						// Clears units only; ReleaseRankList and IsReleaseSlotList keep their
						// values, so the slot stays marked as released.
						for(int k =0; k < SupportUnitDataList[i][j].SupportUnitList.Count; k++)
						{
							SupportUnitDataList[i][j].SupportUnitList[k] = null;
						}
					}
					// Stops after the first match in each party and moves on to the next party.
					break;
				}
			}
			// サポート編成で使用しているなら、リスト上から消す
			for(int i=0; i < SupportUnitDataList.Count;i++)
			{
				// Second pass over supports: in each member's support list, the first slot holding
				// the unit is emptied.
				for(int j =0; j < SupportUnitDataList[i].Count;j++)
				{
					for(int k =0; k < SupportUnitDataList[i][j].SupportUnitList.Count; k++)
					{
						if(SupportUnitDataList[i][j].SupportUnitList[k] == null)
						{
							continue;
						}
						if(SupportUnitDataList[i][j].SupportUnitList[k].ID != unitData.ID)
						{
							continue;
						}
						SupportUnitDataList[i][j].SupportUnitList[k] = null;
						break;
					}
				}
			}
		}
	}

	// サポートユニットに設定するユニットの一時保存用
	public static class SupportUnitData
	{
		/// <summary>
		/// Indexes into SelectPartyUnitData's caches: party, member slot within the party, and
		/// support slot within that member.
		/// </summary>
		public static int NowSelectPartyListIndex =0;
		public static int NowSelectPartyUnitListIndex;
		public static int NowSelectSupportUnitListIndex;
		public static DRDataPlayerUnitInstance SelectReplaceSupportUnitData;
	}

	/// <summary>
	/// ヘルプ画面のカテゴリ選択時に使用する一時データクラス
	/// </summary>
	public static class HelpCategoryData
	{
		// メインのヘルプ項目
		public enum MainHelpCategoryTypeID
		{
			BasicRules, 				// 基本ルール
			GameTechnique,				// ゲーム攻略法
			UsefulInformation,			// お役立ち情報
		}
		
		// メインのヘルプ項目
		public static MainHelpCategoryTypeID MainHelpCategoryType = MainHelpCategoryTypeID.BasicRules;

		// サブのヘルプ項目
		public static SubHelpCategoryTypeID SubHelpCategoryType;
		
		// サブのヘルプ項目
		public enum SubHelpCategoryTypeID
		{
			/// <summary>
			/// Values are counted from 0 in declaration order, so inserting an entry shifts the
			/// number of every entry after it.
			/// </summary>
			AttackAndChange = 0, 		// 基本操作_攻撃と交代
			HeroShot,					// 基本操作_ヒーロー弾
			ShotTimer,					// 基本操作_発射可能タイマー
			RelationshipElement,		// 基本操作_属性相関図
			EnemyAttack,				// バトル_敵の攻撃
			HpRecovery,					// バトル_HP最大回復
			SkillGauge,					// バトル_スキルゲージ
			Endline,					// バトル_デッドライン
			EnemyShot,					// バトル_敵の弾
			Party,						// ゲームの進め方_パーティ
			PartyFormation,				// ゲームの進め方_ユニットの組み合わせ
			ReinforcedSynthetic,		// ゲームの進め方_強化合成
			Skill,						// ゲームの進め方_スキル
			LeaderSkill,			    // ゲームの進め方_リーダースキル
			Combo,						// ゲームの進め方_コンボ
			Mission,					// ゲームの進め方_ミッション
			SkillType,					// ゲームの進め方_スキルタイプ
			Helper,						// 友達機能_ヘルパー
			LoginBonus,					// 友達機能_ログインボーナス
			RankUp,						// 友達機能_ランクアップ
			Friend,						// ゲームの進め方_フレンド
			FriendPoint,				// ゲームの進め方_フレンドポイント
			Ticket,						// ゲームの進め方_チケット
			SyntheticElementBonus,		// ゲームの進め方_属性ボーナス
			EvolutionSynthetic, 		// ゲームの進め方_進化合成
			ReincarnationSynthetic,		// ゲームの進め方_輪廻合成
			SkillLevelUp,   			// ゲームの進め方_スキルレベルアップ
			SpecialQuest,				// 友達機能_ヘルプ
			FriendQuest,				// 友達機能_フレンドクエスト
			FavoriteRegistration,		// 基本操作_お気入り登録
			SpecialClearingConditions,	// 基本操作_特定クリア条件
			YourID,						// 友達機能_あなたのID
		}
	}

	/// <summary>
	/// 削除するフレンドの情報データクラス
	/// </summary>
	public static class DeleteFriendUserData
	{
		/// <summary>削除対象のフレンド情報</summary>
		public static DRDataFriend FriendUserData;

		/// <summary>削除対象のフレンド情報をリセットします</summary>
		public static void ResetDeleteFriendUserData()
		{
			FriendUserData = null;
		}
	}

	/// <summary>
	/// 現在見ているフレンドの情報データクラス
	/// </summary>
	public static class FriendMenuPropearty
	{
		/// <summary>情状がオススメ機能OFFかのチェック</summary>
		public static bool IsLastApproval = true;
		
		/// <summary>フレンドの詳細から、ユニットモデル詳細に遷移したか</summary>
		public static bool IsMoveToUnitDetailFromFriendDetail = false;
		
		/// <summary>現在見ているフレンド情報</summary>
		public static DRDataFriend WatchDetailFriendData;

		/// <summary>前回のシーン名</summary>
		public static string PreviousSceneName = string.Empty;

		/// <summary>フレンド一覧の前回のシーン名</summary>
		public static string FriendListPreviousSceneName = string.Empty;
	}
	
	/// <summary>
	/// ユニット選択画面の情報データクラス
	/// </summary>
	public static class SelectDetailUnitData
	{
		/// <summary>前回のシーン名</summary>
		public static string PreviousSceneName = string.Empty;

		/// <summary>所持ユニットのユニット詳細</summary>
		private static DRDataPlayerUnitInstance PlayerUnitDetail;
		/// <summary>図鑑のユニット詳細</summary>
		private static DRDataPlayerUnitBase PictorialBookUnitDetail;

		/// <summary>フレンド機能でのユニット詳細か</summary>
		public static bool IsFriendUnit = false;

		/// <summary>ユニットの詳細データをリセットします</summary>
		public static void ResetDetailData()
		{
			// IsFriendUnit is not reset here; it keeps the value from the last setter.
			PreviousSceneName = string.Empty;
			PlayerUnitDetail = null;
			PictorialBookUnitDetail = null;
		}

		/// <summary>ゲット済みユニットの詳細データを設定します</summary>
		/// <param name="sceneName">シーン</param>
		/// <param name="unitData">ユニット情報</param>
		/// <param name="isFriendUnit">フレンド機能でのユニット詳細か</param>
		public static void SetPlayerUnitDetail( string sceneName ,DRDataPlayerUnitInstance unitData, bool isFriendUnit)
		{
			// Setting an owned unit clears the encyclopedia detail, so at most one of the two
			// detail fields is non-null.
			PreviousSceneName = sceneName;
			PlayerUnitDetail = unitData;
			PictorialBookUnitDetail = null;
			IsFriendUnit = isFriendUnit;
		}
		
		/// <summary>図鑑未取得ユニットの詳細データを設定します</summary>
		/// <param name="sceneName">シーン</param>
		/// <param name="unitData">ユニット情報</param>
		public static void SetPictorialBookUnitDetail( string sceneName ,DRDataPlayerUnitBase unitData)
		{
			// The encyclopedia variant always clears IsFriendUnit along with the owned-unit
			// detail.
			PreviousSceneName = sceneName;
			PlayerUnitDetail = null;
			PictorialBookUnitDetail = unitData;
			IsFriendUnit = false;
		}

		/// <summary>所持ユニットのユニット詳細データを取得します</summary>
		/// <returns>所持ユニットのユニット情報、nullの場合図鑑未取得ユニット</returns>
		public static DRDataPlayerUnitInstance GetPlayerUnitDetail()
		{
			return PlayerUnitDetail;
		}

		/// <summary>図鑑未取得ユニットのユニット詳細データを取得します</summary>
		/// <returns>図鑑未取得ユニットのユニット情報、nullの場合所持ユニット</returns>
		public static DRDataPlayerUnitBase GetPictorialBookUnitDetail()
		{
			return PictorialBookUnitDetail;
		}
	}
	
	/// <summary>
	/// 装備選択画面の情報データクラス
	/// </summary>
	public static class SelectDetailEquipmentData
	{
		/// <summary>前回のシーン名</summary>
		public static string PreviousSceneName = string.Empty;

		/// <summary>装備の詳細情報</summary>
		private static DRDataUserEquipment EquipmentData;

		/// <summary>装備の詳細データをリセットします</summary>
		public static void ResetDetailData()
		{
			PreviousSceneName = string.Empty;
			EquipmentData = null;
		}

		/// <summary>装備の詳細データを設定します</summary>
		/// <param name="sceneName">シーン名</param>
		/// <param name="equipmentData">装備情報</param>
		public static void SetEquipmentDetail( string sceneName , DRDataUserEquipment equipmentData)
		{
			// Overwrites both fields; ResetDetailData puts them back to empty and null.
			PreviousSceneName = sceneName;
			EquipmentData = equipmentData;
		}

		/// <summary>装備の詳細データを取得します</summary>
		/// <returns>装備情報</returns>
		public static DRDataUserEquipment GetEquipmentDetail()
		{
			return EquipmentData;
		}
	}

	/// <summary>
	/// クエスト選択の一時データを扱います
	/// </summary>
	public static class DRQuestSelectData
	{
		/// <summary>選択しているクエストカテゴリ</summary>
		public static DRDataQuestCategory SelectQuestCategoryData;
		/// <summary>選択しているクエストグループ</summary>
		public static DRDataQuestGroup SelectQuestGroupData;
		/// <summary>選択しているクエスト</summary>
		public static DRDataQuest SelectQuestData;
		/// <summary>選択したお宝クエスト</summary>
		public static DRDataQuest SelectTreasureQuestData;

		/// <summary>遷移前のシーンウィンドウ名</summary>
		public static string PrevSceneName = string.Empty;
		/// <summary>戻るクエスト結果終了時のシーンウィンドウ名</summary>
		public static string QuestFinishBackSceneName = string.Empty;
		/// <summary>戻ると次のクエスト結果終了時のシーンウィンドウ名</summary>
		public static string GateQuestResultFinishBackSceneName = string.Empty;


		/// <summary>遷移前のシーン名を切り替えます</summary>
		/// <param name="Name">シーン名</param>
		public static void UpdatePrevSceneName(string Name)
		{
			PrevSceneName = Name;
		}
	}

	public static class DRHelperSelectData
	{
		/// <summary>ヘルパーとフレンド関係が成立したか、ワンタッチゲート等でマップに移動する必要があるか、判定に使います</summary>
		public static bool bNeedMoveMap = false;	// true:マップに移動する false:必要なし

		/// <summary>選択しているヘルパー</summary>
		public static DRDataPlayer SelectPlayerData;

		/// <summary>選択しているヘルパーのユニット</summary>
		public static DRDataPlayerUnitInstance SelectPlayerUnitData;

		/// <summary>選択したヘルパーがフレンドか</summary>
		public static bool SelectPlayerIsFriend;

		/// <summary>遷移前のシーンウィンドウ名</summary>
		public static string PrevSceneName = string.Empty;

		/// <summary>遷移前のシーンウィンドウ名を切り替えます</summary>
		/// <param name="Name">遷移前のシーンウィンドウ名</param>
		/// <param name="bMapMove">ヘルパーとフレンド関係が成立したか、ワンタッチゲート等でマップに移動する必要があるか</param>
		public static void UpdatePrevSceneName(string Name, bool bMapMove)
		{
			// Sets the scene name and the map-move flag together, so both always come from the
			// same call.
			PrevSceneName = Name;
			bNeedMoveMap = bMapMove;
		}
	}

	/// <summary>
	/// 一つ前のシーン履歴データクラス
	/// </summary>
	public static class DRSceneNameHistory
	{
		/// <summary>一つ前のシーン</summary>
		public static string PrevSceneName = string.Empty;
		/// <summary>現在のシーン</summary>
		public static string NowSceneName = Application.loadedLevelName;
	}
	
	/// <summary>
	/// 種族/属性/タイプ/がどのカテゴリで選択されたのかを記録
	/// </summary>
	public static class DRSelectHelpCategory
	{
		/// <summary>選択したカテゴリ名</summary>
		public static string SelectCategoryName = string.Empty;
	}
	
	/// <summary>
	/// ユニット上限超過シーンが呼ばれていた時に、シーン遷移先を記録しておく
	/// </summary>
	public static class UnitCheckData
	{
		// ユニット上限超過判定でNGだった時の行き先シーン名を保存
		public static string UnitOverNextSceneName = string.Empty;
	}
	
	/// <summary>
	/// ダウンロードシーンで使用する一時データクラス
	/// </summary>
	public static class DownloadData
	{
		/// <summary>
		/// ダウンロード中のマスターデータが、最後に更新された事を通知されたサーバー上の時間
		/// </summary>
		public static DateTime LastUpdateMasterServerTime = DateTime.MinValue;
		
		/// <summary>ダウンロードが必要なリソースの数</summary>
		public static int ShouldSoundDownloadResourcesCount = 0;
		
		//更新が必要なマスタテーブル一覧
		public static List<string> MasterTableNames = null;
		
		//ダウンロードするリソースのディクショナリ
		public static Dictionary<string, object> DownloadResources = null;
		
		//サーバー上のマスターテーブルの最終更新時間を格納したディクショナリ
		public static Dictionary<string, DateTime> ServerMasterTableUpdateDict = null;
		
		//キャッシュ上のマスターテーブルの最終更新時間を格納したディクショナリ
		public static Dictionary<string, DateTime> LocalMasterTableUpdateDict = null;
	}
	
	/// <summary>
	/// 通信で使用する一時データクラス
	/// </summary>
	public static class Network
	{
		/// <summary>
		/// 汎用暗号化キー
		/// </summary>
		public static string SecretCode = null;

		/// <summary>
		/// クライアントのグローバルIPアドレス
		/// </summary>
		public static string GlobalIpAddress = null;
		
		/// <summary>
		/// クエスト完了端末認証キー
		/// </summary>
		public static string QuestKey = null;
		
		/// <summary>
		/// ミッション達成通知情報が届いていたか判定
		/// </summary>
		public static Queue<long> AchievedMissionIDs = new Queue<long>();

		/// <summary>直近のクエストで受け取ったエールの回数</summary>
		public static int ReceiveYellCountDuringLastBattle = 0;
		
		/// <summary>取得したエールの回数</summary>
		public static int YellCount;

		/// <summary>取得したプレゼントの回数</summary>
		public static int PresentCount;
		
		/// <summary>取得したシリアルコードの回数</summary>
		public static int SerialCodeCount;
	}
	
	/// <summary>
	/// シーン履歴を持たせる為のクラス
	/// </summary>
	public static class SceneSchedule
	{
		/// <summary>
		/// シーン履歴を保存しているリスト
		/// </summary>
		public static Queue<string> Scenes = null;
		/// <summary>クエスト中断機能で、シーンスケジュールのフローに突入しているか判定する</summary>
		public static EQuestResumeState QuestResumeState;
	}
	
	/// <summary>
	/// サポート編成シーンから、クエスト選択などに遷移する際に使用している
	/// </summary>
	public static class SupportData
	{
		// ひとつ前の戻り先
		public static string PreviousSceneName = string.Empty;
	}

	/// <summary>
	/// ガチャトップ画面に使用する一時データクラス
	/// </summary>
	public static class GachaTopData
	{
		/// <summary>シーン開始時に選択するガチャのインデックス</summary>
		private static int startSceneSelectGachaIndex = 1;	// 起動時は１（千里輪廻）

		// 強制的にSelectGachaIndexをパラメータ値に変更するパターン
		public static bool  IsForcingSelectGachaIndex = false;	//この変数がtrueで遷移すると　SceneSelectGachaIndexを使用して強制的にガチャ押下したという動きを行います
		/// <summary>
		/// The gacha table to use when IsForcingSelectGachaIndex makes the selection on its own.
		/// </summary>
		public static DRData.DRDataGachaTable NowSelectActiveRareGachaTableData = null;//このガチャテーブルのデータを使用する
		public static DRData.EGachaConsumptionAmountConsumeType NowSelectActiveRareGachaConsumeType;//このガチャテーブルのデータを使用する

		/// <summary>シーン開始時に選択するガチャのインデックス</summary>
		public static int StartSceneSelectGachaIndex
		{
			// Plain get/set around the private field; the value is not checked against the number
			// of gacha entries.
			get {return startSceneSelectGachaIndex;}
			set
			{
				startSceneSelectGachaIndex = value; 
			}
		}

		/// <summary>現在のかけら・魂交換の状態</summary>
		private static EExchangeType currentFragmentSoulTabType;
		/// <summary>現在のかけら・魂交換の状態</summary>
		public static EExchangeType CurrentFragmentSoulTabType
		{
			get { return currentFragmentSoulTabType; }
			set { currentFragmentSoulTabType = value; }
		}
	}
	
	/// <summary>
	/// ガチャ結果シーンに使用する一時データクラス
	/// </summary>
	public static class GachaResultData
	{
		//ガチャで手に入れた順のユニットリスト
		public static List<DRDataPlayerUnitInstance> GachaResultUnitList = new List<DRDataPlayerUnitInstance>();
		/// <summary>
		/// Set to the first unit by SetUnitGacha and to null by SetEquipmentGacha.
		/// </summary>
		public static DRDataPlayerUnitInstance GachaGetDetailUnitData;
		
		//ガチャで手に入れた順の装備リスト
		public static List<DRDataUserEquipment> GachaResultEquipmentList = new List<DRDataUserEquipment>();
		/// <summary>
		/// Set to the first equipment by SetEquipmentGacha and to null by SetUnitGacha;
		/// IsNewEquipment dereferences it.
		/// </summary>
		public static DRDataUserEquipment Equipment {get; set;}
		//ガチャで手に入れた順の装備リスト
		public static DRDataGachaTable TicketContinuityGachaTableData = null;

		//ガチャの停止ボタンを表示する必要があるかのフラグ
		public static bool StopUnitIconRotate = false;
		
		//回転が終わったアイコンの数
		public static int FinishRotateUnitIconCount = 0;
		
		//選択したガチャの種類
		public static SelectGachaTypeID SelectGachaType
		{
			get;
			set;
		}

		/// <summary>ガチャ結果に持っていないユニットIDリスト</summary>
		private static List<long> notHaveUnitIdList = new List<long>();
		/// <summary>ガチャ結果に持っていない装備IDリスト</summary>
		private static List<long> notHaveEquipmentIdList = new List<long>();
		/// <summary>通信直前の所持装備リスト</summary>
		private static List<long> preCommunicationEquipmentRecordsList = new List<long>();
		/// <summary>プレゼントリスト</summary>
		static List<DRDataPresent> presents = new List<DRDataPresent>();
		/// <summary>プレゼントリスト</summary>
		public static List<DRDataPresent> Presents
		{
			// Returns the stored list itself, so changes the caller makes show up here.
			get { return presents; }
		}

		//ガチャ種類フラグの更新
		public static void SetUnitGacha(List<DRDataPlayerUnitInstance> unitList)
		{
			// Stores the caller's list reference rather than a copy; an empty list throws at
			// unitList[0]. The equipment list is cleared in place, so a list that was passed to
			// SetEquipmentGacha earlier is emptied for its owner too.
			GachaResultUnitList = unitList;
			GachaGetDetailUnitData = unitList[0];
			FinishRotateUnitIconCount = 0;
			StopUnitIconRotate = false;
			GachaResultEquipmentList.Clear();
			Equipment = null;
		}
		
		//ガチャ種類フラグの更新
		public static void SetEquipmentGacha(List<DRDataUserEquipment> equipmentList)
		{
			// Clears the unit list in place, which also empties a list that was passed to
			// SetUnitGacha earlier, then stores the caller's equipment list reference.
			GachaResultUnitList.Clear();
			GachaGetDetailUnitData = null;
			FinishRotateUnitIconCount = 0;
			StopUnitIconRotate = false;
			GachaResultEquipmentList = equipmentList;
			Equipment = equipmentList[0];
			// Rebuilds the not-owned equipment IDs from the list just stored; an empty list has
			// already thrown at equipmentList[0].
			SetNotHaveEquipmentIdList();
		}

		/// <summary>ガチャ結果に持っていないユニットIDリスト　判定を生成します</summary>
		public static void SetNotHaveUnitIdList()
		{
			notHaveUnitIdList.Clear();
			foreach (var entry in DRDataManager.Instance.UnitManager.EncyclopediaEntryDict.Values)
			{
				// Collects the unit IDs of encyclopedia entries that are not Owned but have a
				// PlayerUnit.
				if (entry.CollectionStatus != ECollectionStatus.Owned && entry.PlayerUnit != null)
				{
					notHaveUnitIdList.Add(entry.PlayerUnit.ID);
				}
			}
		}
		/// <summary>ガチャ結果に持っていない装備IDリスト　判定を生成します</summary>
		public static void SetNotHaveEquipmentIdList()
		{
			notHaveEquipmentIdList.Clear();
			foreach (var equipment in GachaResultEquipmentList)
			{
				// The check uses the master equipment ID, but the user equipment ID is what gets
				// stored, because later lookups use the user equipment ID.
				if (DRDataManager.Instance.EquipmentManager.CheckUserEquipmentRecords(equipment.MasterEquipMent.ID))
				{
					notHaveEquipmentIdList.Add(equipment.ID);
				}
			}
		}

		/// <summary>通信直前の所持装備リスト判定を生成します</summary>
		public static void SetPreCommunicationEquipmentRecordsList()
		{
			preCommunicationEquipmentRecordsList.Clear();
			// Takes a snapshot of the owned equipment master IDs; IsNewEquipment compares against
			// it after the request.
			List<DRDataUserEquipmentRecords> records = DRDataManager.Instance.EquipmentManager.GetAllUserEquipmentRecord();
			foreach (var record in records)
			{
				preCommunicationEquipmentRecordsList.Add(record.EquipmentId);
			}
		}
		
		/// <summary>ガチャ結果に持っていないユニットIDリスト判定から対象のIDを削除します</summary>
		public static void RemoveNotHaveUnitIdList(long id)
		{
			notHaveUnitIdList.Remove(id);
		}
		/// <summary>ガチャ結果に持っていない装備IDリスト判定から対象のIDを削除します</summary>
		public static void RemoveNotHaveEquipmentIdList(long id)
		{
			notHaveEquipmentIdList.Remove(id);
		}
		/// <summary>ガチャ結果に持っていないユニットIDリスト判定から対象のIDがあるかどうか</summary>
		/// <param name="id">ユーザーのユニットID</param>
		/// <returns>true:リストにある false:リストにない</returns>
		public static bool ContainsNotHaveUnitIdList(long id)
		{
			return notHaveUnitIdList.Contains(id);
		}
		/// <summary>ガチャ結果に持っていない装備IDリスト判定から対象のIDがあるかどうか</summary>
		/// <param name="id">ユーザー装備ID</param>
		/// <returns>true:リストにある false:リストにない</returns>
		public static bool ContainsNotHaveEquipmentIdList(long id)
		{
			return notHaveEquipmentIdList.Contains(id);
		}

		/// <summary>ユニットガチャか</summary>
		public static bool IsUnitGacha
		{
			// Every gacha type other than the two equipment ticket types counts as a unit gacha.
			get { return SelectGachaType != SelectGachaTypeID.EquipmentTicketGacha && SelectGachaType != SelectGachaTypeID.EquipmentTicketContinuationGacha; }
		}
		/// <summary>新しい装備か</summary>
		public static bool IsNewEquipment
		{
			// True when Equipment's master ID is missing from the snapshot. If the snapshot was
			// never taken, it is empty and every item counts as new; a null Equipment throws.
			get { return preCommunicationEquipmentRecordsList.FindIndex(e => e == Equipment.MasterEquipMent.ID) == -1; }
		}
		
		/// <summary>プレゼントをセットします</summary>
		/// <param name="_presents">プレゼントリスト</param>
		public static void SetPresents(List<DRDataPresent> _presents)
		{
			// Stores the caller's list reference; RemovePresents then clears that same list in
			// place.
			presents = _presents;
		}
		
		/// <summary>プレゼントをクリアします</summary>
		public static void RemovePresents()
		{
			presents.Clear();
		}
	}

	/// <summary>
	/// 獲得シーン（ユニット、装備）用
	/// </summary>
	public static class ItemAcquisitionSceneData
	{
		/// <summary>獲得したユニットのベースデータ</summary>
		public static DRDataPlayerUnitBase PlayerUnitBase { get; private set; }

		/// <summary>獲得した装備のベースデータ</summary>
		public static DRDataEquipment Equipment { get; private set; }

		/// <summary>獲得したアイテムを確認して次に進む処理</summary>
		public static Action ChangeSceneFunc { get; private set; }

		/// <summary>
		/// 表示するユニットデータをセットします
		/// </summary>
		/// <param name="playerUnitBase">ユニットのベースデータ</param>
		/// <param name="changeSceneFunc">獲得したアイテムを確認して次に進む処理</param>
		public static void Set(DRDataPlayerUnitBase playerUnitBase, Action changeSceneFunc)
		{
			// The two Set overloads exclude each other: setting a unit nulls Equipment, and
			// setting equipment nulls PlayerUnitBase.
			PlayerUnitBase = playerUnitBase;
			Equipment = null;
			ChangeSceneFunc = changeSceneFunc;
		}

		/// <summary>
		/// 表示する装備データをセットします
		/// </summary>
		/// <param name="equipment">装備ベースデータ</param>
		/// <param name="changeSceneFunc">獲得したアイテムを確認して次に進む処理</param>
		public static void Set(DRDataEquipment equipment, Action changeSceneFunc)
		{
			PlayerUnitBase = null;
			Equipment = equipment;
			ChangeSceneFunc = changeSceneFunc;
		}
	}
	
	/// <summary>
	/// 宝探しクエストの情報データクラス
	/// </summary>
	public static class SelectTreasureData
	{
		/// <summary>
		/// 選択しているお宝データ
		/// </summary>
		public static DRDataTreasure SelectTreasure;

		/// <summary>
		/// 選択しているお宝探しクエストデータ
		/// </summary>
		public static DRDataQuest SelectTreasureQuest;

		/// <summary>
		/// サブクエスト用の捜索要請一覧
		/// </summary>
		public static List<DRDataPlayer> SearchSubQuestUserList = new List<DRDataPlayer>();
	}

	/// <summary>
	/// バトル状態のデータを扱う
	/// </summary>
	public static class BattleStatusData
	{

		/// <summary>
		/// ビデオのキャプチャの種類
		/// </summary>
		public enum CapturingType
		{
			NoCapturing,  		// キャプチャしていない
			VideoCapturing,    	// ビデオキャプチャ中
			VideoCapturingUseMic	// ビデオキャプチャ中（マイク使用）
		}
		/// <summary>
		/// Starts at NoCapturing; battle code reads this to know whether, and how, video is being
		/// captured.
		/// </summary>
		public static CapturingType VideoCapturingType = CapturingType.NoCapturing;
	}

	/// <summary>
	/// バトルのクリア時のデータを扱う
	/// </summary>
	public static class BattleClearResultData
	{
		/// <summary>
		/// クリアした時のデータ
		/// </summary>
		public static DRPutQuestResultNetworkData ClearData;


		/// <summary>
		/// 各自のTIPSリンク
		/// ブロークン回避用
		/// </summary>
		public static Queue<string> QuestTipsUrlQueue = new Queue<string>();
	}

	/// <summary>
	/// ユーザ検索時に遷移する際に使用する
	/// </summary>
	public static class SearchUserData
	{
		// 招待IDで検索して見つけたユーザ情報
		public static DRDataPlayer InviteIDSearchFindUser;

		// 招待IDで検索して見つけたユーザ情報リセット
		public static void ResetFindUserData()
		{
			InviteIDSearchFindUser = null;
		}
	}

	public static class NewUserRegistData
	{
		/// <summary>
		/// Same storage as UserName; reading or writing either one sees the same value.
		/// </summary>
		public static string NewUserName;

		public static string UserName
		{
			get { return NewUserName; }
			set { NewUserName = value; }
		}
	}

	/// <summary>
	/// ログインボーナスで使用するデータクラス
	/// </summary>
	public static class BonusData
	{
		/// <summary>昨日以前のログインでログインボーナスを受け取ったか判定する</summary>
		public static bool GotLoginBoardBonus = false;
		/// <summary>累計ログインボーナスを受け取ったか判定する</summary>
		public static bool GotLoginTotalBonus = false;
		
		/// <summary>自分が相手にお助けを行った回数</summary>
		public static int AssistFriendCount = 0;
		/// <summary>普通のフレンドで判定する</summary>
		public static int AssistOtherCount = 0;
		
		/// <summary>ボーナスの獲得判定をクリアします</summary>
		public static void Reset()
		{
			// These fully qualified names refer to the same fields as the short names below; all
			// four flags and counters go back to their start values.
			DRTemporaryGameData.BonusData.GotLoginBoardBonus = false;
			DRTemporaryGameData.BonusData.GotLoginTotalBonus = false;
			AssistFriendCount = 0;
			AssistOtherCount = 0;
		}
	}
	
	/// <summary>
	/// 複数のシーンを跨ぐ時に保持しておきたい一時的なデータの格納用クラス
	/// </summary>
	public static class DataSystem
	{
		#region 臨時孵化
		/// <summary>クォーツ開放クエストで報酬を獲得し、かつRPCが失敗した時に使用される。<br/>保持する文字列は単一のみ</summary>
		public static string[] special_sally_menus;
		#endregion
		
		#region 招待ボーナスに使用
		/// <summary>
		/// 招待されたプレイヤーの場合はtrue
		/// </summary>
		public static bool InvitedFlag;
		#endregion
		
		#region ユーザ検索画面のサマリーを出すかどうかの判定
		/// <summary>
		/// ユーザ情報取得が1回行われた情報を保持する
		// ステージクリア履歴取得や、MyPage、ユーザ検索で履歴を記録しておいて
		// 常にサマリーデータを最新の状態にするためのもの
		/// </summary>
		public static int UserGroup;
		#endregion

		#region QuestGroupCheck使用
		/// <summary> 今までの通算ログイン回数 </summary>
		public static int?	TotalLoginCount			= null;
		
		/// <summary> 今日クリアした日替わりクエストのID </summary>
		public static long[]	cleared_daily_quest_ids = null;
		/// <summary> 今日未クリアの日替わりクエストのID </summary>
		public static long[]	not_cleared_daily_quest_ids = null;
		/// <summary> いまもっている日替わり予定のクエストグループ最終更新時間 </summary>
		public static DateTime? daily_quest_history_update_time = null;
		#endregion

		#region アニバーサリーガチャ(1周年)中の当選者表示

		/// <summary>
		/// Null until filled; readers have to allow for null.
		/// </summary>
		public static WebApi.Common.GachaWinner[] gacha_winners = null;
		#endregion

		#region アニバーサリーガチャ(1周年)中の当選者表示

		/// <summary>
		/// Null until assigned, like the other arrays in this group.
		/// </summary>
		public static string[]	quest_sub_schedules				= null;
		#endregion
	}
		
	/// <summary>
	/// 引き継ぎの秘密の質問で使用するクラス
	/// </summary>
	public static class AccountTransfer
	{
		/// <summary>引き継ぎの秘密の質問リスト</summary>
		public static DRDataDictionary<int,string> SecretQuestionDict = new DRDataDictionary<int,string>();
	}
	
	/// <summary>
	/// 通常クエストのバトルアシストを判断するのに使用する
	/// </summary>
	public static class NormalBattleAssists
	{
		/// <summary>
		/// フレンドのバトルアシストに事前に送った友達のID　各エレメント（左から順に火、水、木、光、闇）の状態管理
		/// </summary>
		public static DRDataDictionary<bool, List<long>> FriendIDDict = new DRDataDictionary<bool,List<long>>();
		/// <summary>
		/// 一般ユーザのバトルアシストに事前に送った友達のID　各エレメント（左から順に火、水、木、光、闇）の状態管理
		/// </summary>
		public static DRDataDictionary<bool, List<long>> OtherIDDict = new DRDataDictionary<bool,List<long>>();
	}
	
	
	/// <summary>
	/// 日付変更を判断する上で使用する情報
	/// </summary>
	public static class DateChangeCheck
	{
		/// <summary>開発で日付変更を試したい時はtrue</summary>
		//ガチャトップシーンで「オススメ機能」がONOFFに関わらず強制的に日付変更が必要。ここをtrueにすれば良い。
		//上記をするとフレンドのオススメ機能チェックボックスが入っていても日付が変わると入るボタンが押せない
		public static bool DebugDateChange = false;
	}
	
	/// <summary>
	/// リソースマニフェスト情報
	/// </summary>
	public static class ResourceManifestInfo
	{
		/// <summary>端末に保存しているファイルのディクショナリ</summary>
		public static Dictionary<string, string> SavedFileDict = null;
	}

	/// <summary>
	/// 通常クエスト・強化クエスト・チュートリアルクエストで流す広告に使用するクラス
	/// </summary>
	public static class Advertisement
	{
		/// <summary>受信した広告の一覧</summary>
		public static List<Banner> Banners = new List<Banner>();

		/// <summary>
		/// 広告のバナーを保持する
		/// </summary>
		public class Banner
		{
			/// <summary>広告を押したら開くurl</summary>
			public string url;

			/// <summary>広告のバナーのパス</summary>
			public string bannerPath;

			/// <summary>コンストラクタ</summary>
			/// <param name="url">広告を押したら開くurl</param>
			/// <param name="bannerPath">広告のバナーのパス</param>
			public Banner(string url, string bannerPath)
			{
				this.url = url;
				this.bannerPath = bannerPath;
			}
		}

		/// <summary>タイトルで広告を見たか（ここを通ったらtrue）</summary>
		public static bool ViewTitleBanner = false;
	}

	/// <summary>
	/// 音を追加数リソースを扱う
	/// </summary>
	public static class AddSoundData
	{
		/// <summary>
		/// Sound paths appended for later loading; nothing in this class clears the list.
		/// </summary>
		public static List<string> AddSoundPathList = new List<string>();
	}

	/// <summary>
	/// バトルリザルト時の新たに加わるユニットを扱う
	/// </summary>
	public static class BattleResultNewGetUnitData
	{
		/// <summary>
		/// The unit newly gained at battle result; it keeps its value until reassigned.
		/// </summary>
		public static DRData.DRDataPlayerUnitBase NewUnitData;
	}

	/// <summary>
	/// 事前に読み込んでおくリソースのパス(GameAssets以下)
	/// </summary>
	public static class PreLoadPathData
	{
		/// <summary>
		/// All three lists start as null and must be assigned before anything iterates over them.
		/// </summary>
		public static List<string> PrefabPathList = null;
		public static List<string> AnimationPathList = null;
		public static List<string> ScriptableObjectPathList = null;
	}
}
