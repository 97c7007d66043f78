/*
 * Runs a short-lived slash that follows the player's position every frame, opens its collision for
 * one brief window and then destroys itself. Enemies and barriers take damage and trigger a camera
 * shake, special enemy shots take damage, and most other enemy shots are destroyed with a slash
 * effect. Update enables collision once HitTimer reaches 0.15 seconds. CollisionExecuted, which
 * runs after the collision pass, marks that the pass happened, and the next Update turns collision
 * off. The object is destroyed at 0.25 seconds, or earlier once its player is no longer the active
 * character running the attack command.
 */
using UnityEngine;

/// <summary>
/// プレイヤー斬撃用射撃クラス.
/// </summary>
public class DRPlayerSlashShot : DRPlayerShotBase
{
	//--------------------------------------------------------------------------
	// Variables.
	//--------------------------------------------------------------------------
	private const float HitTime = 0.15f;
	/// <summary>
	/// Measured on the same HitTimer from Start, so the slash lives 0.25 seconds of player-shot
	/// time at most.
	/// </summary>
	private const float DestroyTime = 0.25f;
	private float HitTimer = 0.0f;
	/// <summary>
	/// IsEnd is set when the collision window opens. IsCollisionExecuted is set by
	/// CollisionExecuted only after that.
	/// </summary>
	private bool IsEnd = false;
	private bool IsCollisionExecuted = false;
	protected DRData.DRDataShotSlash ShotData;
	private DRRecycleEffect _shotEffect;

	// 一撃で倒す処理.
	public static int InstantKillDamage { get; set; }

	//--------------------------------------------------------------------------
	// MonoBehaviour methods.
	//--------------------------------------------------------------------------
	protected override void Start()
	{	
		base.Start();

		// エフェクト.
		ShotData = GunData.Shot as DRData.DRDataShotSlash;

		_shotEffect = DRObjectRecycleManager.Inst.GetSlashShotBullet(ShotData.Effect);
		_shotEffect.EffectColor = DRUtility.AttributeToColor(ShotData.Element);

		_shotEffect.Setup(
			DRTime.Group.PlayerShot,
			_myTransform,
			_myTransform.position,
			_myTransform.rotation
			);
		_shotEffect.SetParticleStartSize(ShotData.EffectScale);
		_shotEffect.Play();

		// 射角を反映.
		_myTransform.Rotate(new Vector3(
			_myTransform.localRotation.x,
			GunData.Angle,
			_myTransform.localRotation.z));
		
		// 座標の再設計.
		IsCollision = false;
		ShotRadius = ShotData.CollisionRadius;
		CollisionOffset = new Vector3(0f, 0f, ShotData.CollisionOffset);

		IsEnd = false;
		IsCollisionExecuted = false;

		ResetHitTimer();
	}

	protected override void Update()
	{
		// 親クラスの処理.
		base.Update();

		var delta = DRTime.deltaTime[(int)DRTime.Group.PlayerShot];
		HitTimer += delta;

		// Example at 0.1 seconds per frame: at 0.1 nothing happens; at 0.2 collision turns on, and
		// the collision pass then sets the executed flag; at 0.3 collision turns off and the
		// object is destroyed, since 0.3 is past DestroyTime.
		if (HitTimer >= HitTime)
		{
			if (!IsEnd)
			{
				IsCollision = true;
				IsEnd = true;
			}
			else
			{
				if (IsCollisionExecuted)
				{
					IsCollision = false;
				}

				if (HitTimer >= DestroyTime)
				{
					Destroy(gameObject);
				}
			}
		}

		// プレイヤーの現在位置を追従する.
		_myTransform.localPosition = Ctrl.MyTransform.localPosition;

		// アクティブキャラ変更.
		if (DRPlayerManager.Inst.ActivePlayerCtrl != Ctrl
			|| DRPlayerManager.Inst.ActivePlayerCtrl == null
			|| Ctrl.NowCmd as DRPlayerActivePhaseAttackCmd == null)
		{
			Destroy(gameObject);
		}
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();

		// 生成したエフェクトをデスポーンさせる.
		if (_shotEffect != null)
		{
			// Clears the pooled effect's color before despawning it, and nulls the field so a
			// second call skips it.
			_shotEffect.EffectColor = DRConstant.NothingColor;
			_shotEffect.Despawn();
			_shotEffect = null;
		}
	}

