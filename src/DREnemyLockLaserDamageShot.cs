/*
 * Drives an enemy homing laser shot that steers on the horizontal plane toward a lock-on target
 * object and moves at a fixed 30 units per second. It detonates either on touching the player or
 * on reaching local z -6. LockLaserTarget must be assigned before Start; without it, no effect or
 * collision is set up and the shot flies straight. Either ending calls Detonate on the target,
 * plays an explosion effect, stops updating and destroys the shot half a second later. OnDestroy
 * also destroys the target's game object.
 */
using UnityEngine;
using DRData;

/// <summary>
/// Enemyのロックレーザーダメージの弾のスクリプト
/// </summary>
public class DREnemyLockLaserDamageShot : DREnemyShotBase
{
	/// <summary>
	/// 回転速度
	/// </summary>
	private const float RotationSpeed = 600f;

	/// <summary>
	/// 移動速度
	/// </summary>
	private const float MovementSpeed = 30f;

	/// <summary>
	/// 本体のエフェクト
	/// </summary>
	private DRRecycleEffect _effectShot;

	/// <summary>
	/// 着弾時のエフェクト
	/// </summary>
	private DRRecycleEffect _effectHit;

	/// <summary>
	/// ロックオン対象
	/// </summary>
	public DRLockLaserTarget LockLaserTarget { get; set; }

	/// <summary>
	/// 対象のトランスフォーム
	/// </summary>
	private Transform _targetTransform;

	/// <summary>
	/// データ
	/// </summary>
	public DRDataShotLockLaser Data { get; set; }

	/// <summary>
	/// A per-shot extra turn speed, drawn as an integer from 0 to 199 by the int overload of
	/// Random.Range and added to RotationSpeed.
	/// </summary>
	private float RandomRotationSpeed;

	/// <summary>
	/// レーザーが進む左右の方向
	/// </summary>
	public DRShotCtrl.LaserDirection ShotDirection { get; set; }

	protected override void OnDestroy()
	{
		if (LockLaserTarget != null)
		{
			Destroy(LockLaserTarget.gameObject);
			LockLaserTarget = null;
		}

		if(_effectShot != null)
		{
			_effectShot.Despawn();
			_effectShot = null;
		}
	}

	protected override void Start()
	{
		base.Start();

		Data = GunData.Shot as DRDataShotLockLaser;

		if (LockLaserTarget == null)
		{
			return;
		}

		// 初期位置の設定
		_myTransform = transform;
		_targetTransform = LockLaserTarget.transform;

		// エフェクトの再生
		_effectShot = DRObjectRecycleManager.Inst.GetLockLaserShotEffect(EShotLockLaserEffect.EnemyLaser);
		_effectShot.Setup(DRTime.Group.PlayerShot, _myTransform, _myTransform.position, _myTransform.rotation);
		_effectShot.EffectColor = DRUtility.AttributeToColor(Data.Element);
		_effectShot.SetParticleStartSize(Data.EffectScale);
		_effectShot.Play();

		// 180度分回転させる
		_myTransform.Rotate(new Vector3(_myTransform.localRotation.x, _myTransform.localRotation.y + 180, _myTransform.localRotation.z));
		RandomRotationSpeed = Random.Range(0, 200);

		// 当たり判定の設定
		IsCollision = true;
		ShotRadius = Data.CollisionRadius;
		CollisionOffset = new Vector3(0, 0, Data.CollisionOffset);
	}

	protected override void Update()
	{
		base.Update();

		// Timing uses the PlayerShot time group, like the effects this shot spawns.
		float deltaTime = DRTime.deltaTime[(int)DRTime.Group.PlayerShot];

		if (LockLaserTarget != null)
		{
			// 現在位置からロックオン対象位置へ向かうベクトルを算出
			Vector3 vector = _targetTransform.localPosition - _myTransform.localPosition;
			// Y軸は無視しておく
			vector.y = 0f;
			vector.Normalize();

			Vector3 selfVec = _myTransform.forward;
			selfVec.y = 0f;
			selfVec.Normalize();

			// 回転方向
			float angle = DRUtility.ClockwiseAngleBetweenVectors(selfVec, vector, Vector3.up);
			// Angles up to 180 give a positive turn about Y and larger ones a negative turn; this
			// sign is used only when snapping.
			float sign = angle <= 180 ? 1f : -1f;
			float angleRange = Vector3.Angle(selfVec, vector);
			// If one frame's turn would overshoot, the shot snaps exactly onto the target bearing:
			// at 700 deg/s and 0.016 s, a frame turns 11.2 degrees, so a remaining 8 degrees is
			// closed at once.
			if (CalcRotationSpeed() * deltaTime > angleRange)
			{
				// この際、移動する方向からは無視しておく
				_myTransform.localRotation *= Quaternion.AngleAxis(angleRange * sign, Vector3.up);
			}
			else
			{
				//回転させる
				if (ShotDirection == DRShotCtrl.LaserDirection.Left)
				{
					sign = -1f;
				}
				else
				{
					sign = 1f;
				}
				_myTransform.localRotation *= Quaternion.AngleAxis(sign * CalcRotationSpeed() * deltaTime, Vector3.up);
			}
		}

		// 移動処理
		_myTransform.localPosition += _myTransform.forward * MovementSpeed * deltaTime;

		// Clamped to -6 so the explosion appears at the deadline plane; enabled = false stops
		// further Update calls during the 0.5 s before destruction.
		if (_myTransform.localPosition.z < -6)
		{
			// プレイヤーの位置に(-6)になったら弾を消して、着弾エフェクトを出す
			_myTransform.localPosition = new Vector3(_myTransform.localPosition.x, _myTransform.localPosition.y, -6f);

			if (LockLaserTarget != null)
			{
				LockLaserTarget.Detonate(this);
			}

			DRRecycleEffect effect = DRObjectRecycleManager.Inst.GetLockLaserShotEffect(EShotLockLaserEffect.EnemyExplosion);
			effect.Setup(DRTime.Group.PlayerShot, DRBattleUtility.Inst.RefShotHitParentTrans, _myTransform.position, _myTransform.rotation);
			effect.EffectColor = DRUtility.AttributeToColor(Data.Element);
			effect.Play();

			enabled = false;
			Destroy(gameObject, 0.5f);
		}
	}

	public override void TriggerEnter(DRPlayerCtrl player)
	{
		base.TriggerEnter(player);

		// Without a target, the shot disables its collision and does nothing else.
		if (LockLaserTarget == null)
		{
			IsCollision = false;
			return;
		}

		if (player != null)
		{
			StopPlayerShot(player);
			Hit();
			LockLaserTarget.Detonate(this);
			enabled = false;
			Destroy(gameObject, 0.5f);
		}
	}

	private void Hit()
	{
		IsCollision = false;
		_effectHit = DRObjectRecycleManager.Inst.GetLockLaserShotEffect(EShotLockLaserEffect.EnemyExplosion);
		_effectHit.Setup(DRTime.Group.PlayerShot, DRBattleUtility.Inst.RefShotHitParentTrans, _myTransform.position, _myTransform.rotation);
		_effectHit.EffectColor = DRUtility.AttributeToColor(Data.Element);
		_effectHit.Play();
	}

	/// <summary>
	/// 回転スピードを計算
	/// </summary>
	private float CalcRotationSpeed()
	{
		return this.RandomRotationSpeed + RotationSpeed;
	}
}
