/*
 * Runs a venom field on the ground plane. The field slides along x toward the active player while
 * the player is outside a small follow circle. While a targeted player overlaps the damage circle,
 * it deals a first hit after DotFirstDamageTiming and then one every DotDamageInterval. Update is
 * suspended while an enemy static skill is active or active time is paused, and it times
 * everything with the enemy-shot group's delta. Initialize must run before the first Update, and
 * OnDestroy hands the field and hit marker back through Despawn.
 */
using UnityEngine;


public class DREnemySkillPenaltyVenomCtrl : MonoBehaviour
{
    /// <summary>
    /// Seconds spent inside the damage circle in the current state; it grows only while
    /// IsHitDamageCircle is true.
    /// </summary>
    float ActTime;

    float WaitTime;

    /// <summary>
    /// Delta of the EnemyShot time group, refreshed every active frame, so stopping that group
    /// freezes both movement and damage timing.
    /// </summary>
    float DeltaTime;

    /// <summary>
    /// Results of the last CalculateCollision. The damage circle counts only targeted players,
    /// while the follow circle tests the player's centre point against FollowCircleRadius.
    /// </summary>
    bool IsHitDamageCircle;

    bool IsHitFollowCircle;

    DRRecycleEffect VenomField;

    DRRecycleEffect VenomHit;

    /// <summary>
    /// Starts in WaitFirstDotDamage, so a player already inside at spawn is hit after the
    /// first-damage delay without passing through OutOfRange.
    /// </summary>
    EActionState ActState = EActionState.WaitFirstDotDamage;

    readonly float FollowCircleRadius = 0.1f;

    /// <summary>
    /// Spawn point in local space under the shot effect transform; only x changes afterwards.
    /// </summary>
    readonly Vector3 DefaultPosition = new Vector3(0.0f, 0.0f, -7.0f);

    readonly float VenomDamageEffectSize = 1.8f;

    enum CreateEffectType
    {
        VenomDamage = 0,
        VenomField,
        VenomHit
    }

    enum EActionState
    {
        OutOfRange,
        WaitFirstDotDamage,
        ContinuationDamage
    }

    public DRData.DRDataEnemyPenaltySkillVenom PenaltySkillData { get; private set; } // スキル情報取得用
    public Vector3 VenomPosition { get; private set; } // 現在の猛毒座標



    /// <summary>
    /// The state switch runs every unsuspended frame, even outside the Active phase, but the
    /// collision flags and ActTime refresh only during it, so the states act on the last measured
    /// values.
    /// </summary>
    private void Update()
    {
        if (DREnemyManager.Inst.IsUseStaticSkill)
        {
            return;
        }

        if (DRPlayerManager.Inst.PauseActiveTime)
        {
            return;
        }

        if (!DRPlayerManager.Inst.PauseActiveTime &&
             DRPhaseManager.Inst.NowPhase == DRConstant.PhaseType.Active &&
             DRPhaseManager.Inst.NowPhase != DRConstant.PhaseType.Deadline &&
             DRPhaseManager.Inst.NowPhase != DRConstant.PhaseType.Continue)
        {
            // 猛毒のTimeScaleを更新
            UpdateTimeScale();

            // 猛毒の座標を更新
            UpdateVenomFieldPosition();

            // 猛毒の攻撃判定エフェクトの座標を更新
            UpdateVenomHitPosition();

            // 毒、猛毒の当たり判定
            CalculateCollision();

            // 猛毒フィールドに入っている時間の計測。
            if (IsHitDamageCircle)
            {
                ActTime += DeltaTime;
            }
        }

        switch (ActState)
        {
            case EActionState.OutOfRange:
                ExecuteOutOfRangeState();
                break;

            case EActionState.WaitFirstDotDamage:
                ExecuteWaitFirstDotDamageState();
                break;

            case EActionState.ContinuationDamage:
                ExecuteContinuationDamageState();
                break;
        }
    }

    private void OnDestroy()
    {
        if (VenomField != null)
        {
            VenomField.Despawn();
            VenomField = null;
        }
        if (VenomHit != null)
        {
            VenomHit.Despawn();
            VenomHit = null;
        }
    }


    /// <summary>
    /// 猛毒フィールドの座標更新
    /// 追従用の当たり判定外にいるとき、猛毒フィールドがキャラのx座標に追従するようになる。
    /// </summary>

