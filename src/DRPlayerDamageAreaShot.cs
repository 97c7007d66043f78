/*
 * Drives a player shot that flies forward until it touches an enemy, an enemy special shot or a
 * barrier. After a short delay it becomes a lingering damage area that keeps collision on for a
 * configured time, then plays an end effect and destroys itself. Update advances the shot and
 * three timers in order: a wait after landing, a hold while the area is live, and a delete delay
 * after it ends. The Trigger overrides share the landing and explode flags with Update, so the
 * first contact only lands the shot and damage is dealt only while the area is exploded. Pooled
 * effects are reset to a neutral color before they go back to the pool, because the pool keeps
 * whatever values were set.
 */
using System.Collections.Generic;
using UnityEngine;

public class DRPlayerDamageAreaShot : DRPlayerShotBase
{
#region データ
	/// <summary>
	/// Filled in Start by casting GunData.Shot. Every later step reads speed, timing, radius and
	/// damage from it, so the shot's data must be of this type or the first member access in Start
	/// throws.
	/// </summary>
	protected DRData.DRDataShotDamageArea ShotDamageAreaData = null;	// ダメージエリアショットデータ
	/// <summary>
	/// Pooled effect parented to this shot while it flies. It is returned to the pool on landing or
	/// in OnDestroy, and set to null so it is not despawned twice.
	/// </summary>
	private DRRecycleEffect           _bulletEffect  = null;		// 弾のエフェクト
	/// <summary>
	/// Landing effect, created at most once in BulletHit. It is parented to the shared shot effect
	/// transform rather than to this shot, so it is not moved with it.
	/// </summary>
	private DRRecycleEffect           _beginEffect   = null;		// 弾の着弾エフェクト
	/// <summary>
	/// Area effect created on the first Explode call and placed at the landing point; OnDestroy
	/// returns it to the pool.
	/// </summary>
	private DRRecycleEffect           _loopEffect    = null;		// 爆発のエフェクト
	/// <summary>
	/// End effect, created once when the delete delay runs out, just before the object is
	/// destroyed.
	/// </summary>
	private DRRecycleEffect           _endEffect     = null;		// 終了時（消滅時）のエフェクト
	
	/// <summary>
	/// Set once by BulletHit. It switches Update from moving the shot to counting the wait, and
	/// stops later contacts from landing the shot again.
	/// </summary>
	private bool IsBulletHit         = false;	// 弾が当たったか
	/// <summary>
	/// Set once the hold timer reaches the area's effective time. From then on the area stops
	/// exploding, its collision is turned off and the delete timer runs.
	/// </summary>
	private bool IsEndDamageArea     = false;	// 終了時（消滅開始）,


	/// <summary>
	/// Counts time since landing, and the area starts once it passes 0.2 seconds. Example: with a
	/// steady 0.125 step it reads 0.125 on the first frame after landing and 0.25 on the second, so
	/// the area explodes on the second frame.
	/// </summary>
	private float DamageAreaWaitTimer     = 0f;	// ダメージエリア開始までの待ち時間
	/// <summary>
	/// Grows only while the area is live, that is after the wait has passed and before the area
	/// ends; it is compared against EffectiveTimeDamageArea.
	/// </summary>
	private float DamageAreaHoldTimer     = 0f;	// ダメージエリア継続時間
	/// <summary>
	/// Grows only after the area has ended. Once it passes 0.25 seconds the end effect plays and
	/// the object is destroyed.
	/// </summary>
	private float DamageAreaDeleteTimer   = 0f;	// ダメージエリアの消すまでの待ち時間
#endregion


#region マルチヒット用
	/// <summary>
	/// Set in Start only for multi-hit data; while it is set, Update calls DelayHit every frame
	/// before moving the shot.
	/// </summary>
	private bool IsDelayCreate = false;
	/// <summary>
	/// Limit that the shared counter is checked against before DelayHit does any work.
	/// </summary>
	private const int DelayCreateEffectMax = 1;
	public static int InstantKillDamage { get; set; }
	/// <summary>
	/// Static, so it is shared by every instance of this class. DelayHit adds to it and LateUpdate
	/// sets it back to zero, which makes the limit a total across all damage area shots in one
	/// frame's Update pass.
	/// </summary>
	static private int DelayCreateEffectNum = 0;
	/// <summary>
	/// Pending hits, handled oldest first: DelayHit always reads and removes index 0.
	/// </summary>
	private List<DRDelayHitInfo> DelayHitInfoList = new List<DRDelayHitInfo> ();
	/// <summary>
	/// Handle of the looping sound started in Explode, which is the only place it is assigned. It
	/// is stopped when the end effect is created and again in OnDestroy, and it is still -1 for a
	/// shot that never exploded.
	/// </summary>
	private int SEID = -1;
#endregion


