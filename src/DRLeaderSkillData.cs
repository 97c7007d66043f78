/*
 * Defines leader-skill wrappers that each expose one value from their typed skill data, and a
 * static utility that folds a list of leader skills into one modifier per stat for a unit. Each
 * utility method walks the skill list and keeps only entries of one wrapper type through an
 * as-cast. Most methods also filter by the skill's IsTarget or IsLeader check for the given unit,
 * then combine the wrapper's value. Party buffs, wait reduction and skill damage multiply from 1,
 * while leader buffs, gauge amounts, super rise probability and resource gains add from 0. The
 * wrappers' getters depend on the skill data being the matching derived type.
 */
using System.Collections.Generic;
using DRData;

/// <summary>
/// リーダースキル効果
/// </summary>
public struct DRLeaderSkillSingleEffect
{
	/// <summary>攻撃増加バフ　パーティ</summary>
	public float BuffPartyAttack { set; get; }
	/// <summary>HP増加バフ　パーティ</summary>
	public float BuffPartyHp { set; get; }
	/// <summary>回復増加バフ　パーティ</summary>
	public float BuffPartyRecover { set; get; }
	/// <summary>攻撃増加バフ　リーダー</summary>
	public float BuffLeaderAttack { set; get; }
	/// <summary>HP増加バフ　リーダー</summary>
	public float BuffLeaderHp { set; get; }
	/// <summary>回復増加バフ　リーダー</summary>
	public float BuffLeaderRecover { set; get; }
	/// <summary>スキルゲージボーナス</summary>
	public int SkillGaugeCharge { set; get; }
	/// <summary>スキルcost削減</summary>
	public int SkillRequireReduction { set; get; }
	/// <summary>超覚醒発動確立上昇</summary>
	public float SkillSuperRiseProbability { set; get; }
	/// <summary>スキルダメージ増加</summary>
	public float SkillDamageIncrease { set; get; }
	/// <summary>回復分のSP獲得率増加</summary>
	public float GainSpByHeartResource { set; get; }
	/// <summary>ウェイト減少</summary>
	public float WaitTimeReduction { set; get; }
}

/// <summary>
/// スキルゲージ増加量を変化させるリーダースキル
/// </summary>
public class DRLeaderSkillSkillGaugeCharge : DRLeaderSkillBase
{
	/// <summary>
	/// インスタンスを生成します。
	/// </summary>
	public DRLeaderSkillSkillGaugeCharge(DRDataPlayerUnitInstance leaderUnit, List<DRDataPlayerUnitInstance> allUnits, DRDataLeaderSkill skillData)
		: base(leaderUnit, allUnits, skillData)
	{

	}

	/// <summary>
	/// 補正値を取得します。
	/// </summary>
	public int GetAmount()
	{
		// Returns the integer Amount of the skill's data, which CalculateGaugeCharge sums for each
		// skill that targets the unit.
		return GetData().Amount;
	}

	/// <summary>
	/// データを取得します。
	/// </summary>
	private DRDataLeaderSkillSkillGaugeCharge GetData()
	{
		// The as-cast yields null when SkillData is another data type, so GetAmount requires that
		// this wrapper was built with DRDataLeaderSkillSkillGaugeCharge data.
		return this.SkillData as DRDataLeaderSkillSkillGaugeCharge;
	}
}

/// <summary>
/// スキルゲージ増加量を変化させるリーダースキル
/// </summary>
public class DRLeaderSkillSkillGaugeExtension : DRLeaderSkillBase
{
	/// <summary>
	/// インスタンスを生成します。
	/// </summary>
	public DRLeaderSkillSkillGaugeExtension(DRDataPlayerUnitInstance leaderUnit, List<DRDataPlayerUnitInstance> allUnits, DRDataLeaderSkill skillData)
		: base(leaderUnit, allUnits, skillData)
	{

	}

