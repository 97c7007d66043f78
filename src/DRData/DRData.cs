/*
 * Defines the shared integer codes for game data (unit classes, elements, rarities, shots, skills,
 * quests, rewards, tickets, options and platforms) and two read-only interfaces that describe an
 * active skill's chain and target settings. Most members have explicit numbers, so a member keeps
 * its number even if others are inserted or reordered, and anything that stores or casts these
 * values depends on those numbers. Some enums share numbering so that values line up across them,
 * such as the ticket ranges built from a base plus an element or class value. Several enums start
 * at 1, which leaves their default value 0 without a name.
 */
namespace DRData
{
	/// <summary>
	/// Values 1 to 9 are mirrored by ETicketType's class range (Class_Knight 3001 is 3000 plus
	/// Knight 1). default(EClass) is 0, which has no name.
	/// </summary>
	public enum EClass
	{
		Knight = 1,
		Wizard = 2,
		Samurai = 3,
		Ninja = 4,
		Beast = 5,
		Golem = 6,
		Dragon = 7,
		Angel = 8,
		Demon = 9,
		ReinforcementSacrifice = 10,
		EvolutionSacrificeA = 11,
		EvolutionSacrificeB = 12,
		EvolutionSacrificeC = 13,
		EvolutionSacrificeD = 14,
		GoldSacrifice = 15,
		EventSacrifice = 16,
		Bonus = 17,
		/// <summary>
		/// Max sits between Bonus and Brave, so as an upper bound it covers every member up to
		/// Bonus and none of the members from Brave (19) to Hp (30).
		/// </summary>
		Max = 18,
		/// <summary>
		/// Classes that SysSound gives voices to and that no unit here has.
		/// </summary>
		Brave = 19,
		Machine = 20,
		Spirit = 21,
		Evil = 22,
		Marionette = 23,
		/// <summary>
		/// Classes that DRUIViewUnitAnimationCtrl names and that no unit here has.
		/// </summary>
		Ray = 24,
		Balance = 25,
		Speed = 26,
		Defense = 27,
		Attack = 28,
		Almighty = 29,
		Hp = 30,
	}

	public enum ECollectionStatus
	{
		Undiscovered = 1,
		Discovered = 2,
		Owned = 3,
	}

	public enum EComboShotType
	{
		/// <summary>
		/// Shares values 1 to 5 with EComboShotEffect, so a cast between the two maps B to B
		/// through SSS to SSS; None (0) has no counterpart there.
		/// </summary>
		None = 0,
		B = 1,
		A = 2,
		S = 3,
		SS = 4,
		SSS = 5,
	}

	public enum EComboShotEffect
	{
		B = 1,
		A = 2,
		S = 3,
		SS = 4,
		SSS = 5,
	}

	public enum ECompatibilityType
	{
		/// <summary>
		/// Advantage is 0, so default(ECompatibilityType) is Advantage, not Normal.
		/// </summary>
		Advantage = 0,
		Normal = 1,
		Disadvantage = 2,
	}

	public enum ECompositionEventType
	{
		None = 0,
		Experience = 1,
		SkillLevel = 2,
	}

	public enum EConditionType
	{
		/// <summary>
		/// None is -1 so that And and Or keep 0 and 1; default(EConditionType) is therefore And,
		/// not None.
		/// </summary>
		None = -1,
		And = 0,
		Or = 1,
	}

	public enum EConsumeType
	{
		RealMoney = 1,
		PaidCurrency = 2,
		FriendPoint = 3,
		Ticket = 4,
		/// <summary>
		/// No member has the value 5.
		/// </summary>
		Gold = 6,
		Stamina = 7,
		MagicCoin = 8,
	}

	public enum ECoordinateType
	{
		None = 0,
		Relative = 1,
		Absolute = 2,
	}

	public enum EDamageElementType
	{
		Slash = 1,
		Blow = 2,
		Piercing = 3,
		Magic = 4,
		Explosion = 5,
	}

	public enum EDamageLevel
	{
		None = 0,
		Normal = 1,
		Factor = 2,
	}

