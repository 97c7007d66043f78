/*
 * Runs a player field that follows its character, reacts to enemy shots that touch it, and drives
 * its own pooled particle effects. Init must run first to set ShotData, and FieldCtrl must be
 * assigned before Start, because both are read on every path. Start builds the start effect once.
 * Update keeps asking for a loop effect until the pool gives one, moves everything along with the
 * character, and copies IsEnable into IsCollision. TriggerEnter either destroys the field, ignores
 * the hit, or deflects, absorbs or reflects the enemy shot and then destroys it. OnDestroy hands
 * both effects back to the pool.
 */
using UnityEngine;

public class DRPlayerFieldShot : DRPlayerShotBase
{
    /// <summary>
    /// The values 0 to 3 are added to a FieldEffect group start to pick a pool slot, so this order
    /// must match the four-entry groups in FieldEffect.
    /// </summary>
    enum EffectType
    {
        Effect_Start,
        Effect_Loop,
        Effect_Hit,
        Effect_End,
    }

    /// <summary>
    /// Each effect style takes four consecutive slots in Start, Loop, Hit, End order, and the
    /// integer value is the index passed to GetShotFieldEffect. For example, Imbibe_Hit is 4 + 2 =
    /// 6.
    /// </summary>
    enum FieldEffect
    {
        //未設定
        Invalid_Start,
        Invalid_Loop,
        Invalid_Hit,
        Invalid_End,

        //吸い込まれる
        Imbibe_Start,
        Imbibe_Loop,
        Imbibe_Hit,
        Imbibe_End,
    }

    //HP回復回数カウント
    private int RecoverCount = 0;

    //再生エフェクト
    private DRRecycleEffect StartEffect = null;
    private DRRecycleEffect LoopEffect = null;

    //フィールド消滅時のエフェクト
    private DRRecycleEffect HitEffect = null;

    //フィールドデータ
    public DRData.DRDataShotField ShotData { get; private set; }
    public DRShotFieldCtrl FieldCtrl { get; set; }

    /// <summary>
    /// Gates all hit handling in TriggerEnter and is copied into IsCollision every frame. Init sets
    /// it false for ControllableField.
    /// </summary>
    public bool IsEnable { get; set; }

    /**
     * 終了直前に行われる処理
     */
    protected override void OnDestroy()
    {
        base.OnDestroy();


        // Loop particles are stopped here only when the field was not removed through DestroyField
        // and a phase is running. DespawnEffect below runs in every case.
        if (FieldCtrl.IsDestroyField == false && DRPhaseManager.Inst != null && DRPhaseManager.Inst.NowPhase != DRConstant.PhaseType.Nothing)
        {
            if (LoopEffect != null)
            {
                foreach (var particle in LoopEffect.ParticleSystems)
                {
                    if (particle != null)
                    {
                        particle.Stop();
                    }
                }
            }
        }

        DespawnEffect();
    }

    /// <summary>
    /// Returns both effects to the recycle pool and clears the references, so the next Create call
    /// builds new ones rather than reusing despawned objects.
    /// </summary>
    public void DespawnEffect()
    {
        if (StartEffect != null)
        {
            StartEffect.Despawn();
            StartEffect = null;
        }

        if (LoopEffect != null)
        {
            LoopEffect.Despawn();
            LoopEffect = null;
        }
    }

    protected override void Start()
    {
        //基底クラス
        base.Start();

        //スタートエフェクトを作成
        CreateStartEffect();
    }

    protected override void Update()
    {
        //基底クラス
        base.Update();

        //ループエフェクトを作成
        CreateLoopEffect();

        //フィールド位置更新
        UpdateFieldPos();

        //当たり判定　ここでは有効化のみ
        IsCollision = IsEnable;
    }

