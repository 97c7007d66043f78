/*
 * Drives a player shot that sets off a forward chain of delayed explosions. Start jumps the shot
 * forward with collision off. The first Update past its wait shows a ready effect and sound, and
 * spawns one child of the same type further ahead, which repeats the cycle; each link spawns the
 * next until a shot reaches local z 20. Half a second after its wait ends, a shot explodes and
 * turns on a larger collision. That collision is turned off again once CollisionExecuted has
 * reported a pass, and the object is removed one second after the explosion. The TriggerEnter
 * overloads apply damage and hit effects to enemies, barriers and enemy special shots.
 */
using UnityEngine;

public class DRPlayerContinuouslyExplosionShot : DRPlayerShotBase
{

    public static int InstantKillDamage { get; set; }

    /// <summary>
    /// 弾の仕様
    /// </summary>
    protected DRData.DRDataShotContinuityExplosive ShotExplosiveData;
    /// <summary>
    /// 爆発のエフェクト
    /// </summary>
    private DRRecycleEffect _explosionEffect;
    /// <summary>
    /// ヒットエフェクト
    /// </summary>
    private DRRecycleEffect _hitEffect;

    /// <summary>
    /// 爆発判定が出たかどうか
    /// </summary>
    bool IsCreatedExplosion;
    /// <summary>
    /// 爆発判定待ちのタイマー
    /// </summary>
    float ExplosionWaitTimer;

    /// <summary>
    /// 削除待ちのタイマー
    /// </summary>
    float ExplosionDeleteTimer;

    /// <summary>
    /// 爆発するまでの時間
    /// </summary>
    protected float ExplosionTimeMax;
    /// <summary>
    /// 爆発するまでの時間（連鎖する次の爆発まで）
    /// </summary>
    protected float NextExplosionTime;

    /// <summary>
    /// 〇〇メートル進んだら爆発する
    /// </summary>
    protected float FirstExplosionDistance = 2;

    /// <summary>
    /// 連鎖爆発する場合の爆発する直前に進む距離
    /// </summary>
    protected float NextExplosionDistance = 4;

    /// <summary>
    /// 第一派か連鎖の派
    /// </summary>
    protected bool IsChildren = false;

    /// <summary>
    /// 開始されたタイミングでの初回処理を実行したかどうか
    /// </summary>
    private bool IsFinishedInit;

    /// <summary>
    /// Set by CollisionExecuted once a collision pass has run after the explosion. From then on,
    /// UpdateExplosionWaitTimer keeps IsCollision off so the explosion stops hitting.
    /// </summary>
    private bool IsCollisionExecuted = false;

    /// <summary>
    /// Handle of the ready sound started in BulletHit, which Explode fades out. It is -1 until
    /// BulletHit runs, and within Update BulletHit always runs before Explode can.
    /// </summary>
    private int SEID = -1;
			