	/// <summary>
	/// 補正値を取得します。
	/// </summary>
	public int GetAmount()
	{
		// Summed into an additive gauge bonus by CalculateSkillGaugeExtension; unlike the charge
		// wrapper, it reads extension data.
		return GetData().Amount;
	}

	/// <summary>
	/// データを取得します。
	/// </summary>
	private DRDataLeaderSkillSkillGaugeExtension GetData()
	{
		// Yields null for any other data type, so GetAmount needs
		// DRDataLeaderSkillSkillGaugeExtension data.
		return this.SkillData as DRDataLeaderSkillSkillGaugeExtension;
	}
}

/// <summary>
/// スキル発動時、味方の回復量に応じてスキルゲージが上昇する効果のリーダースキル
/// </summary>
public class DRLeaderSkillSkillResourceGain : DRLeaderSkillBase
{
	/// <summary>
	/// インスタンスを生成します。
	/// </summary>
	public DRLeaderSkillSkillResourceGain(DRDataPlayerUnitInstance leaderUnit, List<DRDataPlayerUnitInstance> allUnits, DRDataLeaderSkill skillData)
		: base(leaderUnit, allUnits, skillData)
	{

	}

	/// <summary>
	/// 補正値を取得します。
	/// </summary>
	public float GetAmount()
	{
		// Reads Variable from the charge-from-recover data, and CalculateSkillResourceGain adds
		// these values for each skill that targets the unit.
		return GetData().Variable;
	}

	/// <summary>
	/// データを取得します。
	/// </summary>
	private DRDataLeaderSkillSkillGaugeChargeFromRecover GetData()
	{
		// GetAmount relies on SkillData being DRDataLeaderSkillSkillGaugeChargeFromRecover, since
		// the as-cast gives null otherwise.
		return this.SkillData as DRDataLeaderSkillSkillGaugeChargeFromRecover;
	}
}

/// <summary>
/// 超覚醒発動確率上昇
/// </summary>
public class DRLeaderSkillSuperRiseProbability : DRLeaderSkillBase
{
	/// <summary>
	/// インスタンスを生成します。
	/// </summary>
	public DRLeaderSkillSuperRiseProbability(DRDataPlayerUnitInstance leaderUnit, List<DRDataPlayerUnitInstance> allUnits, DRDataLeaderSkill skillData)
		: base(leaderUnit, allUnits, skillData)
	{

	}

	/// <summary>
	/// 補正値を取得します。
	/// </summary>
	public float RiseProbability
	{
		// Added, not multiplied, by CalculateRiseProbability, so two skills of 0.05 and 0.1 give
		// 0.15.
		get { return GetData().RiseProbability; }
	}

	/// <summary>
	/// データを取得します。
	/// </summary>
	private DRDataLeaderSkillSuperRiseProbability GetData()
	{
		return this.SkillData as DRDataLeaderSkillSuperRiseProbability;
	}
}

/// <summary>
/// 味方への影響があるリーダスキルを計算します
/// </summary>
public static class DRLeaderSkillUtility
{
	/// <summary>攻撃力補正計算用</summary>
	private enum EBuffType
	{
		/// <summary>
		/// Selects which of a buff skill's three getters the shared loops call, letting one loop
		/// serve attack, HP and recovery.
		/// </summary>
		Attack,
		Hp,
		Recover,
	}

	/// <summary>
	/// パーティー攻撃力割合補正無効系のリーダースキルの倍率加算
	/// </summary>
	public static float CalculateFactorAttack(DRDataPlayerUnitInstance unit, List<DRLeaderSkillBase> leaderSkills)
	{
		// The result is a multiplier starting at 1, so a unit with no matching party buff is left
		// unchanged.
		return CalculateFactor(unit, leaderSkills, EBuffType.Attack);
	}

	/// <summary>
	/// パーティー回復力割合補正無効系のリーダースキルの倍率加算
	/// </summary>
	public static float CalculateFactorRecover(DRDataPlayerUnitInstance unit, List<DRLeaderSkillBase> leaderSkills)
	{
		return CalculateFactor(unit, leaderSkills, EBuffType.Recover);
	}

