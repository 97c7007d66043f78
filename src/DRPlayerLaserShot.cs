/*
 * Fires a straight player laser that follows its shooter, collects enemy hits from trigger
 * callbacks and applies their damage in throttled batches. Start reads the laser data, sets up
 * collision and spawns a pooled looping effect. Update first drains queued hits through DelayHit,
 * then follows the option object or the character's shoot position, and finally runs one of two
 * lifetime timers. Enemy contacts are queued in DelayHitInfoList by DamageEnemy and damaged later,
 * while enemy special shots and barriers are damaged at once. Beam lasers (IsSingleHitLaser) deal
 * damage only on enter and once per target; other lasers also deal damage on stay at the reset
 * interval.
 */
using UnityEngine;
using System.Collections.Generic;
using DRData;

public class DRPlayerLaserShot : DRPlayerShotBase
{
    public DRPlayerLaserShot()
    {

    }

    /// <summary>
    /// Start requires GunData.Shot to be a DRDataShotLaser; the as-cast gives null otherwise, and
    /// the members below read this field directly.
    /// </summary>
    private DRData.DRDataShotLaser ShotLaserData;
    /// <summary>
    /// True for beam lasers: they damage only on TriggerEnter, reject targets already in the hit
    /// list, use the beam effect and get no end effect.
    /// </summary>
    private bool IsOnlyOneFrameForHitCheck;
    /// <summary>
    /// Seconds accumulated from the PlayerShot time group and compared against
    /// ShotLaserData.Duration to decide when collision ends.
    /// </summary>
    private float HitCollisionDestroyTimer;
    /// <summary>
    /// Warning effect handed in through SettingLaserForetasteEffect; this class despawns it when
    /// shooting stops, when the shooter leaves its attack phase or option, or when the shot effect
    /// is released.
    /// </summary>
    private DRRecycleEffect LaserForetasteEffectObj;


    /// <summary>
    /// Looping shot effect parented to this transform; it lives until DestroyShotEffect, and a beam
    /// laser can only destroy itself once this is null.
    /// </summary>
    private DRRecycleEffect _shotEffect;
    /// <summary>
    /// Trailing effect created once when a non-beam laser ends; released in OnDestroy.
    /// </summary>
    private DRRecycleEffect _endEffect;

    private DRPlayerManager _playerManager;

    /// <summary>
    /// Enemy hits queued by DamageEnemy and applied first-in first-out by DelayHit, so many
    /// contacts in one frame are spread over later frames.
    /// </summary>
    private List<DRDelayHitInfo> DelayHitInfoList = new List<DRDelayHitInfo>(16);
    /// <summary>
    /// Numbers of enemies and barriers whose hit effects were just shown; the Hit overloads use it
    /// to show effects on every other hit of the same target.
    /// </summary>
    private List<int> EffectCreatedEnemyList = new List<int>(16);

    public static int InstantKillDamage { get; set; }

    public override void Init(DRCharacterCtrlBase ctrl, DRDataGun gunData)
    {
        base.Init(ctrl, gunData);
    }