	/// <summary>
	/// True from the first Explode call until the area ends. While it is true, Trigger Enter
	/// callbacks deal damage instead of only landing the shot.
	/// </summary>
	private bool IsExplode = false;

	/// <summary>
	/// Local position before this frame's move. Together with the current position it gives the
	/// segment the shot swept this frame, which SetHitPosition uses to place the hit.
	/// </summary>
	private Vector3 LastPosition; // 一フレーム前の位置


#region MonoBehaviour
	protected override void Start ()
	{
		base.Start ();
		
		// ショットタイプに合ったデータのキャスト
		ShotDamageAreaData = GunData.Shot as DRData.DRDataShotDamageArea;

		// 弾エフェクト生成
		_bulletEffect = this.CreateBulletEffect ();
		// Parented to the shot so the bullet effect follows it during flight.
		_bulletEffect.MyTransform.parent = _myTransform;
		_bulletEffect.TimeGroup      = DRTime.Group.PlayerShot;
		_bulletEffect.EffectColor    = DRUtility.AttributeToColor (ShotDamageAreaData.Element);
		_bulletEffect.SetParticleStartSize (ShotDamageAreaData.EffectScale);
		_bulletEffect.Play (false);
	
		// 角度
		_myTransform.Rotate (new Vector3 (_myTransform.localRotation.x, GunData.Angle, _myTransform.localRotation.z));
		
		// 当たり判定情報
		IsCollision     = true;
		// Flight collision uses CollisionRadius; Explode later swaps in CollisionSizeDamageArea
		// for the area.
		ShotRadius      = ShotDamageAreaData.CollisionRadius;
		CollisionOffset = new Vector3 (0, 0, ShotDamageAreaData.CollisionOffset);

		// マルチヒット用

		if (ShotDamageAreaData.IsMultihit)
		{
			// Multi-hit shots get a fresh list and turn on per-frame DelayHit processing before
			// SetupMultiHit runs.
			DelayHitInfoList = new List<DRDelayHitInfo> (8);
			IsDelayCreate = true;
			SetupMultiHit ();
		}

		// Seeded here so that a contact arriving before the first Update still has a valid
		// previous position for SetHitPosition.
		LastPosition = _myTransform.localPosition;
	}
	
	protected override void OnDestroy ()
	{
		base.OnDestroy ();

		//ダメージエリアのエフェクト消滅
		if (_loopEffect != null)
		{
			// エフェクト管理されているので、Spawnしたら値を代入しっぱなしに出来ないのでここでリセットしておく
			_loopEffect.EffectColor = DRConstant.NothingColor;
			
			// 管理に戻す
			_loopEffect.Despawn ();
			// もう使用していない
			_loopEffect = null;
		}
		
		//弾エフェクト消滅
		if (_bulletEffect != null)
		{
			// エフェクト管理されているので、Spawnしたら値を代入しっぱなしに出来ないのでここでリセットしておく
			_bulletEffect.EffectColor = DRConstant.NothingColor;

			// 管理に戻す
			_bulletEffect.Despawn ();
			// もう使用していない
			_bulletEffect = null;
		}
		
		// Stops the area's looping sound. A shot destroyed before exploding passes the initial -1.
		SysGame.Sound.Stop (SEID, SysSound.FadeTimeType.Short);
	}

