/*
 * Applies repeated damage to one target after a slash shot hits it. The slash shot adds this
 * component to the target's GameObject and calls one Initialize overload. That call records the
 * target kind, reads the multi-hit settings from the gun's shot data and spawns one effect sized
 * to the target. Update then deals a hit at once and again every MultihitInterval, until
 * MultihitCount hits are done or the target is gone. It then removes only this component, and
 * OnDestroy despawns the effect. TakeDamage dispatches to the damage routine for the target kind,
 * and each routine ends in PlayHitEffect.
 */
using UnityEngine;

public class DRPlayerContinuouslySlashDamageShot : DRPlayerShotBase
{
	/// <summary>
	/// Selects which damage routine TakeDamage runs. Each Initialize overload sets only the target
	/// field that matches its kind.
	/// </summary>
	private enum Target
	{
		/// <summary>
		/// 敵
		/// </summary>
		Enemy,
		/// <summary>
		/// 敵のオカレンスショット
		/// </summary>
		SpecialShot,
		/// <summary>
		/// 障壁
		/// </summary>
		Barrier,
	}

	#region Variables
	/// <summary>
	/// 弾のデータ
	/// </summary>
	public DRData.DRDataShotContinuouslySlash ShotData { get; set; }
	/// <summary>
	/// ターゲットの種類
	/// </summary>
	private Target _targetType;
	/// <summary>
	/// Enemyのターゲット
	/// </summary>
	private DREnemyCtrlBase _enemyTarget;
	/// <summary>
	/// OccurrenceShotのターゲット
	/// </summary>
	private DREnemySpecialShot _specialShotTarget;
	/// <summary>
	/// 敵耐性のターゲット
	/// </summary>
	private DREnemyBarrierManager.BarrierObject _barrierTarget;
	/// <summary>
	/// CleanHitであるか
	/// </summary>
	private bool _isCleanHit;
	/// <summary>
	/// マルチヒットのインターバルタイマー
	/// </summary>
	private float _multistageIntervalTimer;
	/// <summary>
	/// 参照SlashShot
	/// </summary>
	private DRPlayerContinuouslySlashShot _slashShot;
	#endregion

	#region Take Damage Variables
	/// <summary>
	/// マルチヒットの最大値
	/// </summary>
	private int TakeDamageMax = -1;
	/// <summary>
	/// ダメージ回数
	/// </summary>
	private int TakeDamageCount;
	#endregion

	/// <summary>
	/// 弾のエフェクト
	/// </summary>
	private DRRecycleEffect _shotEffect;
	
	#region MonoBehaviour Method
	protected override void Start()
	{
		base.Start();

		if (this.gameObject == null)
		{
			return;
		}
	}
	
	protected override void Update()
	{
		base.Update();
		
		// Player-shot group delta from DRTime drives the multi-hit interval.
		float deltaTime = DRTime.deltaTime[(int)DRTime.Group.PlayerShot];

		//マルチヒット処理
		_multistageIntervalTimer -= deltaTime;
		
		// The interval timer starts at 0, so the first Update hits immediately. With MultihitCount
		// 3 and MultihitInterval 0.2, hits land at about 0 s, 0.2 s and 0.4 s, and the count then
		// reaches 3.
		if( _multistageIntervalTimer <= 0 ){	/// マルチヒット開始
			TakeDamage();		/// ダメージ処理
			ResetMultihitInterval();		/// マルチヒットの時間を取得
		}
		
		//最大数まで攻撃したら
		if (this.TakeDamageCount >= this.TakeDamageMax || 
			this.IsDyingTarget() == true)
		{
			// Destroy(this) removes only this component and leaves the target's GameObject in
			// place. The check runs after the hit, so a hit due this frame is still dealt first.
			Destroy(this);
		}
	}
	
	protected override void OnDestroy()
	{
		base.OnDestroy();

		//弾のエフェクト削除
		if (this._shotEffect != null)
		{
			// The colour is reset to NothingColor before the effect is despawned, and the
			// reference is cleared so it is not touched again.
			this._shotEffect.EffectColor = DRConstant.NothingColor;
			this._shotEffect.Despawn();
			this._shotEffect = null;
		}
	}
	#endregion

