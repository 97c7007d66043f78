/*
 * Moves a normal player shot forward each frame and resolves its hits on enemies, enemy special
 * shots and barriers, either destroying itself on the first hit or passing through targets when
 * penetrating. Start reads DRDataShotNormal and derives the modes: penetrating, a capped
 * penetration count whose damage shrinks by PenetratingSubRate for each hit frame, and delayed
 * hits. With delayed hits, enemy damage is queued in DelayHitInfoList and paid out over later
 * Updates under a per-frame budget shared through a static counter that LateUpdate resets. Each
 * trigger handler filters by same-frame hits, once-per-target lists or multi-hit intervals before
 * dealing damage. When the shot passes its range, it flushes queued hits, stops its particles and
 * destroys itself.
 */
using System.Collections.Generic;
using UnityEngine;

public class DRPlayerNormalShot : DRPlayerShotBase
{
    protected DRData.DRDataShotNormal ShotNormalData;

    /// <summary>
    /// Local-space point at distance Range along the forward axis; the shot is snapped here when it
    /// overshoots.
    /// </summary>
    Vector3 EndShotPos;
    DRRecycleEffect _shotEffect;
    /// <summary>
    /// True when enemy hits are queued for later frames instead of dealt at once. Start sets it
    /// only for multi-hit or penetrating shots with no positive penetration cap.
    /// </summary>
    bool IsDelayCreate;
    bool IsRangeDestroy;
    /// <summary>
    /// Squared range, compared with the squared horizontal travel.
    /// </summary>
    float ShotRangeMax;
    /// <summary>
    /// Number of frames in which this shot hit something. Update raises it at most once per frame
    /// through IsInterFrameHit, and it drives both the damage falloff and the cap check.
    /// </summary>
    int PenetratingCount;
    /// <summary>
    /// Set by AddHitCount on a capped shot's hit; Update turns it into one PenetratingCount step,
    /// so several hits in one frame count once.
    /// </summary>
    bool IsInterFrameHit;
    bool IsPenetrating;
    Vector3 StartShotPos = Vector3.zero;
    /// <summary>
    /// Targets already hit through TriggerEnter. The CheckHit methods add each target on its first
    /// hit so later Enter events on the same target are ignored.
    /// </summary>
    List<DREnemyCtrlBase> HitEnemiesList = new List<DREnemyCtrlBase>();
    List<DREnemyShotBase> HitEnemyShotsList = new List<DREnemyShotBase>();
    List<DREnemyBarrierManager.BarrierObject> HitEnemyBarrierList = new List<DREnemyBarrierManager.BarrierObject>();
    /// <summary>
    /// Pending enemy hits, resolved oldest first by DelayHit.
    /// </summary>
    List<DRDelayHitInfo> DelayHitInfoList = new List<DRDelayHitInfo>();
    /// <summary>
    /// Zero or less means no cap. A positive value both turns on penetration and turns off delayed
    /// hits.
    /// </summary>
    int MaxPenetratingCount = -1;
    /// <summary>
    /// Damage factor applied once per counted hit frame in CalcDamageReduce.
    /// </summary>
    float PenetratingSubRate = 1.0f;
    /// <summary>
    /// Shared by all instances: counts delayed hits resolved this frame and is reset in LateUpdate,
    /// so at most one shot starts resolving its queue per frame, apart from full flushes.
    /// </summary>
    static int DelayCreateEffectNum = 0;
    public static int InstantKillDamage
    {
        get;
        set;
    }

