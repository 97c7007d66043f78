/*
 * Runs one player damage skill as a self-destroying component: setup picks targets and starts
 * animation and effects, Update then steps a timed state machine that reveals pre-built hit
 * effects, applies damage and finally destroys the object. Setting is the entry point; for
 * ordinary skills it runs EffectSetting, which builds hidden effect objects grouped by position
 * level and sets IsSetup so Update starts counting. Summon skills skip the pre-built effects and
 * leave the rest of the sequence to GodSummonDemoEnd. After damage, CheckSkillChain may run
 * follow-up heal, defense-down or attack-up actions from the skill's ActiveSkillList one after
 * another, and the object stays alive until that chain ends. WaitTime, ActTime and State, used
 * with the base class, carry the timing between frames.
 */
using UnityEngine;

using System.Collections;
using System.Collections.Generic;

using static SysGame;

/// <summary>
/// 味方スキル_ダメージ用クラス
/// </summary>
public class DRPlayerSkillDamage : DRPlayerSkillBase
{
    /// <summary>
    /// Minimum time between revealing two effect groups; at zero, CreateDelayEffect reveals one
    /// group on every frame whose delta time is above zero.
    /// </summary>
    private const float DelayEffectTime = 0.0f;
    /// <summary>
    /// Number of effect groups; a position's effective level L (1 to 15) puts its objects in group
    /// L - 1, so levels above 15 have no group.
    /// </summary>
    private const int DelayListCount = 15;
    /// <summary>
    /// Pre-built, inactive damage effect objects, one inner list per effective level, filled by
    /// EffectSetting and revealed group by group by CreateDelayEffect.
    /// </summary>
    private List<List<GameObject>> DelayDamageEffectObjList = null;
    /// <summary>
    /// Attribute effect objects built alongside DelayDamageEffectObjList; group g here and group g
    /// there hold one object per position in the same order, so index i in both refers to the same
    /// spot.
    /// </summary>
    private List<List<GameObject>> DelayAttributeEffectObjList = null;
    /// <summary>
    /// Set by Update state 0 when CreateDelayEffect starts and cleared by that coroutine when it
    /// finishes; state 1 waits for it to turn false.
    /// </summary>
    private bool IsCreateEffect = false;
    /// <summary>
    /// Gate for Update: nothing advances, not even ActTime, until setup has finished.
    /// </summary>
    private bool IsSetup = false;
    protected List<DREnemySpecialShot> TargetSpecialShotList = null;
    protected List<DREnemyBarrierManager.BarrierObject> TargetBarrierList = null;
    /// <summary>
    /// True while chained follow-up actions are still running; it keeps state 3 from destroying the
    /// object.
    /// </summary>
    private bool IsChain = false;
    /// <summary>
    /// Index of the next entry of SkillDamageData.ActiveSkillList to run; the chain goes on while
    /// it is below the list's count.
    /// </summary>
    private int ChainCount = 0;
    /// <summary>
    /// True while a summon skill waits for GodSummonDemoEnd; Update returns at once while it is
    /// set.
    /// </summary>
    private bool IsSummonAutoPlay = false;

    /// <summary>
    /// ダメージのリスト.
    /// </summary>
    private List<int> DamageAmountList = new List<int>();

    /// <summary>
    /// ダメージスキルデータ
    /// </summary>
    public DRData.DRDataActiveSkillActionPlayerDamage SkillDamageData { get; protected set; }

    /// <summary>
    /// スキル待機時間の種類
    /// </summary>
    private enum WaitType
    {
        InSkillEffect,		// スキル発動エフェクト
        InDamageEffect,		// ダメージエフェクト
        SkillEnd,			// スキル終了
    }

    /// <summary>
    /// スキル発動
    /// </summary>
    private void Update()
    {
        // 召喚スキルの動作はUnityStarter内（AnimeSkillEffectControl）で行うため、自動再生動作はスキップする
        if (SkillDamageData.IsSummon && IsSummonAutoPlay)
        {
            return;
        }

        // Non-summon skills set this flag at the end of EffectSetting, and summon skills set it in
        // Setting.
        if (!IsSetup)
        {
            return;
        }

        // 基準となる待機時間を設定
        ActTime += Time.deltaTime;

        // Timeline for a non-summon skill: state 0 waits 0.8 s (InSkillEffect) and starts the
        // effect reveal; state 1 waits for the reveal to finish; state 2 waits 0.4 s, shakes the
        // camera and applies damage; state 3 waits 0.6 s and destroys the object. ActTime is reset
        // only in states 1 and 2, so state 2 counts from the end of the reveal.
        switch (State)
        {
            case 0:
                if (ActTime >= WaitTime)
                {
                    IsCreateEffect = true;
                    StartCoroutine(CreateDelayEffect());
                    State++;
                }
                break;

            case 1:
                if (!IsCreateEffect)
                {
                    SetWaitTime(DRPlayerSkillDamage.WaitType.InDamageEffect);
                    ActTime = 0.0f;
                    State++;
                }
                break;

            case 2:
                if (ActTime >= WaitTime)
                {
                    DRSkillBase.CameraShakeType shakeType = DRSkillBase.CameraShakeType.S;
                    // The hundreds digit of EffectID chooses the shake strength; for example
                    // EffectID 215 gives shake value 2, while any ID up to 100 keeps the default
                    // S.
                    if (this.SkillDamageData.EffectID > 100)
                    {
                        shakeType = (DRSkillBase.CameraShakeType)(this.SkillDamageData.EffectID / 100);
                    }
                    this.StartCameraShake(shakeType, 0.3f);

                    // Damage is applied only here, after the reveal has finished and the extra
                    // wait has passed.
                    CreateDamageEffect();

                    SetWaitTime(DRPlayerSkillDamage.WaitType.SkillEnd);

                    // スキルコンボ
                    DRHitComboManager.Inst.AddDamageSkillCombo();

                    // May start ChainSkillCoroutine and set IsChain, which state 3 checks on later
                    // frames.
                    CheckSkillChain();

                    ActTime = 0.0f;
                    State++;
                }
                break;

            case 3:
                // スキルがチェーンしている場合は自分をDestroyしない
                if (IsChain)
                {
                    // Returning here also skips UpdateCameraShake while the chain runs; once the
                    // chain ends it sets WaitTime to 0, so the next frame destroys the object.
                    return;
                }

                if (ActTime >= WaitTime)
                {
                    Destroy(gameObject);
                }
                break;
        }

        UpdateCameraShake();
    }

