/*
 * Saves a snapshot of a battle in progress to the PreviewLabs key-value store and later rebuilds
 * it as read-only resume objects plus a set of boolean flags. Save calls Reset and records the
 * type. A New save then writes only the type and a random key. Other types clear the store, write
 * each section under short prefixed keys and flush. Load calls Reset, reads the file back section
 * by section and raises one flag for each subsystem that must restore itself. All state is static
 * and shared, and IsResume reports true until every flag is set back to false.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using PreviewLabs;
using PlayerPrefs = PreviewLabs.PlayerPrefs;


// BattleResume管理クラス（static).
public static class DRBattleResumeManager
{

	#region ResumeData

	/// <summary>
	/// Holds the wave-level values that LoadWave reads back. Every setter is private, so the object
	/// cannot change once it is built.
	/// </summary>
	public class WaveResumeData
	{
		public WaveResumeData(int nowTournament, int nowLoopCount, float nextBs, long[] bsLot, bool isResumeHlpWv, bool isCreateHlpWv)
		{
			this.NowTournament = nowTournament;
			this.NowLoopCount = nowLoopCount;
			this.WaitBattleScheduleTime = nextBs;
			// LoadWave passes null when the saved count is zero or less, and that null becomes an
			// empty array here. Readers of BattleScheduleLotArray can therefore take its Length
			// without checking for null.
			this.BattleScheduleLotArray = bsLot == null ? new long[ 0 ] : bsLot;
			this.IsResumeHelperWave = isResumeHlpWv;
			this.IsCreateHelperWave = isCreateHlpWv;
		}
		
		public int NowTournament { get; private set; }
		public int NowLoopCount { get; private set; }
		public float WaitBattleScheduleTime { get; private set; }
		public long[] BattleScheduleLotArray { get; private set; }
		public bool IsResumeHelperWave { get; private set; }
		public bool IsCreateHelperWave { get; private set; }
		
		/// <summary>
		/// SaveWave writes each of these keys and LoadWave reads it under exactly the same string.
		/// Renaming one would stop files that are already saved from loading that field.
		/// </summary>
		public const string KeyNowTournament = "wNT";		//int.
		public const string KeyNowLoopCount = "WNL";		//int
		public const string KeyWaitBattleScheduleTime = "wBST";		//float.
		public const string KeyBattleScheduleLotArray = "wBSL";		//longArray.
		public const string KeyIsResumeHelperWave = "wRHW";		//bool.
		public const string KeyIsCreateHelperWave = "wCHW";		//bool.

		/// <summary>
		/// LoadWave reads this count first and then reads that many schedule IDs, so it has to
		/// agree with the array written beside it.
		/// </summary>
		public const string KeyBattleScheduleLotCount = "wBSLC";
		/// <summary>
		/// Used in CreateFile, SaveWave, LoadData and LoadWave.
		/// </summary>
		public const string KeyBattleResumeType = "wBRT";
	}
	
	/// <summary>
	/// Player-side snapshot built by LoadPlayer. The array arguments are kept as the same
	/// references, not copies. LoadPlayer passes arrays of six, one for each player controller
	/// slot.
	/// </summary>
	public class PlayerResumeData
	{
		public PlayerResumeData(int hp, float[] activeGauge, bool[] isAct, float[] skillGauge, 
		                        float[] shieldBaseTime, float[] shieldRemainTime, float[] shieldReduceRatio, 
		                        int combo, float comboRemainTime, float comboDecreaseStayTime, 
		                        bool isFever, float feverTime, 
		                        int activePlayerId, 
		                        float[] powerUpValue, float[] powerUpBaseTime, bool[] isPowerUpWeakness, float[] powerUpRemainTime, 
		                        int exp, int continueCount, long elapsedTicks)
		{
			this.Hp = hp;
			this.ActiveGaugeArray = activeGauge;
			this.IsActiveFlagArray = isAct;
			this.SkillGaugeArray = skillGauge;
			this.ShieldBaseTime = shieldBaseTime;
			this.ShieldRemainTime = shieldRemainTime;
			this.ShieldReduceRatio = shieldReduceRatio;
			this.ComboCount = combo;
			this.ComboRemainTime = comboRemainTime;
			this.ComboDecreaseStayTime = comboDecreaseStayTime;
			this.IsFever = isFever;
			this.FeverTimeGauge = feverTime;
			this.FeverActivePlayerID = activePlayerId;
			this.PowerUpValue = powerUpValue;
			this.PowerUpBaseTime = powerUpBaseTime;
			this.IsPowerUpWeakness = isPowerUpWeakness;
			this.PowerUpRemainTime = powerUpRemainTime;
			this.Exp = exp;
			this.ContinueCount = continueCount;
			this.ElapsedTicks = elapsedTicks;
		}
		
		public int Hp { get; private set; }
		public float[] ActiveGaugeArray { get; private set; }
		public bool[] IsActiveFlagArray { get; private set; }
		public float[] SkillGaugeArray { get; private set; }
		public float[] ShieldBaseTime { get; private set; }
		public float[] ShieldRemainTime { get; private set; }
		public float[] ShieldReduceRatio { get; private set; }
		public int ComboCount { get; private set; }
		public float ComboRemainTime { get; private set; }
		public float ComboDecreaseStayTime { get; private set; }
		public bool IsFever { get; private set; }
		public float FeverTimeGauge { get; private set; }
		public int FeverActivePlayerID { get; private set; }
		public float[] PowerUpValue { get; private set; }
		public float[] PowerUpBaseTime { get; private set; }
		public bool[] IsPowerUpWeakness { get; private set; }
		public float[] PowerUpRemainTime { get; private set; }
		public int Exp { get; private set; }
		public int ContinueCount { get; private set; }
		public long ElapsedTicks { get; private set; }

		/// <summary>
		/// SavePlayer writes under these keys. For the array keys, LoadPlayer reads one element at
		/// a time by appending the index 0 to 5, so element 2 of the skill gauge comes from "pSG2".
		/// </summary>
		public const string KeyHp = "pHP";		//int.
		public const string KeyActiveGauge = "pAG";		//float配列.
		public const string KeyActiveFlag = "pAF";		//bool配列.
		public const string KeySkillGauge = "pSG";		//float配列.
		public const string KeyShieldBaseTime = "pSBT";		//float配列.
		public const string KeyShieldRemainTime = "pSRT";	//float配列.
		public const string KeyShieldReduceRatio = "pSRR";	//float配列.
		public const string KeyComboCount = "pCC";		//int.
		public const string KeyComboRemainTime = "pCRT";	//float.
		public const string KeyComboDecreaseStayTime = "pCDST";	//float.
		public const string KeyIsFever = "pIF";		//bool.
		public const string KeyFeverTimeGauge = "pFTG";		//float.
		public const string KeyFeverActivePlayerID = "pFID";	//int.
		public const string KeyPowerUpValue = "pPV";	//float配列.
		public const string KeyPowerUpBaseTime = "pPBT";	//float配列.
		public const string KeyPowerUpWeekness = "pPWN";	//bool配列.
		public const string KeyPowerUpRemainTime = "pPRT";	//float配列.
		public const string KeyExp = "pEXP";		// Int.
		public const string KeyContinueCount = "pCTN";
		public const string KeyElapsedTicks = "pET";
	}

	/// <summary>
	/// Enemy snapshot stored as parallel lists. Index i of MyNumber, Hp, PosX, PosZ, AbilityID,
	/// UseAbilityIndex, the three lot lists, IsBossHelper and Element all describe the same enemy,
	/// because AddEnemyResumeData appends to each list once per call. Shield, skill and
	/// defense-down entries live in their own lists and are matched to an enemy through MyNumber,
	/// not through list position.
	/// </summary>
	public class EnemyResumeData
	{
		/// <summary>
		/// num only sets the starting capacity of each list. The lists still start empty and grow
		/// past num if more enemies are added.
		/// </summary>
		public EnemyResumeData(int num)
		{
			this.MyNumber               = new List<int>(    num);
			this.Hp                     = new List<int>(    num);
			this.PosX                   = new List<float>(  num);
			this.PosZ                   = new List<float>(  num);
			this.AbilityID              = new List<long>(   num);
			this.UseAbilityIndex        = new List<int>(   num);
			this.LotAbilityIdArray      = new List<long[]>( num);
			this.LotPriorityArray       = new List<int[]>(  num);
			this.LotCountArray          = new List<int[]>(  num);
			this.IsBossHelper           = new List<bool>(   num);
			
			this.IsActiveSupport        = false;
			this.ActiveSupportEnemyHp   = 0;
			this.ReserveSupportCount    = 0;
			
			this.EnemyShieldData        = new List<EnemyShieldResumeData>(num);
			this.EnemySkillData         = new List<EnemySkillResumeData>( num);
			// -1 marks that no coop parent was loaded. IsCoopParent compares against this value,
			// and LoadData treats any value of 0 or more as a coop skill to resume.
			this.CoopParentMyNumber     = -1;
			this.CoopMemberMyNumber     = new List<int>(    num);
			this.IsSetFeverSkill        = false;
			this.IsSetHelperEscapeSkill = false;
			this.EnemyDefenseDownData   = new List<EnemyDefenseDownResumeData>(num);

			this.Element                = new List<int>(num);
		}

		public List<int>   MyNumber        { get; private set; }
		public List<int>   Hp              { get; private set; }
		public List<float> PosX            { get; private set; }
		public List<float> PosZ            { get; private set; }
		public List<long>  AbilityID       { get; private set; }
		public List<int>   UseAbilityIndex { get; private set; }
		public List<long[]> LotAbilityIdArray { get; private set; }
		public List<int[]>  LotPriorityArray { get; private set; }
		public List<int[]>  LotCountArray { get; private set; }
		public List<bool>  IsBossHelper    { get; private set; }
		public bool        IsActiveSupport      { get; private set; }
		public int         ActiveSupportEnemyHp { get; private set; }
		public int         ReserveSupportCount  { get; private set; }
		public List<EnemyShieldResumeData>  EnemyShieldData        { get; private set; }
		public List<EnemySkillResumeData>   EnemySkillData         { get; private set; }
		public int     CoopParentMyNumber     { get; private set; }
		public List<int>    CoopMemberMyNumber     { get; private set; }
		public bool    IsSetFeverSkill        { get; private set; }
		public bool    IsSetHelperEscapeSkill { get; private set; }
		/// <summary>
		/// This stays null unless SetEnemyBlackCurtainSkillResumeData runs, and LoadData checks for
		/// null before it reads any field.
		/// </summary>
		public EnemyBlackCurtainSkillResumeData EnemyBlackCurtainData { get; private set; }
		public List<EnemyDefenseDownResumeData> EnemyDefenseDownData { get; private set; }
		public List<int> Element { get; private set; }

		/// <summary>
		/// Appends one enemy to every parallel list in a single call, which keeps all the lists the
		/// same length. The lot lists are copied into new arrays. A null list stays null rather
		/// than becoming an empty array, so readers must check each lot entry for null.
		/// </summary>
		public void AddEnemyResumeData(int myNumber, int hp, float posx, float posz, long abId, int useAbilityIndex, List<long> abilityId, List<int> priority, List<int> count, bool isBossHelper, int element)
		{
			this.MyNumber.Add(    myNumber);
			this.Hp.Add(          hp);
			this.PosX.Add(        posx);
			this.PosZ.Add(        posz);
			this.AbilityID.Add(   abId);
			this.UseAbilityIndex.Add( useAbilityIndex );
			this.LotAbilityIdArray.Add(abilityId == null ? null : abilityId.ToArray() );
			this.LotPriorityArray.Add( priority == null ? null : priority.ToArray() );
			this.LotCountArray.Add(    count    == null ? null : count.ToArray()    );
			this.IsBossHelper.Add(isBossHelper);
			this.Element.Add(element);
		}
		
		/// <summary>
		/// These values are overwritten, not appended, so only one support-enemy state is kept.
		/// </summary>
		public void SetSupportEnemyResumeData(bool isActive, int hp, int reserveCount)
		{
			this.IsActiveSupport = isActive;
			this.ActiveSupportEnemyHp = hp;
			this.ReserveSupportCount  = reserveCount;
		}
		
		public void AddEnemyShieldResumeData(int myNumber, int ele, float baseTime, float remainTime, float reduceRatio)
		{
			this.EnemyShieldData.Add(new EnemyShieldResumeData(myNumber, ele, baseTime, remainTime, reduceRatio ) );
		}
		
		public void AddEnemySkillResumeData(int myNumber, long skillId, float baseTime, float remainTime)
		{
			this.EnemySkillData.Add(new EnemySkillResumeData(myNumber, skillId, baseTime, remainTime));
		}
		
		public void AddEnemyDefenseDownResumeData(int myNumber, float baseTime, float remainTime, float ratio)
		{
			this.EnemyDefenseDownData.Add(new EnemyDefenseDownResumeData(myNumber, baseTime, remainTime, ratio));
		}
		
		/// <summary>
		/// A null member list leaves the current list in place, which is the empty list from the
		/// constructor unless an earlier call replaced it. A non-null list is stored as the same
		/// reference, not copied.
		/// </summary>
		public void SetEnemyCoopSkillResumeData(int parentMyNumber, List<int> coopMemberMyNumber)
		{
			this.CoopParentMyNumber = parentMyNumber;
			if (coopMemberMyNumber != null)
			{
				this.CoopMemberMyNumber = coopMemberMyNumber;
			}
		}
		
		/// <summary>
		/// Replaces any earlier black-curtain entry, so at most one is held.
		/// </summary>
		public void SetEnemyBlackCurtainSkillResumeData(int myNumber, long skillId, float remainTime)
		{
			this.EnemyBlackCurtainData = new EnemyBlackCurtainSkillResumeData(myNumber, skillId, remainTime);
		}
		
		public void SetEnemyForceSkillResumeData(bool isFever, bool isEscape)
		{
			this.IsSetFeverSkill        = isFever;
			this.IsSetHelperEscapeSkill = isEscape;
		}
		
		/// <summary>
		/// Linear search that returns the first position whose MyNumber matches, or -1 when none
		/// does. The result can index every parallel list. With MyNumber [5, 9, 12], GetIndex(9)
		/// gives 1 and GetIndex(7) gives -1.
		/// </summary>
		public int GetIndex(int myNumber)
		{
			for (int i = 0; i < this.MyNumber.Count; i++)
			{
				if (this.MyNumber[ i ] == myNumber)
				{
					return i;
				}
			}
			return -1;
		}
		
		/// <summary>
		/// Same search over the shield list. Its result indexes EnemyShieldData only and is
		/// unrelated to GetIndex, because enemies without a shield have no entry there.
		/// </summary>
		public int GetShieldIndex(int myNumber)
		{
			for (int i = 0; i < this.EnemyShieldData.Count; i++)
			{
				if (this.EnemyShieldData[ i ].MyNumber == myNumber)
				{
					return i;
				}
			}
			return -1;
		}
		
		/// <summary>
		/// Returns the first skill entry for the enemy, or -1. Skill entries are loaded only for
		/// WaitPhase and Deadline, so for every other type this always returns -1.
		/// </summary>
		public int GetSkillIndex(int myNumber)
		{
			for (int i = 0; i < this.EnemySkillData.Count; i++)
			{
				if (this.EnemySkillData[ i ].MyNumber == myNumber)
				{
					return i;
				}
			}
			return -1;
		}
		
		/// <summary>
		/// Returns the first defense-down entry for the enemy, or -1 when it had no debuff at save
		/// time.
		/// </summary>
		public int GetDefenseDownIndex(int myNumber)
		{
			for (int i = 0; i < this.EnemyDefenseDownData.Count; i++)
			{
				if (this.EnemyDefenseDownData[ i ].MyNumber == myNumber)
				{
					return i;
				}
			}
			return -1;
		}
		
		/// <summary>
		/// While CoopParentMyNumber keeps its default of -1, every MyNumber of 0 or more returns
		/// false.
		/// </summary>
		public bool IsCoopParent(int myNumber)
		{
			return (this.CoopParentMyNumber == myNumber);
		}
		
		/// <summary>
		/// Linear scan of the loaded coop member numbers. It returns false when the list is empty,
		/// which it is unless SetEnemyCoopSkillResumeData supplied members.
		/// </summary>
		public bool IsCoopMember(int myNumber)
		{
			for (int i = 0; i < this.CoopMemberMyNumber.Count; i++)
			{
				if (this.CoopMemberMyNumber[ i ] == myNumber)
				{
					return true;
				}
			}
			return false;
		}
		
		/// <summary>
		/// One saved enemy shield. The int element read from the store is cast directly to
		/// DRData.EElement.
		/// </summary>
		public class EnemyShieldResumeData
		{
			public EnemyShieldResumeData(int myNumber, int ele, float baseTime, float remainTime, float reduceRatio)
			{
				this.MyNumber = myNumber;
				this.Element  = (DRData.EElement)ele;
				this.ShieldBaseTime = baseTime;
				this.ShieldRemainTime = remainTime;
				this.ShieldReduceRatio = reduceRatio;
			}

			public int MyNumber { get; private set; }
			public float ShieldBaseTime { get; private set; }
			public float ShieldRemainTime { get; private set; }
			public float ShieldReduceRatio { get; private set; }
			public DRData.EElement Element { get; private set; }

			/// <summary>
			/// Each key has an unpadded running index appended, so the third shield saved has its
			/// remaining time under "esRT2".
			/// </summary>
			public const string KeyMyNumber = "esMY";
			public const string KeyShieldBaseTime = "esBT";		//float.
			public const string KeyShieldRemainTime = "esRT";	//float.
			public const string KeyShieldReduceRatio = "esRR";	//float.
			public const string KeyShieldElement = "esE";		//int.
		}
		
		/// <summary>
		/// One enemy skill that was waiting to fire when the save was made, with its full wait time
		/// and the wait time left.
		/// </summary>
		public class EnemySkillResumeData
		{
			public EnemySkillResumeData(int myNumber, long skillId, float baseTime, float remainTime)
			{
				this.MyNumber = myNumber;
				this.SkillID = skillId;
				this.SkillBaseTime = baseTime;
				this.SkillRemainTime = remainTime;
			}
			
			public int MyNumber { get; private set; }
			public long SkillID { get; private set; }
			public float SkillBaseTime { get; private set; }
			public float SkillRemainTime { get; private set; }
			
			/// <summary>
			/// These keys also take an unpadded running index, so the first waiting skill's ID is
			/// stored under "eaID0".
			/// </summary>
			public const string KeyMyNumber = "eaMY";
			public const string KeySkillID = "eaID";		//long.
			public const string KeySkillBaseTime = "eaBT";		//float.
			public const string KeySkillRemainTime = "eaRT";		//float.
		}
		
		/// <summary>
		/// The single black-curtain effect that was active at save time, with its owner, skill ID
		/// and the act time copied from the effect.
		/// </summary>
		public class EnemyBlackCurtainSkillResumeData
		{
			public EnemyBlackCurtainSkillResumeData(int myNumber, long skillId, float remainTime)
			{
				this.MyNumber = myNumber;
				this.SkillID = skillId;
				this.SkillActTime = remainTime;
			}
			
			public int MyNumber { get; private set; }
			public long SkillID { get; private set; }
			public float SkillActTime { get; private set; }
			
			/// <summary>
			/// These keys are written without an index because a save holds at most one entry.
			/// LoadEnemy tests KeyMyNumber with HasKey to decide whether to build the entry at all.
			/// </summary>
			public const string KeyMyNumber = "ebMY";
			public const string KeySkillID = "ebID";		//long.
			public const string KeySkillActTime = "ebSAT";		//float.
		}
		
		/// <summary>
		/// One active defense debuff on an enemy: its full duration, the time left and its ratio.
		/// </summary>
		public class EnemyDefenseDownResumeData
		{
			public EnemyDefenseDownResumeData(int myNumber, float baseTime, float remainTime, float ratio)
			{
				this.MyNumber = myNumber;
				this.DefenseDownBaseTime = baseTime;
				this.DefenseDownRemainTime = remainTime;
				this.DefenseDownRatio = ratio;
			}

			public int MyNumber { get; private set; }
			public float DefenseDownBaseTime { get; private set; }
			public float DefenseDownRemainTime { get; private set; }
			public float DefenseDownRatio { get; private set; }
			
			/// <summary>
			/// Unpadded running index. SaveEnemy numbers the lesser enemies first and then the
			/// support enemy, so the support enemy's entry always comes last.
			/// </summary>
			public const string KeyMyNumber = "edMY";
			public const string KeyDefenseDownBaseTime = "edBT";		//float.
			public const string KeyDefenseDownRemainTime = "edRT";		//float.
			public const string KeyDefenseDownRatio = "edR";			//float.
		}

		/// <summary>
		/// Per-enemy keys have the enemy's three-digit slot appended, so the fifth saved enemy's HP
		/// is under "eHP004". Lot keys add a second three-digit lot index after the slot.
		/// </summary>
		public const string KeyMyNumber      = "eMY";		//int.
		public const string KeyHp            = "eHP";		//int.
		public const string KeyPosX          = "sPX";
		public const string KeyPosZ          = "ePZ";
		public const string KeyAbilityID     = "eAID";		//long.
		public const string KeyUseAbilityIndex = "eUAIDX";
		public const string KeyLotAbilityID  = "eLAID";
		public const string KeyLotPriority   = "eLP";
		public const string KeyLotCount      = "eLC";
		public const string KeyIsBossHelper  = "eBH";		//bool.
		public const string KeyElement		 = "eE";		//int.
		public const string KeyIsActiveSupport   = "eAS";	//bool.
		public const string KeyActiveSupportEnemyHp   = "eRHP";	//int.
		public const string KeyReserveSupportCount    = "eRSC";	//int.
		
		/// <summary>
		/// The coop parent key is written without an index. Member numbers take an unpadded member
		/// index, such as "eCMMY0" for the first member.
		/// </summary>
		public const string KeyCoopParentMyNumber = "eCPMY";	//int.
		public const string KeyCoopMemberMyNumber = "eCMMY";	//int.
		public const string KeyIsSetFeverSkill        = "eFS";	//bool.
		public const string KeyIsSetHelperEscapeSkill = "eHES";	//bool.

		/// <summary>
		/// These count keys decide how many indexed entries the loaders read. Each must equal the
		/// number of entries actually written under the matching prefix, or the loader reads
		/// missing keys or drops entries.
		/// </summary>
		public const string KeyEnemyDataCount = "eEDC";		//int.
		public const string KeyAbilityLotCount = "eALC";
		public const string KeyCoopMemberCount = "eCMC";	//int.
		public const string KeyShieldCount = "eSC";		//int.
		public const string KeySkillCount = "eSKLC";		// int.
		public const string KeyDefenseDownCount = "eDDC";	//int.
	
	}

	/// <summary>
	/// Drops collected so far, rebuilt by LoadGetItem. The three counts come from the store, and
	/// the Add methods then fill the three lists with one entry per counted drop.
	/// </summary>
	public class GetItemResumeData
	{
		public GetItemResumeData(int gold, int unit, int equip, int item)
		{
			this.GoldCount = gold;
			this.UnitCount = unit;
			this.EquipCount = equip;
			this.ItemCount = item;
			
			// 8 is only the starting capacity; each list grows if there are more drops.
			this.UnitDropData = new List<UnitDropResumeData>(8);
			this.EquipDropData = new List<EquipDropResumeData>(8);
			this.ItemDropData = new List<ItemDropResumeData>(8);
		}
		
		public int GoldCount { get; private set; }
		public int UnitCount { get; private set; }
		public int EquipCount { get; private set; }
		public int ItemCount { get; private set; }

		public List<UnitDropResumeData> UnitDropData { get; private set; }
		public List<EquipDropResumeData> EquipDropData { get; private set; }
		public List<ItemDropResumeData> ItemDropData { get; private set; }
		
		public void AddUnitDropResumeData(int getSortIdx, long unitId, bool isDoping, long enemyId)
		{
			this.UnitDropData.Add(new UnitDropResumeData(getSortIdx, unitId, isDoping, enemyId));
		}
		
		public void AddEquipDropResumeData(int getSortIdx, long equipId, long enemyId)
		{
			this.EquipDropData.Add(new EquipDropResumeData(getSortIdx, equipId, enemyId));
		}
		
		public void AddItemDropResumeData(int getSortIdx, long rewardSetId, long enemyId)
		{
			this.ItemDropData.Add(new ItemDropResumeData(getSortIdx, rewardSetId, enemyId));
		}
		
		/// <summary>
		/// One dropped unit. GetSortIdx keeps the SortOrderIdx the drop had in the player's
		/// combined drop list, because units, equipment and items are saved in separate numbered
		/// runs.
		/// </summary>
		public class UnitDropResumeData
		{
			public UnitDropResumeData(int getSortIdx, long unitId, bool isDoping, long enemyId)
			{
				this.GetSortIdx = getSortIdx;
				this.ID = unitId;
				this.IsDoping = isDoping;
				this.DropEnemyID = enemyId;
			}

			public int GetSortIdx { get; private set; }
			public long ID { get; private set; }
			public bool IsDoping { get; private set; }
			public long DropEnemyID { get; private set; }
			
			/// <summary>
			/// These keys take an unpadded per-type index, so the second unit drop's ID is "guUID1"
			/// even if it was the fifth drop overall.
			/// </summary>
			public const string KeyUnitSortID = "guUSID";
			public const string KeyUnitID = "guUID";
			public const string KeyUnitIsDoping = "guD";
			public const string KeyUnitDropEnemyID = "guEID";
		}
		
		public class EquipDropResumeData
		{
			public EquipDropResumeData(int getSortIdx, long equipId, long enemyId)
			{
				this.GetSortIdx = getSortIdx;
				this.ID = equipId;
				this.DropEnemyID = enemyId;
			}
			
			public int GetSortIdx { get; private set; }
			public long ID { get; private set; }
			public long DropEnemyID { get; private set; }
			
			/// <summary>
			/// Equipment keys are numbered by the equipment counter alone, starting at 0.
			/// </summary>
			public const string KeyEquipSortID = "geESID";
			public const string KeyEquipID = "geUID";
			public const string KeyEquipDropEnemyID = "geEID";
		}
		
		public class ItemDropResumeData
		{
			public ItemDropResumeData(int getSortIdx, long rewardSetId, long enemyId)
			{
				this.GetSortIdx = getSortIdx;
				this.ID = rewardSetId;
				this.DropEnemyID = enemyId;
			}
			
			public int GetSortIdx { get; private set; }
			public long ID { get; private set; }
			public long DropEnemyID { get; private set; }
			
			/// <summary>
			/// Item keys are numbered by the item counter alone, starting at 0.
			/// </summary>
			public const string KeyItemSortID = "giISID";
			public const string KeyItemID = "giUID";
			public const string KeyItemDropEnemyID = "giEID";
		}
		/// <summary>
		/// SaveGetItem writes these counts from the player manager. LoadGetItem uses them as the
		/// exact number of entries to read for each type.
		/// </summary>
		public const string KeyGoldCount = "gGC";	//int.
		public const string KeyDropUnitCount = "gUC";	//int.
		public const string KeyDropEquipCount = "gEC";	//int.
		public const string KeyDropItemCount = "gIC";		//int.
	}

	/// <summary>
	/// Holds the five special clear conditions as SaveSpecialClear captured them from
	/// DRSpecialClearConditionManager.
	/// </summary>
	public class SpecialClearResumeData
	{
		public SpecialClearResumeData(bool isNoSkill, bool isNoDamage, bool isNoDeadline, bool isNoContinue, bool isNoBattleItem)
		{
			this.IsNoSkill = isNoSkill;
			this.IsNoDamage = isNoDamage;
			this.IsNoDeadline = isNoDeadline;
			this.IsNoContinue = isNoContinue;
			this.IsNoBattleItem = isNoBattleItem;
		}
		
		public bool IsNoSkill { get; private set; }
		public bool IsNoDamage { get; private set; }
		public bool IsNoDeadline { get; private set; }
		public bool IsNoContinue { get; private set; }
		public bool IsNoBattleItem { get; private set; }
		
		public const string KeyNoSkill = "sS";
		public const string KeyNoDamage = "sD";
		public const string KeyNoDeadline = "sDL";
		public const string KeyNoContinue = "sC";
		public const string KeyNoBattleItem = "sBI";
	}
	
	/// <summary>
	/// Contains only key constants. The action log is written from, and read back into,
	/// DRTemporaryGameData.DRActionLogData directly, with no intermediate object.
	/// </summary>
	public class ActionlogResumeData
	{
		#region Player
		/// <summary>
		/// Player log keys take a four-digit log index, so log 12 gives "apWID0012". Unit ID and
		/// skill damage add the skill slot unpadded after that, so slot 3 of log 12 gives
		/// "apSD00123".
		/// </summary>
		public const string KeyPlayerWaveID = "apWID";		// Long.
		public const string KeyPlayerLogCount = "apLC";		// Int.
		public const string KeyPlayerDamageFromEnemy = "apDFE";	// int.
		public const string KeyPlayerDeadlineNum = "apDN";	// Int
		public const string KeyPlayerContinueNum = "apCN";	// Int.
		public const string KeyPlayerUnitID = "apUID";			// Int.
		public const string KeyPlayerSkillDamage = "apSD";		// Intt.
		public const string KeyPlayerWaveEndHp = "apWEHP";		// Int
		public const string KeyPlayerIsFever = "apISF";			// Bool.
		#endregion
		
		#region Unit
		/// <summary>
		/// Unit log entries use an unpadded index, unlike the other action log sections.
		/// </summary>
		public const string KeyUnitCount = "auUC";				// Int.
		public const string KeyUnitID = "auUID";				// Long.
		public const string KeyUnitUsedTime = "auUT";			// double.
		#endregion
		
		#region Enemy
		/// <summary>
		/// Enemy damage keys take a four-digit log index followed by a four-digit damage index, so
		/// damage 5 of log 2 is "aeD00020005". The per-log damage count sits under "aeDC" plus the
		/// log index.
		/// </summary>
		public const string KeyEnemyLogCount = "aeLC";			// Int.
		public const string KeyEnemyWaveID = "aeWID";			// Long.
		public const string KeyEnemyDamage = "aeD";			// Int.
		public const string KeyEnemyGrid = "auG";			// Int.
		public const string KeyEnemyDataCount = "aeDC";		// Int.
		#endregion
		
		#region Skill
		/// <summary>
		/// Skill log keys use the same scheme of a four-digit log index plus a four-digit entry
		/// index, for both the player skill list and the enemy skill list.
		/// </summary>
		public const string KeySkillLogCount = "asLC";			// Int.
		public const string KeySkillWaveID = "asWID";			// Long.
		public const string KeySkillPosID = "asPID";			// Int.
		
		public const string KeySkillPlayerDataCount = "asPDC";	// Int.
		public const string KeySkillPlayerPosID = "asPPID";	// Long.
		public const string KeySkillPlayerSkillID = "asPSID";	// Long.
		public const string KeySkillPlayerSkillCount = "asPSC";	// Int.
		
		public const string KeySkillEnemyDataCount = "asEDC";	// Int.
		public const string KeySkillEnemyPosID = "asEPID";		// Long.
		public const string KeySkillEnemySkillID = "asESID";	// Long.
		public const string KeySkillEnemySkillCount = "asESC";	// Int.
		#endregion
		
		#region Lose
		/// <summary>
		/// These keys have no index because there is at most one lose record. KeyLoseIsSaveLog is
		/// always written and tells the loader whether the other lose fields exist.
		/// </summary>
		public const string KeyLoseGameOverRouteID = "alRID";			// Long.
		public const string KeyLoseGameOverWaveID = "alWID";			// Long.
		public const string KeyLoseKilledEnemyGridPos = "alEGP";	// Int.
		public const string KeyLoseReason = "alR";					// Int.
		public const string KeyLoseIsSaveLog = "alIS";				// Bool.
		#endregion
	}
	
	/// <summary>
	/// Battle item slot state in slot order. SlotLength holds the saved slot count and sets the
	/// starting capacity of the list.
	/// </summary>
	public class BattleItemResumeData
	{
		public BattleItemResumeData(int itemSlotLength)
		{
			this.SlotLength = itemSlotLength;
			this.BattleItemSlotData = new List<ItemSlotResumeData>(itemSlotLength);
		}
		public int SlotLength { get; private set; }
		public List<ItemSlotResumeData> BattleItemSlotData { get; private set; }
		
		public void AddBattleItemSlotData(int itemAmount, float cooldownDuration)
		{
			this.BattleItemSlotData.Add(new ItemSlotResumeData(itemAmount, cooldownDuration));
		}
		
		public class ItemSlotResumeData
		{
			public ItemSlotResumeData(int itemAmount, float cooldownDuration)
			{
				this.ItemAmount = itemAmount;
				this.CooldownDuration = cooldownDuration;
			}
			
			public int ItemAmount { get; private set; }
			public float CooldownDuration { get; private set; }
			
			/// <summary>
			/// Slot keys take a two-digit slot index, so slot 3 uses "bisIA03".
			/// </summary>
			public const string KeyItemAmount = "bisIA";						// Int.
			public const string KeyCooldownDuration = "bisCD";			// float.
		}
		
		public const string KeyBattleItemSlotCount = "biSC";						// Int.
	}
	#endregion

	// データ.
	public static WaveResumeData WaveData { get; private set;}
	/// <summary>
	/// Each data object is null after Reset and is set only by its loader. They therefore stay null
	/// after a save, after Load with no file, and after Load of a New save.
	/// </summary>
	public static PlayerResumeData PlayerData { get; private set;}
	public static EnemyResumeData EnemyData { get; private set;}
	public static GetItemResumeData GetItemData { get; private set;}
	public static SpecialClearResumeData SpecialClearData { get; private set; }
	public static BattleItemResumeData BattleItemData { get; private set; }

	/// <summary>
	/// Per-subsystem resume flags. LoadData raises the ones that apply to the loaded type. The
	/// setters are public so the code that consumes each part can lower its own flag, and once all
	/// are lowered IsResumeComplete becomes true.
	/// </summary>
	public static bool IsResumeNowTournament { get; set; }
	public static bool IsResumeIntroductionEnemy { get; set; }
	public static bool IsResumeSpecialClearCondition { get; set; }
	public static bool IsResumeActionlog { get; set; }
	
	public static bool IsResumePlayerActiveGauge { get; set; }
	public static bool IsResumePlayerSkillGauge { get; set; }
	public static bool IsResumePlayerFeverMode { get; set; }
	
	public static bool IsResumeEnemyHp { get; set; }
	public static bool IsResumeEnemySkill { get; set; }
	public static bool IsResumeEnemyCoopSkill { get; set; }
	public static bool IsResumeEnemyBlackCurtainSkill { get; set; }
	public static bool IsResumeCancelEnemyFeverSkill { get; set; }
	public static bool IsResumeCancelEnemyHelperEscapeSkill { get; set; }
	public static bool IsResumeCancelEnemyForceSetSkill { get; set; }
	public static bool IsResumeActiveSupportEnemy { get; set; }
	
	public static bool IsResumeHelperWave { get; set; }
	public static bool IsResumeCreateHelperWave { get; set; }
	
	public static bool IsResumePlayerSkill { get; set; }
	public static bool IsResumeSupportEnemySkill { get; set; }
	public static bool IsResumeBattleSchedule { get; set; }
	public static bool IsResumeEnemyPosition { get; set; }
	public static bool IsResumeGameOver { get; set; }

	/// <summary>
	/// True only when all 22 flags are false. A new flag must be added both here and in Reset;
	/// otherwise the resume never completes, or the flag carries over into the next resume.
	/// </summary>
	public static bool IsResumeComplete
	{
		get
		{
			return(!IsResumeNowTournament &&
			       !IsResumeIntroductionEnemy &&
			       !IsResumeSpecialClearCondition &&
			       !IsResumeActionlog &&
			       !IsResumePlayerActiveGauge &&
			       !IsResumePlayerSkillGauge &&
			       !IsResumePlayerFeverMode &&
			       !IsResumeEnemyHp &&
			       !IsResumeEnemySkill &&
			       !IsResumeEnemyCoopSkill &&
			       !IsResumeEnemyBlackCurtainSkill &&
			       !IsResumeCancelEnemyFeverSkill &&
			       !IsResumeCancelEnemyHelperEscapeSkill &&
			       !IsResumeCancelEnemyForceSetSkill &&
			       !IsResumeActiveSupportEnemy &&
			       !IsResumeHelperWave &&
			       !IsResumeCreateHelperWave &&
			       !IsResumePlayerSkill &&
			       !IsResumeSupportEnemySkill &&
			       !IsResumeBattleSchedule &&
			       !IsResumeEnemyPosition &&
			       !IsResumeGameOver);
		}
	}

	/// <summary>
	/// Starts as None, so IsResume is false before any Load.
	/// </summary>
	private static DRConstant.BattleResumeType ResumeType = DRConstant.BattleResumeType.None;	//従来の処理に影響しないよう、静的フィールドで。
	/// <summary>
	/// Reads and writes the static ResumeType field. Only code in this class can change it, through
	/// Save, Reset and the loaders.
	/// </summary>
	public static DRConstant.BattleResumeType BattleResumeType
	{
		get
		{
			return ResumeType;
		}
		private set
		{
			ResumeType = value;
		}
	}

	/// <summary>
	/// After Load of a Deadline save, the type is Deadline and several flags are true, so this is
	/// true. Once every flag is lowered it turns false, even though the type stays Deadline. After
	/// Save, or after Load of a New save, all flags are false, so it is false.
	/// </summary>
	public static bool IsResume
	{
		get
		{
			return (BattleResumeType != DRConstant.BattleResumeType.None && !IsResumeComplete);
		}
	}

	// New以外がセーブされていて、複製してない場合
	public static bool IsSameBattleResumeKey
	{
		get
		{
			// SaveBattleResumeKey writes the same random string to the resume file and to
			// DRPlayerPrefs. Equal strings therefore mean both stores still hold the key from one
			// save. A missing DRPlayerPrefs key is compared as the empty string.
			string sseBattleResumeKey = PlayerPrefs.GetString( "BattleResumeKey" );
			string serverBattleResumeKey = (DRPlayerPrefs.HasKey( "BattleResumeKey" ) ) ? DRPlayerPrefs.GetString( "BattleResumeKey" ) : string.Empty;

			return (sseBattleResumeKey == serverBattleResumeKey);
		}
	}
	
	/// <summary>
	/// Reports whether the resume file for the current version exists.
	/// </summary>
	public static bool IsExists
	{
		get
		{
			return PlayerPrefs.IsExists;
		}
	}
	
	public static bool IsExistsLastVersion
	{
		get
		{
			return PlayerPrefs.IsExistsLastVersion;
		}
	}
	
	/// <summary>
	/// When files for both the current and the previous version exist, this is false.
	/// </summary>
	public static bool IsBattleResumeVersionUp
	{
		get
		{
			// 新バージョン用のファイルは存在せず、１つ前バージョン用のファイルは存在する場合.
			return !PlayerPrefs.IsExists && PlayerPrefs.IsExistsLastVersion;
		}
	}
	
	/// <summary>
	/// Saves a snapshot of the given type. The early returns for WaitPhase and None happen before
	/// Reset, so calling Save with either leaves both the store and the current static state
	/// untouched.
	/// </summary>
	public static void Save(DRConstant.BattleResumeType type)
	{
		if (type == DRConstant.BattleResumeType.WaitPhase)
		{	//結局どの処理も行ってないので、処理扱いしない。
			return;
		}

		if (type == DRConstant.BattleResumeType.None)
		{
			return;
		}
		
		// Reset must run first, and the type must be set before any writing, because CreateFile
		// and every SaveX method read BattleResumeType to decide what to write. Reset also lowers
		// all flags, so IsResume is false after saving.
		Reset();
		BattleResumeType = type;

		// A New save records only the type and the key, since the battle has no state to store
		// yet.
		if (type == DRConstant.BattleResumeType.New)
		{
			CreateFile();
		}
		else
		{
			SaveFile();
			DRBattleItemManager.Inst.SaveUsedItems();
		}
	}
	
	/// <summary>
	/// Reset runs first so that no values survive from an earlier load. If no file exists, LoadData
	/// returns at once and everything stays in its reset state.
	/// </summary>
	public static void Load()
	{
		Reset();
		LoadData();
	}
	
	/// <summary>
	/// Deletes the file and then clears the static state, so IsResume becomes false and all data
	/// objects are null.
	/// </summary>
	public static void Delete()
	{
		PlayerPrefs.DeleteFile();
		Reset();
	}
	
	/// <summary>
	/// Leaves the current-version file and all static state as they are.
	/// </summary>
	public static void DeleteLastVersion()
	{
		PlayerPrefs.DeleteLastVersionFile();
	}
	
	/// <summary>
	/// Sets every data object to null, sets the type to None and lowers all 22 flags.
	/// </summary>
	public static void Reset()
	{
		WaveData = null;
		PlayerData = null;
		EnemyData = null;
		GetItemData = null;
		SpecialClearData = null;
		BattleItemData = null;
		
		BattleResumeType = DRConstant.BattleResumeType.None;
		
		IsResumeNowTournament = false;
		IsResumeIntroductionEnemy = false;
		IsResumeSpecialClearCondition = false;
		IsResumeActionlog = false;
		IsResumePlayerActiveGauge = false;
		IsResumePlayerSkillGauge = false;
		IsResumePlayerFeverMode = false;
		IsResumeEnemyHp = false;
		IsResumeEnemySkill = false;
		IsResumeEnemyCoopSkill = false;
		IsResumeEnemyBlackCurtainSkill = false;
		IsResumeCancelEnemyFeverSkill = false;
		IsResumeCancelEnemyHelperEscapeSkill = false;
		IsResumeCancelEnemyForceSetSkill = false;
		IsResumeActiveSupportEnemy = false;
		IsResumeHelperWave = false;
		IsResumeCreateHelperWave = false;
		IsResumePlayerSkill = false;
		IsResumeSupportEnemySkill = false;
		IsResumeBattleSchedule = false;
		IsResumeEnemyPosition = false;
		IsResumeGameOver = false;
	}

	//■ ■ ■ ■ ■  セーブ関連処理.
	private static void CreateFile()
	{
		// An existing file is deleted first so that no keys from an earlier battle remain beside
		// the new type.
		if (PlayerPrefs.IsExists)
		{
			PlayerPrefs.DeleteFile();
		}
		PlayerPrefs.SetInt(WaveResumeData.KeyBattleResumeType, (int)BattleResumeType);
		SaveBattleResumeKey();
		PlayerPrefs.Flush();
	}
	
	/// <summary>
	/// DeleteAll clears every key first. Some keys are written only in certain cases, such as the
	/// black-curtain entry, the coop member count and the fever skill flags; without this step they
	/// could survive from an earlier save and be picked up by LoadEnemy's HasKey and count reads.
	/// Flush comes last so the file is written once with every section.
	/// </summary>
	private static void SaveFile()
	{
		PlayerPrefs.DeleteAll();
		SaveWave();
		SavePlayer();
		SaveEnemy();
		SaveGetItem();
		SaveSpecialClear();
		SaveActionlog();
		SaveBattleItem();
		SaveBattleResumeKey();
		PlayerPrefs.Flush();
	}

	// Wave保存.
	private static void SaveWave()
	{
		// The type is written again here, beside the wave data. LoadData reads it before loading
		// any section.
		DREnemyManager em = DREnemyManager.Inst;
		PlayerPrefs.SetInt(WaveResumeData.KeyBattleResumeType, (int)BattleResumeType);
		PlayerPrefs.SetInt(  WaveResumeData.KeyNowTournament  , DRPhaseManager.Inst.NowTournament);
		PlayerPrefs.SetInt(  WaveResumeData.KeyNowLoopCount  , DRPhaseManager.Inst.NowPhaseLoopCount);
		PlayerPrefs.SetFloat(WaveResumeData.KeyWaitBattleScheduleTime, em.BattleScheduleWaitTime);
		// The count is stored separately from the array so that LoadWave knows how many entries to
		// read.
		PlayerPrefs.SetInt(  WaveResumeData.KeyBattleScheduleLotCount, em.UsedBattleScheduleMasterIDs.Count);
		PlayerPrefs.SetLongArray(WaveResumeData.KeyBattleScheduleLotArray, em.UsedBattleScheduleMasterIDs.ToArray());
		PlayerPrefs.SetBool( WaveResumeData.KeyIsResumeHelperWave, em.IsHelperWave);
		PlayerPrefs.SetBool( WaveResumeData.KeyIsCreateHelperWave, em.IsAddHelper);
	}

	// Player保存.
	private static void SavePlayer()
	{
		DRPlayerManager pm = DRPlayerManager.Inst;
		// Six slots, matching the fixed size LoadPlayer reads back. RefPlayerCtrls must hold at
		// least six controllers, or the loop throws on the index.
		float[] actiTime = new float[6];
		bool[]  actiFlag = new bool[ 6];
		float[] skillGau = new float[6];
		for (int i = 0; i < 6; i++)
		{
			actiTime[i] = pm.RefPlayerCtrls[i].ActiveTimeGauge;
			// Stored as true when the controller's active-time recovery is in the Stop state, and
			// false for any other state.
			actiFlag[i] = pm.RefPlayerCtrls[i].ActiveTimeRecoverState == DRPlayerCtrl.EActiveTimerRecoverState.Stop ;
			
			skillGau[i] = pm.RefPlayerCtrls[i].NowSPValue;
		}
		PlayerPrefs.SetInt(   PlayerResumeData.KeyHp , pm.PlayerHP);	
		PlayerPrefs.SetFloatArray(PlayerResumeData.KeyActiveGauge, actiTime);	
		PlayerPrefs.SetBoolArray( PlayerResumeData.KeyActiveFlag, actiFlag);
		PlayerPrefs.SetFloatArray(PlayerResumeData.KeySkillGauge, skillGau);
		PlayerPrefs.SetFloatArray(PlayerResumeData.KeyShieldBaseTime, DRShieldSkillManager.Inst.GetPlayerShieldBaseTime());
		PlayerPrefs.SetFloatArray(PlayerResumeData.KeyShieldRemainTime, DRShieldSkillManager.Inst.GetPlayerShieldRemainTime());
		PlayerPrefs.SetFloatArray(PlayerResumeData.KeyShieldReduceRatio, pm.ShieldReduceRatio);
		PlayerPrefs.SetInt(   PlayerResumeData.KeyComboCount , DRHitComboUtility.HitComboCount);
		PlayerPrefs.SetFloat( PlayerResumeData.KeyComboRemainTime, DRHitComboUtility.HitGauge);
		PlayerPrefs.SetFloat( PlayerResumeData.KeyComboDecreaseStayTime, DRHitComboManager.Inst.GaugeStayTime);
		PlayerPrefs.SetBool(  PlayerResumeData.KeyIsFever , pm.CatchedFever);
		PlayerPrefs.SetFloat( PlayerResumeData.KeyFeverTimeGauge, DRFeverModePhaseCtrl.FeverTime);
		// When no controller is active, the ID is saved as 0.
		PlayerPrefs.SetInt(   PlayerResumeData.KeyFeverActivePlayerID, (pm.ActivePlayerCtrl != null) ? pm.ActivePlayerCtrl.NowSortOrder : 0 );
		PlayerPrefs.SetFloatArray(PlayerResumeData.KeyPowerUpValue, pm.ReinforceAttackRate);
		PlayerPrefs.SetFloatArray(PlayerResumeData.KeyPowerUpBaseTime, DRReinforceAttackManager.Inst.GetBaseTime());
		PlayerPrefs.SetBoolArray(PlayerResumeData.KeyPowerUpWeekness, DRReinforceAttackManager.Inst.GetWeakness());
		PlayerPrefs.SetFloatArray(PlayerResumeData.KeyPowerUpRemainTime, DRReinforceAttackManager.Inst.GetRemainTime());
		PlayerPrefs.SetInt(   PlayerResumeData.KeyExp, pm.RefPlayerExp);
		PlayerPrefs.SetInt(   PlayerResumeData.KeyContinueCount, pm.GetContinueCount);
		// The battle stopwatch's tick count is saved as a long and comes back as
		// PlayerResumeData.ElapsedTicks.
		PlayerPrefs.SetLong(  PlayerResumeData.KeyElapsedTicks, DRBattleStopwatchManager.Inst.GetPaintedTicks() );
	}
	
	// Enemy保存.
	private static void SaveEnemy()
	{
		// Writes only living lesser enemies, under contiguous slot numbers. It then writes the
		// support enemy's shield and debuff, and finally the counts the loader uses to know how
		// many entries to read. What each enemy writes depends on BattleResumeType.
		DREnemyManager em = DREnemyManager.Inst;
		DRShieldSkillManager ss = DRShieldSkillManager.Inst;
		DRDefenseDownSkillManager dd = DRDefenseDownSkillManager.Inst;
		DREnemySkillBlackCurtainEffect blackCurtainEffComp = DREnemyManager.Inst.BlackCurtainEffectComp;
		
		// Each kind of entry has its own counter starting at 0. Shield, debuff, skill and coop
		// member keys therefore have no gaps, even when enemies are skipped or have no entry of
		// that kind.
		int shieldCount = 0;	//シールド数
		int elmCount = 0;	//EnemyLesser数
		int skCount  = 0;	//スキル数
		int coopParentMyNumber = -1;	//coop親myNum
		int cmCount = 0;	//coopメンバ数
		int ddCount = 0;	//防御デバフ数
		// A non-null AppearedSupportInfo counts as a support enemy on the field, even when its
		// Ctrl is null.
		bool isLeaveSupport = (em.WaveInfo.AppearedSupportInfo != null);
		
		// For Continue saves, the saved z position is shifted by whatever
		// DRUtility.DeadlineBackValue returns for UpEndCtrl. For every other type the offset stays
		// 0.
		float fixBossEffectPos = 0.0F;
		if (BattleResumeType == DRConstant.BattleResumeType.Continue)
		{
			fixBossEffectPos = DRUtility.DeadlineBackValue(DREnemyManager.Inst.UpEndCtrl);
		}
		
		for (int i = 0; i < em.WaveInfo.AppearedLesserInfos.Count; i++)
		{
			DREnemyCtrlBase ec = em.WaveInfo.AppearedLesserInfos[i].Ctrl;
			// Null or dying enemies are skipped without increasing elmCount, so saved slots stay
			// contiguous. For [alive, dying, alive] the keys are 000 and 001 and the saved count
			// is 2.
			if (ec == null || ec.IsDying)
			{
				continue;
			}
			
			// "D3" pads to three digits, so 7 becomes "007". LoadEnemy builds the same string for
			// each slot.
			string keyIndex = elmCount.ToString("D3");
			PlayerPrefs.SetInt(DRBattleResumeManager.EnemyResumeData.KeyMyNumber + keyIndex, ec.MyNumber);
			PlayerPrefs.SetInt(DRBattleResumeManager.EnemyResumeData.KeyHp   + keyIndex, ec.InstanceData.Hp);
			PlayerPrefs.SetBool(DRBattleResumeManager.EnemyResumeData.KeyIsBossHelper + keyIndex, ec.IsBossHelper);
			PlayerPrefs.SetInt(DRBattleResumeManager.EnemyResumeData.KeyElement + keyIndex, (int)ec.Element);
			// Ability and waiting-skill data is written only for WaitPhase and Deadline, which are
			// the same types LoadEnemy reads it back for.
			if (BattleResumeType == DRConstant.BattleResumeType.WaitPhase || BattleResumeType == DRConstant.BattleResumeType.Deadline)
			{	//AbilityID・skill.
				// -1 is saved when the enemy was not waiting on a skill-type ability.
				PlayerPrefs.SetLong( DRBattleResumeManager.EnemyResumeData.KeyAbilityID + keyIndex,
				                     (ec.UseBattleAbilityType == DRConstant.EnemyBattleAbilityType.Skill && ec.IsWaitSkill) ? ec.UseBattleAbilityID : -1);

				// Only enemies with a skill set and waiting get a skill entry. Only those enemies
				// can become the coop parent or a coop member, or set the fever and helper-escape
				// flags.
				if (ec.UseSkill != null && ec.IsWaitSkill)
				{
					string skill = skCount.ToString();
					PlayerPrefs.SetInt( DRBattleResumeManager.EnemyResumeData.EnemySkillResumeData.KeyMyNumber       + skill, ec.MyNumber);
					PlayerPrefs.SetLong( DRBattleResumeManager.EnemyResumeData.EnemySkillResumeData.KeySkillID       + skill, ec.UseSkill.ID);
					PlayerPrefs.SetFloat(DRBattleResumeManager.EnemyResumeData.EnemySkillResumeData.KeySkillBaseTime + skill, ec.SkillWaitTimeBase );
					PlayerPrefs.SetFloat(DRBattleResumeManager.EnemyResumeData.EnemySkillResumeData.KeySkillRemainTime + skill, ec.SkillWaitTime);
					skCount++;
					
					// If several waiting enemies are coop parents, the number of the last one
					// visited is kept, because the variable is overwritten each time.
					if (ec.IsCoopParent)
					{
						coopParentMyNumber = ec.MyNumber;
					}
					else if (ec.IsCoopMember)
					{
						PlayerPrefs.SetInt(DRBattleResumeManager.EnemyResumeData.KeyCoopMemberMyNumber + cmCount.ToString(), ec.MyNumber);
						cmCount++;
					}
					
					// These flags are written only as true. Because SaveFile cleared the store,
					// the key is absent when no waiting enemy had the state.
					if (ec.IsWhileFeverWait)
					{
						PlayerPrefs.SetBool(DRBattleResumeManager.EnemyResumeData.KeyIsSetFeverSkill, true);
					}
					
					if (ec.IsWhileHelperWait)
					{
						PlayerPrefs.SetBool(DRBattleResumeManager.EnemyResumeData.KeyIsSetHelperEscapeSkill, true);
					}
				}
			}
			// Every type except WaveStart saves the ability index, the lot list and the position.
			// LoadEnemy applies the same test when reading.
			if (BattleResumeType != DRConstant.BattleResumeType.WaveStart)
			{
				//縦横の状態.
				PlayerPrefs.SetInt(DRBattleResumeManager.EnemyResumeData.KeyUseAbilityIndex + keyIndex, ec.UseBattleAbilityIndex);
				
				//minimamLotが設定されている場合、minimamLotも保存する.
				if (ec.BattleAbilityLotManager !=null && ec.BattleAbilityLotManager.AbilityLotList != null && ec.BattleAbilityLotManager.AbilityLotList.Count > 0)
				{
					// The lot count is written only for a non-empty list, and each lot entry gets
					// its ID, priority and count.
					int lotLength = ec.BattleAbilityLotManager.AbilityLotList.Count;
					PlayerPrefs.SetInt(DRBattleResumeManager.EnemyResumeData.KeyAbilityLotCount + keyIndex, lotLength);
					for(int j = 0; j < lotLength; j++)
					{
						// Lot keys join the three-digit enemy slot and a three-digit lot index, so
						// enemy 2, lot 5 gives "002005".
						string lotKey = keyIndex + j.ToString("D3");
						PlayerPrefs.SetLong(DRBattleResumeManager.EnemyResumeData.KeyLotAbilityID + lotKey, ec.BattleAbilityLotManager.AbilityLotList[j].AbilityID);
						PlayerPrefs.SetInt(DRBattleResumeManager.EnemyResumeData.KeyLotPriority + lotKey, ec.BattleAbilityLotManager.AbilityLotList[j].Priority);
						PlayerPrefs.SetInt(DRBattleResumeManager.EnemyResumeData.KeyLotCount + lotKey, ec.BattleAbilityLotManager.AbilityLotList[j].Count);
					}
				}

				// Only local x and z are saved; the y coordinate is not stored.
				PlayerPrefs.SetFloat(DRBattleResumeManager.EnemyResumeData.KeyPosX + keyIndex,ec.transform.localPosition.x);
				PlayerPrefs.SetFloat(DRBattleResumeManager.EnemyResumeData.KeyPosZ + keyIndex,ec.transform.localPosition.z + fixBossEffectPos);
			}

			// シールド関連.
			if (BattleResumeType == DRConstant.BattleResumeType.Continue ||
				BattleResumeType == DRConstant.BattleResumeType.Deadline ||
				BattleResumeType == DRConstant.BattleResumeType.GameOver ||
				BattleResumeType == DRConstant.BattleResumeType.WaitPhase)
			{
				// The same three out variables are reused by the defense-down call below, where
				// they hold its base time, remaining time and ratio.
				float sSB;//シールドBaseTime.
				float sSR;//シールドRemainTime.
				float sSRR;//シールド倍率.
				DRData.EElement element;
				// A shield entry is written only when the shield manager reports a shield for this
				// enemy.
				if (ss.GetEnemyShieldData(ec.MyNumber, out element, out sSB, out sSR, out sSRR))
				{
					string sKeyIndex = shieldCount.ToString();
					PlayerPrefs.SetInt(  EnemyResumeData.EnemyShieldResumeData.KeyMyNumber          + sKeyIndex,   ec.MyNumber);
					PlayerPrefs.SetInt(  EnemyResumeData.EnemyShieldResumeData.KeyShieldElement    + sKeyIndex, (int)element);
					PlayerPrefs.SetFloat(EnemyResumeData.EnemyShieldResumeData.KeyShieldBaseTime   + sKeyIndex,   sSB);
					PlayerPrefs.SetFloat(EnemyResumeData.EnemyShieldResumeData.KeyShieldRemainTime + sKeyIndex,   sSR);
					PlayerPrefs.SetFloat(EnemyResumeData.EnemyShieldResumeData.KeyShieldReduceRatio + sKeyIndex,   sSRR);
					shieldCount++;
				}

				// 防御デバフ関連.
				if (dd.GetDefenseDownData(ec.MyNumber, out sSB, out sSR, out sSRR))
				{
					string sKeyIndex = ddCount.ToString();
					PlayerPrefs.SetInt(  EnemyResumeData.EnemyDefenseDownResumeData.KeyMyNumber          + sKeyIndex, ec.MyNumber);
					PlayerPrefs.SetFloat(EnemyResumeData.EnemyDefenseDownResumeData.KeyDefenseDownBaseTime   + sKeyIndex, sSB);
					PlayerPrefs.SetFloat(EnemyResumeData.EnemyDefenseDownResumeData.KeyDefenseDownRemainTime + sKeyIndex, sSR);
					PlayerPrefs.SetFloat(EnemyResumeData.EnemyDefenseDownResumeData.KeyDefenseDownRatio + sKeyIndex,      sSRR);
					ddCount++;
				}

			}
			
			// Counted only for enemies that were actually written, which keeps the slot numbers
			// contiguous.
			elmCount++;
		}
		
		// Written after the loop so it equals the number of slots actually used.
		PlayerPrefs.SetInt(DRBattleResumeManager.EnemyResumeData.KeyEnemyDataCount, elmCount);
		
		PlayerPrefs.SetBool(DRBattleResumeManager.EnemyResumeData.KeyIsActiveSupport, isLeaveSupport);
		// HP is saved as 0 when no support enemy is out or its Ctrl is null.
		PlayerPrefs.SetInt(DRBattleResumeManager.EnemyResumeData.KeyActiveSupportEnemyHp, (isLeaveSupport && em.WaveInfo.AppearedSupportInfo.Ctrl != null) ? em.WaveInfo.AppearedSupportInfo.Ctrl.InstanceData.Hp : 0);
		// The reserve support count is saved for every type.
		PlayerPrefs.SetInt(DRBattleResumeManager.EnemyResumeData.KeyReserveSupportCount, em.WaveInfo.ReserveSupports.Count);
		
		if (isLeaveSupport)
		{
			if (BattleResumeType == DRConstant.BattleResumeType.Continue ||
				BattleResumeType == DRConstant.BattleResumeType.Deadline ||
				BattleResumeType == DRConstant.BattleResumeType.GameOver ||
				BattleResumeType == DRConstant.BattleResumeType.WaitPhase)
			{	// シールドとデバフを保存.
				DREnemyCtrlBase ac = em.WaveInfo.AppearedSupportInfo.Ctrl;
				// The support enemy's shield and debuff entries continue the same counters as the
				// lesser enemies, so they come after them in the indexed keys.
				if (ac != null && !ac.IsDying)
				{
					float sSB;//シールドBaseTime.
					float sSR;//シールドRemainTime.
					float sSRR;//シールド倍率.
					DRData.EElement element;
					if (ss.GetEnemyShieldData(ac.MyNumber, out element, out sSB, out sSR, out sSRR))
					{
						string sKeyIndex = shieldCount.ToString();
						PlayerPrefs.SetInt(  EnemyResumeData.EnemyShieldResumeData.KeyMyNumber          + sKeyIndex,   ac.MyNumber);
						PlayerPrefs.SetInt(  EnemyResumeData.EnemyShieldResumeData.KeyShieldElement    + sKeyIndex, (int)element);
						PlayerPrefs.SetFloat(EnemyResumeData.EnemyShieldResumeData.KeyShieldBaseTime   + sKeyIndex,   sSB);
						PlayerPrefs.SetFloat(EnemyResumeData.EnemyShieldResumeData.KeyShieldRemainTime + sKeyIndex,   sSR);
						PlayerPrefs.SetFloat(EnemyResumeData.EnemyShieldResumeData.KeyShieldReduceRatio + sKeyIndex,  sSRR);
						shieldCount++;
					}
					
					// 防御デバフ関連.
					if (dd.GetDefenseDownData(ac.MyNumber, out sSB, out sSR, out sSRR))
					{
						string sKeyIndex = ddCount.ToString();
						PlayerPrefs.SetInt(  EnemyResumeData.EnemyDefenseDownResumeData.KeyMyNumber          + sKeyIndex, ac.MyNumber);
						PlayerPrefs.SetFloat(EnemyResumeData.EnemyDefenseDownResumeData.KeyDefenseDownBaseTime   + sKeyIndex, sSB);
						PlayerPrefs.SetFloat(EnemyResumeData.EnemyDefenseDownResumeData.KeyDefenseDownRemainTime + sKeyIndex, sSR);
						PlayerPrefs.SetFloat(EnemyResumeData.EnemyDefenseDownResumeData.KeyDefenseDownRatio + sKeyIndex, sSRR);
						ddCount++;
					}
				}
			}
		}

		// The coop and black-curtain data below is written only for WaitPhase and Deadline, which
		// LoadEnemy mirrors.
		if (BattleResumeType == DRConstant.BattleResumeType.WaitPhase || BattleResumeType == DRConstant.BattleResumeType.Deadline)
		{
			// Always written for these types. -1, the start value of coopParentMyNumber, means no
			// coop parent was waiting on a skill.
			PlayerPrefs.SetInt(DRBattleResumeManager.EnemyResumeData.KeyCoopParentMyNumber, coopParentMyNumber);
			if (coopParentMyNumber >= 0)	// coop親がいるなら、coopメンバーもいるだろう(checkしなくていい。)
			{
				PlayerPrefs.SetInt(DRBattleResumeManager.EnemyResumeData.KeyCoopMemberCount, cmCount);
			}
			
			//黒幕の処理.
			if (em.BlackCurtainEffectObj != null && blackCurtainEffComp != null && blackCurtainEffComp.IsActive)
			{
				// Written without an index. LoadEnemy checks for this key with HasKey to decide
				// whether the effect was active.
				PlayerPrefs.SetInt(DRBattleResumeManager.EnemyResumeData.EnemyBlackCurtainSkillResumeData.KeyMyNumber, blackCurtainEffComp.OwnerMyNumber);
				PlayerPrefs.SetLong(DRBattleResumeManager.EnemyResumeData.EnemyBlackCurtainSkillResumeData.KeySkillID, blackCurtainEffComp.SkillID);
				PlayerPrefs.SetFloat(DRBattleResumeManager.EnemyResumeData.EnemyBlackCurtainSkillResumeData.KeySkillActTime, blackCurtainEffComp.SkillActTime);
			}
			
		}

		// The counts are written last for every type, so they are 0 for types that wrote no
		// entries of that kind.
		PlayerPrefs.SetInt(DRBattleResumeManager.EnemyResumeData.KeyShieldCount, shieldCount);
		PlayerPrefs.SetInt(DRBattleResumeManager.EnemyResumeData.KeyDefenseDownCount, ddCount);
		PlayerPrefs.SetInt(DRBattleResumeManager.EnemyResumeData.KeySkillCount, skCount);
	}

	// GetItem保存.
	private static void SaveGetItem()
	{
		DRPlayerManager pm = DRPlayerManager.Inst;
		
		// These counts drive both the saved totals and the number of entries LoadGetItem reads
		// back, so each must match the number of drop-list entries of that type.
		int dUnitCount = pm.GetUnitCount;
		int dEquipCount = pm.GetEquipCount;
		int dItemCount = pm.GetItemCount;

		PlayerPrefs.SetInt(DRBattleResumeManager.GetItemResumeData.KeyGoldCount, pm.RefMoney);
		PlayerPrefs.SetInt(DRBattleResumeManager.GetItemResumeData.KeyDropUnitCount, dUnitCount);
		PlayerPrefs.SetInt(DRBattleResumeManager.GetItemResumeData.KeyDropEquipCount, dEquipCount);
		PlayerPrefs.SetInt(DRBattleResumeManager.GetItemResumeData.KeyDropItemCount, dItemCount);
		
		// With no drops of any kind, the per-drop loop is skipped.
		if (dUnitCount > 0 || dEquipCount > 0 || dItemCount > 0)
		{
			int uCount  = 0;
			int eCount  = 0;
			int iCount  = 0;
			
			// Drops are split by type into three runs, each numbered from 0 by its own counter. A
			// list of [Unit, Item, Unit] gives unit keys 0 and 1 and item key 0. A drop whose type
			// matches no case is skipped.
			for (int i = 0; i < pm.GetBattleDrop.GetBattleDropList.Count; i++)
			{
				switch(pm.GetBattleDrop.GetBattleDropList[ i ].Type)
				{
				case DRBattleDropData.GetBattleDropInfo.BattleDropType.Unit:
					// keyIndex is declared in the first case and reused by the others, since all
					// cases share the switch's scope.
					string keyIndex = uCount.ToString();
					PlayerPrefs.SetInt(DRBattleResumeManager.GetItemResumeData.UnitDropResumeData.KeyUnitSortID + keyIndex, pm.GetBattleDrop.GetBattleDropList[ i ].SortOrderIdx);
					PlayerPrefs.SetLong(DRBattleResumeManager.GetItemResumeData.UnitDropResumeData.KeyUnitID + keyIndex, pm.GetBattleDrop.GetBattleDropList[ i ].DropUnit.UnitData.ID);
					PlayerPrefs.SetBool(DRBattleResumeManager.GetItemResumeData.UnitDropResumeData.KeyUnitIsDoping + keyIndex, pm.GetBattleDrop.GetBattleDropList[ i ].DropUnit.IsDoping);
					PlayerPrefs.SetLong(DRBattleResumeManager.GetItemResumeData.UnitDropResumeData.KeyUnitDropEnemyID + keyIndex, pm.GetBattleDrop.GetBattleDropList[ i ].EnemyId);
					uCount++;
					break;
				case DRBattleDropData.GetBattleDropInfo.BattleDropType.Equipment:
					keyIndex = eCount.ToString();
					PlayerPrefs.SetInt(DRBattleResumeManager.GetItemResumeData.EquipDropResumeData.KeyEquipSortID + keyIndex, pm.GetBattleDrop.GetBattleDropList[ i ].SortOrderIdx);
					PlayerPrefs.SetLong(DRBattleResumeManager.GetItemResumeData.EquipDropResumeData.KeyEquipID + keyIndex, pm.GetBattleDrop.GetBattleDropList[ i ].DropEquipment.ID);
					PlayerPrefs.SetLong(DRBattleResumeManager.GetItemResumeData.EquipDropResumeData.KeyEquipDropEnemyID + keyIndex, pm.GetBattleDrop.GetBattleDropList[ i ].EnemyId);
					eCount++;
					break;
				case DRBattleDropData.GetBattleDropInfo.BattleDropType.Item:
					keyIndex = iCount.ToString();
					PlayerPrefs.SetInt(DRBattleResumeManager.GetItemResumeData.ItemDropResumeData.KeyItemSortID + keyIndex, pm.GetBattleDrop.GetBattleDropList[ i ].SortOrderIdx);
					PlayerPrefs.SetLong(DRBattleResumeManager.GetItemResumeData.ItemDropResumeData.KeyItemID + keyIndex, pm.GetBattleDrop.GetBattleDropList[ i ].DropItem.ID);
					PlayerPrefs.SetLong(DRBattleResumeManager.GetItemResumeData.ItemDropResumeData.KeyItemDropEnemyID + keyIndex, pm.GetBattleDrop.GetBattleDropList[ i ].EnemyId);
					iCount++;
					break;
				}
			}
		}
	}

	// スペシャルクリア保存.
	private static void SaveSpecialClear()
	{
		// Copies the five condition flags as they stand at the moment of saving.
		DRSpecialClearConditionManager scm = DRBattleUtility.Inst.SpecialClearConditionManager;

		PlayerPrefs.SetBool(SpecialClearResumeData.KeyNoSkill, scm.IsNoSkill);
		PlayerPrefs.SetBool(SpecialClearResumeData.KeyNoDamage, scm.IsNoDamage);
		PlayerPrefs.SetBool(SpecialClearResumeData.KeyNoDeadline, scm.IsNoDeadline);
		PlayerPrefs.SetBool(SpecialClearResumeData.KeyNoContinue, scm.IsNoContinue);
		PlayerPrefs.SetBool(SpecialClearResumeData.KeyNoBattleItem, scm.IsNoBattleItem);
	}

	// Actionlog保存.
	private static void SaveActionlog()
	{
		// Each action log list is written only when it is non-null and non-empty. Otherwise its
		// count key is absent from the store.
		List<DRTemporaryGameData.DRActionLogData.DRTempPlayerData> pd = DRTemporaryGameData.DRActionLogData.PlayerDatas;
		if (pd != null && pd.Count > 0)
		{
			PlayerPrefs.SetInt(ActionlogResumeData.KeyPlayerLogCount, DRTemporaryGameData.DRActionLogData.PlayerDatas.Count);
			for(int i = 0; i < pd.Count; i++)
			{
				// Four-digit index, so log 12 becomes "0012".
				string keyIndex = i.ToString("D4");
				PlayerPrefs.SetLong(ActionlogResumeData.KeyPlayerWaveID + keyIndex, pd[i].WaveId);
				PlayerPrefs.SetInt(ActionlogResumeData.KeyPlayerDamageFromEnemy + keyIndex, pd[i].DamageFromEnemy);
				PlayerPrefs.SetInt(ActionlogResumeData.KeyPlayerDeadlineNum + keyIndex, pd[i].DeadLineNum);
				PlayerPrefs.SetInt(ActionlogResumeData.KeyPlayerContinueNum + keyIndex, pd[i].ContinueNum);
				PlayerPrefs.SetInt(ActionlogResumeData.KeyPlayerWaveEndHp + keyIndex, pd[i].WaveEndHP);
				PlayerPrefs.SetBool(ActionlogResumeData.KeyPlayerIsFever + keyIndex, pd[i].IsFever);
				
				if(pd[i].SkillDamageList != null && pd[i].SkillDamageList.Count > 0 )
				{
					for(int j = 0; j < pd[i].SkillDamageList.Count; j++)
					{
						// The skill slot is appended without padding after the four-digit log
						// index.
						string skillKeyIndex = (keyIndex + j.ToString());
						PlayerPrefs.SetInt(ActionlogResumeData.KeyPlayerUnitID + skillKeyIndex, pd[i].SkillDamageList[j].UnitId);
						PlayerPrefs.SetInt(ActionlogResumeData.KeyPlayerSkillDamage + skillKeyIndex, pd[i].SkillDamageList[j].SkillDamage);
					}
				}
			}
		}
		
		List<DRTemporaryGameData.DRActionLogData.DRTempUnitData> udAlList = DRTemporaryGameData.DRActionLogData.UnitDatas;
		if (udAlList != null && udAlList.Count > 0)
		{
			PlayerPrefs.SetInt(ActionlogResumeData.KeyUnitCount, udAlList.Count);
			for(int i = 0; i < udAlList.Count; i++)
			{
				// Unit log keys use an unpadded index, and LoadActionlog reads them the same way.
				string keyIndex = i.ToString();
				PlayerPrefs.SetLong(ActionlogResumeData.KeyUnitID + keyIndex, udAlList[i].UnitId);
				PlayerPrefs.SetDouble(ActionlogResumeData.KeyUnitUsedTime + keyIndex, udAlList[i].UsedTime);
			}
		}
		
		List<DRTemporaryGameData.DRActionLogData.DRTempEnemyData> ed = DRTemporaryGameData.DRActionLogData.EnemyDatas;
		if (ed != null && ed.Count > 0)
		{
			PlayerPrefs.SetInt(ActionlogResumeData.KeyEnemyLogCount, ed.Count);
			for(int i = 0; i < ed.Count; i++)
			{
				string keyIndex = i.ToString("D4");
				PlayerPrefs.SetLong(ActionlogResumeData.KeyEnemyWaveID + keyIndex, ed[i].WaveId);
				// The per-log damage count is always written, even when it is 0.
				int dmgCount = ed[i].Damage.Count;
				PlayerPrefs.SetInt(ActionlogResumeData.KeyEnemyDataCount + keyIndex, dmgCount);
				if (dmgCount > 0)
				{
					for(int j = 0; j < dmgCount; j++)
					{
						// The entry key is the four-digit log index followed by a four-digit
						// damage index, so log 2, damage 5 gives "00020005".
						string dmgKeyIndex = (keyIndex + j.ToString("D4"));
						PlayerPrefs.SetInt(ActionlogResumeData.KeyEnemyDamage + dmgKeyIndex, ed[i].Damage[j].damage);
						PlayerPrefs.SetInt(ActionlogResumeData.KeyEnemyGrid + dmgKeyIndex, ed[i].Damage[j].enemy_grid);
					}
				}
			}
		}
		
		List<DRTemporaryGameData.DRActionLogData.DRTempSkillData> sdList = DRTemporaryGameData.DRActionLogData.SkillDatas;
		if (sdList != null && sdList.Count > 0)
		{
			PlayerPrefs.SetInt(ActionlogResumeData.KeySkillLogCount, sdList.Count);
			for(int i = 0; i < DRTemporaryGameData.DRActionLogData.SkillDatas.Count; i++)
			{
				string keyIndex = i.ToString("D4");
				PlayerPrefs.SetLong(ActionlogResumeData.KeySkillWaveID + keyIndex, sdList[i].WaveId);
				PlayerPrefs.SetInt(ActionlogResumeData.KeySkillPosID + keyIndex, sdList[i].PosId);
				
				if(sdList[i].PlayerSkill != null)
				{
					int spCount = sdList[i].PlayerSkill.Count;
					if(spCount > 0)
					{
						// The player skill count is written only when the list has entries.
						PlayerPrefs.SetInt(ActionlogResumeData.KeySkillPlayerDataCount + keyIndex, spCount);
						for(int j = 0; j < spCount; j++)
						{
							string spKeyIndex = (keyIndex + j.ToString("D4"));
							PlayerPrefs.SetLong(ActionlogResumeData.KeySkillPlayerPosID + spKeyIndex, sdList[i].PlayerSkill[j].id);
							PlayerPrefs.SetLong(ActionlogResumeData.KeySkillPlayerSkillID + spKeyIndex, sdList[i].PlayerSkill[j].skill_id);
							PlayerPrefs.SetInt(ActionlogResumeData.KeySkillPlayerSkillCount + spKeyIndex, sdList[i].PlayerSkill[j].count);
						}
					}
				}
				
				if(sdList[i].EnemySkill != null)
				{
					int seCount = sdList[i].EnemySkill.Count;
					if(seCount > 0)
					{
						// The enemy skill count is also written only when the list has entries.
						PlayerPrefs.SetInt(ActionlogResumeData.KeySkillEnemyDataCount + keyIndex, seCount);
						for(int k = 0; k < seCount; k++)
						{
							string seKeyIndex = (keyIndex + k.ToString("D4"));
							PlayerPrefs.SetLong(ActionlogResumeData.KeySkillEnemyPosID + seKeyIndex, sdList[i].EnemySkill[k].id);
							PlayerPrefs.SetLong(ActionlogResumeData.KeySkillEnemySkillID + seKeyIndex, sdList[i].EnemySkill[k].skill_id);
							PlayerPrefs.SetInt(ActionlogResumeData.KeySkillEnemySkillCount + seKeyIndex, sdList[i].EnemySkill[k].count);
						}
					}
				}
			}
		}
		
		// KeyLoseIsSaveLog is written in both branches, so the loader can always tell whether the
		// lose fields exist.
		DRTemporaryGameData.DRActionLogData.DRTempLoseData ld = DRTemporaryGameData.DRActionLogData.LoseData;
		if(ld != null)
		{
			PlayerPrefs.SetLong(ActionlogResumeData.KeyLoseGameOverRouteID, ld.GameOverRouteId);
			PlayerPrefs.SetLong(ActionlogResumeData.KeyLoseGameOverWaveID, ld.GameOverWaveId);
			PlayerPrefs.SetInt(ActionlogResumeData.KeyLoseKilledEnemyGridPos, ld.KilledEnemyGridPos);
			PlayerPrefs.SetInt(ActionlogResumeData.KeyLoseReason, (int)ld.Reason);
			PlayerPrefs.SetBool(ActionlogResumeData.KeyLoseIsSaveLog, true);
		}
		else
		{
			PlayerPrefs.SetBool(ActionlogResumeData.KeyLoseIsSaveLog, false);
		}
	}
	
	// BattleItem保存.
	private static void SaveBattleItem()
	{
		DRBattleItemManager im = DRBattleItemManager.Inst;
		
		// Every slot is saved in order with a two-digit index, so slot 3 uses "03".
		int itemSlotsLength = im.RefBattleItemCtrls.Length;	// itemSlot数.
		PlayerPrefs.SetInt(BattleItemResumeData.KeyBattleItemSlotCount, itemSlotsLength);
		
		for (int i = 0; i < itemSlotsLength; i++)
		{
			DRBattleItemCtrl ic = im.RefBattleItemCtrls[i];
			string slotIndex = i.ToString("D2");

			PlayerPrefs.SetInt(BattleItemResumeData.ItemSlotResumeData.KeyItemAmount + slotIndex, ic.ItemAmount);
			PlayerPrefs.SetFloat(BattleItemResumeData.ItemSlotResumeData.KeyCooldownDuration + slotIndex, ic.CooldownDuration);
		}
	}
	
	/// <summary>
	/// Builds a 16-character string of random digits from 0 to 9; Range with int bounds excludes
	/// the upper bound 10. It writes the string to both the resume store and DRPlayerPrefs and
	/// saves DRPlayerPrefs at once. IsSameBattleResumeKey later compares the two copies.
	/// </summary>
	private static void SaveBattleResumeKey()
	{
		string sBattleResumeKey = string.Empty;

		for( int i = 0; i < 16; ++i )
		{
			sBattleResumeKey += UnityEngine.Random.Range( 0, 10 ).ToString();
		}

		PlayerPrefs.SetString( "BattleResumeKey", sBattleResumeKey );
		DRPlayerPrefs.SetString( "BattleResumeKey", sBattleResumeKey );
		DRPlayerPrefs.Save();

		return;
	}

	//★ ★ ★ ★ ★ ロード関連処理.
	private static void LoadData()
	{
		// With no file, the method returns and everything stays reset, so IsResume stays false.
		if (!PlayerPrefs.IsExists)
		{
			return;
		}
		
		// Clears the store's current keys before reading the file, so keys left from earlier use
		// cannot mix with the keys being loaded.
		PlayerPrefs.DeleteAll();
		PlayerPrefs.LoadFile();
		
		BattleResumeType = (DRConstant.BattleResumeType)PlayerPrefs.GetInt(WaveResumeData.KeyBattleResumeType);
		// A New save holds no battle state. Only the type is set and every flag stays false, so
		// IsResume is false.
		if (BattleResumeType == DRConstant.BattleResumeType.New)
		{
			return;
		}
		
		// The flags below read WaveData, PlayerData and EnemyData, so these loads must finish
		// first.
		LoadWave();
		LoadPlayer();
		LoadEnemy();
		LoadGetItem();
		LoadSpecialClear();
		LoadActionlog();
		LoadBattleItem();
		
		IsResumeNowTournament = true;
		// Enemy introduction is resumed only for WaveStart saves.
		IsResumeIntroductionEnemy = (BattleResumeType == DRConstant.BattleResumeType.WaveStart);
		IsResumeSpecialClearCondition = true;
		IsResumeActionlog = true;
		
		IsResumePlayerActiveGauge = true;
		IsResumePlayerSkillGauge = true;
		// Both conditions are needed: a save with fever on but a gauge of 0 does not resume fever
		// mode.
		IsResumePlayerFeverMode = (PlayerData.IsFever && PlayerData.FeverTimeGauge > 0.0F );
		
		// Enemy HP and skill resume for the four types whose saves include shields and debuffs.
		IsResumeEnemyHp = (BattleResumeType == DRConstant.BattleResumeType.Deadline ||
		                   BattleResumeType == DRConstant.BattleResumeType.Continue ||
		                   BattleResumeType == DRConstant.BattleResumeType.GameOver ||
		                   BattleResumeType == DRConstant.BattleResumeType.WaitPhase);
		IsResumeEnemySkill = (BattleResumeType == DRConstant.BattleResumeType.Deadline ||
		                      BattleResumeType == DRConstant.BattleResumeType.Continue ||
		                      BattleResumeType == DRConstant.BattleResumeType.GameOver ||
		                      BattleResumeType == DRConstant.BattleResumeType.WaitPhase);
		// This is true only when a WaitPhase or Deadline load found a coop parent. Otherwise the
		// constructor's -1 keeps it false.
		IsResumeEnemyCoopSkill = (EnemyData.CoopParentMyNumber >= 0);
		// Requires a black-curtain entry, a non-negative owner and skill ID, and a Deadline or
		// WaitPhase type.
		IsResumeEnemyBlackCurtainSkill = (EnemyData.EnemyBlackCurtainData != null &&
		                                  EnemyData.EnemyBlackCurtainData.MyNumber >= 0 &&
		                                  EnemyData.EnemyBlackCurtainData.SkillID >= 0 &&
		                                  (BattleResumeType == DRConstant.BattleResumeType.Deadline || BattleResumeType == DRConstant.BattleResumeType.WaitPhase)
		                                  );
		IsResumeActiveSupportEnemy = EnemyData.IsActiveSupport;
		
		// Fever cancel is flagged, for Deadline and WaitPhase only, when no waiting enemy had the
		// fever state at save time.
		IsResumeCancelEnemyFeverSkill = (!EnemyData.IsSetFeverSkill && (BattleResumeType == DRConstant.BattleResumeType.Deadline
		                                                                || BattleResumeType == DRConstant.BattleResumeType.WaitPhase
		                                                                )
		                                 );
		// Helper-escape cancel follows the same rule, using the helper-escape flag.
		IsResumeCancelEnemyHelperEscapeSkill = (!EnemyData.IsSetHelperEscapeSkill && (BattleResumeType == DRConstant.BattleResumeType.Deadline
		                                                                              || BattleResumeType == DRConstant.BattleResumeType.WaitPhase
		                                                                              )
		                                        );
		// Forced-skill cancel applies to Continue and GameOver saves.
		IsResumeCancelEnemyForceSetSkill = (BattleResumeType == DRConstant.BattleResumeType.Continue ||
		                                    BattleResumeType == DRConstant.BattleResumeType.GameOver);
		
		IsResumeHelperWave = WaveData.IsResumeHelperWave;
		IsResumeCreateHelperWave = WaveData.IsCreateHelperWave;
		
		IsResumePlayerSkill = true;
		IsResumeSupportEnemySkill = EnemyData.IsActiveSupport;
		// Battle schedule and enemy positions resume for every type except WaveStart, which
		// matches what SaveEnemy writes.
		IsResumeBattleSchedule = (BattleResumeType != DRConstant.BattleResumeType.WaveStart);
		IsResumeEnemyPosition = (BattleResumeType != DRConstant.BattleResumeType.WaveStart);
		IsResumeGameOver = (BattleResumeType == DRConstant.BattleResumeType.GameOver);
	}
	
	private static void LoadWave()
	{
		BattleResumeType = (DRConstant.BattleResumeType)PlayerPrefs.GetInt(WaveResumeData.KeyBattleResumeType);
		// A count of 0 leaves the array null, and the WaveResumeData constructor turns that into
		// an empty array.
		int    bsLotCount = PlayerPrefs.GetInt(WaveResumeData.KeyBattleScheduleLotCount);
		long[] bsLotArray = null;
		if (bsLotCount > 0)
		{
			bsLotArray = new long[bsLotCount];
			for (int i = 0; i < bsLotCount; i++)
			{
				// Entry i is read from the array key plus the unpadded index, such as "wBSL0".
				bsLotArray[i] = PlayerPrefs.GetLong(WaveResumeData.KeyBattleScheduleLotArray + i.ToString());
			}
		}
		
		WaveData = new WaveResumeData(	PlayerPrefs.GetInt(	  WaveResumeData.KeyNowTournament)
		                              , PlayerPrefs.GetInt(   WaveResumeData.KeyNowLoopCount)
		                              , PlayerPrefs.GetFloat( WaveResumeData.KeyWaitBattleScheduleTime)
		                              , bsLotArray
		                              , PlayerPrefs.GetBool(  WaveResumeData.KeyIsResumeHelperWave)
		                              , PlayerPrefs.GetBool(  WaveResumeData.KeyIsCreateHelperWave));
	}

	// Playerロード.
	private static void LoadPlayer()
	{
		// Ten six-slot arrays, one for each per-player field, filled from keys with the index 0 to
		// 5 appended.
		float[] activeGau = new float[6];
		bool[]  activeFlag = new bool[6];
		float[] skillGau = new float[6];
		float[] sBase = new float[6];
		float[] sRemain = new float[6];
		float[] sRatio = new float[6];
		float[] pow = new float[6];
		float[] bs = new float[6];
		bool[]  weak = new bool[6];
		float[] rmn = new float[6];
		
		for (int i = 0; i < 6; i++)
		{
			string keyIndex = i.ToString();
			activeGau[i] = PlayerPrefs.GetFloat(PlayerResumeData.KeyActiveGauge + keyIndex);
			activeFlag[i] = PlayerPrefs.GetBool(PlayerResumeData.KeyActiveFlag + keyIndex);
			skillGau[i] = PlayerPrefs.GetFloat(PlayerResumeData.KeySkillGauge + keyIndex);
			sBase[i] = PlayerPrefs.GetFloat(PlayerResumeData.KeyShieldBaseTime + keyIndex);
			sRemain[i] = PlayerPrefs.GetFloat(PlayerResumeData.KeyShieldRemainTime + keyIndex);
			sRatio[i] = PlayerPrefs.GetFloat(PlayerResumeData.KeyShieldReduceRatio + keyIndex);
			pow[i] = PlayerPrefs.GetFloat(PlayerResumeData.KeyPowerUpValue + keyIndex);
			bs[i] = PlayerPrefs.GetFloat(PlayerResumeData.KeyPowerUpBaseTime + keyIndex);
			weak[i] = PlayerPrefs.GetBool(PlayerResumeData.KeyPowerUpWeekness + keyIndex);
			rmn[i] = PlayerPrefs.GetFloat(PlayerResumeData.KeyPowerUpRemainTime + keyIndex);
		}
		
		PlayerData = new PlayerResumeData(
			 PlayerPrefs.GetInt( PlayerResumeData.KeyHp)
			 , activeGau
			 , activeFlag
			 , skillGau
			 , sBase
			 , sRemain
			 , sRatio
			 , PlayerPrefs.GetInt(  PlayerResumeData.KeyComboCount)
			 , PlayerPrefs.GetFloat(PlayerResumeData.KeyComboRemainTime)
			 , PlayerPrefs.GetFloat(PlayerResumeData.KeyComboDecreaseStayTime)
			 , PlayerPrefs.GetBool( PlayerResumeData.KeyIsFever)
			 , PlayerPrefs.GetFloat(PlayerResumeData.KeyFeverTimeGauge)
			 , PlayerPrefs.GetInt(PlayerResumeData.KeyFeverActivePlayerID)
			 , pow
			 , bs
			 , weak
			 , rmn
			 , PlayerPrefs.GetInt( PlayerResumeData.KeyExp)
			 , PlayerPrefs.GetInt( PlayerResumeData.KeyContinueCount)
			 , PlayerPrefs.GetLong( PlayerResumeData.KeyElapsedTicks ));
	}
	
	// Enemyロード.
	private static void LoadEnemy()
	{
		// The constructor gives the lists this starting capacity. Entries are then read from slots
		// "000" up to the count minus one.
		int edCount = PlayerPrefs.GetInt(DRBattleResumeManager.EnemyResumeData.KeyEnemyDataCount);
		EnemyData = new DRBattleResumeManager.EnemyResumeData(edCount);
		for (int i = 0; i < edCount; i++)
		{
			string keyIndex = i.ToString("D3");
			// Defaults for fields the saved type did not write: -1 for ability ID and ability
			// index, 0 for position and null for the lot lists. A WaveStart load keeps all of
			// these defaults.
			long   abilityId = -1L;
			int useAbilityIndex = -1;
			float posX = 0.0F;
			float posZ = 0.0F;
			List<long> bLotId = null;
			List<int>  bLotPr = null;
			List<int>  bLotCt = null;
			
			// Uses the same type tests as SaveEnemy, so only keys that were written are read.
			if (BattleResumeType == DRConstant.BattleResumeType.WaitPhase || BattleResumeType == DRConstant.BattleResumeType.Deadline)
			{
				abilityId = PlayerPrefs.GetLong(DRBattleResumeManager.EnemyResumeData.KeyAbilityID + keyIndex);
			}
			if (BattleResumeType != DRConstant.BattleResumeType.WaveStart)
			{
				useAbilityIndex = PlayerPrefs.GetInt( DRBattleResumeManager.EnemyResumeData.KeyUseAbilityIndex + keyIndex);	//boss縦横planでなければ0.
				
				// A count of zero or less leaves the lot lists null, and AddEnemyResumeData keeps
				// them null.
				int lotCount = PlayerPrefs.GetInt(DRBattleResumeManager.EnemyResumeData.KeyAbilityLotCount + keyIndex);
				if (lotCount > 0)
				{
					bLotId = new List<long>(lotCount);
					bLotPr = new List<int>( lotCount);
					bLotCt = new List<int>( lotCount );
					for (int j = 0; j < lotCount; j++)
					{
						string lotKey = (keyIndex + j.ToString("D3"));
						bLotId.Add(PlayerPrefs.GetLong(DRBattleResumeManager.EnemyResumeData.KeyLotAbilityID + lotKey));
						bLotPr.Add(PlayerPrefs.GetInt( DRBattleResumeManager.EnemyResumeData.KeyLotPriority + lotKey));
						bLotCt.Add(PlayerPrefs.GetInt( DRBattleResumeManager.EnemyResumeData.KeyLotCount + lotKey));
					}
				}

				posX = PlayerPrefs.GetFloat(DRBattleResumeManager.EnemyResumeData.KeyPosX + keyIndex);
				posZ = PlayerPrefs.GetFloat(DRBattleResumeManager.EnemyResumeData.KeyPosZ + keyIndex);
			}
			
			EnemyData.AddEnemyResumeData(
				PlayerPrefs.GetInt(DRBattleResumeManager.EnemyResumeData.KeyMyNumber + keyIndex),
				PlayerPrefs.GetInt(DRBattleResumeManager.EnemyResumeData.KeyHp + keyIndex),
				posX,
				posZ,
				abilityId,
				useAbilityIndex,
				bLotId,
				bLotPr,
				bLotCt,
				PlayerPrefs.GetBool(DRBattleResumeManager.EnemyResumeData.KeyIsBossHelper + keyIndex ),
				PlayerPrefs.GetInt(DRBattleResumeManager.EnemyResumeData.KeyElement + keyIndex)
				);
		}
		
		// 出現済みのsupportの情報をセットする.
		EnemyData.SetSupportEnemyResumeData(PlayerPrefs.GetBool(DRBattleResumeManager.EnemyResumeData.KeyIsActiveSupport),
		                                    PlayerPrefs.GetInt( DRBattleResumeManager.EnemyResumeData.KeyActiveSupportEnemyHp),
		                                    PlayerPrefs.GetInt( DRBattleResumeManager.EnemyResumeData.KeyReserveSupportCount)
		                                    );

		// Shield and debuff entries are read, each by its own count, only for the four types that
		// saved them.
		if (BattleResumeType == DRConstant.BattleResumeType.Continue ||
			BattleResumeType == DRConstant.BattleResumeType.Deadline ||
			BattleResumeType == DRConstant.BattleResumeType.GameOver ||
			BattleResumeType == DRConstant.BattleResumeType.WaitPhase)
		{
			edCount = PlayerPrefs.GetInt(DRBattleResumeManager.EnemyResumeData.KeyShieldCount);
			if (edCount > 0)
			{
				for (int i = 0; i < edCount; i++)
				{
					string keyShieldIndex = i.ToString();
					EnemyData.AddEnemyShieldResumeData(
						PlayerPrefs.GetInt(  EnemyResumeData.EnemyShieldResumeData.KeyMyNumber          + keyShieldIndex),
						PlayerPrefs.GetInt(  EnemyResumeData.EnemyShieldResumeData.KeyShieldElement    + keyShieldIndex),
						PlayerPrefs.GetFloat(EnemyResumeData.EnemyShieldResumeData.KeyShieldBaseTime   + keyShieldIndex),
						PlayerPrefs.GetFloat(EnemyResumeData.EnemyShieldResumeData.KeyShieldRemainTime + keyShieldIndex),
						PlayerPrefs.GetFloat(EnemyResumeData.EnemyShieldResumeData.KeyShieldReduceRatio + keyShieldIndex)
						);
				}
			}
			
			// デバフ関連.
			edCount = PlayerPrefs.GetInt(DRBattleResumeManager.EnemyResumeData.KeyDefenseDownCount);
			if (edCount > 0)
			{
				for (int i = 0; i < edCount; i++)
				{
					string keyDefenseDownIndex = i.ToString();
					EnemyData.AddEnemyDefenseDownResumeData(
						PlayerPrefs.GetInt(  EnemyResumeData.EnemyDefenseDownResumeData.KeyMyNumber          + keyDefenseDownIndex),
						PlayerPrefs.GetFloat(EnemyResumeData.EnemyDefenseDownResumeData.KeyDefenseDownBaseTime   + keyDefenseDownIndex),
						PlayerPrefs.GetFloat(EnemyResumeData.EnemyDefenseDownResumeData.KeyDefenseDownRemainTime + keyDefenseDownIndex),
						PlayerPrefs.GetFloat(EnemyResumeData.EnemyDefenseDownResumeData.KeyDefenseDownRatio + keyDefenseDownIndex)
						);
				}
			}
		}
		
		// Skills, coop data and forced-skill flags are read only for WaitPhase and Deadline.
		if (BattleResumeType == DRConstant.BattleResumeType.WaitPhase || BattleResumeType == DRConstant.BattleResumeType.Deadline)
		{
			edCount = PlayerPrefs.GetInt(DRBattleResumeManager.EnemyResumeData.KeySkillCount);
			if (edCount > 0)
			{
				for (int i = 0; i < edCount; i++)
				{
					string keyIndex = i.ToString();
					EnemyData.AddEnemySkillResumeData(
						PlayerPrefs.GetInt(  EnemyResumeData.EnemySkillResumeData.KeyMyNumber       + keyIndex),
						PlayerPrefs.GetLong( EnemyResumeData.EnemySkillResumeData.KeySkillID        + keyIndex),
						PlayerPrefs.GetFloat(EnemyResumeData.EnemySkillResumeData.KeySkillBaseTime  + keyIndex),
						PlayerPrefs.GetFloat(EnemyResumeData.EnemySkillResumeData.KeySkillRemainTime + keyIndex)
						);
				}

				// Coop data is read inside the skill-count check. This holds together because
				// SaveEnemy marks a coop parent only among waiting-skill enemies, and each of
				// those also writes a skill entry.
				int cpMyNum = PlayerPrefs.GetInt(DRBattleResumeManager.EnemyResumeData.KeyCoopParentMyNumber);
				if (cpMyNum >= 0)
				{
					int coopMemberCount = PlayerPrefs.GetInt(DRBattleResumeManager.EnemyResumeData.KeyCoopMemberCount);
					List<int> coopMList = new List<int>(coopMemberCount);
					for (int i = 0; i < coopMemberCount; i++)
					{
						coopMList.Add(PlayerPrefs.GetInt(DRBattleResumeManager.EnemyResumeData.KeyCoopMemberMyNumber + i.ToString()));
					}
					
					EnemyData.SetEnemyCoopSkillResumeData(cpMyNum, coopMList);
				}
			}
			
			EnemyData.SetEnemyForceSkillResumeData(PlayerPrefs.GetBool(DRBattleResumeManager.EnemyResumeData.KeyIsSetFeverSkill),
			                                       PlayerPrefs.GetBool(DRBattleResumeManager.EnemyResumeData.KeyIsSetHelperEscapeSkill)
			                                       );
			
			// HasKey is the only test for the black-curtain entry, since it was saved without a
			// count.
			if (PlayerPrefs.HasKey(DRBattleResumeManager.EnemyResumeData.EnemyBlackCurtainSkillResumeData.KeyMyNumber))
			{
				EnemyData.SetEnemyBlackCurtainSkillResumeData(
					PlayerPrefs.GetInt( EnemyResumeData.EnemyBlackCurtainSkillResumeData.KeyMyNumber),
					PlayerPrefs.GetLong( EnemyResumeData.EnemyBlackCurtainSkillResumeData.KeySkillID),
					PlayerPrefs.GetFloat(EnemyResumeData.EnemyBlackCurtainSkillResumeData.KeySkillActTime));
			}
		}
	}
	
	// GetItemロード.
	private static void LoadGetItem()
	{
		// Entries are read with unpadded per-type indices from 0 to the count minus one, matching
		// SaveGetItem.
		int dUnitCount = PlayerPrefs.GetInt(DRBattleResumeManager.GetItemResumeData.KeyDropUnitCount);
		int dEquipCount = PlayerPrefs.GetInt(DRBattleResumeManager.GetItemResumeData.KeyDropEquipCount);
		int dItemCount = PlayerPrefs.GetInt(DRBattleResumeManager.GetItemResumeData.KeyDropItemCount);
		
		GetItemData = new DRBattleResumeManager.GetItemResumeData(PlayerPrefs.GetInt(DRBattleResumeManager.GetItemResumeData.KeyGoldCount), dUnitCount , dEquipCount, dItemCount);
		for (int i = 0; i < dUnitCount; i++)
		{
			string keyIndex = i.ToString();
			GetItemData.AddUnitDropResumeData(PlayerPrefs.GetInt(DRBattleResumeManager.GetItemResumeData.UnitDropResumeData.KeyUnitSortID + keyIndex),
			                                  PlayerPrefs.GetLong(DRBattleResumeManager.GetItemResumeData.UnitDropResumeData.KeyUnitID + keyIndex),
			                                  PlayerPrefs.GetBool(DRBattleResumeManager.GetItemResumeData.UnitDropResumeData.KeyUnitIsDoping + keyIndex),
			                                  PlayerPrefs.GetLong(DRBattleResumeManager.GetItemResumeData.UnitDropResumeData.KeyUnitDropEnemyID + keyIndex)
			                                  );
		}
		
		for (int i = 0; i < dEquipCount; i++)
		{
			string keyIndex = i.ToString();
			GetItemData.AddEquipDropResumeData(PlayerPrefs.GetInt(DRBattleResumeManager.GetItemResumeData.EquipDropResumeData.KeyEquipSortID + keyIndex),
			                                  PlayerPrefs.GetLong(DRBattleResumeManager.GetItemResumeData.EquipDropResumeData.KeyEquipID + keyIndex),
			                                  PlayerPrefs.GetLong(DRBattleResumeManager.GetItemResumeData.EquipDropResumeData.KeyEquipDropEnemyID + keyIndex)
			                                   );
		}
		
		for (int i = 0; i < dItemCount; i++)
		{
			string keyIndex = i.ToString();
			GetItemData.AddItemDropResumeData(PlayerPrefs.GetInt(DRBattleResumeManager.GetItemResumeData.ItemDropResumeData.KeyItemSortID + keyIndex),
			                                  PlayerPrefs.GetLong(DRBattleResumeManager.GetItemResumeData.ItemDropResumeData.KeyItemID + keyIndex),
			                                  PlayerPrefs.GetLong(DRBattleResumeManager.GetItemResumeData.ItemDropResumeData.KeyItemDropEnemyID + keyIndex)
			                                  );
		}

	}

	// Specialクリアロード.
	private static void LoadSpecialClear()
	{
		SpecialClearData = new SpecialClearResumeData(
			PlayerPrefs.GetBool(SpecialClearResumeData.KeyNoSkill),
			PlayerPrefs.GetBool(SpecialClearResumeData.KeyNoDamage),
			PlayerPrefs.GetBool(SpecialClearResumeData.KeyNoDeadline),
			PlayerPrefs.GetBool(SpecialClearResumeData.KeyNoContinue),
			PlayerPrefs.GetBool(SpecialClearResumeData.KeyNoBattleItem));
	}
	
	// Actionlogロード.
	private static void LoadActionlog()
	{
		// Clears the temporary action log first so that loaded entries are not appended to an
		// older log.
		DRTemporaryGameData.DRActionLogData.ClearTempActionLog();
		
		int plLogCount = PlayerPrefs.GetInt(ActionlogResumeData.KeyPlayerLogCount);
		if(plLogCount > 0)
		{
			for(int i = 0; i < plLogCount; i++)
			{
				string keyIndex = i.ToString("D4");
				// Each entry is created with 0, and its fields are then overwritten from the
				// store.
				DRTemporaryGameData.DRActionLogData.DRTempPlayerData tempPlayerData = new DRTemporaryGameData.DRActionLogData.DRTempPlayerData(0L);
				tempPlayerData.WaveId = PlayerPrefs.GetLong(ActionlogResumeData.KeyPlayerWaveID + keyIndex);
				tempPlayerData.DamageFromEnemy = PlayerPrefs.GetInt(ActionlogResumeData.KeyPlayerDamageFromEnemy + keyIndex);
				tempPlayerData.DeadLineNum = PlayerPrefs.GetInt(ActionlogResumeData.KeyPlayerDeadlineNum + keyIndex);
				tempPlayerData.ContinueNum = PlayerPrefs.GetInt(ActionlogResumeData.KeyPlayerContinueNum + keyIndex);
				tempPlayerData.WaveEndHP = PlayerPrefs.GetInt(ActionlogResumeData.KeyPlayerWaveEndHp + keyIndex);
				tempPlayerData.IsFever = PlayerPrefs.GetBool(ActionlogResumeData.KeyPlayerIsFever + keyIndex);
				
				// Reads exactly six skill slots and writes through SkillDamageList indices 0 to 5,
				// so the list the constructor builds must already hold six entries.
				for(int j = 0; j < 6; j++ )
				{
					string skillKeyIndex = (keyIndex + j.ToString());
					tempPlayerData.SkillDamageList[j].UnitId = PlayerPrefs.GetInt(ActionlogResumeData.KeyPlayerUnitID + skillKeyIndex);
					tempPlayerData.SkillDamageList[j].SkillDamage = PlayerPrefs.GetInt(ActionlogResumeData.KeyPlayerSkillDamage + skillKeyIndex);
				}
				
				DRTemporaryGameData.DRActionLogData.PlayerDatas.Add(tempPlayerData);
			}
		}

		int udLogCount = PlayerPrefs.GetInt(ActionlogResumeData.KeyUnitCount);
		if(udLogCount > 0)
		{
			for(int i = 0; i < udLogCount; i++)
			{
				string keyIndex = i.ToString();
				DRTemporaryGameData.DRActionLogData.DRTempUnitData tempUnitData = new DRTemporaryGameData.DRActionLogData.DRTempUnitData(0L);
				tempUnitData.UnitId = PlayerPrefs.GetLong(ActionlogResumeData.KeyUnitID + keyIndex);
				tempUnitData.UsedTime = PlayerPrefs.GetDouble(ActionlogResumeData.KeyUnitUsedTime + keyIndex);
				
				DRTemporaryGameData.DRActionLogData.UnitDatas.Add(tempUnitData);
			}
		}

		// Enemy logs read each per-log damage count and then that many damage entries, using the
		// same four-digit keys as the save.
		int edLogCount = PlayerPrefs.GetInt(ActionlogResumeData.KeyEnemyLogCount);
		if(edLogCount > 0)
		{
			for(int i = 0; i < edLogCount; i++)
			{
				string keyIndex = i.ToString("D4");
				DRTemporaryGameData.DRActionLogData.DRTempEnemyData tempEnemyData = new DRTemporaryGameData.DRActionLogData.DRTempEnemyData(0L);
				tempEnemyData.WaveId = PlayerPrefs.GetLong(ActionlogResumeData.KeyEnemyWaveID + keyIndex);
				
				int edcCount = PlayerPrefs.GetInt(ActionlogResumeData.KeyEnemyDataCount + keyIndex);
				if (edcCount > 0)
				{
					for(int j = 0; j < edcCount; j++)
					{
						string dataKey = (keyIndex + j.ToString("D4"));
						RequestActionLog.Wave_enemy enemyDamage = new RequestActionLog.Wave_enemy();
						enemyDamage.damage = PlayerPrefs.GetInt(ActionlogResumeData.KeyEnemyDamage + dataKey);
						enemyDamage.enemy_grid = PlayerPrefs.GetInt(ActionlogResumeData.KeyEnemyGrid + dataKey);
						tempEnemyData.Damage.Add(enemyDamage);
					}
				}
				DRTemporaryGameData.DRActionLogData.EnemyDatas.Add(tempEnemyData);
			}
		}

		// For each skill log, the player and enemy skill counts are read separately, so either
		// list can be empty.
		int skLogCount = PlayerPrefs.GetInt(ActionlogResumeData.KeySkillLogCount);
		if(skLogCount > 0)
		{
			for(int i = 0; i < skLogCount; i++)
			{
				string keyIndex = i.ToString("D4");
				DRTemporaryGameData.DRActionLogData.DRTempSkillData tempSkillData = new DRTemporaryGameData.DRActionLogData.DRTempSkillData(0L,0);
				tempSkillData.WaveId = PlayerPrefs.GetLong(ActionlogResumeData.KeySkillWaveID + keyIndex);
				tempSkillData.PosId = PlayerPrefs.GetInt(ActionlogResumeData.KeySkillPosID + keyIndex);
				
				int psCount = PlayerPrefs.GetInt(ActionlogResumeData.KeySkillPlayerDataCount + keyIndex);
				if(psCount > 0)
				{
					for(int j = 0; j < psCount; j++)
					{
						string psDataKey = (keyIndex + j.ToString("D4"));
						RequestActionLog.Wave psTempData = new RequestActionLog.Wave();
						psTempData.id = PlayerPrefs.GetLong(ActionlogResumeData.KeySkillPlayerPosID + psDataKey);
						psTempData.skill_id = PlayerPrefs.GetLong(ActionlogResumeData.KeySkillPlayerSkillID + psDataKey);
						psTempData.count = PlayerPrefs.GetInt(ActionlogResumeData.KeySkillPlayerSkillCount + psDataKey);
						tempSkillData.PlayerSkill.Add(psTempData);
					}
				}
				
				int seCount = PlayerPrefs.GetInt(ActionlogResumeData.KeySkillEnemyDataCount + keyIndex);
				if(seCount > 0)
				{
					for(int k = 0; k < seCount; k++)
					{
						string seDataKey = (keyIndex + k.ToString("D4"));
						RequestActionLog.Wave seTempData = new RequestActionLog.Wave();
						seTempData.id = PlayerPrefs.GetLong(ActionlogResumeData.KeySkillEnemyPosID + seDataKey);
						seTempData.skill_id = PlayerPrefs.GetLong(ActionlogResumeData.KeySkillEnemySkillID + seDataKey);
						seTempData.count = PlayerPrefs.GetInt(ActionlogResumeData.KeySkillEnemySkillCount + seDataKey);
						tempSkillData.EnemySkill.Add(seTempData);
					}
				}
				DRTemporaryGameData.DRActionLogData.SkillDatas.Add(tempSkillData);
			}
		}

		// Lose data is rebuilt only when the save marked it as present.
		bool isLoseLogSave = PlayerPrefs.GetBool(ActionlogResumeData.KeyLoseIsSaveLog);
		if(isLoseLogSave)
		{
			DRTemporaryGameData.DRActionLogData.LoseData = new DRTemporaryGameData.DRActionLogData.DRTempLoseData(0L);
			DRTemporaryGameData.DRActionLogData.LoseData.GameOverRouteId = PlayerPrefs.GetLong(ActionlogResumeData.KeyLoseGameOverRouteID);
			DRTemporaryGameData.DRActionLogData.LoseData.GameOverWaveId = PlayerPrefs.GetLong(ActionlogResumeData.KeyLoseGameOverWaveID);
			DRTemporaryGameData.DRActionLogData.LoseData.KilledEnemyGridPos = PlayerPrefs.GetInt(ActionlogResumeData.KeyLoseKilledEnemyGridPos);
			DRTemporaryGameData.DRActionLogData.LoseData.Reason = (RequestActionLog.ReasonOFDeath)PlayerPrefs.GetInt(ActionlogResumeData.KeyLoseReason);
		}

	}
	
	// BattleItemロード.
	private static void LoadBattleItem()
	{
		// The slot count and the two-digit slot keys mirror SaveBattleItem.
		int itemSlotsLength = PlayerPrefs.GetInt(BattleItemResumeData.KeyBattleItemSlotCount);	// itemSlot数.
		BattleItemData = new DRBattleResumeManager.BattleItemResumeData(itemSlotsLength);
		
		for (int i = 0; i < itemSlotsLength; i++)
		{
			string slotIndex = i.ToString("D2");
			int itemAmount = PlayerPrefs.GetInt(BattleItemResumeData.ItemSlotResumeData.KeyItemAmount + slotIndex);
			float coolDownDuration = PlayerPrefs.GetFloat(BattleItemResumeData.ItemSlotResumeData.KeyCooldownDuration + slotIndex);
			
			BattleItemData.AddBattleItemSlotData(itemAmount, coolDownDuration);
		}
	}
}