    protected override void Start()
    {
        base.Start();

        ShotLaserData = GunData.Shot as DRDataShotLaser;

        _playerManager = DRPlayerManager.Inst;
                
        // 射線を決める。予めこのクラスのEulerにそのまま回転値を入れておく。
        this._myTransform.Rotate( new Vector3( _myTransform.localRotation.x, GunData.Angle, this._myTransform.localRotation.z ) );

        ShotRadius = ShotLaserData.CollisionRadius;
        CollisionOffset = new Vector3( 0, 0, ShotLaserData.CollisionOffset );

        IsCollision = true;

        SetupMultiHit();

        // Must be set before CreateLaserEffect below, which picks the beam or laser pool effect
        // from this flag rather than from the class argument.
        IsOnlyOneFrameForHitCheck = ShotLaserData.IsSingleHitLaser;

        // When there is no active player, the effect is created from the shooter's own class.
        if ( _playerManager.ActivePlayerCtrl != null )
        {
            _shotEffect = CreateLaserEffect( _playerManager.ActivePlayerCtrl.UnitData.Class );
        }
        else
        {
            _shotEffect = CreateLaserEffect( Ctrl.UnitData.Class );
        }
        // Parented to this transform so the effect moves with the laser as Update repositions it.
        _shotEffect.Setup( DRTime.Group.PlayerShot, _myTransform, _myTransform.position, _myTransform.rotation );
        _shotEffect.TimeGroup = DRTime.Group.PlayerShot;
        // Tinted by the laser's element; DestroyShotEffect resets the tint to NothingColor before
        // despawning.
        _shotEffect.EffectColor = DRUtility.AttributeToColor( ShotLaserData.Element );
        _shotEffect.SetParticleStartSize( ShotLaserData.EffectScale );
        _shotEffect.Play();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        // Also releases the warning effect, so destroying the laser early leaves none of its
        // pooled effects playing.
        DestroyShotEffect();

        if (_endEffect != null)
        {
            _endEffect.EffectColor = DRConstant.NothingColor;
            _endEffect.Despawn();
            _endEffect = null;
        }
    }

    protected override void Update()
    {
        base.Update();

        // Applies damage for hits queued on earlier frames before anything else, limited to
        // PlayerShotHitActionPerFrame per call.
        DelayHit(false);

        // Lifetime advances with the PlayerShot time group's delta.
        var deltaTime = DRTime.deltaTime[(int)DRTime.Group.PlayerShot];

        if (!Ctrl.GetCanUseShot() )
        {
            //ショットを打てなくなったらレーザーの警告エフェクト削除
            if (LaserForetasteEffectObj != null)
            {
                LaserForetasteEffectObj.Despawn();
                LaserForetasteEffectObj = null;
            }
        } 

        // A laser fired from an option object follows that option's x position; once the option
        // object is gone the laser stops colliding, flushes every queued hit and destroys itself.
        if (OptionObject != null)
        {
            if (OptionObject.OptionObj == null)
            {
                IsCollision = false;

                //消えたらレーザーの警告エフェクト削除
                if (LaserForetasteEffectObj != null)
                {
                    LaserForetasteEffectObj.Despawn();
                    LaserForetasteEffectObj = null;
                }
                // Flushes all queued hits so contacts registered before the option vanished still
                // deal their damage.
                DelayHit(true);
                Destroy(this.gameObject);
                return;
            }
            //ビット属性の時は自分の位置をオプション位置に合わせてあげる
            _myTransform.localPosition = new Vector3( OptionObject.OptionObj.transform.localPosition.x, this._myTransform.localPosition.y, this._myTransform.localPosition.z );
        }
        else
        {
            // Without an option, the laser exists only while the shooter's current command is an
            // active-phase attack command.
            var atkCmd = Ctrl.NowCmd as DRPlayerActivePhaseAttackCmd;
            var isActivePhase = (atkCmd == null) ? false : true;

            //途中でキャラクターが死んだらレーザー撃たない
            if (!isActivePhase)
            {
                IsCollision = false;

                //消えたらレーザーの警告エフェクト削除
                if (LaserForetasteEffectObj != null)
                {
                    LaserForetasteEffectObj.Despawn();
                    LaserForetasteEffectObj = null;
                }

                // Unity destroys the object at the end of the frame, so the timer update below
                // still runs once after this call.
                DelayHit(true);
                Destroy(this.gameObject);
            }
            else
            {
                // Recomputed every frame so the laser stays at the shooter's shoot position while
                // the character moves.
                _myTransform.localPosition = DRBattleUtility.Inst.CalcCharacterShootPosition(Ctrl, GunData);
            }
        }

        //ビームレーザータイプだった場合、ここでデストロイ
        if ( IsOnlyOneFrameForHitCheck )
        {
            //hitCollisionDestroyTimerがdurationを越えたら当たりをなしにして存在を削除
            UpdateDestroyTimerForBeam( deltaTime );
        } else {
            //hitCollisionDestroyTimerがdurationを越えたら当たりをなしにして存在を削除
            UpdateDestroyTimer( deltaTime );
        }
    }

