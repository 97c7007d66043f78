/*
 * Drives an enemy shell that flies forward until its local z reaches -6, then swaps its travel
 * effect for a warning effect and an impact effect. It then waits just over half a second and
 * explodes with a larger hit radius. Update holds the sequence: IsBulletHit stops movement and
 * starts ExplosionWaitTimer, and IsCreatedExplosion starts ExplosionDeleteTimer, which destroys
 * the object a little over one second after the blast. Once the explosion exists,
 * CollisionExecuted latches IsCollisionExecuted, and the next Update turns collision off, so the
 * blast can register for only a short window.
 */
using UnityEngine;
using DRData;

/// <summary>
/// enemyの爆発ショット弾のスクリプト
/// </summary>
public class DREnemyExplosionShot : DREnemyShotBase
{
	/// <summary>
	/// データ
	/// </summary>
	private DRDataShotExplosive ShotExplosiveData;

	/// <summary>
	/// 爆発の予兆エフェクトを作成したか
	/// </summary>
	public bool IsCreatedExplosionForetaste { get; private set; }

	/// <summary>
	/// 爆発ショットエフェクト
	/// </summary>
	private DRRecycleEffect _explosionBulletEffect;

	/// <summary>
	/// 爆発予兆エフェクト
	/// </summary>
	private DRRecycleEffect _explosionForetasteEffect;

	/// <summary>
	/// 爆発エフェクト
	/// </summary>
	private DRRecycleEffect _explosionEffect;

	/// <summary>
	/// 着弾エフェクト
	/// </summary>
	private DRRecycleEffect _hitEffect;

	/// <summary>
	/// Set once the shell reaches the deadline and never cleared, so movement stops for good.
	/// </summary>
	private bool IsBulletHit;

	private float ExplosionWaitTimer;

	private float ExplosionDeleteTimer;

	private bool IsCreatedExplosion;

	private bool IsCollisionExecuted;

	protected override void Start()
	{
		base.Start();

		// The gun's shot data must be a DRDataShotExplosive; any other type leaves this null, and
		// the reads of its fields that follow would throw.
		ShotExplosiveData = GunData.Shot as DRDataShotExplosive;

		_explosionBulletEffect = DRObjectRecycleManager.Inst.GetEnemyExplosionBulletEffect(ShotExplosiveData.EffectShot);
		_explosionBulletEffect.Setup(DRTime.Group.EnemyShot, _myTransform, _myTransform.position, _myTransform.rotation);
		NGUITools.SetLayer(_explosionBulletEffect.Effect, DRConstant.BattleLayerShotEffectEnemy);
		_explosionBulletEffect.SetParticleStartSize(ShotExplosiveData.EffectScale);
		_explosionBulletEffect.Play();

		_myTransform.rotation = FireAngle;

		// 予兆が着弾するまでは攻撃判定を有効にしておく
		IsCollision = true;
		ShotRadius = ShotExplosiveData.CollisionRadius;
		CollisionOffset = new Vector3(0, 0, ShotExplosiveData.CollisionOffset);

		// フラグ初期化
		IsCreatedExplosionForetaste = false;
		IsCreatedExplosion = false;
		IsCollisionExecuted = false;
	}

	protected override void OnDestroy()
	{
		if (_explosionBulletEffect != null)
		{
			_explosionBulletEffect.Despawn();
			_explosionBulletEffect = null;
		}

		if (_explosionForetasteEffect != null)
		{
			_explosionForetasteEffect.Despawn();
			_explosionForetasteEffect = null;
		}
	}

	protected override void Update()
	{
		base.Update();

		float deltaTime = DRTime.deltaTime[(int)DRTime.Group.EnemyShot];

		if (!IsBulletHit)
		{
			// Moves along its own forward axis in local space; for example, Speed 20 at a
			// deltaTime of 0.02 advances 0.4 units per frame.
			_myTransform.localPosition += _myTransform.forward * ShotExplosiveData.Speed * deltaTime;
		}
		else
		{
			ExplosionWaitTimer += deltaTime;
		}

		// Checked every frame, but CreateExplosionForetaste returns early once IsBulletHit is set,
		// so the warning and impact effects are spawned once.
		if (_myTransform.localPosition.z <= -6)
		{
			// プレイヤーの近くで予兆を作成
			CreateExplosionForetaste();
		}

		// ExplosionWaitTimer grows only after the hit, so Explode runs on the first frame more
		// than 0.5 s later; on later frames the else branch waits for CollisionExecuted before
		// disabling the blast's collision.
		if (ExplosionWaitTimer > 0.5f)
		{
			// 爆発を作成
			if (!IsCreatedExplosion)
			{
				Explode();
			}
			// 攻撃判定をオフ
			else if (IsCollisionExecuted)
			{
				IsCollision = false;
			}
		}

		// 爆発を削除
		if (IsCreatedExplosion)
		{
			// The count starts in the same frame as Explode, so the object lives just over one
			// second after the blast.
			ExplosionDeleteTimer += deltaTime;

			if (ExplosionDeleteTimer > 1)
			{
				Destroy(gameObject);
			}
		}
	}