	/// <summary>
	/// パーティHP割合補正無効系のリーダースキルの倍率加算
	/// </summary>
	public static float CalculateFactorHP(DRDataPlayerUnitInstance unit, List<DRLeaderSkillBase> leaderSkills)
	{
		return CalculateFactor(unit, leaderSkills, EBuffType.Hp);
	}

	/// <summary>
	/// 有効なリーダースキルの倍率計算
	/// </summary>
	private static float CalculateFactor(DRDataPlayerUnitInstance unit, List<DRLeaderSkillBase> leaderSkills, EBuffType buffType)
	{
		// Party buffs stack multiplicatively: factors 1.5 and 1.2 give 1.5 × 1.2 = 1.8, and an
		// empty list or no match returns 1.
		float factor = 1.0f;

		foreach (DRLeaderSkillBase s in leaderSkills)
		{
			// Skills of other types are skipped before the target test, so IsTarget is only asked
			// of party-buff skills.
			DRLeaderSkillBuffParty skill = s as DRLeaderSkillBuffParty;
			if (skill == null)
				continue;

			if (!skill.IsTarget(unit))
				continue;

			// buffType picks which getter feeds the product, while the loop and filters stay
			// shared across the three stats.
			switch (buffType)
			{
				case EBuffType.Attack:
					factor *= skill.GetFactorAttack();
					break;
				case EBuffType.Hp:
					factor *= skill.GetFactorHP();
					break;
				case EBuffType.Recover:
					factor *= skill.GetFactorRecover();
					break;
			}
		}

		return factor;
	}

	/// <summary>
	/// パーティー攻撃力割合補正無効系のリーダースキルの倍率加算
	/// </summary>
	public static float CalculateFactorAttackForLeader(DRDataPlayerUnitInstance unit, List<DRLeaderSkillBase> leaderSkills)
	{
		// Returns an additive bonus starting at 0, not a multiplier, so callers must combine it
		// differently from CalculateFactorAttack.
		return CalculateFactorForLeader(unit, leaderSkills, EBuffType.Attack);
	}

	/// <summary>
	/// パーティー回復力割合補正無効系のリーダースキルの倍率加算
	/// </summary>
	public static float CalculateFactorRecoverForLeader(DRDataPlayerUnitInstance unit, List<DRLeaderSkillBase> leaderSkills)
	{
		return CalculateFactorForLeader(unit, leaderSkills, EBuffType.Recover);
	}

	/// <summary>
	/// パーティHP割合補正無効系のリーダースキルの倍率加算
	/// </summary>
	public static float CalculateFactorHPForLeader(DRDataPlayerUnitInstance unit, List<DRLeaderSkillBase> leaderSkills)
	{
		return CalculateFactorForLeader(unit, leaderSkills, EBuffType.Hp);
	}

	/// <summary>
	/// 有効なリーダースキルの倍率計算
	/// </summary>
	private static float CalculateFactorForLeader(DRDataPlayerUnitInstance unit, List<DRLeaderSkillBase> leaderSkills, EBuffType buffType)
	{
		// Leader buffs sum, so 0.3 and 0.2 give 0.5, and no match gives 0.
		float factor = 0f;

		foreach (DRLeaderSkillBase s in leaderSkills)
		{
			// The leader check runs on every skill before the type test, so a unit that is not a
			// skill's leader gets nothing from it.
			if (!s.IsLeader(unit))
				continue;

			DRLeaderSkillBuffLeader skill = s as DRLeaderSkillBuffLeader;
			if (skill == null)
				continue;

			switch (buffType)
			{
				case EBuffType.Attack:
					factor += skill.GetFactorAttack();
					break;
				case EBuffType.Hp:
					factor += skill.GetFactorHP();
					break;
				case EBuffType.Recover:
					factor += skill.GetFactorRecover();
					break;
			}
		}

		return factor;
	}

