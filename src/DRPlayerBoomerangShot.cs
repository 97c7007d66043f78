/*
 * Moves a player boomerang shot out along the gun angle and back, and damages enemies, enemy
 * special shots and barrier objects that it touches. Start reads the boomerang shot data, attaches
 * a recycled trail effect, builds the four-state machine and enters GoOutward. Each Update of
 * GoOutward moves the shot along a sine path and destroys it when it swings back or passes the
 * lower screen limit. The trigger callbacks filter repeat contacts through per-target lists and
 * hit-timing checks. With multihit data, enemy hits are queued and applied later by DelayHit, and
 * a static counter that LateUpdate resets lets only one boomerang drain its queue per frame.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Boomerangの挙動を司るクラス
/// </summary>
public class DRPlayerBoomerangShot : DRPlayerShotBase
{
    // 1フレーム内で処理したヒット演出の数
    private static int DelayCreateEffectNum = 0;

    // 即殺
    public static int InstantKillDamage { get; set; }

    // キャッシュしているオブジェクト
    private DRData.DRDataShotBoomerang m_ShotData;	// 弾の基本情報

    /// <summary>
    /// GoOutward.Enter sets this to the data Speed divided by 15 and uses it as radians per second
    /// along the sine path. DRTurn and DRGoHomeward instead change it once per Update and use it as
    /// units per second along the transform's forward.
    /// </summary>
    float MovementSpeed;	// 弾の移動速度
    /// <summary>
    /// Start fetches and plays this recycled trail effect. OnDestroy clears its tint, despawns it
    /// and nulls the field, so it is released only once.
    /// </summary>
    DRRecycleEffect _shotEffect;    // 弾エフェクト

    // 当たった敵のリスト
    List<DREnemyCtrlBase> HitEnemiesList = new List<DREnemyCtrlBase>();

    // ヒット処理を遅延させるか
    private bool IsDelayCreate;

    // 連続HitしてるEnemyShot格納リスト
    List<DREnemyShotBase> HitEnemyShotsList = new List<DREnemyShotBase>();
    
    // 連続ヒットしているバリアオブジェクトリスト
    List<DREnemyBarrierManager.BarrierObject> HitEnemyBarrierList = new List<DREnemyBarrierManager.BarrierObject>();

    // ヒット情報
    List<DRDelayHitInfo> DelayHitInfoList = new List<DRDelayHitInfo>();

    /// <summary>
    /// ヒット情報保存Class
    /// </summary>
    private class DRDelayHitInfo
    {
        public DREnemyCtrlBase Enemy;
        public bool IsCleanHit;
        public bool IsDamageAmplifyEnable;

        /// <summary>
        /// Holds one queued enemy hit. The amplify flag is fixed when DamageEnemy queues the hit,
        /// but the damage itself is only computed when DelayHit drains the entry.
        /// </summary>
        public DRDelayHitInfo(DREnemyCtrlBase enemy, bool isCleanHit, bool isDamageAmplifyEnable)
        {
            this.Enemy = enemy;
            this.IsCleanHit = isCleanHit;
            this.IsDamageAmplifyEnable = isDamageAmplifyEnable;
        }
    }

    #region StateMachine

    /// <summary>
    /// 待機中
    /// </summary>
    private class DRIdle : DRState<DRPlayerBoomerangShot>
    {
        /// <summary>
        /// State 0 does nothing beyond the base state. The movement states switch to it just before
        /// each Destroy call.
        /// </summary>
        public DRIdle()
            : base(0, "Idle")
        {
        }

        public override void Enter(DRPlayerBoomerangShot owner)
        {
            base.Enter(owner);
        }

        public override void Update(DRPlayerBoomerangShot owner)
        {
            base.Update(owner);
        }

        public override void Exit(DRPlayerBoomerangShot owner)
        {
            base.Exit(owner);
        }
    }

    /// <summary>
    /// 往路
    /// </summary>
    private class DRGoOutward : DRState<DRPlayerBoomerangShot>
    {
        /// <summary>
        /// Holds the sideways offset applied this frame. CalcMovementToPlayerPosition recomputes it
        /// in every Update before it is added.
        /// </summary>
        float Speed;	// 移動速度
        /// <summary>
        /// Holds the phase of the sine path in radians. It grows by MovementSpeed * deltaTime in
        /// each Update and is never reset, because each shot builds its own state objects once.
        /// </summary>
        float Radian;	// 角度
        /// <summary>
        /// CalcTargetPos sets this to the data range plus 0.5, or to 9.5 when the data range is 0
        /// or less.
        /// </summary>
        float Range;	// 射程

        //---------------------------Player追従用-------------------------------------
        Vector3 TurnStartPos = Vector3.zero;    // 折り返し地点の座標
        /// <summary>
        /// Holds localPosition at Enter. The sine path scales TurnStartPos - StartPos, and the
        /// sideways drift is measured from this x.
        /// </summary>
        Vector3 StartPos = Vector3.zero;        // 発射地点の座標
        /// <summary>
        /// Holds the unit vector (0,0,1) turned by GunData.Angle around Y. Turned a further 90
        /// degrees, it gives the sideways axis for Speed.
        /// </summary>
        Vector3 MoveVec = new Vector3(0, 0, 1); // 角度を考慮した進行ベクトル
        /// <summary>
        /// Holds the previous relative sine offset, not a position in the scene. The change in z
        /// between it and the new offset shows when the path passes a turning point.
        /// </summary>
        Vector3 PrevPosition;                   // 前フレームの座標
        //---------------------------------------------------------------------------

        // 復路へ移るか
        bool IsReturn;

        public DRGoOutward() : base(1, "GoOutward")
        {
        }

        public override void Enter(DRPlayerBoomerangShot owner)
        {
            // StartPos and TurnStartPos must be fixed from the launch position before any
            // movement, because every later frame measures the path against them.
            base.Enter(owner);
            owner._myTransform.localRotation = Quaternion.Euler(new Vector3(owner._myTransform.localRotation.eulerAngles.x, owner._myTransform.localRotation.eulerAngles.y, owner._myTransform.localRotation.eulerAngles.z));

            // 射程をもとに折り返し地点の座標を計算
            CalcTargetPos(owner);
            
            // For example, a data Speed of 30 gives 2 radians per second, so the sine reaches its
            // peak at Radian = π/2 after about 0.79 s.
            owner.MovementSpeed = owner.m_ShotData.Speed / 15;
        }

        public override void Update(DRPlayerBoomerangShot owner)
        {
            base.Update(owner);

            // 遅延ヒット処理
            if (owner.IsDelayCreate)
            {
                // Applies queued multihit hits, up to the per-frame limit, before this frame's
                // movement. Queued enemy hits are applied only here, never directly in the trigger
                // callbacks.
                owner.DelayHit(false);
            }

            // 経過時間
            float deltaTime = DRTime.deltaTime[(int)DRTime.Group.PlayerShot];

            // 移動距離
            Radian += owner.MovementSpeed * deltaTime;

            // 相対位置を求める
            Vector3 pos = ((TurnStartPos - StartPos) * Mathf.Sin(Radian));

            // 移動量
            Vector3 moveVect = pos - PrevPosition;

            // Playerのほうへ方向転換
            if (IsReturn)
            {
                // With a positive z span, the offset z peaks at Radian = π/2, which sets IsReturn,
                // and starts rising again after 3π/2. The shot is removed then, unless the
                // screen-limit check below has already removed it.
                if (PrevPosition.z < pos.z)
                {
                    // Hitさせない
                    owner.IsCollision = false;

                    // 弾を消す
                    owner.StateMachine.ChangeState(owner.StateList[0]);
                    Destroy(owner.gameObject);
                    // Ends Update here so that a shot already handed to Destroy is not moved again
                    // this frame.
                    return;
                }
            }
            else if (PrevPosition.z > pos.z)
            {
                // 折り返し開始
                IsReturn = true;
            }
            
            // Stored before the move is applied, so that next frame's moveVect holds only the
            // change in the sine offset.
            PrevPosition = pos;
            
            // 移動量を足す
            float x = moveVect.z + owner._myTransform.localPosition.z;
            // The variable x holds the new z coordinate and y holds the new x coordinate. nextPos
            // puts them back in x, z order and pins the height to 0.
            float y = moveVect.x + owner._myTransform.localPosition.x;

            // Refreshes Speed from the player's current x before the sideways drift is added.
            CalcMovementToPlayerPosition(owner);

            Vector3 nextPos = new Vector3(y, 0, x);

            // Turns MoveVec 90 degrees around Y to get the sideways axis. With gun angle 0 this
            // gives (1,0,0), so a positive Speed drifts the shot toward +x, the side the player
            // has moved to.
            Vector3 speedVec = Quaternion.Euler(new Vector3(0, 90, 0)) * MoveVec;
            nextPos += (speedVec * Speed);

            // 移動量を足す
            owner._myTransform.localPosition = nextPos;

            // 弾が画面外と思われる位置まで移動した
            if (owner.Ctrl != DRPlayerManager.Inst.ActivePlayerCtrl)
            {
                // 操作中でないプレイヤーの弾は、もう少し奥まで移動
                if (nextPos.z > -13f)
                {
                    // A shot from a player who is not currently controlled keeps flying while its
                    // z is above -13.
                    return;
                }
            }
            else
            {
                // A shot from the controlled player keeps flying while its z is above -10.
                // Reaching -10 or less falls through to removal.
                if (nextPos.z > -10f)
                {
                    return;
                }
            }

            // Hitさせない
            owner.IsCollision = false;

            // At the screen limit, collisions are off and the shot goes to Idle before Destroy,
            // the same ending as the return check.
            owner.StateMachine.ChangeState(owner.StateList[0]);
            Destroy(owner.gameObject);
        }

        public override void Exit(DRPlayerBoomerangShot owner)
        {
            base.Exit(owner);
        }

        /// <summary>
        /// Fixes the ends of the path once, at Enter. For example, Range 5 becomes 5.5; with angle
        /// 0 and StartPos (2,0,-8), TurnStartPos is (2,0,5.5), so the sine span is (0,0,13.5) and
        /// the shot reaches 13.5 units ahead of its start.
        /// </summary>
        void CalcTargetPos(DRPlayerBoomerangShot owner)
        {
            StartPos = owner._myTransform.localPosition;
            Range = owner.m_ShotData.Range > 0 ? (owner.m_ShotData.Range + 0.5f) : 9.5f;

            MoveVec = new Vector3(0, 0, 1);
            MoveVec = Quaternion.Euler(new Vector3(0, owner.GunData.Angle, 0)) * MoveVec;
            // The far point is measured from z = 0 rather than from StartPos.z, so the outward
            // distance grows the further toward negative z the shot starts.
            TurnStartPos = new Vector3(StartPos.x, StartPos.y, 0) + (MoveVec * Range);
        }

        /// <summary>
        /// Sets Speed to half the player's current x offset from StartPos.x per second. For
        /// example, a player at x = 4 with StartPos.x = 2 and deltaTime 0.02 gives 0.02 units this
        /// frame. Since StartPos is fixed, the drift repeats every frame while the offset lasts.
        /// With no Ctrl, Speed keeps its last value.
        /// </summary>
        void CalcMovementToPlayerPosition(DRPlayerBoomerangShot owner)
        {
            float deltaTime = DRTime.deltaTime[(int)DRTime.Group.PlayerShot];

            if (owner.Ctrl != null)
            {
                float playerToPosDistanceX = 0;
                playerToPosDistanceX = owner.Ctrl.MyTransform.localPosition.x - StartPos.x;
                Speed = playerToPosDistanceX * deltaTime * 0.5f;
            }
        }
    }

    /// <summary>
    /// 折り返し
    /// </summary>
    private class DRTurn : DRState<DRPlayerBoomerangShot>
    {
        // 定数
        const float TurnPosY = 9;   // 折り返し地点のY座標
        /// <summary>
        /// Accel is added to MovementSpeed once per Update without deltaTime, so the slowdown per
        /// second depends on the frame rate.
        /// </summary>
        const float Accel = -7f;    // 加速度

        public DRTurn()
            : base(2, "Turn")
        {
        }

        public override void Enter(DRPlayerBoomerangShot owner)
        {
            base.Enter(owner);
        }

        public override void Update(DRPlayerBoomerangShot owner)
        {
            // State 2 moves along the transform's forward while its speed keeps falling. Once
            // local z drops below TurnPosY, it hands over to state 3.
            base.Update(owner);

            // 経過時間
            float deltaTime = DRTime.deltaTime[(int)DRTime.Group.PlayerShot];

            // 徐々に減速させる
            owner.MovementSpeed += Accel;

            // 移動する
            owner._myTransform.localPosition += owner._myTransform.forward * owner.MovementSpeed * deltaTime;

            // 条件を満たしたら次のステートへ
            if (owner._myTransform.localPosition.z < TurnPosY)
            {
                // StateList[3] is DRGoHomeward; this index depends on the order in which
                // InitializeStateMachine adds the states.
                owner.StateMachine.ChangeState(owner.StateList[3]);
            }
        }

        public override void Exit(DRPlayerBoomerangShot owner)
        {
            base.Exit(owner);
        }
    }

    /// <summary>
    /// 復路
    /// </summary>
    private class DRGoHomeward : DRState<DRPlayerBoomerangShot>
    {
        // 定数
        const float RotationSpeed = 500f;   // 回転速度
        /// <summary>
        /// Like DRTurn's Accel, this is applied once per Update without deltaTime. The clamp below
        /// keeps MovementSpeed within plus or minus the data Speed.
        /// </summary>
        const float Accel = -3f;            // 加速度

        public DRGoHomeward()
            : base(3, "GoHomeward")
        {
        }

        public override void Enter(DRPlayerBoomerangShot owner)
        {
            base.Enter(owner);
        }

        public override void Update(DRPlayerBoomerangShot owner)
        {
            base.Update(owner);

            // 経過時間
            float deltaTime = DRTime.deltaTime[(int)DRTime.Group.PlayerShot];

            // 徐々に加速させる
            owner.MovementSpeed += Accel;
            // For example, a data Speed of 20 bounds MovementSpeed to -20..20. The move below uses
            // its absolute value, so travel never exceeds 20 units per second.
            owner.MovementSpeed = Mathf.Clamp(owner.MovementSpeed,
            owner.m_ShotData.Speed * -1f, owner.m_ShotData.Speed);

            if (owner.Ctrl != null)
            {
                // PlayerのいるほうへむかってゆっくりY回転する
                Vector3 distance = owner.Ctrl.MyTransform.localPosition - owner._myTransform.localPosition;

                // 無駄な計算を省く
                distance.y = 0;
                // The height is dropped before normalizing, so the steering angle is measured in
                // the horizontal plane only.
                distance.Normalize();
                // 弾の進行方向度
                Vector3 forward = owner._myTransform.forward;
                forward.y = 0;
                forward.Normalize();

                float clockwiseAngle = DRUtility.ClockwiseAngleBetweenVectors(forward, distance, Vector3.up);
                // A clockwise angle of 180 degrees or less gives +1 and a larger one gives -1,
                // which picks the turn direction around Y.
                float direction = clockwiseAngle <= 180f ? 1f : -1f;

                // Turns toward the player at a fixed 500 degrees per second, scaled by deltaTime.
                owner._myTransform.localRotation *= Quaternion.AngleAxis(direction * RotationSpeed * deltaTime, Vector3.up);
            }

            // 移動する
            Vector3 move = owner._myTransform.forward * (owner.MovementSpeed < 0 ? -(owner.MovementSpeed) : owner.MovementSpeed) * deltaTime; 
            // Moves forward by the absolute value of MovementSpeed, so a negative speed still
            // advances the shot instead of reversing it.
            owner._myTransform.localPosition += move;

            // 条件を満たしたら削除する
            if (owner._myTransform.localPosition.z < -7f)
            {
                // The shot is removed once its local z falls below -7.
                owner.StateMachine.ChangeState(owner.StateList[0]);
                Destroy(owner.gameObject);
            }
        }

        public override void Exit(DRPlayerBoomerangShot owner)
        {
            base.Exit(owner);
        }
    }
    #endregion

    /// <summary>
    /// ステートマシン
    /// </summary>
    public DRStateMachine<DRPlayerBoomerangShot> StateMachine { get; protected set; }

    /// <summary>
    /// ステートリスト
    /// </summary>
    public List<DRState<DRPlayerBoomerangShot>> StateList { get; protected set; }

    /// <summary>
    /// StateMachineの初期化を行います.
    /// 派生クラスにおいてStateMachineを従来と異なるものに差し替える場合などが想定されます.
    /// </summary>
    protected virtual void InitializeStateMachine()
    {
        // ステートマシン作成
        if (this.StateMachine == null)
        {
            // The state machine is built only once per shot. The order of the Add calls fixes
            // indices 0 to 3, which match the ids given to each state's base constructor and the
            // StateList[n] indices used in every ChangeState call.
            this.StateMachine = new DRStateMachine<DRPlayerBoomerangShot>(this);
            this.StateList = new System.Collections.Generic.List<DRState<DRPlayerBoomerangShot>>();
            this.StateList.Add(new DRIdle());				// 待機中
            this.StateList.Add(new DRGoOutward());          // 往路
            this.StateList.Add(new DRTurn());				// 折り返し
            this.StateList.Add(new DRGoHomeward());			// 復路
        }
    }
    
    /// <summary>
    /// 開始
    /// </summary>
    protected override void Start()
    {
        base.Start();

        // 弾パラメータ
        m_ShotData = GunData.Shot as DRData.DRDataShotBoomerang;

        // エフェクト
        _shotEffect = DRObjectRecycleManager.Inst.GetBoomerangShotEffect(m_ShotData.Effect);
        // m_ShotData is null unless GunData.Shot is a DRDataShotBoomerang, and every use from here
        // on, starting with this effect setup, reads it without a check.
        _shotEffect.Setup(DRTime.Group.PlayerShot, _myTransform, _myTransform.position, _myTransform.rotation);
        // Tints the effect with the color of the shot's element; OnDestroy resets the tint.
        _shotEffect.EffectColor = DRUtility.AttributeToColor(m_ShotData.Element);
        _shotEffect.SetParticleStartSize(m_ShotData.EffectScale);

        _shotEffect.Play();
        
        // 初期の角度を計算
        _myTransform.Rotate(new Vector3(_myTransform.localRotation.x, GunData.Angle, _myTransform.localRotation.z));

        //-----------------------------------------------------------------------------
        // 多段ヒット用の設定
        IsDelayCreate = m_ShotData.IsMultihit;

        // Multihit shots queue enemy hits for DelayHit instead of dealing damage at once. For them
        // alone the queue is recreated with capacity 8 and SetupMultiHit is called.
        if (IsDelayCreate)
        {
            DelayHitInfoList = new List<DRDelayHitInfo>(8);
            SetupMultiHit();
        }
        //-----------------------------------------------------------------------------

        // ステートマシン初期化
        InitializeStateMachine();
        
        // 当たり判定を有効化
        IsCollision = true;

        // 当たり判定
        ShotRadius = m_ShotData.CollisionRadius;

        // 当たり判定
        CollisionOffset = new Vector3(0, 0, m_ShotData.CollisionOffset);

        // 往路へ
        StateMachine.ChangeState(StateList[1]);
    }

    /// <summary>
    /// 更新
    /// </summary>
    protected override void Update()
    {
        base.Update();

        // Guards against Update running before Start has created the state machine.
        if(StateMachine != null)
        {
            StateMachine.Update();
        }
    }

    private void LateUpdate()
    {
        // LateUpdate runs after every Update in the frame, so clearing the shared counter here
        // reopens DelayHit for the next frame.
        DelayCreateEffectNum = 0;
    }

    /// <summary>
    /// 破棄
    /// </summary>
    protected override void OnDestroy()
    {
        base.OnDestroy();

        // エフェクトを破棄する
        if (_shotEffect != null)
        {
            // Clears the element tint set in Start before the recycled effect is despawned.
            _shotEffect.EffectColor = DRConstant.NothingColor;

            _shotEffect.Despawn();
            _shotEffect = null;
        }
    }

    /// <summary>
    /// 当たり判定開始
    /// </summary>
    /// <param name="enemy"></param>
    public override void TriggerEnter(DREnemyCtrlBase enemy, bool isCleanHit)
    {
        base.TriggerEnter(enemy, isCleanHit);

        // 無敵時間にヒットしない
        if (IsNowFrameHitTarget(enemy.MyInstanceID)) return;
        
        // Ignores a further TriggerEnter from an enemy already in HitEnemiesList. TriggerExit
        // removes the enemy, so a fresh entry can hit it again.
        if (CheckHitEnemy(enemy)) return;

        // 連続ヒットの場合はタイマーのチェック
        if (m_ShotData.IsMultihit && !IsHitTiming(enemy.MyInstanceID, m_ShotData.MultihitInterval)) return;
            
        // Multihit shots go on only when IsHitTiming accepts this enemy for MultihitInterval.
        // Non-multihit shots deal damage on each fresh entry.
        DamageEnemy(enemy, isCleanHit);
    }

    /// <summary>
    /// 当たり判定中
    /// </summary>
    /// <param name="enemy"></param>
    public override void TriggerStay(DREnemyCtrlBase enemy, bool isCleanHit)
    {
        base.TriggerStay(enemy, isCleanHit);

        // 無敵時間にヒットしない
        if (IsNowFrameHitTarget(enemy.MyInstanceID)) return;
        
        // 連続ヒットのみを判定
        if (!m_ShotData.IsMultihit) return;

        // タイマーのチェック
        if (!IsHitTiming(enemy.MyInstanceID, m_ShotData.MultihitInterval)) return;

        // Only multihit shots deal damage while a target stays in contact, each time IsHitTiming
        // accepts it. Single-hit shots deal damage only through TriggerEnter.
        DamageEnemy(enemy, isCleanHit);
    }

    /// <summary>
    /// 当たり判定終了
    /// </summary>
    /// <param name="enemy"></param>
    public override void TriggerExit(DREnemyCtrlBase enemy)
    {
        base.TriggerExit(enemy);

        // Lets the same enemy pass CheckHitEnemy again on its next TriggerEnter.
        HitEnemiesList.Remove(enemy);
    }

    #region 敵のショットに対して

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
        var specialShot = enemyShot as DREnemySpecialShot;
        // Only DREnemySpecialShot targets take damage. Other enemy shots are dropped before they
        // are recorded in HitEnemyShotsList.
        if (specialShot == null) return;

        // Skips an enemy shot already recorded, until TriggerExit removes it.
        if (CheckHitEnemyShot(enemyShot)) return;

        // 連続ヒットの場合はタイマーのチェック
        if (m_ShotData.IsMultihit && !IsHitTiming(enemyShot.MyInstanceID, m_ShotData.MultihitInterval)) return;

        // ダメージ計算の準備
        float damage = m_ShotData.Damage;
        int minimumDamage = m_ShotData.MinimumDamage;
        DRData.EElement attribute = m_ShotData.Element;
        int resistanceKind = m_ShotData.DamageResistanceKind;
        bool isDefenseIgnoring = false;
        // Normal shots use a factor of 1.0; other shots take the leader skill damage increase
        // received by the owning player.
        float leaderSkillValue = IsNormalShot ? 1.0f : Ctrl.ReceivedLeaderSkillEffect.SkillDamageIncrease;
        bool isDamageAmplifyEnable = DRBattleUtility.Inst.IsDamageAmplifyEnable(Ctrl, specialShot);

        // ダメージ計算
        int reducedDamage = 0;  // 軽減後のダメージ量
        bool isResisted = false;  // 耐性を満たしているか

        // Fills reducedDamage and isResisted by ref; they start at 0 and false. Hits on enemy
        // shots are applied at once even with multihit data, unlike hits on enemies.
        DRDamageUtility.PlayerShotDamageEnemySpecialShot(ref reducedDamage, ref isResisted, damage, attribute, resistanceKind
            , isDefenseIgnoring, this.Ctrl, specialShot, minimumDamage, leaderSkillValue, isCleanHit, isDamageAmplifyEnable);

        // ダメージを与える
        DRConstant.AttributeRelativeMeritsType attributeRelation = DRUtility.AttributeCheck(m_ShotData.Element, specialShot.Element);
        specialShot.TakeDamage(this, reducedDamage, isResisted, attributeRelation, isCleanHit, isDamageAmplifyEnable, false, false, false);

        // ヒット演出を発生
        CreateDamageElementHitBlastEffectOnHitPosition(m_ShotData.DamageResistanceKind, attribute, m_ShotData.HitDamageEffectType, enemyShot.UseGunData.Shot.ResistanceValues
            , enemyShot.MyTransform.position + enemyShot.CollisionOffset, enemyShot.MyTransform.localPosition + enemyShot.CollisionOffset, enemyShot.ShotRadius);
    }

    /// <summary>
    /// 当たり判定中(敵ショット）
    /// </summary>
    /// <param name="enemyShot"></param>
    public override void TriggerStay(DREnemyShotBase enemyShot, bool isCleanHit)
    {
        base.TriggerStay(enemyShot, isCleanHit);

        // 無敵時間にヒットしない
        if (IsNowFrameHitTarget(enemyShot.MyInstanceID)) return;

        // 連続ヒットのみを判定
        if (!m_ShotData.IsMultihit) return;

        // 敵の遠隔攻撃のみを対象にする
        var specialShot = enemyShot as DREnemySpecialShot;
        // Follows the same damage path as TriggerEnter for enemy shots, but skips the
        // HitEnemyShotsList check and runs only for multihit data.
        if (specialShot == null) return;

        // タイマーのチェック
        if (!IsHitTiming(enemyShot.MyInstanceID, m_ShotData.MultihitInterval)) return;

        // ダメージ計算の準備
        float damage = m_ShotData.Damage;
        int minimumDamage = m_ShotData.MinimumDamage;
        DRData.EElement attribute = m_ShotData.Element;
        int resistanceKind = m_ShotData.DamageResistanceKind;
        bool isDefenseIgnoring = false;
        float leaderSkillValue = IsNormalShot ? 1.0f : Ctrl.ReceivedLeaderSkillEffect.SkillDamageIncrease;
        bool isDamageAmplifyEnable = DRBattleUtility.Inst.IsDamageAmplifyEnable(Ctrl, specialShot);

        // ダメージ計算
        int reducedDamage = 0;  // 軽減後のダメージ量
        bool isResisted = false;  // 耐性を満たしているか

        DRDamageUtility.PlayerShotDamageEnemySpecialShot(ref reducedDamage, ref isResisted, damage, attribute, resistanceKind
            , isDefenseIgnoring, this.Ctrl, specialShot, minimumDamage, leaderSkillValue, isCleanHit, isDamageAmplifyEnable);

        // ダメージを与える
        DRConstant.AttributeRelativeMeritsType attributeRelation = DRUtility.AttributeCheck(m_ShotData.Element, specialShot.Element);
        specialShot.TakeDamage(this, reducedDamage, isResisted, attributeRelation, isCleanHit, isDamageAmplifyEnable, false, false, false);

        // ヒット演出を発生
        CreateDamageElementHitBlastEffectOnHitPosition(m_ShotData.DamageResistanceKind, attribute, m_ShotData.HitDamageEffectType, enemyShot.UseGunData.Shot.ResistanceValues
            , enemyShot.MyTransform.position + enemyShot.CollisionOffset
            , enemyShot.MyTransform.localPosition + enemyShot.CollisionOffset, enemyShot.ShotRadius);
    }

    /// <summary>
    /// 当たり判定終了(敵ショット）
    /// </summary>
    /// <param name="enemyShot"></param>
    public override void TriggerExit(DREnemyShotBase enemyShot)
    {
        base.TriggerExit(enemyShot);

        // Lets the enemy shot count as a new contact on its next TriggerEnter.
        HitEnemyShotsList.Remove(enemyShot);
    }
    #endregion

    #region 敵バリアオブジェクトに対して

    /// <summary>
    /// 当たり判定開始（敵バリアオブジェクト）
    /// </summary>
    public override void TriggerEnter(DREnemyBarrierManager.BarrierObject barrier, bool isCleanHit)
    {
        base.TriggerEnter(barrier, isCleanHit);

        // 無敵時間にヒットしない
        if (IsNowFrameHitTarget(barrier.MyInstanceID)) return;

        // Entries in HitEnemyBarrierList are only ever added, so after its first TriggerEnter a
        // barrier takes further damage from this shot only through TriggerStay with multihit data.
        if (CheckHitEnemyBarrier(barrier)) return;

        // 連続ヒットの場合はタイマーのチェック
        if (m_ShotData.IsMultihit && !IsHitTiming(barrier.MyInstanceID, m_ShotData.MultihitInterval)) return;

        DamageEnemyBarrier(barrier, isCleanHit);
    }

    /// <summary>
    /// 当たり判定中（敵バリアオブジェクト）
    /// </summary>
    public override void TriggerStay(DREnemyBarrierManager.BarrierObject barrier, bool isCleanHit)
    {
        base.TriggerStay(barrier, isCleanHit);

        // 無敵時間にヒットしない
        if (IsNowFrameHitTarget(barrier.MyInstanceID)) return;

        // 連続ヒットのみを判定
        if (!m_ShotData.IsMultihit) return;

        // タイマーのチェック
        if (!IsHitTiming(barrier.MyInstanceID, m_ShotData.MultihitInterval)) return;

        DamageEnemyBarrier(barrier, isCleanHit);
    }

    #endregion

    /// <summary>
    /// 敵ショットに複数回あたる処理か
    /// </summary>
    /// <param name="enemyShot"></param>
    /// <returns></returns>
    private bool CheckHitEnemyShot(DREnemyShotBase enemyShot)
    {
        // Returns true when the enemy shot is already recorded. Otherwise it records the shot and
        // returns false, so only the first contact gets through.
        bool find = false;
        for (int i = 0; i < HitEnemyShotsList.Count; i++)
        {
            if (HitEnemyShotsList[i] == enemyShot)
            {
                find = true;
                break;
            }
        }

        if (!find)
        {
            // 一度もあたったことがない敵ならば記録する
            HitEnemyShotsList.Add(enemyShot);
            return false;
        }
        return true;
    }
    /// <summary>
    /// 敵あたり判定処理
    /// </summary>
    /// <param name="enemy"></param>
    /// <param name="isCleanHit"></param>
    private void DamageEnemy(DREnemyCtrlBase enemy, bool isCleanHit)
    {
        // With multihit data the hit is only queued. DelayHit later applies the damage,
        // deceleration and effects in the same way as the else branch.
        if (IsDelayCreate)
        {
            // Evaluated and stored now, so DelayHit uses the amplify state from the moment of
            // contact rather than from when the entry is drained.
            var isDamageAmplifyEnable = DRBattleUtility.Inst.IsDamageAmplifyEnable(Ctrl, enemy);
            // ヒットさせた際の演出用の情報格納
            DelayHitInfoList.Add(new DRDelayHitInfo(enemy, isCleanHit, isDamageAmplifyEnable));
        }
        else
        {
            DRConstant.AttributeRelativeMeritsType attributeRelation = DRUtility.AttributeCheck(m_ShotData.Element, enemy.Element);

            float leaderSkillValue = IsNormalShot ? 1.0f : Ctrl.ReceivedLeaderSkillEffect.SkillDamageIncrease;
            var isDamageAmplifyEnable = DRBattleUtility.Inst.IsDamageAmplifyEnable(Ctrl, enemy);

            int damage = 0;
            bool isResisted = false;
            DRDamageUtility.PlayerShotDamage(ref damage, ref isResisted
                , m_ShotData.Damage, m_ShotData.Element, m_ShotData.DamageResistanceKind, false, Ctrl, enemy, m_ShotData.MinimumDamage,
                leaderSkillValue, isCleanHit, isDamageAmplifyEnable);

            enemy.TakeDamage(this, damage, isResisted, 0.1f, attributeRelation, isCleanHit, isDamageAmplifyEnable
                , DRPlayerShotBase.GetDeathAnimation(enemy.EnemyUnitData.Size), true, false);
            if (IsNormalShot)
            {
                // Only normal shots reset the enemy's deceleration skill timer.
                enemy.DecelerationSkillTimer(Ctrl);
            }
            // ヒット演出
            Hit(enemy);
        }
    }

    /// <summary>
    /// ヒット演出
    /// </summary>
    /// <param name="enemyCtrl"></param>
    private void Hit(DREnemyCtrlBase enemyCtrl)
    {
        // A dying enemy gets the default hit text at the shot's position instead of the element
        // blast at the enemy. The shield resist effect and the hit sound play in both cases.
        CreateShieldResistEffect(m_ShotData.Element, enemyCtrl);
        if (enemyCtrl.IsDying)
        {
            CreateDefaultHitTextEffect(enemyCtrl, _myTransform.position);
        }
        else
        {
            CreateDamageElementHitBlastEffectOnHitPosition(m_ShotData.DamageResistanceKind, m_ShotData.Element, m_ShotData.HitDamageEffectType, enemyCtrl.EnemyUnitData.ResistanceValues
                    , enemyCtrl.MyTransform.position, enemyCtrl.CollisionPosition, enemyCtrl.SphereRadius);
        }
        PlayShotHitSE(enemyCtrl, enemyCtrl.RefModelObject);
    }

    /// <summary>
    /// 敵に対して複数回あたる処理か
    /// </summary>
    /// <param name="enemy"></param>
    /// <returns></returns>
    private bool CheckHitEnemy(DREnemyCtrlBase enemy)
    {
        // Works like CheckHitEnemyShot: it returns true for an enemy already recorded, and
        // otherwise records it and returns false.
        bool find = false;
        for(int i = 0; i < HitEnemiesList.Count; i ++)
        {
            if (HitEnemiesList[i] == enemy)
            {
                find = true;
                break;
            }
        }

        if (!find)
        {
            // 一度もあたったことがない敵ならば記録する
            HitEnemiesList.Add(enemy);
            return false;
        }
        return true;
    }

    /// <summary>
    /// バリアオブジェクト あたり判定処理
    /// </summary>
    /// <param name="barrier"></param>
    /// <param name="isCleanHit"></param>
    private void DamageEnemyBarrier(DREnemyBarrierManager.BarrierObject barrier, bool isCleanHit)
    {
        // Barrier damage passes no element or resistance; only the leader skill factor, the
        // minimum damage and the clean-hit flag shape it.
        float leaderSkillValue = IsNormalShot ? 1.0f : Ctrl.ReceivedLeaderSkillEffect.SkillDamageIncrease;

        int damage = DRDamageUtility.PlayerShotDamageEnemyBarrier(m_ShotData.Damage, false, Ctrl, m_ShotData.MinimumDamage
            , barrier, leaderSkillValue, isCleanHit);

        barrier.TakeDamage(this, damage, false);

        // ヒット演出
        Hit(barrier);
    }

    /// <summary>
    /// (バリアオブジェクト)ヒット演出
    /// </summary>
    /// <param name="barrier"></param>
    private void Hit(DREnemyBarrierManager.BarrierObject barrier)
    {
        // 攻撃属性などに関するヒット演出
        CreateDamageElementHitBlastEffectOnHitPosition(m_ShotData.DamageResistanceKind, m_ShotData.Element, m_ShotData.HitDamageEffectType, null
            , barrier.LastPosition, barrier.CollisionPosition, barrier.Radius, barrier.IsInvincible);
    }

    /// <summary>
    /// バリアオブジェクトに複数回あたる処理か
    /// </summary>
    /// <param name="barrier"></param>
    /// <returns></returns>
    private bool CheckHitEnemyBarrier(DREnemyBarrierManager.BarrierObject barrier)
    {
        // Recreates the list with capacity 4 if it is null. This class never removes a barrier
        // once it is added.
        if (HitEnemyBarrierList == null)
        {
            HitEnemyBarrierList = new List<DREnemyBarrierManager.BarrierObject>(4);
        }

        bool find = false;
        for (int i = 0; i < HitEnemyBarrierList.Count; i++)
        {
            if (HitEnemyBarrierList[i] == barrier)
            {
                find = true;
                break;
            }
        }

        if (!find)
        {
            // 一度もあたったことがないバリアならば記録する
            HitEnemyBarrierList.Add(barrier);
            return false;
        }
        return true;
    }

    /// <summary>
    /// ヒット音を再生
    /// </summary>
    /// <param name="hitEffect"></param>
    private void PlayShotHitSE(DREnemyCtrlBase enemyCtrl, GameObject hitEffect = null)
    {
        // The normal hit sound always plays. A Disadvantage match adds the resist sound and an
        // Advantage match adds the critical sound, so those cases play two sounds.
        var attributeValue = DRUtility.AttributeCheck(m_ShotData.Element, enemyCtrl.Element);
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
    /// (連射弾のみが使用）ヒット演出例外フレーム対策のディレイ処理
    /// </summary>
    private void DelayHit(bool isAll)
    {
        // Does nothing when the queue is empty, or when any boomerang has already applied a
        // delayed hit this frame.
        if (DelayHitInfoList.Count == 0)
        {
            return;
        }

        if (DelayCreateEffectNum >= 1)
        {
            return;
        }

        var maxDelayNum = DRData.DRDataManager.Instance.ParameterManager.BattleParameters.PlayerShotHitActionPerFrame;
        // With isAll the whole queue is taken; otherwise at most maxDelayNum entries. For example,
        // 5 queued with a limit of 3 applies 3 now and leaves 2 for a later frame. GoOutward only
        // ever passes false.
        var delayNum = isAll ? DelayHitInfoList.Count : DelayHitInfoList.Count >= maxDelayNum ? maxDelayNum : DelayHitInfoList.Count;

        while(delayNum > 0)
        {
            // Takes entries from the front, so hits are applied in the order they were queued.
            var info = DelayHitInfoList[0];
            
            DRConstant.AttributeRelativeMeritsType attributeRelation = DRUtility.AttributeCheck(m_ShotData.Element, info.Enemy.Element);

            float leaderSkillValue = IsNormalShot ? 1.0f : Ctrl.ReceivedLeaderSkillEffect.SkillDamageIncrease;

            int damage = 0;
            bool isResisted = false;
            DRDamageUtility.PlayerShotDamage(ref damage, ref isResisted
                , m_ShotData.Damage, m_ShotData.Element, m_ShotData.DamageResistanceKind, false, Ctrl, info.Enemy, m_ShotData.MinimumDamage,
            leaderSkillValue, info.IsCleanHit, info.IsDamageAmplifyEnable);

            info.Enemy.TakeDamage(this, damage, isResisted, 0.1f, attributeRelation, info.IsCleanHit, info.IsDamageAmplifyEnable
            , DRPlayerShotBase.GetDeathAnimation(info.Enemy.EnemyUnitData.Size), true, false);
            if (IsNormalShot)
            {
                info.Enemy.DecelerationSkillTimer(Ctrl);
            }
            // ヒット演出
            Hit(info.Enemy);
            
            info = null;
            DelayHitInfoList.RemoveAt(0);
            delayNum--;
            // Counts toward the shared per-frame limit checked on entry, so other boomerangs skip
            // DelayHit for the rest of this frame.
            DelayCreateEffectNum++;
            // Stops early if the queue empties before delayNum reaches 0.
            if (DelayHitInfoList.Count <= 0)
            {
                break;
            }
        }
    }
}