    #region MonoBehaviour functions
    protected override void Start()
    {
        base.Start();

        // Precondition: the gun's shot data must be a DRDataShotNormal, since the as-cast gives
        // null otherwise.
        this.ShotNormalData     = (this.GunData.Shot as DRData.DRDataShotNormal);

        this._shotEffect = DRObjectRecycleManager.Inst.GetNormalShotEffect(this.ShotNormalData.Effect);
        this._shotEffect.EffectColor = DRUtility.AttributeToColor(this.ShotNormalData.Element);
        this._shotEffect.Setup(DRTime.Group.PlayerShot, this._myTransform, this._myTransform.position, this._myTransform.rotation);
        this._shotEffect.SetParticleStartSize(this.ShotNormalData.EffectScale);
        this._shotEffect.Play(false);

        this._myTransform.Rotate(new Vector3(this._myTransform.localRotation.x, this.GunData.Angle, this._myTransform.localRotation.z));

        this.StartShotPos       = this._myTransform.localPosition;
        // With Range zero or less the shot has no distance limit, and EndShotPos and ShotRangeMax
        // stay unset.
        if (this.ShotNormalData.Range > 0.0f)
        {
            this.EndShotPos     = this._myTransform.forward * this.ShotNormalData.Range + this.StartShotPos;
            this.ShotRangeMax   = this.ShotNormalData.Range * this.ShotNormalData.Range;
        }

        this.IsCollision        = true;
        this.ShotRadius         = this.ShotNormalData.CollisionRadius;
        this.CollisionOffset    = new Vector3(0f, 0f, this.ShotNormalData.CollisionOffset);
        MaxPenetratingCount     = this.ShotNormalData.MaxPenetratingCount;
        PenetratingSubRate      = this.ShotNormalData.PenetratingSubRate;
        // A positive cap makes the shot penetrating even when the data's IsPenetrating flag is
        // false.
        IsPenetrating           = this.ShotNormalData.IsPenetrating || MaxPenetratingCount > 0;
        // Example: IsPenetrating true and MaxPenetratingCount 0 give delayed hits. The same shot
        // with MaxPenetratingCount 3 deals hits at once, so each hit frame can be counted against
        // the cap.
        this.IsDelayCreate      = (this.ShotNormalData.IsMultihit || IsPenetrating) && MaxPenetratingCount <= 0;
        if (this.IsDelayCreate)
        {
            // Replaces the field's initial list with one of capacity 8.
            DelayHitInfoList = new List<DRDelayHitInfo>(8);
        }

        if (this.ShotNormalData.IsMultihit)
        {
            SetupMultiHit();
        }
    }

    protected override void Update()
    {
        base.Update();

        // Runs on every frame after the overshoot until DestroyShotRangeOver finds the particles
        // stopped; movement and hit counting no longer happen.
        if (IsRangeDestroy)
        {
            DestroyShotRangeOver();
            return;
        }

        if (this.IsDelayCreate)
        {
            // Resolves part of the queue before moving, subject to the shared per-frame budget.
            DelayHit(false);
        }

        float updateSeconds         = DRTime.deltaTime[(int)DRTime.Group.PlayerShot];

        //移動量計算
        //移動量計算後、まとめて弾を移動させる。
        Vector3 velo                = _myTransform.forward * this.ShotNormalData.Speed * updateSeconds;
        _myTransform.localPosition  += velo;

        if (this.ShotNormalData.Range > 0.0f)
        {
            // Only x and z count. Example: Range 5 gives 25; travel of (3, 0, 4.5) gives 9 + 20.25
            // = 29.25, so the shot is clamped.
            float range = (_myTransform.localPosition.x - this.StartShotPos.x) * (_myTransform.localPosition.x - this.StartShotPos.x)
                        + (_myTransform.localPosition.z - this.StartShotPos.z) * (_myTransform.localPosition.z - this.StartShotPos.z);

            if (range > this.ShotRangeMax)
            {
                _myTransform.localPosition  = this.EndShotPos;
                this.IsRangeDestroy         = true;
            }
        }

        // A hit this frame counts as one penetration, whatever the number of targets touched.
        if (IsInterFrameHit)
        {
            PenetratingCount++;
            IsInterFrameHit = false;
        }

        // Example: a cap of 2 survives its first two hit frames; the third makes the count 3 and
        // destroys the shot.
        if (MaxPenetratingCount > 0 && PenetratingCount > MaxPenetratingCount)
        {
            IsCollision = false;
            UnityEngine.Object.Destroy(this.gameObject);
        }
    }

    void LateUpdate()
    {
        // Any instance's LateUpdate restarts the shared delayed-hit budget for the next frame.
        DelayCreateEffectNum = 0;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        if (this._shotEffect != null)
        {
            this._shotEffect.EffectColor = DRConstant.NothingColor;
            this._shotEffect.Despawn();
            this._shotEffect = null;
        }
    }
    #endregion MonoBehaviour functions

