/*
 * Runs a player's list of active skill actions one after another as a chain of Unity coroutines.
 * Initialize supplies the user, the action list and the enemy targets. CheckSkillChain then starts
 * a coroutine for the entry at ChainCount, which hands the action to a Chain routine matching its
 * type. That routine picks targets, applies the effect, plays effects and sound and usually waits
 * about a second; the coroutine then advances ChainCount and calls CheckSkillChain again. IsChain
 * stays true until the index passes the end of the list, and callers poll it through
 * CheckRunningChainSkill. Update only serves the delayed camera shake that the proportional-damage
 * action requests.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DRData;


/// <summary>
/// Must sit on an active GameObject, since every step runs through StartCoroutine on this
/// component. ChainCount starts at zero and only grows, and Initialize does not reset it.
/// </summary>
public class DRPlayerChainSkillCtrl : MonoBehaviour
{
    /// <summary>
    /// Player who triggered the chain; supplies heal stats and buffs, the hit colour, and the
    /// target for user-only actions and for self-exclusion.
    /// </summary>
    private DRPlayerCtrl SkillUser;
    /// <summary>
    /// Actions run in index order and null entries are skipped without a wait. Initialize replaces
    /// this with the caller's list reference rather than copying its entries.
    /// </summary>
    private List<DRDataActiveSkillActionPlayer> ActiveSkillList = new List<DRDataActiveSkillActionPlayer>();
    /// <summary>
    /// Enemy targets of the triggering skill; read by defense-down selection when IsDamageSkill is
    /// set and by PlaySkillTargetAnim for enemies, and both cast entries to DREnemyCtrlBase.
    /// </summary>
    private List<DRCharacterCtrlBase> TargetList = new List<DRCharacterCtrlBase>();

    /// <summary>
    /// Index of the action that is running or will run next; incremented only after a step's
    /// routine finishes.
    /// </summary>
    private int ChainCount;
    /// <summary>
    /// Set true each time a step starts and set false only when CheckSkillChain finds no entry
    /// left.
    /// </summary>
    private bool IsChain;
    /// <summary>
    /// Set by Initialize; makes defense-down target TargetList as given instead of scanning the
    /// wave.
    /// </summary>
    private bool IsDamageSkill;
    /// <summary>
    /// Request flag for the shake that Update plays; set by TakeRateDamage and cleared at the start
    /// of every step and after playing.
    /// </summary>
    private bool IsCameraShake;
    /// <summary>
    /// Seconds left before a requested shake plays; reset to zero at the start of every step.
    /// </summary>
    private float CameraShakeWaitTime;
    private CameraShakeType ShakeType = CameraShakeType.S;
    /// <summary>
    /// Forwarded to every enemy SkillCancel and TakeDamageSkill call made here.
    /// </summary>
    bool IsBattleItemSkill;


    /// <summary>
    /// Parent choice for Create: three 2D layers placed from screen coordinates, the shared 3D
    /// skill parent, or the given transform itself.
    /// </summary>
    protected enum DrawPlace
    {
        Draw2DDefault,
        Draw2DMiddle,
        Draw2DForeground,
        Draw3D,
        DrawUser3D
    }

    /// <summary>
    /// Maps one-to-one to DRConstant.CameraShakeAnimID in Update; values start at 1.
    /// </summary>
    protected enum CameraShakeType
    {
        S = 1,
        M,
        L,
        LL
    }

    /// <summary>
    /// Chooses the X tilt in Create; None leaves the instance's rotation unchanged.
    /// </summary>
    protected enum Side
    {
        None,
        Player,
        Enemy
    }

    /// <summary>
    /// Plays at most one queued shake per request: once the wait has run out, the clip for
    /// ShakeType is fetched and played on all 3D cameras, then the request is cleared.
    /// </summary>
    void Update ()
    {
        if ( IsCameraShake == false )
        {
            return;
        }

        // The wait counts down on Unity's Time.deltaTime. ChainWait uses the PlayerUnit delta, so
        // the two can run at different rates.
        if ( 0 < CameraShakeWaitTime )
        {
            CameraShakeWaitTime -= Time.deltaTime;
            return;
        }

        AnimationClip animClip = null;
        switch ( ShakeType )
        {
            case CameraShakeType.S:
            // Unknown ShakeType values fall back to the small shake clip.
            default:
                animClip = DRObjectRecycleManager.Inst.GetCameraShakeAnimationClip( DRConstant.CameraShakeAnimID.S );
                break;

            case CameraShakeType.M:
                animClip = DRObjectRecycleManager.Inst.GetCameraShakeAnimationClip( DRConstant.CameraShakeAnimID.M );
                break;

            case CameraShakeType.L:
                animClip = DRObjectRecycleManager.Inst.GetCameraShakeAnimationClip( DRConstant.CameraShakeAnimID.L );
                break;

            case CameraShakeType.LL:
                animClip = DRObjectRecycleManager.Inst.GetCameraShakeAnimationClip( DRConstant.CameraShakeAnimID.LL );
                break;
        }
        DRUtility.PlayCameraAnimation( DRUtility.SetAnimCameraType.All3D, animClip );
        IsCameraShake = false;
    }

    /// <summary>
    /// Call before CheckSkillChain. Only references and flags are stored here; ChainCount, IsChain
    /// and the shake state keep their current values.
    /// </summary>
    public void Initialize ( DRPlayerCtrl playerCtrl, List<DRDataActiveSkillActionPlayer> activeSkillList, List<DRCharacterCtrlBase> targetList, bool isBattleItemSkill, bool isDamageSkill = false )
    {
        SkillUser = playerCtrl;
        ActiveSkillList = activeSkillList;
        TargetList = targetList;
        IsBattleItemSkill = isBattleItemSkill;
        IsDamageSkill = isDamageSkill;
    }

    /// <summary>
    /// True when nothing remains to run: a null list, or ChainCount at or past Count. For example,
    /// Count 3 with ChainCount 3 gives true, which is the same test CheckSkillChain uses to stop.
    /// </summary>
    public bool IsNoSkillChain ()
    {
        if ( ActiveSkillList == null )
        {
            return true;
        }
        else if ( ActiveSkillList.Count > ChainCount )
        {
            return false;
        }
        return true;
    }

    // チェインスキルの判別
    public void CheckSkillChain ()
    {
        // Starts the next step or ends the chain. It is called once to begin and again by
        // ChainSkillCoroutine after each step, so steps never overlap; each start also clears any
        // shake state left from the previous action.
        if ( ActiveSkillList == null || ActiveSkillList.Count <= ChainCount )
        {
            IsChain = false;
            return;
        }

        IsChain = true;
        IsCameraShake = false;
        CameraShakeWaitTime = 0f;
        ShakeType = CameraShakeType.S;
        // Unity runs the new coroutine at once until its first yield. A run of null entries or
        // unlisted types is therefore consumed within this call, recursing through
        // CheckSkillChain.
        StartCoroutine( ChainSkillCoroutine() );
    }

    // 実行中のチェインスキルの判定
    public bool CheckRunningChainSkill ()
    {
        // Callers poll this to learn whether the chain has finished; it is false before the first
        // step only if CheckSkillChain found nothing to run.
        return IsChain;
    }

    /// <summary>
    /// One step: send the action at ChainCount to the routine for its Type, wait until that routine
    /// completes, then advance and return control to CheckSkillChain.
    /// </summary>
    private IEnumerator ChainSkillCoroutine ()
    {
        // A null entry is skipped immediately, with no wait and no effect.
        if ( ActiveSkillList[ ChainCount ] == null )
        {
            ChainCount++;
            CheckSkillChain();
            yield break;
        }

        // Each case casts with as, so an entry whose class does not match its Type arrives as null
        // and its routine exits without effect. Types not listed fall through with no wait.
        switch ( ActiveSkillList[ ChainCount ].Type )
        {
            case EPlayerSkillType.Recover:
                yield return StartCoroutine( ChainRecover( ActiveSkillList[ ChainCount ] as DRDataActiveSkillActionPlayerHeal ) );
                break;

            case EPlayerSkillType.Shield:
                yield return StartCoroutine( ChainShield( ActiveSkillList[ ChainCount ] as DRDataActiveSkillActionPlayerShield ) );
                break;

            case EPlayerSkillType.RecoverShotTime:
                yield return StartCoroutine( ChainRecoverShotTime( ActiveSkillList[ ChainCount ] as DRDataActiveSkillActionPlayerRecoverShotTime ) );
                break;

            case EPlayerSkillType.BreakSkillTime:
                yield return StartCoroutine( ChainBreakSkillTime( ActiveSkillList[ ChainCount ] as DRDataActiveSkillActionPlayerBreakSkillTime ) );
                break;

            case EPlayerSkillType.ChargeSkill:
                yield return StartCoroutine( ChainChargeSkill( ActiveSkillList[ ChainCount ] as DRDataActiveSkillActionPlayerChargeSkill ) );
                break;

            case EPlayerSkillType.ReinforceAttack:
                yield return StartCoroutine( ChainReinforceAttack( ActiveSkillList[ ChainCount ] as DRDataActiveSkillActionPlayerReinforceAttack ) );
                break;

            case EPlayerSkillType.ReducedDefenseHalf:
                yield return StartCoroutine( ChainDefenseDown( ActiveSkillList[ ChainCount ] as DRDataActiveSkillActionPlayerReducedDefenseHalf ) );
                break;
        }
        // Advancing only after the routine completes keeps ChainCount pointing at the running
        // action for its whole duration.
        ChainCount++;
        CheckSkillChain();
        yield break;
    }

    /// <summary>
    /// 味方ＨＰ回復発動
    /// </summary>
    private IEnumerator ChainRecover ( DRDataActiveSkillActionPlayerHeal data )
    {
        // Heals, then always waits one second of PlayerUnit time, whatever the heal amount.
        if ( data == null )
        {
            yield break;
        }
        Recover( data );
        yield return StartCoroutine( ChainWait( 1f ) );
        yield break;
    }

    /// <summary>
    /// Computes the heal from the user and data via DRDamageUtility, applies it to the shared party
    /// HP through DRPlayerManager, then plays a receive effect and animation on every occupied
    /// party slot.
    /// </summary>
    private void Recover ( DRDataActiveSkillActionPlayerHeal data )
    {
        DRPlayerManager playerManager = DRPlayerManager.Inst;
        float partyBuff = SkillUser.ReceivedLeaderSkillEffect.BuffPartyRecover;
        float leaderBuff = SkillUser.ReceivedLeaderSkillEffect.BuffLeaderRecover;
        // Both recovery buffs are summed before the call; for example, 0.1 and 0.2 pass 0.3.
        int recovValue = DRDamageUtility.PlayerSkillRecovery( SkillUser, data, playerManager.PlayerHPMax, partyBuff + leaderBuff );
        // A negative amount makes TakeDamage heal. When the call returns true, the action log
        // records the user's own skill as the reason of death for the current wave.
        if ( playerManager.TakeDamage( SkillUser, -recovValue, true, DRConstant.AnimType.SkillInfluenceDamage, true, DRConstant.DamageSoundType.DefaultDamage ) == true )
        {
            DRTemporaryGameData.DRActionLogData.SetReasonOfDeath( DRPhaseManager.Inst.NowWaveData.ID, RequestActionLog.ReasonOFDeath.byMySkill );
        }

        // Render layer given to each receive effect in the loop below.
        int layerNo = 11;
        DRObjectRecycleManager objectManager = DRObjectRecycleManager.Inst;
        // Empty slots are skipped, as in the shield target code.
        for ( int count = 0; count < playerManager.RefPlayerCtrls.Length; count++ )
        {
            if ( playerManager.RefPlayerCtrls[ count ] == null )
            {
                continue;
            }
            playerManager.RefPlayerCtrls[ count ].AnimCtrl.PlayMostPriorityAnim( DRConstant.AnimType.SkillInfluencePositive, false );

            DRRecycleEffect effect = objectManager.GetSkillEffect( DRObjectRecycleManager.SkillEffectID.RecoverReceive );
            effect.Setup( DRTime.Group.PlayerUnit, playerManager.RefPlayerCtrls[ count ].MyTransform, playerManager.RefPlayerCtrls[ count ].MyTransform.position, DRConstant.PlayerSkillEffectRotation );
            effect.SetLayer( layerNo );
            effect.Play();
        }
        // The heal sound plays once after all slots, not once per member.
        SysGame.Sound.PlaySE( "SE_Btl_Skill_Heal_FX" );
    }

    /// <summary>
    /// 味方ダメージ軽減シールド発動
    /// </summary>
    private IEnumerator ChainShield ( DRDataActiveSkillActionPlayerShield data )
    {
        // Creates element shields, then waits 0.9 seconds of Unity scaled time rather than
        // PlayerUnit time. An all-false flag set returns at once without waiting.
        if ( data == null )
        {
            yield break;
        }

        bool[] targetAttribute = SetTargetAttributeNum( data );
        bool IsFinish = false;
        if ( System.Array.TrueForAll( targetAttribute, target =>
            {
                return !target;
            } ) )
        {
            yield break;
        }

        // The inner scan leaves IsFinish false as soon as any flag is true, and true only when all
        // are false. Shield clears every flag it handles, so one pass does the work and the second
        // scan exits. For example, flags {true,false,true,false,false,false} make shields for
        // element values 1 and 3, then one 0.9 s wait, then finish.
        do
        {
            for ( int i = 0; i < targetAttribute.Length; i++ )
            {
                if ( targetAttribute[ i ] == false )
                {
                    IsFinish = true;
                    continue;
                }

                IsFinish = false;
                break;
            }

            if ( IsFinish == false )
            {
                Shield( data, targetAttribute );
                yield return new WaitForSeconds( 0.9f );    // エフェクトの長さから調整しました。
            }

        } while ( IsFinish == false );

        yield break;
    }

    /// <summary>
    /// Creates one player shield icon for each flagged element, clearing each flag in the caller's
    /// array as it goes. The effect and party animation play only when at least one icon was
    /// created.
    /// </summary>
    private void Shield ( DRDataActiveSkillActionPlayerShield data, bool[] targetAttribute )
    {
        DRShieldSkillManager shieldManager = DRShieldSkillManager.Inst;
        bool IsSuccess = false;
        for ( int count = 0; count < targetAttribute.Length; count++ )
        {
            if ( targetAttribute[ count ] == false )
            {
                continue;
            }

            // Slots are zero-based while EElement values start at 1, so slot 0 becomes element 1.
            shieldManager.CreatePlayerShieldIcon( (EElement)( count + 1 ), data.NumSeconds, data.ShieldAmount );
            targetAttribute[ count ] = false;
            IsSuccess = true;
        }

        if ( IsSuccess == true )
        {
            CreateShieldEffect( data );
            PlaySkillTargetAnim( DRConstant.AnimType.SkillInfluencePositive, true );
        }

    }

    /// <summary>
    /// Copies the data's element flags into a new six-slot array, so Shield can clear flags without
    /// changing data. Null flags give all false, which makes ChainShield return without creating a
    /// shield.
    /// </summary>
    private bool[] SetTargetAttributeNum ( DRData.DRDataActiveSkillActionPlayerShield data )
    {
        bool[] targetAttribute = new bool[ 6 ];
        if ( data.ElementFlags == null )
        {
            return targetAttribute;
        }

        for ( int i = 0; i < data.ElementFlags.Length; i++ )
        {
            targetAttribute[ i ] = data.ElementFlags[ i ];
        }
        return targetAttribute;
    }

    /// <summary>
    /// Plays the attack-up sound, then the same receive and face-icon effects as the attack buff,
    /// with a laugh face, on every selected party member.
    /// </summary>
    private void CreateShieldEffect ( DRDataActiveSkillActionPlayerShield data )
    {
        SysGame.Sound.PlaySE( "SE_Btl_Skill_AttackUp_FX" );
        DRObjectRecycleManager objectManager = DRObjectRecycleManager.Inst;
        List<DRPlayerCtrl> target = SelectShieldTarget( data );
        Vector3 scaleVector = Vector3.one;
        for ( int count = 0; count < target.Count; count++ )
        {
            DRRecycleEffect effect = objectManager.GetSkillEffect( DRObjectRecycleManager.SkillEffectID.ReinforceAttackSkillReceive );
            effect.Setup( DRTime.Group.PlayerUnit, target[ count ].MyTransform,
                          target[ count ].MyTransform.position, target[ count ].MyTransform.rotation );
            effect.MyTransform.localRotation = DRConstant.PlayerSkillEffectRotation;
            effect.MyTransform.localScale = scaleVector;
            effect.Play();

            CreateIconReinforceAttackEffect( target[ count ] );
            target[ count ].FacialAnimCtrl.PlayHighPriorityAnim( DRConstant.FacialAnimType.Laugh, 0.7f );
        }
    }

    /// <summary>
    /// Every non-null party slot is returned; data does not narrow the list.
    /// </summary>
    private List<DRPlayerCtrl> SelectShieldTarget ( DRDataActiveSkillActionPlayerShield data )
    {
        List<DRPlayerCtrl> target = new List<DRPlayerCtrl>();
        for ( int count = 0; count < DRPlayerManager.Inst.RefPlayerCtrls.Length; count++ )
        {
            // 死んでいても、値が残っているので、nullだけをチェック
            if ( DRPlayerManager.Inst.RefPlayerCtrls[ count ] == null )
            {
                continue;
            }
            target.Add( DRPlayerManager.Inst.RefPlayerCtrls[ count ] );
        }

        return target;
    }

    /// <summary>
    /// 味方ＳＰゲージ増加発動
    /// </summary>
    private IEnumerator ChainRecoverShotTime ( DRDataActiveSkillActionPlayerRecoverShotTime data )
    {
        // Waits one second only when at least one party member qualified; otherwise the step ends
        // at once.
        if ( data == null )
        {
            yield break;
        }

        if ( RecoverShotTime( data ) == true )
        {
            yield return StartCoroutine( ChainWait( 1f ) );
        }
        yield break;
    }

    /// <summary>
    /// Refills shot time for each qualifying party member with effects and an animation, plays the
    /// sound once, and returns false with no effect when nobody qualifies.
    /// </summary>
    private bool RecoverShotTime ( DRDataActiveSkillActionPlayerRecoverShotTime data )
    {
        List<DRPlayerCtrl> target = SelectRecoverShotTimeTarget( data );
        if ( target == null || target.Count == 0 )
        {
            return false;
        }

        // 対象にスキルエフェクトと修飾演出
        DRObjectRecycleManager objectManager = DRObjectRecycleManager.Inst;
        foreach ( DRPlayerCtrl player in target )
        {
            if ( player == null )
            {
                continue;
            }

            // The refill is a fraction of the member's usual maximum, passed as negative damage so
            // it adds time; for example, a maximum of 10 with RecoverPercentage 0.3 refills 3.
            float recover = player.UsualActiveTimeMax * data.RecoverPercentage;
            player.TakeDamageActiveTime( -recover );
            DRRecycleEffect effect = objectManager.GetSkillEffect( DRObjectRecycleManager.SkillEffectID.RecoverShotTimeReceive );
            effect.Setup( DRTime.Group.PlayerUnit, player.MyTransform, player.MyTransform.position, DRConstant.PlayerSkillEffectRotation );
            effect.Play();

            DRRecycleEffect iconEffect = objectManager.GetSkillEffect( DRObjectRecycleManager.SkillEffectID.RecoverShotTimeIconReceive );
            // The icon effect is attached to the face transform, not the body.
            iconEffect.Setup( DRTime.Group.PlayerUnit, player.FaceObjTrans, player.FaceObjTrans.position );
            iconEffect.MyTransform.localScale = Vector3.one;
            iconEffect.Play();

            player.AnimCtrl.PlayMostPriorityAnim( DRConstant.AnimType.SkillActionSupport, false );
        }
        SysGame.Sound.PlaySE( "SE_Btl_Skill_ChargeShotGage_FX" );

        return true;
    }

    /// <summary>
    /// Non-null party slots that pass IsTargetStatus with the data's condition and flags; the user
    /// is included if it passes.
    /// </summary>
    private List<DRPlayerCtrl> SelectRecoverShotTimeTarget ( DRDataActiveSkillActionPlayerRecoverShotTime data )
    {
        List<DRPlayerCtrl> target = new List<DRPlayerCtrl>();
        DRPlayerManager playerManager = DRPlayerManager.Inst;
        foreach ( DRPlayerCtrl player in playerManager.RefPlayerCtrls )
        {
            if ( player == null )
            {
                continue;
            }

            if ( IsTargetStatus( player, data.ConditionType, data.TargetClassFlags, data.TargetElementFlags ) == false )
            {
                continue;
            }
            target.Add( player );
        }
        return target;
    }

    /// <summary>
    /// 敵行動阻害発動
    /// </summary>
    private IEnumerator ChainBreakSkillTime ( DRDataActiveSkillActionPlayerBreakSkillTime data )
    {
        // Runs the enemy skill-cancel pass and the skill-delay pass, each waiting one second of
        // PlayerUnit time when it finds targets.
        if ( data == null )
        {
            yield break;
        }

        if ( BreakSkillTime( data ) == true )
        {
            yield return StartCoroutine( ChainWait( 1f ) );
        }

        // 一部重複しているので、以下にしないと上手く動きませんでした。
        bool IsSuccess = false;
        // The cancel and delay passes run independently here, and one shared wait follows if
        // either found a target.
        if ( BreakSkillTime( data ) == true )   // 妨害
        {
            IsSuccess = true;
        }

        if ( DelayEnemySkillTimer( data ) == true )     // 遅延
        {
            IsSuccess = true;
        }

        if ( IsSuccess == true )
        {
            yield return StartCoroutine( ChainWait( 1f ) );
        }
        yield break;
    }

    /// <summary>
    /// Cancels the in-use skill of every selected enemy and plays a medium shake. Returns false,
    /// with no shake, when nothing qualifies.
    /// </summary>
    private bool BreakSkillTime ( DRDataActiveSkillActionPlayerBreakSkillTime data )
    {
        List<DRCharacterCtrlBase> target = SelectBreakSkillTimeTarget( data );
        if ( target == null || target.Count == 0 )
        {
            return false;
        }

        // DropMagnification falls back to 1 when unset; for example, a value of 3 passes rate 3 to
        // every SkillCancel below.
        int rate = data != null ? ( data.DropMagnification.HasValue ? data.DropMagnification.Value : 1 ) : 1;
        // Stays -1 when no target is a coop parent; otherwise it holds the index of the last coop
        // parent seen.
        int coopParentIndex = -1;

        for ( int targetIndex = 0; targetIndex < target.Count; targetIndex++ )
        {
            DREnemyCtrlBase enemy = (DREnemyCtrlBase)target[ targetIndex ];
            // 親は最後に被ダメを食らわせる
            if ( enemy.IsCoopParent == true )
            {
                coopParentIndex = targetIndex;
            }
            else
            {
                // Non-parent enemies are cancelled at once, with the last argument true.
                enemy.SkillCancel( null, DRPlayerManager.Inst.ActivePlayerCtrl, IsBattleItemSkill, rate, true );
            }
        }

        // The coop parent is cancelled after all the others, with the last argument false.
        if ( coopParentIndex >= 0 )
        {
            ((DREnemyCtrlBase)target[ coopParentIndex ]).SkillCancel( null, DRPlayerManager.Inst.ActivePlayerCtrl, IsBattleItemSkill, rate, false );
        }

        // The shake plays immediately here, not through the delayed path in Update.
        DRUtility.PlayCameraAnimation( DRUtility.SetAnimCameraType.All3D, DRObjectRecycleManager.Inst.GetCameraShakeAnimationClip( DRConstant.CameraShakeAnimID.M ) );

        return true;
    }

    /// <summary>
    /// Scans the current wave's lesser enemies and then its servants, keeping those with a skill in
    /// use that IsSkillTarget accepts under the data's condition type and flags.
    /// </summary>
    private List<DRCharacterCtrlBase> SelectBreakSkillTimeTarget ( DRDataActiveSkillActionPlayerBreakSkillTime data )
    {
        List<DRCharacterCtrlBase> target = new List<DRCharacterCtrlBase>();
        DREnemyManager enemyManager = DREnemyManager.Inst;

        bool[] TargetClassFlags;
        bool[] TargetElementFlags;
        if ( data == null )
        {
            TargetClassFlags = new bool[] { true, true, true, true, true, true, true, true, true, true, true, true, true, true, true };
            TargetElementFlags = new bool[] { true, true, true, true, true, true };
        }
        else
        {
            TargetClassFlags = data.TargetClassFlags;
            TargetElementFlags = data.TargetElementFlags;
        }

        // 近衛、ドラゴン
        for ( int count = 0; count < enemyManager.WaveInfo.AppearedLesserInfos.Count; count++ )
        {
            DREnemyCtrlBase ctrl = enemyManager.WaveInfo.AppearedLesserInfos[ count ].Ctrl;
            // Enemies with no skill in use have nothing to cancel, so they are skipped before the
            // flag test.
            if ( ctrl.UseSkill == null )
            {
                continue;
            }

            if ( IsSkillTarget( ctrl, data.ConditionType, TargetClassFlags, TargetElementFlags ) == true )
            {
                target.Add( ctrl );
            }
        }

        // 親、サーバント
        for ( int count = 0; count < enemyManager.WaveInfo.AppearedServants.Count; count++ )
        {
            DREnemyCtrlBase ctrl = enemyManager.WaveInfo.AppearedServants[ count ].Ctrl;
            if ( ctrl.UseSkill == null )
            {
                continue;
            }

            if ( IsSkillTarget( ctrl, data.ConditionType, TargetClassFlags, TargetElementFlags ) == true )
            {
                target.Add( ctrl );
            }
        }
        return target;
    }

    // 敵の行動時間を遅らせる
    private bool DelayEnemySkillTimer ( DRDataActiveSkillActionPlayerBreakSkillTime data )
    {
        // Adds data.DelayTime to the skill timer of each selected enemy and shows a debuff effect
        // scaled by its size. The sound plays once before the loop, and only when someone
        // qualifies.
        List<DRCharacterCtrlBase> target = SelectDelaySkillTimeTarget( data );
        if ( target == null || target.Count == 0 )
        {
            return false;
        }

        DRObjectRecycleManager objectManager = DRObjectRecycleManager.Inst;

        SysGame.Sound.PlaySE( "SE_Btl_Skill_EnemyDefDown_FX" );

        for ( int count = 0; count < target.Count; count++ )
        {
            DREnemyCtrlBase ctrl = (DREnemyCtrlBase)target[ count ];
            DRRecycleEffect effect = objectManager.GetSkillEffect( DRObjectRecycleManager.SkillEffectID.EnemyDefenseDownReceive );
            effect.Setup( DRTime.Group.PlayerUnit, ctrl.MyTransform, ctrl.MyTransform.position, DRConstant.PlayerSkillEffectRotation );
            // Particle size follows the enemy's unit size through GetEffectSize; for example, size
            // L gives 1.5.
            effect.SetParticleStartSize( GetEffectSize( ctrl.EnemyUnitData.Size ) );
            effect.Play();

            ctrl.AddSkillDelayTime( data.DelayTime );
        }
        return true;
    }

    /// <summary>
    /// Uses the same two wave lists as the cancel selection but with the Delay-prefixed flags and
    /// condition, so cancel and delay can reach different enemies.
    /// </summary>
    private List<DRCharacterCtrlBase> SelectDelaySkillTimeTarget ( DRDataActiveSkillActionPlayerBreakSkillTime data )
    {
        List<DRCharacterCtrlBase> target = new List<DRCharacterCtrlBase>();
        DREnemyManager enemyManager = DREnemyManager.Inst;

        bool[] TargetClassFlags;
        bool[] TargetElementFlags;
        if ( data == null )
        {
            TargetClassFlags = new bool[] { true, true, true, true, true, true, true, true, true, true, true, true, true, true, true };
            TargetElementFlags = new bool[] { true, true, true, true, true, true };
        }
        else
        {
            TargetClassFlags = data.DelayTargetClassFlags;
            TargetElementFlags = data.DelayTargetElementFlags;
        }

        // 近衛、ドラゴン
        for ( int count = 0; count < enemyManager.WaveInfo.AppearedLesserInfos.Count; count++ )
        {
            DREnemyCtrlBase ctrl = enemyManager.WaveInfo.AppearedLesserInfos[ count ].Ctrl;
            if ( ctrl.UseSkill == null )
            {
                continue;
            }

            if ( IsSkillTarget( ctrl, data.DelayConditionType, TargetClassFlags, TargetElementFlags ) == true )
            {
                target.Add( ctrl );
            }
        }

        // 親、サーバント
        for ( int count = 0; count < enemyManager.WaveInfo.AppearedServants.Count; count++ )
        {
            DREnemyCtrlBase ctrl = enemyManager.WaveInfo.AppearedServants[ count ].Ctrl;
            if ( ctrl.UseSkill == null )
            {
                continue;
            }

            if ( IsSkillTarget( ctrl, data.DelayConditionType, TargetClassFlags, TargetElementFlags ) == true )
            {
                target.Add( ctrl );
            }
        }
        return target;
    }

    /// <summary>
    /// 必殺技ゲージ増加発動
    /// </summary>
    private IEnumerator ChainChargeSkill ( DRDataActiveSkillActionPlayerChargeSkill data )
    {
        // Waits one second only when ChargeSkill found at least one target.
        if ( data == null )
        {
            yield break;
        }

        if ( ChargeSkill( data ) == true )
        {
            yield return StartCoroutine( ChainWait( 1f ) );
        }
        yield break;
    }

    /// <summary>
    /// Adds ChargeAmount to each target's skill gauge, shows effects and a number label, plays the
    /// sound once, and returns false when nobody qualifies.
    /// </summary>
    private bool ChargeSkill ( DRDataActiveSkillActionPlayerChargeSkill data )
    {
        List<DRPlayerCtrl> target = SelectChargeSkillTarget( data );
        if ( target == null || target.Count == 0 )
        {
            return false;
        }

        // 対象にスキルエフェクトと修飾演出
        DRObjectRecycleManager objectManager = DRObjectRecycleManager.Inst;
        foreach ( DRPlayerCtrl player in target )
        {
            if ( player == null )
            {
                continue;
            }

            float skillMax = player.PlayerSkillGuage.SkillCountMax;
            float amount = data.ChargeAmount;
            // remain is the room left in the gauge, clamped to 0..max, and the label shows the
            // smaller of remain and amount, rounded up. For example, max 100, current 90 and
            // amount 25 give remain 10 and a label of 10; a full gauge gives 0 and no label.
            float remain = Mathf.Clamp( skillMax - player.NowSPValue, 0, skillMax );
            int sendAmount = (int)Mathf.Ceil( ( remain > amount ) ? amount : remain );
            // The full ChargeAmount is added here; only the label uses the clamped value.
            player.NowSPValue += amount;

            DRRecycleEffect effect = objectManager.GetSkillEffect( DRObjectRecycleManager.SkillEffectID.ChargeSkillReceive );
            effect.Setup( DRTime.Group.PlayerUnit, player.MyTransform, player.MyTransform.position, DRConstant.PlayerSkillEffectRotation );
            effect.Play();

            DRRecycleEffect iconEffect = objectManager.GetSkillEffect( DRObjectRecycleManager.SkillEffectID.ChargeSkillIconReceive );
            iconEffect.Setup( DRTime.Group.PlayerUnit, player.FaceObjTrans, player.FaceObjTrans.position );
            iconEffect.MyTransform.localScale = Vector3.one;
            iconEffect.Play();

            if ( sendAmount > 0 ) // 現在のＳＰが回復終えた時は数値を出さない為
            {
                DRRecycleChargeSkillLabel chargeSkillLabel = objectManager.GetChargeSkillLabelObject();
                // The label follows the face transform, offset by the shared charge-label
                // position.
                chargeSkillLabel.MyTransform.parent = player.FaceObjTrans;
                chargeSkillLabel.MyTransform.position = player.FaceObjTrans.position;
                chargeSkillLabel.MyTransform.localScale = Vector3.one;
                chargeSkillLabel.MyTransform.localPosition = DRConstant.ChargeSkillLavelOffsetPos;
                chargeSkillLabel.Play( sendAmount, true );
            }

            player.AnimCtrl.PlayMostPriorityAnim( DRConstant.AnimType.SkillActionSupport, false );
        }
        SysGame.Sound.PlaySE( "SE_Btl_Skill_ChargeSkillGage_FX" );

        return true;
    }

    /// <summary>
    /// User-only data targets just SkillUser. Otherwise it takes every non-null party slot that
    /// passes IsTargetStatus, dropping the user when IsIncludeOneself is false.
    /// </summary>
    private List<DRPlayerCtrl> SelectChargeSkillTarget ( DRDataActiveSkillActionPlayerChargeSkill data )
    {
        List<DRPlayerCtrl> target = new List<DRPlayerCtrl>();

        if ( data.IsUserOnly == true )
        {
            target.Add( SkillUser );
        }
        else
        {
            DRPlayerManager playerManager = DRPlayerManager.Inst;
            foreach ( DRPlayerCtrl player in playerManager.RefPlayerCtrls )
            {
                if ( player == null )
                {
                    continue;
                }

                if ( data.IsIncludeOneself == false && player == SkillUser )
                {
                    continue;
                }

                if ( IsTargetStatus( player, data.ConditionType, data.TargetClassFlags, data.TargetElementFlags ) == false )
                {
                    continue;
                }
                target.Add( player );
            }
        }
        return target;
    }

    /// <summary>
    /// 敵防御力ダウンと割合ダメージ発動
    /// </summary>
    private IEnumerator ChainDefenseDown ( DRDataActiveSkillActionPlayerReducedDefenseHalf data )
    {
        // Runs the defense-down pass and the proportional-damage pass independently, then waits
        // one second if either returned true.
        if ( data == null )
        {
            yield break;
        }

        bool IsSuccess = false;
        if ( DefenseDown( data ) == true )      // 防御ダウン
        {
            IsSuccess = true;
        }

        if ( TakeRateDamage( data ) == true )   // 割合ダメージ
        {
            IsSuccess = true;
        }

        if ( IsSuccess == true )
        {
            yield return StartCoroutine( ChainWait( 1f ) );
        }

        yield break;
    }

    /// <summary>
    /// Returns true whenever the target list is non-empty, even if every entry was null or dying
    /// and nothing was applied. count only decides whether the sound plays.
    /// </summary>
    private bool DefenseDown ( DRDataActiveSkillActionPlayerReducedDefenseHalf data )
    {
        List<DREnemyCtrlBase> castTarget = SelectDefenseDownSkillTarget( data );
        if ( castTarget == null || castTarget.Count == 0 )
        {
            return false;
        }

        DRObjectRecycleManager objectManager = DRObjectRecycleManager.Inst;

        int count = 0;
        for ( int i = 0; i < castTarget.Count; i++ )
        {
            if ( castTarget[ i ] == null || castTarget[ i ].IsDying == true )
            {
                continue;
            }

            DRRecycleEffect effect = objectManager.GetSkillEffect( DRObjectRecycleManager.SkillEffectID.EnemyDefenseDownReceive );
            effect.Setup( DRTime.Group.PlayerUnit, castTarget[ i ].MyTransform, castTarget[ i ].MyTransform.position, DRConstant.PlayerSkillEffectRotation );
            effect.SetParticleStartSize( GetEffectSize( castTarget[ i ].EnemyUnitData.Size ) );
            effect.Play();

            // The icon carries the debuff duration and the reduction magnification for this enemy.
            DRDefenseDownSkillManager.Inst.CreateIcon( castTarget[ i ], data.NumSeconds, data.ReducedMagnification );
            castTarget[ i ].FacialAnimCtrl.PlayHighPriorityAnim( DRConstant.FacialAnimType.Cry, 1f );
            count++;
        }

        if ( count > 0 )
        {
            SysGame.Sound.PlaySE( "SE_Btl_Skill_EnemyDefDown_FX" );
        }

        return true;
    }

    /// <summary>
    /// With IsDamageSkill set, returns TargetList as given. Otherwise it collects appeared, escaped
    /// and servant enemies of the current wave that IsSkillTarget accepts.
    /// </summary>
    private List<DREnemyCtrlBase> SelectDefenseDownSkillTarget ( DRDataActiveSkillActionPlayerReducedDefenseHalf data )
    {
        List<DREnemyCtrlBase> target = new List<DREnemyCtrlBase>();
        // This branch applies no flag or dying filter here; DefenseDown skips null and dying
        // entries itself.
        if ( IsDamageSkill == true )
        {
            for ( int i = 0; i < TargetList.Count; i++ )
            {
                target.Add( (DREnemyCtrlBase)TargetList[ i ] );
            }
            return target;
        }


        DREnemyManager enemyManager = DREnemyManager.Inst;

        bool[] TargetClassFlags = data.TargetClassFlags;
        bool[] TargetElementFlags = data.TargetElementFlags;

        // Missing flags select nobody, which makes DefenseDown return false.
        if ( TargetClassFlags == null || TargetElementFlags == null )
        {
            return target;
        }

        // 出現敵IDと逃走敵IDを格納するコード
        for ( int i = 0; i < enemyManager.WaveInfo.AppearedInfos.Count; i++ )
        {
            // AppearedInfos and AppearedServants hold records with a Ctrl, while EscapeInfos holds
            // controllers directly.
            if ( IsSkillTarget( enemyManager.WaveInfo.AppearedInfos[ i ].Ctrl, data.ConditionType, TargetClassFlags, TargetElementFlags ) == false )
            {
                continue;
            }
            target.Add( enemyManager.WaveInfo.AppearedInfos[ i ].Ctrl );
        }

        for ( int i = 0; i < enemyManager.WaveInfo.EscapeInfos.Count; i++ )
        {
            if ( IsSkillTarget( enemyManager.WaveInfo.EscapeInfos[ i ], data.ConditionType, TargetClassFlags, TargetElementFlags ) == false )
            {
                continue;
            }
            target.Add( enemyManager.WaveInfo.EscapeInfos[ i ] );
        }

        for ( int i = 0; i < enemyManager.WaveInfo.AppearedServants.Count; i++ )
        {
            if ( IsSkillTarget( enemyManager.WaveInfo.AppearedServants[ i ].Ctrl, data.ConditionType, TargetClassFlags, TargetElementFlags ) == false )
            {
                continue;
            }
            target.Add( enemyManager.WaveInfo.AppearedServants[ i ].Ctrl );
        }

        return target;
    }

    /// <summary>
    /// Deals damage proportional to each target's current HP and queues a large camera shake
    /// through Update. Returns false, with no shake, when nothing qualifies.
    /// </summary>
    private bool TakeRateDamage ( DRDataActiveSkillActionPlayerReducedDefenseHalf data )
    {
        List<DREnemyCtrlBase> castTarget = SelectRateDamageTarget( data );
        if ( castTarget == null || castTarget.Count == 0 )
        {
            return false;
        }

        // Zero wait makes Update play the large shake on its next frame, during the step's
        // one-second wait.
        ShakeType = CameraShakeType.L;
        CameraShakeWaitTime = 0f;
        IsCameraShake = true;

        // The hit prefab is loaded by path on each call; each target gets its own instance, tinted
        // with the user's element colour.
        GameObject hitEffect = (GameObject)Resources.Load( "Effect/04_bullet/eff_04_000_hit_xx_01" );
        Color elementColor = DRUtility.AttributeToColor( SkillUser.UnitData.Element );
        for ( int i = 0; i < castTarget.Count; i++ )
        {
            if ( castTarget[ i ] == null )
            {
                continue;
            }

            if ( castTarget[ i ].InstanceData.Hp <= 0 )
            {
                continue;
            }

            CreateHitEffect( hitEffect, castTarget[ i ].MyTransform, elementColor, 1f );
            // Hp minus Hp×(1−DamageFactor) equals Hp×DamageFactor, rounded up; for example, Hp
            // 1000 with factor 0.25 gives 1000−750 = 250.
            int damage = Mathf.CeilToInt( castTarget[ i ].InstanceData.Hp - castTarget[ i ].InstanceData.Hp * ( 1f - data.DamageFactor ) );
            // The death animation, if the hit is lethal, depends on the enemy's unit size.
            castTarget[ i ].TakeDamageSkill( damage, IsBattleItemSkill, GetDieAnimType( castTarget[ i ].EnemyUnitData.Size ) );
            castTarget[ i ].AnimCtrl.PlayMostPriorityAnim( DRConstant.AnimType.SkillInfluenceDamage, true );
        }
        return true;
    }

    /// <summary>
    /// Uses the same three wave lists as defense-down selection, but with the Damage-prefixed flags
    /// and condition and without the IsDamageSkill shortcut.
    /// </summary>
    private List<DREnemyCtrlBase> SelectRateDamageTarget ( DRDataActiveSkillActionPlayerReducedDefenseHalf data )
    {
        List<DREnemyCtrlBase> target = new List<DREnemyCtrlBase>();
        DREnemyManager enemyManager = DREnemyManager.Inst;

        bool[] TargetClassFlags = data.DamageTargetClassFlags;
        bool[] TargetElementFlags = data.DamageTargetElementFlags;

        if ( TargetClassFlags == null || TargetElementFlags == null )
        {
            return target;
        }

        // 出現敵IDと逃走敵IDを格納するコード
        for ( int i = 0; i < enemyManager.WaveInfo.AppearedInfos.Count; i++ )
        {
            if ( IsSkillTarget( enemyManager.WaveInfo.AppearedInfos[ i ].Ctrl, data.DamageConditionType, TargetClassFlags, TargetElementFlags ) == false )
            {
                continue;
            }
            target.Add( enemyManager.WaveInfo.AppearedInfos[ i ].Ctrl );
        }

        for ( int i = 0; i < enemyManager.WaveInfo.EscapeInfos.Count; i++ )
        {
            if ( IsSkillTarget( enemyManager.WaveInfo.EscapeInfos[ i ], data.DamageConditionType, TargetClassFlags, TargetElementFlags ) == false )
            {
                continue;
            }
            target.Add( enemyManager.WaveInfo.EscapeInfos[ i ] );
        }

        for ( int i = 0; i < enemyManager.WaveInfo.AppearedServants.Count; i++ )
        {
            if ( IsSkillTarget( enemyManager.WaveInfo.AppearedServants[ i ].Ctrl, data.DamageConditionType, TargetClassFlags, TargetElementFlags ) == false )
            {
                continue;
            }
            target.Add( enemyManager.WaveInfo.AppearedServants[ i ].Ctrl );
        }

        return target;
    }


    /// <summary>
    /// 味方攻撃力強化発動
    /// </summary>
    private IEnumerator ChainReinforceAttack ( DRDataActiveSkillActionPlayerReinforceAttack data )
    {
        // Waits one second only when ReinforceAttack found at least one target.
        if ( data == null )
        {
            yield break;
        }

        if ( ReinforceAttack( data ) == true )
        {
            yield return StartCoroutine( ChainWait( 1f ) );
        }
        yield break;
    }

    /// <summary>
    /// Registers an attack-buff icon and plays an animation for each selected member, then plays
    /// the effects for all of them. Returns false when nobody qualifies.
    /// </summary>
    private bool ReinforceAttack ( DRData.DRDataActiveSkillActionPlayerReinforceAttack data )
    {
        List<DRPlayerCtrl> target = SelectReinforceAttackTarget( data );
        if ( target == null || target.Count == 0 )
        {
            return false;
        }

        // 対象にスキルエフェクトと修飾演出
        foreach ( DRPlayerCtrl playerCtrl in target )
        {
            // The icon is keyed by the member's element and sort order, and carries the duration,
            // magnification and weakness flag.
            DRReinforceAttackManager.Inst.CreatePlayerReinforceAttackIcon(
                    playerCtrl.UnitData.Element, data.NumSeconds,
                    data.ReinforceMagnification, data.IsWeakness, playerCtrl.NowSortOrder );

            playerCtrl.AnimCtrl.PlayMostPriorityAnim( DRConstant.AnimType.SkillInfluencePositive, false );
        }

        // The effects and the sound run once for the whole list, after every icon exists.
        CreateReinforceAttackEffect( target );
        return true;
    }

    /// <summary>
    /// Selects buff targets and also stores each one's attack rate in DRPlayerManager while doing
    /// so.
    /// </summary>
    private List<DRPlayerCtrl> SelectReinforceAttackTarget ( DRDataActiveSkillActionPlayerReinforceAttack data )
    {
        List<DRPlayerCtrl> target = new List<DRPlayerCtrl>( 6 );

        if ( data.IsUserOnly == true )
        {
            target.Add( SkillUser );
            // In this branch the rate is keyed by the user's NowSortOrder; the party branch below
            // keys it by slot index in RefPlayerCtrls.
            SetReinforceAttackRate( SkillUser.NowSortOrder, data.ReinforceMagnification );
        }
        else
        {
            bool[] TargetClassFlags;
            bool[] TargetElementFlags;

            if ( data == null )
            {
                TargetClassFlags = new bool[] { true, true, true, true, true, true, true, true, true, true, true, true, true, true, true };
                TargetElementFlags = new bool[] { true, true, true, true, true, true };
            }
            else
            {
                TargetClassFlags = data.TargetClassFlags;
                TargetElementFlags = data.TargetElementFlags;
            }

            for ( int count = 0; count < DRPlayerManager.Inst.RefPlayerCtrls.Length; count++ )
            {
                DRPlayerCtrl playerCtrl = DRPlayerManager.Inst.RefPlayerCtrls[ count ];
                if ( playerCtrl == null )
                {
                    continue;
                }

                // Skips members for which DRUtility.IsOverTargetClassLength reports true for their
                // class and the flag count.
                if ( DRUtility.IsOverTargetClassLength( playerCtrl.UnitData.Class, TargetClassFlags.Length ) )
                {
                    continue;
                }

                // Enum values start at 1, so subtracting 1 gives the zero-based flag index; for
                // example, element value 2 reads TargetElementFlags[1].
                int element = (int)playerCtrl.UnitData.Element - 1;
                int cls = (int)playerCtrl.UnitData.Class - 1;
                // And needs both the element and class flags set; any other condition needs at
                // least one of them.
                if ( data.ConditionType == EConditionType.And )
                {
                    if ( !TargetElementFlags[ element ] || !TargetClassFlags[ cls ] )
                    {
                        continue;
                    }
                }
                else
                {
                    if ( !TargetElementFlags[ element ] && !TargetClassFlags[ cls ] )
                    {
                        continue;
                    }
                }

                // Self-exclusion is checked after the flag test, so a user who passes the flags is
                // still dropped when IsIncludeOneself is false.
                if ( data.IsIncludeOneself == false && SkillUser == playerCtrl )
                {
                    continue;
                }

                target.Add( playerCtrl );
                // count is the party slot index, used as the rate key.
                SetReinforceAttackRate( count, data.ReinforceMagnification );
            }
        }
        return target;
    }

    private void SetReinforceAttackRate ( int id, float rate )
    {
        DRPlayerManager.Inst.SetReinforceAttackRate( id, rate );
    }

    /// <summary>
    /// Plays the attack-up sound, then for each target attaches a receive effect with the shared
    /// effect rotation, adds the face icon and plays a laugh face.
    /// </summary>
    private void CreateReinforceAttackEffect ( List<DRPlayerCtrl> target )
    {
        SysGame.Sound.PlaySE( "SE_Btl_Skill_AttackUp_FX" );

        DRObjectRecycleManager objectManager = DRObjectRecycleManager.Inst;
        Vector3 scaleVector = Vector3.one;
        for ( int count = 0; count < target.Count; count++ )
        {
            DRRecycleEffect effect = objectManager.GetSkillEffect( DRObjectRecycleManager.SkillEffectID.ReinforceAttackSkillReceive );
            effect.Setup( DRTime.Group.PlayerUnit, target[ count ].MyTransform,
                                          target[ count ].MyTransform.position, target[ count ].MyTransform.rotation );
            effect.MyTransform.localRotation = DRConstant.PlayerSkillEffectRotation;
            effect.MyTransform.localScale = scaleVector;
            effect.Play();

            CreateIconReinforceAttackEffect( target[ count ] );
            target[ count ].FacialAnimCtrl.PlayHighPriorityAnim( DRConstant.FacialAnimType.Laugh, 0.7f );
        }
    }

    /// <summary>
    /// Attaches the buff icon effect to the member's face transform; shared by the shield and
    /// attack-buff effects, and does nothing for null.
    /// </summary>
    private void CreateIconReinforceAttackEffect ( DRPlayerCtrl target )
    {
        if ( target == null )
        {
            return;
        }

        DRRecycleEffect iconEffect = DRObjectRecycleManager.Inst.GetSkillEffect(
                                        DRObjectRecycleManager.SkillEffectID.ReinforceAttackSkillIconReceive );
        iconEffect.Setup( DRTime.Group.PlayerUnit, target.FaceObjTrans, target.FaceObjTrans.position, target.FaceObjTrans.rotation );
        iconEffect.MyTransform.localScale = new Vector3( 1f, 1f, 1f );
        iconEffect.Play();
    }

    /// <summary>
    /// Counts down using the PlayerUnit group's delta and yields one frame per pass. For example,
    /// wait 1 with a delta of 0.25 takes four frames; if that delta stays at zero, the wait does
    /// not advance.
    /// </summary>
    private IEnumerator ChainWait ( float wait )
    {
        while ( wait > 0 )
        {
            wait -= DRTime.deltaTime[ (int)DRTime.Group.PlayerUnit ];
            yield return 0;
        }
        yield break;
    }

    /// <summary>
    /// Party-member filter: false for null or an out-of-range class, And needs both the class and
    /// element flags, Or needs either, and any other condition type gives false.
    /// </summary>
    private bool IsTargetStatus ( DRPlayerCtrl playerCtrl, EConditionType type, bool[] cls, bool[] ele )
    {
        if ( playerCtrl == null )
        {
            return false;
        }

        if ( DRUtility.IsOverTargetClassLength( playerCtrl.UnitData.Class, cls.Length ) )
        {
            return false;
        }

        switch ( type )
        {
            case EConditionType.And:
                // Both enums start at 1; for example, class 3 with element 1 reads cls[2] and
                // ele[0].
                return cls[ (int)playerCtrl.UnitData.Class - 1 ] && ele[ (int)playerCtrl.UnitData.Element - 1 ];

            case EConditionType.Or:
                return cls[ (int)playerCtrl.UnitData.Class - 1 ] || ele[ (int)playerCtrl.UnitData.Element - 1 ];
        }

        return false;
    }

    /// <summary>
    /// Particle start size for an enemy-side effect by unit size: S or unknown 0.75, M 1, L 1.5, LL
    /// 2.25.
    /// </summary>
    protected float GetEffectSize ( EUnitSize size )
    {
        switch ( size )
        {
            case EUnitSize.S:
            default:
                return 0.75f;

            case EUnitSize.M:
                return 1f;

            case EUnitSize.L:
                return 1.5f;

            case EUnitSize.LL:
                return 2.25f;
        }
    }

    /// <summary>
    /// Plays a high-priority animation on every occupied party slot, or, for enemies, on each
    /// TargetList entry that still has HP above zero.
    /// </summary>
    protected void PlaySkillTargetAnim ( DRConstant.AnimType animType, bool isPlayer )
    {
        if ( isPlayer )
        // ターゲット味方(DRPlayerManager.RefPlayerCtrls)
        {
            DRPlayerCtrl[] target = DRPlayerManager.Inst.RefPlayerCtrls;
            for ( int i = 0; i < target.Length; i++ )
            {
                if ( target[ i ] == null )
                {
                    continue;
                }
                target[ i ].AnimCtrl.PlayHighPriorityAnim( animType, true );
            }
        }
        else
        // ターゲット敵(TargetList)
        {
            for ( int i = 0; i < TargetList.Count; i++ )
            {
                if ( TargetList[ i ] == null )
                {
                    continue;
                }
                DREnemyCtrlBase target = (DREnemyCtrlBase)TargetList[ i ];
                // Enemies already at zero HP are left without the animation.
                if ( target.InstanceData.Hp <= 0 )
                {
                    continue;
                }
                target.AnimCtrl.PlayHighPriorityAnim( animType, true );
            }
        }
    }

    /// <summary>
    /// Enemy filter: false for null, dying, missing flags or an out-of-range class. Unlike
    /// IsTargetStatus, any condition other than Or is treated as And. The class comes from
    /// EnemyUnitData and the element from the controller itself.
    /// </summary>
    private bool IsSkillTarget ( DREnemyCtrlBase ctrl, EConditionType type, bool[] cls, bool[] ele )
    {
        if ( ctrl == null || ctrl.IsDying == true )
        {
            return false;
        }

        if ( cls == null || ele == null )
        {
            return false;
        }

        if ( DRUtility.IsOverTargetClassLength( ctrl.EnemyUnitData.Class, cls.Length ) )
        {
            return false;
        }

        if ( type == EConditionType.Or )
        {
            if ( cls[ (int)ctrl.EnemyUnitData.Class - 1 ] || ele[ (int)ctrl.Element - 1 ] )
            {
                return true;
            }
        }
        else
        {
            if ( cls[ (int)ctrl.EnemyUnitData.Class - 1 ] && ele[ (int)ctrl.Element - 1 ] )
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Chooses the death animation passed with proportional damage: S or unknown uses ShotDie00,
    /// then M, L and LL step up to ShotDie03.
    /// </summary>
    private DRConstant.AnimType GetDieAnimType ( EUnitSize size = EUnitSize.S )
    {
        switch ( size )
        {
            case EUnitSize.S:
            default:
                return DRConstant.AnimType.ShotDie00;

            case EUnitSize.M:
                return DRConstant.AnimType.ShotDie01;

            case EUnitSize.L:
                return DRConstant.AnimType.ShotDie02;

            case EUnitSize.LL:
                return DRConstant.AnimType.ShotDie03;
        }
    }

    /// <summary>
    /// Spawns a 3D enemy-side copy of the hit prefab at the target, then tints and scales every
    /// particle system in it.
    /// </summary>
    private void CreateHitEffect ( GameObject effect, Transform parent, Color color, float size )
    {
        GameObject envEffect = Create( DrawPlace.Draw3D, effect, parent, Side.Enemy );
        if ( envEffect != null )
        {
            // The instance is destroyed three seconds after creation, whatever its particles'
            // length.
            Destroy( envEffect, 3f );
        }

        if ( envEffect == null )
        {
            return;
        }

        ParticleSystem[] particleSystems = envEffect.GetComponentsInChildren<ParticleSystem>();

        foreach ( var particle in particleSystems )
        {
            // Start size is multiplied by size, so 1 keeps the prefab's size.
            particle.startColor = color;
            particle.startSize *= size;
        }
    }

    /// <summary>
    /// Instantiates an effect under the parent chosen by place, then tilts it around X by side.
    /// Returns null for an unhandled place.
    /// </summary>
    protected GameObject Create ( DrawPlace place, GameObject effect, Transform posTrans, Side side )
    {
        GameObject instance = null;
        // Player side tilts 40 degrees and enemy side mirrors the enemy rotation; for example, an
        // enemy X angle of 30 gives 330. None gives 0, but rotation is then not set.
        float xRotate = ( side == Side.Player ) ? 40f : ( side == Side.Enemy ) ? 360f - DRConstant.EnemyRotation.eulerAngles.x : 0f;
        switch ( place )
        {
            case DrawPlace.Draw2DDefault: //エネミーカットインなどの生成場所
                instance = DRUtility.Instantiate( effect, DRBattleUtility.Inst.RefTemp2DDefaultObj.transform );
                // 2D places convert the target's world position to screen coordinates through the
                // 3D camera and use them as local position.
                instance.transform.localPosition = DRUtility.GetPositionToScreen( DRPhaseManager.Inst.Ref3DCamera, posTrans.position );
                if ( side != Side.None )
                {
                    instance.transform.localRotation = Quaternion.Euler( xRotate, 0, 0 );
                }
                break;

            case DrawPlace.Draw2DMiddle: //エネミーカットインなどの生成場所
                instance = DRUtility.Instantiate( effect, DRBattleUtility.Inst.RefTemp2DMiddleObj.transform );
                instance.transform.localPosition = DRUtility.GetPositionToScreen( DRPhaseManager.Inst.Ref3DCamera, posTrans.position );
                if ( side != Side.None )
                {
                    instance.transform.localRotation = Quaternion.Euler( xRotate, 0, 0 );
                }
                break;

            case DrawPlace.Draw2DForeground: //エネミーカットインなどの生成場所
                instance = DRUtility.Instantiate( effect, DRBattleUtility.Inst.RefTemp2DForegroundObj.transform );
                instance.transform.localPosition = DRUtility.GetPositionToScreen( DRPhaseManager.Inst.Ref3DCamera, posTrans.position );
                if ( side != Side.None )
                {
                    instance.transform.localRotation = Quaternion.Euler( xRotate, 0, 0 );
                }
                break;

            case DrawPlace.Draw3D:
                instance = DRUtility.Instantiate( effect, DRPlayerManager.Inst.RefSkill3DParent.transform );
                // 3D places set the world position directly, after parenting.
                instance.transform.position = posTrans.position;
                if ( side != Side.None )
                {
                    instance.transform.localRotation = Quaternion.Euler( xRotate, 0, 0 );
                }
                break;

            case DrawPlace.DrawUser3D:
                instance = DRUtility.Instantiate( effect, posTrans );
                instance.transform.position = posTrans.position;
                if ( side != Side.None )
                {
                    instance.transform.localRotation = Quaternion.Euler( xRotate, 0, 0 );
                }
                break;
        }
        return instance;
    }
}
