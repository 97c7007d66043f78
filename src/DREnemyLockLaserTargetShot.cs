/*
 * Drives an enemy lock-on marker shot that flies forward and turns into a lock-on target when it
 * reaches local z -6. At that point it swaps its travel effect for a lock-on start effect and
 * creates a new game object carrying DRLockLaserTarget under the shared shot parent. It then
 * initialises that target with the owner, plays the lock sound and destroys itself.
 */
using UnityEngine;
using DRData;

/// <summary>
/// Enemyのロックレーザーターゲットの弾のスクリプト
/// </summary>
public class DREnemyLockLaserTargetShot : DREnemyShotBase
{
	/// <summary>
	/// 本体のエフェクト
	/// </summary>
	private DRRecycleEffect _effectShot;

	/// <summary>
	/// 着弾時のエフェクト
	/// </summary>
	private DRRecycleEffect _effectHit;

	/// <summary>
	/// Enemyが制御しているロックレーザーコントローラー
	/// </summary>
	public DRLockLaserCtrl LockLaserCtrl { get; set; }

	/// <summary>
	/// データ
	/// </summary>
	private DRDataShotLockLaser _data;

	protected override void OnDestroy()
	{
		if (_effectShot != null)
		{
			_effectShot.Despawn();
			_effectShot = null;
		}
	}

	protected override void Start()
	{
		// Shot data is read before base.Start and must be a DRDataShotLockLaser for the effect
		// scale and offset reads below.
		_data = GunData.Shot as DRDataShotLockLaser;

		base.Start();

		// エフェクトの再生
		_effectShot = DRObjectRecycleManager.Inst.GetLockLaserShotEffect(EShotLockLaserEffect.EnemyLockOn);
		_effectShot.Setup(DRTime.Group.PlayerShot, _myTransform, _myTransform.position, _myTransform.rotation);
		_effectShot.SetParticleStartSize(_data.EffectScale);
		_effectShot.Play();

		// Faces the parent's -Z and then yaws by the gun's Angle in degrees, so an Angle of 0
		// travels straight toward decreasing z.
		_myTransform.localRotation = Quaternion.LookRotation(Vector3.back, Vector3.up) * Quaternion.AngleAxis(GunData.Angle, Vector3.up);

		// 当たり判定の設定
		IsCollision = true;
		// The radius is a fixed 1 rather than a data value.
		ShotRadius = 1f;
		CollisionOffset = new Vector3(0, 0, _data.CollisionOffset);
	}

	protected override void Update()
	{
		base.Update();

		float deltaTime = DRTime.deltaTime[(int)DRTime.Group.PlayerShot];

		// 弾が移動
		_myTransform.localPosition += _myTransform.forward * _data.Speed * deltaTime;

		if (_myTransform.localPosition.z < -6)
		{
			_myTransform.localPosition = new Vector3(_myTransform.localPosition.x, _myTransform.localPosition.y, -6f);

			OnArrivedAtDeadline();
		}
	}

	/// <summary>
	/// 終端に弾が付いた時
	/// </summary>
	protected void OnArrivedAtDeadline()
	{
		_myTransform.localPosition = new Vector3(_myTransform.localPosition.x, _myTransform.localPosition.y, _myTransform.localPosition.z);

		// エフェクトを削除
		if (_effectShot != null)
		{
			_effectShot.Despawn();
			_effectShot = null;
		}

		_effectHit = DRObjectRecycleManager.Inst.GetLockLaserShotEffect(EShotLockLaserEffect.EnemyStartLockOn);
		_effectHit.Setup(DRTime.Group.PlayerShot, DRBattleUtility.Inst.RefShotHitParentTrans, _myTransform.position, _myTransform.rotation);
		_effectHit.Play();

		// 自機にロックオンオブジェクトを生成
		GameObject targetObj = new GameObject("EnemyLockLaserTargetShot");
		DRLockLaserTarget lockLaserTarget = targetObj.AddComponent<DRLockLaserTarget>();
		lockLaserTarget.transform.parent = DRBattleUtility.Inst.RefShotParentTrans;
		// The target takes this shot's clamped local position, with z at -6, under the shared shot
		// parent.
		lockLaserTarget.transform.localPosition = transform.localPosition;
		lockLaserTarget.Init(Ctrl, Vector3.zero, GunData.Shot.Element, false);

		// サウンド
		SysGame.Sound.PlaySE("SE_Btl_LockonLaser_Lock", targetObj);

		// 弾を破棄する
		Destroy(gameObject);
	}
}
