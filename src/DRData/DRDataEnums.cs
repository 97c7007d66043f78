namespace DRData
{
	/// <summary>
	/// battle_items.kind. Every value is a category of the item lists.
	/// </summary>
	public enum EBattleItemType
	{
		Attack = 1,
		Recover = 2,
		Enhance = 3,
		Weaken = 4,
		Etc = 5,
	}

	/// <summary>
	/// battle_item_materials.kind. Every value is a category of the material lists.
	/// </summary>
	public enum EBattleItemMaterialType
	{
		Ore = 1,
		Metal = 2,
		Bone = 3,
		Grass = 4,
		Seed = 5,
		Water = 6,
		MagicCrystal = 7,
		JewelryPieces = 8,
	}

	/// <summary>
	/// user_battle_item_recipes.status.
	/// </summary>
	public enum EBattleItemRecipeStatus
	{
		NEW = 0,
	}

	/// <summary>
	/// Whether a skill's amount is a fixed value or a ratio.
	/// </summary>
	public enum EAmountType
	{
		None = 0,
		Fixed = 1,
		Ratio = 2,
	}

	/// <summary>
	/// weapons.aim_type.
	/// </summary>
	public enum EAimMode
	{
		None = 0,
		Shot = 1,
		Burst = 2,
	}

	/// <summary>
	/// weapons.sign_effect; 0 is no charge effect (DRConstant.EnemyForetasteEffect.None).
	/// </summary>
	public enum EChargeEffect
	{
		Short = 1,
	}

	/// <summary>
	/// enemy_skills.barrier_position_type.
	/// </summary>
	public enum EBarrierPositionType
	{
		TypeA = 1,
		TypeB = 2,
	}

	/// <summary>
	/// unit_arousal_abilities.arousal_type.
	/// </summary>
	public enum EArousalAbilityType
	{
		ActiveSkill = 1,
		LeaderSkill = 2,
		SupportSkill = 3,
		UpperLimitLevel = 4,
	}
}
