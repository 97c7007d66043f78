/*
 * Moves a reflecting laser shot straight along its facing inside the local X range -6 to 6. It
 * bounces off either edge at an angle set in the shot data, and it damages the enemies, special
 * enemy shots and barriers it passes through without stopping. Start reads the laser data from the
 * gun data, spawns the bullet effect and sets up collision and speed. Update runs a small state
 * machine that moves the shot each frame until the bounce count passes its limit, then turns
 * collision off and destroys the object about 0.2 seconds later. UpdateMove records PrevPos before
 * each step, and CheckReflect uses it to find where that step crossed an edge.
 */
using UnityEngine;

/// <summary>
/// プレイヤー遠距離用射撃クラス.
/// </summary>
public class DRPlayerReflectShot : DRPlayerShotBase
{
	/// <summary>
	/// MoveState lasts until ReflectNum exceeds ReflectMax. StopState then lasts a single frame,
	/// DestroyState waits out the delay, and EndState has no case in Update.
	/// </summary>
	private enum State
	{
		/// <summary> 移動状態.</summary>
		MoveState,
		/// <summary> 移動停止状態.</summary>
		StopState,
		/// <summary> 削除状態.</summary>
		DestroyState,
		/// <summary> 処理終了.</summary>
		EndState
	};

	private DRRecycleEffect _effectShot;
	private float Speed = 0f;
	/// <summary>
	/// Counts edge bounces. Update and CalcReflectVec compare it against ReflectMax, which Start
	/// loads from MaxPenetratingCount.
	/// </summary>
	private int ReflectNum = 0;
	private int ReflectMax = 1;
	private float DestroyTime = 0f;
	/// <summary>
	/// Local position before the latest UpdateMove step; CheckLimitPosX treats the difference to it
	/// as the last step's movement.
	/// </summary>
	private Vector3 PrevPos = new Vector3();
	/// <summary>
	/// World position of the latest edge contact, where CalcReflectVec places the bounce effect.
	/// </summary>
	private Vector3 ReflectPosition = new Vector3();
	
	/// <summary> 状態.</summary>
	private State _state;

	//--------------------------------------------------------------------------
	// Variables.
	//--------------------------------------------------------------------------
	/// <summary> ショットデータ. </summary>
	public DRData.DRDataShotReflectionLaser ShotData { get; set; }

	//--------------------------------------------------------------------------
	// MonoBehaviour methods.
	//--------------------------------------------------------------------------
	protected override void Start()
	{
		base.Start();

		// エフェクト.
		ShotData = GunData.Shot as DRData.DRDataShotReflectionLaser;

		// 反射レーザー発射エフェクト再生
		_effectShot = DRObjectRecycleManager.Inst.GetReflectionLaserEffect(
			DRData.EShotReflectionLaser.Bulelt);

		// The bullet effect is parented to this shot's transform so it follows it; OnDestroy
		// clears its color and returns it to the pool.
		_effectShot.Setup(
			DRTime.Group.PlayerShot,
			_myTransform,
			_myTransform.position,
			_myTransform.rotation
		);

		_effectShot.Play();
		_effectShot.EffectColor = DRUtility.AttributeToColor(ShotData.Element);
		_effectShot.SetParticleStartSize(ShotData.EffectScale);

		// 射角を反映.
		_myTransform.Rotate(new Vector3(
			_myTransform.localRotation.x,
			GunData.Angle,
			_myTransform.localRotation.z));

		// 座標の再設計.
		IsCollision = true;
		ShotRadius = ShotData.CollisionRadius;
		CollisionOffset = new Vector3(0f, 0f, ShotData.CollisionOffset);

		// Seeded here so the first edge check measures the first step from the spawn point.
		PrevPos = MyTransform.localPosition;
		Speed = ShotData.Speed;
		ReflectMax = ShotData.MaxPenetratingCount;
	}

	protected override void Update()
	{
		// 親クラスの処理.
		base.Update();

		switch (_state)
		{
			case State.MoveState:
				// Example with ReflectMax 1: the first edge contact sets ReflectNum to 1 and the
				// shot keeps moving. The second sets it to 2, so on the next frame collision is
				// turned off and the shot stops.
				if (ReflectNum > ReflectMax)
				{
					IsCollision = false;
					_state = State.StopState;
				}
				else
				{
					// Moving first updates PrevPos and the position, which CheckReflect then
					// compares against the edges.
					UpdateMove(Speed);
					CheckReflect();
				}
				break;
			case State.StopState:
				_state = State.DestroyState;
				break;
			case State.DestroyState:
				// Accumulates the player-shot time group's delta, so the 0.2 second wait follows
				// that group's time.
				DestroyTime += DRTime.deltaTime[(int)DRTime.Group.PlayerShot];
				if (DestroyTime < 0.2f)
				{
					return;
				}

				Destroy(gameObject);
				// No case handles EndState, so later Update calls only do the base class work
				// until the object is gone.
				_state = State.EndState;
				break;
		}
	}