	#region MonoBehaviour Methodss
	// Use this for initialization
	protected override void Start()
	{
		base.Start();
		
		//弾のデータを取得
		this.ShotExplosiveData = this.GunData.Shot as DRData.DRDataShotContinuityExplosive;
		
		//弾の見た目部分の回転
		this._myTransform.Rotate(new Vector3(this._myTransform.localRotation.x, this.GunData.Angle, this._myTransform.localRotation.z));
		
		//当たり判定を切る
		this.IsCollision = false;

		//設定値を代入
		FirstExplosionDistance = this.ShotExplosiveData.ExplosionStartRange;
		// Shot data replaces the field initialisers before they are used. The jump below uses
		// these distances: with ExplosionStartRange 2 and ExplosionRange 4, the first shot starts
		// 2 units ahead along its forward, and each child starts 4 units beyond the point where it
		// was spawned.
		NextExplosionDistance = this.ShotExplosiveData.ExplosionRange;
		// NextExplosionTime is only read in CreateChildren, where it becomes the child's
		// ExplosionTimeMax wait.
		NextExplosionTime = this.ShotExplosiveData.ExplosionInterval;
		//弾のコリジョンの大きさをセット
		this.ShotRadius = this.ShotExplosiveData.CollisionRadius;
		// The offset is along local z only; Explode sets the same offset again when it enlarges
		// the radius.
		this.CollisionOffset = new Vector3(0 ,0, this.ShotExplosiveData.CollisionOffset);

		//子供の場合は連鎖爆発の距離だけ進める
		if (this.IsChildren == true)
		{
			//連鎖爆発の位置まで進める
			this.MyTransform.localPosition += this.MyTransform.forward * NextExplosionDistance;
		}
		else
		{
			//最初の爆発の位置まで進める
			this.MyTransform.localPosition += this.MyTransform.forward * FirstExplosionDistance;
		}

		this.IsCreatedExplosion = false;
		this.IsCollisionExecuted = false;
	}
	protected override void OnDestroy()
	{
		base.OnDestroy();
	}
	// Update is called once per frame
	protected override void Update()
	{
		base.Update();
        
		// Shots past local z 20 are removed at once. The same limit stops CreateChildren below,
		// which is what ends the chain.
		if (this.MyTransform.localPosition.z > 20)
		{
			Destroy(this.gameObject);
			return ;
		}

        // Time of the player-shot group from DRTime, used for both the wait timer and the delete
        // timer.
        float deltaTime = DRTime.deltaTime[(int)DRTime.Group.PlayerShot];
        // Counts from the shot's first Update and is never reset. For a child it gates everything
        // below.
        this.ExplosionWaitTimer += deltaTime;

		//分裂弾の場合は指定時間まで待つ
		if (this.IsChildren == true && this.ExplosionWaitTimer < this.ExplosionTimeMax)
		{
			// A child does nothing until its wait reaches ExplosionTimeMax, which is the parent's
			// ExplosionInterval. ExplosionTimeMax is only assigned for children here, so a first
			// shot passes straight through at the default 0.
			return ;
		}

		//最初の１回目はヒット処理をとおす
		if (this.IsFinishedInit == false)
		{
			//ヒット処理
			this.BulletHit();

			// The test is strictly below 20, so a shot at exactly z 20 is neither removed above
			// nor allowed to spawn a child. Because this block runs once, each shot spawns at most
			// one child.
			if (this.MyTransform.localPosition.z < 20)
			{
				//分裂する弾を作る
				this.CreateChildren();
			}

			//一回目を通過したフラグ
			this.IsFinishedInit = true;
		}

		//爆発タイマーのUpdate
		this.UpdateExplosionWaitTimer(deltaTime);

		//削除タイマー
		this.UpdateDeleteTimer(deltaTime);
	}
    #endregion

	#region Update Methods
	/// <summary>
	/// 爆発判定待ちのタイマーのUpdate
	/// 
	/// ** DRPlayerContinuouslyExplosionShot.Update() 内で呼ばれる
	/// </summary>
	private void UpdateExplosionWaitTimer(float deltaTime)
	{
		// Explodes once the wait timer passes 0.5 s plus ExplosionTimeMax. A first shot explodes
		// just after 0.5 s; a child with ExplosionInterval 0.3 readies at 0.3 s and explodes after
		// 0.8 s. After Explode, collision stays on until CollisionExecuted has flagged a pass, and
		// is then kept off every frame.
		if (this.ExplosionWaitTimer > (0.5f + this.ExplosionTimeMax))
		{
			//爆発判定の生成をしていない
			if (this.IsCreatedExplosion == false)
			{
				//爆発する
				this.Explode();
			}
			else if (this.IsCollisionExecuted == true)
			{
				this.IsCollision = false;
			}
		}
	}

