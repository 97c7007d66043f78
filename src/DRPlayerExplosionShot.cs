/*
 * Drives a player shot that flies forward until it touches an enemy, an enemy special shot or a
 * barrier, waits half a second, then explodes with a larger collision radius. It destroys itself
 * one second after the explosion. The landing contact only stops the shot, turns its collision off
 * and plays the warning and hit effects; damage goes only to Enter contacts after the explosion.
 * CollisionExecuted, which runs at the end of a collision pass, marks that the explosion has had
 * its pass. The next Update then turns collision off, so the blast can only hit during the passes
 * up to that point.
 */
using UnityEngine;

public class DRPlayerExplosionShot : DRPlayerShotBase
{
#region データ
	/// <summary>
	/// Cast from GunData.Shot in Start. All speed, radius, damage and effect keys come from it, so
	/// the shot's data must be of this type.
	/// </summary>
	protected DRData.DRDataShotExplosive ShotExplosiveData = null;	// ダイナマイト(爆発)ショットデータ
	/// <summary>
	/// Flight effect parented to the shot; it is returned to the pool on landing or in OnDestroy.
	/// </summary>
	private DRRecycleEffect              _explosionBulletEffect  = null;		// ダイナマイト(爆発)の弾のエフェクト
	/// <summary>
	/// Warning effect created on landing at the landing point.
	/// </summary>
	private DRRecycleEffect              _explosionForetasteEffect = null;	// ダイナマイト(爆発)の予兆エフェクト
	/// <summary>
	/// Assigned in Explode. While it is null, BulletHit creates the warning effect.
	/// </summary>
	private DRRecycleEffect              _explosionEffect   	= null;	// ダイナマイト(爆発)の爆発エフェクト
	/// <summary>
	/// Hit effect created on landing and parented to the shared hit transform.
	/// </summary>
	private DRRecycleEffect              _hitEffect         	= null;	// ダイナマイト(爆発)の爆発着弾エフェクト
	
	/// <summary>
	/// Set once on landing; Update then stops moving the shot and counts the explosion wait.
	/// </summary>
	private bool IsBulletHit      = false;	// 弾が当たったか
	
	/// <summary>
	/// Counts from landing; the explosion happens on the first frame it passes 0.5 seconds.
	/// </summary>
	private float ExplosionWaitTimer   = 0f;	// 爆発までの待ち時間
	/// <summary>
	/// Counts from the explosion frame; the object is destroyed once it passes one second.
	/// </summary>
	private float ExplosionDeleteTimer = 0f;	// 削除するまでの待ち時間
	
	/// <summary>
	/// Set in Explode. It keeps the shot from exploding twice and enables damage in TriggerEnter.
	/// </summary>
	private bool IsCreatedExplosion    = false;	// 爆発の生成は終了したか
	/// <summary>
	/// Set by CollisionExecuted after the explosion; Update then turns collision off, which ends
	/// the blast.
	/// </summary>
	private bool IsCollisionExecuted   = false;
#endregion

#region プロパティ
	/// <summary>
	/// 強制ダメージ
	/// </summary>
	public static int InstantKillDamage { get; set;	}
#endregion
	/// <summary>
	/// Local position before this frame's move, giving SetHitPosition the segment swept this frame.
	/// </summary>
	private Vector3 LastPosition; // 一フレーム前の位置