	public override void Init(
		DRCharacterCtrlBase ctrl,
		DRData.DRDataGun gunData)
	{
		base.Init(ctrl, gunData);
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();

		// 生成したエフェクトをデスポーンさせる.
		if (_effectShot == null)
		{
			return;
		}

		// The pooled effect's color is cleared before it goes back to the pool, and the field is
		// nulled so a second call finds nothing to despawn.
		_effectShot.EffectColor = DRConstant.NothingColor;
		_effectShot.Despawn();
		_effectShot = null;
	}

	public override void TriggerEnter(
		DREnemyCtrlBase enemy, bool isCleanHit)
	{
		// 親クラスの当たり処理.
		base.TriggerEnter(enemy, isCleanHit);

		// A repeat contact with the same enemy is ignored until the base Update clears the
		// per-frame list. Collision stays on, so the laser carries on through and can hit other
		// enemies.
		if (IsNowFrameHitTarget(enemy.MyInstanceID))
		{
			return;
		}

		// ヒット時の処理.
		Hit(enemy);

		// 以下ダメージ計算.
		var skillCorrection = IsNormalShot
			                      ? 1f
			                      : Ctrl.ReceivedLeaderSkillEffect.SkillDamageIncrease;
		// Hit runs before the damage is applied, so its IsDying check sees the enemy as it was
		// before this hit.
		var compat = DRUtility.AttributeCheck(ShotData.Element, enemy.Element);
		var isDamageAmplify
			= DRBattleUtility.Inst.IsDamageAmplifyEnable(Ctrl, enemy);

		// Normal shots use a skill correction of 1, and skill shots use the leader skill damage
		// increase. This shot always passes false for defense ignoring.
		int damage = 0;
		bool isCritical = false;
		DRDamageUtility.PlayerShotDamage(
			ref damage,
			ref isCritical,
			ShotData.Damage,
			ShotData.Element,
			ShotData.DamageResistanceKind,
			false,
			Ctrl,
			enemy,
			ShotData.MinimumDamage,
			skillCorrection,
			isCleanHit,
			isDamageAmplify);
		enemy.TakeDamage(
			this,
			damage,
			isCritical,
			0.1f,
			compat,
			isCleanHit,
			isDamageAmplify,
			GetDeathAnimation(enemy.EnemyUnitData.Size),
			true);

		// 通常攻撃だったら減速スキル技ゲージ処理.
		if (IsNormalShot)
		{
			enemy.DecelerationSkillTimer(Ctrl);
		}
	}

	public override void TriggerEnter(DREnemyShotBase enemyShot, bool isCleanHit)
	{
		base.TriggerEnter(enemyShot, isCleanHit);

		if (IsNowFrameHitTarget(enemyShot.MyInstanceID))
		{
			return;
		}

		// Only DREnemySpecialShot instances take damage; any other enemy shot is left untouched
		// and gets no hit effect.
		var shot = enemyShot as DREnemySpecialShot;
		if (shot == null)
		{
			return;
		}

		// 以下ダメージ計算.
		var damage = ShotData.Damage;
		var minDamage = ShotData.MinimumDamage;
		var element = ShotData.Element;
		var resistType = ShotData.DamageResistanceKind;
		var isDefenseIgn = false;
		var skillCorrection = IsNormalShot
			                      ? 1f
			                      : Ctrl.ReceivedLeaderSkillEffect.SkillDamageIncrease;

		var isDamageAmplify = DRBattleUtility.Inst.IsDamageAmplifyEnable(
			Ctrl,
			shot);
		int calcDamage = 0;
		bool isCritical = false;
		DRDamageUtility.PlayerShotDamageEnemySpecialShot(
			ref calcDamage,           //!< ダメージ.
			ref isCritical,           //!< クリティカルか.
			damage,                 //!< 値.
			element,                //!< 属性.
			resistType,             //!< 敵の耐性の種類.
			isDefenseIgn,           //!< 敵の耐性を無視しダメージを与えるか.
			Ctrl,                   //!< プレイヤー.
			shot,                    //!< 被ダメージオブジェクト.
			minDamage,              //!< 最低限保証ダメージ.
			skillCorrection,        //!< 攻撃スキル増減.
			isCleanHit,             //!< クリーンヒットか.
			isDamageAmplify         //!< プレイヤー隊長効果ダメージ増加.
		);

		var compat = DRUtility.AttributeCheck(ShotData.Element, shot.Element);
		shot.TakeDamage(
			this,                   //!< 攻撃ショット.
			calcDamage,             //!< ダメージ.
			isCritical,             //!< クリティカルか.
			compat,                 //!< 属性の相性.
			isCleanHit,             //!< クリーンヒットフラグ.
			isDamageAmplify,        //!< スキルダメージ増加フラグ.
			false,                  //!< 敵として攻撃を受けないフラグ.
			false
		);
		// The blast effect takes its compatibility from the enemy shot's gun data resistances and
		// its position from that shot's collision center.
		CreateDamageElementHitBlastEffectOnHitPosition(
			ShotData.DamageResistanceKind,
			ShotData.Element,
			ShotData.HitDamageEffectType,
			enemyShot.UseGunData.Shot.ResistanceValues,
			enemyShot.MyTransform.position + enemyShot.CollisionOffset,
			enemyShot.MyTransform.localPosition + enemyShot.CollisionOffset,
			enemyShot.ShotRadius
		);
	}