    /// <summary>
    /// エフェクトが出現してから消えるまでの処理
    /// </summary>
    /// <param name='deltaTime'>
    /// Delta time.
    /// </param>
    private void UpdateDestroyTimer( float deltaTime )
    {
        // Example: with Duration 2.0 and a 0.016 delta, collision ends on about the 125th frame,
        // when the timer first reaches 2.0.
        HitCollisionDestroyTimer += deltaTime;
        var duration = ShotLaserData.Duration;
        // The laser also ends early as soon as another character becomes the active player.
        if ( HitCollisionDestroyTimer >= duration || DRPlayerManager.Inst.ActivePlayerCtrl != this.Ctrl )
        {
            IsCollision = false;

            // Shotエフェクト削除
            DestroyShotEffect();

            // ビームタイプの場合、LastEffectはない
            if( !IsOnlyOneFrameForHitCheck )
            {
                CreateEndEffect();
            }

            // 終了エフェクトが終わるまで削除しない
            if (_endEffect == null)
            {
                // _endEffect is nulled only in OnDestroy, so once CreateEndEffect has produced an
                // effect this branch no longer calls Destroy itself.
                Destroy(this.gameObject);
            }
        }
    }

    /// <summary>
    /// ビームバージョンのDestroyマネージャ
    /// </summary>
    /// <param name='deltaTime'>
    /// Delta time.
    /// </param>
    private void UpdateDestroyTimerForBeam( float deltaTime )
    {
        HitCollisionDestroyTimer += deltaTime;
        var duration = ShotLaserData.Duration;
        // Same end condition as UpdateDestroyTimer, but no end effect is made; the object waits
        // until _shotEffect has been released through DestroyShotEffect.
        if ( HitCollisionDestroyTimer >= duration || DRPlayerManager.Inst.ActivePlayerCtrl != this.Ctrl )
        {
            IsCollision = false;

            // 撃ったエフェクトが残っている間は削除しない
            if (_shotEffect == null)
            {
                Destroy(this.gameObject);
            }
        }
    }

    /// <summary>
    /// Each reference is nulled after despawning, so calling this again from the timer or OnDestroy
    /// does nothing further.
    /// </summary>
    private void DestroyShotEffect()
    {
        // 撃った時エフェクトあり
        if( _shotEffect != null )
        {
            _shotEffect.EffectColor = DRConstant.NothingColor;
            _shotEffect.Despawn();
            _shotEffect = null;
        }

        //撃ち切った時点でレーザーの警告エフェクト削除
        if (LaserForetasteEffectObj != null)
        {
            LaserForetasteEffectObj.Despawn();
            LaserForetasteEffectObj = null;
        }
    }

    /// <summary>
    /// UpdateDestroyTimer calls this on every frame after the duration, so this guard keeps only
    /// the first end effect.
    /// </summary>
    private void CreateEndEffect()
    {
        // すでに作成済み
        if( _endEffect != null )
        {
            return;
        }

        // エフェクトの親設定
        Transform parent = DRBattleUtility.Inst.RefShotEffectTrans;
        // Parents the end effect to the shooter when there is one, otherwise to the shared shot
        // effect transform; position and rotation still come from the laser.
        if (Ctrl != null)
        {
            parent = Ctrl.MyTransform;
        }

        // 生成
        _endEffect = CreateLaserEndEffect(Ctrl.UnitData.Class);
        _endEffect.Setup( DRTime.Group.PlayerShot, parent, _myTransform.position, _myTransform.rotation);
        _endEffect.EffectColor = DRUtility.AttributeToColor(ShotLaserData.Element);
        _endEffect.Play();
    }