	#region Extern Methods
	/// <summary>
	/// Called right after AddComponent. It sets Ctrl and ShotData, which Update relies on, and it
	/// caches the transform itself because Unity has not yet called Start at that point.
	/// </summary>
	public void Initialize(DRPlayerContinuouslySlashShot slashShot, DREnemyCtrlBase enemyCtrl, bool isCleanHit)
	{
		this.Ctrl = slashShot.Ctrl;
		this._slashShot = slashShot;
		this._targetType = DRPlayerContinuouslySlashDamageShot.Target.Enemy;
		this._enemyTarget = enemyCtrl;
		this._isCleanHit = isCleanHit;
		
		this.SettingShotData();
		this.ResetTransform();

		// The effect position is derived from the enemy's collision sphere together with the slash
		// shot's position and collision offset.
		Vector3 effectPos = CalculateDamageElementHitEffectPosition(this._enemyTarget.MyTransform.position, this._enemyTarget.CollisionPosition, this._enemyTarget.SphereRadius, this._slashShot.MyTransform.localPosition, this._slashShot.CollisionOffset);

		this.CreateSlashEffect(effectPos);
	}

	/// <summary>
	/// Same steps as the enemy overload. The target's world and local positions are each shifted by
	/// its CollisionOffset before the effect position is derived.
	/// </summary>
	public void Initialize(DRPlayerContinuouslySlashShot slashShot, DREnemySpecialShot specialShot, bool isCleanHit)
	{
		this.Ctrl = slashShot.Ctrl;
		this._slashShot = slashShot;
		this._targetType = DRPlayerContinuouslySlashDamageShot.Target.SpecialShot;
		this._specialShotTarget  = specialShot;
		this._isCleanHit = isCleanHit;
				
        this.SettingShotData();
		this.ResetTransform();
		
		Vector3 effectPos = CalculateDamageElementHitEffectPosition(this._specialShotTarget.MyTransform.position + this._specialShotTarget.CollisionOffset, this._specialShotTarget.MyTransform.localPosition + this._specialShotTarget.CollisionOffset, this._specialShotTarget.ShotRadius, this._slashShot.MyTransform.localPosition, this._slashShot.CollisionOffset);

        this.CreateSlashEffect(effectPos);
	}
	
	/// <summary>
	/// Same steps again, using the barrier's last position and its collision position and radius.
	/// </summary>
	public void Initialize(DRPlayerContinuouslySlashShot slashShot, DREnemyBarrierManager.BarrierObject barrier, bool isCleanHit)
	{
		this.Ctrl = slashShot.Ctrl;
		this._slashShot = slashShot;
		this._targetType = DRPlayerContinuouslySlashDamageShot.Target.Barrier;
		this._barrierTarget = barrier;
		this._isCleanHit = isCleanHit;
				
		this.SettingShotData();
		this.ResetTransform();

		Vector3 effectPos = CalculateDamageElementHitEffectPosition(this._barrierTarget.LastPosition, this._barrierTarget.CollisionPosition, this._barrierTarget.Radius, this._slashShot.MyTransform.localPosition, this._slashShot.CollisionOffset);

		this.CreateSlashEffect(effectPos);
	}

	/// <summary>
	/// Counts every call whichever branch ran, so TakeDamageMax bounds the total number of hits.
	/// </summary>
	public void TakeDamage()
	{
		switch (this._targetType)
		{
		case DRPlayerContinuouslySlashDamageShot.Target.Enemy:
			this.CalcDamageEnemy();
			break;
		case DRPlayerContinuouslySlashDamageShot.Target.SpecialShot:
			this.CalcDamageSpecialShot();
			break;
		case DRPlayerContinuouslySlashDamageShot.Target.Barrier:
			this.CalcDamageBarrier();
			break;
		}

		this.TakeDamageCount++;
	}
	