    #region Collider
    public override void TriggerEnter(DREnemyCtrlBase enemy, bool isCleanHit)
    {
        base.TriggerEnter(enemy, isCleanHit);
        if (this.IsNowFrameHitTarget(enemy.MyInstanceID) == true)
        {
            return;
        }

        // Penetration is refused by a special-action enemy whose unit data marks it invalid. The
        // WizardDeathBall effect and elements with the advantage over the enemy still pass
        // through.
        if (this.IsPenetrating
            && this.ShotNormalData.Effect != DRData.EShotNormalEffect.WizardDeathBall
            && enemy.IsSpecialActionEnemy
            && enemy.EnemyUnitData.IsInvalidPenetrating
            && DRUtility.AttributeCheck(this.ShotNormalData.Element, enemy.Element) != DRConstant.AttributeRelativeMeritsType.Advantage)
        {
            enemy.InvalidPenetratingShotIcon();

            // DamageEnemy either deals this hit or queues it, and DelayHit(true) then pays out the
            // whole queue, this hit included, before the shot is destroyed.
            DamageEnemy(enemy, isCleanHit);

            DelayHit(true);

            IsCollision = false;
            UnityEngine.Object.Destroy(this.gameObject);
            return;
        }

        //判定情報に他の敵が存在していなければ判定
        if (this.CheckHitEnemy(enemy))
        {
            return;
        }

        //多段ヒットだったら、ダメージ間隔用のTimerであたり判定チェック
        if (this.ShotNormalData.IsMultihit && !this.IsHitTiming(enemy.MyInstanceID, this.ShotNormalData.MultihitInterval))
        {
            return;
        }

        //ダメージ
        DamageEnemy(enemy, isCleanHit);
        // A second AddHitCount after Hit is harmless, since it only raises a flag once per frame.
        AddHitCount();
    }

    public override void TriggerStay(DREnemyCtrlBase enemy, bool isCleanHit)
    {
        base.TriggerStay(enemy, isCleanHit);
        if (this.IsNowFrameHitTarget(enemy.MyInstanceID) == true)
        {
            return;
        }

        // Stay damage does not consult HitEnemiesList, so a multi-hit shot can damage one enemy
        // repeatedly at MultihitInterval.
        if (!this.ShotNormalData.IsMultihit)
        {
            return;
        }

        //ダメージ間隔用のTimerであたり判定チェック
        if (!this.IsHitTiming(enemy.MyInstanceID, this.ShotNormalData.MultihitInterval))
        {
            return;
        }

        //ダメージ
        DamageEnemy(enemy, isCleanHit);
        AddHitCount();
    }
    #endregion Collider