    /**
     *  初期化
     */
    public override void Init(DRCharacterCtrlBase ctrl, DRData.DRDataGun gunData)
    {
        //基底クラス
        base.Init(ctrl, gunData);

        //攻撃データ
        this.ShotData = gunData.Shot as DRData.DRDataShotField;

        //当たり判定のオン/オフ
        IsCollision = true;

        //当たり判定半径
        ShotRadius = ShotData.CollisionRadius;

        //当たり判定位置
        CollisionOffset = new Vector3(0.0f, 0.0f, ShotData.CollisionOffset);

        //移動フィールドは無効
        if (ShotData.Type == DRData.EShotType.ControllableField)
        {
            // A controllable field starts out unable to react to hits. Some other code has to set
            // IsEnable before TriggerEnter does anything past its early return.
            IsEnable = false;
        }
        else
        {
            IsEnable = true;
        }
    }

    /**
     * フィールド位置更新
     */
    private void UpdateFieldPos()
    {
        if (StartEffect != null)
        {
            // The effects are children of the character's object, so a local offset places them
            // relative to the character. The field object itself is moved to the character's local
            // position plus the same offset.
            StartEffect.MyTransform.localPosition = DRConstant.FieldShotAddPosition;
        }

        if (LoopEffect != null)
        {
            LoopEffect.MyTransform.localPosition = DRConstant.FieldShotAddPosition;

        }

        MyTransform.localPosition = Ctrl.MyTransform.localPosition + DRConstant.FieldShotAddPosition;
    }

    /**
     * サイズに応じた吸収値を回収
     */
    private float GetShotAbsorption(DRConstant.Size Size)
    {
        // Size LL reuses the Large rate. A size not listed leaves the rate at 0, which zeroes the
        // stat-based HP recovery and leaves only the fixed bonus for SP.
        float AbsorptionRate = 0.0f;

        switch (Size)
        {
        case DRConstant.Size.S:
            AbsorptionRate = ShotData.AbsorptionSmall;
            break;

        case DRConstant.Size.M:
            AbsorptionRate = ShotData.AbsorptionMedium;
            break;

        case DRConstant.Size.L:
            AbsorptionRate = ShotData.AbsorptionLarge;
            break;

        case DRConstant.Size.LL:
            AbsorptionRate = ShotData.AbsorptionLarge;
            break;
        }

        return AbsorptionRate;
    }

    /**
     *  当たり判定
     */
    public override void TriggerEnter(DREnemyShotBase shot, bool isCleanHit)
    {
        //基底クラスの当たり判定迎撃 プレイヤーのみ
        base.TriggerEnter(shot, isCleanHit);

        // base.TriggerEnter has already run by this point, even for a null shot.
        if (shot == null)
        {
            return;
        }

        //無効なら当たっても何もしない
        if (IsEnable == false)
        {
            return;
        }

        //ロックレーザーによるターゲットショットはフィールドと相手すり抜け
        if (shot.UseGunData.Shot.Type == DRData.EShotType.LockLaser)
        {
            DREnemyLockLaserTargetShot targetShot = shot as DREnemyLockLaserTargetShot;
            if (targetShot != null)
            {
                return;
            }
        }

        //必殺弾はフィールド消失
        DREnemySpecialShot specialShot = shot as DREnemySpecialShot;
        if (specialShot != null)
        {
            DestroyField();
            return;
        }

        //弱点を撃たれたらフィールド消失
        DREnemyNormalShot normalShot = shot as DREnemyNormalShot;
        if (normalShot != null &&
            ShotData.TargetEnemyShotAttributeFlags != null &&
            ShotData.TargetEnemyShotAttributeFlags[(int)normalShot.ShotNormalData.EnemyShotAttribute - 1])
        {
            DestroyField();
            return;
        }

        //レーザーならフィールド消失
        if (shot.UseGunData.Shot.Type == DRData.EShotType.Laser)
        {
            DestroyField();
            return;
        }

        //爆発ならフィールド消失
        if (shot.UseGunData.Shot.Type == DRData.EShotType.Explosive)
        {
            DREnemyExplosionShot explosionShot = shot as DREnemyExplosionShot;

            //爆発予兆だったら当たり判定無効なので当たらない
            if (explosionShot.IsCreatedExplosionForetaste == false)
            {
                return;
            }
        }


        //フィールドタイプごとに挙動を変える
        switch (FieldCtrl.FieldType)
        {
            //弾く
            case DRData.EFieldType.Shield:

                //SE 弾く
                SysGame.Sound.PlaySE("SE_Btl_Field_Barrier_Reflect", Ctrl.RefPlayerObj);
                break;

            //HP回復
            case DRData.EFieldType.LifeOnHit:

                //HP回復
                IncreasePlayerHP(shot);

                //SE 吸収
                SysGame.Sound.PlaySE("SE_Btl_Field_Barrier_Absorb", Ctrl.RefPlayerObj);
                break;

            //SP回復
            case DRData.EFieldType.SkillOnHit:

                //SP回復
                IncreasePlayerSP(shot);

                //SE 吸収
                SysGame.Sound.PlaySE("SE_Btl_Field_Barrier_Absorb", Ctrl.RefPlayerObj);
                break;

            //反射
            case DRData.EFieldType.Reflection:

                //反射
                ReflectionShot(shot);
                break;
        }

        //ヒットエフェクト
        PlayHitEffect();

        //当たった弾はすぐに消す
        Object.Destroy(shot);
    }

