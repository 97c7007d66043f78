/*
 * Drives a player homing laser. On Start it reads its typed shot data and spawns a pooled trail
 * effect. It then locks onto the nearest live enemy, special enemy shot or barrier. Each Update it
 * picks a new target if the current one is gone, turns toward the target's collision point on the
 * horizontal plane, and moves forward at a growing speed, snapping onto that point when the next
 * step would reach it. The three TriggerEnter overloads apply damage, disable the component and
 * destroy it after 0.5 seconds, and OnDestroy then hands the effect back to its pool.
 */
using DRData;
using UnityEngine;

public class DRPlayerHomingLaserShot : DRPlayerShotBase {
	// 個別WEBから制御する定数(基本的にこの値が操作されることは考えにくいため、ここに表記する)
	const float RotationSpeedMax	= 1800f;
	/// <summary>
	/// Added to AccelSpeed once per second of scaled time, so the movement multiplier grows
	/// linearly from its starting value of 1.
	/// </summary>
	const float AccelerationSpeed	= 5f;

	// ////////////////////
	// 個別WEBから制御する変数
	// ////////////////////
	/// <summary>ターゲットとなるエネミーの情報を格納するクラス.</summary>
	DREnemyCtrlBase TargetEnemy;
	/// <summary>ターゲットとなる敵弾の情報を格納するクラス.</summary>
	DREnemySpecialShot TargetSpecialShot;
	/// <summary>ターゲットとなるバリアーの情報を格納するクラス.</summary>
	DREnemyBarrierManager.BarrierObject TargetBarrier;
	/// <summary>ターゲットの座標を格納する変数.</summary>
	Transform TargetTransform;
	/// <summary>ホーミングレーザーの飛翔エフェクト.</summary>
	DRRecycleEffect	_effectShot;
	/// <summary>弾の移動速度.</summary>
	float MovementSpeed;
	/// <summary>弾の回転速度.</summary>
	float RotationSpeed			= 100;
	/// <summary>弾の回転速度のランダム補正値.</summary>
	float RandomRotationSpeed;
	/// <summary>弾が着弾する時の、敵機中心座標からのオフセット値.</summary>
	Vector3 ImpactOffset		= Vector3.zero;
	/// <summary>ターゲットの前フレーム時点での座標を格納する変数.</summary>
	Vector3 PrevTargetLocalPosition;
	/// <summary>弾の加速度.</summary>
	float AccelSpeed			= 1f;
	/// <summary>自動追尾するレーザーかどうか.</summary>
	bool	_isFieldShotHomingLaser	= false;
	/// <summary>ホーミング係数.</summary>
	float HomingCoefficient;

	/// <summary>
	/// 自身を表すDRData.DRDataShotHomingLaserを入力として持つプロパティ.
	/// </summary>
	public	DRData.DRDataShotHomingLaser		HomingData				{ get; set; }
	/// <summary>
	/// Set by SetShotType only when the shot type is ReflectionHomingLaser. HomingData is set only
	/// for HomingLaser, so at most one of the two is non-null.
	/// </summary>
	public	DRData.DRDataShotReflectionHomingLaser	ReflectionHomingData	{ get; set; }
	/// <summary>
	/// Read only while IsFieldShotHomingLaser is false. It fixes the turn direction to left
	/// (negative) or right (positive) instead of the direction computed toward the target.
	/// </summary>
	public	DRShotCtrl.LaserDirection		ShotDirection			{ get; set; }
	/// <summary>
	/// Once true, Start aims the laser at its target and UpdateRotation steers by the real side of
	/// the target. UpdateHomingTargetTransform forces it to true whenever it has to pick a new
	/// target.
	/// </summary>
	public	bool						IsFieldShotHomingLaser {
		get { return _isFieldShotHomingLaser; }
		set { _isFieldShotHomingLaser = value; }
	}

	/// <summary>
	/// Returns the hit point of whichever stored target owns TargetTransform, plus ImpactOffset.
	/// The barrier is checked first, then the special shot, then the enemy. If none of them matches
	/// TargetTransform, the result is Vector3.zero.
	/// </summary>
	Vector3 TargetCollisionPosition {
		get {
			// Stays Vector3.zero when no branch matches, so movement and steering then head toward
			// the origin.
			Vector3 p = Vector3.zero;

			if(TargetBarrier != null && TargetBarrier.TargetObject != null && TargetTransform == TargetBarrier.TargetObject.transform) {
				p = TargetBarrier.CollisionPosition + ImpactOffset;
			} else if(TargetSpecialShot != null && TargetTransform == TargetSpecialShot.transform) {
				// A special shot's point is built from its local position plus its own
				// CollisionOffset, while the enemy and barrier expose a ready-made
				// CollisionPosition.
				p = TargetSpecialShot.MyTransform.localPosition + TargetSpecialShot.CollisionOffset + ImpactOffset;
			} else if(TargetEnemy != null && TargetTransform == TargetEnemy.transform) {
				p = TargetEnemy.CollisionPosition + ImpactOffset;
			}

			return p;
		}
	}