    #region EnemyShot
    public override void TriggerEnter(DREnemyShotBase enemyShot, bool isCleanHit)
    {
        base.TriggerEnter(enemyShot, isCleanHit);
        if (this.IsNowFrameHitTarget(enemyShot.MyInstanceID) == true)
        {
            return;
        }

        // Only special shots take damage; other enemy shots are passed through.
        DREnemySpecialShot specialShot = enemyShot as DREnemySpecialShot;
        if (specialShot == null)
        {
            return;
        }

        //判定情報に他の敵が存在していなければ判定
        if (this.CheckHitEnemyShot(enemyShot))
        {
            return;
        }

        //多段ヒットだったら、ダメージ間隔用のTimerであたり判定チェック
        if (this.ShotNormalData.IsMultihit && !this.IsHitTiming(enemyShot.MyInstanceID, this.ShotNormalData.MultihitInterval))
        {
            return;
        }

        // ダメージ計算
        float orgBaseDamage             = this.ShotNormalData.Damage;                   // ダメージ元
        int orgMinimumDamage            = this.ShotNormalData.MinimumDamage;            // ダメージ元（最低ダメージ）
        DRData.EElement orgElement      = this.ShotNormalData.Element;                  // ダメージ元属性
        int damageResistanceKind        = this.ShotNormalData.DamageResistanceKind;     // ダメージ元耐性種類
        bool isDefenseIgnoring          = this.ShotNormalData.IsDefenseIgnoring;        // ダメージ（無視）
        float reduceDamageRate          = this.CalcDamageReduce();    //ダメージ減衰率（ショット貫通の威力減衰）
        float skillDamageIncrease       = (!this.IsNormalShot) ? this.Ctrl.ReceivedLeaderSkillEffect.SkillDamageIncrease : 1.0f;

        bool isDamageAmplifyEnable      = DRBattleUtility.Inst.IsDamageAmplifyEnable(this.Ctrl, specialShot);

        int  takeDamage                 = 0;            // 最後のダメージ値と
        bool isInstantKill              = false;        // 即死フラグ
        // Special-shot damage is always dealt at once, never queued, whatever IsDelayCreate is.
        DRDamageUtility.PlayerShotDamageEnemySpecialShot(
            ref takeDamage,
            ref isInstantKill,
            orgBaseDamage,
            orgElement,
            damageResistanceKind,
            isDefenseIgnoring,
            this.Ctrl,
            specialShot,
            orgMinimumDamage,
            reduceDamageRate * skillDamageIncrease,
            isCleanHit,
            isDamageAmplifyEnable,
            0.0f);

        DRConstant.AttributeRelativeMeritsType type = DRUtility.AttributeCheck(this.ShotNormalData.Element, specialShot.Element);
        // This shot is not destroyed on a special-shot hit even when not penetrating;
        // !IsPenetrating is handed to TakeDamage instead.
        specialShot.TakeDamage(this, takeDamage, isInstantKill, type, isCleanHit, isDamageAmplifyEnable, !this.IsPenetrating);

        this.CreateDamageElementHitBlastEffectOnHitPosition(
            damageResistanceKind,
            orgElement,
            this.ShotNormalData.HitDamageEffectType,
            specialShot.UseGunData.Shot.ResistanceValues,
            specialShot.MyTransform.position + specialShot.CollisionOffset,
            specialShot.MyTransform.localPosition + specialShot.CollisionOffset,
            specialShot.ShotRadius,
            false);

        // AddHitCount and the Golem shake run only when the special shot's IsDefaultCollision is
        // false.
        if (!specialShot.IsDefaultCollision)
        {
            this.AddHitCount();
            //hitのシェイク演出
            if (this.ShotNormalData.Effect == DRData.EShotNormalEffect.Golem)
            {
                this.ShakeCamera();
            }
        }
    }

    public override void TriggerStay(DREnemyShotBase enemyShot, bool isCleanHit)
    {
        base.TriggerStay(enemyShot, isCleanHit);
        if (this.IsNowFrameHitTarget(enemyShot.MyInstanceID) == true)
        {
            return;
        }

        if (!this.ShotNormalData.IsMultihit)
        {
            return;
        }

        DREnemySpecialShot specialShot = enemyShot as DREnemySpecialShot;
        if (specialShot == null)
        {
            return;
        }

        //ダメージ間隔用のTimerであたり判定チェック
        if (!this.IsHitTiming(enemyShot.MyInstanceID, this.ShotNormalData.MultihitInterval))
        {
            return;
        }

        // ダメージ計算
        float orgBaseDamage             = this.ShotNormalData.Damage;               // ダメージ元
        int orgMinimumDamage            = this.ShotNormalData.MinimumDamage;        // ダメージ元（最低ダメージ）
        DRData.EElement orgElement      = this.ShotNormalData.Element;              // ダメージ元属性
        int damageResistanceKind        = this.ShotNormalData.DamageResistanceKind; // ダメージ元耐性種類
        bool isDefenseIgnoring          = this.ShotNormalData.IsDefenseIgnoring;    // ダメージ（無視）
        float skillDamageIncrease       = (!this.IsNormalShot) ? this.Ctrl.ReceivedLeaderSkillEffect.SkillDamageIncrease : 1.0f;

        bool isDamageAmplifyEnable      = DRBattleUtility.Inst.IsDamageAmplifyEnable(this.Ctrl, specialShot);

        int  takeDamage                 = 0;            // 最後のダメージ値と
        bool isInstantKill              = false;        // 即死フラグ
        // Unlike Enter, the multiplier here is the skill factor alone, without the penetration
        // falloff, and TakeDamage always gets false as its last argument.
        DRDamageUtility.PlayerShotDamageEnemySpecialShot(
            ref takeDamage,
            ref isInstantKill,
            orgBaseDamage,
            orgElement,
            damageResistanceKind,
            isDefenseIgnoring,
            this.Ctrl,
            specialShot,
            orgMinimumDamage,
            skillDamageIncrease,
            isCleanHit,
            isDamageAmplifyEnable,
            0.0f);

        DRConstant.AttributeRelativeMeritsType type = DRUtility.AttributeCheck(this.ShotNormalData.Element, specialShot.Element);
        specialShot.TakeDamage(this, takeDamage, isInstantKill, type, isCleanHit, isDamageAmplifyEnable, false);

        this.CreateDamageElementHitBlastEffectOnHitPosition(
            damageResistanceKind,
            orgElement,
            this.ShotNormalData.HitDamageEffectType,
            specialShot.UseGunData.Shot.ResistanceValues,
            specialShot.MyTransform.position + specialShot.CollisionOffset,
            specialShot.MyTransform.localPosition + specialShot.CollisionOffset,
            specialShot.ShotRadius,
            false);

        if (!specialShot.IsDefaultCollision)
        {
            this.AddHitCount();
            //hitのシェイク演出
            if (this.ShotNormalData.Effect == DRData.EShotNormalEffect.Golem)
            {
                this.ShakeCamera();
            }
        }
    }
    #endregion EnemyShot