    /**
     * フィールドのスタートエフェクト作成
     */
    public void CreateStartEffect()
    {
        if (StartEffect != null)
        {
            return;
        }

        var Field = CreateFieldEffect(Ctrl.gameObject, EffectType.Effect_Start, Vector3.zero);
        if (Field != null)
        {
            StartEffect = Field;
        }
    }

    /**
     * フィールドのループエフェクト作成
     */
    public void CreateLoopEffect()
    {
        if (LoopEffect != null)
        {
            return;
        }

        var Field = CreateFieldEffect(Ctrl.gameObject, EffectType.Effect_Loop, Vector3.zero);
        if (Field != null)
        {
            LoopEffect = Field;
        }
    }

    /// <summary>
    /// Pool index is the style base plus the effect type. Imbibe with Effect_Loop gives 4 + 1 = 5,
    /// and Invalid with Effect_Hit gives 0 + 2 = 2. Returns null when there is no parent, or for a
    /// controllable field's start effect before FieldCtrl allows creation.
    /// </summary>
    DRRecycleEffect CreateFieldEffect(GameObject ParentObject, EffectType Type, Vector3 Offs = default(Vector3), bool IsSetParent = true)
    {
        if (ParentObject == null)
        {
            return null;
        }

        //移動フィールドは生成可能になるまでStart生成しない
        if (ShotData.Type == DRData.EShotType.ControllableField && Type == EffectType.Effect_Start)
        {
            if (FieldCtrl.IsAbleToCreateControllableField == false)
            {
                return null;
            }
        }

        int index = 0;
        switch (ShotData.Effect)
        {
            case DRData.EShotFieldEffect.Invalid:
                index = (int)FieldEffect.Invalid_Start;              //どのフィールドボール(0)かだけでなく、エフェクト(始、ループ、ヒット)も判別
                break;

            case DRData.EShotFieldEffect.Imbibe:
                index = (int)FieldEffect.Imbibe_Start;
                break;
        }

        index += (int)Type;

        var parentTransform = ParentObject.transform;

        // The pooled effect is used without a null check.
        DRRecycleEffect effect = DRObjectRecycleManager.Inst.GetShotFieldEffect(index);
        effect.MyTransform.position = parentTransform.position + Offs;
        effect.MyTransform.rotation = parentTransform.rotation;
        effect.TimeGroup = DRTime.Group.PlayerShot;

        //エフェクトの子供にする
        if (IsSetParent)
        {
            effect.MyTransform.parent = parentTransform;
        }

        //フィールドの色をエフェクトに適応
        effect.EffectColor = DRConstant.NothingColor;
        switch (FieldCtrl.FieldType)
        {
            //弾く
            case DRData.EFieldType.Shield:
                effect.EffectColor = DRConstant.ShieldFieldColor;
                break;

            //HP回復
            case DRData.EFieldType.LifeOnHit:
                effect.EffectColor = DRConstant.LifeOnHitFieldColor;
                break;

            //SP回復
            case DRData.EFieldType.SkillOnHit:
                effect.EffectColor = DRConstant.SkillOnHitFieldColor;
                break;

            //反射
            case DRData.EFieldType.Reflection:
                effect.EffectColor = DRConstant.ReflectionFieldColor;
                break;
        }

        //基準になるパーティクル
        effect.SetParticleStartSize(ShotData.EffectScale);

        // A controllable field that may not be created yet gets its effects with particles
        // stopped, so the Loop and Hit effects exist but stay silent. Every other case plays at
        // once.
        if (FieldCtrl.IsAbleToCreateControllableField == false)
        {
            if (ShotData.Type == DRData.EShotType.ControllableField)
            {
                foreach (var Particle in effect.ParticleSystems)
                {
                    Particle.Stop();
                }
            }
            else
            {
                effect.Play(false);
            }
        }
        else
        {
            effect.Play(false);
        }

        return effect;
    }