	/// <summary>
	/// 削除のタイマー
	/// </summary>
	private void UpdateDeleteTimer(float deltaTime)
	{
		//爆発判定を作っているなら
		if (this.IsCreatedExplosion == true)
		{
			// Counts only after Explode, so the object is destroyed on the first Update more than
			// 1 s after the explosion.
			this.ExplosionDeleteTimer += deltaTime;
			//1秒待って
			if (this.ExplosionDeleteTimer > 1)
			{
				//削除
				Destroy(this.gameObject);
			}
		}
	}
    #endregion
	
	#region Triggerd Method
    public override void TriggerEnter(DREnemyCtrlBase enemy, bool isCleanHit)
    {
        base.TriggerEnter(enemy, isCleanHit);

        // 現在のフレームで、Hit処理を実行したラスターなら、Hit処理を行わない。
        if (IsNowFrameHitTarget(enemy.MyInstanceID) == true)
            return;

        // Reached only when this target was not already handled in the current frame, so several
        // overlapping reports in one frame deal damage once.
        DamageEnemy(enemy, isCleanHit);
    }

    // ==============================================================
    /// <summary>
    /// 敵壁の場合
    /// </summary>
    public override void TriggerEnter(DREnemyBarrierManager.BarrierObject barrier, bool isCleanHit)
    {
        base.TriggerEnter(barrier, isCleanHit);

        // 現在のフレームで、Hit処理を実行したラスターなら、Hit処理を行わない。
        if (IsNowFrameHitTarget(barrier.MyInstanceID) == true)
            return;

        DamageEnemyBarrier(barrier, isCleanHit);
    }

    // ==============================================================
    /// <summary>
    /// 敵のOccurrenceShotとの判定
    /// </summary>
    /// <param name="enemyShot"></param>
    public override void TriggerEnter(DREnemyShotBase enemyShot, bool isCleanHit)
    {
        base.TriggerEnter(enemyShot, isCleanHit);

        // 現在のフレームで、Hit処理を実行したラスターなら、Hit処理を行わない。
        if (IsNowFrameHitTarget(enemyShot.MyInstanceID) == true)
            return;

        //敵弾に当たった場合
        DREnemySpecialShot occurrenceShot = enemyShot as DREnemySpecialShot;
        // Only DREnemySpecialShot targets take damage; any other enemy shot type is ignored after
        // the base call.
        if (occurrenceShot == null)
            return;

        float damage = ShotExplosiveData.Damage;
        int minimumDamage = ShotExplosiveData.MinimumDamage;
        DRData.EElement element = ShotExplosiveData.Element;
        int resistanceKind = ShotExplosiveData.DamageResistanceKind;
        bool isDefenceIgnoring = ShotExplosiveData.IsDefenseIgnoring;

        DRConstant.AttributeRelativeMeritsType meritsType = DRUtility.AttributeCheck(ShotExplosiveData.Element, occurrenceShot.Element);

        // The leader-skill damage increase applies only when this is not a normal shot; normal
        // shots use a rate of 1.0.
        float skillDamageRate = IsNormalShot == false ? Ctrl.ReceivedLeaderSkillEffect.SkillDamageIncrease : 1.0f;


        bool isDamageAmplify = DRBattleUtility.Inst.IsDamageAmplifyEnable(this.Ctrl, occurrenceShot);

        int calcDamage = 0;
        bool isMinimumDamage = false;

        // Fills calcDamage and isMinimumDamage through the ref parameters, starting from the 0 and
        // false set above. TakeDamage then receives both values.
        DRDamageUtility.PlayerShotDamageEnemySpecialShot(ref calcDamage, ref isMinimumDamage,
                                   damage, element, resistanceKind,
                                   isDefenceIgnoring, Ctrl, occurrenceShot,
                                   minimumDamage, skillDamageRate, isCleanHit,
                                   isDamageAmplify);

        occurrenceShot.TakeDamage(this, calcDamage, isMinimumDamage, meritsType, isCleanHit, isDamageAmplify);

        //ヒットエフェクトの再生
        CreateDamageElementHitBlastEffectOnHitPosition(ShotExplosiveData.DamageResistanceKind,
                                                       ShotExplosiveData.Element,
                                                       ShotExplosiveData.HitDamageEffectType,
                                                       occurrenceShot.GetResistanceValues(),
                                                       occurrenceShot.MyTransform.position + occurrenceShot.CollisionOffset,
                                                       occurrenceShot.MyTransform.localPosition + occurrenceShot.CollisionOffset,
                                                       occurrenceShot.ShotRadius);
    }