    void UpdateVenomFieldPosition()
    {
        // Moves at most DotAreaSpeed × DeltaTime per frame. For example, speed 2 and delta 0.016
        // give 0.032, and a remaining gap of 0.02 is covered exactly. Only x changes.
        DRPlayerCtrl pCtrl = DRPlayerManager.Inst.ActivePlayerCtrl;

        // 当たり判定の追従内にいないとき、座標の更新を行う。
        if (!IsHitFollowCircle)
        {
            Vector3 dir;
            float dist = 0.0f;
            float move = 0.0f;

            // 二点間の距離を求める。
            dist = Mathf.Abs(VenomPosition.x - pCtrl.CollisionPosition.x);

            // 猛毒フィールドの移動量用変数に、今の移動速度分の変位量を求める。
            move = PenaltySkillData.DotAreaSpeed * DeltaTime;

            // 座標の差が移動量より少ないとき、距離をそのまま入れて、丁度移動先にたどり着くようにする。
            if (dist < move)
            {
                move = dist;
            }

            // 目標キャラの方向を求める。
            if (VenomPosition.x > pCtrl.CollisionPosition.x)
            {
                dir = new Vector3(-1.0f, 0.0f, 0.0f);
            }
            else
            {
                dir = new Vector3(1.0f, 0.0f, 0.0f);
            }

            // 座標に入れて、猛毒フィールドを移動させる。
            VenomPosition += dir * move;
            VenomField.MyTransform.localPosition = VenomPosition;
        }
    }

    /// <summary>
    /// 猛毒フィールド攻撃判定エフェクトの位置を、プレイヤーの当たり判定の座標に更新
    /// </summary>

    void UpdateVenomHitPosition()
    {
        // The marker is visible only in the damage states, so it follows the player's collision
        // point only then.
        if (VenomHit.Effect.activeSelf == true)
        {
            DRPlayerCtrl pCtrl = DRPlayerManager.Inst.ActivePlayerCtrl;
            VenomHit.MyTransform.localPosition = pCtrl.CollisionPosition;
        }
    }
    
    /// <summary>
    /// 猛毒フィールドに入る前状態
    /// </summary>
    
    void ExecuteOutOfRangeState()
    {
        // Entering the circle restarts the timer with the first-damage delay and shows the hit
        // marker.
        if (IsHitDamageCircle)
        {
            ActTime = 0.0f;
            WaitTime = PenaltySkillData.DotFirstDamageTiming;
            ActState = EActionState.WaitFirstDotDamage;
            VenomHit.Effect.SetActive(true);
        }
    }
    
    /// <summary>
    /// 猛毒フィールド入場後、初回のダメージを受けるまでの待機状態
    /// </summary>
    
    void ExecuteWaitFirstDotDamageState()
    {
        if (IsHitDamageCircle)
        {
            // 設定された初回ダメージまでの時間を超えていたとき、ダメージを発生させて
            // 次のスキル効果発動までの待機状態に遷移。
            if (ActTime > WaitTime)
            {
                // ActTime must strictly exceed WaitTime, and any excess is dropped by the reset
                // below, so each interval can run up to one frame long.
                CalculateDamage();
                ActTime = 0.0f;
                WaitTime = PenaltySkillData.DotDamageInterval;
                ActState = EActionState.ContinuationDamage;
            }
        }
        else
        {
            // Leaving before the first hit returns to OutOfRange, so the next entry waits the full
            // first-damage delay again.
            ActTime = 0.0f;
            WaitTime = 0.0f;
            ActState = EActionState.OutOfRange;
            VenomHit.Effect.SetActive(false);
        }
    }

    /// <summary>
    /// 猛毒フィールドに入場し、ダメージを受け終わった後の待機状態
    /// </summary>
    
    void ExecuteContinuationDamageState()
    {
        // Repeats a hit every DotDamageInterval while the player stays inside. Leaving drops back
        // to OutOfRange, so the next entry starts again from the first-damage delay.
        if (IsHitDamageCircle)
        {
            // もし待機時間を越えていたら、継続ダメージを判定して、待機時間をリセットする。
            if (ActTime > WaitTime)
            {
                // ダメージの攻撃判定
                CalculateDamage();
                ActTime = 0.0f;
                WaitTime = PenaltySkillData.DotDamageInterval;
            }
        }
        else
        {
            ActTime = 0.0f;
            WaitTime = 0.0f;
            ActState = EActionState.OutOfRange;
            VenomHit.Effect.SetActive(false);
        }
    }

    /// <summary>
    /// 毒、猛毒の当たり判定（円対円）
    /// </summary>

    void CalculateCollision()
    {
        // PenaltyTarget is indexed by the active player's NowSortOrder. A player who is not a
        // target is never damaged, but the field still follows them.
        DRPlayerCtrl pCtrl = DRPlayerManager.Inst.ActivePlayerCtrl;

        // 毒判定状態で、猛毒状態になった対象のみ当たり判定（対猛毒）を行う。
        if (DRPlayerPenaltyManager.Inst.PenaltyTarget[pCtrl.NowSortOrder])
        {
            IsHitDamageCircle = CalculateHitCircleCircle(VenomPosition, PenaltySkillData.DotAreaRadius, pCtrl.CollisionPosition, pCtrl.SphereRadius);
        }
        else
        {
            IsHitDamageCircle = false;
        }

        // 追従判定用の当たり判定。
        IsHitFollowCircle = CalculateHitCircleCircle(VenomPosition, FollowCircleRadius, pCtrl.CollisionPosition, 0.0f);
    }


    /// <summary>
    /// 円と円の当たり判定をとるメソッド。
    /// </summary>