	public enum EDamageModifier
	{
		IgnoreDefense = 1,
		Penetrate = 2,
		Multihit = 3,
	}

	/// <summary>
	/// Numbers the days from Sunday = 1, while System.DayOfWeek numbers Sunday as 0, so a direct
	/// cast is off by one: System.DayOfWeek.Monday (1) casts to EDayOfWeek.Sunday.
	/// </summary>
	public enum EDayOfWeek
	{
		Sunday = 1,
		Monday = 2,
		Tuesday = 3,
		Wednesday = 4,
		Thursday = 5,
		Friday = 6,
		Saturday = 7,
	}

	public enum EDeamonShotLaserEffect
	{
		Common = 1,
	}

	public enum EDeathAnimation
	{
		KnockDown = 0,
		BlowBack = 1,
		FlyOffScreen = 2,
	}

	public enum EDrawType
	{
		BothDraw = 0,
		SingleDraw = 1,
		MultipleDraw = 2,
		None = 3,
	}

	public enum EDropType
	{
		Skill = 1,
		Health = 2,
		Gold = 3,
		SpecialPoint = 4,
		ComboShot = 5,
	}

	public enum EElement
	{
		Fire = 1,
		Water = 2,
		Wood = 3,
		Light = 4,
		Dark = 5,
		/// <summary>
		/// Max is 7, one above None (6), so it bounds every element including None. ETicketType's
		/// element range uses these values: Element_Dark 2005 is 2000 plus Dark 5.
		/// </summary>
		None = 6,
		Max = 7,
	}

	public enum EEnemyShotAttribute
	{
		Purple = 1,
		Red = 2,
	}

	public enum EEnemySkillType
	{
		Damage = 1,
		Recover = 2,
		Shield = 3,
		SpeedUp = 4,
		Delay = 5,
		Flee = 6,
		Fever = 7,
		BlackCurtain = 8,
		SpecialAttack = 9,
		Barrier = 10,
		DecreaseSkill = 11,
		EnhancementCancel = 12,
		/// <summary>
		/// BattleSchedule is far from the 1 to 12 range, so a loop up to the largest regular value
		/// never reaches it.
		/// </summary>
		BattleSchedule = 10001,
	}

	public enum EEnemyType
	{
		Legion = 1,
		Elite = 2,
		Boss = 3,
		Reinforcement = 4,
	}

	public enum EEquipmentState
	{
		/// <summary>
		/// OFF and ON are 0 and 1, the same numbers that false and true convert to.
		/// </summary>
		OFF = 0,
		ON = 1,
	}

	public enum EEquipmentType
	{
		Sword = 1,
		Wand = 2,
		Katana = 3,
		NinjaTools = 4,
		Hammer = 5,
		Knuckle = 6,
		Fang = 7,
		Spear = 8,
		Bow = 9,
	}

	public enum EExchangeType
	{
		Hero = 0,
		Material = 1,
		Ticket = 2,
	}

	public enum EFieldType
	{
		Shield = 0,
		LifeOnHit = 1,
		SkillOnHit = 2,
		Reflection = 3,
	}

	public enum EFriendRequestState
	{
		Pending = 1,
		Approve = 2,
		Rejection = 3,
		Cancel = 4,
	}

	public enum EGachaConsumptionAmountConsumeType
	{
		MagicStone = 1,
		MagicCoin = 2,
	}

	public enum EGachaConsumptionAmountLoopType
	{
		LastOne = 1,
		All = 2,
	}

	public enum EGachaType
	{
		FriendPoint = 1,
		Paid = 2,
		Ticket = 3,
		/// <summary>
		/// Values jump from 3 to 12, 14 and 15. Casting a number in a gap still gives an enum
		/// value, but that value has no name.
		/// </summary>
		Tutorial = 12,
		HighFriendPoint = 14,
		Equipment = 15,
	}

	public enum EHomeEventActionType
	{
		NoAction = 0,
		OpenURL = 1,
		ChangeScene = 2,
	}