    #region Barrier
    public override void TriggerEnter(DREnemyBarrierManager.BarrierObject barrier, bool isCleanHit)
    {
        base.TriggerEnter(barrier, isCleanHit);
        if (this.IsNowFrameHitTarget(barrier.MyInstanceID) == true)
        {
            return;
        }

        //判定情報に他の敵が存在していなければ判定
        if (this.CheckHitEnemyBarrier(barrier))
        {
            return;
        }

        //多段ヒットだったら、ダメージ間隔用のTimerであたり判定チェック
        if (this.ShotNormalData.IsMultihit && !this.IsHitTiming(barrier.MyInstanceID, this.ShotNormalData.MultihitInterval))
        {
            return;
        }

        //ダメージ
        this.DamageEnemyBarrier(barrier, isCleanHit);
    }

    public override void TriggerStay(DREnemyBarrierManager.BarrierObject barrier, bool isCleanHit)
    {
        base.TriggerStay(barrier, isCleanHit);
        if (this.IsNowFrameHitTarget(barrier.MyInstanceID) == true)
        {
            return;
        }

        // Only multi-hit shots keep damaging a barrier while in contact.
        if (!this.ShotNormalData.IsMultihit)
        {
            return;
        }

        //ダメージ間隔用のTimerであたり判定チェック
        if (!this.IsHitTiming(barrier.MyInstanceID, this.ShotNormalData.MultihitInterval))
        {
            return;
        }

        //ダメージ
        this.DamageEnemyBarrier(barrier, isCleanHit);
    }
    #endregion Barrier

    #region CheckCollider
    /// <summary>
    /// Linear search by reference. The first call for an enemy records it and returns false; every
    /// later call with the same enemy returns true.
    /// </summary>
    bool CheckHitEnemy(DREnemyCtrlBase enemy)
    {
        bool hit = false;

        for (int i = 0; i < HitEnemiesList.Count; ++i)
        {
            if (HitEnemiesList[i] == enemy)
            {
                hit = true;
                break;
            }
        }

        if (!hit)
        {
            HitEnemiesList.Add(enemy);
            return false;
        }

        return true;
    }

    /// <summary>
    /// Same once-per-shot rule as CheckHitEnemy, for enemy shots.
    /// </summary>
    bool CheckHitEnemyShot(DREnemyShotBase enemyShot)
    {
        bool hit = false;

        for (int i = 0; i < HitEnemyShotsList.Count; ++i)
        {
            if (HitEnemyShotsList[i] == enemyShot)
            {
                hit = true;
                break;
            }
        }

        if (!hit)
        {
            HitEnemyShotsList.Add(enemyShot);
            return false;
        }

        return true;
    }

