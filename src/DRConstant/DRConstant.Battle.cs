using UnityEngine;

/// <summary>
/// The battle scene's constants: phases, commands, states, animations and the fixed positions,
/// sizes and colours that the battle code reads. Files reach the nested types with
/// "using static DRConstant;".
/// </summary>
public static partial class DRConstant
{
	// --- Phases and their state machines -----------------------------------------------------

	/// <summary>
	/// Battle phases that DRPhaseManager switches between; Nothing is the value before the first
	/// phase starts.
	/// </summary>
	public enum PhaseType
	{
		Nothing = 0,
		QuestStartDemo,
		Start,
		InitialWave,
		Standby,
		Wait,
		Active,
		FeverMode,
		Interval,
		Deadline,
		NextWave,
		Continue,
		TutorialContinue,
		Result,
	}

	/// <summary>
	/// DRPlayerManager's states. Each value is the index of its state in StateList.
	/// </summary>
	public enum PlayerStateType
	{
		QuestStartDemo = 0,
		BattleStart,
		InitialWave,
		Standby,
		Wait,
		Active,
		FeverMode,
		Deadline,
		NextWave,
		Interval,
		Continue,
		Result,
		Pause,
		Idle,
	}

	/// <summary>
	/// Indexes of DRContinuePhaseCtrl's StateList.
	/// </summary>
	public enum ContinuePhaseState
	{
		Idle = 0,
		PlayerBlow,
		EnemyAnim,
		ContinueWait,
		Retry,
	}

	/// <summary>
	/// Indexes of DRTutorialContinuePhaseCtrl's StateList.
	/// </summary>
	public enum TutorialContinuePhaseState
	{
		Idle = 0,
		Wait,
		CreateWave,
		Continue,
		WaitWaitPhase,
	}

	/// <summary>
	/// Indexes of DRDeadlinePhaseCtrl's StateList.
	/// </summary>
	public enum DeadlinePhaseState
	{
		Idle = 0,
		CheckType,
		DeadlineWordIn,
		EnemyAttack,
		PlayerDamagePop,
		PlayerMove,
		EnemyCallHelper,
		PlayerDead,
	}

	/// <summary>
	/// Indexes of DRFeverModePhaseCtrl's StateList.
	/// </summary>
	public enum FeverModePhaseState
	{
		Start = 0,
		UnitSelect,
		Attack,
		Finish,
		AllEnemyDestroy,
	}

	/// <summary>
	/// Indexes of DRInitialWavePhaseCtrl's StateList.
	/// </summary>
	public enum InitialWavePhaseState
	{
		Idle = 0,
		CreateWave,
	}

	/// <summary>
	/// Indexes of DRNextWavePhaseCtrl's StateList.
	/// </summary>
	public enum NextWavePhaseState
	{
		Idle = 0,
		CheckCanNext,
		CutIn,
		AdvancedDeepPlayers,
		FadeIn,
	}

	/// <summary>
	/// Indexes of DRWaitPhaseCtrl's StateList.
	/// </summary>
	public enum WaitPhaseState
	{
		Idle = 0,
		SkipActive,
		SkipDispAttacker,
	}

	/// <summary>
	/// Indexes of DREnemyWaveMoveCtrl's StateList (the code also uses the numbers directly).
	/// </summary>
	public enum EnemyWaveMoveState
	{
		Idle = 0,
		MoveRight,
		MoveLeft,
		MoveAdv,
		MoveBack,
		MoveStartLine,
		MoveRareEnemy,
	}

	/// <summary>
	/// Indexes of DRReinforcementEnemyCtrl's StateList.
	/// </summary>
	public enum ReinforcementEnemyState
	{
		Idle = 0,
		Appear,
		RoundTrip,
		StopCenetrX,
		PeriodicStop,
		SpecialMove,
		MoveSemicircle,
		WaveMove,
		Dead,
	}

	/// <summary>
	/// Indexes of DRShotCtrl's StateList.
	/// </summary>
	public enum ShotStateType
	{
		FirstShotTiming = 0,
		ForetasteTime,
		RapidFire,
		ShotInterval,
		WaitToShoot,
		Finished,
	}

	/// <summary>
	/// Indexes of the two-state machines (DRBulletTimeCtrl).
	/// </summary>
	public enum StateType
	{
		Always = 0,
		Finish,
	}