	// ================================================
	//   API Events
	// ================================================
	protected override void Start()
	{
		base.Start();

		//ダイナマイトショットのデータを取得
		ShotExplosiveData = GunData.Shot as DRData.DRDataShotExplosive;
		
		//ダイナマイトショット (弾エフェクト生成
		_explosionBulletEffect = this.CreateBulletEffect ();
		// Parented so the flight effect follows the shot.
		_explosionBulletEffect.MyTransform.parent      = _myTransform;
		_explosionBulletEffect.TimeGroup     = DRTime.Group.PlayerShot;
		_explosionBulletEffect.EffectColor   = DRUtility.AttributeToColor (ShotExplosiveData.Element);
		_explosionBulletEffect.SetParticleStartSize (ShotExplosiveData.EffectScale);
		_explosionBulletEffect.Play (false);
		
		// 角度
		_myTransform.Rotate (new Vector3 (_myTransform.localRotation.x, GunData.Angle, _myTransform.localRotation.z));

		// 当たり判定情報
		IsCollision     = true;
		// Flight radius; Explode swaps in CollisionSizeExplosion.
		ShotRadius      = ShotExplosiveData.CollisionRadius;
		CollisionOffset = new Vector3 (0, 0, ShotExplosiveData.CollisionOffset);

		// Seeds the previous position and clears both explosion flags, so the first contact has a
		// valid swept segment and the blast phase starts from scratch.
		LastPosition = _myTransform.localPosition;
		IsCreatedExplosion = false;
		IsCollisionExecuted = false;

	}
	
	protected override void OnDestroy ()
	{
		base.OnDestroy ();
		
		//ダイナマイトショットの弾エフェクト消滅
		if (_explosionBulletEffect != null)
		{
			// エフェクト管理されているので、Spawnしたら値を代入しっぱなしに出来ないのでここでリセットしておく
			_explosionBulletEffect.EffectColor = DRConstant.NothingColor;

			// 管理に戻す
			_explosionBulletEffect.Despawn ();
			// もう使用していない
			_explosionBulletEffect = null;
		}
	}
	
	protected override void Update()
	{
		base.Update();

		// The move and every timer use the PlayerShot time group's delta.
		float delta = DRTime.deltaTime [(int)DRTime.Group.PlayerShot];

		if (!IsBulletHit)
		{	// 着弾前

			// Saved before moving so it holds where the shot was at the start of this frame.
			LastPosition = _myTransform.localPosition;
			// 弾移動
			this._myTransform.localPosition += this._myTransform.forward * this.ShotExplosiveData.Speed * delta;
		}
		else
		{	// 着弾後
			// 着弾->爆発発生までの待ち時間
			this.ExplosionWaitTimer += delta;
		}
		
		// 弾発射後待ち時間を超えていたら、爆発発生
		if (this.ExplosionWaitTimer > 0.5f)
		{
			// まだ爆発が発生していない
			if (!this.IsCreatedExplosion)
			{
				// 爆発発生処理実行
				this.Explode ();
			}
			else
			{	// もう爆発判定だったら、判定をなくす
				// Collision stays on from the explosion frame until CollisionExecuted sets this
				// flag. The next Update then turns it off, and it stays off for the rest of the
				// wait before destruction.
				if (this.IsCollisionExecuted)
				{
					// 判定なくす
					this.IsCollision = false;
				}
			}
		}
		
		// もう削除していい時間になった
		if (this.IsCreatedExplosion)
		{	// エフェクト生成が終了していて
			// 爆発を削除するまでの待ち時間
			this.ExplosionDeleteTimer += delta;
			
			// 爆発時間が終わったので、自分を削除
			if (this.ExplosionDeleteTimer > 1f)
			{
				// Example with a steady 0.125 step: the wait reads 0.5 on the fourth frame after
				// landing, which is not above 0.5, so the explosion happens on the fifth. The
				// delete timer gets 0.125 on that same frame and passes 1 on its ninth step
				// (1.125), eight frames later.
				Destroy (this.gameObject);
			}
		}
	}
	
	// ================================================
	//   collision
	// ================================================
	
	// 当たり判定系
	public override void TriggerEnter (DREnemyCtrlBase enemy, bool isCleanHit)
	{
		base.TriggerEnter (enemy, isCleanHit);

		// 当たった対象が1フレーム前に当たったかどうか
		if (IsNowFrameHitTarget (enemy.MyInstanceID))
		{
			return;
		}
		
		// １フレーム前の座標から現在の座標で衝突しているかチェックした上での敵の座標を求める
		// 発射している時は、指定し直す必要なし
		if (!this.IsBulletHit)
		{
			// Only the first contact in flight lands the shot. It does no damage, because
			// IsCreatedExplosion is still false; only contacts after Explode turns collision back
			// on are damaged.
			SetHitPosition (LastPosition, enemy.SphereRadius, enemy.LastPosition, enemy.CollisionPosition);

			// 対象に当たった場合の処理（着弾処理）
			this.StruckEnemy ();
		}
		
		// 爆発範囲内
		if (this.IsCreatedExplosion)
		{
			// ダメージ
			this.DamageEnemy (enemy, isCleanHit);
		}
	}