	// 処分.
	protected override void OnDestroy() {
		// The tint is reset before Despawn so the pooled effect goes back without this shot's
		// element color. Nulling the field stops a second despawn.
		if( _effectShot != null ) {
			_effectShot.EffectColor = DRConstant.NothingColor;	// 色補正を無しに設定
			_effectShot.Despawn();
			_effectShot = null;
		}
	}

	// 開始.
	protected override void Start () {
		// Order matters here. SetShotType must fill HomingData or ReflectionHomingData before
		// SetHomingCoefficient and CreateBulletEffect read them.
		base.Start();
		SetShotType();
		SetHomingCoefficient();
		// Cached before CreateBulletEffect and the aiming code below, which both use _myTransform.
		_myTransform	= transform;

		// 攻撃処理
		MovementSpeed		= this.GunData.Shot.Speed;							// 移動速度を取得

		// エフェクトの生成
		CreateBulletEffect();

		// ターゲットを設定
		SetTargetTransform( this.Ctrl.MyTransform );

		// 撃ち出した瞬間のターゲットの方向に自身を向ける。
		if( IsFieldShotHomingLaser ) {
			// For field-homing lasers, this replaces the heading chosen in SetTargetTransform. The
			// laser faces the target on the XZ plane, then turns by the gun's base angle about its
			// local up axis.
			Vector3 vec = TargetCollisionPosition - _myTransform.localPosition;			// ターゲットへのベクトルを取得
			// 上下移動をしないので、垂直成分を0に。
			vec.y = 0;
			vec.Normalize();														// vecの正規化
			_myTransform.forward = vec;												// 着弾の時の敵機へ自身の正面を向ける
			_myTransform.Rotate(Vector3.up, this.GunData.Angle);					// 基本の射出角度分を回転させる
		}

		// The integer overload of Random.Range excludes its maximum, so this bonus is 0 to 199
		// degrees per second. It stays fixed for the laser's whole life.
		RandomRotationSpeed	= Random.Range( 0, 200 );								// 回転速度の補正値を生成
		IsCollision	= true;														// 衝突判定を設定
		ShotRadius	= GunData.Shot.CollisionRadius;								// 衝突判定半径を取得
		// The collision centre sits GunData.Shot.CollisionOffset units along the laser's local z
		// axis.
		CollisionOffset = new Vector3( 0f, 0f, GunData.Shot.CollisionOffset );		// 衝突判定オフセット値を取得

		// 前回更新フレーム時点での、ターゲットのローカル座標を更新する。
		UpdatePrevTargetLocalPosition();
	}

	// 更新.
	protected override void Update () {
		base.Update ();

		// Every time-based value below scales with this delta, so slow-motion or pause of the
		// PlayerShot group slows or stops turning, movement and acceleration alike.
		float delta = DRTime.deltaTime[(int)DRTime.Group.PlayerShot];							// オブジェクトタイムスケールを考慮した、経過時間を取得

		// Re-targeting runs before steering, so a target that died last frame is replaced before
		// CalculateDirection reads TargetCollisionPosition.
		UpdateHomingTargetTransform();

		// Steering runs only for a target that is still valid. With none, the laser keeps turning
		// toward its last stored point while that point's z lies ahead of it. Otherwise it flies
		// straight.
		if(TargetEnemy != null && TargetEnemy.InstanceData.Hp > 0) {
			// ターゲットのエネミー情報が設定されており、生きているなら回転移動方向を算出する
			CalculateDirection();
		} else if( TargetSpecialShot != null && !TargetSpecialShot.IsDying && TargetSpecialShot.IsCollision) {
			// ターゲットの敵の弾情報が設定されており、生きていて、当たり判定があるなら回転移動方向を算出する
			CalculateDirection();
		} else if( TargetBarrier != null && TargetBarrier.IsActive ) {
			// ターゲットのバリアーが設定されており、有効なら回転移動方向を算出する
			CalculateDirection();
		} else if( PrevTargetLocalPosition.z > MyTransform.localPosition.z ) {
			// ターゲットの座標チェックの初回処理
			CalculateDirection();
		}

		// Step length is base speed times delta times AccelSpeed. At 60 fps the first frame uses
		// AccelSpeed 1; after 0.5 s AccelSpeed is 1 + 5 × 0.5 = 3.5, so the step is 3.5 times
		// longer.
		Vector3 moveDistance =  _myTransform.forward * MovementSpeed * delta * AccelSpeed;		// 移動するであろう距離を計算
		// Squared lengths keep the same ordering as real lengths because both are non-negative, so
		// the comparison below needs no square root.
		float moveDistanceNotSqrt = CalcDistanceNotSqrt( moveDistance + _myTransform.localPosition, _myTransform.localPosition );	// 移動するであろう距離のルート未計算を取得
		float distanceNotSqrtToTargetCollisionPosition = CalcDistanceNotSqrt( TargetCollisionPosition, _myTransform.localPosition );	// ターゲットの座標との距離のルート未計算を取得

		// For example, a squared step of 4 (length 2) against a squared distance of 9 (length 3)
		// moves normally. A squared distance of 4 or less instead snaps the laser onto the
		// collision point.
		if( moveDistanceNotSqrt < distanceNotSqrtToTargetCollisionPosition ) {			// 移動予定の位置までの距離が、ターゲットまでの距離よりも小さい場合
			_myTransform.localPosition	+= moveDistance;	// 動かす
		} else {									// 逆の場合
			_myTransform.localPosition	= TargetCollisionPosition;		// 目的位置へ座標を設定。終了
		}

		// Acceleration is applied after the move, so the next frame's step uses the increased
		// multiplier.
		AccelSpeed				+= AccelerationSpeed * delta;								// 速度を加速させる
		// Stores this frame's collision point as the fallback that CalculateDirection and the z
		// test in Update use if the target disappears.
		UpdatePrevTargetLocalPosition();							// 前回更新フレーム時点での、ターゲットのローカル座標を更新する。
	}