	public override void TriggerEnter(DREnemyBarrierManager.BarrierObject barrier, bool isCleanHit)
	{
		base.TriggerEnter(barrier, isCleanHit);

		if (IsNowFrameHitTarget(barrier.MyInstanceID))
		{
			return;
		}

		// For barriers the effect plays before the damage; a null resistance list gives the effect
		// Normal compatibility.
		Hit(barrier);

		var shotPower = ShotData.Damage;
		var skillCorrection
			= IsNormalShot ? 1f : Ctrl.ReceivedLeaderSkillEffect.SkillDamageIncrease;

		var damage = DRDamageUtility.PlayerShotDamageEnemyBarrier(
			shotPower,	//!< ショットの攻撃力.
			false,	//!< 防御貫通フラグ.
			Ctrl,	//!< プレイヤーオブジェクト.
			ShotData.MinimumDamage,	//!< 最低限通すダメージ.
			barrier,	//!< 対象オブジェクト.
			skillCorrection,	//!< 攻撃スキル増減.
			isCleanHit);

		barrier.TakeDamage(this, damage, false);
	}

	/// <summary> 射撃計算.</summary>
	private void CheckReflect()
	{
		// Checks both edges and passes the signed overshoot: positive past the right edge,
		// negative past the left.
		var posX = MyTransform.localPosition;
		if (posX.x > 6.0f)
		{
			CheckLimitPosX(posX.x - 6.0f);
		}

		if (posX.x < -6.0f)
		{
			CheckLimitPosX(posX.x + 6.0f);
		}
	}

	/// <summary> 移動限界を設定.</summary>
	/// <param name="x">越えた分のXの値.</param>
	private void CheckLimitPosX(float x)
	{
		var pos = MyTransform.localPosition;
		// This is the last step's movement, which is valid because UpdateMove set PrevPos just
		// before that step. Tiny steps and steps with no X change are skipped, which also keeps
		// the division below from dividing by zero.
		var movedDist = pos - PrevPos;

		// 越えた分.
		if (movedDist.sqrMagnitude <= 0.00001f || movedDist.x == 0f)
		{
			return;
		}

		// Example: a step from x 5.5 to 6.5 overshoots by 0.5, so t = 0.5 / 1 = 0.5 and
		// remainingRate = 0.5, which puts the shot back at x 6.0 on the edge. On the left edge the
		// overshoot and movedDist.x are both negative, so t stays positive.
		var t = x / movedDist.x;
		var remainingRate = 1f - t;

		var remainingDist = movedDist * remainingRate;
		// Drops the vertical part of the partial step, so the edge point keeps PrevPos's Y.
		remainingDist.y = 0f;

		MyTransform.localPosition = PrevPos + remainingDist;
		ReflectPosition = MyTransform.position;

		// 反射方向変更.
		CalcReflectVec();

		// 2度目の移動を反映.
		UpdateMove(movedDist.magnitude * t);
	}

	/// <summary>
	/// 移動処理
	/// </summary>
	/// <param name="Speed">移動速度.</param>
	private void UpdateMove(float Speed)
	{
		var deltaTime = DRTime.deltaTime[(int)DRTime.Group.PlayerShot];
		PrevPos = MyTransform.localPosition;
		// Steps along the world forward vector but writes the local position.
		MyTransform.localPosition += MyTransform.forward * Speed * deltaTime;
	}