    public override void TriggerEnter( DREnemyCtrlBase enemy, bool isCleanHit )
    {
        base.TriggerEnter( enemy, isCleanHit );

        // Skips a target that the base class already reports as hit this frame.
        if( this.IsNowFrameHitTarget( enemy.MyInstanceID ) )
        {
            return;
        }

        if( IsOnlyOneFrameForHitCheck )
        {
            //IssOnllyOneFrameがtrueなのにすでにあたり判定を受けていたらreturnする
            if (IsInHitList(enemy.MyInstanceID))
            {
                return;
            }
        }

        // ヒットインターバルチェック
        if( !IsHitTiming( enemy.MyInstanceID, ShotLaserData.HitListResetInterval ) )
        {
            return;
        }

        // Enemy damage is not dealt here: the contact is queued and DelayHit applies it on a later
        // Update.
        DamageEnemy( enemy, isCleanHit );

    }

    public override void TriggerStay( DREnemyCtrlBase enemy, bool isCleanHit )
    {
        base.TriggerStay( enemy, isCleanHit );

        if( this.IsNowFrameHitTarget( enemy.MyInstanceID ) )
        {
            return;
        }

        // Stay contacts deal no damage after collision is turned off, for beam lasers, or while
        // the player manager pauses active time.
        if (!IsCollision)
        {
            return;
        }

        if( IsOnlyOneFrameForHitCheck )
        {
            return;
        }

        if ( _playerManager.PauseActiveTime )
        {
            return;
        }

        // ヒットインターバルチェック
        if (!IsHitTiming(enemy.MyInstanceID, ShotLaserData.HitListResetInterval))
        {
            return;
        }

        DamageEnemy( enemy, isCleanHit );
    }

    public override void TriggerEnter( DREnemyShotBase enemyShot, bool isCleanHit )
    {
        base.TriggerEnter( enemyShot, isCleanHit );

        if( this.IsNowFrameHitTarget( enemyShot.MyInstanceID ) )
        {
            return;
        }

        // Only enemy special shots take damage from the laser; other enemy shots return here.
        var specialShot = enemyShot as DREnemySpecialShot;
        if (specialShot == null)
        {
            return;
        }

        if ( IsOnlyOneFrameForHitCheck )
        {
            //IssOnllyOneFrameがtrueなのにすでにあたり判定を受けていたらreturnする
            if (IsInHitList(enemyShot.MyInstanceID))
            {
                return;
            }
        }

        // ヒットインターバルチェック
        if (!IsHitTiming(enemyShot.MyInstanceID, ShotLaserData.HitListResetInterval))
        {
            return;
        }

        // 「対属性ダメージキャンセル」処理
        float damage = ShotLaserData.Damage;
        int minDamage = ShotLaserData.MinimumDamage;
        EElement element = ShotLaserData.Element;
        int resistanceKind = ShotLaserData.DamageResistanceKind;
        bool isDefenseIgnoring = ShotLaserData.IsDefenseIgnoring;
        // Skill shots multiply by the shooter's leader-skill damage increase; normal shots use 1.
        float leaderSkillEffect = !IsNormalShot ? Ctrl.ReceivedLeaderSkillEffect.SkillDamageIncrease : 1;
        bool isDamageAmplifyEnable = DRBattleUtility.Inst.IsDamageAmplifyEnable(Ctrl, specialShot);

        int outputDamage = 0;
        bool isMinimumDamage = false;
        // Special shots are damaged immediately, unlike enemies, which go through the delayed
        // queue.
        DRDamageUtility.PlayerShotDamageEnemySpecialShot(
            ref outputDamage, ref isMinimumDamage,
            damage, element, resistanceKind, isDefenseIgnoring, Ctrl, specialShot,
            minDamage, leaderSkillEffect, isCleanHit, isDamageAmplifyEnable);

        // The element matchup goes to TakeDamage separately from the computed damage value.
        DRConstant.AttributeRelativeMeritsType meritsType = DRUtility.AttributeCheck(ShotLaserData.Element, specialShot.Element);

        specialShot.TakeDamage(this, outputDamage, isMinimumDamage, meritsType, isCleanHit, 
            isDamageAmplifyEnable);

        // The blast effect is placed at the shot's position plus its collision offset and sized by
        // its radius.
        CreateDamageElementHitBlastEffectOnHitPosition( ShotLaserData.DamageResistanceKind,
                                                       ShotLaserData.Element,
                                                       ShotLaserData.HitDamageEffectType,
                                                       specialShot.UseGunData.Shot.ResistanceValues,
                                                       specialShot.MyTransform.position + specialShot.CollisionOffset,
                                                       specialShot.MyTransform.localPosition + specialShot.CollisionOffset,
                                                       specialShot.ShotRadius);
    }