	/// <summary>
	/// ルートを使用しない、座標間距離の計算を行う。
	/// </summary>
	/// <returns>The distance not sqrt.</returns>
	/// <param name="target">Target.</param>
	/// <param name="now">Now.</param>
	float CalcDistanceNotSqrt(Vector3 target, Vector3 now){
		// Returns the squared Euclidean distance. For example, target (3,0,4) and now (0,0,0) give
		// 9 + 0 + 16 = 25.
		float diffX = target.x - now.x;
		float diffY = target.y - now.y;
		float diffZ = target.z - now.z;

		// 三平方の定理
		// https://ja.wikipedia.org/wiki/%E4%B8%89%E5%B9%B3%E6%96%B9%E3%81%AE%E5%AE%9A%E7%90%86
		return diffX*diffX + diffY*diffY + diffZ*diffZ;
	}

	/// <summary>
	/// 当たり判定
	/// </summary>
	/// <param name="enemy">対象の敵機</param>
	/// <param name="isCleanHit">Clean hit.</param>
	public override void TriggerEnter(DREnemyCtrlBase enemy, bool isCleanHit)
	{
		base.TriggerEnter(enemy, isCleanHit);

		// Returns without damage or teardown when IsNowFrameHitTarget is true for this enemy's
		// instance ID. The laser then stays active.
		if (IsNowFrameHitTarget(enemy.MyInstanceID)) {
			return;
		}

		int damageResistanceType	= 0;
		DRData.EElement element	= DRData.EElement.None;
		EDamageElementType	hitDamageType = EDamageElementType.Blow;
		// Shot types other than the two laser kinds keep the defaults of 0, EElement.None and
		// Blow.
		switch( GunData.Shot.Type ) {
			case DRData.EShotType.HomingLaser:
				damageResistanceType  = HomingData.DamageResistanceKind;
				element         = HomingData.Element;
				hitDamageType	= HomingData.HitDamageEffectType;
				break;
			case DRData.EShotType.ReflectionHomingLaser:
				damageResistanceType  = ReflectionHomingData.DamageResistanceKind;
				element         = ReflectionHomingData.Element;
				hitDamageType	= ReflectionHomingData.HitDamageEffectType;
				break;
		}

		// The returned effect object is passed to PlayShotHitSE as the source of the hit sounds.
		var hitEffect = CreateDamageElementHitBlastEffectOnHitPosition(
			damageResistanceType,
			element,
			hitDamageType,
			enemy.EnemyUnitData.ResistanceValues,
			enemy.MyTransform.position,
			enemy.CollisionPosition,
			enemy.SphereRadius
		);
		PlayShotHitSE(enemy, hitEffect);

		TakeDamageEnemy(enemy);

		// エフェクトが再生し終わるのを待って消えるようにする
		IsCollision	= false;		// 当たり判定を解除。当たらなくしたい時は、ここを切ってください。
		// Disabling stops Update, so the laser stops moving and steering while the hit effect
		// plays.
		this.enabled= false;		// 自身を無効にする。
		// Only this component is destroyed, after 0.5 seconds. That triggers OnDestroy, which
		// despawns the trail effect.
		Destroy(this, 0.5f);		// 一定時間待ち、派生クラスの動作チェック用クラスを削除する
	}