	public override void TriggerEnter(DREnemyCtrlBase enemy, bool isCleanHit)
	{
		// 親クラスの当たり処理.
		base.TriggerEnter(enemy, isCleanHit);

		// A repeat contact with the same target is ignored until the base Update clears the
		// per-frame list.
		if (IsNowFrameHitTarget(enemy.MyInstanceID))
		{
			return;
		}

		// ヒット時の処理.
		var compat = DRUtility.AttributeCheck(ShotData.Element, enemy.Element);

		// 以下ダメージ計算.
		var skillCorrection = IsNormalShot
			                      ? 1f
			                      : Ctrl.ReceivedLeaderSkillEffect.SkillDamageIncrease;

		var isDamageAmplify
			= DRBattleUtility.Inst.IsDamageAmplifyEnable(Ctrl, enemy);

		int damage = 0;
		bool isCritical = false;
		DRDamageUtility.PlayerShotDamage(
			ref damage,
			ref isCritical,
			ShotData.Damage,
			ShotData.Element,
			ShotData.DamageResistanceKind,
			ShotData.IsDefenseIgnoring,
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

		// Hit runs after TakeDamage here, so its IsDying check sees the enemy after this hit's
		// damage.
		Hit(enemy);
	}

	public override void TriggerEnter(DREnemyShotBase enemyShot, bool isCleanHit)
	{
		base.TriggerEnter(enemyShot, isCleanHit);

		if (IsNowFrameHitTarget(enemyShot.MyInstanceID))
		{
			return;
		}

		// Non-special enemy shots take no damage; unless excluded below, they are destroyed with a
		// slash effect.
		var shot = enemyShot as DREnemySpecialShot;
		if (shot == null)
		{
			// 敵を弾き飛ばす.
			var sizeConst = DRConstant.Size.S;

			if (enemyShot.UseGunData.Shot.Type == DRData.EShotType.Explosive)
			{
				var explosionShot = enemyShot as DREnemyExplosionShot;
				if (explosionShot != null)
				{
					// An explosive shot that has already created its explosion foretaste is left
					// alone.
					if (explosionShot.IsCreatedExplosionForetaste)
					{
						return;
					}
				}
			}

			if (enemyShot.UseGunData.Shot.Type == DRData.EShotType.LockLaser)
			{
				var targetShot = enemyShot as DREnemyLockLaserTargetShot;
				if (targetShot != null)
				{
					return;
				}
			}

			// Laser shots, and lock-laser target shots above, are never cut.
			if (enemyShot.UseGunData.Shot.Type == DRData.EShotType.Laser)
			{
				return;
			}

			// Replaces the S default with the enemy shot's own size.
			sizeConst = DRUtility.ConvShotSize(enemyShot.GetShotSize());

			PlaySlashEffect(enemyShot.MyTransform, sizeConst);

			Destroy(enemyShot.gameObject);

			return;
		}

		// 以下ダメージ計算.
		var damage = ShotData.Damage;
		var minDamage = ShotData.MinimumDamage;
		var element = ShotData.Element;
		var resistType = ShotData.DamageResistanceKind;
		var isDefenseIgn = ShotData.IsDefenseIgnoring;
		var skillCorrection = IsNormalShot
			                      ? 1f
			                      : Ctrl.ReceivedLeaderSkillEffect.SkillDamageIncrease;

		var isDamageAmplify = DRBattleUtility.Inst.IsDamageAmplifyEnable(
			                                      Ctrl, shot);
		int calcDamage = 0;
		bool isCritical = false;
		DRDamageUtility.PlayerShotDamageEnemySpecialShot(
			ref calcDamage,         //!< ダメージ.
			ref isCritical,         //!< クリティカルか.
			damage,                 //!< 値.
			element,                //!< 属性.
			resistType,             //!< 敵の耐性の種類.
			isDefenseIgn,           //!< 敵の耐性を無視しダメージを与えるか.
			Ctrl,                   //!< プレイヤー.
			shot,                   //!< 被ダメージオブジェクト.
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
			false                   //!< 敵として攻撃を受けないフラグ.
		);
		CreateDamageElementHitBlastEffectOnHitPosition(
			ShotData.DamageResistanceKind,
			ShotData.Element,
			ShotData.HitDamageEffectType,
			shot.UseGunData.Shot.ResistanceValues,
			shot.MyTransform.position + shot.CollisionOffset,
			shot.MyTransform.localPosition + shot.CollisionOffset,
			shot.ShotRadius
		);
	}

	public override void TriggerEnter(DREnemyBarrierManager.BarrierObject barrier, bool isCleanHit)
	{
		base.TriggerEnter(barrier, isCleanHit);

		if (IsNowFrameHitTarget(barrier.MyInstanceID))
		{
			return;
		}

		var skillCorrection
			= IsNormalShot ? 1f : Ctrl.ReceivedLeaderSkillEffect.SkillDamageIncrease;

		var damage = DRDamageUtility.PlayerShotDamageEnemyBarrier(
			    ShotData.Damage,	//!< ショットの攻撃力.
			    ShotData.IsDefenseIgnoring,	//!< 防御貫通フラグ.
			    Ctrl,	//!< プレイヤーオブジェクト.
			    ShotData.MinimumDamage,	//!< 最低限通すダメージ.
			    barrier,	//!< 対象オブジェクト.
			    skillCorrection,	//!< 攻撃スキル増減.
			    isCleanHit);

		barrier.TakeDamage(this, damage, false);

		// For barriers, damage comes first, then the blast effect and the camera shake.
		Hit(barrier);
	}

	/// <summary>
	/// 当たり判定の処理後に呼ばれる
	/// </summary>
	public override void CollisionExecuted()
	{
		base.CollisionExecuted();

		// Only latches after the collision window has opened, so collision passes before HitTime
		// do not count.
		if (IsEnd && !IsCollisionExecuted)
		{
			IsCollisionExecuted = true;
		}
	}

	private void Hit(DREnemyCtrlBase enemyCtrl)
	{		
		if (enemyCtrl.IsDying)
		{
			CreateDefaultHitTextEffect(enemyCtrl, enemyCtrl.MyTransform.position);
		}

		// シールド軽減エフェクト生成.
		CreateShieldResistEffect(ShotData.Element, enemyCtrl);

		// ダメージ属性別エフェクト再生.
		CreateDamageElementHitBlastEffectOnHitPosition(
			ShotData.DamageResistanceKind,
			ShotData.Element,
			ShotData.HitDamageEffectType,
			enemyCtrl.EnemyUnitData.ResistanceValues,
			enemyCtrl.MyTransform.position,
			enemyCtrl.CollisionPosition,	// キャラクターの当たり判定の座標.
			enemyCtrl.SphereRadius
		);

		// 光弾または斬撃ヒットSE再生.
		this.PlayShotHitSE(enemyCtrl, enemyCtrl.RefModelObject);

		// カメラ振動.
		this.ShakeCamera();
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

		// カメラ振動.
		ShakeCamera();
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
		// Disadvantage plays only the resist sound, advantage plays the critical and normal
		// sounds, and anything else plays only the normal sound.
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
	
	private void PlaySlashEffect(Transform AttachTrans, DRConstant.Size Size) {
		// LL is treated as L when picking the pooled effect.
		if (Size == DRConstant.Size.LL)
		{
			Size = DRConstant.Size.L;
		}

		var effect = DRObjectRecycleManager.Inst.GetSlashShotEffect(Size);

		// The effect is placed under the shared hit parent at the enemy shot's pose instead of
		// under that shot, so destroying the enemy shot right afterwards does not remove the
		// effect.
		effect.Setup(
			DRTime.Group.PlayerShot,
			DRBattleUtility.Inst.RefShotHitParentTrans,
			AttachTrans.position,
			AttachTrans.rotation);
		effect.Play();
	}

	private void ResetHitTimer()
	{
		HitTimer = 0f;
	}
}