    /// <summary>
    /// エレメントスロットシステムを使ったショット（自機）の、専用処理
    /// TriggerGuard でIsCollisionがfalseになった場合、次に処理が走った時不要な処理が行われないようにコールバック
    /// </summary>
    public override void CollisionExecuted()
    {
        base.CollisionExecuted();

		// Only passes reported after Explode count. Before the explosion the flag stays false, so
		// UpdateExplosionWaitTimer cannot turn collision off early.
		if (this.IsCreatedExplosion == true &&
		    this.IsCollisionExecuted == false)
		{
	        this.IsCollisionExecuted = true;
		}
    }

	#endregion

	#region Destroy Methods
	/// <summary>
	/// 連鎖する次の爆発の弾を作る
	/// 
	/// ** 初回のヒット処理の後に実行される
	/// </summary>
	protected void CreateChildren()
	{
		// The child is a new bare GameObject under the shot parent, not a copy of this one. Its
		// setup comes from Init and the fields assigned below.
		GameObject obj = new GameObject("Shot");
		obj.transform.parent = DRBattleUtility.Inst.RefShotParentTrans;
		Vector3 position = MyTransform.localPosition;
		// The height is reset to the battle shot height, while x and z are kept from this shot.
		position.y = DRConstant.BattleShotHeight;
		obj.transform.localPosition = position;
		
		// These fields are set right after AddComponent, before Unity calls the child's Start on a
		// later frame. Start then reads IsChildren to choose the chain distance for its forward
		// jump.
		DRPlayerContinuouslyExplosionShot child = obj.AddComponent<DRPlayerContinuouslyExplosionShot>();
		child.Init(this.Ctrl, this.GunData);
		child.IsNormalShot = IsNormalShot;
		child.IsChildren = true;
		child.IsCollision = false;
		// The child waits ExplosionInterval before readying and spawning its own child, then
		// explodes 0.5 s after that.
		child.ExplosionTimeMax = NextExplosionTime;
        // Registers the child with the collision manager under the gun's shot type.
        DRCollisionManager.Inst.AddPlayerShot(child, this.GunData.Shot.Type);
	}
	#endregion

	#region Effect Methods

    /// <summary>
    /// 爆発前のヒットエフェクトを出す
    /// </summary>
    private void BulletHit()
    {
        //生成直後ヒットエフェクト（弾と同じもの）
        this.IsCollision = false;

        Transform parentTransform = DRBattleUtility.Inst.RefShotHitParentTrans;
        this._hitEffect = this.CreateHitEffect(parentTransform);
        
		// CreateHitEffect placed the effect at the parent transform; these lines move it onto this
		// shot, put it in the player-shot time group and colour it by element.
		this._hitEffect.MyTransform.parent = DRBattleUtility.Inst.RefShotHitParentTrans;
		this._hitEffect.MyTransform.position = this._myTransform.position;
		this._hitEffect.TimeGroup = DRTime.Group.PlayerShot;
		this._hitEffect.EffectColor = DRUtility.AttributeToColor(ShotExplosiveData.Element);
		this._hitEffect.Play();
		// The sound is attached to the hit effect, and its handle is kept so Explode can stop it.
		SEID = SysGame.Sound.PlaySE("SE_Btl_Shot_Devil_ContinuouslyExp_Ready", this._hitEffect.Effect);
    }