	void TakeDamageEnemy(DREnemyCtrlBase enemy, bool isCleanHit=false)
	{
		// A plain homing laser uses the shot's Damage as its multiplier. Any other type takes the
		// reflection data's coefficient and fixed bonus instead.
		float coefficient	= (GunData.Shot.Type == DRData.EShotType.HomingLaser) ? GunData.Shot.Damage : ReflectionHomingData.ReflectionCoefficient;	// ダメージ計算係数.
		DRConstant.AttributeRelativeMeritsType relativeValue	= DRUtility.AttributeCheck( GunData.Shot.Element, enemy.Element );					// 属性による相性の取得
		float reflectionFixed	= (GunData.Shot.Type == DRData.EShotType.HomingLaser) ? 0f : ReflectionHomingData.ReflectionFixed;							// ダメージ計算固定値.
		// Normal shots use a neutral factor of 1. Other shots take the damage increase from the
		// leader skill effect received by Ctrl.
		float leaderSkillValue	= IsNormalShot ? 1f : Ctrl.ReceivedLeaderSkillEffect.SkillDamageIncrease;									// リーダースキルによる被ダメージ補正の計算

		// The same flag feeds both the damage calculation and the enemy's TakeDamage call, so both
		// agree on amplification.
		bool isEnableDamageAmplify	= DRBattleUtility.Inst.IsDamageAmplifyEnable(Ctrl, enemy);																	// ダメージアンプフラグを算出する
		int lastDamage	= 0;					// ダメージを計算した結果
		bool isWeaknessDamage = false;			// 弱体化による追加ダメージが発生しているか

		//--------------------------------
		// ダメージ計算処理
		//--------------------------------
		DRDamageUtility.PlayerShotDamage(
			ref lastDamage, ref isWeaknessDamage,
			coefficient, GunData.Shot.Element, GunData.Shot.DamageResistanceKind, false,
			Ctrl, enemy,
			GunData.Shot.MinimumDamage,
			leaderSkillValue, isCleanHit, isEnableDamageAmplify, reflectionFixed
		);

		// 弾に設定されたダメージ量を与える
		enemy.TakeDamage(	this,
		                 	lastDamage,
		                 	isMinimumDamage	: isWeaknessDamage,
							comboGauge		:	0.1f,
							advantage		:	relativeValue,
							isCleanHit		:	isCleanHit,
							isDamageAmplifyEnable	:	isEnableDamageAmplify,
							dieAnimType		:	GetDeathAnimation(enemy.EnemyUnitData.Size)
		);

		// Only normal shots slow the enemy's skill timer; other shots skip this step.
		if( IsNormalShot ) {
			enemy.DecelerationSkillTimer( Ctrl );
		}
	}

	/// <summary>
	/// 当たり判定.
	/// </summary>
	/// <param name="barrier">対象のバリアー.</param>
	/// <param name="isCleanHit">Clean hit.</param>
	public override void TriggerEnter(DREnemyBarrierManager.BarrierObject barrier, bool isCleanHit) {
		// Unlike the enemy overload, no resistance values are passed, the barrier's invincibility
		// is passed, and no hit sound is played.
		base.TriggerEnter( barrier, isCleanHit );

		if (IsNowFrameHitTarget(barrier.MyInstanceID)) {
			return;
		}

		int damageResistanceType	= 0;
		DRData.EElement element	= DRData.EElement.None;
		EDamageElementType	hitDamageType = EDamageElementType.Blow;
		switch( GunData.Shot.Type ) {
		case DRData.EShotType.HomingLaser:
			damageResistanceType	= HomingData.DamageResistanceKind;
			element					= HomingData.Element;
			hitDamageType			= HomingData.HitDamageEffectType;
			break;
		case DRData.EShotType.ReflectionHomingLaser:
			damageResistanceType	= ReflectionHomingData.DamageResistanceKind;
			element					= ReflectionHomingData.Element;
			hitDamageType			= ReflectionHomingData.HitDamageEffectType;
			break;
		}

		CreateDamageElementHitBlastEffectOnHitPosition(
			damageResistanceType,
			element,
			hitDamageType,
			null,
			barrier.LastPosition,
			barrier.CollisionPosition,
			barrier.Radius,
			barrier.IsInvincible
		);
		TakeDamageBarrier(barrier);

		// エフェクトが再生し終わるのを待って消えるようにする
		IsCollision	= false;		// 当たり判定を解除。当たらなくしたい時は、ここを切ってください。
		this.enabled= false;		// 自身を無効にする。
		Destroy(this, 0.5f);		// 一定時間待ち、派生クラスの動作チェック用クラスを削除する
	}