    /// <summary>
    /// Queued hits keep the clean-hit flag and amplify check from contact time. They get their
    /// element check and skill factor when DelayHit runs, and no penetration falloff.
    /// </summary>
    void DamageEnemy(DREnemyCtrlBase enemy, bool isCleanHit)
    {
        if (this.IsDelayCreate)
        {
            bool isDamageAmplifyEnable = DRBattleUtility.Inst.IsDamageAmplifyEnable(this.Ctrl, enemy);
            DelayHitInfoList.Add(new DRDelayHitInfo(enemy, isCleanHit, isDamageAmplifyEnable));
        }
        else
        {
            //弱点相性判定
            DRConstant.AttributeRelativeMeritsType type = DRUtility.AttributeCheck(this.ShotNormalData.Element, enemy.Element);
            // Falloff uses the number of earlier hit frames. Example: with PenetratingSubRate 0.5,
            // a hit in the third hit frame gets 0.25.
            float reduceDamageRate      = this.CalcDamageReduce();
            float skillDamageIncrease   = (!this.IsNormalShot) ? this.Ctrl.ReceivedLeaderSkillEffect.SkillDamageIncrease : 1.0f;

            bool isDamageAmplifyEnable  = DRBattleUtility.Inst.IsDamageAmplifyEnable(this.Ctrl, enemy);

            int damage                  = 0;
            bool isInstantKill          = false;
            DRDamageUtility.PlayerShotDamage(
                ref damage,
                ref isInstantKill,
                this.ShotNormalData.Damage,
                this.ShotNormalData.Element,
                this.ShotNormalData.DamageResistanceKind,
                this.ShotNormalData.IsDefenseIgnoring,
                this.Ctrl,
                enemy,
                this.ShotNormalData.MinimumDamage,
                reduceDamageRate * skillDamageIncrease,
                isCleanHit,
                isDamageAmplifyEnable,
                0.0f);

            enemy.TakeDamage(
                this, 
                damage, 
                isInstantKill, 
                0.1f, 
                type, 
                isCleanHit, 
                isDamageAmplifyEnable, 
                DRPlayerShotBase.GetDeathAnimation(enemy.EnemyUnitData.Size),
                true);

            // Only normal shots call DecelerationSkillTimer on the enemy.
            if (this.IsNormalShot)
            {
                enemy.DecelerationSkillTimer(Ctrl);
            }

            // Hit may schedule this shot's destruction, so this must stay the last step.
            this.Hit(enemy);
        }
    }

    bool CheckHitEnemyBarrier(DREnemyBarrierManager.BarrierObject barrier)
    {
        bool hit = false;

        for (int i = 0; i < this.HitEnemyBarrierList.Count; ++i)
        {
            if (this.HitEnemyBarrierList[i] == barrier)
            {
                hit = true;
                break;
            }
        }

        if (!hit)
        {
            this.HitEnemyBarrierList.Add(barrier);
            return false;
        }

        return true;
    }

    /// <summary>
    /// Barrier damage uses the falloff and skill factor but no element check, and always passes
    /// false to TakeDamage.
    /// </summary>
    void DamageEnemyBarrier(DREnemyBarrierManager.BarrierObject barrier, bool isCleanHit)
    {
        float reduceDamageRate      = CalcDamageReduce();
        float skillDamageIncrease   = (!this.IsNormalShot) ? this.Ctrl.ReceivedLeaderSkillEffect.SkillDamageIncrease : 1.0f;

        int takeDamage = DRDamageUtility.PlayerShotDamageEnemyBarrier(
                    this.ShotNormalData.Damage,
                    this.ShotNormalData.IsDefenseIgnoring,
                    this.Ctrl,
                    this.ShotNormalData.MinimumDamage,
                    barrier,
                    reduceDamageRate * skillDamageIncrease,
                    isCleanHit,
                    0.0f);

        barrier.TakeDamage(
                this,
                takeDamage,
                false);

        this.Hit(barrier);
    }
    #endregion CheckCollider

    #region Hit