	private void CreateSlashEffect(Vector3 effectPosition)
	{
		// The effect is created only once; later calls keep the existing one.
		if (this._shotEffect != null)
		{
			return;
		}

		if (this._myTransform == null)
		{
			return;
		}

		// The effect is coloured by the shot's element and set up at the computed position, with
		// this object's rotation.
		this._shotEffect = DRObjectRecycleManager.Inst.GetContinuouslySlashHitEffect(this.ShotData.Effect);
		this._shotEffect.EffectColor = DRUtility.AttributeToColor(this.ShotData.Element);
		this._shotEffect.Setup(DRTime.Group.PlayerShot, this._myTransform, effectPosition, this._myTransform.rotation);

		// The scale is set before Play, so the first particles already use the size chosen for the
		// target.
		this.ChangeEffectScale(this._shotEffect);
		this._shotEffect.Play();
	}
	
	private void ChangeEffectScale(DRRecycleEffect effect)
	{
		// Size comes from the first target field that is set, checked in the order enemy, special
		// shot, barrier. It stays S when none is set or the enemy has no unit data.
		DRData.EUnitSize size = DRData.EUnitSize.S;
		if (this._enemyTarget != null && this._enemyTarget.EnemyUnitData != null)
		{
			size = this._enemyTarget.EnemyUnitData.Size;
		}
		else if (this._specialShotTarget != null)
		{
			size = this._specialShotTarget.ShotSize;
		}
		else if (this._barrierTarget != null)
		{
			// Barrier EffectSize maps to S up to 0.5, M up to 1.0 and L above that. For example,
			// 0.4 gives start size 1.0, 0.8 gives 1.5 and 1.2 gives 2.0. LL (2.5) is reachable
			// only through an enemy or special shot size.
			if (this._barrierTarget.EffectSize <= 0.5f)
			{
				size = DRData.EUnitSize.S;
			}
			else if (this._barrierTarget.EffectSize <= 1f)
			{
				size = DRData.EUnitSize.M;
			}
			else
			{
				size = DRData.EUnitSize.L;
			}
		}
		
		switch (size)
		{
		case DRData.EUnitSize.S:
			effect.SetParticleStartSize(1.0f);
			break;
		case DRData.EUnitSize.M:
			effect.SetParticleStartSize(1.5f);
			break;
		case DRData.EUnitSize.L:
			effect.SetParticleStartSize(2.0f);
			break;
		case DRData.EUnitSize.LL:
			effect.SetParticleStartSize(2.5f);
			break;
		default:
			effect.SetParticleStartSize(1.0f);
			break;
		}
	}

	private void ResetTransform()
	{
		// Initialize runs before Start, so the transform is cached here for CreateSlashEffect,
		// which returns early without it.
		this._myTransform = this.gameObject.transform;
	}
	
	private void SettingShotData()
	{
		// MultihitCount becomes TakeDamageMax. Reading it through the slash shot's UseGunData is
		// why each Initialize stores the slash shot first.
		this.ShotData = this._slashShot.UseGunData.Shot as DRData.DRDataShotContinuouslySlash;
		this.TakeDamageMax = this.ShotData.MultihitCount;
	}
	#endregion

	#region Private Methods
	private void CalcDamageEnemy()
	{
		DRConstant.AttributeRelativeMeritsType attribute = DRUtility.AttributeCheck(this.ShotData.Element, this._enemyTarget.Element);
		
		float skillDamageRate = IsNormalShot == false ? Ctrl.ReceivedLeaderSkillEffect.SkillDamageIncrease : 1.0f;
		
		bool isDamageAmplify = DRBattleUtility.Inst.IsDamageAmplifyEnable(this.Ctrl, this._enemyTarget);

		//ダメージ量をこっちで決定
		int calcDamage = 0;
		bool isMinimumDamage = false;
		// Fills calcDamage and isMinimumDamage through ref parameters. The leader-skill rate
		// applies only to shots that are not normal.
		DRDamageUtility.PlayerShotDamage(ref calcDamage, ref isMinimumDamage,
		                                 this.ShotData.Damage, this.ShotData.Element,
		                                 this.ShotData.DamageResistanceKind, this.ShotData.IsDefenseIgnoring,
		                                 Ctrl, this._enemyTarget,
		                                 this.ShotData.MinimumDamage, skillDamageRate, this._isCleanHit, isDamageAmplify);
		
		this._enemyTarget.TakeDamage(this, calcDamage,
                                     isMinimumDamage,
                                     0.1f,
		                             attribute, this._isCleanHit, isDamageAmplify,
                                     DRPlayerShotBase.GetDeathAnimation(this._enemyTarget.EnemyUnitData.Size),
                                     true);
		
		//敵のスキルタイマーをスキップする
		if (IsNormalShot == true)
		{
			// Only normal shots slow the enemy's skill timer.
			this._enemyTarget.DecelerationSkillTimer(Ctrl);
		}
		
		PlayHitEffect();
	}
	