	void TakeDamageBarrier(DREnemyBarrierManager.BarrierObject barrier, bool isCleanHit = false) {
		float coefficient		= (GunData.Shot.Type == DRData.EShotType.HomingLaser) ? GunData.Shot.Damage : ReflectionHomingData.ReflectionCoefficient;	// ダメージ計算係数.
		float reflectionFixed	= (GunData.Shot.Type == DRData.EShotType.HomingLaser) ? 0f : ReflectionHomingData.ReflectionFixed;							// ダメージ計算固定値.
		float leaderSkillValue	= IsNormalShot ? 1f : Ctrl.ReceivedLeaderSkillEffect.SkillDamageIncrease;									// リーダースキルによる被ダメージ補正の計算

		// Barrier damage comes back as a return value instead of through ref arguments, and no
		// weakness or amplify flag is involved.
		int lastDamage	= DRDamageUtility.PlayerShotDamageEnemyBarrier(
			coefficient, false, Ctrl,
			GunData.Shot.MinimumDamage,
			barrier,
			leaderSkillValue, isCleanHit, reflectionFixed
		);  // ダメージを計算した結果

		// 弾に設定されたダメージ量を与える
		barrier.TakeDamage( this, lastDamage, false );
	}

	/// <summary>
	/// 当たり判定.
	/// </summary>
	/// <param name="enemyShot">対象の敵弾.</param>
	/// <param name="isCleanHit">Clean hit.</param>
	public override void TriggerEnter(DREnemyShotBase enemyShot, bool isCleanHit) {
		base.TriggerEnter( enemyShot, isCleanHit );

		if (IsNowFrameHitTarget(enemyShot.MyInstanceID)) {
			return;
		}

		// Ordinary enemy shots are ignored here, and the method returns before the teardown below,
		// so the laser keeps flying.
		DREnemySpecialShot SPShot = enemyShot as DREnemySpecialShot;
		if(SPShot == null) {
			return;
		}

		DRData.EElement element	= DRData.EElement.None;
		switch( GunData.Shot.Type ) {
		case DRData.EShotType.HomingLaser:
			element		= HomingData.Element;
			break;
		case DRData.EShotType.ReflectionHomingLaser:
			element		= ReflectionHomingData.Element;
			break;
		}

		// The special shot receives the laser's element for its own hit reaction before damage is
		// applied.
		SPShot.HitPlayerShot( element );	// 派生元のヒット演出を開始することを求める
		TakeDamageShot( SPShot );

		// エフェクトが再生し終わるのを待って消えるようにする
		IsCollision	= false;		// 当たり判定を解除。当たらなくしたい時は、ここを切ってください。
		this.enabled= false;		// 自身を無効にする。
		Destroy(this, 0.5f);		// 一定時間待ち、派生クラスの動作チェック用クラスを削除する
	}

	void TakeDamageShot(DREnemySpecialShot SPShot, bool isCleanHit=false)
	{
		float coefficient	= (GunData.Shot.Type == DRData.EShotType.HomingLaser) ? GunData.Shot.Damage : ReflectionHomingData.ReflectionCoefficient;	// ダメージ計算係数.
		float reflectionFixed = (GunData.Shot.Type == DRData.EShotType.HomingLaser) ? 0f : ReflectionHomingData.ReflectionFixed ;							// ダメージ計算固定値.

		DRData.EElement element				= GunData.Shot.Element;				// GunData内の発射物情報から、属性の列挙の情報を取得
		int damageResistanceType			= GunData.Shot.DamageResistanceKind;// GunData内の発射物情報から、被ダメージ耐性の情報を取得

		// Always false and passed as input. The damage utility reports weakness through
		// targetWeaknessFlag instead.
		bool isWeakness	= false;				// 弱体化による追加ダメージが発生しているか

		// リーダースキルによる被ダメージ補正の計算
		float leaderSkillValue	= IsNormalShot ? 1f : Ctrl.ReceivedLeaderSkillEffect.SkillDamageIncrease;

		bool isEnableDamageAmplify		=  DRBattleUtility.Inst.IsDamageAmplifyEnable(Ctrl,SPShot);	// ダメージアンプフラグを算出する

		int lastDamage	= 0;					// ダメージを計算した結果
		bool targetWeaknessFlag = false;			// 弱体化による追加ダメージが発生しているか

		DRDamageUtility.PlayerShotDamageEnemySpecialShot(
			ref lastDamage, ref targetWeaknessFlag,
			coefficient, element, damageResistanceType, isWeakness,
			Ctrl, SPShot,
			GunData.Shot.MinimumDamage,
			leaderSkillValue, isCleanHit, isEnableDamageAmplify, reflectionFixed
		);

		// The element matchup is worked out after the damage and only passed to TakeDamage as the
		// advantage value.
		DRConstant.AttributeRelativeMeritsType relativeValue	= DRUtility.AttributeCheck( GunData.Shot.Element, SPShot.Element );	// 属性による相性の取得

		// 弾に設定されたダメージ量を与える
		SPShot.TakeDamage(
			this,
			lastDamage,
			isMinimumDamage	: targetWeaknessFlag,
			advantage		: relativeValue,
			isCleanHit		: isCleanHit,
			isDamageAmplifyEnable	: isEnableDamageAmplify
		);
	}