    /// <summary>
    /// Pays out queued hits oldest first. With isAll false, it handles at most
    /// PlayerShotHitActionPerFrame entries per call; with isAll true, it empties the queue.
    /// </summary>
    void DelayHit(bool isAll)
    {
        if (this.DelayHitInfoList.Count == 0)
        {
            return;
        }

        // Once any shot has resolved a delayed hit this frame, every other shot waits for the next
        // frame, unless isAll is set.
        if (!isAll && DelayCreateEffectNum >= 1)
        {
            return;
        }

        int hitActionPerFrame = DRData.DRDataManager.Instance.ParameterManager.BattleParameters.PlayerShotHitActionPerFrame;
        // Example: a budget of 3 with 5 queued resolves 3 now and 2 on a later frame. With 2
        // queued it resolves both.
        int loopEnd = isAll ? this.DelayHitInfoList.Count : (this.DelayHitInfoList.Count >= hitActionPerFrame) ? hitActionPerFrame : this.DelayHitInfoList.Count;

        while (loopEnd > 0)
        {
            // Always takes index 0, so hits are applied in the order contacts arrived.
            DRDelayHitInfo data = this.DelayHitInfoList[0];

            DRConstant.AttributeRelativeMeritsType type = DRUtility.AttributeCheck(this.ShotNormalData.Element, data.Enemy.Element);

            float skillDamageIncrease = (!this.IsNormalShot) ? this.Ctrl.ReceivedLeaderSkillEffect.SkillDamageIncrease : 1.0f;

            int damage = 0;
            bool isInstantKill = false;
            DRDamageUtility.PlayerShotDamage(
                ref damage,
                ref isInstantKill,
                this.ShotNormalData.Damage,                 // ダメージ元
                this.ShotNormalData.Element,                // ダメージ元属性
                this.ShotNormalData.DamageResistanceKind,   // ダメージ元耐性種類
                this.ShotNormalData.IsDefenseIgnoring,      // ダメージ（無視）
                this.Ctrl,
                data.Enemy,                                 // ダメージ相手
                this.ShotNormalData.MinimumDamage,          // ダメージ元（最低ダメージ）
                skillDamageIncrease,
                data.IsCleanHit,
                data.IsDamageAmplifyEnable,
                0.0f);

            data.Enemy.TakeDamage(
                this,
                damage, 
                isInstantKill, 
                0.1f, 
                type, 
                data.IsCleanHit,
                data.IsDamageAmplifyEnable,
                DRPlayerShotBase.GetDeathAnimation(data.Enemy.EnemyUnitData.Size),
                true);
            this.Hit(data.Enemy);
            data = null;

            this.DelayHitInfoList.RemoveAt(0);
            loopEnd--;

            // Counts per resolved hit; any value from 1 up closes the gate for other shots until
            // LateUpdate.
            DelayCreateEffectNum++;

            if (this.DelayHitInfoList.Count <= 0)
            {
                break;
            }
        }
    }

    /// <summary>
    /// Called from DamageEnemy and from DelayHit, so for queued hits the sounds and effects appear
    /// when the hit is resolved, not at contact. Hit text is shown only for a dying enemy.
    /// </summary>
    void Hit(DREnemyCtrlBase enemyCtrl)
    {
        if (enemyCtrl.IsDying)
        {
            CreateDefaultHitTextEffect(enemyCtrl, enemyCtrl.MyTransform.position);      // ヒットテキストエフェクト
        }
        this.PlayShotHitSE(enemyCtrl, enemyCtrl.RefModelObject);
        this.CreateShieldResistEffect(this.ShotNormalData.Element, enemyCtrl);
        this.CreateDamageElementHitBlastEffectOnHitPosition(
            this.ShotNormalData.DamageResistanceKind,
            this.ShotNormalData.Element,
            this.ShotNormalData.HitDamageEffectType,
            enemyCtrl.EnemyUnitData.ResistanceValues,
            enemyCtrl.MyTransform.position,
            enemyCtrl.CollisionPosition,
            enemyCtrl.SphereRadius,
            false);
        AddHitCount();

        // Penetrating shots survive here; capped ones are removed by Update once PenetratingCount
        // passes the cap.
        if (!IsPenetrating)
        {
            IsCollision = false;
            UnityEngine.Object.Destroy(this.gameObject);
        }

        //hitのシェイク演出
        if (this.ShotNormalData.Effect == DRData.EShotNormalEffect.Golem)
        {
            this.ShakeCamera();
        }
    }

    /// <summary>
    /// Same ending as the enemy overload, without hit text, sounds or shield effect. The blast
    /// effect gets no resistance values and the barrier's invincible flag.
    /// </summary>
    void Hit(DREnemyBarrierManager.BarrierObject barrier)
    {
        this.CreateDamageElementHitBlastEffectOnHitPosition(
            this.ShotNormalData.DamageResistanceKind,
            this.ShotNormalData.Element,
            this.ShotNormalData.HitDamageEffectType,
            null,
            barrier.LastPosition,
            barrier.CollisionPosition,
            barrier.Radius,
            barrier.IsInvincible);
        AddHitCount();

        if (!IsPenetrating)
        {
            IsCollision = false;
            UnityEngine.Object.Destroy(this.gameObject);
        }

        //hitのシェイク演出
        if (this.ShotNormalData.Effect == DRData.EShotNormalEffect.Golem)
        {
            this.ShakeCamera();
        }
    }