	public enum EHomingType
	{
		FromTheStart = 1,
		FromTheMiddle = 2,
		NotHoming = 3,
	}

	public enum EInitialUnitsType
	{
		UnFixed = 0,
		Fire = 1,
		Water = 2,
		Wood = 3,
	}

	public enum EInviteSideType
	{
		Send = 1,
		Receive = 2,
	}

	public enum EItemType
	{
		/// <summary>
		/// Starts at 5 and skips 12 to 15 and 17. Enum.IsDefined returns false for those numbers.
		/// </summary>
		Gold = 5,
		FriendPoint = 6,
		PaidCurrency = 7,
		FriendIncrease = 8,
		UnitIncrease = 9,
		StaminaIncrease = 10,
		PartyCostIncrease = 11,
		EquipmentIncrease = 16,
		PartyRangeExpansion = 18,
		Yell = 19,
		YellMaxIncrease = 20,
		SortieMaxIncrease = 21,
		SortieMaxParts = 22,
		AdditionalYell = 23,
		Ring = 24,
		MagicCoin = 25,
	}

	public enum ELeaderSkillType
	{
		BuffParty = 1,
		DamageReduction = 2,
		SkillGaugeExtension = 3,
		SkillGaugeCharge = 4,
		WaitReduction = 5,
		SkillGaugeChargeFromRecover = 6,
		RecoverFromSkillResouce = 7,
		SuperRiseProbability = 8,
		BuffLeader = 9,
		IncreaseAttackSkillDamage = 10,
	}

	public enum EMovementType
	{
		RoundTrip = 1,
		StopCenetrX = 2,
		PeriodicStop = 3,
		SpecialMove = 4,
		MoveSemicircle = 5,
	}

	public enum EOperatorType
	{
		Equal = 0,
		Greater = 1,
		less = 2,
	}

	public enum EOptionSettingType
	{
		UnKnown = 0,
		PushNotification = 1,
		GachaWinnerUserName = 2,
	}

	public enum EOptionSettingValue
	{
		/// <summary>
		/// Disable is 0, so default(EOptionSettingValue) is Disable.
		/// </summary>
		Disable = 0,
		Enable = 1,
	}

	public enum EOptionType
	{
		Follow = 0,
		Fixed = 1,
	}

	public enum EParameterType
	{
		HP = 1,
		Attack = 2,
		Regen = 3,
	}

	public enum EPartyType
	{
		None = 0,
		Normal = 1,
		Gate = 2,
	}

	public enum EPartyUnitType
	{
		Normal = 0,
		Support = 1,
	}

	public enum EPenaltyType
	{
		Heat = 1,
		Curse = 2,
		Venom = 3,
	}

	public enum EPlatformType
	{
		Unknown = 0,
		Android = 1,
		iOS = 2,
		/// <summary>
		/// All is 3, which equals Android (1) OR iOS (2). The enum has no Flags attribute, so All
		/// is a separate named value.
		/// </summary>
		All = 3,
	}

	public enum EPlayerSkillType
	{
		Damage = 1,
		Recover = 2,
		Shield = 3,
		Delay = 4,
		PushBack = 5,
		ShotChange = 6,
		RecoverShotTime = 7,
		BreakSkillTime = 8,
		ChargeSkill = 9,
		ReinforceAttack = 10,
		ReducedDefenseHalf = 11,
	}

	public enum EQuestDailyStatus
	{
		NotDaily = 1,
		NotCleared = 2,
		Cleared = 3,
		Finished = 4,
	}

	public enum EQuestEventType
	{
		Drop = 1,
		Stamina = 2,
		Gold = 3,
		Treasure = 4,
	}

	public enum EQuestRoutineType
	{
		Normal = 0,
		Technical = 1,
		/// <summary>
		/// Max is 2, the count of routine types before it.
		/// </summary>
		Max = 2,
	}

	public enum EQuestStatus
	{
		Unavailable = 1,
		New = 2,
		NotCleared = 3,
		Cleared = 4,
		SpecialCleared = 5,
	}