	protected override void Update ()
	{
		base.Update ();

		// Queued multi-hit damage is handled before this frame's movement and timers.
		if (IsDelayCreate)
		{
			// ダメージ
			DelayHit (false);
		}

		// The move and every timer use the PlayerShot time group's delta, so slowing or pausing
		// that group slows or pauses this shot's whole lifecycle.
		float delta = DRTime.deltaTime [(int)DRTime.Group.PlayerShot];

		// Only one of moving and waiting happens per frame. The shot stops moving as soon as
		// BulletHit sets IsBulletHit, and the wait timer starts counting on that frame.
		if (!IsBulletHit)
		{	// 着弾前

			// Saved before moving so that it holds where the shot was at the start of this frame.
			LastPosition = _myTransform.localPosition;
			// 弾移動
			_myTransform.localPosition += _myTransform.forward * ShotDamageAreaData.Speed * delta;
		}
		else
		{	// 着弾後
			// 着弾->ダメージエリア発生までの待ち時間
			this.DamageAreaWaitTimer += delta;
		}

		// 弾発射後待ち時間を超えていたら、ダメージエリア発生
		if (this.DamageAreaWaitTimer > 0.2f)
		{
			// まだダメージエリアが終了していない
			if (!this.IsEndDamageArea)
			{	// 爆発する
				// 爆発判定
				Explode ();
				
				// ダメージエリア発生->消えるまでの間
				this.DamageAreaHoldTimer += delta;
			}
			else
			{	// もう終了判定だったら、判定をなくす
				// IsExplode doubles as a once-only guard here, so collision is turned off on the
				// first ended frame only. Clearing it also stops Trigger Enter callbacks from
				// dealing damage after the area ends.
				if (this.IsExplode)
				{
					this.IsExplode   = false;
					// 判定なくす
					this.IsCollision = false;
				}
			}
		}
		
		// もう消してもいい時間になった
		if (this.DamageAreaHoldTimer >= ShotDamageAreaData.EffectiveTimeDamageArea)
		{	// 終了時のエフェクト発生処理をする
			// Checked every frame, including before landing. The hold timer only grows while the
			// area is live, so for a positive effective time this becomes true only after the area
			// has exploded. With an effective time of zero or less, the comparison holds on the
			// very first frame.
			this.IsEndDamageArea = true;
		}
		
		// The wait check above runs first, so on the frame the limit is reached collision is still
		// on; it goes off in the next Update's ended branch. Example: with a 0.125 step the delete
		// timer reads 0.125, then 0.25, which is not above 0.25, so destruction happens on the
		// third ended frame.
		if (this.IsEndDamageArea)
		{	// 終了時（消す）処理
			// ダメージエリアを消すまでの待ち時間
			this.DamageAreaDeleteTimer += delta;

			// もう消す時間になったら、エフェクト発生させて、自分を消す
			if (this.DamageAreaDeleteTimer > 0.25f)
			{
				// 消滅時にエフェクトを発生させる
				if (_endEffect == null)
				{	// 終了エフェクト、爆発エフェクト有効
					// Parented to the shared shot effect transform, so it keeps playing after this
					// object is destroyed below. The loop sound is stopped here, as the area
					// visibly ends.
					_endEffect = CreateEndEffect ();
					_endEffect.TimeGroup = DRTime.Group.PlayerShot;
					_endEffect.EffectColor = DRUtility.AttributeToColor (ShotDamageAreaData.Element);
					_endEffect.MyTransform.parent = DRBattleUtility.Inst.RefShotEffectTrans;
					_endEffect.Play (false);

					SysGame.Sound.Stop (SEID, SysSound.FadeTimeType.Short);
				}
			
				// 自分を削除
				GameObject.Destroy (this.gameObject);
			}

		}
	}

	void LateUpdate ()
	{
		// Clears the shared DelayHit counter. Every instance does this after all Updates have run,
		// so the counter is zero again before the next frame's Update pass.
		DelayCreateEffectNum = 0;
	}

#endregion



#region collision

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
			// Only the first contact in flight lands the shot. It passes this shot's swept segment
			// and the enemy's previous and current positions to place the hit; BulletHit then
			// turns collision off until the area explodes.
			SetHitPosition (LastPosition, enemy.SphereRadius, enemy.LastPosition, enemy.CollisionPosition);

