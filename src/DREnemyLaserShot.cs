/*
 * Drives an enemy laser that stays attached to its owner's shooting position and shows a looping
 * beam effect. It hits players on contact and again at intervals while they stay inside. Update
 * re-anchors it to the owner each frame and destroys it once Duration has elapsed or the owner is
 * dying, and OnDestroy despawns its effects and plays an end effect. If the owner controller is
 * gone, Update only releases the warning effect handed in through SettingLaserForetasteEffect.
 */
using UnityEngine;
using DRData;

/// <summary>
/// Enemyの光線タイプの弾のスクリプト
/// </summary>
public class DREnemyLaserShot : DREnemyShotBase
{
	protected DRDataShotLaser ShotLaserData;

	/// <summary>
	/// レーザーの予兆エフェクト
	/// </summary>
	private DRRecycleEffect _laserForetasteEffect;

	/// <summary>
	/// レーザーのエフェクト
	/// </summary>
	private DRRecycleEffect _shotEffect;

	/// <summary>
	/// 着弾エフェクト
	/// </summary>
	private DRRecycleEffect _hitEffect;

	private Vector3 MovePosition;

	private float HitIntervalTimer;
	private float HitCollisionDestroyTimer;

	protected override void Start()
	{
		base.Start();

		ShotLaserData = GunData.Shot as DRDataShotLaser;

		// エフェクト
		_shotEffect = DRObjectRecycleManager.Inst.GetLaserShotForetasteEffect(DRObjectRecycleManager.LaserEffectID.EnemyLaserLoop);
		_shotEffect.Setup(DRTime.Group.EnemyShot, _myTransform, _myTransform.position, _myTransform.rotation);
		_shotEffect.SetParticleStartSize(ShotLaserData.EffectScale);
		_shotEffect.Play();

		_myTransform.rotation = FireAngle;
		MovePosition = _myTransform.localPosition;

		IsCollision = true;
		ShotRadius = ShotLaserData.CollisionRadius;
		CollisionOffset = new Vector3(0f, 0f, ShotLaserData.CollisionOffset);
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();

		if (_shotEffect != null)
		{
			_shotEffect.Despawn();
			_shotEffect = null;
		}

		if (_hitEffect != null)
		{
			_hitEffect.Despawn();
			_hitEffect = null;
		}

		// 終了エフェクトを再生
		Transform parentTrans = DRBattleUtility.Inst.RefShotEffectTrans;
		// The end effect follows the owner while the owner exists; otherwise it goes under the
		// shared shot-effect parent.
		if (Ctrl != null)
		{
			parentTrans = Ctrl.MyTransform;
		}
		DRRecycleEffect laserEffect = DRObjectRecycleManager.Inst.GetLaserShotForetasteEffect(DRObjectRecycleManager.LaserEffectID.EnemyLaserEnd);
		laserEffect.Setup(DRTime.Group.EnemyShot, parentTrans, _myTransform.position, _myTransform.rotation);
		laserEffect.Play();

	}

	protected override void Update()
	{
		base.Update();

		float deltaTime = DRTime.deltaTime[(int)DRTime.Group.EnemyShot];

		if (Ctrl == null)
		{
			if (_laserForetasteEffect != null)
			{
				_laserForetasteEffect.Despawn();
				_laserForetasteEffect = null;
			}
			return;
		}

		// オーナーの位置を更新
		Vector3 vec = DRBattleUtility.Inst.CalcCharacterShootPosition(Ctrl, GunData);
		// The position is recomputed from the owner and the gun data every frame instead of being
		// advanced by Speed.
		_myTransform.localPosition = vec;

		Vector3 move = _myTransform.forward * ShotLaserData.Speed * deltaTime;
		MovePosition += move;

		HitCollisionDestroyTimer += deltaTime;
		// 一定時間経過したら削除
		if (HitCollisionDestroyTimer > ShotLaserData.Duration || Ctrl.IsDying)
		{
			// Collision is switched off before Destroy because Unity removes the object only at
			// the end of the frame.
			IsCollision = false;
			Destroy(gameObject);
		}
	}

	public override void TriggerEnter(DRPlayerCtrl player)
	{
		base.TriggerEnter(player);

		StopPlayerShot(player);
		Hit();
	}

	public override void TriggerStay(DRPlayerCtrl player)
	{
		base.TriggerEnter(player);

		float deltaTime = DRTime.deltaTime[(int)DRTime.Group.EnemyShot];

		HitIntervalTimer += deltaTime;
		// Repeats the hit while the player stays inside: with an interval of 0.2 and 1/60 s
		// frames, the timer first exceeds it on the 13th frame (about 0.217 s) and then resets to
		// zero.
		if (HitIntervalTimer > ShotLaserData.HitListResetInterval)
		{
			StopPlayerShot(player);

			Hit();

			HitIntervalTimer = 0f;
		}
	}

	/// <summary>
	/// Lets the creator hand over the warning effect; this laser despawns it when its owner is
	/// gone.
	/// </summary>
	public void SettingLaserForetasteEffect(DRRecycleEffect foretasteEffect)
	{
		_laserForetasteEffect = foretasteEffect;
	}

	/// <summary>
	/// 着弾処理
	/// </summary>
	private void Hit()
	{
		// Each hit disables collision, spawns the shared blast effect and plays the laser hit
		// sound on that effect's object.
		IsCollision = false;
		GameObject effect = CreateDefaultHitBlastEffect(_myTransform.position, DRConstant.EnemyShotHitEffectColor, false);

		// サウンド
		SysGame.Sound.PlaySE("SE_Btl_Skill_Atk_Hit_Laser", effect);
	}
}