	#region Damege
	/// <summary>
	/// 敵へのダメージ
	/// </summary>
	private void DamageEnemy(DREnemyCtrlBase enemy, bool isCleanHit)
	{
		//敵に当たった場合
		DRConstant.AttributeRelativeMeritsType meritsType =
            DRUtility.AttributeCheck(this.ShotExplosiveData.Element, enemy.Element);

		// The same rule as the special-shot path: the leader-skill increase applies only to shots
		// that are not normal.
		float skillDamageRate = IsNormalShot == false ? Ctrl.ReceivedLeaderSkillEffect.SkillDamageIncrease : 1.0f;

        bool isDamageAmplify = DRBattleUtility.Inst.IsDamageAmplifyEnable(this.Ctrl, enemy);


		//ダメージ量をこっちで決定
        int calcDamage = 0;
        bool isMinimumDamage = false;

        DRDamageUtility.PlayerShotDamage(ref calcDamage, ref isMinimumDamage,
                                         ShotExplosiveData.Damage,
                                         ShotExplosiveData.Element,
                                         ShotExplosiveData.DamageResistanceKind,
                                         ShotExplosiveData.IsDefenseIgnoring,
                                         Ctrl, enemy, ShotExplosiveData.MinimumDamage,
                                         skillDamageRate, isCleanHit,
                                         isDamageAmplify);

		// Besides the damage values, passes a death animation chosen from the enemy's size.
		enemy.TakeDamage(this, calcDamage, 
                         isMinimumDamage,
                         0.1f,
		                 meritsType, isCleanHit, isDamageAmplify,
                         DRPlayerShotBase.GetDeathAnimation(enemy.EnemyUnitData.Size),
                         true);

		//敵のスキルタイマーをスキップする
		if (IsNormalShot == true)
		{
			// Only normal shots slow the enemy's skill timer.
			enemy.DecelerationSkillTimer(Ctrl);
		}

		DamageHit(enemy);
	}

	/// <summary>
	/// ダメージ（ヒットする物の座標に発生するエフェクトは、生成しない場合もあります。）
	/// </summary>
	/// <param name="enemyCtrl">ヒットした敵</param>
	private void DamageHit(DREnemyCtrlBase enemyCtrl)
	{
		//別処理
		this.CreateShieldResistEffect(ShotExplosiveData.Element, enemyCtrl);
		
		//ヒットする物の座標に発生するエフェクトは、生成しない場合もあります。
		if(enemyCtrl.IsDying)
		{
			// A dying enemy gets only the default hit text effect; the element blast effect is
			// shown only for living enemies.
			CreateDefaultHitTextEffect(enemyCtrl, enemyCtrl.MyTransform.position);
		}
		else
		{
			CreateDamageElementHitBlastEffectOnHitPosition
			(
				ShotExplosiveData.DamageResistanceKind,
				ShotExplosiveData.Element, 
				ShotExplosiveData.HitDamageEffectType,
				enemyCtrl.EnemyUnitData.ResistanceValues,
				enemyCtrl.MyTransform.position,
				enemyCtrl.CollisionPosition,
				enemyCtrl.SphereRadius
			);
		}
	}

	// ==============================================================
	/// <summary>
	/// 敵壁へのダメージ
	/// </summary>
	/// <param name="barrier"></param>
	private void DamageEnemyBarrier(DREnemyBarrierManager.BarrierObject barrier, bool isCleanHit)
	{
		//敵壁に当たった場合
		float skillDamageRate = IsNormalShot == false ? Ctrl.ReceivedLeaderSkillEffect.SkillDamageIncrease : 1.0f;

		//ダメージ量をこっちで決定
        int calcDamage = DRDamageUtility.PlayerShotDamageEnemyBarrier(
                                         ShotExplosiveData.Damage,
                                         ShotExplosiveData.IsDefenseIgnoring,
                                         Ctrl, ShotExplosiveData.MinimumDamage,
                                         barrier, skillDamageRate, isCleanHit);

		// Barrier damage comes back as the return value, not through ref parameters, and no
		// element matchup is computed for barriers.
		barrier.TakeDamage(this, calcDamage);

        DamageHitBarrier(barrier);
	}