    /**
     * 一発につき一回だけHP回復
     */
    public void IncreasePlayerHP(DRShotBase HitShot)
    {
        //死んでたらもう回収されない
        if (DRPlayerManager.Inst.PlayerHP <= 0)
        {
            return;
        }

        //基礎回復値
        float RecoverValue = 0;

        //纏めて算出しておく
        var UnitData = Ctrl.UnitData;

        //回復の基礎
        RecoverValue += UnitData.Recovery *
            (1.0f + Ctrl.SupportSkillCtrl.UnitCorrectionSumRatio) *
            Ctrl.ReceivedLeaderSkillEffect.BuffPartyRecover +
            Ctrl.ReceivedLeaderSkillEffect.BuffLeaderRecover;

        //サイズ確認
        DRConstant.Size shotSize = DRConstant.Size.S;
        // Explosions use their explosion collision size instead of GetShotSize, because the blast
        // area can differ from the shot's own size.
        var explosiveData = HitShot.UseGunData.Shot as DRData.DRDataShotExplosive;

        //爆発だったら当たり判定と攻撃範囲のサイズは違う可能性がある
        if (explosiveData != null)
        {
            shotSize = DRUtility.ConvExplosionSize(explosiveData.CollisionSizeExplosion);
        }
        else
        {
            shotSize = DRUtility.ConvShotSize(HitShot.GetShotSize());
        }

        //サイズごとの吸収数値
        RecoverValue *= GetShotAbsorption(shotSize);

        //初期回復値  2発目からは減衰率を掛けた値
        if (RecoverCount == 0)
        {
            RecoverValue += ShotData.RecoverFixedValue;

        }
        else if(ShotData.RecoverFixedValue != 0)
        {
            // RecoverCount is at least 1 in this branch, so the division never divides by zero.
            // When the fixed value is 0 no bonus is added at all.
            RecoverValue += ShotData.RecoverFallRate / RecoverCount * ShotData.RecoverFixedValue;
        }

        RecoverCount++;

        // The value is cast to int before negation, so 85.7 becomes -85, and negative damage
        // raises HP. When TakeDamage returns true, the current wave records this field as the
        // reason of death.
        if(DRPlayerManager.Inst.TakeDamage(null, (int)RecoverValue * -1, true, DRConstant.AnimType.SkillInfluenceDamage, true, DRConstant.DamageSoundType.None))
        {
            DRTemporaryGameData.DRActionLogData.SetReasonOfDeath(DRPhaseManager.Inst.NowWaveData.ID, RequestActionLog.ReasonOFDeath.byMyFieldShot);
        }
    }

    /**
     * 一発につき一回だけSP回復
     */
    public void IncreasePlayerSP(DRShotBase HitShot)
    {
        //死んでたらもう回収されない
        if (DRPlayerManager.Inst.PlayerHP <= 0)
        {
            return;
        }

        DRConstant.Size shotSize = DRConstant.Size.S;
        var explosiveData = HitShot.UseGunData.Shot as DRData.DRDataShotExplosive;

        //爆発だったら当たり判定と攻撃範囲のサイズは違う可能性がある
        if (explosiveData != null)
        {
            shotSize = DRUtility.ConvExplosionSize(explosiveData.CollisionSizeExplosion);

        }
        else
        {
            shotSize = DRUtility.ConvShotSize(HitShot.GetShotSize());
        }

        //サイズごとの吸収数値
        float RecoverValue = GetShotAbsorption(shotSize) + ShotData.RecoverFixedValue;

        //SPの上限
        float SkillMax = Ctrl.PlayerSkillGuage.SkillCountMax;

        //回復を適応
        Ctrl.NowSPValue += RecoverValue;

        if (Ctrl.NowSPValue > SkillMax)
        {
            Ctrl.NowSPValue = SkillMax;
        }
    }