    /// <summary>
    /// Called from outside to finish a summon skill: it adds the combo count and checks for a chain
    /// in place of Update state 2. It then either hands control back to Update at state 3 with
    /// auto-play off, so the object stays alive until the chain ends, or destroys the object at
    /// once.
    /// </summary>
    public void GodSummonDemoEnd()
    {
        // スキルコンボ
        DRHitComboManager.Inst.AddDamageSkillCombo();

        CheckSkillChain();

        // スキルがチェーンしている場合は自分をDestroyしない
        if (IsChain)
        {
            IsSummonAutoPlay = false;
            // Jumping straight to state 3 lets the usual chain wait and self-destroy logic run for
            // summons too.
            State = 3;
        }
        // スキルチェーンしていない場合はDestroyする
        else
        {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// 破棄時処理
    /// </summary>
    private void OnDestroy()
    {
        // Stops the effect reveal and any chain coroutines first, so none of them touch objects
        // released below.
        StopAllCoroutines();

        // This is null for summon skills, which never run EffectSetting.
        if (DelayDamageEffectObjList != null)
        {
            for (int i = 0; i < DelayDamageEffectObjList.Count; ++i)
            {
                // Objects already destroyed by the 3-second timers in CreateDelayEffect compare
                // equal to null through Unity's equality overload and are skipped here.
                if (DelayDamageEffectObjList[i] == null)
                {
                    continue;
                }

                for (int j = 0; j < DelayDamageEffectObjList[i].Count; ++j)
                {
                    if (DelayDamageEffectObjList[i][j] == null)
                    {
                        continue;
                    }

                    Destroy(DelayDamageEffectObjList[i][j]);
                    DelayDamageEffectObjList[i][j] = null;
                }
            }

            DelayDamageEffectObjList.Clear();
        }

        if (DelayAttributeEffectObjList != null)
        {
            for (int i = 0; i < DelayAttributeEffectObjList.Count; ++i)
            {
                if (DelayAttributeEffectObjList[i] == null)
                {
                    continue;
                }
                
                for (int j = 0; j < DelayAttributeEffectObjList[i].Count; ++j)
                {
                    if (DelayAttributeEffectObjList[i][j] == null)
                    {
                        continue;
                    }

                    Destroy(DelayAttributeEffectObjList[i][j]);
                    DelayAttributeEffectObjList[i][j] = null;
                }
            }

            DelayAttributeEffectObjList.Clear();
        }
    }

    /// <summary>
    /// 攻撃ターゲット取得
    /// </summary>
    private void SelectTarget()
    {
        // ターゲット情報のセット
        TargetList = new List<DRCharacterCtrlBase>();
        // Copies the enemy manager's current targets, leaving out null entries, so later changes
        // to the manager's lists do not affect this skill's hit and chain logic.
        for (int i = 0; i < DREnemyManager.Inst.PlayerDamageSkillTargetList.Count; ++i)
        {
            if (DREnemyManager.Inst.PlayerDamageSkillTargetList[i] == null)
            {
                continue;
            }
            TargetList.Add(DREnemyManager.Inst.PlayerDamageSkillTargetList[i]);
        }

        TargetSpecialShotList = new List<DREnemySpecialShot>();
        // The special-shot target list may be null, so it is checked before copying;
        // TargetSpecialShotList itself always ends up non-null, even when empty.
        if (DREnemyManager.Inst.PlayerDamageSkillTargetSpecialShotList != null)
        {
            for (int i = 0; i < DREnemyManager.Inst.PlayerDamageSkillTargetSpecialShotList.Count; ++i)
            {
                if (DREnemyManager.Inst.PlayerDamageSkillTargetSpecialShotList[i] == null)
                {
                    continue;
                }
                TargetSpecialShotList.Add(DREnemyManager.Inst.PlayerDamageSkillTargetSpecialShotList[i]);
            }
        }

        // Barrier targets are copied the same way as enemies, starting with room for four.
        TargetBarrierList = new List<DREnemyBarrierManager.BarrierObject>(4);
        for (int i = 0; i < DREnemyBarrierManager.Inst.PlayerDamageSkillTargetList.Count; ++i)
        {
            if (DREnemyBarrierManager.Inst.PlayerDamageSkillTargetList[i] == null)
            {
                continue;
            }
            TargetBarrierList.Add(DREnemyBarrierManager.Inst.PlayerDamageSkillTargetList[i]);
        }
    }

    /// <summary>
    /// 攻撃アニメーション
    /// </summary>
    private void PlayAnimation()
    {
        // ユニットアニメーション再生
        DRConstant.AnimType animType = DRConstant.AnimType.Natual;
        // Summon skills always use the summon animation whatever their Motion value; for other
        // skills a Motion outside the four listed cases leaves the Natual animation.
        if (SkillDamageData.IsSummon)
        {
            animType = DRConstant.AnimType.SkillActionSummon;
            // 召喚スキルは器用に効果音を再生できないので、ここで鳴らしておく
            SysGame.Sound.PlaySE("SE_Btl_Skill_Summon", SkillUser.Model);
        }
        else
        {
            switch (SkillDamageData.Motion)
            {
                case DRData.ESkillMotion.Attack:
                    animType = DRConstant.AnimType.SkillActionAttack;
                    break;

                case DRData.ESkillMotion.Support:
                    animType = DRConstant.AnimType.SkillActionSupport;
                    break;

                case DRData.ESkillMotion.Shot:
                    animType = DRConstant.AnimType.SkillActionShotChange;
                    break;

                case DRData.ESkillMotion.Summon:
                    animType = DRConstant.AnimType.SkillActionSummon;
                    break;
            }
        }
        // The unit's animation plays even when the attack voice is skipped just below.
        PlaySkillUserAnim(animType, true);

        // スキルアタック時の声
        List<DRData.DRDataVoice> attackVoiceList = SkillUser.UnitData.PlayerUnitBase.GetVoiceList(DRData.EVoiceType.SkillAttack);
        // The early return happens only after the voice list has been fetched, so the skip flag
        // silences voices but not the animation.
        if (IsSkipSkillAttackVoice)
        {
            return;
        }
        if (attackVoiceList.Count > 0)
        {
            // Random.Range with int arguments excludes the upper bound, so any index of the list
            // can be picked; for example, a count of 3 picks 0, 1 or 2.
            DRData.DRDataVoice voice = attackVoiceList[Random.Range(0, attackVoiceList.Count)];
            if (voice != null)
            {
                Sound.PlayUnitVoice(voice.VoiceID);
            }
        }
        else
        {
            // Units with no skill-attack voice data fall back to a generic player skill voice.
            Sound.PlayVoicePlayer("VO_Ply_Skill", SkillUser.Model, SkillUser.UnitData);
        }
    }

    /// <summary>
    /// ダメージエフェクト生成
    /// </summary>
    private void CreateDamageEffect()
    {
		// This default (the S size) is replaced per target inside the loops below.
		DRConstant.AnimType dieAnimType = GetDieAnimType();
        Color attributeColor = DRUtility.AttributeToColor(SkillDamageData.Element);

        if (SkillDamageData.IsSummon)
        {
            // Summon damage depends on where each target stands: PositionEffectiveLevels is
            // indexed by the place IDs the enemy occupies.
            int[] damageLevels = SkillDamageData.PositionEffectiveLevels;
            float damageFactor = SkillDamageData.DamageFactor.Value;

            for (int i = 0; i < TargetList.Count; ++i)
            {
                // The cast assumes every entry in TargetList is an enemy controller, which holds
                // because SelectTarget fills it from the enemy manager.
                DREnemyCtrlBase target = (DREnemyCtrlBase)TargetList[i];

                // エフェクト生成
                DRData.DRDataEnemyResistanceValues resistanceValuesData = target.EnemyUnitData.ResistanceValues.Find(
                    delegate (DRData.DRDataEnemyResistanceValues data) {
                        // Looks up the target's resistance to this skill's damage kind; when none
                        // is found, Find returns null and CreateHitEffect uses normal
                        // compatibility.
                        return data.Kind == SkillData.DamageResistanceKind;
                    }
                );
                CreateHitEffect(resistanceValuesData, TargetList[i].MyTransform, attributeColor);

                // ダメージ計算
                float damageRate = GetGodDamageRate(damageLevels, target.PlaceID, damageFactor);
                damageRate *= GetIncreaseAttackLeaderSkillRate();
                dieAnimType = GetDieAnimType(target.EnemyUnitData.Size);
                int damage = DRDamageUtility.PlayerSkillDamage(SkillUser, SkillDamageData, damageRate, target, IsBattleItemSkill);

                // Each hit value is kept in order of targets, then special shots.
                DamageAmountList.Add(damage);

                target.TakeDamageSkill(damage, IsBattleItemSkill, dieAnimType);
            }
        }
        else
        {
            // ヒット時効果音再生
            Sound.PlaySE(GetSkillHitSE(SkillDamageData.EffectID), null);
            
            for (int i = 0; i < TargetList.Count; ++i)
            {
                DREnemyCtrlBase target = (DREnemyCtrlBase)TargetList[i];

                // エフェクト生成
                DRData.DRDataEnemyResistanceValues resistanceValuesData = target.EnemyUnitData.ResistanceValues.Find(
                    delegate (DRData.DRDataEnemyResistanceValues data) {
                        return data.Kind == SkillData.DamageResistanceKind;
                    }
                );
                CreateHitEffect(resistanceValuesData, TargetList[i].MyTransform, attributeColor);

                // ダメージ計算
                float damageRate = 1.0f;
                // Enemy classes that fall outside the flag array keep a rate of 1.0 instead of
                // indexing the array out of range.
                if (DRUtility.IsOverTargetClassLength(target.EnemyUnitData.Class, SkillDamageData.TargetClassFlags.Length))
                {
                    // IDが範囲外ならダメージ補正なし
                }
                else if (SkillDamageData.ConditionType == DRData.EConditionType.Or)
                {
                    // Class and element enums are 1-based, hence the -1 when indexing the flag
                    // arrays. With Or, a match on either flag applies DamageFactor; for example,
                    // factor 2.0 with a leader rate of 1.2 gives 2.4. A missing DamageFactor
                    // counts as 1.0.
                    damageRate = (SkillDamageData.TargetClassFlags[(int)target.EnemyUnitData.Class - 1] || SkillDamageData.TargetElementFlags[(int)target.Element - 1])
                                    ? SkillDamageData.DamageFactor.HasValue ? SkillDamageData.DamageFactor.Value : 1.0f
                                    : 1.0f;
                }
                else if (SkillDamageData.ConditionType == DRData.EConditionType.And)
                {
                    // With And, both the class flag and the element flag must match; any
                    // ConditionType other than Or or And leaves the rate at 1.0.
                    damageRate = (SkillDamageData.TargetClassFlags[(int)target.EnemyUnitData.Class - 1] && SkillDamageData.TargetElementFlags[(int)target.Element - 1])
                                    ? SkillDamageData.DamageFactor.HasValue ? SkillDamageData.DamageFactor.Value : 1.0f
                                    : 1.0f;
                }

                // 攻撃上昇（リーダースキル効果）
                damageRate *= GetIncreaseAttackLeaderSkillRate();

                dieAnimType = GetDieAnimType(target.EnemyUnitData.Size);
                int damage = DRDamageUtility.PlayerSkillDamage(SkillUser, SkillDamageData, damageRate, target, IsBattleItemSkill);

                DamageAmountList.Add(damage);

                // The size-based death animation is passed so a kill plays the right die motion.
                target.TakeDamageSkill(damage, IsBattleItemSkill, dieAnimType);
            }

            // 特殊弾ダメージ
            for (int i = 0; i < TargetSpecialShotList.Count; ++i)
            {
                DREnemySpecialShot target = TargetSpecialShotList[i];

				DRData.DRDataEnemyResistanceValues resistanceValuesData = target.GetResistanceValues().Find(
                    delegate (DRData.DRDataEnemyResistanceValues data) {
                        return data.Kind == SkillData.DamageResistanceKind;
                    }
                );
				CreateHitEffect(resistanceValuesData, TargetSpecialShotList[i].transform, attributeColor);

                // ダメージ計算
                float damageRate = 1.0f;
                if (SkillDamageData.ConditionType == DRData.EConditionType.Or)
                {
                    // Special shots are checked only by element and only under Or; with And their
                    // rate stays 1.0 before the leader bonus.
                    damageRate = (SkillDamageData.TargetElementFlags[(int)target.Element - 1])
                                    ? SkillDamageData.DamageFactor.HasValue ? SkillDamageData.DamageFactor.Value : 1.0f
                                    : 1.0f;
                }

                // 攻撃上昇（リーダースキル効果）
                damageRate *= GetIncreaseAttackLeaderSkillRate();

                // Element matchup between the skill and the shot, passed to TakeDamage along with
                // the damage.
                DRConstant.AttributeRelativeMeritsType attributeRelativeMerits = DRUtility.AttributeCheck(SkillDamageData.Element, target.Element);

                int damage = DRDamageUtility.PlayerSkillDamageSpecialShot(SkillUser, SkillDamageData, damageRate, target);

                DamageAmountList.Add(damage);

                target.TakeDamage(null, damage, null, attributeRelativeMerits, false, false, true, false, false);
            }
        }

        // Target reaction animation plays once after every target and special shot has been
        // processed.
        PlaySkillTargetAnim(DRConstant.AnimType.SkillInfluenceDamage, false);
    }

    /// <summary>
    /// 降臨スキル用のダメージ倍率を取得する
    /// </summary>
    private float GetGodDamageRate(int[] damageLevels, int[] placeId, float damageFactor)
    {
        // Takes the highest level among all place IDs the target covers; enum values compare by
        // their underlying integers, and None is the starting value.
        DRData.EDamageLevel highestDamageLevel = DRData.EDamageLevel.None;
        for (int i = 0; i < placeId.Length; ++i)
        {
            // Each place ID must be a valid index into damageLevels, or this throws.
            DRData.EDamageLevel damageLevel = (DRData.EDamageLevel)damageLevels[placeId[i]];
            if (highestDamageLevel < damageLevel)
            {
                highestDamageLevel = damageLevel;
            }
        }

        // Levels other than Normal and Factor, None among them, fall through and give 0.
        float damageRate = 0.0f;
        switch (highestDamageLevel)
        {
            case DRData.EDamageLevel.Normal:
                damageRate = 1.0f;
                break;
            case DRData.EDamageLevel.Factor:
                damageRate = damageFactor;
                break;
        }

        return damageRate;
    }

    /// <summary>
    /// 攻撃上昇（リーダースキル効果）による倍率を取得する
    /// </summary>
    private float GetIncreaseAttackLeaderSkillRate()
    {
		// Battle item skills ignore the user's leader-skill damage bonus and always use 1.0.
		float rate = 1.0f;
        // バトルアイテムのスキルは対象外。
		if( IsBattleItemSkill == false )
		{
	        rate = SkillUser.ReceivedLeaderSkillEffect.SkillDamageIncrease;
		}
        return rate;
    }

    /// <summary>
    /// ヒットダメージ用エフェクト作成
    /// </summary>
    private GameObject CreateHitEffect(DRData.DRDataEnemyResistanceValues resistanceValuesData, Transform parent, Color color, bool isInvalid = false)
    {
		// バトルジャンプでダメージエフェクトを生成しない場合
		if( DRBattleUtility.Inst.IsCreateEffectFromReductionOption == false )
		{
			// Returns null with no effect when the battle option turns damage effects off; callers
			// here ignore the return value, so skipping is harmless.
			return null;
		}

        // 属性相性を取得
        DRData.ECompatibilityType compatibility = DRData.ECompatibilityType.Normal;
        if (resistanceValuesData != null)
        {
            compatibility = resistanceValuesData.ResistanceCompatibility;
        }

        // エフェクト生成
        DRRecycleEffect hitDamageEffect = GetHitDamageEffect(SkillData.HitDamageEffectType, isInvalid);
        // Advantage and Disadvantage scale the particle size with factors from battle parameters;
        // any other compatibility keeps 1.0.
        float sizeRate = 1.0f;
        switch (compatibility)
        {
            case DRData.ECompatibilityType.Advantage:
                sizeRate = DRData.DRDataManager.Instance.ParameterManager.BattleParameters.AdvantageHitDamageEffectSizeRate;
                break;
            case DRData.ECompatibilityType.Normal:
                sizeRate = 1.0f;
                break;
            case DRData.ECompatibilityType.Disadvantage:
                sizeRate = DRData.DRDataManager.Instance.ParameterManager.BattleParameters.DisadvantageHitDamageEffectSizeRate;
                break;
        }
        // The effect is parented to the hit target and placed at its current world position, so it
        // follows the target.
        hitDamageEffect.Setup(timeGroup: DRTime.Group.Other, parent: parent, pos: parent.position);

        // エフェクトカラー変更
        hitDamageEffect.EffectColor = color;

        // エフェクトサイズ変更
        hitDamageEffect.SetParticleStartSize(sizeRate);

        // 再生
        hitDamageEffect.Play(true);

        return hitDamageEffect.Effect;
    }

	/// <summary>
	/// ヒットダメージ用エフェクト取得
	/// </summary>
	private DRRecycleEffect GetHitDamageEffect(DRData.EDamageElementType damageElementType, bool isInvalid)
    {
        // 無効エフェクト
        if( isInvalid )
        {
			// The invalid-hit effect takes priority over the damage element type.
			return DRObjectRecycleManager.Inst.GetCommonShotEffect(DRObjectRecycleManager.CommonShotEffectID.HitEffectInvalid);
		}

		// Damage element types not listed below use the default hit effect.
		DRObjectRecycleManager.CommonShotEffectID commonShotEffectID = DRObjectRecycleManager.CommonShotEffectID.HitDefaultEffect;
		switch( damageElementType )
		{
			case DRData.EDamageElementType.Slash:	commonShotEffectID = DRObjectRecycleManager.CommonShotEffectID.HitSlashEffect;		break;
			case DRData.EDamageElementType.Blow:	commonShotEffectID = DRObjectRecycleManager.CommonShotEffectID.HitBlowEffect;		break;
			case DRData.EDamageElementType.Piercing:commonShotEffectID = DRObjectRecycleManager.CommonShotEffectID.HitPiercingEffect;	break;
			case DRData.EDamageElementType.Magic:	commonShotEffectID = DRObjectRecycleManager.CommonShotEffectID.HitMagicEffect;		break;
			case DRData.EDamageElementType.Explosion:commonShotEffectID = DRObjectRecycleManager.CommonShotEffectID.HitExplosionEffect;	break;
		}

		return DRObjectRecycleManager.Inst.GetCommonShotEffect(commonShotEffectID);
	}

    /// <summary>
    /// スキルアニメーションエフェクト作成
    /// </summary>
    private void CreateAnimEffect()
    {
        // Summon skills always use the summon start effect; other skills choose by the user's
        // class, and the nine classes listed each have their own attack effect.
        string effectPath = string.Empty;

        // ユニットクラス別のエフェクト再生
        if (SkillDamageData.IsSummon)
        {
            effectPath = "Effect/11_summon/eff_11_000_start_xx_01";
        }
        else
        {
            switch (SkillUser.UnitData.Class)
            {
                case DRData.EClass.Knight:      effectPath = "Effect/10_damge/eff_10_001_atk_xx_01";    break;
                case DRData.EClass.Wizard:      effectPath = "Effect/10_damge/eff_10_002_atk_xx_01";    break;
                case DRData.EClass.Samurai:     effectPath = "Effect/10_damge/eff_10_003_atk_xx_01";    break;
                case DRData.EClass.Ninja:       effectPath = "Effect/10_damge/eff_10_004_atk_xx_01";    break;
                case DRData.EClass.Beast:       effectPath = "Effect/10_damge/eff_10_005_atk_xx_01";    break;
                case DRData.EClass.Golem:       effectPath = "Effect/10_damge/eff_10_006_atk_xx_01";    break;
                case DRData.EClass.Dragon:      effectPath = "Effect/10_damge/eff_10_007_atk_xx_01";    break;
                case DRData.EClass.Angel:       effectPath = "Effect/10_damge/eff_10_008_atk_xx_01";    break;
                case DRData.EClass.Demon:       effectPath = "Effect/10_damge/eff_10_009_atk_xx_01";    break;
            }
        }

        GameObject effect = (GameObject)Resources.Load(effectPath);
        // If the prefab cannot be loaded, the skill goes on without a start effect.
        if (effect == null)
        {
            return;
        }

        // Spawned at the skill user's transform on the player side, then destroyed after 3
        // seconds.
        GameObject createEffect = Create(DrawPlace.Draw3D, effect, SkillUserTransform, Side.Player);
        if (createEffect != null)
        {
            // 召喚の場合は、属性カラーの変更を行う
            if (SkillDamageData.IsSummon)
            {
                // スキル発動エフェクトのパーティクル色を属性カラーに変更する
                ParticleSystem[] particles = createEffect.GetComponentsInChildren<ParticleSystem>();
                Color damageColor = DRUtility.AttributeToColor(SkillDamageData.Element);
                foreach (ParticleSystem particle in particles)
                {
                    // Summon start particles take the skill's element color, matching the color
                    // CreateDamageEffect uses for hit effects.
                    particle.startColor = damageColor;
                }
            }

            Destroy(createEffect, 3.0f);
        }
    }

    /// <summary>
    /// 敵死亡アニメーションのタイプ取得
    /// </summary>
    /// <param name="size">敵の大きさ</param>
    private DRConstant.AnimType GetDieAnimType(DRData.EUnitSize size = DRData.EUnitSize.S)
    {
        // Maps enemy size to a die animation; sizes outside S, M, L and LL fall back to ShotDie00.
        switch (size)
        {
            case DRData.EUnitSize.S:    return DRConstant.AnimType.ShotDie00;
            case DRData.EUnitSize.M:    return DRConstant.AnimType.ShotDie01;
            case DRData.EUnitSize.L:    return DRConstant.AnimType.ShotDie02;
            case DRData.EUnitSize.LL:   return DRConstant.AnimType.ShotDie03;
            default:                    return DRConstant.AnimType.ShotDie00;
        }
    }

    /// <summary>
    /// タイプごとに待機時間を設定
    /// </summary>
    /// <param name="type">タイプ</param>
    private void SetWaitTime(WaitType type)
    {
        // Sets the base-class WaitTime that Update compares with ActTime; types not listed leave
        // WaitTime unchanged.
        switch (type)
        {
            // スキルエフェクト発動から待機時間
            case WaitType.InSkillEffect:   WaitTime = 0.8f;   break;

            // ダメージエフェクト生成までの待機時間
            case WaitType.InDamageEffect:   WaitTime = 0.4f;   break;

            // ダメージスキルの処理が終わるまでの待機時間
            case WaitType.SkillEnd:         WaitTime = 0.6f;   break;
        }
    }

    /// <summary>
    /// Reveals the pre-built effect groups in level order, one group per frame while
    /// DelayEffectTime is zero, and clears IsCreateEffect at the end so Update can leave state 1.
    /// Each revealed object destroys itself 3 seconds later. The two lists must have the same group
    /// count and matching inner counts, as EffectSetting builds them.
    /// </summary>
    private IEnumerator CreateDelayEffect()
    {
        float waitTime = 0.0f;
        int count = 0;

        // 効果音
        SysGame.Sound.PlaySE("SE_Btl_Skill_Atk", SkillUser.Model);

        // Trims empty groups from the tail so the reveal ends early. For example, with groups 0 to
        // 4 filled and 5 to 14 empty, the scan stops at 4 and end is 6, so groups 0 to 5 are
        // walked; if all groups are empty, end is 1.
        int end = DelayDamageEffectObjList.Count;
        for (int i = DelayDamageEffectObjList.Count - 1; i >= 0; i--)
        {
            if (DelayAttributeEffectObjList[i].Count == 0)
            {
                end = i + 1;
            }
            else
            {
                break;
            }
        }

        while (count < end)
        {
            // Delta time is added before the comparison, so a frame with zero delta time reveals
            // nothing and the loop just waits.
            if ((waitTime += Time.deltaTime) > DelayEffectTime)
            {
                for (int i = 0; i < DelayDamageEffectObjList[count].Count; ++i)
                {
                    // エフェクト生成
                    DelayDamageEffectObjList[count][i].SetActive(true);
                    // The 3-second timer removes the object even if the skill object itself lives
                    // longer because of a chain.
                    Destroy(DelayDamageEffectObjList[count][i], 3.0f);

                    // 属性エフェクト
                    DelayAttributeEffectObjList[count][i].SetActive(true);
                    Destroy(DelayAttributeEffectObjList[count][i], 3.0f);
                }
                ++count;
                waitTime = 0.0f;
            }
            yield return null;
        }

        IsCreateEffect = false;
        yield break;
    }

    /// <summary>
    /// Pre-builds hidden damage and attribute effect objects for every position that has an
    /// effective level, then selects targets, starts the animation and effects, and sets IsSetup.
    /// Since there is no yield before the final yield break, all of this runs inside the
    /// StartCoroutine call in Setting.
    /// </summary>
    private IEnumerator EffectSetting()
    {
        // ダメージエフェクトと属性エフェクトのオブジェクトを、事前に生成しておき、表示坐る動作に変更
        DelayDamageEffectObjList = new List<List<GameObject>>(DelayListCount);
        DelayAttributeEffectObjList = new List<List<GameObject>>(DelayListCount);
        for (int i = 0; i < DelayListCount; ++i)
        {
            DelayDamageEffectObjList.Add(new List<GameObject>());
            DelayAttributeEffectObjList.Add(new List<GameObject>());
        }

        // A critical hit loads the effect for EffectID + 100; for example, EffectID 215 loads the
        // effect for 315.
        string dmgName = GetDamageEffectFilePath(IsCritical ? SkillDamageData.EffectID + 100 : SkillDamageData.EffectID);
        GameObject dmgEffect = (GameObject)Resources.Load(dmgName);
        if (dmgEffect == null)
        {
            // ダメージエフェクト取れなかったら死
            Destroy(this.gameObject);
        }

        string atrName = GetAttributeEffectFilePath(SkillDamageData.EffectID);
        GameObject atrEffect = (GameObject)Resources.Load(atrName);
        if (atrEffect == null)
        {
            // 属性エフェクト取れなかったら死
            Destroy(this.gameObject);
        }

        // Attribute particle size comes from the hundreds digit of EffectID used as a damage
        // effect level; EffectID 0 uses level L instead.
        float efSize = DRUtility.GetDamageAttributeEffectSize((SkillDamageData.EffectID == 0 ? DRConstant.DamageEffectLevel.L : (DRConstant.DamageEffectLevel)(SkillDamageData.EffectID / 100)));

        Vector3 pos = Vector3.zero;
        Transform parent = DRBattleUtility.Inst.RefSkill3DParentObj.transform;

        // Positions form a grid 12 wide; for example, index 13 lands at x = -5.5 + 1 = -4.5 and z
        // = 9.5 - 1 = 8.5 under the skill 3D parent.
        for (int i = 0; i < SkillDamageData.PositionEffectiveLevels.Length; ++i)
        {
            int effectiveLevel = SkillDamageData.PositionEffectiveLevels[i];
            // Level 0 means the position is not hit, so it gets no effect object.
            if (effectiveLevel == 0)
            {
                continue;
            }

            pos.x = -5.5f + i % 12;
            int z = (i / 12);
            pos.z = 9.5f - z;

            GameObject dmgObj = DRUtility.Instantiate(dmgEffect, parent);
            dmgObj.transform.localPosition = pos;
            dmgObj.SetActive(false);

            GameObject atrObj = DRUtility.Instantiate(atrEffect, parent);
            ParticleSystem[] ps = atrObj.GetComponentsInChildren<ParticleSystem>();
            foreach (ParticleSystem p in ps)
            {
                // The size factor is applied to each particle system's start size on this instance
                // only; the loaded prefab is left as it is.
                p.startSize = p.startSize * efSize;
            }

            atrObj.transform.localPosition = pos;
            atrObj.SetActive(false);

            // Objects are grouped by effective level, so CreateDelayEffect reveals level 1
            // positions first, then level 2, and so on.
            DelayDamageEffectObjList[effectiveLevel - 1].Add(dmgObj);
            DelayAttributeEffectObjList[effectiveLevel - 1].Add(atrObj);
        }

        // ターゲット選定
        SelectTarget();
        // アニメーション設定
        PlayAnimation();
        // スキルアニメーションエフェクト生成
        CreateAnimEffect();

		SetWaitTime(WaitType.InSkillEffect);
        // Set last, so Update starts its timeline only after targets are chosen and the animation
        // has begun.
        IsSetup = true;
        yield break;
    }

    /// <summary>
    /// HP回復
    /// </summary>
    private void Recover(DRData.DRDataActiveSkillActionPlayerHeal data)
    {
        // Heals the party as a chained action: the amount comes from the user's skill data, the
        // party's maximum HP and the summed party and leader recovery buffs, and every player unit
        // then plays the receive effect.
        DRPlayerManager playerMgr = DRPlayerManager.Inst;
        DRObjectRecycleManager objMgr = DRObjectRecycleManager.Inst;

        // 回復量算出
        float partyAssistBuffRate = SkillUser.ReceivedLeaderSkillEffect.BuffPartyRecover;
        float leaderAssistBuffRate = SkillUser.ReceivedLeaderSkillEffect.BuffLeaderRecover;
        int recoveryAmount = DRDamageUtility.PlayerSkillRecovery(SkillUser, data, playerMgr.PlayerHPMax, partyAssistBuffRate + leaderAssistBuffRate);
        // The heal goes through TakeDamage with a negative amount; when that call returns true,
        // the wave's action log records this player's own skill as the reason.
        if (playerMgr.TakeDamage(SkillUser, -recoveryAmount, true, DRConstant.AnimType.SkillInfluenceDamage, true))
        {
            DRTemporaryGameData.DRActionLogData.SetReasonOfDeath(DRPhaseManager.Inst.NowWaveData.ID, RequestActionLog.ReasonOFDeath.byMySkill);
        }

        // ダメージ反映エフェクト
        int layerNo = 11;
        // Each player controller gets its own positive reaction animation and its own recycled
        // receive effect on a fixed layer.
        for (int i = 0; i < playerMgr.RefPlayerCtrls.Length; ++i)
        {
            playerMgr.RefPlayerCtrls[i].AnimCtrl.PlayMostPriorityAnim(DRConstant.AnimType.SkillInfluencePositive);

            DRRecycleEffect recycleEffect = objMgr.GetSkillEffect(DRObjectRecycleManager.SkillEffectID.RecoverReceive);
            recycleEffect.Setup(timeGroup: DRTime.Group.PlayerUnit,
                parent: playerMgr.RefPlayerCtrls[i].MyTransform,
                pos: playerMgr.RefPlayerCtrls[i].MyTransform.position,
                rotation: DRConstant.PlayerSkillEffectRotation);
            recycleEffect.SetLayer(layerNo);
            recycleEffect.Play(false);
        }
        Sound.PlaySE("SE_Btl_Skill_Heal_FX", null);
    }

    /// <summary>
    /// 防御力半減
    /// </summary>
    private void DefenseDown(DRData.DRDataActiveSkillActionPlayerReducedDefenseHalf data)
    {
        // Applies defense-down to every listed enemy that is neither null nor dying: it plays an
        // effect sized to the enemy, creates the timed debuff icon and makes the enemy's face cry.
        DRObjectRecycleManager objMgr = DRObjectRecycleManager.Inst;

        // ターゲットが存在しない場合は防御ダウンスキル効果音再生しない。
        int targetCount = 0;
        // エフェクト生成
        for (int i = 0; i < TargetList.Count; ++i)
        {
            DREnemyCtrlBase enemyCtrl = (DREnemyCtrlBase)TargetList[i];
            if ( enemyCtrl == null || enemyCtrl.IsDying )
            {
                continue;
            }

            DRRecycleEffect recycleEffect = objMgr.GetSkillEffect(DRObjectRecycleManager.SkillEffectID.EnemyDefenseDownReceive);
            recycleEffect.Setup(timeGroup: DRTime.Group.PlayerUnit,
                parent: enemyCtrl.MyTransform,
                pos: enemyCtrl.MyTransform.position,
                rotation: DRConstant.PlayerSkillEffectRotation);
            recycleEffect.SetParticleStartSize(GetEffectSize(enemyCtrl.EnemyUnitData.Size));
            recycleEffect.Play(false);

            // アイコン生成
            DRDefenseDownSkillManager.Inst.CreateIcon(enemyCtrl, data.NumSeconds, data.ReducedMagnification);
            TargetList[i].FacialAnimCtrl.PlayHighPriorityAnim(DRConstant.FacialAnimType.Cry, 1.0f);

            targetCount++;
        }

        // The sound plays once, and only when at least one enemy was affected.
        if (targetCount > 0)
        {
            Sound.PlaySE("SE_Btl_Skill_EnemyDefDown_FX", null);
        }
    }

    /// <summary>
    /// 攻撃力アップ
    /// </summary>
    private bool AttackUp(DRData.DRDataActiveSkillActionPlayerReinforceAttack data)
    {
        // 対象のパーティを選出
        List<DRPlayerCtrl> targetList = this.SelectAttackUpTarget(data);
        // Returns false with no effect or sound when nobody qualifies, which lets ChainAttackUp
        // skip its wait.
        if (targetList == null || targetList.Count == 0)
        {
            return false;
        }

        // エフェクト生成
        foreach (DRPlayerCtrl target in targetList)
        {
            // Each target gets a timed attack-up icon keyed by its element and sort order; the
            // attack rate itself was already set while targets were being chosen.
            DRReinforceAttackManager.Inst.CreatePlayerReinforceAttackIcon(target.UnitData.Element, data.NumSeconds, data.ReinforceMagnification, data.IsWeakness, target.NowSortOrder);
            target.AnimCtrl.PlayMostPriorityAnim(DRConstant.AnimType.SkillInfluencePositive);
        }
        this.CreateReceiveEffect(targetList);

        return true;
    }

    /// <summary>
    /// 攻撃力アップの対象を選出
    /// </summary>
    private List<DRPlayerCtrl> SelectAttackUpTarget(DRData.DRDataActiveSkillActionPlayerReinforceAttack data)
    {
        // Builds the list of attack-up targets and records each one's rate in the player manager
        // as it goes: in user-only mode the rate is stored under the user's NowSortOrder,
        // otherwise under the party slot index i.
        List<DRPlayerCtrl> targetList = new List<DRPlayerCtrl>(6);

        // 自分
        if (data.IsUserOnly)
        {
            targetList.Add(this.SkillUser);
            this.SetReinforceAttackRate(this.SkillUser.NowSortOrder, data.ReinforceMagnification);
        }
        // パーティメンバー（属性・クラス選択可）
        else
        {
            bool[] targetClassFlags;
            bool[] targetElementFlags;
            // With null data, every class and element flag is treated as set (17 class flags, 6
            // element flags).
            if (data == null)
            {
                targetClassFlags = new bool[]{ true, true, true, true, true, true, true, true, true, true, true, true, true, true, true, true, true };
                targetElementFlags = new bool[]{ true, true, true, true, true, true };
            }
            else
            {
                targetClassFlags = data.TargetClassFlags;
                targetElementFlags = data.TargetElementFlags;
            }
            for (int i = 0; i < DRPlayerManager.Inst.RefPlayerCtrls.Length; i++)
            {
                DRPlayerCtrl target = DRPlayerManager.Inst.RefPlayerCtrls[i];
                if (target == null)
                {
                    continue;
                }

                // 条件判定用のIDが範囲外
                if (DRUtility.IsOverTargetClassLength(target.UnitData.Class, targetClassFlags.Length))
                {
                    continue;
                }

                int atrID = (int)target.UnitData.Element - 1;
                int classID = (int)target.UnitData.Class - 1;

                // And needs both the element and the class flag; any other condition type works
                // like Or and rejects a unit only when both flags are false.
                if (data.ConditionType == DRData.EConditionType.And)
                {
                    if (!targetElementFlags[atrID] || !targetClassFlags[classID])
                    {
                        continue;
                    }
                }
                else
                {
                    if (!targetElementFlags[atrID] && !targetClassFlags[classID])
                    {
                        continue;
                    }
                }

                // When IsIncludeOneself is off, the skill user is left out even if it matches the
                // flags.
                if ((!data.IsIncludeOneself) && (SkillUser == target))
                {
                    continue;
                }

                targetList.Add(target);
                this.SetReinforceAttackRate(i, data.ReinforceMagnification);
            }
        }

        return targetList;
    }

    /// <summary>
    /// 攻撃力の変更値を設定する（特殊スキルダメージ計算で参照する）
    /// </summary>
    private void SetReinforceAttackRate(int id, float rate)
    {
        // Forwards to the player manager, which keeps one rate per party slot id.
        DRPlayerManager.Inst.SetReinforceAttackRate(id, rate);
    }

    /// <summary>
    /// スキル反映エフェクト
    /// </summary>
    private void CreateReceiveEffect(List<DRPlayerCtrl> target)
    {
        // Plays one sound, then for each target a body effect with its rotation overridden to the
        // common skill effect rotation, plus a face icon effect and a 0.7 s laugh expression.
        Sound.PlaySE("SE_Btl_Skill_AttackUp_FX", null);

        DRObjectRecycleManager objMgr = DRObjectRecycleManager.Inst;
        Vector3 localScaleVec = Vector3.one;
        for (int i = 0; i < target.Count; ++i)
        {
            DRRecycleEffect recycleEffect = objMgr.GetSkillEffect(DRObjectRecycleManager.SkillEffectID.ReinforceAttackSkillReceive);
            recycleEffect.Setup(timeGroup: DRTime.Group.PlayerUnit,
                parent: target[i].MyTransform,
                pos: target[i].MyTransform.position,
                rotation: target[i].MyTransform.rotation);
            // The local rotation set after Setup replaces the target-based rotation passed in, so
            // all receive effects face the same way relative to their parent.
            recycleEffect.MyTransform.localRotation = DRConstant.PlayerSkillEffectRotation;
            recycleEffect.MyTransform.localScale = localScaleVec;
            recycleEffect.Play(false);

            this.CreateIconReceiveEffect(target[i]);
            target[i].FacialAnimCtrl.PlayHighPriorityAnim(DRConstant.FacialAnimType.Laugh, 0.7f);
        }
    }

    /// <summary>
    /// 攻撃力アップ スキル反映エフェクト（'s'アイコン）
    /// </summary>
    private void CreateIconReceiveEffect(DRPlayerCtrl target)
    {
        // Attaches the icon effect to the target's face transform at unit scale; null targets are
        // ignored.
        if (target != null)
        {
            DRRecycleEffect recycleEffect = DRObjectRecycleManager.Inst.GetSkillEffect(DRObjectRecycleManager.SkillEffectID.ReinforceAttackSkillIconReceive);
            recycleEffect.Setup(timeGroup: DRTime.Group.PlayerUnit,
                parent: target.FaceObjTrans,
                pos: target.FaceObjTrans.position,
                rotation: target.FaceObjTrans.rotation);
            recycleEffect.MyTransform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
            recycleEffect.Play(false);
        }
    }

    /// <summary>
    /// スキルチェインチェック
    /// </summary>
    private void CheckSkillChain()
    {
        // Runs while ChainCount is below the list's count; each finished chain step increments
        // ChainCount and calls this again, so the actions run strictly one after another.
        if (SkillDamageData.ActiveSkillList == null || SkillDamageData.ActiveSkillList.Count <= ChainCount)
        {
            IsChain = false;
        }
        else
        {
            IsChain = true;
            StartCoroutine(ChainSkillCoroutine());
        }
    }

    /// <summary>
    /// スキルチェインコルーチン
    /// </summary>
    private IEnumerator ChainSkillCoroutine()
    {
        // Only the first chained action waits first, 0.5 s for summons and 1.0 s otherwise, to
        // leave a gap after the damage.
        if (ChainCount == 0)
        {
            yield return StartCoroutine(ChainWait(SkillDamageData.IsSummon ? 0.5f : 1.0f));
        }

        // Types other than these three do nothing and move straight on to the next entry; if an
        // entry does not match the class its type implies, the as cast gives null and that step
        // returns at once.
        switch (SkillDamageData.ActiveSkillList[ChainCount].Type)
        {
            case DRData.EPlayerSkillType.Recover:
                {
                    yield return StartCoroutine(ChainRecover(SkillDamageData.ActiveSkillList[ChainCount] as DRData.DRDataActiveSkillActionPlayerHeal));
                }
                break;

            case DRData.EPlayerSkillType.ReducedDefenseHalf:
                {
                    yield return StartCoroutine(ChainDefenseDown(SkillDamageData.ActiveSkillList[ChainCount] as DRData.DRDataActiveSkillActionPlayerReducedDefenseHalf));
                }
                break;

            case DRData.EPlayerSkillType.ReinforceAttack:
                {
                    yield return StartCoroutine(ChainAttackUp(SkillDamageData.ActiveSkillList[ChainCount] as DRData.DRDataActiveSkillActionPlayerReinforceAttack));
                }
                break;
        }

        // Clearing WaitTime means that once IsChain turns false, state 3 destroys the object on
        // the next frame, with no extra 0.6 s wait.
        WaitTime = 0;

        ++ChainCount;
        CheckSkillChain();
        yield break;
    }

    /// <summary>
    /// Heals at once and then holds the chain for 1 second before the next action.
    /// </summary>
    private IEnumerator ChainRecover(DRData.DRDataActiveSkillActionPlayerHeal data)
    {
        if (data == null)
        {
            yield break;
        }

        Recover(data);
        yield return StartCoroutine(ChainWait(1.0f));
        yield break;
    }

    /// <summary>
    /// Skips both the debuff and its 1-second wait when every target is already dying, so an
    /// all-dead volley adds no pause.
    /// </summary>
    private IEnumerator ChainDefenseDown(DRData.DRDataActiveSkillActionPlayerReducedDefenseHalf data)
    {
        if (data == null)
        {
            yield break;
        }

        int targetCount = TargetList.Count;
        for (int i = 0; i < TargetList.Count; ++i)
        {
            if (((DREnemyCtrlBase)TargetList[i]).IsDying)
            {
                targetCount--;
            }
        }

        if (targetCount <= 0)
        {
            yield break;
        }

        DefenseDown(data);
        yield return StartCoroutine(ChainWait(1.0f));
        yield break;
    }

    /// <summary>
    /// The 1-second wait happens only if AttackUp actually found targets.
    /// </summary>
    private IEnumerator ChainAttackUp(DRData.DRDataActiveSkillActionPlayerReinforceAttack data)
    {
        if (data == null)
        {
            yield break;
        }

        if (!AttackUp(data))
        {
            yield break;
        }

        yield return StartCoroutine(ChainWait(1.0f));
        yield break;
    }

    /// <summary>
    /// Counts down using the PlayerUnit time group's delta instead of Time.deltaTime, so the wait
    /// follows that group's time scale; for example, 1.0 s at 0.016 per frame takes about 63
    /// frames.
    /// </summary>
    private IEnumerator ChainWait(float wait)
    {
        while (wait > 0.0f)
        {
            wait -= DRTime.deltaTime[(int)DRTime.Group.PlayerUnit];
            yield return null;
        }

        yield break;
    }

    /// <summary>
    /// スキルの実行設定
    /// </summary>
    /// <param name="skill">ダメージスキル</param>
    /// <param name="user">スキル使用者</param>
    public override void Setting(DRData.DRDataActiveSkillActionPlayer skill, DRCharacterCtrlBase user, bool isCritical, bool isBattleItemSkill, bool isSkipSkillAttackVoice)
    {
        // The damage data is stored before base.Setting runs; for non-damage skill data the as
        // cast leaves it null, and the IsSummon check below would then throw.
        SkillDamageData = skill as DRData.DRDataActiveSkillActionPlayerDamage;
        base.Setting(skill, user, isCritical, isBattleItemSkill, isSkipSkillAttackVoice);

        if (SkillDamageData.IsSummon)
        {
            // Summon skills are ready at once with no pre-built position effects; Update stays
            // idle until GodSummonDemoEnd turns auto-play off.
            IsSummonAutoPlay = true;
            IsSetup = true;

            // ターゲット選定
            SelectTarget();
            // DisableSummonImage skips only the user's animation and start effect; targets are
            // still chosen for the later damage.
            if (!SkillDamageData.DisableSummonImage)
            {
                // アニメーション設定
                PlayAnimation();
                // スキルアニメーションエフェクト生成
                CreateAnimEffect();
            }

            SetWaitTime(WaitType.InSkillEffect);
        }
        else
        {
            // Ordinary skills build their effects, choose targets and start the animation inside
            // this call, as described for EffectSetting.
            StartCoroutine(EffectSetting());
        }
    }
}