    public override void TriggerStay( DREnemyShotBase enemyShot, bool isCleanHit )
    {
        base.TriggerStay( enemyShot, isCleanHit );

        if( this.IsNowFrameHitTarget( enemyShot.MyInstanceID ) )
        {
            return;
        }

        if (!IsCollision)
        {
            return;
        }

        if( IsOnlyOneFrameForHitCheck )
        {
            return;
        }

        if ( _playerManager.PauseActiveTime )
        {
            return;
        }

        // Same immediate damage path as TriggerEnter for special shots, reached only after the
        // stay-specific checks above.
        var specialShot = enemyShot as DREnemySpecialShot;
        if (specialShot == null)
        {
            return;
        }
        // ヒットインターバルチェック
        if (!IsHitTiming(enemyShot.MyInstanceID, ShotLaserData.HitListResetInterval))
        {
            return;
        }

        // 「対属性ダメージキャンセル」処理
        float damage = ShotLaserData.Damage;
        int minDamage = ShotLaserData.MinimumDamage;
        EElement element = ShotLaserData.Element;
        int resistanceKind = ShotLaserData.DamageResistanceKind;
        bool isDefenseIgnoring = ShotLaserData.IsDefenseIgnoring;
        float leaderSkillEffect = !IsNormalShot ? Ctrl.ReceivedLeaderSkillEffect.SkillDamageIncrease : 1;
        bool isDamageAmplifyEnable = DRBattleUtility.Inst.IsDamageAmplifyEnable(Ctrl, specialShot);

        int outputDamage = 0;
        bool isMinimumDamage = false;
        DRDamageUtility.PlayerShotDamageEnemySpecialShot(
            ref outputDamage, ref isMinimumDamage,
            damage, element, resistanceKind, isDefenseIgnoring, Ctrl, specialShot,
            minDamage, leaderSkillEffect, isCleanHit, isDamageAmplifyEnable);

        DRConstant.AttributeRelativeMeritsType meritsType = DRUtility.AttributeCheck(ShotLaserData.Element, specialShot.Element);

        specialShot.TakeDamage(this, outputDamage, isMinimumDamage, meritsType, isCleanHit,
            isDamageAmplifyEnable);

        CreateDamageElementHitBlastEffectOnHitPosition( ShotLaserData.DamageResistanceKind,
                                                       ShotLaserData.Element,
                                                       ShotLaserData.HitDamageEffectType,
                                                       specialShot.UseGunData.Shot.ResistanceValues,
                                                       specialShot.MyTransform.position + specialShot.CollisionOffset,
                                                       specialShot.MyTransform.localPosition + specialShot.CollisionOffset,
                                                       specialShot.ShotRadius);
    }