	/// <summary>
	/// Indexes of DRItemMoveComp's StateList.
	/// </summary>
	public enum ItemState
	{
		Voluntarily = 0,
		Auto,
		Fever,
		Homing,
	}

	/// <summary>
	/// The item's current move, read back from its state ID; the same numbers as ItemState.
	/// </summary>
	public enum ItemMoveState
	{
		Voluntarily = ItemState.Voluntarily,
		Auto = ItemState.Auto,
		Fever = ItemState.Fever,
		Homing = ItemState.Homing,
	}

	/// <summary>
	/// Kind of move inside the Auto state.
	/// </summary>
	public enum AutoAndFeverItemState
	{
	}

	public enum CharacterStateType
	{
		Idle = 0,
	}

	// --- Commands ------------------------------------------------------------------------------

	public enum PlayerCmdType
	{
		Idle = 0,
		Move,
		MoveRotate,
		ActivePhaseAttack,
		FinishedActive,
		SkillTriggerMove,
		FeverAttackMove,
		DeadLineMove,
		NextWaveMove,
		QuestEndMove,
		Dead,
	}

	public enum EnemyCmdType
	{
		Idle = 0,
		Walk,
		Attack,
		Die,
		Escape,
		CallHelper,
		DeadLineBack,
		PlayerKill,
		ServantMove,
	}

	// --- Animations ----------------------------------------------------------------------------

	/// <summary>
	/// Character animations. Noting (0) is "nothing playing", the value the animation control
	/// starts with. The numbers agree with the code that casts them: 2 to 7 are the wave walks
	/// (DREnemyWaveMoveCtrl), 38 and 39 the two looks after the player falls (DREnemyCmdPlayerKill),
	/// and Encourage01 plus 0 to 2 are the three accents on the way to the next wave.
	/// </summary>
	public enum AnimType
	{
		Noting = 0,
		Natual = 1,
		Walk = 2,
		SkillWalk = 3,
		FeverWalk = 4,
		FeverSkillWalk = 5,
		Run = 6,
		NextWaveMove = 7,
		NextWaveAccent00 = 8,
		NextWaveAccent01 = 9,
		NextWaveAccent02 = 10,
		Shot = 11,
		ShotDamage = 12,
		SkillEnemyAttackInCount = 13,
		SkillEnemySupportInCount = 14,
		SkillStartCritical = 15,
		SkillStartEnemyCoop = 16,
		SkillActionAttack = 17,
		SkillActionSupport = 18,
		SkillActionShotChange = 19,
		SkillActionSummon = 20,
		SkillInfluenceDamage = 21,
		SkillInfluencePositive = 22,
		SkillEnemyFeverInCount = 23,
		SkillStartEnemyFever = 24,
		FeverShout = 25,
		ActiveSkill1 = 26,
		ActiveSkill2 = 27,
		ActiveSkill3 = 28,
		Run_B = 29,
		Run_Fever_B = 30,
		EnemyLaugh = 37,
		EnemyWinAccentL = 38,
		EnemyWinAccentR = 39,
		ShotDie00 = 40,
		ShotDie01 = 41,
		ShotDie02 = 42,
		ShotDie03 = 43,
		BossEntry00 = 44,
		Rare = 45,
		ClearStart = 46,
		ClearLoop = 47,
		ClearEmotion = 48,
		/// <summary>
		/// Passed where no animation is wanted.
		/// </summary>
		None = 49,
		/// <summary>
		/// No high-priority animation running: the same value as Noting.
		/// </summary>
		Idle = Noting,
		Encourage01 = NextWaveAccent00,
	}

	public enum FacialAnimType
	{
		Default = 0,
		Laugh,
		Angry,
		Cry,
	}

	/// <summary>
	/// Index into the camera shake clips of DRObjectRecycleManager.
	/// </summary>
	public enum CameraShakeAnimID
	{
		SS = 0,
		S,
		M,
		L,
		LL,
		Golem,
		Fever,
	}

	// --- Shots, skills and effects -------------------------------------------------------------

	public enum ShotCtrlType
	{
		PlayerShotCtrl = 0,
		EnemyShotCtrl,
		OptionShotCtrl,
	}

	/// <summary>
	/// Shot and effect size; the value indexes the slash effect list.
	/// </summary>
	public enum Size
	{
		S = 0,
		M,
		L,
		LL,
	}

	public enum Side
	{
		L = 0,
		R,
	}