	/// <summary>
	/// スキル減少計算
	/// </summary>
	public static float CalculateSkillDamageReduction(EElement element)
	{
		// Reduction factors multiply for the given element: 0.8 and 0.5 give 0.4, and with no such
		// skill the factor stays 1.
		float factor = 1.0f;
		// Reads the player manager's global list rather than a passed list, and applies no
		// per-unit target check.
		foreach (DRLeaderSkillBase s in DRPlayerManager.Inst.LeaderSkillList)
		{
			DRLeaderSkillDamageReduction skill = s as DRLeaderSkillDamageReduction;
			if (skill == null) continue;

			factor *= skill.CalculationReduction(element);
		}

		return factor;
	}

	/// <summary>
	/// スキルゲージの加算
	/// </summary>
	public static int CalculateSkillGaugeExtension(DRDataPlayerUnitInstance unit, List<DRLeaderSkillBase> leaderSkills)
	{
		// Integer amounts add from 0, so two targeting skills of 10 and 5 give 15.
		int amount = 0;

		foreach (DRLeaderSkillBase s in leaderSkills)
		{
			DRLeaderSkillSkillGaugeExtension skill = s as DRLeaderSkillSkillGaugeExtension;
			if (skill == null)
				continue;

			if (!skill.IsTarget(unit))
				continue;

			amount += skill.GetAmount();
		}

		return amount;
	}

	/// <summary>
	/// スキルゲージチャージ量の加算
	/// </summary>
	public static int CalculateGaugeCharge(DRDataPlayerUnitInstance unit, List<DRLeaderSkillBase> leaderSkills)
	{
		int amount = 0;

		foreach (DRLeaderSkillBase s in leaderSkills)
		{
			DRLeaderSkillSkillGaugeCharge skill = s as DRLeaderSkillSkillGaugeCharge;
			if (skill == null)
				continue;

			if (!skill.IsTarget(unit))
				continue;

			amount += skill.GetAmount();
		}

		return amount;
	}

	/// <summary>
	/// 待機時間補正計算
	/// </summary>
	public static float CalculateWaitReduction(DRDataPlayerUnitInstance unit, List<DRLeaderSkillBase> leaderSkills)
	{
		// Wait factors multiply: 0.9 and 0.8 give 0.72, and with no match the factor stays 1.
		float factor = 1.0f;

		foreach (DRLeaderSkillBase s in leaderSkills)
		{
			DRLeaderSkillWaitReduction skill = s as DRLeaderSkillWaitReduction;
			if (skill == null) continue;

			if (!skill.IsTarget(unit))
				continue;

			factor *= skill.GetAmount();
		}

		return factor;
	}

	/// <summary>
	/// スキル時リソース増加の計算
	/// </summary>
	public static float CalculateSkillResourceGain(DRDataPlayerUnitInstance unit, List<DRLeaderSkillBase> leaderSkills)
	{
		// Values add from 0 across skills that target the unit, so no match gives no extra gain.
		float gainAmount = 0f;
		// スキルゲージ
		foreach (DRLeaderSkillBase s in leaderSkills)
		{
			DRLeaderSkillSkillResourceGain skill = s as DRLeaderSkillSkillResourceGain;
			if (skill == null)
				continue;

			if (!skill.IsTarget(unit))
				continue;

			gainAmount += skill.GetAmount();
		}
		return gainAmount;
	}