    /// <summary>
    /// 弾のコリジョンとバリアのコリジョンに接触した際に呼ばれる
    /// </summary>
    /// <param name='barrier'>
    /// Barrier.
    /// </param>
    public override void TriggerEnter( DREnemyBarrierManager.BarrierObject barrier, bool isCleanHit )
    {
        base.TriggerEnter( barrier, isCleanHit );

        if( this.IsNowFrameHitTarget( barrier.MyInstanceID ) )
        {
            return;
        }

        if( IsOnlyOneFrameForHitCheck )
        {
            //IssOnllyOneFrameがtrueなのにすでにあたり判定を受けていたらreturnする
            if (IsInHitList(barrier.MyInstanceID))
            {
                return;
            }
        }

        // ヒットインターパルチェック
        if( !IsHitTiming( barrier.MyInstanceID, ShotLaserData.HitListResetInterval ) )
        {
            return;
        }

        // Barriers are damaged immediately and then show their hit effect through Hit(barrier).
        DamageEnemyBarrier( barrier, isCleanHit );
    }

    /// <summary>
    /// 弾のコリジョンとバリアのコリジョンが接触し続けた際に呼ばれる
    /// </summary>
    /// <param name='barrier'>
    /// Barrier.
    /// </param>
    public override void TriggerStay( DREnemyBarrierManager.BarrierObject barrier, bool isCleanHit )
    {
        // 自分を呼び出すのではなく、親クラスを呼び出す
        base.TriggerEnter( barrier, isCleanHit );

        if( this.IsNowFrameHitTarget( barrier.MyInstanceID ) )
        {
            return;
        }

        if (!IsCollision)
        {
            return;
        }

        if( IsOnlyOneFrameForHitCheck )
        {
            return;
        }

        if ( _playerManager.PauseActiveTime )
        {
            return;
        }

        // ヒットインターパルチェック
        if (!IsHitTiming(barrier.MyInstanceID, ShotLaserData.HitListResetInterval) )
        {
            return;
        }

        DamageEnemyBarrier( barrier, isCleanHit );
    }

    /// <summary>
    /// レーザー警告エフェクトに対するレーザーのアウトラインエフェクトの発生差設定
    /// </summary>
    public void SettingLaserForetasteEffect( DRRecycleEffect foretasteEffect )
    {
        // This laser despawns the given warning effect and drops the reference whenever it stops
        // or ends.
        LaserForetasteEffectObj = foretasteEffect;
    }

    /// <summary>
    /// 敵が当たり判定を受けた際に遅延ヒット情報として格納する
    /// </summary>
    /// <param name="enemy"></param>
    /// <param name="isCleanHit"></param>
    private void DamageEnemy( DREnemyCtrlBase enemy, bool isCleanHit )
    {
        // The amplify flag is captured at contact time, so the delayed damage uses the state from
        // when the hit happened.
        var damageAmplifyEnable = DRBattleUtility.Inst.IsDamageAmplifyEnable(Ctrl, enemy);
        DelayHitInfoList.Add(new DRDelayHitInfo(enemy, isCleanHit, damageAmplifyEnable) );
    }