	/// <summary>
	/// Collision is enabled during flight, but contacts from any controller other than the active
	/// one are ignored, and so are contacts before the warning flag is set.
	/// </summary>
	public override void TriggerEnter(DRPlayerCtrl player)
	{
		// Ctrlが不一致、攻撃判定は有効の場合を想定しているので判定しない
		if (player != DRPlayerManager.Inst.ActivePlayerCtrl)
		{
			return;
		}

		// ダメージ
		if (!IsCreatedExplosionForetaste)
		{
			// Past this point the warning exists, and collision stays off between the warning and
			// Explode, so a contact here comes from the explosion's hit area.
			return;
		}

		StopPlayerShot(player);
		Hit(player);
	}

	/// <summary>
	/// The latch is set only after the explosion exists, so collision resolved during flight does
	/// not shorten the blast window.
	/// </summary>
	public override void CollisionExecuted()
	{
		base.CollisionExecuted();

		if (IsCreatedExplosion)
		{
			if (!IsCollisionExecuted)
			{
				IsCollisionExecuted = true;
			}
		}
	}

	/// <summary>
	/// 爆発の予兆エフェクトを作成
	/// </summary>
	private void CreateExplosionForetaste()
	{
		// This guard makes the method run once per shell.
		if (IsBulletHit)
		{
			return;
		}

		IsBulletHit = true;

		// エフェクト
		if (_explosionBulletEffect != null)
		{
			_explosionBulletEffect.Despawn();
			_explosionBulletEffect = null;
		}

		// _explosionEffect is assigned only by Explode, which needs the wait timer that starts
		// after IsBulletHit, so it is still null here and the warning effect is spawned.
		if (_explosionEffect == null)
		{
			_explosionForetasteEffect = DRObjectRecycleManager.Inst.GetEnemyExplosionForetasteEffect(ShotExplosiveData.EffectShot);
			_explosionForetasteEffect.Setup(DRTime.Group.EnemyShot, _myTransform, _myTransform.position, _myTransform.rotation);
			NGUITools.SetLayer(_explosionForetasteEffect.Effect, DRConstant.BattleLayerShotEffectEnemy);
			_explosionForetasteEffect.Play();
		}

		Transform hitEffectTransform = DRBattleUtility.Inst.RefShotHitParentTrans;
		// The impact effect is parented to the shared hit parent rather than this transform, so it
		// stays where the shell stopped.
		_hitEffect = DRObjectRecycleManager.Inst.GetEnemyExplosionHitEffect(ShotExplosiveData.EffectShot);
		_hitEffect.Setup(DRTime.Group.EnemyShot, hitEffectTransform, _myTransform.position, _myTransform.rotation);
		_hitEffect.Play();

		// Collision stays off from the warning until Explode turns it back on with the explosion
		// radius.
		IsCollision = false;
		IsCreatedExplosionForetaste = true;
	}

	/// <summary>
	/// 爆発
	/// </summary>
	private void Explode()
	{
		_explosionEffect = DRObjectRecycleManager.Inst.GetEnemyExplosionShotEffect(ShotExplosiveData.EffectShot);
		// Uses the Other time group, unlike the other effects here, and is parented to the shared
		// hit parent; OnDestroy does not despawn it.
		_explosionEffect.Setup(DRTime.Group.Other, DRBattleUtility.Inst.RefShotHitParentTrans, _myTransform.position, _myTransform.rotation);
		NGUITools.SetLayer(_explosionEffect.Effect, DRConstant.BattleLayerShotEffectEnemy);
		_explosionEffect.Play();

		IsCreatedExplosion = true;

		// 攻撃判定を有効にする
		IsCollision = true;
		// Widens the hit area from CollisionRadius to CollisionSizeExplosion, while the offset
		// stays the same.
		ShotRadius = ShotExplosiveData.CollisionSizeExplosion;
		CollisionOffset = new Vector3(0f, 0f, ShotExplosiveData.CollisionOffset);

		// サウンド
		SysGame.Sound.PlaySE("SE_Btl_Shot_Exp", gameObject);
		// カメラを揺らす
		ShakeCamera();
	}

	/// <summary>
	/// 着弾処理
	/// </summary>
	/// <param name="player">当たったプレイヤー</param>
	private void Hit(DRPlayerCtrl player)
	{
		GameObject effect = CreateDefaultHitBlastEffect(_myTransform.position, DRConstant.EnemyShotHitEffectColor, false);
		if (effect != null)
		{
			// The blast effect is created at the shell's position and then moved onto the player's
			// position.
			effect.transform.position = player.MyTransform.position;
		}
	}
}