	/// <summary>
	/// TriggerEnterの際にバリアに当たった際の処理をオーバーライド
	/// </summary>
	public override void TriggerEnter (DREnemyBarrierManager.BarrierObject barrier, bool isCleanHit) 
	{
		base.TriggerEnter(barrier, isCleanHit);

		// 当たった対象が1フレーム前に当たったかどうか
		if (IsNowFrameHitTarget (barrier.MyInstanceID))
		{
			return;
		}
		
		// １フレーム前の座標から現在の座標で衝突しているかチェックした上での敵の座標を求める
		// 発射している時は、指定し直す必要なし
		if (!this.IsBulletHit)
		{
			// Barrier contacts land the shot in the same way, using the barrier radius.
			SetHitPosition (LastPosition, barrier.Radius, barrier.LastPosition, barrier.CollisionPosition);

			// 対象に当たった場合の処理（着弾処理）
			this.StruckEnemy ();
		}
		
		// 爆発範囲内
		if (this.IsCreatedExplosion)
		{
			// ダメージ
			this.DamageEnemyBarrier(barrier, isCleanHit);
		}
	}

	// 当たり判定系
	public override void TriggerEnter (DREnemyShotBase enemyShot, bool isCleanHit)
	{
		base.TriggerEnter (enemyShot, isCleanHit);

		// 当たった対象が1フレーム前に当たったかどうか
		if (IsNowFrameHitTarget (enemyShot.MyInstanceID))
		{
			return;
		}
		
		// 対応したエネミーショットではなかったら終了
		DREnemySpecialShot specialShot = enemyShot as DREnemySpecialShot;
		// Only DREnemySpecialShot targets take part; any other enemy shot is ignored entirely.
		if (specialShot == null) {
			return;
		}

		// １フレーム前の座標から現在の座標で衝突しているかチェックした上での敵の座標を求める
		// 発射している時は、指定し直す必要なし
		if (!this.IsBulletHit)
		{
			// Uses the enemy shot's radius and its previous and current local positions.
			SetHitPosition (LastPosition, enemyShot.ShotRadius, specialShot.LastPosition, specialShot.MyTransform.localPosition);

			// 対象に当たった場合の処理（着弾処理）
			this.StruckEnemy ();
		}
		
		// 爆発範囲内
		if (this.IsCreatedExplosion)
		{
			float damage						 = ShotExplosiveData.Damage;
			int minimumDamage					 = ShotExplosiveData.MinimumDamage;
			DRData.EElement playerShotAttribute	 = ShotExplosiveData.Element;
			int damageResistanceKind			 = ShotExplosiveData.DamageResistanceKind;
			// Here the defense-ignoring flag comes from the shot data, as it does in DamageEnemy
			// and DamageEnemyBarrier.
			bool isDefenseIgnoring				 = ShotExplosiveData.IsDefenseIgnoring;
			DRConstant.AttributeRelativeMeritsType attributeRelativeInfo = DRUtility.AttributeCheck (ShotExplosiveData.Element, specialShot.Element);
			float skillDamageIncrease			= IsNormalShot ? 1f : Ctrl.ReceivedLeaderSkillEffect.SkillDamageIncrease;
			bool isDamageAmplifyEnable			 = DRBattleUtility.Inst.IsDamageAmplifyEnable(this.Ctrl, specialShot);
			int outputDamage					 = 0;
			bool isMinimumDamage				 = false;

			DRDamageUtility.PlayerShotDamageEnemySpecialShot (
				ref outputDamage,
				ref isMinimumDamage,
				damage,
				playerShotAttribute,
				damageResistanceKind,
				isDefenseIgnoring,
				Ctrl,
				specialShot,
				minimumDamage,
				skillDamageIncrease,
				isCleanHit,
				isDamageAmplifyEnable,
				0.00f ); // EnemyShotには侵食は効かないので0を入れ固定
			
			specialShot.TakeDamage (
				this,
				outputDamage,
				isMinimumDamage,
				attributeRelativeInfo,
				isCleanHit,
				isDamageAmplifyEnable,
				false,
				false,
				false);
			
			// The hit blast is placed at the target shot's collision center, its position plus
			// CollisionOffset.
			CreateDamageElementHitBlastEffectOnHitPosition (ShotExplosiveData.DamageResistanceKind,
															ShotExplosiveData.Element,
															ShotExplosiveData.HitDamageEffectType,
															specialShot.UseGunData.Shot.ResistanceValues,
															specialShot.MyTransform.position + specialShot.CollisionOffset,
															specialShot.MyTransform.localPosition + specialShot.CollisionOffset,
															specialShot.ShotRadius,
															false);
		}
	}