    public override float GetShotSize()
    {
        // Size here is the collision radius from ShotData, not a size category.
        return ShotRadius;
    }

    /**
     * 迎撃した弾のハーミングレーザーを同じ場所から生成する
     */
    public void ReflectionShot(DRShotBase HitShot)
    {
        // Spawns one homing laser per entry in ReflectHomingLaserGunDataList, each on its own new
        // parent object under the shared shot parent. The start position comes from the character
        // and the gun data.
        for (int ReflectShotIDIndex = 0; ReflectShotIDIndex < FieldCtrl.ReflectHomingLaserGunDataList.Count; ++ReflectShotIDIndex)
        {
            var HomingGunData = FieldCtrl.ReflectHomingLaserGunDataList[ReflectShotIDIndex];

            //親オブジェクトを作る
            GameObject ParentObject = new GameObject("Shot");
            ParentObject.transform.parent = DRBattleUtility.Inst.RefShotParentTrans;

            //発射の起点
            Vector3 StartPos = DRBattleUtility.Inst.CalcCharacterShootPosition(Ctrl, HomingGunData);

            //高さ補正
            StartPos.y = DRConstant.BattleShotHeight;

            //位置を指定
            ParentObject.transform.localPosition = StartPos;

            //レーザーを生成
            var HomingShot = ParentObject.AddComponent<DRPlayerHomingLaserShot>();
            HomingShot.Init(Ctrl, HomingGunData);

            //取得SPを使いたいのでフィールドから生成した弾として指定
            HomingShot.IsFieldShotHomingLaser = true;

            //コンボを操作するコントローラーに登録する
            DRCollisionManager.Inst.AddPlayerShot(HomingShot, HomingGunData.Shot.Type);
        }

    }

    //衝突後フィールド側の再生エフェクト
    public void PlayHitEffect()
    {
        // The hit effect appears only once a loop effect exists. It is not stored, so
        // DespawnEffect never handles it.
        if(LoopEffect != null)
        {
            CreateFieldEffect(Ctrl.gameObject, EffectType.Effect_Hit, DRConstant.FieldShotAddPosition);
        }
    }

    /// <summary>
    /// The break effect is parented to the hit-effect root so it outlives this object. Setting
    /// IsDestroyField before Destroy makes OnDestroy skip stopping the loop particles, while
    /// DespawnEffect there still returns both effects.
    /// </summary>
    public void DestroyField()
    {
        if (LoopEffect != null)
        {
            //フィールド消失時のエフェクト
            Transform effectTransform = LoopEffect.MyTransform;
            DRRecycleEffect effect = DRObjectRecycleManager.Inst.GetCommonEffect(DRObjectRecycleManager.CommonEffectID.SkillBreakEffect);
            effect.Setup(DRTime.Group.PlayerShot, DRBattleUtility.Inst.RefShotHitParentTrans, effectTransform.position, effectTransform.rotation);
            effect.Play(false);
        }

        FieldCtrl.SetFieldShotFlag(false);
        FieldCtrl.IsDestroyField = true;

        Destroy(this.gameObject);
    }

    /**
     * ループするエフェクトを停止
     */
    public void StopLoopEffect()
    {
        // Stops the particles but keeps the reference, so CreateLoopEffect in Update will not
        // build a replacement.
        var Field = LoopEffect;
        if (Field != null)
        {
            foreach (var particle in Field.ParticleSystems)
            {
                if (particle != null)
                {
                    particle.Stop();
                }
            }
        }
    }
}