	public enum EQuestType
	{
		Main = 1,
		Special = 2,
		Sub = 3,
		Gate = 4,
	}

	/// <summary>
	/// Rarities ascend from N (1) to SSR (7), so comparing the numbers orders the rarities.
	/// </summary>
	public enum ERarity
	{
		N = 1,
		NP = 2,
		R = 3,
		RP = 4,
		SR = 5,
		SRP = 6,
		SSR = 7,
	}

	public enum EReviewType
	{
		None = 0,
		BeforeBattle = 1,
		AfterBattle = 2,
	}

	public enum ERewardFactorType
	{
		Etc = 0,
		Drop = 1,
	}

	public enum ERewardType
	{
		/// <summary>
		/// Reward codes start at 1001, and no member has the value 1005.
		/// </summary>
		Item = 1001,
		Unit = 1002,
		Ticket = 1003,
		DopedUnit = 1004,
		Equipment = 1006,
		BattleItem = 1007,
		BattleItemMaterial = 1008,
		BattleItemRecipe = 1009,
	}

	public enum ESamuraiShotLaserEffect
	{
		Common = 1,
	}

	public enum EShopID
	{
		PaidCurrencyShop = 1,
		ItemShop = 2,
		FeedbackStoneShop = 3,
	}

	public enum EShotBoomerangEffect
	{
		Shot = 1,
		Shuriken = 2,
	}

	public enum EShotBreakableBullet
	{
		SlashMedium = 1,
		SlashLarge = 2,
		MagicMedium = 3,
		MagicLarge = 4,
		BlowMedium = 5,
		BlowLarge = 6,
	}

	public enum EShotBulletTimeEffect
	{
		Start = 1,
		Loop = 2,
		End = 3,
		Coerce = 4,
	}

	public enum EShotContinuityExplosive
	{
		Small = 1,
		Medium = 2,
		Lar = 3,
	}

	public enum EShotContinuouslySlash
	{
		Type_01 = 1,
	}

	public enum EShotDamageAreaEffect
	{
		Small = 1,
		Medium = 2,
		Large = 3,
	}

	public enum EShotExplosiveEffect
	{
		SmallExplosion = 1,
		MediumExplosion = 2,
		LargeExplosion = 3,
	}

	public enum EShotFieldEffect
	{
		Invalid = 0,
		Imbibe = 1,
	}

	public enum EShotHomingLaserEffect
	{
		LockShot = 1,
		Explosion = 2,
	}

	public enum EShotLaserEffect
	{
		FireSign = 1,
		Loop = 2,
		End = 3,
	}

	public enum EShotLockLaserEffect
	{
		LockShot = 1,
		ExtinguishLockShot = 2,
		StartLockOn = 3,
		LockOn = 4,
		Laser = 5,
		Explosion = 6,
		EnemyLockShot = 7,
		EnemyExtinguishLockShot = 8,
		EnemyStartLockOn = 9,
		EnemyLockOn = 10,
		EnemyLaser = 11,
		EnemyExplosion = 12,
	}

	public enum EShotNormalEffect
	{
		SEnemy = 1,
		MEnemy = 2,
		LEnemy = 3,
		Knight = 4,
		Wizard = 5,
		Samurai = 6,
		Ninja = 7,
		Beast = 8,
		Golem = 9,
		Dragon = 10,
		Angel = 11,
		Devil = 12,
		WizardDeathBall = 13,
		SuperNinja = 14,
		SuperKnight = 15,
	}

	public enum EShotReflectionHomingLaserEffect
	{
		LockShot = 1,
		Explosion = 2,
	}

	public enum EShotReflectionLaser
	{
		Bulelt = 1,
		Reflect = 2,
	}

	public enum EShotSlash
	{
		Type_01 = 1,
	}