	/// <summary>
	/// 回転速度を計算する
	/// </summary>
	/// <returns>The rotation speed.</returns>
	float CalcRotationSpeed() {
		// For example, a RotationSpeed of 100 plus a random bonus of 150 turns the laser at up to
		// 250 degrees per second.
		return RandomRotationSpeed + RotationSpeed;		// 回転速度を返す. ランダムで決めた速度と、設定ファイルで決められた速度の足し算
	}


	/// <summary>
	/// 前回更新フレーム時点での、ターゲットの座標を更新する
	/// </summary>
	void	UpdatePrevTargetLocalPosition()
	{
		// ターゲットが設定されている。
		if (TargetTransform != null)
		{
			// Stores the offset collision point rather than the target's transform position, so a
			// fallback heading aims at the same spot.
			PrevTargetLocalPosition		= TargetCollisionPosition;		//  ターゲットの座標を格納する
		}
	}

	/// <summary>
	/// ヒット時のSEを再生する
	/// </summary>
	/// <param name="enemyCtrl">敵機体Ctrl.</param>
	/// <param name="hitEffect">ヒットエフェクト.</param>
	void PlayShotHitSE(DREnemyCtrlBase enemyCtrl, GameObject hitEffect = null) {
		// Advantage adds a critical sound and Disadvantage adds a resist sound. In every case the
		// normal hit sound is played afterwards as well.
		if(enemyCtrl == null) {
			return;
		}
		switch(DRUtility.AttributeCheck( GunData.Shot.Element, enemyCtrl.Element ) ) {
			case DRConstant.AttributeRelativeMeritsType.Disadvantage:		// 不利属性の場合はレジストのSEを再生する
				SysGame.Sound.PlaySE( "SE_Btl_Shot_Hit_Resist", hitEffect );
				break;
			case DRConstant.AttributeRelativeMeritsType.Advantage:		// 有利属性の場合はクリティカルのSEを再生する
				SysGame.Sound.PlaySE( "SE_Btl_Shot_Hit_Critical", hitEffect );
				break;
		}
		SysGame.Sound.PlaySE( "SE_Btl_Shot_Hit_Normal", hitEffect  );
	}

	/// <summary>
	/// ターゲットとの相対座標を計算し、進行方向への回転を行う
	/// </summary>
	void CalculateDirection() {
		// Falls back to the point stored last frame when no target transform is set.
		Vector3 vec = PrevTargetLocalPosition;														// 前回のターゲットの座標を取得

		if ( TargetTransform != null ) {															// ターゲットの情報が設定されている
			vec = TargetCollisionPosition;																// ターゲットの座標を取得.
		}

		if( _myTransform == null ) {
			return;
		}
		UpdateRotation( vec );																		// 角度を更新
	}

	/// <summary>
	/// 指定された座標に近づくように進行方向を回転させる
	/// </summary>
	/// <param name="TargetPosition">目的位置.</param>
	void UpdateRotation( Vector3 TargetPosition ) {
		// Both vectors are flattened to the XZ plane, so steering only changes yaw.
		float delta = DRTime.deltaTime[(int)DRTime.Group.PlayerShot];										// オブジェクトタイムスケールを考慮した、経過時間を取得

		// 移動量：一定
		Vector3	Directionvc	= TargetPosition - _myTransform.localPosition;								// ターゲットへのベクトルを取得
		// 上下移動をしないので、垂直成分を0に。
		Directionvc.y = 0;
		Directionvc.Normalize();																// ターゲットベクトルの正規化
		Vector3	vc				= _myTransform.forward;													// 自身の前方向ベクトルを取得
		// 上下移動をしないので、垂直成分を0に。
		vc.y = 0;
		vc.Normalize();																			// 自身の前方向ベクトルの正規化
		float clockwiseAngle	= DRUtility.ClockwiseAngleBetweenVectors( vc, Directionvc, Vector3.up );	// 時計回りの角度を取得
		// A clockwise angle of 0 to 180 degrees turns positively about up, and anything above 180
		// turns negatively. For example, a target 270 degrees clockwise is reached by turning 90
		// degrees the other way.
		float sign				= (clockwiseAngle <= 180) ? 1 : -1;												// 時計回りならば正の値を、逆時計回りならば負の値を入力
		float angle				= Vector3.Angle( vc, Directionvc );										// 自身の前方向ベクトルと、ターゲットベクトルの角度を取得
		// 回転速度にホーミング係数を掛け、上限を超えないようにする。
		RotationSpeed	*= HomingCoefficient;
		if( RotationSpeed > RotationSpeedMax ) {
			RotationSpeed = RotationSpeedMax;
		}
		// If this frame's turn would pass the target direction, the laser turns by exactly the
		// remaining angle. For example, 250 deg/s × 0.016 s = 4 degrees against a 3-degree gap
		// turns exactly 3 degrees.
		if( CalcRotationSpeed() * delta > angle ) {												// この回転処理で、当たり判定方向を超える回転が掛かる場合
			_myTransform.localRotation	*= Quaternion.AngleAxis( angle * sign, Vector3.up );		// 行き過ぎないように回転する角度をangleにして、ベクトルを求める
		} else {																				// この回転処理で、当たり判定方向を超えない場合
			// Lasers that are not field-homing ignore the computed side and keep curving in their
			// launch direction, left or right, until the remaining angle is small enough to close
			// in one frame.
			if( !IsFieldShotHomingLaser ) {														// 自動追尾ではないレーザー
				if( ShotDirection == DRShotCtrl.LaserDirection.Left ) {								// レーザーが左発射のとき
					sign	= -1;
				} else {																			// レーザーが右発射のとき
					sign	= 1;
				}
			}
			_myTransform.localRotation	*= Quaternion.AngleAxis( sign * CalcRotationSpeed() * delta, Vector3.up );		// angleが、当たり判定方向を超えない為、設定ファイルで指定された速度で回転を行いながらベクトルを求める。
		}
	}

