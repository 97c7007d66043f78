/*
 * Moves a combo shot in a straight line and damages the enemies, enemy special shots and barrier
 * objects that it touches. Init must run first: it stores the owner and the shot data, starts a
 * recycled effect, sets the speed and the collision shape, and shakes the camera. Update then
 * moves the shot along DRConstant.Shot.ComboDirVec every frame. Each TriggerEnter that passes
 * IsNowFrameHitTarget deals rank-based damage, spawns a hit effect and shakes the camera again. No
 * per-target list is kept, so every such entry deals damage.
 */
using UnityEngine;

/// <summary>
/// 練技弾
/// </summary>
public class DRPlayerComboShot : DRPlayerShotBase
{
    private DRRecycleEffect _effectShot;

    public DRData.DRDataShot ShotData { get; private set; }
    public float MovementSpeed { get; private set; }

    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="ownerCtrl">発射したプレイヤー</param>
    /// <param name="shotData">弾の基本情報</param>
    public void Init(DRPlayerCtrl ownerCtrl, DRData.DRDataShot shotData)
    {
        Ctrl = ownerCtrl;
        ShotData = shotData;
        // This explicit cast throws InvalidCastException if shotData is not DRDataShotCombo data.
        var comboShotData = (DRData.DRDataShotCombo)ShotData;

        _effectShot = DRObjectRecycleManager.Inst.GetGradeShotEffect(comboShotData.Effect);
        _effectShot.Setup(DRTime.Group.PlayerShot, _myTransform, _myTransform.position, _myTransform.rotation);
        _effectShot.Play();
        // The texture scroll is moved onto the PlayerShot clock so it keeps pace with the shot's
        // movement. Effects without the component are left as they are.
        var textureOffsetAnimation = _effectShot.Effect.GetComponentInChildren<TextureOffsetAnimation>();
        if(textureOffsetAnimation != null)
        {
            textureOffsetAnimation.TimeGroup = DRTime.Group.PlayerShot;
        }

        // MovementSpeed stays 0 until Init runs, so Update leaves the shot in place before then.
        MovementSpeed = ShotData.Speed;
        // 当たり判定を有効化
        IsCollision = true;

        // 当たり判定
        ShotRadius = ShotData.CollisionRadius;

        // 当たり判定
        CollisionOffset = new Vector3(0, 0, ShotData.CollisionOffset);

        // 攻撃時のカメラ揺れ処理
        ShakeCamera();
    }

    /// <summary>
    /// 破棄
    /// </summary>
    protected override void OnDestroy()
    {
        // エフェクトを破棄する
        if (_effectShot != null)
        {
            // Releases the recycled effect and clears the field so it is despawned only once.
            _effectShot.Despawn();
            _effectShot = null;
        }
    }

    /// <summary>
    /// Each frame the shot moves along the fixed combo direction at MovementSpeed units per second
    /// on the PlayerShot clock; it never turns.
    /// </summary>
    protected override void Update()
    {
        base.Update();

        // 経過時間
        float deltaTime = DRTime.deltaTime[(int)DRTime.Group.PlayerShot];

        // 移動する
        _myTransform.localPosition += DRConstant.Shot.ComboDirVec * MovementSpeed * deltaTime;
        
    }

    #region 当たり判定

    /// <summary>
    /// 当たり判定開始
    /// </summary>
    /// <param name="enemy"></param>
    public override void TriggerEnter(DREnemyCtrlBase enemy, bool isCleanHit)
    {
        base.TriggerEnter(enemy, isCleanHit);

        // 無敵時間にヒットしない
        if (IsNowFrameHitTarget(enemy.MyInstanceID)) return;

        // Damage comes from the data damage, the owner's rank and the minimum. The element
        // relation passed is None, and the isResisted argument is null.
        if (enemy != null)
        {
            // ダメージを与える
            enemy.TakeDamage(this, DRDamageUtility.PlayerComboShotDamage(ShotData.Damage
            , enemy
            , Ctrl.UnitData.Rank
            , ShotData.MinimumDamage)
            , default(bool?), 0.1f, DRConstant.AttributeRelativeMeritsType.None, false, false, DRPlayerShotBase.GetDeathAnimation(enemy.EnemyUnitData.Size), false, false);

            // ヒット演出
            CreateComboShotHitEffect(_myTransform.position);

            // ヒットサウンドを再生
            PlayShotHitSE(enemy, enemy.RefModelObject);

            // カメラ揺れ処理
            ShakeCamera();
        }
    }