	/// <summary>
	/// 当たり判定の最後に呼ばれる処理
	/// （Stoyの判定などの、一つづつ判定できない判定が最後に呼んでくる）
	/// </summary>
	public override void CollisionExecuted ()
	{
		base.CollisionExecuted();

		// 一度消したらだめ、一回でも当たったリストに入れておかないと、設置系で当たってもないのにダメージが何回も入る
		if(this.IsCreatedExplosion && !this.IsCollisionExecuted)
		{
			// Marked only once the explosion exists, so passes before the explosion leave
			// collision handling unchanged.
			this.IsCollisionExecuted = true;
		}
	}

	//------------以下プライベート-------

	// 対象に当たった際の処理（着弾時の処理）
	private void StruckEnemy ()
	{
		// 普通敵当たった際の処理
		this.BulletHit ();
	}
	
	// 対象当たった際の処理
	private void BulletHit()
	{
		// 弾がヒットした判定
		this.IsBulletHit = true;
		
		//ダイナマイトショットの弾エフェクト消滅
		if (_explosionBulletEffect != null)
		{
			// エフェクト管理されているので、Spawnしたら値を代入しっぱなしに出来ないのでここでリセットしておく
			_explosionBulletEffect.EffectColor = DRConstant.NothingColor;

			// 管理に戻す
			_explosionBulletEffect.Despawn ();
			_explosionBulletEffect = null;
		}
		
		// 爆発開始エフェクト発生
		if (this._explosionEffect == null)
		{	// 判定無くす
			// Explode runs only after landing, so this branch always runs on the landing call.
			// Collision stays off until Explode turns it back on with the explosion radius.
			this.IsCollision = false;
			// 予兆エフェクト生成する
			_explosionForetasteEffect = CreateForetasteEffect ();
			_explosionForetasteEffect.MyTransform.parent   = DRBattleUtility.Inst.RefShotEffectTrans;
			_explosionForetasteEffect.MyTransform.position = _myTransform.position;	// 予兆エフェクトの着弾座標へ表示
			_explosionForetasteEffect.TimeGroup     = DRTime.Group.PlayerShot;
			// The warning effect keeps its default color; only the hit and explosion effects are
			// tinted by element.
			_explosionForetasteEffect.Play (false);
		}
		
		//当たり判定エフェクト発生
		Transform shotParentTransform = DRBattleUtility.Inst.RefShotParentTrans;
		// CreateHitEffect copies the shot parent's position and rotation; the position is then
		// overwritten with the landing point.
		_hitEffect = this.CreateHitEffect (shotParentTransform);
		_hitEffect.MyTransform.parent   = DRBattleUtility.Inst.RefShotHitParentTrans;
		_hitEffect.MyTransform.position = _myTransform.position;	// 着弾エフェクトの着弾座標へ表示
		_hitEffect.TimeGroup     = DRTime.Group.PlayerShot;
		_hitEffect.EffectColor   = DRUtility.AttributeToColor (ShotExplosiveData.Element);	// エフェクトの色
		_hitEffect.Play (false);
	}

