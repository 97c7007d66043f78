/*
 * Decides whether a player or enemy skill may activate right now by dispatching on the skill's
 * type to a per-type predicate that reads the battle singletons DREnemyManager and
 * DRPlayerManager. The player damage check also writes the enemies and special shots it finds into
 * DREnemyManager's target lists. EnemyCoopCheck returns the partners for a chainable enemy skill
 * instead of a flag. IsSkillTarget, IsTargetPlayerStatus and the inline checks index the bool flag
 * arrays at the class or element enum value minus 1, so Class 3 reads index 2.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// スキル使用可否チェッククラス
/// </summary>
public class DRSkillUseCheck
{
	/// <summary>プレイヤーのスキルの使用を判定</summary>
	/// <param name="skill">判定するスキルデータ</param>
	/// <param name="PlayerCtrl">判定するプレイヤー</param>
	/// <returns>true:発動可能, false: 発動不可能</returns>
	public static bool PlayerSkillCheck(DRData.DRDataActiveSkillPlayer skill, DRPlayerCtrl PlayerCtrl)
	{
		if (null == skill)
		{
			return false;
		}
		
		// The action is cast with as, which yields null on a type mismatch. The recover-shot-time,
		// charge, skill-cancel and defense-down checks return false for null. The damage and
		// reinforce-attack checks read the action's fields directly, so the action must match the
		// type for those two.
		switch (skill.Type)
		{
		case DRData.EPlayerSkillType.Damage:
		{
			DRData.DRDataActiveSkillActionPlayerDamage damage = skill.Action as DRData.DRDataActiveSkillActionPlayerDamage;
			return PlayerDamageSkill(damage);
		}
		case DRData.EPlayerSkillType.Recover:
		{
			DRData.DRDataActiveSkillActionPlayerHeal heal = skill.Action as DRData.DRDataActiveSkillActionPlayerHeal;
			return PlayerRecoverSkill(heal);
		}
		case DRData.EPlayerSkillType.Shield:
		{
			DRData.DRDataActiveSkillActionPlayerShield shield = skill.Action as DRData.DRDataActiveSkillActionPlayerShield;
			return PlayerShieldSkill(shield);
		}
		case DRData.EPlayerSkillType.ShotChange:
		{
			DRData.DRDataActiveSkillActionPlayerShotChange shot = skill.Action as DRData.DRDataActiveSkillActionPlayerShotChange;
			return PlayerShotChangeSkill(shot);
		}
		case DRData.EPlayerSkillType.RecoverShotTime:
		{
			DRData.DRDataActiveSkillActionPlayerRecoverShotTime recoverTime = skill.Action as DRData.DRDataActiveSkillActionPlayerRecoverShotTime;
			return PlayerRecoverShotTimeSkill(recoverTime);
		}
		case DRData.EPlayerSkillType.BreakSkillTime:
		{
			DRData.DRDataActiveSkillActionPlayerBreakSkillTime breakSkillTime = skill.Action as DRData.DRDataActiveSkillActionPlayerBreakSkillTime;
			return PlayerEnemySkillCancelSkill(breakSkillTime);
		}
		case DRData.EPlayerSkillType.ChargeSkill:
		{
			DRData.DRDataActiveSkillActionPlayerChargeSkill charge = skill.Action as DRData.DRDataActiveSkillActionPlayerChargeSkill;
			return PlayerChargeSkillSkill(charge, PlayerCtrl);
		}
		case DRData.EPlayerSkillType.ReducedDefenseHalf:
		{
			DRData.DRDataActiveSkillActionPlayerReducedDefenseHalf defenseDown = skill.Action as DRData.DRDataActiveSkillActionPlayerReducedDefenseHalf;
			return PlayerEnemyDefenseDownSkill(defenseDown);
		}
		
		case DRData.EPlayerSkillType.ReinforceAttack:
		{
			DRData.DRDataActiveSkillActionPlayerReinforceAttack attack = skill.Action as DRData.DRDataActiveSkillActionPlayerReinforceAttack;
            return PlayerReinforceAttackSkill(attack, PlayerCtrl);
		}
		default:
			return false;
		}
	}
	
	/// <summary>攻撃スキル使用チェック</summary>
	/// <param name="skill">チェックするデータ</param>
	/// <returns>true:発動可能, false: 発動不可能</returns>
	private static bool PlayerDamageSkill(DRData.DRDataActiveSkillActionPlayerDamage skill)
	{
		DREnemyManager enemyManager = DREnemyManager.Inst;
		// The shared list is emptied first, so a failed check leaves no stale targets. When
		// targets are found, the manager's field is replaced by the new list rather than refilled.
		enemyManager.PlayerDamageSkillTargetList.Clear();

		// 逃げてるサーヴァントもチェックしなければならない.
		List<DREnemyCtrlBase> tempTargetList = new List<DREnemyCtrlBase>();

		// まず、見えてる敵を判定.
		foreach (DREnemyManager.EnemyCtrlInfo appear in enemyManager.WaveInfo.AppearedInfos)
		{
			DREnemyCtrlBase appearCtrl = appear.Ctrl;

			if ((null == appearCtrl) ||
				appearCtrl.IsDying)
			{
				continue;
			}
			
			// 場所IDチェック.
			appearCtrl.SetPlaceID();
			
			if (null == appearCtrl.PlaceID)
			{
				continue;
			}
			
			// An enemy qualifies when any place it occupies has a nonzero PositionEffectiveLevels
			// entry, and break keeps it from being added twice. For PlaceID {3, 4} with level 0 at
			// 3 and 2 at 4, it is added on the second index.
			for (int i = 0; i < appearCtrl.PlaceID.Length; ++i)
			{
				if (0 != skill.PositionEffectiveLevels[appearCtrl.PlaceID[i]])
				{
					tempTargetList.Add(appearCtrl);
					break;
				}
			}
		}

		// 逃げサ.
		if (0 < enemyManager.WaveInfo.EscapeInfos.Count)
		{
			// Escaping enemies go through the same place test as visible ones.
			for (int e = 0; e < enemyManager.WaveInfo.EscapeInfos.Count; ++e)
			{
				DREnemyCtrlBase escapeCtrl = enemyManager.WaveInfo.EscapeInfos[e];

				if ((null == escapeCtrl) ||
					escapeCtrl.IsDying)
				{
					continue;
				}

				// 場所IDチェック.
				escapeCtrl.SetPlaceID();

				if (null == escapeCtrl.PlaceID)
				{
					continue;
				}

				for (int i = 0; i < escapeCtrl.PlaceID.Length; ++i)
				{
					if (0 != skill.PositionEffectiveLevels[escapeCtrl.PlaceID[i]])
					{
						tempTargetList.Add(escapeCtrl);
						break;
					}
				}
			}
		}

		// 不可視の黒帳中の闇へさんといった黒帳サーヴァントのダメージ判定.
		// こいつは、見えてるサーヴァントじゃないといけない.
		if (0 < enemyManager.WaveInfo.AppearedServants.Count)
		{
			for (int i = 0; i < enemyManager.WaveInfo.AppearedServants.Count; ++i)
			{
				DREnemyCtrlBase servantCtrl = enemyManager.WaveInfo.AppearedServants[i].Ctrl;

				if ((null == servantCtrl) ||
					servantCtrl.IsDying)
				{
					continue;
				}

				// スキル黒帳中の敵（Yが0.0f以外の個所にいる時に洒落帳中の闇へさんゴーストがやられたら、消えてしまう。
				if (servantCtrl.transform.localPosition.y > 0.01f || servantCtrl.transform.localPosition.y < -0.01f)
				{
					// A servant at local Y 0.005 is still checked, while one at 0.02 or -0.02 is
					// skipped here.
					continue;
				}

				// 場所IDチェック.
				servantCtrl.SetPlaceID();

				if (null == servantCtrl.PlaceID)
				{
					continue;
				}

				for (int j = 0; j < servantCtrl.PlaceID.Length; ++j)
				{
					if (0 != skill.PositionEffectiveLevels[servantCtrl.PlaceID[j]])
					{
						tempTargetList.Add(servantCtrl);
						break;
					}
				}
			}
		}
		
		// 最終的に判定.
		if (0 < tempTargetList.Count)
		{
			enemyManager.PlayerDamageSkillTargetList = tempTargetList;
		}

		// Enemy targets alone already make the skill usable, and the special-shot result is ORed
		// in below, so either kind of target is enough.
		bool ret = (0 < tempTargetList.Count);

		// スペシャルを攻撃できるかのチェック.
		enemyManager.PlayerDamageSkillTargetSpecialShotList.Clear();
		
		List<DREnemySpecialShot> tempTargetSpecialShotList = new List<DREnemySpecialShot>();
		
		// ここから見えてる敵の弾判定.
		DREnemySpecialShot[] shots = DRBattleUtility.Inst.RefShotParentTrans.GetComponentsInChildren<DREnemySpecialShot>();
		
		// Unity's parameterless GetComponentsInChildren returns only components on active objects,
		// so inactive shots under the shot parent are never targeted.
		foreach (DREnemySpecialShot shot in shots)
		{
			if ((null == shot) ||
				shot.IsDying)
			{
				continue;
			}
			
			// Shots use the same nonzero-level rule per place ID, and each shot is added at most
			// once.
			int[] shotPlaceIDs = shot.GetPlaceID();
			
			if (null == shotPlaceIDs)
			{
				continue;
			}
			
			for (int j = 0; j < shotPlaceIDs.Length; ++j)
			{
				if (0 != skill.PositionEffectiveLevels[shotPlaceIDs[j]])
				{
					tempTargetSpecialShotList.Add(shot);
					break;
				}
			}
		}
		
		// 狙われた判定をしてあげる.
		if (0 < tempTargetSpecialShotList.Count)
		{
			enemyManager.PlayerDamageSkillTargetSpecialShotList = tempTargetSpecialShotList;
		}
		
		ret |= (0 < tempTargetSpecialShotList.Count);
		
		return ret;
	}

	/// <summary>回復スキル使用チェック</summary>
	/// <param name="skill">チェックするデータ</param>
	/// <returns>true:発動可能, false: 発動不可能</returns>
	private static bool PlayerRecoverSkill(DRData.DRDataActiveSkillActionPlayerHeal skill)
	{
		// The skill is usable only while the party HP is below its maximum; at full HP the heal is
		// refused.
		return DRPlayerManager.Inst.PlayerHP < DRPlayerManager.Inst.PlayerHPMax;
	}

	/// <summary>防御スキル使用チェック</summary>
	/// <param name="skill">チェックするデータ</param>
	/// <returns>true:発動可能, false: 発動不可能</returns>
	private static bool PlayerShieldSkill(DRData.DRDataActiveSkillActionPlayerShield skill)
	{
		return true;
	}

	/// <summary>弾種切り替えスキル使用チェック</summary>
	/// <param name="skill">チェックするデータ</param>
	/// <returns>true:発動可能, false: 発動不可能</returns>
	private static bool PlayerShotChangeSkill(DRData.DRDataActiveSkillActionPlayerShotChange skill)
	{
		return true;
	}

    /// <summary>攻撃強化スキル使用チェック</summary>
    /// <param name="skill">チェックするデータ</param>
    /// <param name="playerCtrl">自身のユニット</param>
    /// <returns>true:発動可能, false: 発動不可能</returns>
    private static bool PlayerReinforceAttackSkill(DRData.DRDataActiveSkillActionPlayerReinforceAttack skill, DRPlayerCtrl playerCtrl)
	{
		bool result = false;

		// With IsUserOnly the target flags are not consulted at all.
		if (skill.IsUserOnly)
		{ // 自身のみの場合、発動は常にOK
			result = true;
		}
		else
		{ // 検索が必要な場合、対象データを探す
			for (int i = 0; i < DRPlayerManager.Inst.RefPlayerCtrls.Length; ++i)
			{ // 対象を数える
				DRPlayerCtrl ctrl = DRPlayerManager.Inst.RefPlayerCtrls[i];

				if (null == ctrl)
				{
					continue;
				}

				if (DRUtility.IsOverTargetClassLength(ctrl.UnitData.Class, skill.TargetClassFlags.Length))
				{
					continue;
				}

				// For example, a Class of 2 reads TargetClassFlags[1].
				int elementIndex = (int)ctrl.UnitData.Element - 1;
				int classIndex   = (int)ctrl.UnitData.Class   - 1;

				// チェック結果を反映
				if (skill.ConditionType == DRData.EConditionType.And)
				{
					// 属性と種族の対象と一致した場合
					if (!skill.TargetElementFlags[elementIndex] ||
					    !skill.TargetClassFlags[classIndex])
					{
						// And needs both flags. Every other condition type takes the else branch
						// and needs only one, so with Or a true element flag and a false class
						// flag still pass.
						continue;
					}
				}
				else
				{
					// 対象の属性と種族か含まれた場合
					if (!skill.TargetElementFlags[elementIndex] &&
					    !skill.TargetClassFlags[classIndex])
					{
						continue;
					}
				}

				if (!skill.IsIncludeOneself && (playerCtrl == ctrl))
				{ // 自身を含まない場合、対象を結果から除外する
					continue;
				}

				// The loop keeps running after a match, but result only ever changes from false to
				// true, so any one qualifying ally is enough.
				result = true;
			}
		}

		return result;
	}

	/// <summary>ショット回復燃料満タンチェック</summary>
	/// <param name="skill">チェックするデータ</param>
	/// <returns>true:発動可能, false: 発動不可能</returns>
	private static bool PlayerRecoverShotTimeSkill(DRData.DRDataActiveSkillActionPlayerRecoverShotTime skill)
	{
		if((null == skill) ||
			(null == skill.TargetClassFlags) ||
			(null == skill.TargetElementFlags))
		{
			return false;
		}

		DRPlayerManager pm = DRPlayerManager.Inst;

		// This returns on the first matching player whose ActiveTimeGauge is below 1.0; a gauge of
		// 1.0 or more counts as full. The user is not excluded, and null entries fail
		// IsTargetPlayerStatus.
		foreach (DRPlayerCtrl playerCtrl in pm.RefPlayerCtrls)
		{
			if (!IsTargetPlayerStatus(playerCtrl, skill.ConditionType, skill.TargetClassFlags, skill.TargetElementFlags))
			{
				continue;
			}

			if (1.0f <= playerCtrl.ActiveTimeGauge)
			{
				continue;
			}

			return true;
		}

		return false;
	}

	/// <summary>スキル貯まる時間チェック</summary>
	/// <param name="skill">チェックするデータ</param>
	/// <param name="PlayerCtrl">判定するプレイヤー</param>
	/// <returns>true:発動可能, false: 発動不可能</returns>
	private static bool PlayerChargeSkillSkill(DRData.DRDataActiveSkillActionPlayerChargeSkill skill, DRPlayerCtrl PlayerCtrl)
	{
		if (null == skill)
		{
			return false;
		}

		bool isSkillGaugeNotFull = false;
		
		if (skill.IsUserOnly)
		{	// 自身が使用者なら、自分のゲージをチェック.
			// isSkillGaugeNotFull becomes true when some target's SP is below the maximum, meaning
			// the skill can still charge.
			if (PlayerCtrl.NowSPValue < PlayerCtrl.PlayerSkillGuage.SkillCountMax)
			{
				isSkillGaugeNotFull = true;
			}
		}
		else
		{	// 対象を探して、スキルゲージ満タンチェック.
			// Without both flag arrays no ally can match, so the skill is refused.
			if ((skill.TargetClassFlags == null) || (skill.TargetElementFlags == null))
			{
				isSkillGaugeNotFull = false;
			}
			else
			{
				DRPlayerManager pm = DRPlayerManager.Inst;

				// Any matching ally whose NowSPValue is below SkillCountMax makes the skill
				// usable; the user counts only when IsIncludeOneself is set. For example, SP 3 of
				// max 5 qualifies and SP 5 of 5 does not.
				foreach (DRPlayerCtrl playerCtrl in pm.RefPlayerCtrls)
				{
					if ((!skill.IsIncludeOneself) && (playerCtrl == PlayerCtrl))
					{	// 自身を含まないなら飛ばす.
						continue;
					}

					if (IsTargetPlayerStatus(playerCtrl, skill.ConditionType, skill.TargetClassFlags, skill.TargetElementFlags))
					{	// スキルゲージ満タンチェック.
						if (playerCtrl.NowSPValue < playerCtrl.PlayerSkillGuage.SkillCountMax)
						{
							isSkillGaugeNotFull = true;
						}
					}
				}
			}
		}

		return isSkillGaugeNotFull;
	}

	/// <summary>敵スキルキャンセルスキル効果チェック</summary>
	/// <param name="skill">チェックするデータ</param>
	/// <returns>true:発動可能, false: 発動不可能</returns>
	private static bool PlayerEnemySkillCancelSkill(DRData.DRDataActiveSkillActionPlayerBreakSkillTime skill)
	{
		// The check goes on when at least one of the two flag pairs is complete; a pair with a
		// null array then never matches in IsSkillTarget.
		if (skill == null ||
			((skill.TargetClassFlags == null || skill.TargetElementFlags == null) &&
			 (skill.DelayTargetClassFlags == null || skill.DelayTargetElementFlags == null)))
		{
			return false;
		}
		
		DREnemyManager enemyManager = DREnemyManager.Inst;
		
		foreach (DREnemyManager.EnemyCtrlInfo appear in enemyManager.WaveInfo.AppearedLesserInfos)
		{
			DREnemyCtrlBase ctrl = appear.Ctrl;
			// Enemies with no UseSkill are skipped. The others qualify by matching either the
			// in-use flags or the delay flags.
			if (ctrl.UseSkill == null)
			{
				continue;
			}
			
			// スキル使用中チェック
			if (IsSkillTarget(ctrl, skill.ConditionType, skill.TargetClassFlags, skill.TargetElementFlags))
			{
				return true;
			}
			
			// スキル溜め時間中チェック
			if (IsSkillTarget(ctrl, skill.DelayConditionType, skill.DelayTargetClassFlags, skill.DelayTargetElementFlags))
			{
				return true;
			}
		}
		
		// Servants get the same two tests; escaping enemies are not scanned by this check.
		for (int i = 0; i < enemyManager.WaveInfo.AppearedServants.Count; ++i)
		{
			DREnemyCtrlBase ctrl = enemyManager.WaveInfo.AppearedServants[i].Ctrl;
			if (ctrl.UseSkill == null)
			{
				continue;
			}
			
			// スキル使用中チェック
			if (IsSkillTarget(ctrl, skill.ConditionType, skill.TargetClassFlags, skill.TargetElementFlags))
			{
				return true;
			}
			
			// スキル溜め時間中チェック
			if (IsSkillTarget(ctrl, skill.DelayConditionType, skill.DelayTargetClassFlags, skill.DelayTargetElementFlags))
			{
				return true;
			}
		}

		return false;
	}
	
	/// <summary>敵ダメージアップスキル効果チェック</summary>
	/// <param name="skill">チェックするデータ</param>
	/// <returns>true:発動可能, false: 発動不可能</returns>
	private static bool PlayerEnemyDefenseDownSkill(DRData.DRDataActiveSkillActionPlayerReducedDefenseHalf skill)
	{
		// This uses the same gate as the skill-cancel check, with the damage flag pair as the
		// alternative.
		if (skill == null ||
			((skill.TargetClassFlags == null || skill.TargetElementFlags == null) &&
			 (skill.DamageTargetClassFlags == null || skill.DamageTargetElementFlags == null)))
		{
			return false;
		}
		
		DREnemyManager enemyManager = DREnemyManager.Inst;

		// Unlike the skill-cancel check, no UseSkill is required. Any visible, escaping or servant
		// enemy that matches either flag pair allows the skill, and null or dying enemies are
		// rejected inside IsSkillTarget.
		foreach (DREnemyManager.EnemyCtrlInfo appear in enemyManager.WaveInfo.AppearedInfos)
		{
			if (IsSkillTarget(appear.Ctrl, skill.ConditionType, skill.TargetClassFlags, skill.TargetElementFlags))
			{
				return true;
			}
			
			if (IsSkillTarget(appear.Ctrl, skill.DamageConditionType, skill.DamageTargetClassFlags, skill.DamageTargetElementFlags))
			{
				return true;
			}
		}

		if (0 < enemyManager.WaveInfo.EscapeInfos.Count)
		{
			for (int i = 0; i < enemyManager.WaveInfo.EscapeInfos.Count; ++i)
			{
				if (IsSkillTarget(enemyManager.WaveInfo.EscapeInfos[i], skill.ConditionType, skill.TargetClassFlags, skill.TargetElementFlags))
				{
					return true;
				}

				if (IsSkillTarget(enemyManager.WaveInfo.EscapeInfos[i], skill.DamageConditionType, skill.DamageTargetClassFlags, skill.DamageTargetElementFlags))
				{
					return true;
				}
			}
		}
		
		if (0 < enemyManager.WaveInfo.AppearedServants.Count)
		{
			for (int i = 0; i < enemyManager.WaveInfo.AppearedServants.Count; ++i)
			{
				if (IsSkillTarget(enemyManager.WaveInfo.AppearedServants[i].Ctrl, skill.ConditionType, skill.TargetClassFlags, skill.TargetElementFlags))
				{
					return true;
				}
				
				if (IsSkillTarget(enemyManager.WaveInfo.AppearedServants[i].Ctrl, skill.DamageConditionType, skill.DamageTargetClassFlags, skill.DamageTargetElementFlags))
				{
					return true;
				}
			}
		}
		
		return false;
	}
	
	/// <summary>スキル時間のかかる敵ターゲットチェック</summary>
	/// <param name="enemy">判定する対象</param>
	/// <param name="type">チェック条件</param>
	/// <param name="cls">判定する種族</param>
	/// <param name="ele">判定する属性</param>
	/// <returns>true:対象, false:対象外</returns>
	private static bool IsSkillTarget(DREnemyCtrlBase enemy, DRData.EConditionType type, bool[] cls, bool[] ele)
	{
		// Null or dying enemies never count, so callers can pass list entries without checking
		// them.
		if (enemy == null || enemy.IsDying)
		{
			return false;
		}
		
		if (cls == null || ele == null)
		{
			return false;
		}
		
		// Classes that DRUtility.IsOverTargetClassLength reports as outside cls are rejected
		// before cls is indexed.
		if (DRUtility.IsOverTargetClassLength(enemy.EnemyUnitData.Class, cls.Length))
		{
			return false;
		}

		// Or needs either flag, and every other condition type is treated as And. For Class 3 and
		// Element 1 this reads cls[2] and ele[0].
		if (type == DRData.EConditionType.Or)
		{
			// どっちかが対象に含まれていたら、対象
			return cls[(int)enemy.EnemyUnitData.Class - 1] || ele[(int)enemy.Element - 1];
		}
		else
		{
			return cls[(int)enemy.EnemyUnitData.Class - 1] && ele[(int)enemy.Element - 1];
		}
	}
	
	/// <summary>Playerのステータスチェック</summary>
	/// <param name="playerCtrl">判定する対象</param>
	/// <param name="type">チェック条件</param>
	/// <param name="cls">判定する種族</param>
	/// <param name="ele">判定する属性</param>
	/// <returns>true:対象に含まれている, false:対象に含まれていない</returns>
	private static bool IsTargetPlayerStatus(DRPlayerCtrl playerCtrl, DRData.EConditionType type, bool[] cls, bool[] ele)
	{
		// A null player or a missing flag array counts as not a target, which lets callers loop
		// over RefPlayerCtrls without their own null checks.
		if (null == playerCtrl)
		{
			return false;
		}

		if ((null == cls) || (null == ele))
		{
			return false;
		}
		
		if (DRUtility.IsOverTargetClassLength(playerCtrl.UnitData.Class, cls.Length))
		{
			return false;
		}

		// Unlike IsSkillTarget, a condition type other than And or Or yields false here.
		switch (type)
		{
		case DRData.EConditionType.And:
		{
			return cls[(int)playerCtrl.UnitData.Class-1] &&
				ele[(int)playerCtrl.UnitData.Element-1];
		}
		case DRData.EConditionType.Or:
		{
			return cls[(int)playerCtrl.UnitData.Class-1] ||
				ele[(int)playerCtrl.UnitData.Element-1];
		}
		default:
		{
			return false;
		}
		}
	}

	/// <summary>エネミースキルの使用を判定</summary>
	/// <param name="skill">判定するスキルデータ</param>
	/// <returns>true:発動可能, false: 発動不可能</returns>
	public static bool EnemySkillCheck(DRData.DRDataActiveSkillEnemy skill)
	{
		if (null == skill)
		{
			return false;
		}
		
		// SpecialAttack shares the Damage action type. Only Recover has a real condition, and
		// every other listed type returns true.
		switch (skill.Type)
		{
		case DRData.EEnemySkillType.Damage:
		{
			DRData.DRDataActiveSkillActionEnemyDamage damage = skill.Action as DRData.DRDataActiveSkillActionEnemyDamage;
			return EnemyDamageSkill(damage);
		}
		case DRData.EEnemySkillType.Recover:
		{
			DRData.DRDataActiveSkillActionEnemyHeal heal = skill.Action as DRData.DRDataActiveSkillActionEnemyHeal;
			return EnemyRecoverSkill(heal);
		}
		case DRData.EEnemySkillType.Shield:
		{
			DRData.DRDataActiveSkillActionEnemyShield shield = skill.Action as DRData.DRDataActiveSkillActionEnemyShield;
			return EnemyShieldSkill(shield);
		}
		case DRData.EEnemySkillType.Flee:
		{
			DRData.DRDataActiveSkillActionEnemyFlee flee = skill.Action as DRData.DRDataActiveSkillActionEnemyFlee;
			return EnemyEscapeSkill(flee);
		}
		case DRData.EEnemySkillType.BlackCurtain:
		{
			DRData.DRDataActiveSkillActionEnemyBlackCurtain blackCurtain = skill.Action as DRData.DRDataActiveSkillActionEnemyBlackCurtain;
			return EnemyBlackCurtainSkill(blackCurtain);
		}
		case DRData.EEnemySkillType.SpecialAttack:
		{
			DRData.DRDataActiveSkillActionEnemyDamage special = skill.Action as DRData.DRDataActiveSkillActionEnemyDamage;
			return EnemySpAttackSkill(special);
		}
		case DRData.EEnemySkillType.Barrier:
		{
			DRData.DRDataActiveSkillActionEnemyBarrier barrier = skill.Action as DRData.DRDataActiveSkillActionEnemyBarrier;
			return EnemyBarrierSkill(barrier);
		}
		case DRData.EEnemySkillType.SpeedUp:
		{
			DRData.DRDataActiveSkillActionEnemySpeedUp speedUp = skill.Action as DRData.DRDataActiveSkillActionEnemySpeedUp;
			return EnemySpeedUpSkill(speedUp);
		}
		case DRData.EEnemySkillType.DecreaseSkill:
		{
			DRData.DRDataActiveSkillActionEnemyDecreaseSkill decreaseSkill = skill.Action as DRData.DRDataActiveSkillActionEnemyDecreaseSkill;
			return EnemyDecreaseSkill(decreaseSkill);
		}
		case DRData.EEnemySkillType.EnhancementCancel:
		{
			DRData.DRDataActiveSkillActionEnemyEnhancementCancel enhancementCancel = skill.Action as DRData.DRDataActiveSkillActionEnemyEnhancementCancel;
			return EnemyEnhancementCancel(enhancementCancel);
		}
		default:
			return false;
		}
	}

	/// <summary>攻撃スキル使用チェック</summary>
	/// <param name="skill">チェックするデータ</param>
	/// <returns>true:発動可能, false: 発動不可能</returns>
	private static bool EnemyDamageSkill(DRData.DRDataActiveSkillActionEnemyDamage skill)
	{
		return true;
	}
	
	/// <summary>特殊攻撃チェック</summary>
	/// <param name="skill">チェックするデータ</param>
	/// <returns>true:発動可能, false: 発動不可能</returns>
	private static bool EnemySpAttackSkill(DRData.DRDataActiveSkillActionEnemyDamage skill)
	{
		return true;
	}

	/// <summary>回復スキル使用チェック</summary>
	/// <param name="skill">チェックするデータ</param>
	/// <returns>true:発動可能, false: 発動不可能</returns>
	private static bool EnemyRecoverSkill(DRData.DRDataActiveSkillActionEnemyHeal skill)
	{
		List<DREnemyManager.EnemyCtrlInfo> appearedInfos = DREnemyManager.Inst.WaveInfo.AppearedInfos;
		// This becomes true once any visible, non-dying enemy has Hp below MaxHp, with no enemy
		// excluded as the caster; an empty wave returns false.
		foreach (DREnemyManager.EnemyCtrlInfo target in appearedInfos)
		{
			if (null == target.Ctrl)
			{
				continue;
			}

			if (target.Ctrl.IsDying)
			{
				continue;
			}

			if (target.Ctrl.InstanceData.Hp < target.Ctrl.MaxHp)
			{
				return true;
			}
		}

		return false;
	}
	
	/// <summary>防御スキル使用チェック</summary>
	/// <param name="skill">チェックするデータ</param>
	/// <returns>true:発動可能, false: 発動不可能</returns>
	private static bool EnemyShieldSkill(DRData.DRDataActiveSkillActionEnemyShield skill)
	{
		return true;
	}
	
	/// <summary>逃亡スキル使用チェック</summary>
	/// <param name="skill">チェックするデータ</param>
	/// <returns>true:発動可能, false: 発動不可能</returns>
	private static bool EnemyEscapeSkill(DRData.DRDataActiveSkillActionEnemyFlee skill)
	{
		return true;
	}
	
	/// <summary>黒帳スキル使用チェック</summary>
	/// <param name="skill">チェックするデータ</param>
	/// <returns>true:発動可能, false: 発動不可能</returns>
	private static bool EnemyBlackCurtainSkill(DRData.DRDataActiveSkillActionEnemyBlackCurtain skill)
	{
		return true;
	}
	
	/// <summary>バリアスキル使用チェック</summary>
	/// <param name="skill">チェックするデータ</param>
	/// <returns>true:発動可能, false: 発動不可能</returns>
	private static bool EnemyBarrierSkill(DRData.DRDataActiveSkillActionEnemyBarrier skill)
	{
		return true;
	}

	/// <summary>協力スキル使用チェック</summary>
	/// <param name="skill">チェックするデータ</param>
	/// <param name="user">スキルを使用する予定のユニット</param>
	/// <returns>発動対象、対象がいない場合はnullを返す。</returns>
	public static List<DREnemyCtrlBase> EnemyCoopCheck(DRData.DRDataActiveSkillActionEnemy skill, DREnemyCtrlBase user)
	{
		// 現在、連携スキルの待機中の場合誰にも発動しない
		if (DREnemyManager.Inst.IsReadyCoopSkill)
		{
			return null;
		}

		int chainCount = 0;
		bool[] chainElementFlags = null;
		bool[] chainClassFlags  = null;
		
		// Only Damage, Recover and Shield actions can chain. These are direct casts, and a
		// non-chainable action returns null before any search.
		switch (skill.Type)
		{
		case DRData.EEnemySkillType.Damage:
			{
				DRData.DRDataActiveSkillActionEnemyDamage damageSkill = (DRData.DRDataActiveSkillActionEnemyDamage)skill;
				if (false == damageSkill.IsChainable)
				{	// 連携スキルではないので、即抜ける
					return null;
				}
				
				chainElementFlags = damageSkill.ChainElementFlags;
				chainClassFlags  = damageSkill.ChainClassFlags;
				chainCount        = damageSkill.ChainCount.Value;
				break;
			}
		case DRData.EEnemySkillType.Recover:
			{
				DRData.DRDataActiveSkillActionEnemyHeal healSkill = (DRData.DRDataActiveSkillActionEnemyHeal)skill;
				if (false == healSkill.IsChainable)
				{	// 連携スキルではないので、即抜ける
					return null;
				}
				
				chainElementFlags = healSkill.ChainElementFlags;
				chainClassFlags  = healSkill.ChainClassFlags;
				chainCount        = healSkill.ChainCount.Value;
				break;
			}
		case DRData.EEnemySkillType.Shield:
			{
				DRData.DRDataActiveSkillActionEnemyShield shieldSkill = (DRData.DRDataActiveSkillActionEnemyShield)skill;
				if (false == shieldSkill.IsChainable)
				{	// 連携スキルではないので、即抜ける
					return null;
				}
				
				chainElementFlags = shieldSkill.ChainElementFlags;
				chainClassFlags  = shieldSkill.ChainClassFlags;
				chainCount        = shieldSkill.ChainCount.Value;
				break;
			}
		}

		// 対象を探す
		DREnemyManager em = DREnemyManager.Inst;
		List<DREnemyCtrlBase> targets = new List<DREnemyCtrlBase>();

		// こいつの追従準備中の奴や黒帳中の闇へさんの場合、分担ダメージを受け持てないので、除外する
		foreach(DREnemyManager.EnemyCtrlInfo target in em.WaveInfo.AppearedLesserInfos)
		{
			DREnemyCtrlBase ctrl = target.Ctrl;

			if (ctrl.IsWaitSkill)
			{
				continue;
			}

			// 行動不能系も除外する。
			if (false == ctrl.IsCanSetBattleAbility)
			{
				continue;
			}

			// 離脱中の敵はスペシャル行動不可なので、除外。
			if (ctrl.IsSpecialActionEnemy)
			{
				continue;
			}

			// The user is excluded here, so a returned list never contains the caster.
			if (ctrl == user)
			{
				continue;
			}

			if (DRUtility.IsOverTargetClassLength(ctrl.EnemyUnitData.Class, chainClassFlags.Length))
			{
				continue;
			}

			// Both flags must be true, with no condition type consulted. For Element 2 and Class 1
			// this reads chainElementFlags[1] and chainClassFlags[0].
			if ((chainElementFlags[(int)ctrl.Element-1]) && (chainClassFlags[(int)ctrl.EnemyUnitData.Class-1]))
			{
				targets.Add(ctrl);
			}
		}
		
		// 対象者数がスキルの上限を超えている場合ランダムに選んで削除する
		if (targets.Count > chainCount)
		{
			// 配列の入れ替え
			for (int i = 0; i < targets.Count; ++i)
			{
				// Each position swaps with a random index over the whole list, then RemoveRange
				// drops the front and keeps the last chainCount entries. With 5 candidates and
				// chainCount 2, the first 3 are removed after the shuffle.
				int rand = UnityEngine.Random.Range(0, targets.Count);
				DREnemyCtrlBase tmp = targets[i];
				targets[i] = targets[rand];
				targets[rand] = tmp;
			}
			// 削除
			targets.RemoveRange(0, targets.Count - chainCount);
		}
		
		// 自分以外で上限数以上いた場合、そいつが発動可能
        if (1 <= targets.Count)
		{
			// An empty result returns null instead of an empty list. With chainCount 0 every
			// candidate is removed, so the call returns null.
			return targets;
		}
		
		return null;
	}

	/// <summary>足止めスキル使用チェック</summary>
	/// <param name="skill">チェックするデータ</param>
	/// <returns>true:発動可能, false: 発動不可能</returns>
	private static bool EnemySpeedUpSkill(DRData.DRDataActiveSkillActionEnemySpeedUp skill)
	{
		return true;
	}

	/// <summary>スキル溜め時間延長スキル使用チェック</summary>
	/// <param name="skill">チェックするデータ</param>
	/// <returns>true:発動可能, false: 発動不可能</returns>
	private static bool EnemyDecreaseSkill(DRData.DRDataActiveSkillActionEnemyDecreaseSkill skill)
	{
		return true;
	}

	/// <summary>強化解除スキル使用チェック</summary>
	/// <param name="skill">チェックするデータ</param>
	/// <returns>true:発動可能, false: 発動不可能</returns>
	private static bool EnemyEnhancementCancel(DRData.DRDataActiveSkillActionEnemyEnhancementCancel skill)
	{
		return true;
	}
}