	private void CalcDamageSpecialShot()
	{
		float damage = ShotData.Damage;
		int minimumDamage = ShotData.MinimumDamage;
		DRData.EElement element = ShotData.Element;
		int damageResistanceKind = ShotData.DamageResistanceKind;
		bool isDefenceIgnoring = ShotData.IsDefenseIgnoring;
		
		float skillDamageRate = IsNormalShot == false ? Ctrl.ReceivedLeaderSkillEffect.SkillDamageIncrease : 1.0f;
		
		bool isDamageAmplify = DRBattleUtility.Inst.IsDamageAmplifyEnable(this.Ctrl, this._specialShotTarget);

		int calcDamage = 0;
		bool isMinimumDamage = false;
		DRDamageUtility.PlayerShotDamageEnemySpecialShot(ref calcDamage, ref isMinimumDamage,
		                                                 damage, element, damageResistanceKind,
		                                                 isDefenceIgnoring, Ctrl, this._specialShotTarget,
		                                                 minimumDamage, skillDamageRate, this._isCleanHit, isDamageAmplify);

		DRConstant.AttributeRelativeMeritsType attribute = DRUtility.AttributeCheck(ShotData.Element, this._specialShotTarget.Element);
		// Unlike the enemy and barrier routines, the special shot receives null as the damage
		// source.
		this._specialShotTarget.TakeDamage(null, calcDamage, isMinimumDamage, attribute, _isCleanHit, isDamageAmplify);

		PlayHitEffect();
	}
	
	private void CalcDamageBarrier()
	{
		float skillDamageRate = IsNormalShot == false ? Ctrl.ReceivedLeaderSkillEffect.SkillDamageIncrease : 1.0f;

		// Barrier damage comes back as the return value, and no element matchup is computed for
		// barriers.
		int calcDamage = DRDamageUtility.PlayerShotDamageEnemyBarrier(
                                         this.ShotData.Damage, this.ShotData.IsDefenseIgnoring,
                                         Ctrl, this.ShotData.MinimumDamage, 
                                         this._barrierTarget,
                                         skillDamageRate, this._isCleanHit);


		this._barrierTarget.TakeDamage(this, calcDamage);
		
		PlayHitEffect();
	}
	
