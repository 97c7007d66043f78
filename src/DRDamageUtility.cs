/*
 * Calculates battle damage, healing and shield amounts for player characters and enemies. The
 * public entry points cover player shots, combo shots and active skills against an enemy, an enemy
 * special shot or a barrier, plus enemy skill damage and heal and shield values. They share
 * private helpers that build a base value from attack stats and leader-skill buffs, then pass it
 * to CalculateFinalEnemyDamageFromPlayer with multipliers and a defense value. Several paths
 * change shared battle state while they compute: shield checks take a shield charge from the
 * player or enemy, and every base or final damage adds a random value from 0 to 2.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using static DRConstant;
using DRData;

/// <summary>
/// Holds no fields of its own. Every input comes from parameters, master data, or singletons such
/// as DRPlayerManager.Inst, DRShieldSkillManager.Inst and DRReinforceAttackManager.Inst, so results
/// depend on the live battle state when each call runs.
/// </summary>
public static class DRDamageUtility
{
    #region プレイヤーキャラが与える各種ダメージ

    /// <summary>
    /// プレイヤー キャラが受ける死線のダメージ
    /// </summary>
    /// <param name="damageValue">死線が行うダメージ（その階層数値）</param>
    /// <returns>死線が与えるダメージ</returns>
    public static int DeadlineDamage(float damageValue)
    {
        // シールド属性
        int damage = CalculateProtectionShieldCorrection(
            (int)damageValue,
            EElement.None);

        // 属性有利不利による耐性
        damage = (int)(damage * 
            DRLeaderSkillUtility.CalculateSkillDamageReduction(
                EElement.None));
        // The shield check takes one player shield charge before the reduction applies. The value
        // is truncated to int before any correction, and the result never drops below 1, even when
        // a full shield or reduction brings it to 0.
        return damage <= 0 ? 1 : damage;
    }

    /// <summary>
    /// プレイヤー キャラの通常弾の与えるダメージ
    /// </summary>
    /// <param name="damageResult">結果の値</param>
    /// <param name="isMinimumDamage">与えたダメージが最低保証であるかどうか</param>
    /// <param name="damageValue">計算用ダメージ値</param>
    /// <param name="shotElement">弾の属性</param>
    /// <param name="shotDamageResistanceKind">弾の属性による補正の識別値</param>
    /// <param name="isDefenseIgnoring">防御無視の状態か</param>
    /// <param name="playerCtrl">プレイヤーコントローラ</param>
    /// <param name="enemyCtrl">的となるエネミーのコントローラ</param>
    /// <param name="minimumDamage">最低保証ダメージ</param>
    /// <param name="damageFluctuationAmount">ダメージ振れ幅</param>
    /// <param name="isCleanHit">クリティカルヒットがあったか</param>
    /// <param name="isDamageAmplifyEnable">ダメージ増減フィールドによる補正があるか</param>
    /// <param name="fixedDamageAmount">最低固定ダメージ</param>
    public static void PlayerShotDamage(
        ref int damageResult,
        ref bool isMinimumDamage,
        float damageValue,
        EElement shotElement,
        int shotDamageResistanceKind,
        bool isDefenseIgnoring,
        DRPlayerCtrl playerCtrl,
        DREnemyCtrlBase enemyCtrl,
        int minimumDamage,
        float damageFluctuationAmount,
        bool isCleanHit,
        bool isDamageAmplifyEnable,
        float fixedDamageAmount = 0)
    {
        // This relation is used here only by GetPlayerShotBaseDamage, to decide whether the
        // weakness flag cancels the attack boost. The 1.5× or 0.5× element multiplier is applied
        // later by CalculateFinalEnemyDamageFromPlayer.
        AttributeRelativeMeritsType attributeCheckResult =
            DRUtility.AttributeCheck(shotElement, enemyCtrl.Element);

        // プレイヤーのキャラクターデータから自分の与える計算用ダメージの取得
        int baseDamage = (int)(GetPlayerShotBaseDamage(
            playerCtrl, damageValue, attributeCheckResult) * damageFluctuationAmount +
            fixedDamageAmount);

        // シールド属性
        float shieldReduceRatio = 1.0f;
        // When the enemy holds a shield for the shot's element, one charge is used up on every
        // hit. This runs before the damage is known, so a hit that ends at the minimum still costs
        // a charge.
        if(enemyCtrl.GetIsShieldAttribute(shotElement) == true)
        {
            // 盾の所有数を減らす
            DRShieldSkillManager.Inst.EnemyUseShield(shotElement, enemyCtrl);

            // The stored ratio is the share of damage removed, so a reduce ratio of 0.3 leaves a
            // multiplier of 0.7.
            shieldReduceRatio = 1f - enemyCtrl.GetShieldReduceRatio(shotElement);
        }

        // キラー装備による補正
        float killerEquipmentCorrectionRatio = 1.0f;
        // Both levels are checked for null because a unit may have no equipment, or equipment with
        // no master data. In either case the killer multiplier stays at 1.0.
        if (playerCtrl.UnitData.UserEquipment != null &&
            playerCtrl.UnitData.UserEquipment.MasterEquipMent != null)
        {
            DRDataEquipment masterEquip =
                playerCtrl.UnitData.UserEquipment.MasterEquipMent;

            if (masterEquip.KillerTargetUnitIDList.Contains(enemyCtrl.EnemyUnitData.UnitBase.ID))
            {
                // KillerDamageRate is added to 1, so a rate of 0.5 against a listed enemy unit ID
                // gives a 1.5× multiplier.
                killerEquipmentCorrectionRatio = 1.0f + masterEquip.KillerDamageRate;
            }
        }

        // クリーンヒット発動時の奥義にによる補正
        float cleanHitUtmostSkillCorrection = 1.0f;
        if (isCleanHit == true)
        {
            // The bonus applies only when the unit's ultimate skill is the clean-hit type. Any
            // other skill type makes the cast return null and leaves the multiplier at 1.0.
            DRDataUtmostSkillCleanHit cleanHitUtmostSkill =
                playerCtrl.UnitData.PlayerUnitBase.UtmostSkill as DRDataUtmostSkillCleanHit;

            if (cleanHitUtmostSkill != null)
            {
                cleanHitUtmostSkillCorrection = cleanHitUtmostSkill.DamageMagnification;
            }
        }

        // ダメージ耐性がある場合、その値を取得
        DRDataEnemyResistanceValues resistanceValue = 
            enemyCtrl.EnemyUnitData.ResistanceValues.Find( 
                (DRDataEnemyResistanceValues data) => 
                    data.Kind == shotDamageResistanceKind);

        // Alpha later multiplies the attack side and beta multiplies defense. When defense is not
        // ignored, defense = Defense × (0.5 if the shot's element has the advantage, else 1.0) ×
        // beta × (1 − DefenceDownRatio). For example, 100 defense with advantage, beta 1.0 and a
        // 20% defence down gives 40.
        float fieldAmplifyCoefficientAlpha = 1.0f;
        float fieldAmplifyCoefficientBeta = 1.0f;
        if (isDamageAmplifyEnable == true)
        {
            fieldAmplifyCoefficientAlpha = enemyCtrl.DamageAmplifyFieldCoefficientAlpha;
            fieldAmplifyCoefficientBeta = enemyCtrl.DamageAmplifyFieldCoefficientBeta;
        }


        // ダメージ計算
        CalculateFinalEnemyDamageFromPlayer(
                ref damageResult,
                ref isMinimumDamage,
                (int)(baseDamage * cleanHitUtmostSkillCorrection * fieldAmplifyCoefficientAlpha),
                isDefenseIgnoring == false ? GetEnemyDefense(
                    enemyCtrl, 
                    GetEnemyAttributeDefenseCorrection(
                        enemyCtrl.Element, 
                        shotElement) * fieldAmplifyCoefficientBeta) : 0,
                shieldReduceRatio,
                1.0f + playerCtrl.SupportSkillCtrl.GetDamageBonusValue(enemyCtrl.Element),
                killerEquipmentCorrectionRatio,
                resistanceValue != null ? resistanceValue.ResistanceRate : 1.0f,
                minimumDamage,
                shotElement,
                enemyCtrl.Element);
    }

    /// <summary>
    /// プレイヤー キャラの通常弾の与えるダメージ
    ///  - 敵の特殊弾版
    /// </summary>
    /// <param name="damageResult">結果の値</param>
    /// <param name="isMinimumDamage">与えたダメージが最低保証であるかどうか</param>
    /// <param name="damageValue">計算用ダメージ値</param>
    /// <param name="shotElement">弾の属性</param>
    /// <param name="shotDamageResistanceKind">弾の属性による補正の識別値</param>
    /// <param name="isDefenseIgnoring">防御無視の状態か</param>
    /// <param name="playerCtrl">プレイヤーコントローラ</param>
    /// <param name="enemyShot">特殊弾のコントローラ</param>
    /// <param name="minimumDamage">最低保証ダメージ</param>
    /// <param name="damageFluctuationAmount">ダメージ振れ幅</param>
    /// <param name="isCleanHit">クリティカルヒットがあったか</param>
    /// <param name="fixedDamageAmount">最低固定ダメージ</param>
    public static void PlayerShotDamageEnemySpecialShot(
        ref int damageResult,
        ref bool isMinimumDamage,
        float damageValue,
        EElement shotElement,
        int shotDamageResistanceKind,
        bool isDefenseIgnoring,
        DRPlayerCtrl playerCtrl,
        DREnemySpecialShot enemyShot,
        int minimumDamage,
        float damageFluctuationAmount,
        bool isCleanHit,
        bool isDamageAmplifyEnable,
        float fixedDamageAmount = 0)
    {
        // Same flow as PlayerShotDamage, but a special shot has no shield, killer or support
        // corrections, so those three multipliers are passed as 1.0. Its defense also skips the
        // defence-down ratio that enemy units use.
        AttributeRelativeMeritsType attributeCheckResult =
            DRUtility.AttributeCheck(shotElement, enemyShot.Element);

        // プレイヤーのキャラクターデータから自分の与える計算用ダメージの取得
        int baseDamage = (int)(GetPlayerShotBaseDamage(
            playerCtrl, damageValue, attributeCheckResult) * damageFluctuationAmount +
            fixedDamageAmount);

        // クリーンヒット発動時の奥義にによる補正
        float cleanHitUtmostSkillCorrection = 1.0f;
        if (isCleanHit == true)
        {
            DRDataUtmostSkillCleanHit cleanHitUtmostSkill =
                playerCtrl.UnitData.PlayerUnitBase.UtmostSkill as DRDataUtmostSkillCleanHit;

            if (cleanHitUtmostSkill != null)
            {
                cleanHitUtmostSkillCorrection = cleanHitUtmostSkill.DamageMagnification;
            }
        }

        // ダメージ耐性がある場合、その値を取得
        DRDataEnemyResistanceValues resistanceValue =
            enemyShot.GetResistanceValues().Find(
                (DRDataEnemyResistanceValues data) =>
                    data.Kind == shotDamageResistanceKind);

        // ダメージ増減フィールドによる特殊補正
        float fieldAmplifyCoefficientAlpha = 1.0f;
        float fieldAmplifyCoefficientBeta = 1.0f;
        // Alpha and beta come from the special shot itself, not from the enemy that fired it.
        if( isDamageAmplifyEnable == true )
        {
            fieldAmplifyCoefficientAlpha = enemyShot.DamageAmplifyFieldCoefficientAlpha;
            fieldAmplifyCoefficientBeta = enemyShot.DamageAmplifyFieldCoefficientBeta;
        }

        // ダメージ計算
        CalculateFinalEnemyDamageFromPlayer(
                ref damageResult,
                ref isMinimumDamage,
                (int)(baseDamage * cleanHitUtmostSkillCorrection * fieldAmplifyCoefficientAlpha),
                isDefenseIgnoring == false ? GetEnemySpecialShotDefense(
                    enemyShot, GetEnemyAttributeDefenseCorrection(
                        enemyShot.Element, shotElement) * fieldAmplifyCoefficientBeta) : 0,
                1.0f,
                1.0f,
                1.0f,
                resistanceValue != null ? resistanceValue.ResistanceRate : 1.0f,
                minimumDamage,
                shotElement,
                enemyShot.Element);
    }

    /// <summary>
    /// プレイヤー キャラの通常弾の与えるダメージ
    ///  ‐ 敵のバリアー版
    /// </summary>
    /// <param name="damageValue">計算用ダメージ値</param>
    /// <param name="isDefenseIgnoring">防御無視の状態か</param>
    /// <param name="playerCtrl">プレイヤーコントローラ</param>
    /// <param name="minimumDamage">最低保証ダメージ</param>
    /// <param name="barrier">バリアー</param>
    /// <param name="damageFluctuationAmount">ダメージ振れ幅</param>
    /// <param name="isCleanHit">クリティカルヒットがあったか</param>
    /// <param name="fixedDamageAmount">最低固定ダメージ</param>
    public static int PlayerShotDamageEnemyBarrier(
        float damageValue,
        bool isDefenseIgnoring,
        DRPlayerCtrl playerCtrl,
        int minimumDamage,
        DREnemyBarrierManager.BarrierObject barrier,
        float damageFluctuationAmount,
        bool isCleanHit,
        float fixedDamageAmount = 0)
    {
        // プレイヤーのキャラクターデータから自分の与える計算用ダメージの取得
        int baseDamage = (int)(GetPlayerShotBaseDamage(
            playerCtrl, damageValue, AttributeRelativeMeritsType.None) * damageFluctuationAmount +
            fixedDamageAmount);

        // クリーンヒット発動時の奥義にによる補正
        float cleanHitUtmostSkillCorrection = 1.0f;
        // Barriers carry no element. The base damage is computed with
        // AttributeRelativeMeritsType.None, so when the weakness flag is set for this unit's slot,
        // the reinforce-attack boost is always skipped here.
        if (isCleanHit == true)
        {
            DRDataUtmostSkillCleanHit cleanHitUtmostSkill =
                playerCtrl.UnitData.PlayerUnitBase.UtmostSkill as DRDataUtmostSkillCleanHit;

            if (cleanHitUtmostSkill != null)
            {
                cleanHitUtmostSkillCorrection = cleanHitUtmostSkill.DamageMagnification;
            }
        }

        // Against a barrier, only the clean-hit multiplier is applied before the final
        // calculation. There is no field amplification here.
        int finalBaseDamage = (int)(baseDamage * cleanHitUtmostSkillCorrection);

        // ダメージ計算
        int finalDamage = 0;
        bool isMinimumDamage = false;
        // All correction multipliers are 1.0, and the same fixed element is passed for both
        // attacker and target. The element step of the final calculation therefore depends only on
        // what AttributeCheck returns for that pair.
        CalculateFinalEnemyDamageFromPlayer(ref finalDamage,
                ref isMinimumDamage,
                finalBaseDamage,
                isDefenseIgnoring == false ? 
                    barrier.Defense : 0,
                1.0f,
                1.0f,
                1.0f,
                1.0f,
                minimumDamage,
                EElement.Fire,
                EElement.Fire);

        // The minimum-damage flag is kept local and thrown away, so callers get only the damage
        // value.
        return finalDamage;
    }

    /// <summary>
    /// プレイヤー キャラのコンボ弾の与えるダメージ
    /// </summary>
    public static int PlayerComboShotDamage(
        float damageValue, 
        DREnemyCtrlBase enemyCtrl,
        int firePlayerRank, 
        int minimumDamage)
    {
        // Uses the enemy's defense with no element factor, but still reduced by its
        // DefenceDownRatio.
        return GetPlayerComboShotDamage(
            damageValue,
            firePlayerRank,
            GetEnemyDefense(enemyCtrl),
            minimumDamage);
    }


    /// <summary>
    /// プレイヤー キャラのコンボ弾の与えるダメージ
    ///  - 敵の特殊弾版
    /// </summary>
    public static int PlayerComboShotDamageEnemySpecialShot(
        float damageValue, 
        DREnemySpecialShot enemyShot,
        int firePlayerRank, 
        int minimumDamage)
    {
        // Special shot defense is used as stored, with no element or defence-down adjustment.
        return GetPlayerComboShotDamage(
            damageValue, 
            firePlayerRank, 
            enemyShot.Defense, 
            minimumDamage);
    }

    /// <summary>
    /// プレイヤー キャラのコンボ弾の与えるダメージ
    ///  ‐ 敵のバリアー版
    /// </summary>
    public static int PlayerComboShotDamageEnemyBarrier(
        float damageValue, 
        DREnemyBarrierManager.BarrierObject barrier,
        int firePlayerRank, 
        int minimumDamage)
    {
        // Barrier defense goes straight in; combo shots ignore elements on every target type.
        return GetPlayerComboShotDamage(
            damageValue, 
            firePlayerRank, 
            barrier.Defense,
            minimumDamage);
    }

    /// <summary>
    /// プレイヤーのアクティブスキルによる攻撃の与えるダメージの計算
    /// </summary>
    /// <param name="playerCtrl">プレイヤーのコントローラ</param>
    /// <param name="skillMaster">スキルマスターデータ</param>
    /// <param name="baseDamageBonusCorrection">倍率（サポートスキルの効力増幅スキルなどで使用）</param>
    /// <param name="enemyCtrl">攻撃対象エネミー</param>
    /// <returns>攻撃の与えるダメージ</returns>
    public static int PlayerSkillDamage(
        DRPlayerCtrl playerCtrl, 
        DRDataActiveSkillActionPlayerDamage skillMaster, 
        float baseDamageBonusCorrection,
        DREnemyCtrlBase enemyCtrl,
        bool isBattleItemSkill)
    {
        // Base value = (AmountFactor × buffed attack + AmountFixed) × baseDamageBonusCorrection,
        // before any target-side factor.
        int totalDamage = GetPlayerDamageSkillBaseDamage(playerCtrl, skillMaster, baseDamageBonusCorrection);

        // 防御力の補正
        int totalDefense = GetEnemyDefense(enemyCtrl, GetEnemyAttributeDefenseCorrection(enemyCtrl.Element, skillMaster.Element));

        // スキル特性による補正
        int defense = 0;
        // The modifier may replace the damage with an HP-scaled value, and it sets defense to 0
        // when the defense-ignore flag is set. Otherwise it returns the computed defense
        // unchanged.
        totalDamage = CheckPlayerDamageSkillModifier(playerCtrl, skillMaster, totalDamage, totalDefense, out defense);

        // シールド属性
        float shieldReduceRatio = 1.0f;
        // The shield reduction applies to every skill, but only non-item skills take a charge from
        // the enemy's shield.
        if (enemyCtrl.GetIsShieldAttribute(skillMaster.Element) == true)
        {
            // 戦闘アイテム以外のスキルは盾を消費する
            if( isBattleItemSkill == false )
            {
                // 盾の所有数を減らす
                DRShieldSkillManager.Inst.EnemyUseShield(skillMaster.Element, enemyCtrl);
            }

            shieldReduceRatio = 1f - enemyCtrl.GetShieldReduceRatio(skillMaster.Element);
        }

        // 戦闘アイテムのスキルかそれ以外のスキルかで補正値が変わる
        float killerEquipmentCorrectionRatio = 1.0f;
        float supportCorrection = 1.0f;
        // Battle-item skills skip both killer equipment and support bonuses, so both stay at 1.0.
        if (isBattleItemSkill == false )
        {
            // キラー装備による補正
            if (playerCtrl.UnitData.UserEquipment != null &&
                playerCtrl.UnitData.UserEquipment.MasterEquipMent != null)
            {
                DRDataEquipment masterEquip =
                    playerCtrl.UnitData.UserEquipment.MasterEquipMent;

                if (masterEquip.KillerTargetUnitIDList.Contains(enemyCtrl.EnemyUnitData.UnitBase.ID))
                {
                    killerEquipmentCorrectionRatio = 1.0f + masterEquip.KillerDamageRate;
                }
            }

            // サポート補正
            supportCorrection
                = 1.0f + playerCtrl.SupportSkillCtrl.GetDamageBonusValue(enemyCtrl.Element);
        }

        // ダメージ耐性がある場合、その値を取得
        DRDataEnemyResistanceValues resistanceValue =
            enemyCtrl.EnemyUnitData.ResistanceValues.Find(
                (DRDataEnemyResistanceValues data) =>
                    data.Kind == skillMaster.DamageResistanceKind);

        // The skill's DamageMin is the minimum-damage floor. The element correction applies both
        // to the normal result and to that floor.
        int finalDamage = 0;
        bool isMinimumDamage = false;
        CalculateFinalEnemyDamageFromPlayer(
                    ref finalDamage,
                    ref isMinimumDamage,
                    totalDamage,
                    defense,
                    shieldReduceRatio,
                    supportCorrection,
                    killerEquipmentCorrectionRatio,
                    resistanceValue != null ? resistanceValue.ResistanceRate : 1.0f,
                    skillMaster.DamageMin,
                    skillMaster.Element,
                    enemyCtrl.Element);

        // The minimum-damage flag is not returned. Callers only see the clamped damage.
        return finalDamage;
    }


    /// <summary>
    /// プレイヤーのアクティブスキルによる攻撃の与えるダメージの計算
    ///  - 敵の特殊弾版
    /// </summary>
    /// <param name="playerCtrl">プレイヤーのコントローラ</param>
    /// <param name="skillMaster">スキルマスターデータ</param>
    /// <param name="baseDamageBonusCorrection">倍率（サポートスキルの効力増幅スキルなどで使用）</param>
    /// <param name="targetEnemyShot">攻撃対象特殊弾</param>
    /// <returns>攻撃の与えるダメージ</returns>
    public static int PlayerSkillDamageSpecialShot(
        DRPlayerCtrl playerCtrl, 
        DRDataActiveSkillActionPlayerDamage skillMaster, 
        float baseDamageBonusCorrection, 
        DREnemySpecialShot targetEnemyShot)
    {
        // Same base formula as the enemy version. Special shots add only their own defense and
        // resistance.
        int totalDamage = GetPlayerDamageSkillBaseDamage(playerCtrl, skillMaster, baseDamageBonusCorrection);

        // 防御力の補正
        int totalDefense 
            = GetEnemySpecialShotDefense(
                targetEnemyShot, GetEnemyAttributeDefenseCorrection(
                                    targetEnemyShot.Element, skillMaster.Element));

        // スキル特性による補正
        int defense = 0;
        // Flag 0 can still zero out defense here, and flags 1 and 2 can rescale damage from the
        // shared player HP.
        totalDamage 
            = CheckPlayerDamageSkillModifier(
                playerCtrl, skillMaster, totalDamage, totalDefense, out defense);

        // ダメージ耐性がある場合、その値を取得
        DRDataEnemyResistanceValues resistanceValue =
            targetEnemyShot.GetResistanceValues().Find(
                (DRDataEnemyResistanceValues data) =>
                    data.Kind == skillMaster.DamageResistanceKind);

        int finalDamage = 0;
        bool isMinimumDamage = false;
        // Shield, support and killer are fixed at 1.0, because special shots have no shields and
        // skill bonuses are not applied to them.
        CalculateFinalEnemyDamageFromPlayer(
                    ref finalDamage,
                    ref isMinimumDamage,
                    totalDamage,
                    defense,
                    1.0f,
                    1.0f,
                    1.0f,
                    resistanceValue != null ? resistanceValue.ResistanceRate : 1.0f,
                    skillMaster.DamageMin,
                    skillMaster.Element,
                    targetEnemyShot.Element);

        return finalDamage;
    }


    /// <summary>
    /// プレイヤーのアクティブスキルによる攻撃の与えるダメージの計算
    ///  ‐ 敵のバリアー版
    /// </summary>
    /// <param name="playerCtrl">プレイヤーのコントローラ</param>
    /// <param name="skillMaster">スキルマスターデータ</param>
    /// <param name="baseDamageBonusCorrection">倍率（サポートスキルの効力増幅スキルなどで使用）</param>
    /// <param name="barrier">攻撃対象バリアー</param>
    /// <returns>攻撃の与えるダメージ</returns>
    public static int PlayerSkillDamageEnemyBarrier(
        DRPlayerCtrl playerCtrl,
        DRDataActiveSkillActionPlayerDamage skillMaster,
        float baseDamageBonusCorrection,
        DREnemyBarrierManager.BarrierObject barrier)
    {
        // Barrier defense is used raw, with no element correction, before the skill modifier may
        // override it.
        int totalDamage = GetPlayerDamageSkillBaseDamage(playerCtrl, skillMaster, baseDamageBonusCorrection);

        // スキル特性による補正
        int defense = 0;
        totalDamage =
            CheckPlayerDamageSkillModifier(
                playerCtrl, skillMaster, totalDamage, barrier.Defense, out defense);

        int finalDamage = 0;
        bool isMinimumDamage = false;
        // Same fixed-element, all-1.0 pattern as the barrier shot path; only DamageMin and the
        // possibly zeroed defense matter.
        CalculateFinalEnemyDamageFromPlayer(
                    ref finalDamage,
                    ref isMinimumDamage,
                    totalDamage,
                    defense,
                    1.0f,
                    1.0f,
                    1.0f,
                    1.0f,
                    skillMaster.DamageMin,
                    EElement.Fire,
                    EElement.Fire);

        return finalDamage;
    }

    /// <summary>
    /// エネミーのアクティブスキルによる攻撃の与えるダメージの計算
    /// </summary>
    /// <param name="skillMaster">スキルマスターデータ</param>
    /// <param name="userEnemyBattleInfo">エネミーのバトルステータス</param>
    /// <returns>攻撃の与えるダメージ</returns>
    public static int EnemySkillDamage(
        DRDataActiveSkillActionEnemy skillMaster, 
        DREnemyBattleInfo userEnemyBattleInfo)
    {
        // Only two skill action types carry damage amounts. Both casts are tried, and the first
        // one that matches supplies the element and amounts.
        DRDataActiveSkillActionEnemyDamage damageData 
            = skillMaster as DRDataActiveSkillActionEnemyDamage;

        DRDataActiveSkillActionEnemyDecreaseSkill decreaseSkillData
            = skillMaster as DRDataActiveSkillActionEnemyDecreaseSkill;

        EElement element = EElement.None;
        float baseDamage = 0f;
        float factorDamage = 0f;

        // If neither cast matches, element stays None and both amounts stay 0. The damage then
        // works out to 0 and the final clamp returns 1.
        if(damageData != null)
        {
            element = damageData.Element;
            baseDamage = damageData.AmountChainless;
            factorDamage = damageData.AmountChainlessFactor;
        }
        else if(decreaseSkillData != null)
        {
            element = decreaseSkillData.Element;
            baseDamage = decreaseSkillData.AmountChainless;
            factorDamage = decreaseSkillData.AmountChainlessFactor;
        }

        // Damage = factor × enemy attack + flat amount. For example, 1.5 × 100 + 20 = 170.
        int damage =
            (int)(factorDamage * userEnemyBattleInfo.Attack + baseDamage);

        // Checks the player's shield for this element and uses up a charge if one is held, before
        // the leader-skill reduction is applied.
        int protectionShieldCorrectionResult = CalculateProtectionShieldCorrection(damage, element);

        int skillDamageReduceCorrectionResult =
            (int)(protectionShieldCorrectionResult *
            DRLeaderSkillUtility.CalculateSkillDamageReduction(element));

        // At least 1 damage is always dealt, even when shields and reductions bring it to 0.
        return skillDamageReduceCorrectionResult <= 0 ? 1 : skillDamageReduceCorrectionResult;
    }

    /// <summary>
    /// エネミーのアクティブスキルによる攻撃の与えるダメージの計算
    ///  (協力型専用)
    /// </summary>
    /// <param name="coopNum">協力人数</param>
    /// <param name="skillMaster">スキルマスターデータ</param>
    /// <param name="userEnemyBattleInfo">エネミーのバトルステータス</param>
    /// <returns>攻撃の与えるダメージ</returns>
    public static int EnemyCoopSkillDamage(
        int coopNum,
        DRDataActiveSkillActionEnemyDamage skillMaster,
        DREnemyBattleInfo userEnemyBattleInfo)
    {
        // Both terms scale with enemy attack. For example, base 1.0, factor 0.5, attack 100 and 3
        // players give 100 + 150 = 250.
        int damage = (int)(
            skillMaster.AmountChainBase * userEnemyBattleInfo.Attack +
            coopNum * userEnemyBattleInfo.Attack * skillMaster.AmountChainFactor);

        // As in the solo version, this can use up one player shield charge for the skill's
        // element.
        int correctedProtectionShield =
            CalculateProtectionShieldCorrection(damage, skillMaster.Element);
        int skillDamageReduceCorrectionResult =
            (int)(correctedProtectionShield * DRLeaderSkillUtility.CalculateSkillDamageReduction(skillMaster.Element));

        // Clamped to a minimum of 1, like the other enemy damage paths.
        return skillDamageReduceCorrectionResult <= 0 ? 1 : skillDamageReduceCorrectionResult;
    }

    #endregion

    #region プレイヤーのスキルのみの HP 変動値

    /// <summary>
    /// プレイヤーのスキルで発動するHP回復値
    /// </summary>
    /// <param name="playerCtrl">スキル発動者のコントローラ</param>
    /// <param name="skillMaster">スキルマスターデータ</param>
    /// <param name="leaderSkillRatio">リーダースキルの効果</param>
    /// <returns>回復値</returns>
    public static int PlayerSkillRecovery(
        DRPlayerCtrl playerCtrl, 
        DRDataActiveSkillActionPlayerHeal skillMaster,
        int maxHp,
        float leaderSkillRatio)
    {
        // Ratio mode heals a share of maxHp; other modes ignore maxHp. For example, Recovery 200
        // with a sum ratio of 0.25 gives 250; × RecoverPercentage 1.2 gives 300; × leader 1.1
        // gives 330; + Recover 50 gives 380.
        return skillMaster.AmountType == EAmountType.Ratio ?
            (int)(maxHp * skillMaster.RecoverPercentage) : 
            (int)(
                skillMaster.RecoverPercentage *
                (playerCtrl.UnitData.Recovery * 
                    (1 + playerCtrl.SupportSkillCtrl.UnitCorrectionSumRatio)) * leaderSkillRatio + 
                skillMaster.Recover);
    }

    /// <summary>
    /// プレイヤーのスキルで発動する無敵シールド値
    /// </summary>
    /// <param name="playerCtrl">スキル発動者のコントローラ</param>
    /// <param name="skillMaster">スキルマスターデータ</param>
    /// <param name="leaderSkillRatio">リーダースキルの効果</param>
    /// <returns>無敵シールド値</returns>
    public static int PlayerSkillRecovery(
        DRPlayerCtrl playerCtrl, 
        DRDataActiveSkillActionPlayerShield skillMaster,
        int maxHp,
        float leaderSkillRatio)
    {
        // Same formula as the heal overload, read from shield master data; the result is the
        // shield amount.
        return skillMaster.AmountType == EAmountType.Ratio ?
            (int)(maxHp * skillMaster.RecoverPercentage) :
            (int)(
                skillMaster.RecoverPercentage *
                (playerCtrl.UnitData.Recovery *
                    (1 + playerCtrl.SupportSkillCtrl.UnitCorrectionSumRatio)) * leaderSkillRatio +
                skillMaster.Recover);
    }

    /// <summary>
    /// プレイヤーのスキルで発動するダメージ変動値
    /// </summary>
    /// <param name="playerCtrl">スキル発動者のコントローラ</param>
    /// <param name="skillMaster">スキルマスターデータ</param>
    /// <param name="leaderSkillRatio">リーダースキルの効果</param>
    /// <returns>ダメージ変動値</returns>
    public static int PlayerSkillRecovery(
        DRPlayerCtrl playerCtrl,
        DRDataActiveSkillActionPlayerDamage skillMaster,
        int maxHp,
        float leaderSkillRatio)
    {
        // Same formula again, read from the damage skill's recovery fields. Overload resolution
        // picks the version by the master data type.
        return skillMaster.AmountType == EAmountType.Ratio ?
            (int)(maxHp * skillMaster.RecoverPercentage) :
            (int)(
                skillMaster.RecoverPercentage *
                (playerCtrl.UnitData.Recovery *
                    (1 + playerCtrl.SupportSkillCtrl.UnitCorrectionSumRatio)) * leaderSkillRatio +
                skillMaster.Recover);
    }

    #endregion

    #region エネミーのスキルのみの HP 変動値


    /// <summary>
    /// エネミーのスキルで発動するHP回復値
    /// </summary>
    /// <param name="skillMaster">スキルマスターデータ</param>
    /// <param name="maxHp">最大HP</param>
    /// <returns>回復値</returns>
    public static int EnemySkillRecovery(
        DRDataActiveSkillActionEnemyHeal skillMaster, 
        int maxHp)
    {
        // In Ratio mode AmountChainless is a fraction of maxHp; otherwise it is a flat amount
        // truncated to int.
        return skillMaster.AmountType == EAmountType.Ratio 
            ?  (int)(maxHp * skillMaster.AmountChainless) : (int)skillMaster.AmountChainless;
    }

    /// <summary>
    /// エネミーのスキルで発動するHP回復値
    ///  (協力型専用)
    /// </summary>
    /// <param name="skillMaster">スキルマスターデータ</param>
    /// <param name="maxHp">最大HP</param>
    /// <param name="coopNum">協力人数</param>
    /// <returns>回復値</returns>
    public static int EnemyCoopSkillRecovery(
        DRDataActiveSkillActionEnemyHeal skillMaster,
        int maxHp,
        int coopNum)
    {
        // Base and factor are summed as fractions before any truncation; a missing factor (Ratio
        // skills load none) counts as 0. For example, 0.25 + 0.25 × 2 players gives 0.75.
        float amountChain = skillMaster.AmountChainBase.Value + skillMaster.AmountChainFactor.GetValueOrDefault() * coopNum;
        // AmountChainBase must hold a value; calling .Value on an empty nullable throws
        // InvalidOperationException before this check is reached.
        if(skillMaster.AmountType == EAmountType.Ratio)
        {
            // 合計サイズをclamp
            amountChain = amountChain > 1.0f ? 1.0f : amountChain;
            // The clamp keeps the heal at or below maxHp. For example, 0.5 + 0.3 × 3 = 1.4 becomes
            // 1.0, which heals exactly maxHp.
            return (int)(maxHp * amountChain);

        }

        // Non-ratio amounts are not clamped and are truncated only once, after the coop scaling.
        return (int)amountChain;
    }

    /// <summary>
    /// エネミーのスキルで発動するシールド値
    ///  (協力型専用)
    /// </summary>
    /// <param name="skillMaster">スキルマスターデータ</param>
    /// <param name="coopNum">協力人数</param>
    /// <returns>シールド値</returns>
    public static int EnemyCoopSkillShield(
        DRDataActiveSkillActionEnemyShield skillMaster,
        int coopNum)
    {
        // Base and scaled parts are truncated separately before they are added. For example, base
        // 10.7 → 10 and factor 2.5 × 3 = 7.5 → 7 give 17, not 18.
        int baseShield = (int)skillMaster.AmountChainBase;
        int factoredShield = (int)(skillMaster.AmountChainFactor * coopNum);
        return baseShield + factoredShield;
    }
    #endregion

    #region ダメージ計算ロジック
    /// <summary>
    /// プレイヤーのキャラの基本攻撃のダメージ計算
    /// </summary>
    private static int GetPlayerShotBaseDamage(
        DRPlayerCtrl playerCtrl, 
        float bulletPower,
        AttributeRelativeMeritsType advantage)
    {
        // リーダースキルによる補正
        float buffPartyAttack = playerCtrl.ReceivedLeaderSkillEffect.BuffPartyAttack;
        // Leader-skill buffs apply as a party-wide multiplier plus a flat addition, in that order.
        float buffLeaderAttack = playerCtrl.ReceivedLeaderSkillEffect.BuffLeaderAttack;

        // For example, Attack 200, party buff 1.2 and leader buff 10 give 250. A bulletPower of
        // 1.5 then gives 375 plus a random 0 to 2.
        float leaderAttack = playerCtrl.UnitData.Attack * buffPartyAttack + buffLeaderAttack;

        // 攻撃力とショット威力を使い、ダメージを計算する
        int damage = (int)(leaderAttack * bulletPower) + 
            GetRandomDamageCorrection();

        // 属性有利状態に限り、弱体属性攻撃強化を無視する
        bool isShotPowerUpDisable = 
            DRReinforceAttackManager.Inst.GetWeakness()[playerCtrl.NowSortOrder] &&
            advantage != AttributeRelativeMeritsType.Advantage;

        // The weakness flag is read per slot using NowSortOrder. When it is set, the boost applies
        // only if the attack has the element advantage.
        if (isShotPowerUpDisable == false)
        {
            // A rate above 0 multiplies the damage outright, so 1.3 turns 375 into 487. A rate of
            // 0 or below leaves the damage unchanged.
            damage = CalculateReinforceAttackCorrection(
                damage, playerCtrl.NowSortOrder);
        }

        // This includes one random add. The final calculation adds a second one, so a normal shot
        // gets two random values in total.
        return damage;
    }

    /// <summary>
    /// プレイヤーのキャラのコンボ攻撃のダメージ計算
    /// </summary>
    private static int GetPlayerComboShotDamage(
        float damageValue,
        int firePlayerRank, 
        int defense, 
        int minimumDamage)
    {
        int badgeCount = 0;

        // １体がコンボ弾を発射したので、そのプレイヤーのランクを参考に数値を大きくする
        List<DRDataPlayerUnitInstance> parties 
            = new List<DRDataPlayerUnitInstance>();

        // Every player controller currently managed counts, not just the one that fired, so party
        // makeup changes the result.
        foreach(DRPlayerCtrl playerCtrl in DRPlayerManager.Inst.RefPlayerCtrls)
        {
            parties.Add(playerCtrl.UnitData);
        }

        int totalLevel = 0, totalRank = 0;
        for (int i = 0; i < parties.Count; i++)
        {
            // レベルを加算
            totalLevel += parties[i].Level;

            // ランクに応じてボーナスを加算
            switch (parties[i].Rank)
            {
                // Each member's rank adds a fixed step to the bonus total: ranks 1 to 5 add 3, 7,
                // 12, 18 and 25. Any other rank adds nothing.
                case 1 :
                    totalRank += 3;
                    break;
                case 2 :
                    totalRank += 7;
                    break;
                case 3 :
                    totalRank += 12;
                    break;
                case 4:
                    totalRank += 18;
                    break;
                case 5:
                    totalRank += 25;
                    break;
            }
        }

        // The summed rank bonus is added flat to the damage after the multiplier step.
        badgeCount = totalRank;
        // Levels are averaged over the party. For example, levels 10, 20 and 30 give 20.
        float averageLevel = (float)totalLevel / parties.Count;
        float addOn = 1.0f;

        // Only the firing unit's rank sets the multiplier, in 0.05 steps from 1.0 at rank 1 to 1.2
        // at rank 5. Other ranks keep 1.0.
        switch (firePlayerRank)
        {
            case 1:
                addOn = 1.0f;
                break;
            case 2:
                addOn = 1.05f;
                break;
            case 3:
                addOn = 1.1f;
                break;
            case 4:
                addOn = 1.15f;
                break;
            case 5:
                addOn = 1.2f;
                break;
        }

        // Example: average level 20 × damageValue 2 = 40; × 1.1 for rank 3 = 44; + bonus 40 for
        // ranks 1, 3 and 5 = 84; − defense 30 = 54.
        float comboDamageOrigin = averageLevel * damageValue;
        float totalDamage = comboDamageOrigin * addOn + badgeCount;
        totalDamage -= defense;

        int totalDamageInt = (int)totalDamage;

        // Results at or below the floor become the floor, and the floor itself is raised to at
        // least 1. Combo damage has no random add and no element correction.
        if (totalDamageInt <= minimumDamage)
        {
            totalDamageInt = minimumDamage;
            totalDamageInt =
                totalDamageInt <= 0 ? 1 : totalDamageInt;
        }

        return totalDamageInt;
    }

    /// <summary>
    /// プレイヤーのスキルによる攻撃のダメージ計算
    /// </summary>
    private static int GetPlayerDamageSkillBaseDamage(
        DRPlayerCtrl playerCtrl, 
        DRDataActiveSkillActionPlayerDamage skillMaster, 
        float rate)
    {
        float buffPartyAttack = playerCtrl.ReceivedLeaderSkillEffect.BuffPartyAttack;
        float buffLeaderAttack = playerCtrl.ReceivedLeaderSkillEffect.BuffLeaderAttack;

        float leaderAttack = playerCtrl.UnitData.Attack * buffPartyAttack + buffLeaderAttack;

        // The skill scales buffed attack by AmountFactor and adds AmountFixed, then the whole sum
        // is scaled by the bonus rate and truncated.
        int totalDamage =
                (int)((skillMaster.AmountFactor * leaderAttack +
                skillMaster.AmountFixed) * rate);

        return totalDamage;
    }

    /// <summary>
    /// スキルの攻撃での特別補正計算
    /// </summary>
    private static int CheckPlayerDamageSkillModifier(
        DRPlayerCtrl playerCtrl,
        DRDataActiveSkillActionPlayerDamage skillMaster,
        int totalDamage,
        int baseDefense,
        out int defense)
    {
        // Defense defaults to the given value, so it comes back unchanged when no flags are set.
        defense = baseDefense;

        // 攻撃スキルの計算式補正は先にとる
        if (skillMaster.ModifierFlags != null)
        {
            // 防御力無視
            if (skillMaster.ModifierFlags[0] == true)
            {
                // Defense ignoring does not return early, so one of the HP-scaled flags below can
                // still rescale the damage.
                defense = 0;
            }

            // 攻撃力 ＋ 自身のHP比例（高）
            if (skillMaster.ModifierFlags[1] == true)
            {
                // HP comes from the player manager, the shared pool, not from this unit. Flags 1
                // and 2 return early, so only the first one that is set takes effect.
                DRPlayerManager playerManager = DRPlayerManager.Inst;

                float remainingHP = (float)playerManager.PlayerHP;
                float consumptionHP = remainingHP == 0 ? 0 : remainingHP / playerManager.PlayerHPMax;

                float hpFactor =
                    skillMaster.FactorHPHigh.HasValue ? skillMaster.FactorHPHigh.Value : 1.0f;

                // Example: HP 600 of 1000 gives 0.6; × factor 2 × damage 500 = 600; + Attack 300 =
                // 900. With no FactorHPHigh set, the factor is 1.0.
                return (int)(consumptionHP * hpFactor * totalDamage +
                    playerCtrl.UnitData.Attack);
            }

            // 攻撃力 ＋ 自身のHP比例（低）
            if (skillMaster.ModifierFlags[2] == true)
            {

                DRPlayerManager playerManager = DRPlayerManager.Inst;

                // Uses the missing share of HP instead. With the same numbers, (1000 − 600) / 1000
                // = 0.4, so 0.4 × 2 × 500 + 300 = 700. At full HP only Attack remains.
                float remainingHP = (float)playerManager.PlayerHPMax - playerManager.PlayerHP;
                float consumptionHP = remainingHP == 0 ? 0 : remainingHP / playerManager.PlayerHPMax;

                float hpFactor =
                    skillMaster.FactorHPLow.HasValue ? skillMaster.FactorHPLow.Value : 1.0f;

                return (int)(consumptionHP * hpFactor * totalDamage +
                    playerCtrl.UnitData.Attack);
            }

        }

        // Without flags, or with only the defense flag, the base damage passes through unchanged.
        return totalDamage;
    }

    /// <summary>
    /// プレイヤーのキャラのランダム値（Rand関数）
    /// </summary>
    private static int GetRandomDamageCorrection()
    {
        // The int overload of Random.Range excludes its maximum, so this returns 0, 1 or 2.
        return UnityEngine.Random.Range(0, 3);
    }

    /// <summary>
    /// エネミー側の、ダメージ計算時の属性による防御力補正を取得
    /// </summary>
    /// <param name="targetElement">補正を受ける側（敵側）の属性</param>
    /// <param name="attackElement">補正を与える側（攻撃する側 / プレイヤー側）の属性</param>
    private static float GetEnemyAttributeDefenseCorrection(
        EElement targetElement,
        EElement attackElement)
    {
        //属性補正計算
        AttributeRelativeMeritsType attributeCheckResult =
            DRUtility.AttributeCheck(attackElement, targetElement);

        // The arguments are swapped into attacker-first order for AttributeCheck. Defense is
        // halved only when the attacker has the advantage; a disadvantage leaves it unchanged.
        return attributeCheckResult == AttributeRelativeMeritsType.Advantage ? 
            0.5f : 1.0f;
    }

    private static int GetEnemyDefense(DREnemyCtrlBase enemy, 
        float otherFactorDefenceRatio = 1.0f)
    {
        // Example: Defense 100 × ratio 0.5 × (1 − 0.2) = 40, truncated to int.
        return (int)(enemy.EnemyBattleInfo.Defense * otherFactorDefenceRatio *
            (1.0f - enemy.DefenceDownRatio));
    }

    private static int GetEnemySpecialShotDefense(DREnemySpecialShot shot,
        float otherFactorDefenceRatio = 1.0f)
    {
        // Special shots have no defence-down ratio, so only the given factor applies.
        return (int)(shot.Defense * otherFactorDefenceRatio);
    }


    /// <summary>
    /// ダメージに属性による補正をかける
    ///  攻撃を行う属性, 攻撃を受ける側の属性
    /// </summary>
    private static int CalculateAttributeDamageCorrection(int damage, EElement shotElement, EElement targetElement)
    {
        //属性補正計算
        AttributeRelativeMeritsType attributeCheckResult =
            DRUtility.AttributeCheck(shotElement, targetElement);

        // Only advantage and disadvantage change damage: ×1.5 and ×0.5, each truncated. Every
        // other result passes the damage through unchanged.
        switch (attributeCheckResult)
        {
            case AttributeRelativeMeritsType.Advantage:    // こちらが弱点をつけるのでダメージが大きくなる
                return (int)(damage * 1.5f);
            case AttributeRelativeMeritsType.Disadvantage: // こちらが弱点をつかれるのでダメージが小さくなる
                return (int)(damage * 0.5f);
            default:
                return damage;
        }
    }

    /// <summary>
    /// ダメージにシールド属性による補正をかける
    ///  攻撃を行う属性によって盾が残っているかを確認する
    /// </summary>
    private static int CalculateProtectionShieldCorrection(int damage, EElement attackElement)
    {
        // Checks the player side's shield for the attacking element. If one is held, a charge is
        // used up on this call, so calling this twice for one hit costs two charges.
        if(DRPlayerManager.Inst.GetIsShieldAttribute(attackElement) == true)
        {
            // 盾の所有数を減らす
            DRShieldSkillManager.Inst.PlayerUseShield(attackElement);

            // The shield's reduce ratio removes that share of the damage. For example, 0.4 turns
            // 200 into 120.
            return (int)(damage * (1.0f - DRPlayerManager.Inst.GetShieldReduceRatio(attackElement)));
        }

        return damage;
    }

    /// <summary>
    /// 攻撃力を割合で上昇させるスキルを発動しているかを確認し、攻撃ダメージへ補正をかける
    /// </summary>
    private static int CalculateReinforceAttackCorrection(int damage, int playerIdx)
    {
        // The rate is read twice. It acts as a total multiplier, not an added bonus, when it is
        // positive.
        if( DRPlayerManager.Inst.GetReinforceAttackRate(playerIdx) > 0f )
        {
            return (int)(damage * DRPlayerManager.Inst.GetReinforceAttackRate(playerIdx));
        }

        return damage;
    }

    /// <summary>
    /// 計算を行う関数
    /// 
    /// 属性補正済み基礎ダメージ × シールド補正 × サポート補正 × キラー補正 × 耐性
    /// ＋ ランダム値 － 防御力
    /// = 最終ダメージ
    /// 
    /// 最低保証ダメージ以下の場合は最低保証ダメージ（属性補正あり）、最低でも１
    /// </summary>
    public static void CalculateFinalEnemyDamageFromPlayer(
        ref int damageResult, 
        ref bool isMinimumDamage, 
        int baseDamage, 
        int targetDefense,
        float shieldCorrection, 
        float supportCorrection, 
        float killerEquipmentCorrection,
        float damageResistanceCorrection,
        int minimumDamage,
        EElement shotElement,
        EElement targetElement)
    {
        // The element multiplier is applied to the base damage first, then to the minimum floor if
        // that floor is used.
        int finalDamageCalcDamage = CalculateAttributeDamageCorrection(baseDamage, shotElement, targetElement);

        // All four multipliers are applied together, then truncated once. For example, 150 × 1.0 ×
        // 1.2 × 1.5 × 1.0 = 270.
        finalDamageCalcDamage = (int)(finalDamageCalcDamage * shieldCorrection *
            supportCorrection * killerEquipmentCorrection * damageResistanceCorrection);

        // Adds another random 0 to 2, on top of any random add already in the base damage.
        finalDamageCalcDamage += GetRandomDamageCorrection();

        // Continuing the example: 271 − defense 50 = 221.
        finalDamageCalcDamage -= targetDefense;

        // At or below the floor, the floor is used with the element correction applied. With a
        // floor of 300 and advantage this yields 450, more than the computed value.
        if (finalDamageCalcDamage <= minimumDamage)
        {
            isMinimumDamage = true;
            finalDamageCalcDamage = CalculateAttributeDamageCorrection(minimumDamage, shotElement, targetElement);
        }

        // This final guard ensures at least 1 damage even when the floor is 0 or negative, and it
        // marks the hit as minimum damage.
        if (finalDamageCalcDamage <= 0)
        {
            isMinimumDamage = true;
            finalDamageCalcDamage = 1;
        }

        // The result is written only at the end. isMinimumDamage is never set back to false, so
        // callers must pass it in as false.
        damageResult = finalDamageCalcDamage;
    }
    #endregion
}