	/// <summary>
	/// 回転の中心となるGameObjectの設定をする.
	/// </summary>
	/// <param name="myTransform">My transform.</param>
	void SetTargetTransform( Transform myTransform ) {
		// Each query looks for the nearest candidate of one kind around the given transform. Dead
		// or inactive candidates get float.MaxValue below, so they can never win.
		TargetEnemy			= DRBattleUtility.Inst.NowNearestEnemy( myTransform );							// 自機に最も近い座標のエネミーの座標を取得する
		TargetSpecialShot	= DRBattleUtility.Inst.NowNearestEnemySpecialShot( myTransform );				// 自機に最も近い座標の敵の弾の座標を取得する
		TargetBarrier		= DREnemyBarrierManager.Inst.NowNearestBarrier( myTransform );					// 自機に最も近い座標のバリアーの座標を取得する
		Vector3 myPosition	= myTransform.localPosition;														// 自機の座標を取得
		// 各種座標から、自機への距離を取得する。
		// TargetEnemy, TargetSpecialShot, TargetBarrier などは、発射時犯位置に生存していないケースがある為、距離計算直前に生存チェックをして、生存していない場合は距離にfloat.MaxValueをセットしておく。
		float[]	transformArrayDistance	= new float[]{
			( TargetEnemy != null && TargetEnemy.InstanceData.Hp > 0 ) ? Vector3.SqrMagnitude( TargetEnemy.MyTransform.localPosition - myPosition ) : float.MaxValue,
			( TargetSpecialShot != null && !TargetSpecialShot.IsDying && TargetSpecialShot.IsCollision ) ? Vector3.SqrMagnitude( TargetSpecialShot.MyTransform.localPosition - myPosition ) : float.MaxValue,
			( TargetBarrier != null && TargetBarrier.IsActive ) ? Vector3.SqrMagnitude( TargetBarrier.LocalPosition - myPosition ) : float.MaxValue,
		};
		// 各種座標から、自機への距離で最も小さなインデックスを取得
		int minIndex			= 0;
		// The comparison is strict, so on a tie the lower index wins: enemy, then special shot,
		// then barrier. If all three are MaxValue, index 0 stays selected.
		float	minimumValue	= float.MaxValue;
		for( int cnt = 0; cnt < transformArrayDistance.Length; cnt++ ) {
			if( transformArrayDistance[ cnt ] < minimumValue ) {
				minIndex		= cnt;
				minimumValue	= transformArrayDistance[ cnt ];
			}
		}

		// The liveness check is repeated because index 0 can be chosen even when no candidate is
		// valid. In that case TargetTransform and ImpactOffset keep their previous values.
		bool isTargetAlive	= false;
		switch ( minIndex ) {
		case 0:
			if(TargetEnemy != null && TargetEnemy.InstanceData.Hp > 0) {
				isTargetAlive	= true;
			}

			break;
		case 1:
			if(TargetSpecialShot != null && !TargetSpecialShot.IsDying && TargetSpecialShot.IsCollision) {
				isTargetAlive	= true;
			}

			break;
		case 2:
			if(TargetBarrier != null && TargetBarrier.IsActive) {
				isTargetAlive	= true;
			}

			break;
		}

		//Enemyが生存してる時のみ(ターゲットのオフセット)
		if(isTargetAlive) {
			float Radius	= 0.0f;													// ターゲットが指定している座標から見た、半径オフセット値
			switch ( minIndex ) {
			case 0:
				TargetTransform	= TargetEnemy.MyTransform;								// エネミーの座標を入力する
				TargetSpecialShot	= null;												// 敵の弾 のGameObjectの中身を消しておく
				TargetBarrier		= null;												// バリアー情報の中身を消しておく
				Radius				= TargetEnemy.SphereRadius;							// オブジェクトの半径を代入
				break;
			case 1:
				TargetTransform	= TargetSpecialShot.MyTransform;						// 敵の弾の座標を入力する
				TargetEnemy		= null;													// エネミーの中身を消しておく
				TargetBarrier	= null;													// バリアー情報の中身を消しておく
				Radius			= TargetSpecialShot.ShotRadius;							// オブジェクトの半径を代入
				break;
			case 2:
				TargetTransform	= TargetBarrier.TargetObject.transform;					// バリアーの座標を入力する
				TargetEnemy		= null;													// エネミーの中身を消しておく
				TargetSpecialShot	= null;												// 敵の弾の中身を消しておく
				Radius			= TargetBarrier.Radius;									// バリアーの半径を代入
			break;
			}
			// The float overload includes both ends. For example, a radius of 2 spreads the hit
			// point anywhere from 2 units left to 2 units right along x, so several lasers do not
			// all meet at one point.
			float randomAdjustment	= Random.Range(-Radius, Radius);					// 半径の最大値と最小値を代入して、半径内の乱数値を算出をする
			ImpactOffset			= new Vector3( randomAdjustment, 0, 0 );			// This will be added the enemy position
		}
		// Field-homing lasers get no yaw change here. The others are also turned 180 degrees about
		// the y axis. A laser picking a new target always takes the first branch, because
		// IsFieldShotHomingLaser is set just before the call.
		if( IsFieldShotHomingLaser ) {
			_myTransform.Rotate( new Vector3( _myTransform.localRotation.x, 0, _myTransform.localRotation.z ) );
		} else {
			_myTransform.Rotate( new Vector3( _myTransform.localRotation.x, 180, _myTransform.localRotation.z ) );
		}
	}