	public enum EShotType
	{
		Normal = 1,
		Laser = 2,
		Explosive = 3,
		LockLaser = 4,
		Option = 5,
		Field = 6,
		Boomerang = 7,
		HomingLaser = 8,
		BulletTime = 9,
		Combo = 10,
		DamageArea = 11,
		SpecialShot = 12,
		Slash = 13,
		ContinuouslySlash = 14,
		ControllableField = 15,
		ReflectionLaser = 16,
		ReflectionHomingLaser = 17,
		ContinuityExplosive = 18,
		/// <summary>
		/// Members without an explicit value count on from the one before, so Costly is 19, Dead
		/// 20, Beat 21 and Servant 22.
		/// </summary>
		Costly,
		Dead,
		Beat,
		Servant,
	}

	public enum ESkillGainFieldEffectType
	{
		Water = 1,
		Dark = 2,
	}

	public enum ESkillMotion
	{
		Attack = 1,
		Support = 2,
		Shot = 3,
		Summon = 4,
	}

	public enum ESortieStatus
	{
		Sortie = 0,
		Retire = 1,
		Clear = 2,
		SpecialClear = 3,
	}

	public enum ESpecialConditionType
	{
		Element = 1,
		Class = 2,
		NoSkills = 3,
		NoDamage = 4,
		NoGold = 5,
		NoDeadline = 6,
		LimitPTCost = 7,
		NoDuplicationUnit = 8,
		NoContinue = 9,
		NoBattleItem = 10,
		LeaderElement = 11,
		LeaderClass = 12,
		LimitLeaderRarity = 13,
		LimitLeaderCost = 14,
	}

	public enum ESpecialQuestType
	{
		Gold = 1,
		SpecialPoint = 2,
		TimeAttack = 3,
		TimeLimit = 4,
	}

	public enum ESubQuestTerm
	{
		All = 0,
		TermA = 1,
		TermB = 2,
		TermC = 3,
	}

	public enum ESubQuestType
	{
		None = 0,
		Type01 = 1,
		Type02 = 2,
		Type03 = 3,
		Type04 = 4,
		Type05 = 5,
	}

	public enum ESupportSkillType
	{
		Default = 1,
	}

	public enum ETalkCharaIconType
	{
		Boss = 0,
		Bear = 1,
	}

	public enum ETalkPurposeType
	{
		QuestRouteId = 0,
	}

	public enum ETicketType
	{
		/// <summary>
		/// Each range is a _base value plus an offset: rarity 1000 plus 1 to 9, element 2000 plus
		/// an EElement value, class 3000 plus an EClass value (Class_Golem 3006 is 3000 plus Golem
		/// 6) and special 4000 plus 1 to 64. Subtracting the base gives the matching value back.
		/// Equipment (5001) is outside these ranges.
		/// </summary>
		Rarity_base = 1000,
		Rarity_01 = 1001,
		Rarity_02 = 1002,
		Rarity_03 = 1003,
		Rarity_04 = 1004,
		Rarity_05 = 1005,
		Rarity_06 = 1006,
		Rarity_07 = 1007,
		Rarity_08 = 1008,
		Rarity_09 = 1009,
		Element_base = 2000,
		Element_Fire = 2001,
		Element_Water = 2002,
		Element_Wood = 2003,
		Element_Light = 2004,
		Element_Dark = 2005,
		Element_None = 2006,
		Class_base = 3000,
		Class_Knight = 3001,
		Class_Wizard = 3002,
		Class_Samurai = 3003,
		Class_Ninja = 3004,
		Class_Beast = 3005,
		Class_Golem = 3006,
		Class_Dragon = 3007,
		Class_Angel = 3008,
		Class_Demon = 3009,
		Special_base = 4000,
		Special_001 = 4001,
		Special_002 = 4002,
		Special_003 = 4003,
		Special_004 = 4004,
		Special_005 = 4005,
		Special_006 = 4006,
		Special_007 = 4007,
		Special_008 = 4008,
		Special_009 = 4009,
		Special_010 = 4010,
		Special_011 = 4011,
		Special_012 = 4012,
		Special_013 = 4013,
		Special_014 = 4014,
		Special_015 = 4015,
		Special_016 = 4016,
		Special_017 = 4017,
		Special_018 = 4018,
		Special_019 = 4019,
		Special_020 = 4020,
		Special_021 = 4021,
		Special_022 = 4022,
		Special_023 = 4023,
		Special_024 = 4024,
		Special_025 = 4025,
		Special_026 = 4026,
		Special_027 = 4027,
		Special_028 = 4028,
		Special_029 = 4029,
		Special_030 = 4030,
		Special_031 = 4031,
		Special_032 = 4032,
		Special_033 = 4033,
		Special_034 = 4034,
		Special_035 = 4035,
		Special_036 = 4036,
		Special_037 = 4037,
		Special_038 = 4038,
		Special_039 = 4039,
		Special_040 = 4040,
		Special_041 = 4041,
		Special_042 = 4042,
		Special_043 = 4043,
		Special_044 = 4044,
		Special_045 = 4045,
		Special_046 = 4046,
		Special_047 = 4047,
		Special_048 = 4048,
		Special_049 = 4049,
		Special_050 = 4050,
		Special_051 = 4051,
		Special_052 = 4052,
		Special_053 = 4053,
		Special_054 = 4054,
		Special_055 = 4055,
		Special_056 = 4056,
		Special_057 = 4057,
		Special_058 = 4058,
		Special_059 = 4059,
		Special_060 = 4060,
		Special_061 = 4061,
		Special_062 = 4062,
		Special_063 = 4063,
		Special_064 = 4064,
		Equipment = 5001,
	}