	private void PlayHitEffect()
	{	
		GameObject hitEffectParent = null;

		if (this._enemyTarget != null)
		{
			// For an enemy, the element blast effect below is created whether or not it is dying;
			// a dying enemy also gets the text effect.
			if (this._enemyTarget.IsDying)
			{
				CreateDefaultHitTextEffect(this._enemyTarget, this._enemyTarget.MyTransform.position);
			}

			this.PlayShotHitSE(this._enemyTarget, this._enemyTarget.RefModelObject);

			this.CreateShieldResistEffect(ShotData.Element, this._enemyTarget);

			hitEffectParent = CreateDamageElementHitBlastEffectOnHitPosition(
                                  ShotData.DamageResistanceKind,
			                      this.ShotData.Element, this.ShotData.HitDamageEffectType,
			                      this._enemyTarget.EnemyUnitData.ResistanceValues,
			                      this._enemyTarget.MyTransform.position, 
			                      this._enemyTarget.CollisionPosition,
			                      this._enemyTarget.SphereRadius);
		}
		else if (this._barrierTarget != null)
		{
			hitEffectParent = CreateDamageElementHitBlastEffectOnHitPosition
			(
                ShotData.DamageResistanceKind,
				this.ShotData.Element, this.ShotData.HitDamageEffectType,
				null,
				this._barrierTarget.LastPosition,
				this._barrierTarget.CollisionPosition,
				this._barrierTarget.Radius,
				this._barrierTarget.IsInvincible
			);
		}
		else if (this._specialShotTarget != null)
		{
			// The special shot is told the element it was hit with before the blast effect is
			// created.
			this._specialShotTarget.HitPlayerShot(this.ShotData.Element);

			hitEffectParent = CreateDamageElementHitBlastEffectOnHitPosition
			(
                ShotData.DamageResistanceKind,
				this.ShotData.Element, this.ShotData.HitDamageEffectType,
				this._specialShotTarget.UseGunData.Shot.ResistanceValues,
				this._specialShotTarget.MyTransform.position + this._specialShotTarget.CollisionOffset,
				this._specialShotTarget.MyTransform.localPosition + this._specialShotTarget.CollisionOffset,
				this._specialShotTarget.ShotRadius
			);
		}

		// When a blast effect is returned, it is moved onto the slash effect's position so both
		// appear at the same spot.
		if (hitEffectParent != null &&
            this._shotEffect != null)
		{
			hitEffectParent.transform.position = this._shotEffect.MyTransform.position;
		}

		// Every hit requests a shake, but ShakeCamera skips it while a 3D camera animation is
		// already playing.
		ShakeCamera();
	}

	/// <summary>
	/// ターゲットは倒されていないか
	/// </summary>
	/// <returns></returns>
	private bool IsDyingTarget()
	{
		// Returns true when the target is finished: the enemy is dying, the barrier is inactive,
		// or the special shot is dying or no longer colliding. It also returns true when no target
		// is set, which ends the component on its next Update.
		if (this._enemyTarget != null)
		{
			if (this._enemyTarget.IsDying)
			{
				return true;
			}
			return false;
		}
		else if (this._barrierTarget != null)
		{
			if (this._barrierTarget.IsActive == false)
			{
				return true;
			}
			return false;
		}
		else if (this._specialShotTarget != null)
		{
			if (this._specialShotTarget.IsDying ||
                this._specialShotTarget.IsCollision == false)
			{
				return true;
			}
			return false;
		}
		return true;
	}

	private void ResetMultihitInterval()
	{
		// Restarts the countdown after every hit, so hits are spaced by MultihitInterval measured
		// in player-shot time.
		_multistageIntervalTimer = ShotData.MultihitInterval;
	}
	
	private void PlayShotHitSE(DREnemyCtrlBase enemyCtrl, GameObject hitEffect = null)
	{
		DRConstant.AttributeRelativeMeritsType attribute = DRUtility.AttributeCheck(this.ShotData.Element, enemyCtrl.Element);
		
		// The normal hit sound plays on every call. When the element matchup is a disadvantage or
		// an advantage, a resist or critical sound is played first.
		if (attribute == DRConstant.AttributeRelativeMeritsType.Disadvantage)
        {
            SysGame.Sound.PlaySE("SE_Btl_Shot_Hit_Resist", hitEffect);
        }
		else if (attribute == DRConstant.AttributeRelativeMeritsType.Advantage)
		{
			SysGame.Sound.PlaySE("SE_Btl_Shot_Hit_Critical", hitEffect);
		}

		SysGame.Sound.PlaySE("SE_Btl_Shot_Hit_Normal", hitEffect);
    }
	#endregion

    protected override void ShakeCamera()
    {
        if (DRUtility.IsPlayCameraAnimation(DRUtility.SetAnimCameraType.All3D))
        {
            return;
        }
        DRUtility.PlayCameraAnimation(
                     DRUtility.SetAnimCameraType.All3D,
                     DRObjectRecycleManager.Inst.GetCameraShakeAnimationClip(DRConstant.CameraShakeAnimID.SS));
	}
}