	/// <summary>
	/// ターゲットの更新.
	/// </summary>
	void UpdateHomingTargetTransform() {
		// Enemyが存在していればターゲット更新を行わない
		if(TargetEnemy != null && TargetEnemy.InstanceData.Hp > 0) {
			return;
		}

		// DRData.DRDataShotHomingLaserが使用されていて、存在している敵の弾があれば、ターゲット更新を行わない
		if( TargetSpecialShot != null && !TargetSpecialShot.IsDying && TargetSpecialShot.IsCollision) {
			return;
		}

		// バリアーが使用されていて、存在しているバリアーがあれば、ターゲット更新を行わない
		if( TargetBarrier != null && TargetBarrier.IsActive ) {
			return;
		}

		// A laser that had to pick a new target becomes field-homing. From then on it steers
		// toward the target's real side, and the search is centred on the laser instead of Ctrl.
		IsFieldShotHomingLaser	= true;
		SetTargetTransform( _myTransform );
	}

	/// <summary>
	/// DRData.DRDataShotHomingLaser 情報を自身に設定する.
	/// </summary>
	void SetShotType () {
		// Both casts depend on the shot type. Other types leave both data properties null, and the
		// later switches then fall through with defaults.
		switch ( GunData.Shot.Type ){
		case DRData.EShotType.HomingLaser:
			HomingData = GunData.Shot as DRData.DRDataShotHomingLaser;
			break;
		case DRData.EShotType.ReflectionHomingLaser:
			ReflectionHomingData = GunData.Shot as DRData.DRDataShotReflectionHomingLaser;
			break;
		}
	}

	/// <summary>
	/// ホーミング係数を設定する.
	/// </summary>
	void SetHomingCoefficient () {
		// SetShotType must run first, because this reads whichever data property it filled.
		switch ( GunData.Shot.Type ){
		case DRData.EShotType.HomingLaser:
			HomingCoefficient = HomingData.HomingCoefficient;
			break;
		case DRData.EShotType.ReflectionHomingLaser:
			HomingCoefficient = ReflectionHomingData.HomingCoefficient;
			break;
		}
	}

	/// <summary>
	/// 射撃時のエフェクトを生成する
	/// </summary>
	void CreateBulletEffect() {
		// The effect comes from the recycle manager, is bound to this laser's transform, position
		// and rotation, and is returned to the pool in OnDestroy.
		_effectShot					= DRObjectRecycleManager.Inst.GetHomingLaserShotEffect(
			DRData.EShotHomingLaserEffect.LockShot
		);

		_effectShot.Setup(
			DRTime.Group.PlayerShot,
			_myTransform,
			_myTransform.position,
			_myTransform.rotation
		);

		// エフェクトの設定
		switch ( GunData.Shot.Type ){
		case DRData.EShotType.HomingLaser:
			_effectShot.EffectColor		= DRUtility.AttributeToColor(HomingData.Element);
			_effectShot.SetParticleStartSize( HomingData.EffectScale );
			break;
		case DRData.EShotType.ReflectionHomingLaser:
			_effectShot.EffectColor		= DRUtility.AttributeToColor(ReflectionHomingData.Element);
			_effectShot.SetParticleStartSize( ReflectionHomingData.EffectScale );
			break;
		}
		// Playback starts only after the element color and particle size are set, so the first
		// frame already shows them.
		_effectShot.Play();
	}
}