    /// <summary>
    /// ダメージ（ヒットする物の座標に発生するエフェクトは、生成しない場合もあります。詳しくはDamageHit()の処理を参照の事）
    /// </summary>
	private void DamageHitBarrier(DREnemyBarrierManager.BarrierObject barrier)
    {
        //ヒットする物の座標に発生するエフェクトは、生成しない場合もあります。
        CreateDamageElementHitBlastEffectOnHitPosition(
                    ShotExplosiveData.DamageResistanceKind,
                    ShotExplosiveData.Element, 
                    ShotExplosiveData.HitDamageEffectType,
                    null,
                    barrier.LastPosition,
                    barrier.CollisionPosition,
                    barrier.Radius,
                    barrier.IsInvincible);
    }
	#endregion
	
	#region Effect Methods
	/// <summary>
	/// 爆発する
	/// </summary>
	private void Explode()
	{
		//Effect表示
		this._explosionEffect = this.CreateExplosionEffect();
		// The explosion effect is placed at this shot's position and rotation by
		// CreateExplosionEffect, then parented under the shot effect transform.
		this._explosionEffect.MyTransform.parent = DRBattleUtility.Inst.RefShotEffectTrans;
		this._explosionEffect.TimeGroup = DRTime.Group.PlayerShot;
		this._explosionEffect.Play();
        
		this.IsCreatedExplosion = true;

		// Collision turns on here for the first time in the shot's life. The radius switches from
		// CollisionRadius to CollisionSizeExplosion.
		this.IsCollision = true;

		this.ShotRadius = this.ShotExplosiveData.CollisionSizeExplosion;
		this.CollisionOffset = new Vector3(0 ,0, this.ShotExplosiveData.CollisionOffset);

        // Fades out the ready sound from BulletHit before the blast sound starts.
        SysGame.Sound.Stop(SEID, SysSound.FadeTimeType.Middle);
        SysGame.Sound.PlaySE("SE_Btl_Shot_Devil_ContinuouslyExp", this.gameObject);
		
		this.ShakeCamera();
	}
	
	/// <summary>
	/// ヒットエフェクト
	/// 
	/// ** Updateから実行される
	/// </summary>
	private DRRecycleEffect CreateHitEffect(Transform shotParentTransform)
	{
		DRRecycleEffect effect = null;
        // Takes the position and rotation from the given transform; BulletHit then moves the
        // effect onto the shot itself.
        effect = DRObjectRecycleManager.Inst.GetExplosionHitEffect(this.ShotExplosiveData.EffectShot);
        effect.MyTransform.position = shotParentTransform.position;
        effect.MyTransform.rotation = shotParentTransform.rotation;
		return effect;
	}

	/// <summary>
	/// 爆発エフェクト
	/// 
	/// ** Updateから実行される
	/// </summary>
	private DRRecycleEffect CreateExplosionEffect()
	{
		DRRecycleEffect effect = null;
        effect = DRObjectRecycleManager.Inst.GetExplosionEffect(this.ShotExplosiveData.EffectShot);
		// Unlike the hit effect, the explosion effect is coloured here and placed directly on this
		// shot.
		effect.EffectColor = DRUtility.AttributeToColor(ShotExplosiveData.Element);
		effect.MyTransform.position = this._myTransform.position;
		effect.MyTransform.rotation = this._myTransform.rotation;
		return effect;
	}
	#endregion

	/// <summary>
	/// カメラ振動
	/// </summary>
	protected override void ShakeCamera()
	{
        // Skips shaking while a 3D camera animation is already playing, so chained explosions that
        // go off close together do not restart it.
        if (DRUtility.IsPlayCameraAnimation(DRUtility.SetAnimCameraType.All3D))
        {
            return;
        }
        DRUtility.PlayCameraAnimation(
                     DRUtility.SetAnimCameraType.All3D,
                     DRObjectRecycleManager.Inst.GetCameraShakeAnimationClip(DRConstant.CameraShakeAnimID.SS));
	}
	#endregion
}
