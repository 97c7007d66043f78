/*
 * Drives one homing lock-on laser toward a DRLockLaserTarget and detonates that target on contact.
 * Start needs LockLaserTarget already assigned, or the object destroys itself; it then copies the
 * targets and shot settings and spawns a pooled laser effect. Update turns the laser toward the
 * target on the horizontal plane at a capped, partly random rate and moves it forward at a fixed
 * speed. Trigger callbacks react only to the locked enemy, barrier or special shot, and HitCommon
 * then plays the explosion, calls Detonate and destroys the object shortly after.
 */
using DRData;
using UnityEngine;

public class DRPlayerLockLaserDamageShot : DRPlayerShotBase
{
    /// <summary>
    /// Base homing turn rate in degrees per second; CalcRotationSpeed adds RandomRotationSpeed to
    /// it.
    /// </summary>
    private const float RotationSpeed = 700;
    /// <summary>
    /// Forward speed in units per second, applied every frame whether or not the laser is homing.
    /// </summary>
    private const float MovementSpeed = 30;

    /// <summary>
    /// A whole number from 0 to 199 drawn once in Start, since Random.Range with int arguments
    /// excludes the upper bound.
    /// </summary>
    private float RandomRotationSpeed;  //弾のスピードを弄れるのはプレイヤーだけなので、乱数の速度増減もここで呼んでいる

    [SerializeField]
    private DRRecycleEffect _effectShot;
    [SerializeField]
    private Transform _targetTransform;
    [SerializeField]
    private DRData.EElement Element;
    [SerializeField]
    private float EffectScale;
    [SerializeField]
    private float CollisionOffsetZ;

    /// <summary>
    /// Serialized targets are kept if already set; SettingTargetData fills only those left null,
    /// taking them from LockLaserTarget.
    /// </summary>
    [SerializeField]
    private DREnemyCtrlBase TargetEnemy;
    [SerializeField]
    private DREnemyBarrierManager.BarrierObject TargetBarrierObject;
    [SerializeField]
    private DREnemySpecialShot TargetSpecialShot;

    public DRPlayerLockLaserDamageShot()
    {

    }

    public DRLockLaserTarget LockLaserTarget { get; set; }
    public DRShotCtrl.LaserDirection ShotDirection { get; set; }

    /// <summary>
    /// Null when the gun's shot data is not lock-laser data; SettingShotData then keeps the
    /// serialized values.
    /// </summary>
    public DRDataShotLockLaser Data
    {
        get { return GunData.Shot as DRDataShotLockLaser; }
    }

    #region "MonoBehaviour関連"

    protected override void OnDestroy()
    {
        // Destroys the target component too, so a laser that ends without hitting also removes its
        // lock-on target.
        if (LockLaserTarget != null)
        {
            Destroy(LockLaserTarget);
            LockLaserTarget = null;
        }

        if (_effectShot != null)
        {
            _effectShot.Despawn();
            _effectShot = null;
        }
    }

    protected override void Start()
    {
        base.Start();

        // The lock-on target must be assigned before Start runs; without it the laser is destroyed
        // immediately.
        if (LockLaserTarget == null)
        {
            Destroy( gameObject );
            return;
        }

        // 対象設定
        SettingTargetData();

        // 自機の設定
        SettingShotData();

        // 自機のトランス情報
        _myTransform = transform;

        // ホーミング対象を登録
        _targetTransform = LockLaserTarget.transform;

        // 自機の子オブジェクト生成
        _effectShot = DRObjectRecycleManager.Inst.GetLockLaserShotEffect(EShotLockLaserEffect.Laser);
        // Color and scale come from the values SettingShotData copied above, so that call must
        // come first.
        _effectShot.Setup( DRTime.Group.PlayerShot, _myTransform, _myTransform.position, _myTransform.rotation );
        _effectShot.EffectColor = DRUtility.AttributeToColor( Element );
        _effectShot.SetParticleStartSize( EffectScale );
        _effectShot.Play();

        // 移動するスピードを弄る乱数
        RandomRotationSpeed = Random.Range( 0, 200 );

        // コリジョン系
        IsCollision = true;
        // Fixed collision radius of 1; only the z offset comes from the shot data.
        ShotRadius = 1;
        CollisionOffset = new Vector3( 0, 0, CollisionOffsetZ );
    }