			// 対象に当たった場合の処理（着弾処理）
			this.StruckEnemy ();
		}


		// The landing contact itself never damages, because IsExplode is still false at this
		// point. Damage comes from contacts after Explode turns collision back on with the area
		// radius. A normal area damages once per Enter, and a multi-hit area also needs the
		// per-target interval to have passed.
		if (IsExplode)
		{
			// Ver.4.3.0 SP007 敵キャラに複数設定することにより、全ソウルがヒット(ゲージ増加)するように調整
			// Ver.5.6 SP048 マルチヒットから通常ヒットに変更
			if (ShotDamageAreaData.IsMultihit && !IsHitTiming (enemy.MyInstanceID, ShotDamageAreaData.MultihitInterval))
			{
				return;
			}

			this.DamageEnemy (enemy, isCleanHit);
		}
	}

	// 当たり判定系
	public override void TriggerStay (DREnemyCtrlBase enemy, bool isCleanHit)
	{
		base.TriggerStay (enemy, isCleanHit);

		// 当たった対象が1フレーム前に当たったかどうか
		if (IsNowFrameHitTarget (enemy.MyInstanceID))
		{
			return;
		}

		// Ver.5.6 SP048 マルチヒットを常に反映させる
		if (!ShotDamageAreaData.IsMultihit)
		{
			// Stay damage exists only for multi-hit areas; a normal area deals damage only through
			// Enter.
			return;
		}

		// 同じ的へのダメージ間隔時間を経過しているか確認する
		if (!IsHitTiming (enemy.MyInstanceID, ShotDamageAreaData.MultihitInterval)) 
		{
			// The interval check is keyed by the target's instance id, passed together with the
			// data's MultihitInterval.
			return;
		}

		// ダメージを与える
		this.DamageEnemy (enemy, isCleanHit);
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
		// Only DREnemySpecialShot targets take part; any other enemy shot neither lands this shot
		// nor takes damage from it.
		if (specialShot == null) {
			return;
		}

		// １フレーム前の座標から現在の座標で衝突しているかチェックした上での敵の座標を求める
		// 発射している時は、指定し直す必要なし
		if (!this.IsBulletHit)
		{
			// Uses the enemy shot's radius and its previous and current local positions in place
			// of an enemy's sphere.
			SetHitPosition (LastPosition, enemyShot.ShotRadius, specialShot.LastPosition, specialShot.MyTransform.localPosition);

			// 対象に当たった場合の処理（着弾処理）
			this.StruckEnemy ();
		}
		

		if (IsExplode)
		{
			// Ver.4.3.0 SP007 敵キャラに複数設定することにより、全ソウルがヒット(ゲージ増加)するように調整
			// Ver.5.6 SP048 マルチヒットから通常ヒットに変更
			if (ShotDamageAreaData.IsMultihit && !IsHitTiming (enemyShot.MyInstanceID, ShotDamageAreaData.MultihitInterval))
			{
				return;
			}

			// These are the same inputs DamageEnemy uses, routed through the special-shot formula.
			// The result comes back through the two ref values.
			float damage						 = ShotDamageAreaData.Damage;
			int minimumDamage					 = ShotDamageAreaData.MinimumDamage;
			DRData.EElement playerShotAttribute	 = ShotDamageAreaData.Element;
			int damageResistanceKind			 = ShotDamageAreaData.DamageResistanceKind;
			bool isDefenseIgnoring				 = false; // EnemyShot貫通は未定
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

			// Element relation of this shot against the target shot, passed to TakeDamage together
			// with the computed damage.
			DRConstant.AttributeRelativeMeritsType attributeRelativeInfo	= DRUtility.AttributeCheck (ShotDamageAreaData.Element, specialShot.Element);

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
			
			// The hit blast is placed at the target's collision center, its position plus
			// CollisionOffset, in both world and local space.
			CreateDamageElementHitBlastEffectOnHitPosition (ShotDamageAreaData.DamageResistanceKind,
															ShotDamageAreaData.Element,
															ShotDamageAreaData.HitDamageEffectType,
															specialShot.UseGunData.Shot.ResistanceValues,
															specialShot.MyTransform.position + specialShot.CollisionOffset,
															specialShot.MyTransform.localPosition + specialShot.CollisionOffset,
															specialShot.ShotRadius,
															false);
		}
	}
	
	// 当たり判定系
	public override void TriggerStay (DREnemyShotBase enemyShot, bool isCleanHit)
	{
		base.TriggerStay (enemyShot, isCleanHit);

		// 当たった対象が1フレーム前に当たったかどうか
		if (IsNowFrameHitTarget (enemyShot.MyInstanceID))
		{
			return;
		}
		
		// Ver.5.6 SP048 マルチヒットを常に反映させる
		if (!ShotDamageAreaData.IsMultihit)
		{
			return;
		}

		// 対応したエネミーショットではなかったら終了
		DREnemySpecialShot specialShot = enemyShot as DREnemySpecialShot;
		if (specialShot == null)
		{
			return;
		}

		// 同じ的へのダメージ間隔時間を経過しているか確認する
		if (!IsHitTiming (enemyShot.MyInstanceID, ShotDamageAreaData.MultihitInterval))
		{
			return;
		}

		// Same damage block as in Enter, but with no IsExplode check; it is reached only for
		// multi-hit areas once the per-target interval allows it.
		float damage						 = ShotDamageAreaData.Damage;
		int minimumDamage					 = ShotDamageAreaData.MinimumDamage;
		DRData.EElement playerShotAttribute	 = ShotDamageAreaData.Element;
		int damageResistanceKind			 = ShotDamageAreaData.DamageResistanceKind;
		bool isDefenseIgnoring				 = false; // EnemyShot貫通は未定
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
						
		DRConstant.AttributeRelativeMeritsType attributeRelativeInfo	= DRUtility.AttributeCheck (ShotDamageAreaData.Element, specialShot.Element);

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
		
		CreateDamageElementHitBlastEffectOnHitPosition (ShotDamageAreaData.DamageResistanceKind,
														ShotDamageAreaData.Element,
														ShotDamageAreaData.HitDamageEffectType,
														specialShot.UseGunData.Shot.ResistanceValues,
														specialShot.MyTransform.position + specialShot.CollisionOffset,
														specialShot.MyTransform.localPosition + specialShot.CollisionOffset,
														specialShot.ShotRadius,
														false);
	}

	/// <summary>
	/// TriggerEnterの際にバリアに当たった際の処理をオーバーライド
	/// </summary>
	public override void TriggerEnter (DREnemyBarrierManager.BarrierObject barrier, bool isCleanHit)
	{
		base.TriggerEnter (barrier, isCleanHit);

		// 当たった対象が1フレーム前に当たったかどうか
		if (IsNowFrameHitTarget (barrier.MyInstanceID))
		{
			return;
		}
		
		// １フレーム前の座標から現在の座標で衝突しているかチェックした上での敵の座標を求める
		// 発射している時は、指定し直す必要なし
		if (!this.IsBulletHit)
		{
			// Barrier contacts land the shot in the same way as enemy contacts, using the barrier
			// radius.
			SetHitPosition (LastPosition, barrier.Radius, barrier.LastPosition, barrier.CollisionPosition);

			// 対象に当たった場合の処理（着弾処理）
			this.StruckEnemy ();
		}
		
		// As with enemies, barrier damage waits for the area. Barriers go through
		// DamageEnemyBarrier, which has no element relation check.
		if (IsExplode)
		{
			// Ver.4.3.0 SP007 敵キャラに複数設定することにより、全ソウルがヒット(ゲージ増加)するように調整
			// Ver.5.6 SP048 マルチヒットから通常ヒットに変更
			if (ShotDamageAreaData.IsMultihit && !IsHitTiming (barrier.MyInstanceID, ShotDamageAreaData.MultihitInterval))
			{
				return;
			}

			this.DamageEnemyBarrier(barrier, isCleanHit);
		}
	}

	/// <summary>
	/// TriggerStayの際にバリアに当たった際の処理をオーバーライド
	/// </summary>
	public override void TriggerStay (DREnemyBarrierManager.BarrierObject barrier, bool isCleanHit)
	{
		base.TriggerStay (barrier, isCleanHit);

		// 当たった対象が1フレーム前に当たったかどうか
		if (IsNowFrameHitTarget (barrier.MyInstanceID))
		{
			return;
		}

		// Ver.5.6 SP048 マルチヒットを常に反映させる
		if (!ShotDamageAreaData.IsMultihit)
		{
			// As with enemies, a normal area damages barriers only through Enter.
			return;
		}

		// 同じ的へのダメージ間隔時間を経過しているか確認する
		if (!IsHitTiming (barrier.MyInstanceID, ShotDamageAreaData.MultihitInterval)) 
		{
			return;
		}

		// ダメージを与える
		this.DamageEnemyBarrier (barrier, isCleanHit);
	}