    /// <summary>
    /// 弾が敵に接触した際に、弾の当たり判定コリジョンから呼び出される
    /// </summary>
    /// <param name='enemyCtrl'>
    /// Enemy ctrl.
    /// </param>
    /// <param name='hitTargetObject'>
    /// Hit target object.
    /// </param>
    private void Hit( DREnemyCtrlBase enemyCtrl, GameObject hitTargetObject )
    {
        // 死亡中の場合、死亡中エフェクトを表示しておく
        if( enemyCtrl.IsDying )
        {
            CreateDefaultHitTextEffect( enemyCtrl, hitTargetObject.transform.position );
        }

        // レーザー専用SE
        SysGame.Sound.PlaySE( "SE_Btl_Skill_Atk_Hit_Laser" , hitTargetObject);

        // Hit処理で同一敵のヒットが呼ばれた場合はシールドエフェクトと各ヒットエフェクトの表示を行わない
        for( int i = 0 ; i < EffectCreatedEnemyList.Count ; i ++ )
        {
            // Example for an enemy numbered 5 hit three times: the first hit shows the effects and
            // adds 5, the second finds 5, removes it and returns, and the third shows the effects
            // again. The hit sound above still plays on every hit.
            if( EffectCreatedEnemyList[ i ] == enemyCtrl.MyNumber )
            {
                EffectCreatedEnemyList.Remove( enemyCtrl.MyNumber );
                return;
            }
        }

        // ブロックエフェクト作成
        CreateShieldResistEffect( ShotLaserData.Element, enemyCtrl );

        //レジストエフェクト作成（対属性ヒットエフェクト）
        CreateDamageElementHitBlastEffectOnHitPosition(ShotLaserData.DamageResistanceKind,
                                                       ShotLaserData.Element,
                                                       ShotLaserData.HitDamageEffectType,
                                                       enemyCtrl.EnemyUnitData.ResistanceValues,
                                                       enemyCtrl.MyTransform.position,
                                                       enemyCtrl.CollisionPosition,
                                                       enemyCtrl.SphereRadius);

        EffectCreatedEnemyList.Add( enemyCtrl.MyNumber );
    }

    /// <summary>
    /// 弾がバリアに接触した際に、弾の当たり判定コリジョンから呼び出される
    /// </summary>
    /// <param name='barrier'>
    /// Barrier.
    /// </param>
    private void DamageEnemyBarrier( DREnemyBarrierManager.BarrierObject barrier, bool isCleanHit )
    {
        // Barrier damage takes no element or resistance, only base damage, defense-ignoring,
        // minimum damage, leader-skill scale and clean-hit flag.
        float leaderSkillEffect = !IsNormalShot ? Ctrl.ReceivedLeaderSkillEffect.SkillDamageIncrease : 1;
        int outputDamage = DRDamageUtility.PlayerShotDamageEnemyBarrier
            (ShotLaserData.Damage, ShotLaserData.IsDefenseIgnoring, Ctrl,
             ShotLaserData.MinimumDamage, barrier, leaderSkillEffect, isCleanHit );

        barrier.TakeDamage(this, outputDamage);

        Hit( barrier );
    }

    /// <summary>
    /// バリアに弾が接触した際に弾のコリジョンから呼ばれる
    /// </summary>
    private void Hit( DREnemyBarrierManager.BarrierObject barrier )
    {
        // Hit処理で同一敵のヒットが同時に呼ばれた場合はエフェクトの表示を行わない
        for( int i = 0 ; i < EffectCreatedEnemyList.Count ; i ++ )
        {
            // Same alternating rule as the enemy overload; barriers get no shield effect and no
            // hit sound here.
            if( EffectCreatedEnemyList[ i ] == barrier.MyNumber )
            {
                EffectCreatedEnemyList.Remove( barrier.MyNumber );
                return;
            }
        }

        //レジストエフェクト作成（対属性ヒットエフェクト）
        CreateDamageElementHitBlastEffectOnHitPosition(ShotLaserData.DamageResistanceKind,
                                                       ShotLaserData.Element,
                                                       ShotLaserData.HitDamageEffectType,
                                                       null,
                                                       barrier.LastPosition,
                                                       barrier.CollisionPosition,
                                                       barrier.Radius,
                                                       barrier.IsInvincible);

        EffectCreatedEnemyList.Add( barrier.MyNumber );
    }