    bool CalculateHitCircleCircle(Vector3 circleAPosition, float circleARadius, Vector3 circleBPosition, float circleBRadius)
    {
        // 二点間の距離を求める。
        float vx = circleAPosition.x - circleBPosition.x;
        // Uses x and z as the plane and ignores y. It compares squared distance with the squared
        // sum of the radii to avoid a square root. Centres 3 apart with radii 2 and 1 give 9 <= 9,
        // so touching counts as a hit.
        float vy = circleAPosition.z - circleBPosition.z;
        float len = vx * vx + vy * vy;
        float r = circleARadius + circleBRadius;

        return (len <= r * r);
    }

    /// <summary>
    /// ダメージを計算
    /// </summary>

    void CalculateDamage()
    {
        // ダメージ計算。小数点以下破棄。
        int damage = (int)(DRPlayerManager.Inst.PlayerHPMax * PenaltySkillData.DotDamageRatio);

        // ダメージ処理
        if (DRPlayerManager.Inst.TakeDamage(null
                                          , damage
                                          , true
                                          , DRConstant.AnimType.Noting
                                          , true
                                          , DRConstant.DamageSoundType.VenomDamage))
        {
            // Damage is max HP × DotDamageRatio, truncated, so 999 × 0.05 = 49.95 becomes 49. When
            // TakeDamage returns true, penalty damage is recorded as the death reason for the
            // current wave.
            DRTemporaryGameData.DRActionLogData.SetReasonOfDeath(DRPhaseManager.Inst.NowWaveData.ID, RequestActionLog.ReasonOFDeath.byPenaltyDamage);
        }

        // 猛毒ダメージエフェクトの生成
        CreateVenomDamageEffect();
    }

    /// <summary>
    /// Takes the EnemyShot group's delta, so the field pauses and slows together with enemy
    /// bullets.
    /// </summary>
    void UpdateTimeScale()
    {
        // 敵の弾に依存するため、敵弾速度のdeltaTimeを取得
        DeltaTime = DRTime.deltaTime[(int)DRTime.Group.EnemyShot];
    }

    /// <summary>
    /// プレイヤーの当たり判定の位置に、ダメージ時のエフェクトを生成する。
    /// </summary>

    void CreateVenomDamageEffect()
    {
        // Each hit takes a burst from the recycle manager, tinted and sized by fixed values and
        // placed at the player's collision point; no reference to it is kept here.
        DRRecycleEffect effect = DRObjectRecycleManager.Inst.GetVenomEffect((int)CreateEffectType.VenomDamage);

        effect.Setup(DRTime.Group.EnemyShot
                   , DRBattleUtility.Inst.RefShotEffectTrans
                   , DRBattleUtility.Inst.RefShotEffectTrans.position);
        effect.EffectColor = DRConstant.PenaltyVenomDamageEffectColor;
        effect.SetParticleStartSize(VenomDamageEffectSize);
        effect.MyTransform.localPosition = DRPlayerManager.Inst.ActivePlayerCtrl.CollisionPosition;
        effect.Play(false);
    }

    /// <summary>
    /// 猛毒エフェクトの設置
    /// </summary>

    void CreateVenomFieldEffect()
    {
        // The particle start size uses DotAreaRadius, the same value CalculateCollision uses as
        // the damage radius.
        VenomField = DRObjectRecycleManager.Inst.GetVenomEffect((int)CreateEffectType.VenomField);
        VenomField.Setup(DRTime.Group.EnemyShot
                       , DRBattleUtility.Inst.RefShotEffectTrans
                       , DRBattleUtility.Inst.RefShotEffectTrans.position);
        VenomField.SetParticleStartSize(PenaltySkillData.DotAreaRadius);
        VenomField.Play(false);

        // 猛毒の初期座標を設定
        VenomField.MyTransform.localPosition = VenomPosition;
    }

    void CreateVenomHitEffect()
    {
        // Played and then hidden at once; the state handlers toggle it as the player enters and
        // leaves.
        VenomHit = DRObjectRecycleManager.Inst.GetVenomEffect((int)CreateEffectType.VenomHit);
        VenomHit.Setup(DRTime.Group.EnemyShot
                       , DRBattleUtility.Inst.RefShotEffectTrans
                       , DRBattleUtility.Inst.RefShotEffectTrans.position);
        VenomHit.Play(false);
        VenomHit.Effect.SetActive(false);
    }


    /// <summary>
    /// 情報の初期化。
    /// </summary>

    public void Initialize(DRData.DRDataEnemyPenaltySkill penaltySkill)
    {
        // Requires venom-type data: the as-cast gives null for any other type, and reading
        // DotFirstDamageTiming below would then throw.
        PenaltySkillData = penaltySkill as DRData.DRDataEnemyPenaltySkillVenom;

        // 初期座標を設定
        VenomPosition = DefaultPosition;
        ActState = EActionState.WaitFirstDotDamage;

        // ダメージ経過時間
        ActTime = 0.0f;
        WaitTime = PenaltySkillData.DotFirstDamageTiming;

        // ビジュアルの再生
        CreateVenomFieldEffect();
        CreateVenomHitEffect(); // 内側の攻撃判定に出るエフェクト
    }
}