#endregion	// collision

	// 対象に当たった場合の処理（着弾処理）
	private void StruckEnemy ()
	{
		// 対象当たった際の処理
		this.BulletHit ();
	}

	// 弾がヒットした際の処理
	private void BulletHit()
	{
		// Set first, so the flight branch in Update and any further contact stop at once.
		this.IsBulletHit = true;
		
		//弾エフェクト消滅
		if (_bulletEffect != null)
		{
			// エフェクト管理されているので、Spawnしたら値を代入しっぱなしに出来ないのでここでリセットしておく
			_bulletEffect.EffectColor = DRConstant.NothingColor;

			_bulletEffect.Despawn ();
			_bulletEffect = null;
		}

		// 着弾開始エフェクト発生
		if (this._beginEffect == null)
		{	// 判定無くす
			// Collision stays off from landing until Explode turns it back on after the wait, so
			// nothing is damaged in between.
			this.IsCollision = false;
			_beginEffect = CreateForetasteEffect ();
			_beginEffect.MyTransform.parent   = DRBattleUtility.Inst.RefShotEffectTrans;
			_beginEffect.MyTransform.position = _myTransform.position;	// 予兆エフェクトの着弾座標へ表示
			_beginEffect.TimeGroup     = DRTime.Group.PlayerShot;
			_beginEffect.EffectColor   = DRUtility.AttributeToColor (ShotDamageAreaData.Element);
			_beginEffect.Play (false);

			//SE
			SysGame.Sound.PlaySE("SE_Btl_Shot_Exp", this.gameObject); // エクスプロージョン
		}
		
		// BulletHit is reached only through StruckEnemy while IsBulletHit is false, so the camera
		// shakes once per shot.
		ShakeCamera ();
	}


	/// <summary>
	/// 敵へのダメージ処理
	/// </summary>
	private void DamageEnemy (DREnemyCtrlBase enemy, bool isCleanHit)
	{
		// プレイヤー(ガン）の情報
		DRConstant.AttributeRelativeMeritsType attributeRelativeInfo = DRUtility.AttributeCheck (ShotDamageAreaData.Element, enemy.Element);
		// The leader-skill bonus applies only to non-normal shots; normal shots use a factor of 1.
		float skillDamageIncrease								= IsNormalShot ? 1f : Ctrl.ReceivedLeaderSkillEffect.SkillDamageIncrease;
		bool isDamageAmplifyEnable								= DRBattleUtility.Inst.IsDamageAmplifyEnable(this.Ctrl, enemy);
			
		// 敵へのダメージ
		int outputDamage = 0;
		bool isMinimumDamage = false;
		// The formula fills outputDamage and isMinimumDamage through ref, starting from 0 and
		// false.
		DRDamageUtility.PlayerShotDamage (ref outputDamage, ref isMinimumDamage, ShotDamageAreaData.Damage, ShotDamageAreaData.Element,
									ShotDamageAreaData.DamageResistanceKind,
									false, // ダメージエリアショットは防御無視が未設定で作成されているので貫通不可
									Ctrl, enemy, ShotDamageAreaData.MinimumDamage, skillDamageIncrease, isCleanHit, isDamageAmplifyEnable, 0.0f);
		
		enemy.TakeDamage(
			this,
			outputDamage,
			isMinimumDamage,
			0.1f,
			attributeRelativeInfo,
			isCleanHit,
			isDamageAmplifyEnable, 
            GetDeathAnimation (enemy.EnemyUnitData.Size),	// 死亡アニメーションはサイズから判定
			true,
			false);

		// Slowdown is applied only by normal shots, which is the opposite case from the skill
		// bonus above.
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
		CreateShieldResistEffect (ShotDamageAreaData.Element, enemyCtrl);

		// HITエフェクトを付与着弾時
		// Ver.4.6.0 SP137
		if (enemyCtrl.IsDying)
		{	// ヒット数+ダメージ数の表示
			// A dying enemy gets the hit count and damage text instead of the element blast; the
			// shield effect above is created either way.
			CreateDefaultHitTextEffect (enemyCtrl, enemyCtrl.MyTransform.position);
		}
		else
		{	// 顕現アイ変更に伴いヒットエフェクト変更
			CreateDamageElementHitBlastEffectOnHitPosition (ShotDamageAreaData.DamageResistanceKind,
															ShotDamageAreaData.Element,
															ShotDamageAreaData.HitDamageEffectType,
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
		int damage = DRDamageUtility.PlayerShotDamageEnemyBarrier (ShotDamageAreaData.Damage, 
			false, // ダメージエリアショットは防御無視が未設定で作成されているので貫通不可
			Ctrl, ShotDamageAreaData.MinimumDamage, barrier,  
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
		CreateDamageElementHitBlastEffectOnHitPosition (ShotDamageAreaData.DamageResistanceKind,
														ShotDamageAreaData.Element,
														ShotDamageAreaData.HitDamageEffectType,
														null,
														barrier.LastPosition,
														barrier.CollisionPosition,
														barrier.Radius,
														barrier.IsInvincible);
	}



	// 爆発時の処理
	private void Explode()
	{
		// Update calls this on every live frame, and this guard limits the setup to the first
		// call; later calls do nothing.
		if (this.IsExplode == false)
		{	// 爆発判定の対象になる時初めて行う処理
			this.IsExplode = true;
			
			// 判定
			IsCollision  = true;
			// Swaps the flight radius for the area radius; the offset stays the same as in flight.
			ShotRadius   = ShotDamageAreaData.CollisionSizeDamageArea;
			CollisionOffset = new Vector3 (0, 0, ShotDamageAreaData.CollisionOffset);
			
			//ループエフェクト発生
			Transform shotParentTransform = DRBattleUtility.Inst.RefShotParentTrans;
			// CreateLoopEffect copies the shot parent's position and rotation. The position is
			// then overwritten with the landing point, so only the rotation comes from that
			// parent.
			_loopEffect = CreateLoopEffect (shotParentTransform);
			_loopEffect.MyTransform.parent = DRBattleUtility.Inst.RefShotHitParentTrans;
			_loopEffect.MyTransform.position = _myTransform.position;	// 爆発エフェクトは存在して続けている間、着弾座標へ表示
			_loopEffect.TimeGroup     = DRTime.Group.PlayerShot;
			_loopEffect.EffectColor   = DRUtility.AttributeToColor (ShotDamageAreaData.Element);
			_loopEffect.Play (false);

			// SE 断続爆発音
			SEID = SysGame.Sound.PlaySE ("SE_Btl_Shot_NinjaBomb_LP", this.gameObject);
		}
	}
	
	// エフェクト生成
	// 弾エフェクト生成
	private DRRecycleEffect CreateBulletEffect ()
	{
		// The Create helpers only fetch an effect from the recycle manager by the data's
		// EffectShot key and place it; parenting, color and play are set by the callers.
		DRRecycleEffect effect = null;
		
		// エフェクト生成
		effect = DRObjectRecycleManager.Inst.GetDamageAreaBulletEffect(ShotDamageAreaData.EffectShot);
		
		// 座標
		effect.MyTransform.position = _myTransform.position;
		effect.MyTransform.rotation = _myTransform.rotation;
		
		return effect;
	}

	// 爆発エフェクト生成（繰り返し判定される間発生しているエフェクト
	private DRRecycleEffect CreateLoopEffect (Transform shotParentTransform)
	{
		DRRecycleEffect effect = null;
		
		// エフェクト生成
		effect = DRObjectRecycleManager.Inst.GetDamageAreaHitEffect(ShotDamageAreaData.EffectShot);
		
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
		effect = DRObjectRecycleManager.Inst.GetDamageAreaForetasteEffect(ShotDamageAreaData.EffectShot);
		
		// 座標
		effect.MyTransform.position = _myTransform.position;
		effect.MyTransform.rotation = _myTransform.rotation;
		
		return effect;
	}
	
	// ダメージエリアの終了（消滅）時の発生エフェクト生成
	private DRRecycleEffect CreateEndEffect ()
	{
		// Unlike the other helpers, this one also parents the effect, and the caller sets the same
		// parent again.
		DRRecycleEffect effect = null;
		
		// エフェクト生成
		effect = DRObjectRecycleManager.Inst.GetDamageAreaDestroyEffect(ShotDamageAreaData.EffectShot);
		effect.MyTransform.parent   = DRBattleUtility.Inst.RefShotEffectTrans;
		effect.MyTransform.position = _myTransform.position;
		effect.MyTransform.rotation = _myTransform.rotation;
		
		return effect;
	}

	/// <summary>
	/// 敵へのダメージ処理 
	/// </summary>
	/// <param name="isAll">Is all.</param> isAll=全部Hitする trueになる要因は、近接ショットが当たった際、
	/// 近接ショットの警戒状態を作っている間にまた当たった場合。（DRPlayerShotBase.DealAwayProcess）
	private void DelayHit (bool isAll)
	{
		// 何もないか
		if(this.DelayHitInfoList.Count==0)
		{
			return;
		}

		// 1フレームで生成しすぎないように
		if(DelayCreateEffectNum >= DelayCreateEffectMax)
		{
			// Entry is blocked once the shared counter reaches DelayCreateEffectMax. The loop does
			// not check it again, so one call may still handle up to count hits.
			return;
		}

		// The per-frame cap comes from battle parameters. With isAll the whole queue is handled,
		// otherwise at most the cap. Example: 5 queued hits and a cap of 3 handle 3 now and leave
		// 2 for later frames.
		int delayCreateMax = DRData.DRDataManager.Instance.ParameterManager.BattleParameters.PlayerShotHitActionPerFrame;	// 一フレーム内の発生数
		int count = isAll ? this.DelayHitInfoList.Count : (this.DelayHitInfoList.Count >= delayCreateMax ? delayCreateMax : this.DelayHitInfoList.Count);	// 複数回ループする回数
		
		// Ver.4.4.0 ヒット数滞留防止
		while(count > 0) 
		{
			// Always handles the oldest entry, which is removed at index 0 after its damage.
			DRDelayHitInfo delayHitInfo = this.DelayHitInfoList[0];

			// プレイヤー(ガン）の情報
			DRConstant.AttributeRelativeMeritsType attributeRelativeInfo = DRUtility.AttributeCheck (ShotDamageAreaData.Element, delayHitInfo.Enemy.Element);
			float skillDamageIncrease								= IsNormalShot ? 1f : Ctrl.ReceivedLeaderSkillEffect.SkillDamageIncrease;

			// 敵へのダメージ
			int outputDamage = 0;
			bool isMinimumDamage = false;
			DRDamageUtility.PlayerShotDamage (ref outputDamage, ref isMinimumDamage, ShotDamageAreaData.Damage, ShotDamageAreaData.Element, 
										ShotDamageAreaData.DamageResistanceKind,
										false, // ダメージエリアショットは防御無視が未設定で作成されているので貫通不可
										Ctrl, delayHitInfo.Enemy, ShotDamageAreaData.MinimumDamage, skillDamageIncrease, delayHitInfo.IsCleanHit, delayHitInfo.IsDamageAmplifyEnable, 0.0f);

			// Uses the clean-hit and amplify flags stored with the entry, not values computed now.
			delayHitInfo.Enemy.TakeDamage(
				this,
				outputDamage,
				isMinimumDamage,
				0.1f,
				attributeRelativeInfo,
				delayHitInfo.IsCleanHit,
				delayHitInfo.IsDamageAmplifyEnable, 
				GetDeathAnimation (delayHitInfo.Enemy.EnemyUnitData.Size),	// 死亡アニメーションはサイズから判定
				true, 
				false); //Ver.4.9.1 エターナル解放 のキープ（赤アイ）ノーマルの中のキャラなので除外

			if (IsNormalShot)
			{
				// 減速効果発生
				delayHitInfo.Enemy.DecelerationSkillTimer (Ctrl);
			}

			delayHitInfo = null;
			
			this.DelayHitInfoList.RemoveAt(0);

			// 繰り返し続けるかとりあえず全部
			count--;
			// Adds to the shared counter for every handled hit, so other instances are blocked for
			// the rest of this frame.
			DelayCreateEffectNum++;
			
			// データがなくなっていたら抜ける
			if(this.DelayHitInfoList.Count <= 0)
			{
				break;
			}
		}
	}

	/// <summary>
	/// マルチヒット時のヒット遅延時のデータ
	/// Ver.2.5.0 SP075 遅延時ヒット演出解除
	/// 遅延時必要な情報を格納 
	/// </summary>
	private class DRDelayHitInfo
	{
		/// <summary>
		/// Snapshot of one contact, so that its damage can be applied on a later frame with the
		/// flags from the moment of contact.
		/// </summary>
		public DREnemyCtrlBase Enemy;						// 敵
		public bool IsCleanHit;								// 理想的なヒットかどうか
		public bool IsDamageAmplifyEnable;					// ダメージ増幅フラグ

		public DRDelayHitInfo(DREnemyCtrlBase enemy, bool isCleanHit, bool isDamageAmplifyEnable)
		{
			Enemy = enemy;
			IsCleanHit = isCleanHit;								
			IsDamageAmplifyEnable = isDamageAmplifyEnable;																		
		}
	}

}