    /// <summary>
    /// 指定された数の前フレームにあたり判定処理を受けた敵に対するダメージ処理を行う。isAllがtrueの場合は全て処理する
    /// </summary>
    /// <param name="isAll"></param>
    private void DelayHit( bool isAll )
    {
        // An empty queue returns at once without reading battle parameters.
        if( DelayHitInfoList.Count == 0 )
        {
            return;
        }

        // Example: five queued hits with PlayerShotHitActionPerFrame 2 take three Updates (2, 2,
        // 1), while isAll applies all five at once. A value of zero or less processes nothing
        // unless isAll is true.
        int actionPerFrame = DRData.DRDataManager.Instance.ParameterManager.BattleParameters.PlayerShotHitActionPerFrame;
        int loopCnt = isAll ? DelayHitInfoList.Count :
                              DelayHitInfoList.Count >= actionPerFrame ?
                              actionPerFrame : DelayHitInfoList.Count;

        while( loopCnt > 0 )
        {
            // Always takes the oldest entry, so hits are applied in the order the contacts
            // arrived.
            var info = DelayHitInfoList[ 0 ];
            DRConstant.AttributeRelativeMeritsType meritsType = DRUtility.AttributeCheck( ShotLaserData.Element, info.Enemy.Element );

            float leaderSkillEffect = !IsNormalShot ? Ctrl.ReceivedLeaderSkillEffect.SkillDamageIncrease : 1;

            int outputDamage = 0;
            bool isMinimumDamage = false;
            DRDamageUtility.PlayerShotDamage(
                ref outputDamage, ref isMinimumDamage,
                ShotLaserData.Damage, ShotLaserData.Element, ShotLaserData.DamageResistanceKind,
                ShotLaserData.IsDefenseIgnoring, Ctrl, info.Enemy, ShotLaserData.MinimumDamage, leaderSkillEffect, info.IsCleanHit,
                info.IsDamageAmplifyEnable);

            // Every laser hit passes the same combo gauge of 0.1f and the same trailing
            // isSpecialAction of true.
            info.Enemy.TakeDamage( this, outputDamage, isMinimumDamage, 0.1f, meritsType,
                info.IsCleanHit, info.IsDamageAmplifyEnable, GetDeathAnimation( info.Enemy.EnemyUnitData.Size ), true );

            // ノーマル攻撃は敵1体につき1回までしか効果がないので、ここでセットする
            if( IsNormalShot )
            {
                info.Enemy.DecelerationSkillTimer( Ctrl );
            }

            // Effects and sound are shown only after the damage has been applied.
            Hit( info.Enemy, info.Enemy.gameObject );

            info = null;

            DelayHitInfoList.RemoveAt( 0 );
            loopCnt --;

            if( DelayHitInfoList.Count <= 0 )
            {
                break;
            }
        }
    }

    protected DRRecycleEffect CreateLaserEffect( EClass unitClass )
    {
        DRRecycleEffect effect = null;

        //ビーム型の場合はプールから、そうでない場合は別のエフェクトを使う
        if (IsOnlyOneFrameForHitCheck)
        {
            //ビーム
            effect = DRObjectRecycleManager.Inst.GetDemonLaserShotEffect(EDeamonShotLaserEffect.Common);
        }
        else
        {
            //レーザー
            effect = DRObjectRecycleManager.Inst.GetELaserShotEffect(DRObjectRecycleManager.LaserEffectIndex.Loop);
        }
        return effect;
    }

    protected DRRecycleEffect CreateLaserEndEffect( EClass unitClass )
    {
        // Takes the End entry of the same laser effect pool that supplies the looping laser
        // effect.
        return DRObjectRecycleManager.Inst.GetELaserShotEffect(DRObjectRecycleManager.LaserEffectIndex.End);
    }

    /// <summary>
    /// このクラス内だけで使用する遅延ヒット全格納用クラス
    /// </summary>
    private class DRDelayHitInfo
    {
        /// <summary>
        /// One queued contact: the enemy plus the clean-hit and amplify flags as they were when the
        /// trigger fired.
        /// </summary>
        public DREnemyCtrlBase Enemy;
        public bool IsCleanHit;
        public bool IsDamageAmplifyEnable;

        public DRDelayHitInfo( DREnemyCtrlBase enemy, bool isCleanHit, bool isDamageAmplifyEnable )
        {
            Enemy = enemy;
            IsCleanHit = isCleanHit;
            IsDamageAmplifyEnable = isDamageAmplifyEnable;
        }
    }
}