	/// <summary>
	/// HP回復によるゲージ増加計算
	/// </summary>
	public static float CalculateHPResourceGain(float Amount, DRPlayerCtrl[] playerCtrls, List<DRLeaderSkillBase> leaderSkills)
	{
		float gainAmount = 0f;
		// Collects one recovery total over the whole party before any skill is applied.
		float BuffPartyFactorRecover = 0f;
		foreach (DRPlayerCtrl ctrl in playerCtrls)
		{
			// Empty slots in the array are null and are skipped.
			if (ctrl == null) continue;
			// Base recovery is raised by the support-skill ratio, so Recovery 100 with ratio 0.2
			// gives 120.
			float unitRecover = ctrl.UnitData.Recovery * (1 + ctrl.SupportSkillCtrl.UnitCorrectionSumRatio);
			float partyBuffRecover = ctrl.ReceivedLeaderSkillEffect.BuffPartyRecover;
			float leaderBuffRecover = ctrl.ReceivedLeaderSkillEffect.BuffLeaderRecover;
			// The party buff scales the unit's recovery, but the leader buff is added flat: 120 ×
			// 0.5 + 10 = 70 for that unit.
			BuffPartyFactorRecover += (unitRecover * partyBuffRecover + leaderBuffRecover);
		}

		// No IsTarget filter runs here; each skill's TargetCount scales its gain instead.
		foreach (DRLeaderSkillBase skillBase in leaderSkills)
		{
			float Rate = 1f;
			int Count = 0;
			DRLeaderSkillHPResourceGain skill = skillBase as DRLeaderSkillHPResourceGain;
			if (skill == null) continue;
			Rate = skill.GetAmount();
			Count = skill.TargetCount;
			// With Amount 2, Rate 0.1, Count 3 and a party total of 70, the gain is 2 × 0.1 × 3 ×
			// 70 = 42, and several skills' gains add.
			float gain = Amount * Rate * Count * BuffPartyFactorRecover;
			gainAmount += gain;
		}


		return gainAmount;
	}

	/// <summary>
	/// 超覚醒発動確率補正計算
	/// </summary>
	public static float CalculateRiseProbability(DRDataPlayerUnitInstance unit, List<DRLeaderSkillBase> leaderSkills)
	{
		// Probabilities add from 0, giving a bonus rather than a multiplier.
		float factor = 0.0f;

		foreach (DRLeaderSkillBase s in leaderSkills)
		{
			DRLeaderSkillSuperRiseProbability skill = s as DRLeaderSkillSuperRiseProbability;
			if (skill == null)
				continue;

			if (!skill.IsTarget(unit))
				continue;

			factor += skill.RiseProbability;
		}

		return factor;
	}

	/// <summary>
	/// スキルダメージ威力計算
	/// </summary>
	public static float CalculateIncreaseAttackSkillDamage(DRDataPlayerUnitInstance unit, List<DRLeaderSkillBase> leaderSkills)
	{
		// Skill damage magnifications multiply from 1, so 1.2 and 1.5 give 1.8.
		float factor = 1f;

		foreach (DRLeaderSkillBase s in leaderSkills)
		{
			DRLeaderSkillIncreaseAttackSkillDamage skill = s as DRLeaderSkillIncreaseAttackSkillDamage;
			if (skill == null)
				continue;

			if (!skill.IsTarget(unit))
				continue;

			factor *= skill.GetAttackSkillMagnification();
		}

		return factor;
	}

}

/// <summary>
/// 待機時間減少
/// </summary>
public class DRLeaderSkillWaitReduction : DRLeaderSkillBase
{
	/// <summary>
	/// インスタンスを生成します。
	/// </summary>
	public DRLeaderSkillWaitReduction(DRDataPlayerUnitInstance leaderUnit, List<DRDataPlayerUnitInstance> allUnits, DRDataLeaderSkill skillData)
		: base(leaderUnit, allUnits, skillData)
	{

	}

	/// <summary>
	/// 補正値を取得します。
	/// </summary>
	public float GetAmount()
	{
		// Each value multiplies into CalculateWaitReduction's factor, so a value below 1 lowers
		// the product and 1 leaves it unchanged.
		return GetData().Amount;
	}

	/// <summary>
	/// データを取得します。
	/// </summary>
	private DRDataLeaderSkillWaitReduction GetData()
	{
		// The as-cast returns null for other data types, so GetAmount needs
		// DRDataLeaderSkillWaitReduction data.
		return this.SkillData as DRDataLeaderSkillWaitReduction;
	}
}