	/// <summary>
	/// EffectID / 100 of a skill's effect; an EffectID of 0 counts as L.
	/// </summary>
	public enum DamageEffectLevel
	{
		L = 1,
		Super = 2,
	}

	/// <summary>
	/// Index into the enemy charge effects; the same numbers as DRData.EChargeEffect, 0 being none.
	/// </summary>
	public enum EnemyForetasteEffect
	{
		None = 0,
	}

	public enum DamageSoundType
	{
		None = 0,
		DefaultDamage,
		VenomDamage,
	}

	public enum AttributeRelativeMeritsType
	{
		None = 0,
		Advantage,
		Disadvantage,
	}

	public enum EnemyBattleAbilityType
	{
		None = 0,
		ShotOnly,
		ServantOnry,
		ShotAndServant,
		Skill,
	}

	/// <summary>
	/// Compared with DRData.EConditionType, whose And is 0.
	/// </summary>
	public enum EnemySkillTargetElementClassConditionType
	{
		AND = 0,
	}

	public enum EnemySkillTimeStopMode
	{
		None = 0,
		NoStop,
		Coop,
		Fever,
		SpecialAtk,
	}

	/// <summary>
	/// Roles counted by DRDeadlinePhaseCtrl; Max is the count.
	/// </summary>
	public enum EnemyRoll
	{
		BalancedAttacker = 0,
		SpeedAttacker,
		MagicAttacker,
		Max,
	}

	/// <summary>
	/// Player units on the field; Max is the party size.
	/// </summary>
	public enum PlayerID
	{
		Max = 5,
	}

	public enum ItemType
	{
		SkillResource = 0,
		RecoverResourceSmall,
		RecoverResourceLarge,
	}

	public enum ERevengeType
	{
		None = 0,
		Revenge,
		RevengeSp,
	}

	/// <summary>
	/// Saved as an int under the key "wBRT" while a battle can be resumed.
	/// </summary>
	public enum BattleResumeType
	{
		None = 0,
		New,
		WaveStart,
		WaitPhase,
		Deadline,
		Continue,
		GameOver,
	}

	/// <summary>
	/// Saved with DRPlayerPrefs under the change icon key; Center is the default.
	/// </summary>
	public enum ChangeButtonType
	{
		Left = 0,
		Center,
		Right,
	}

	public enum UnitMoveLineType
	{
		Prescribed = 0,
		Foreground,
		Back,
	}

	public enum IntroduceWaveMsgOderAlpha
	{
		In = 0,
		Out,
	}

	/// <summary>
	/// Index into DRTime.deltaTime; gameplay runs on the enemy units' clock.
	/// </summary>
	public enum TimeLayer
	{
		Gameplay = (int)DRTime.Group.EnemyUnit,
	}

	/// <summary>
	/// Unity layer numbers of the battle's cameras.
	/// </summary>
	public enum Layer
	{
		CW_EnemyUnit = 8,
		CW_EnemyDamage = 9,
	}

	public enum LayerType
	{
		Ground = 10,
		EnemyWindow = 11,
		EnemyWindowIcon = 12,
	}

	/// <summary>
	/// Layer of the enemies' shot effects.
	/// </summary>
	public static readonly int BattleLayerShotEffectEnemy = (int)Layer.CW_EnemyUnit;

	// --- Grid, positions and rotations ---------------------------------------------------------

	/// <summary>
	/// Enemies per row of a wave's grid.
	/// </summary>
	public static readonly int WaveColumnCount = 5;

	/// <summary>
	/// X of each player unit, by sort order (one per PlayerID).
	/// </summary>
	public static readonly float[] PlayerUnitPosX = { -2f, -1f, 0f, 1f, 2f };
	public static readonly float PlayerUnitCenterPosX = 0f;
	/// <summary>
	/// X of each player's face icon, by sort order.
	/// </summary>
	public static readonly float[] PlayerFaceIconPosX = { -240f, -120f, 0f, 120f, 240f };

	public static readonly float BattleShotHeight = 0f;
	public static readonly Vector3 FieldShotAddPosition = Vector3.zero;
	public static readonly Vector3 ChargeSkillLavelOffsetPos = Vector3.zero;
	public static readonly Vector3 ReinforcementEnemyInitPos = new Vector3(0f, 0f, 20f);
	public static readonly Vector3 ReinforcementEnemyStartPos = new Vector3(0f, 0f, 10f);
	public static readonly Vector3 Battle3DCameraDefaultPosition = Vector3.zero;
	public static readonly Quaternion Battle3DCameraDefaultRotation = Quaternion.identity;