    protected override void Update()
    {
        base.Update();

        float deltaTime = DRTime.deltaTime[ (int)DRTime.Group.PlayerShot ];

        //ターゲットが生きている限りは差し方向に向かってくる
        if ( LockLaserTarget != null && LockLaserTarget.IsAliveTarget() )
        {
            // ロックオンターゲットへのベクトル
            Vector3 relativeVector = _targetTransform.position + LockLaserTarget.EffectPosition - _myTransform.position;
            // Heights are flattened so homing turns only around the up axis.
            relativeVector.y = 0;
            relativeVector.Normalize();

            // 現在の弾の向いている方向のベクトル
            Vector3 currentVector = _myTransform.forward;
            currentVector.y = 0;
            currentVector.Normalize();

            // 回転方向の調整
            float currentAngle = DRUtility.ClockwiseAngleBetweenVectors( currentVector, relativeVector, Vector3.up );
            // A clockwise angle of up to 180 degrees gives +1, a larger one gives -1.
            float dirValue = ( ( currentAngle <= 180 ) ? 1 : ( -1 ) );

            // ターゲットの0.5m内に入ればホーミング受付を終了
            if ( IsAbleTakeDamage() )
            {
                // Within 0.5 units of the target the laser flies straight and returns, so this is
                // its only move this frame.
                _myTransform.localPosition += ( _myTransform.forward * MovementSpeed *deltaTime );
                return;
            }
            else
            {
                //ターゲット方向への角度演算
                var angle = Vector3.Angle( currentVector, relativeVector );

                // Example: with RandomRotationSpeed 150 the rate is 850 degrees per second, about
                // 13.6 degrees at a 0.016 delta; a remaining angle of 10 is closed exactly, while
                // one of 40 gets a 13.6-degree step.
                if ( CalcRotationSpeed() * deltaTime > angle )
                {
                    // 回転
                    _myTransform.localRotation *= Quaternion.AngleAxis( angle * dirValue, Vector3.up );
                } 
                else
                {
                    //回転量を超えそうな事象
                    dirValue = (ShotDirection == DRShotCtrl.LaserDirection.Left) ? -1 : 1; //レーザーの向いている方向に向かって回転していく（無理に取得すると三分割した時に挙動がおかしくなる）
                    _myTransform.localRotation *= Quaternion.AngleAxis(dirValue * CalcRotationSpeed() * deltaTime, Vector3.up);
                }
            }
        }
        // Reached when there is no live target or after a turn, so the laser keeps flying along
        // its current heading.
        _myTransform.localPosition += ( _myTransform.forward * MovementSpeed * deltaTime );
    }

    #endregion  // MonoBehaviour関連

    #region "設定関連"

    /// <summary>
    /// ロックオン対象のデータを設定する
    /// </summary>
    private void SettingTargetData()
    {
        if ( LockLaserTarget == null )
        {
            return;
        }

        if (TargetEnemy == null)
        {
            TargetEnemy = LockLaserTarget.TargetEnemy;
        }

        if (TargetBarrierObject == null)
        {
            TargetBarrierObject = LockLaserTarget.TargetBarrier;
        }

        if (TargetSpecialShot == null)
        {
            TargetSpecialShot = LockLaserTarget.TargetSpecialShot;
        }

    }

    /// <summary>
    /// 自機の見た目関連設定できる箇所
    /// </summary>
    private void SettingShotData()
    {
        if( Data == null )
        {
            return;
        }

        DRDataShotLockLaser shot = Data;
        // Overwrites the serialized element, offset and scale with the gun data values.
        Element = shot.Element;
        CollisionOffsetZ = shot.CollisionOffset;
        EffectScale = shot.EffectScale;
    }

    #endregion  // 設定関連

    #region "eventTrigger関連"


    /// <summary>
    /// 弾の当たり判定事項
    /// イベントトリガーの敵当たり判定(プレイヤーの弾から見た判定)
    /// </summary>
    /// <param name="enemy"></param>
    public override void TriggerEnter( DREnemyCtrlBase enemy, bool isCleanHit )
    {
        // ここでTripplyHitと同じフレームで無いかのチェックを入れる
        base.TriggerEnter( enemy, isCleanHit );

        if ( IsNowFrameHitTarget( enemy.MyInstanceID ) )
        {
            return;
        }

        // ターゲットのenemyと敵を比較して、同じだった時
        if( TargetEnemy != null && enemy.gameObject == TargetEnemy.gameObject )
        {
            // Contacts with any other enemy are ignored, so the laser flies through them.
            HitCommon();

            //レジストエフェクト作成（対属性ヒットエフェクト）
            CreateDamageElementHitBlastEffectOnHitPosition(GunData.Shot.DamageResistanceKind,
               GunData.Shot.Element,
               GunData.Shot.HitDamageEffectType,
               enemy.EnemyUnitData.ResistanceValues,
               enemy.MyTransform.position,
               enemy.CollisionPosition,
               enemy.SphereRadius);
        }
    }