    /// <summary>
    /// 当たり判定開始(敵ショット）
    /// </summary>
    /// <param name="enemyShot"></param>
    public override void TriggerEnter(DREnemyShotBase enemyShot, bool isCleanHit)
    {
        base.TriggerEnter(enemyShot, isCleanHit);

        // 無敵時間にヒットしない
        if (IsNowFrameHitTarget(enemyShot.MyInstanceID)) return;

        // 敵の遠隔攻撃のみを対象にする
        var enemyShotClass = enemyShot as DREnemySpecialShot;
        // Only DREnemySpecialShot targets take damage; other enemy shots are ignored.
        if (enemyShotClass == null) return;

        if (enemyShot != null)
        {
            // ダメージ計算
            int reducedDamage = DRDamageUtility.PlayerComboShotDamageEnemySpecialShot(ShotData.Damage, enemyShotClass, Ctrl.UnitData.Rank, ShotData.MinimumDamage);  // 軽減後のダメージ量

            // ダメージを与える
            DRConstant.AttributeRelativeMeritsType attributeRelation = DRUtility.AttributeCheck(ShotData.Element, enemyShotClass.Element);
            // Unlike the enemy case, here the element relation between the shot data and the enemy
            // shot is computed and passed.
            enemyShotClass.TakeDamage(this, reducedDamage, default(bool?), attributeRelation, false, false, false, false, false);

            // ヒット演出
            CreateComboShotHitEffect(_myTransform.position);

            // カメラ揺れ処理
            ShakeCamera();
        }
    }

    /// <summary>
    /// 当たり判定開始（敵バリアオブジェクト）
    /// </summary>
    public override void TriggerEnter(DREnemyBarrierManager.BarrierObject barrier, bool isCleanHit)
    {
        base.TriggerEnter(barrier, isCleanHit);

        // 無敵時間にヒットしない
        if (IsNowFrameHitTarget(barrier.MyInstanceID)) return;

        // An invincible barrier gets the invalid hit effect at its last position. Otherwise the
        // normal effect spawns at the shot's position.
        if (barrier != null)
        {
            // ダメージを与える
            barrier.TakeDamage(this
                , DRDamageUtility.PlayerComboShotDamageEnemyBarrier(ShotData.Damage, barrier, Ctrl.UnitData.Rank, ShotData.MinimumDamage), false);

            // ヒット演出
            CreateComboShotHitEffect(barrier.IsInvincible ? barrier.LastPosition : _myTransform.position, barrier.IsInvincible);

            // カメラ揺れ処理
            ShakeCamera();
        }
    }

    /// <summary>
    /// ヒット音を再生
    /// </summary>
    /// <param name="hitEffect"></param>
    private void PlayShotHitSE(DREnemyCtrlBase enemyCtrl, GameObject hitEffect = null)
    {
        // Uses the same sound rule as the boomerang: the normal hit sound always plays, with the
        // resist or critical sound added for a Disadvantage or an Advantage match.
        var attributeValue = DRUtility.AttributeCheck(ShotData.Element, enemyCtrl.Element);
        if (attributeValue == DRConstant.AttributeRelativeMeritsType.Disadvantage)
        {
            // 弱点ではないヒット音
            SysGame.Sound.PlaySE("SE_Btl_Shot_Hit_Resist", hitEffect);
        }
        else if (attributeValue == DRConstant.AttributeRelativeMeritsType.Advantage)
        {
            // 弱点ヒット音
            SysGame.Sound.PlaySE("SE_Btl_Shot_Hit_Critical", hitEffect);
        }

        // 通常ヒット音
        SysGame.Sound.PlaySE("SE_Btl_Shot_Hit_Normal", hitEffect);
    }

    /// <summary>
    /// 練技のヒットエフェクトを生成
    /// </summary>
    /// <param name="effectPosition"></param>
    /// <param name="isInvalid"></param>
    /// <returns></returns>
    protected GameObject CreateComboShotHitEffect(Vector3 effectPosition, bool isInvalid = false)
    {
        // ヒットエフェクト削減オプション
        if (!DRBattleUtility.Inst.IsCreateEffectFromReductionOption)
        {
            // Returns null without spawning anything when the hit-effect reduction option
            // disallows effects. The callers here ignore the return value.
            return null;
        }

        //エフェクトの親
        Transform parentTrans = DRBattleUtility.Inst.RefShotHitParentTrans;

        // 無効時は無効ヒットエフェクトを使用する
        DRRecycleEffect hitEffect = isInvalid ? DRObjectRecycleManager.Inst.GetCommonShotEffect(DRObjectRecycleManager.CommonShotEffectID.HitEffectInvalid) : DRObjectRecycleManager.Inst.GetComboShotEffect(DRObjectRecycleManager.ComboShotEffectID.ShotHitEffect);
        // The effect runs on the Other time group under the shared hit-effect parent, not under
        // this shot's transform.
        hitEffect.Setup(DRTime.Group.Other, parentTrans, effectPosition);
        if(isInvalid)
        {
            // The invalid effect is set to NothingColor instead of an element tint.
            hitEffect.EffectColor = DRConstant.NothingColor;
        }
        hitEffect.Play();
        return hitEffect.Effect;
    }

    #endregion

    /// <summary>
    /// 攻撃時にカメラを揺らすメソッド
    /// </summary>
    protected override void ShakeCamera()
    {
        // Skips the shake while an All3D camera animation is already playing, so a hit during an
        // ongoing shake adds none.
        if(DRUtility.IsPlayCameraAnimation(DRUtility.SetAnimCameraType.All3D) == true)
        {
            return;
        }

        DRUtility.PlayCameraAnimation(DRUtility.SetAnimCameraType.All3D, DRObjectRecycleManager.Inst.GetCameraShakeAnimationClip(DRConstant.CameraShakeAnimID.S));
    }
}