	/// <summary>
	/// Player models face the enemies and enemy models face the players.
	/// </summary>
	public static readonly Quaternion InitialPlayerRotation = Quaternion.identity;
	public static readonly Quaternion InitialPlayerRotationInv = Quaternion.identity;	// inverse of InitialPlayerRotation
	public static readonly Quaternion InitialEnemyRotation = Quaternion.Euler(0f, 180f, 0f);
	public static readonly Quaternion EnemyRotation = InitialEnemyRotation;
	public static readonly Quaternion InitialShadowRotation = Quaternion.identity;
	public static readonly Quaternion PlayerSkillEffectRotation = Quaternion.identity;
	public static readonly Vector3 PlayerAxisUp = Vector3.up;

	/// <summary>
	/// X tilt of an enemy model at the back and at the front of the field.
	/// </summary>
	public static readonly float InnerEnemyRotateX = 10f;
	public static readonly float ThisSideEnemyRotateX = 0f;

	/// <summary>
	/// Scale of a highlighted (clean hit) damage number, and of the skill target icons.
	/// </summary>
	public static readonly Vector3 CleanHitDamageObjectSize = new Vector3(1.5f, 1.5f, 1f);
	public static readonly Vector3 DamageSkillNormalTargetIconSize = Vector3.one;
	public static readonly Vector3 DamageSkillCriticalTargetIconSize = new Vector3(1.5f, 1.5f, 1f);
	public static readonly Rect SkillCutinUVOffset = new Rect(0f, 0f, 1f, 1f);

	// --- Times and amounts ---------------------------------------------------------------------

	/// <summary>
	/// Seconds added to a player's active time after the last shot.
	/// </summary>
	public static readonly float ActiveTimeExtension = 0.5f;
	/// <summary>
	/// Seconds after a skill during which shots are ignored.
	/// </summary>
	public static readonly float IgnoreShotDuration = 0.5f;
	public static readonly int MaxPlayerDamageValue = 99999;
	public static readonly int BattleItemFormationCount = 3;
	public static readonly float DefaultHomingCoefficient = 1f;

	// --- Colours -------------------------------------------------------------------------------

	public static readonly Color CharacterDefaultColor = Color.white;
	public static readonly Color NothingColor = Color.white;
	public static readonly Color DamageColor = Color.red;
	public static readonly Color RecoverColor = Color.green;
	public static readonly Color LevelMaxLabelColor = Color.yellow;
	public static readonly Color EnemyShotHitEffectColor = Color.white;
	public static readonly Color CleanHitOutLineNormalColor = Color.white;
	public static readonly Color CleanHitOutLineCriticalColor = Color.yellow;
	public static readonly Color CleanHitOutLineResistColor = Color.gray;
	public static readonly Color DamageSkillRangeNormalColor = Color.white;
	public static readonly Color DamageSkillRangeCriticalColor = Color.red;
	public static readonly Color DamageSkillRangeInvalidColor = Color.gray;
	public static readonly Color LifeOnHitFieldColor = Color.green;
	public static readonly Color ShieldFieldColor = Color.blue;
	public static readonly Color SkillOnHitFieldColor = Color.yellow;
	public static readonly Color ReflectionFieldColor = Color.cyan;
	public static readonly Color PenaltyCurseShootbackEffectColor = Color.magenta;
	public static readonly Color PenaltyVenomDamageEffectColor = new Color(0.5f, 0f, 0.5f, 1f);

	// --- Element tables (index: DRData.EElement - 1) --------------------------------------------

	public static readonly string[] EnemyElementIconSpriteName = { "icon_element_fire", "icon_element_water", "icon_element_wood", "icon_element_light", "icon_element_dark", "icon_element_none" };
	/// <summary>
	/// Localization keys of the element change message.
	/// </summary>
	public static readonly string[] EnemySkillCchangeElementText = { "Battle_ElementChange_Fire", "Battle_ElementChange_Water", "Battle_ElementChange_Wood", "Battle_ElementChange_Light", "Battle_ElementChange_Dark", "Battle_ElementChange_None" };

	/// <summary>
	/// Shot movement.
	/// </summary>
	public static class Shot
	{
		/// <summary>
		/// Direction a combo shot flies: straight ahead.
		/// </summary>
		public static readonly Vector3 ComboDirVec = Vector3.forward;
	}
}