    /// <summary>
    /// バリアの当たり判定
    /// </summary>
    /// <param name="barrier"></param>
    public override void TriggerEnter( DREnemyBarrierManager.BarrierObject barrier, bool isCleanHit )
    {
        base.TriggerEnter( barrier, isCleanHit );

        if ( IsNowFrameHitTarget( barrier.MyInstanceID ) )
        {
            return;
        }

        // ターゲットのenemyと敵を比較して、同じだった時
        if ( TargetBarrierObject != null && (barrier == TargetBarrierObject) )
        {
            HitCommon();

            // 遮蔽物にめり込まないように、遮蔽物のターゲット座標を求めそこに生成
            if (barrier.IsInvincible)
            {
                // The blast effect is made only for invincible barriers; other barriers show only
                // the explosion from HitCommon.
                CreateDamageElementHitBlastEffectOnHitPosition(GunData.Shot.DamageResistanceKind,
                                                               GunData.Shot.Element,
                                                               GunData.Shot.HitDamageEffectType,
                                                               null,
                                                               barrier.LastPosition,
                                                               barrier.CollisionPosition,
                                                               barrier.Radius,
                                                               barrier.IsInvincible);
            }
        }
    }

    /// <summary>
    /// enemyShot当たり判定
    /// </summary>
    /// <param name="enemyShot"></param>
    public override void TriggerEnter( DREnemyShotBase enemyShot, bool isCleanHit )
    {
        base.TriggerEnter( enemyShot, isCleanHit );

        if( this.IsNowFrameHitTarget( enemyShot.MyInstanceID ) )
        {
            return;
        }

        // Only enemy special shots can be targets; other shot types return here.
        if (enemyShot as DREnemySpecialShot == null)
        {
            return;
        }

        // ターゲットのenemyと敵を比較して、同じだった時
        if(TargetSpecialShot != null && enemyShot.gameObject == TargetSpecialShot.gameObject)
        {
            HitCommon();

            //レジストエフェクト作成（対属性ヒットエフェクト）
            CreateDamageElementHitBlastEffectOnHitPosition(GunData.Shot.DamageResistanceKind,
    	        GunData.Shot.Element,
    	        GunData.Shot.HitDamageEffectType,
    	        enemyShot.UseGunData.Shot.ResistanceValues,
    	        enemyShot.MyTransform.position + enemyShot.CollisionOffset,
    	        enemyShot.MyTransform.localPosition + enemyShot.CollisionOffset,
    	        enemyShot.ShotRadius);
        }
    }

    #endregion  // eventTrigger関連

    #region 当たり判定関連

    /// <summary>
    /// 当たり判定後の共通処理
    /// </summary>
    protected void HitCommon()
    {
        //当たり判定処理をオフにして、自身を破棄（爆発を専用エフェクトにする事を考えてv2s）
        IsCollision = false;

        // Collision is already off at this point, so a laser without a target stops colliding but
        // is not destroyed by this method.
        if( LockLaserTarget == null )
        {
            return;
        }

        // HIT
        DRRecycleEffect effect = DRObjectRecycleManager.Inst.GetLockLaserShotEffect(EShotLockLaserEffect.Explosion);
        // The explosion is parented to the shared hit transform at the laser's current position
        // and rotation.
        effect.Setup( DRTime.Group.PlayerShot, DRBattleUtility.Inst.RefShotHitParentTrans, _myTransform.position, _myTransform.rotation );
        effect.EffectColor = DRUtility.AttributeToColor( Element );
        effect.Play();
        SysGame.Sound.PlaySE( "SE_Btl_Shot_Hit_Normal" , effect.Effect);

        // ターゲットを破棄
        LockLaserTarget.Detonate(this);

        //　カメラをシェイクさせる
        ShakeCamera();

        // このレーザーロックはターゲットが無くなったので、破棄
        Destroy( gameObject, 0.25f );
    }

    #endregion  // 当たり判定関連

    #region ホーミング移動処理

    //ロックオンさせている回転方向を回転させる

    /// <summary>
    /// ターゲットへのホーミング回転速度を受け取る
    /// </summary>
    /// <returns></returns>
    float CalcRotationSpeed()
    {
        return RandomRotationSpeed + RotationSpeed;
    }

    /// <summary>
    /// ターゲットに十分近づいたかどうかの判定を返す
    /// true:ホーミングを終了する
    /// false:ホーミングを続ける
    /// </summary>
    /// <returns></returns>
    bool IsAbleTakeDamage()
    {
        // Full 3D distance to the target transform itself, without the EffectPosition offset that
        // the steering aims at.
        return ( ( _targetTransform.position - transform.position ).magnitude <= 0.5f );
    }

    #endregion  // ホーミング移動処理
}