	/// <summary>
	/// 敵へのダメージ処理
	/// </summary>
	private void DamageEnemy (DREnemyCtrlBase enemy, bool isCleanHit)
	{
		// プレイヤー(ガン）の情報
		DRConstant.AttributeRelativeMeritsType attributeRelativeInfo = DRUtility.AttributeCheck (ShotExplosiveData.Element, enemy.Element);
		// The leader-skill bonus applies only to non-normal shots; normal shots use a factor of 1.
		float skillDamageIncrease								= IsNormalShot ? 1f : Ctrl.ReceivedLeaderSkillEffect.SkillDamageIncrease;
		bool isDamageAmplifyEnable								= DRBattleUtility.Inst.IsDamageAmplifyEnable(this.Ctrl, enemy);
		
		// 敵へのダメージ
		int damage = 0;
		bool isMinimumDamage = false;
		// Fills damage and isMinimumDamage through ref, starting from 0 and false.
		DRDamageUtility.PlayerShotDamage (
			ref damage, 
			ref isMinimumDamage, 
			ShotExplosiveData.Damage, 
			ShotExplosiveData.Element,
			ShotExplosiveData.DamageResistanceKind,
			ShotExplosiveData.IsDefenseIgnoring,
			Ctrl, 
			enemy, 
			ShotExplosiveData.MinimumDamage, 
			skillDamageIncrease, 
			isCleanHit, 
			isDamageAmplifyEnable, 
			0.0f);
		
		enemy.TakeDamage(
			this,
			damage,
			isMinimumDamage,
			0.1f,
			attributeRelativeInfo,
			isCleanHit,
			isDamageAmplifyEnable, 
			GetDeathAnimation (enemy.EnemyUnitData.Size),	// 死亡アニメーションはサイズから判定
			true,
			false);
		
		// Slowdown is applied only by normal shots.
		if (IsNormalShot)
		{
			// 減速効果発生
			enemy.DecelerationSkillTimer (Ctrl);
		}
		
		// エネミーに対するヒット時エフェクト
		DamageHit (enemy);
	}
	
	// エネミーに対するヒット時エフェクト
	private void DamageHit (DREnemyCtrlBase enemyCtrl)
	{
		// シールド消滅エフェクト
		CreateShieldResistEffect (ShotExplosiveData.Element, enemyCtrl);

		// HITエフェクトを付与着弾時
		// Ver.4.6.0 SP137
		if (enemyCtrl.IsDying)
		{	// ヒット数+ダメージ数の表示
			// A dying enemy gets the hit count and damage text instead of the element blast.
			CreateDefaultHitTextEffect (enemyCtrl, enemyCtrl.MyTransform.position);
		}
		else
		{	// 顕現アイ変更に伴いヒットエフェクト変更
			CreateDamageElementHitBlastEffectOnHitPosition (ShotExplosiveData.DamageResistanceKind,
															ShotExplosiveData.Element,
															ShotExplosiveData.HitDamageEffectType,
															enemyCtrl.EnemyUnitData.ResistanceValues,
															enemyCtrl.MyTransform.position,
															enemyCtrl.CollisionPosition,
															enemyCtrl.SphereRadius,
															false);
		}
	}