	public enum ETimeConditionType
	{
		ClockRange = 1,
		DayOfWeek = 2,
		MonthOfYear = 3,
		DateRange = 4,
	}

	public enum ETimeServiceGachaDivision
	{
		None = 0,
		Morning = 1,
		Lunch = 2,
		Dinner = 3,
	}

	public enum ETutorialProgress
	{
		Progress00 = 0,
		Progress01 = 1,
		Progress02 = 2,
		Progress03 = 3,
		Progress04 = 4,
		/// <summary>
		/// Finished is 5, one above Progress04, so numeric comparisons put it after every numbered
		/// step.
		/// </summary>
		Finished = 5,
	}

	public enum ETutorialUnitType
	{
		Grown = 0,
		Evolution = 1,
	}

	public enum EUnitSize
	{
		S = 1,
		M = 2,
		L = 3,
		LL = 4,
	}

	public enum EUtmostSkillType
	{
		CleanHit = 1,
		SkillGainField = 2,
		SkillTimerDelay = 3,
		ResourceShift = 4,
		DamageAmplifyField = 5,
	}

	public enum EVoiceType
	{
		Encyclopedia = 1,
		SkillCutin = 11,
		SuperSkillCutin = 12,
		MoveWave = 13,
		SkillAttack = 14,
	}

	public enum EWaveType
	{
		Legion = 1,
		Elite = 2,
		Boss = 3,
		BonusSweep = 4,
		BonusRareMonster = 5,
	}

	/// <summary>
	/// A read-only view of an active skill's chain settings. ChainCount, AmountChainBase and
	/// AmountChainFactor are nullable and may hold no value, and reading .Value on an empty one
	/// throws InvalidOperationException. AmountChainless always has a value.
	/// </summary>
	public interface IDRDataChainActiveSkill
	{
		bool[] ChainElementFlags
		{
			get;
		}

		bool[] ChainClassFlags
		{
			get;
		}

		int? ChainCount
		{
			get;
		}

		float AmountChainless
		{
			get;
		}

		float? AmountChainBase
		{
			get;
		}

		float? AmountChainFactor
		{
			get;
		}

		bool IsChainable
		{
			get;
		}

	}

	/// <summary>
	/// A read-only view of which elements and classes an active skill targets and how many.
	/// TargetCount is nullable, so callers must check HasValue before reading it.
	/// </summary>
	public interface IDRDataTargetActiveSkill
	{
		bool[] TargetElementFlags
		{
			get;
		}

		bool[] TargetClassFlags
		{
			get;
		}

		int? TargetCount
		{
			get;
		}

	}
}