	/// <summary>
	/// 反射後の方向算出.
	/// </summary>
	private void CalcReflectVec()
	{
		// 現在の向き.
		var theta = ShotData.ReflectionAngle;
		// The new direction is absolute: it is ReflectionAngle yawed off +Z, and the incoming
		// angle is not used. With ReflectionAngle 30, a shot moving right gets -30 degrees and
		// forward of about (-0.5, 0, 0.87); a shot moving left gets +30 degrees and about (0.5, 0,
		// 0.87).
		if (MyTransform.forward.x > 0f)
		{
			// 右端に最初に衝突したとき.
			// R++の状態で右端に衝突すると S+- -> S-+ と方向が入れ替わる。
			// 正負を反転して対応.
			theta *= -1f;
		}

		// 新たな方向を算出.
		var dir = new Vector3(0f, 0f, 1f);
		MyTransform.forward = (
					Quaternion.AngleAxis(theta, new Vector3(0f, 1f, 0f)) * dir).normalized;

		ReflectNum++;
		// The bounce that pushes ReflectNum past ReflectMax still turns the shot, but it gets no
		// effect or sound, and Update stops the shot on the next frame.
		if (ReflectNum > ReflectMax)
		{
			return;
		}

		// 反射エフェクトを設置.
		var reflectEffect
			= DRObjectRecycleManager.Inst.GetReflectionLaserEffect(DRData.EShotReflectionLaser.Reflect);
		// Parented to the shared hit parent rather than the shot, so the effect stays at the
		// contact point while the shot moves on.
		reflectEffect.Setup(
			DRTime.Group.PlayerShot,
			DRBattleUtility.Inst.RefShotHitParentTrans.transform,
			ReflectPosition,
			_myTransform.rotation
		);
		reflectEffect.Play();
		reflectEffect.EffectColor = DRUtility.AttributeToColor(ShotData.Element);

		// 光弾反射SE.
		SysGame.Sound.PlaySE("SE_Btl_ReflectionLaser_Reflect", gameObject);
	}

	private void Hit(DREnemyCtrlBase enemyCtrl)
	{
		// デフォルトはダメージ数字だけ		
		if (enemyCtrl.IsDying)
		{
			CreateDefaultHitTextEffect(enemyCtrl, enemyCtrl.MyTransform.position);
		}

		// ヒット音.
		PlayShotHitSE(enemyCtrl, enemyCtrl.RefModelObject);

		// シールド軽減エフェクト.
		CreateShieldResistEffect(ShotData.Element, enemyCtrl);

		// ダメージ属性別エフェクト再生.
		CreateDamageElementHitBlastEffectOnHitPosition(
			ShotData.DamageResistanceKind,
			ShotData.Element,
			ShotData.HitDamageEffectType,
			enemyCtrl.EnemyUnitData.ResistanceValues,
			enemyCtrl.MyTransform.position,
			enemyCtrl.CollisionPosition,
			enemyCtrl.SphereRadius
		);
	}

	private void Hit(DREnemyBarrierManager.BarrierObject barrier)
	{
		// ダメージ属性別エフェクト再生.
		CreateDamageElementHitBlastEffectOnHitPosition(
			ShotData.DamageResistanceKind,
			ShotData.Element,
			ShotData.HitDamageEffectType,
			null,	// 障害物は属性による耐性を持たない.
			barrier.LastPosition,
			barrier.CollisionPosition,
			barrier.Radius,
			barrier.IsInvincible
		);	
	}

	/// <summary>
	/// ヒットSE再生.
	/// 例：
	/// ３色の攻撃で弱点(有利対象)当てたら Critical SEとHit SE再生
	/// 非効果だったら Resist SEだけ。
	/// 無印の攻撃だったら Normal SEだけ。
	/// </summary>
	private void PlayShotHitSE(DREnemyCtrlBase enemyCtrl, GameObject hitEffect = null)
	{
		// Disadvantage plays only the resist sound. Advantage plays both the critical and normal
		// sounds. Any other result plays only the normal sound.
		var relativeMerits
			= DRUtility.AttributeCheck(ShotData.Element, enemyCtrl.Element);

		// 属性に基づいて音を再生.
		if (relativeMerits == DRConstant.AttributeRelativeMeritsType.Disadvantage)
		{
			// 耐性を持つとき.
			SysGame.Sound.PlaySE("SE_Btl_Shot_Hit_Resist", hitEffect);
			return;
		}
		else if (relativeMerits == DRConstant.AttributeRelativeMeritsType.Advantage)
		{
			// 有利なとき
			SysGame.Sound.PlaySE("SE_Btl_Shot_Hit_Critical", hitEffect);
		}

		// それ以外（ノーマル）
		SysGame.Sound.PlaySE("SE_Btl_Shot_Hit_Normal", hitEffect);
	}
}