	// 通常敵にダメージを与える
	private void DamageEnemyBarrier (DREnemyBarrierManager.BarrierObject barrier, bool isCleanHit)
	{
		// プレイヤー(ガン）の情報
		float skillDamageIncrease = IsNormalShot ? 1f : Ctrl.ReceivedLeaderSkillEffect.SkillDamageIncrease;
		
		// 敵へのダメージ
		int damage = DRDamageUtility.PlayerShotDamageEnemyBarrier (ShotExplosiveData.Damage, 
			ShotExplosiveData.IsDefenseIgnoring,
			Ctrl, ShotExplosiveData.MinimumDamage, barrier,  
			skillDamageIncrease, isCleanHit, 0.0f);
		
		// Barrier damage is a single value, with no minimum-damage flag or element relation.
		barrier.TakeDamage (
			this,
			damage,
			false);
		
		// エネミーに対するヒット時エフェクト
		DamageHitBarrier (barrier);
	}
	
	
	// エネミーに対するヒット時エフェクト
	private void DamageHitBarrier (DREnemyBarrierManager.BarrierObject barrier)
	{
		// 顕現アイ変更に伴いヒットエフェクト変更
		CreateDamageElementHitBlastEffectOnHitPosition (ShotExplosiveData.DamageResistanceKind,
														ShotExplosiveData.Element,
														ShotExplosiveData.HitDamageEffectType,
														null,
														barrier.LastPosition,
														barrier.CollisionPosition,
														barrier.Radius,
														barrier.IsInvincible);
	}
	
	
	// 爆発する処理
	private void Explode()
	{
		// 爆発開始エフェクト発生
		_explosionEffect = CreateExplosionEffect ();
		// Parented to the shared effect transform, so the blast is not tied to this object's
		// lifetime.
		_explosionEffect.MyTransform.parent   = DRBattleUtility.Inst.RefShotEffectTrans;
		_explosionEffect.TimeGroup     = DRTime.Group.PlayerShot;
		_explosionEffect.Play (false);
		// 爆発生成完了
		this.IsCreatedExplosion = true;
		// 判定
		this.IsCollision = true;
		// Swaps the flight radius for the explosion radius; the offset is unchanged.
		ShotRadius   = ShotExplosiveData.CollisionSizeExplosion;
		CollisionOffset = new Vector3 (0, 0, ShotExplosiveData.CollisionOffset);

		//SE
		SysGame.Sound.PlaySE("SE_Btl_Shot_Exp", this.gameObject); // エクスプロージョン

		// カメラを揺らす(enum型でアップに指定しているタイプのショットだったらアップ)
		ShakeCamera ();
	}
	
	//ダイナマイトショットの弾エフェクト生成
	private DRRecycleEffect CreateBulletEffect ()
	{
		// Fetched by the data's EffectShot key and aligned with the shot; the caller parents,
		// tints and plays it.
		DRRecycleEffect effect = DRObjectRecycleManager.Inst.GetExplosionBulletEffect(ShotExplosiveData.EffectShot);
		effect.MyTransform.position = _myTransform.position;	// 座標
		effect.MyTransform.rotation = _myTransform.rotation;
		
		return effect;
	}
	
	// ダイナマイトショットの爆発の当たりエフェクト生成
	private DRRecycleEffect CreateHitEffect (Transform shotParentTransform)
	{
		DRRecycleEffect effect = null;
		// エフェクト生成
		effect = DRObjectRecycleManager.Inst.GetExplosionHitEffect(ShotExplosiveData.EffectShot);
		
		// 座標
		effect.MyTransform.position = shotParentTransform.position;
		effect.MyTransform.rotation = shotParentTransform.rotation;
		
		return effect;
	}
	
	// 着弾予兆エフェクト生成
	private DRRecycleEffect CreateForetasteEffect ()
	{
		DRRecycleEffect effect = null;
		// エフェクト生成
		effect = DRObjectRecycleManager.Inst.GetExplosionForetasteEffect(ShotExplosiveData.EffectShot);
		
		// 座標
		effect.MyTransform.position = _myTransform.position;
		effect.MyTransform.rotation = _myTransform.rotation;
		
		return effect;
	}
	
	// ダイナマイトショットの爆発のエフェクト生成
	private DRRecycleEffect CreateExplosionEffect ()
	{
		DRRecycleEffect effect = null;
		// エフェクト生成
		effect = DRObjectRecycleManager.Inst.GetExplosionEffect(ShotExplosiveData.EffectExplosion);
		// This effect uses the EffectExplosion key instead of EffectShot, and it is tinted here
		// rather than at the call site.
		effect.EffectColor = DRUtility.AttributeToColor (ShotExplosiveData.Element);	// エフェクトの色
		effect.MyTransform.position = _myTransform.position;	// 座標
		effect.MyTransform.rotation = _myTransform.rotation;
		
		return effect;
	}

	// ---------- 定義 ----------
	// エフェクトの種類
	private enum DragonEffect
	{
		Bullet = 0,
		Destroy = 1,
		Hit,
		Foretaste,
	}
}
