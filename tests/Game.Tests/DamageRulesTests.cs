using DRData;
using Xunit;

/// <summary>
/// The damage rules the battle rests on (U7), as DRDamageUtility.CalculateFinalEnemyDamageFromPlayer writes them:
/// element multiplier, ratios, a random 0-2, flat defence, the guaranteed minimum and the floor of 1.
/// </summary>
public class DamageRulesTests
{
	static int Damage(int baseDamage, int defense, float shield, int minimum, EElement shot, EElement target, out bool isMinimum)
	{
		int result = 0;
		isMinimum = false;
		DRDamageUtility.CalculateFinalEnemyDamageFromPlayer(ref result, ref isMinimum, baseDamage, defense, shield, 1f, 1f, 1f, minimum, shot, target);
		return result;
	}

	/// <summary>Advantage is x1.5, disadvantage x0.5, same element and None x1; Light and Dark beat each other.</summary>
	[Fact]
	public void ElementAdvantageScalesTheBaseDamage()
	{
		bool min;
		Assert.InRange(Damage(100, 0, 1f, 0, EElement.Fire, EElement.Wood, out min), 150, 152);
		Assert.InRange(Damage(100, 0, 1f, 0, EElement.Wood, EElement.Fire, out min), 50, 52);
		Assert.InRange(Damage(100, 0, 1f, 0, EElement.Water, EElement.Fire, out min), 150, 152);
		Assert.InRange(Damage(100, 0, 1f, 0, EElement.Fire, EElement.Fire, out min), 100, 102);
		Assert.InRange(Damage(100, 0, 1f, 0, EElement.Dark, EElement.Light, out min), 150, 152);
		Assert.InRange(Damage(100, 0, 1f, 0, EElement.None, EElement.Fire, out min), 100, 102);
		Assert.False(min);
	}

	/// <summary>The shield ratio scales the damage, and the defence is taken off flat afterwards.</summary>
	[Fact]
	public void ShieldScalesAndDefenceSubtractsAfterwards()
	{
		bool min;
		Assert.InRange(Damage(100, 20, 0.5f, 0, EElement.Fire, EElement.Fire, out min), 30, 32);
		Assert.InRange(Damage(100, 20, 0.5f, 0, EElement.Fire, EElement.Wood, out min), 55, 57);
	}

	/// <summary>At or below the minimum, the minimum is paid with the element multiplier again; never below 1.</summary>
	[Fact]
	public void MinimumDamageKeepsTheElementAndFloorsAtOne()
	{
		bool min;
		Assert.Equal(15, Damage(10, 100, 1f, 10, EElement.Fire, EElement.Wood, out min));
		Assert.True(min);
		Assert.Equal(5, Damage(10, 100, 1f, 10, EElement.Wood, EElement.Fire, out min));
		Assert.Equal(1, Damage(10, 100, 1f, 1, EElement.Wood, EElement.Fire, out min));
		Assert.Equal(1, Damage(10, 100, 1f, 0, EElement.Fire, EElement.Fire, out min));
		Assert.True(min);
	}

	/// <summary>
	/// A damage-reduction leader skill (master row, loaded and built as the battle builds it) reduces by its
	/// minimum plus its factor for each target; past 100% its multiplier is 0, not the 1 of no reduction.
	/// </summary>
	[Fact]
	public void LeaderSkillDamageReductionPastAHundredPercentLeavesNoDamage()
	{
		GameHarness.LogIn();
		DRDatabaseManager.Instance.InsertRecordWithColumnName("unit_leader_skills",
			"id,and_or,correction_min_sub,correction_sub_factor,correction_reduce_trademark,description,leader_skill_type,name,target_class,target_trademark\n" +
			"9001,1,90000,20000,\"1,1,1,1,1,1\",\"Guard\",2,\"Guard\",\"1,1,1,1,1,1,1,1,1,1\",\"1,1,1,1,1,1\"");
		DRDataLeaderSkill data = DRDataLeaderSkill.LoadFromDB(9001);
		System.Collections.Generic.List<DRDataPlayerUnitInstance> party = DRDataManager.Instance.UnitManager.PlayerMainParty.PlayerUnitList;
		DRLeaderSkillDamageReduction skill = new DRLeaderSkillDamageReduction(party[0], party, data);
		Assert.Equal(0f, skill.CalculationReduction(EElement.Fire));
	}
}