    /// <summary>
    /// The normal hit sound plays on every call; a resist or critical sound is added on top for
    /// Disadvantage or Advantage.
    /// </summary>
    void PlayShotHitSE(DREnemyCtrlBase enemyCtrl, GameObject hitEffect = null)
    {
        DRConstant.AttributeRelativeMeritsType type = DRUtility.AttributeCheck(this.ShotNormalData.Element, enemyCtrl.Element);

        if (type == DRConstant.AttributeRelativeMeritsType.Disadvantage)
        {
            SysGame.Sound.PlaySE("SE_Btl_Shot_Hit_Resist", hitEffect);
        }
        else if (type == DRConstant.AttributeRelativeMeritsType.Advantage)
        {
            SysGame.Sound.PlaySE("SE_Btl_Shot_Hit_Critical", hitEffect);
        }

        SysGame.Sound.PlaySE("SE_Btl_Shot_Hit_Normal", hitEffect);
    }
    #endregion Hit

    /// <summary>
    /// Called on every Update after the range is passed, so destruction waits until the stopped
    /// particles finish playing.
    /// </summary>
    void DestroyShotRangeOver()
    {
        //Delay中の敵に対してヒット
        if (this.IsDelayCreate)
        {
            // Queued hits are resolved before the shot goes away so damage already earned is not
            // lost, regardless of the shared per-frame budget.
            DelayHit(true);
        }

        {
            // Collision is turned off at once, so the lingering shot hits nothing more.
            IsCollision = false;
            if (_shotEffect != null)
            {
                foreach (var effect in _shotEffect.ParticleSystems)
                {
                    effect.Stop();
                }
            }
            // パーティクルの再生が終わっていればオブジェクト削除
            foreach (var effect in _shotEffect.ParticleSystems)
            {
                if (effect.isPlaying)
                {
                    continue;
                }
                UnityEngine.Object.Destroy(this.gameObject);
            }
        }
    }

    /// <summary>
    /// Does nothing while a 3D camera animation is playing, so overlapping Golem hits do not
    /// restart the shake.
    /// </summary>
    protected override void ShakeCamera()
    {
        if (DRUtility.IsPlayCameraAnimation(DRUtility.SetAnimCameraType.All3D))
        {
            return;
        }
        DRUtility.PlayCameraAnimation(
            DRUtility.SetAnimCameraType.All3D,
            DRObjectRecycleManager.Inst.GetCameraShakeAnimationClip(DRConstant.CameraShakeAnimID.Golem));
    }

    /// <summary>
    /// Raises the per-frame flag only for shots with a positive cap. Uncapped shots never count
    /// penetrations, so their damage falloff stays 1.
    /// </summary>
    protected void AddHitCount()
    {
        if (this.IsInterFrameHit)
        {
            return;
        }
        if (this.MaxPenetratingCount <= 0)
        {
            return;
        }
        this.IsInterFrameHit = true;
    }

    /// <summary>
    /// Returns PenetratingSubRate raised to PenetratingCount. Example: 0.8 with a count of 2 gives
    /// 0.64; a count of 0 gives 1.
    /// </summary>
    float CalcDamageReduce()
    {
        float reduceDamageRate = 1.0f;
        for (int i = 0; i < PenetratingCount; ++i)
        {
            reduceDamageRate *= PenetratingSubRate;
        }
        return reduceDamageRate;
    }

    /// <summary>
    /// Contact data kept from the trigger until DelayHit resolves it.
    /// </summary>
    class DRDelayHitInfo
    {
        public DREnemyCtrlBase Enemy;
        public bool IsCleanHit;
        public bool IsDamageAmplifyEnable;

        public DRDelayHitInfo(DREnemyCtrlBase enemy, bool isCleanHit, bool isDamageAmplifyEnable)
        {
            this.Enemy = enemy;
            this.IsCleanHit = isCleanHit;
            this.IsDamageAmplifyEnable = isDamageAmplifyEnable;
        }
    }
}
