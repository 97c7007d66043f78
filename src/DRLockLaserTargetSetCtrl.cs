/*
 * Handles lock-on laser attacks in two stages. DRLockLaserTarget is a component placed on a locked
 * target: it plays the lock-on effects, reports whether its enemy, barrier or enemy special shot
 * is still alive, applies damage when a damage shot reaches it, and removes itself when the target
 * or both owners are gone. DRLockLaserTargetSetCtrl gathers one volley. The caller registers each
 * in-flight target shot and then calls OnAttachedAllTargetShots, and as each target shot ends,
 * OnDestroyTargetShot swaps it for a DRLockLaserTarget. Once no target shots are pending and the
 * remaining time runs out, Fire spawns one damage shot per target and fans them out, and the
 * controller destroys its own GameObject.
 */
using UnityEngine;
using System.Collections.Generic;

public class DRLockLaserTarget : MonoBehaviour {
	// ----------------------------------------------------------
	// delegate :

	public delegate void OnDestroyDelegateType();
	/// <summary>
	/// Invoked from OnDestroy after the effects are despawned, so a holder learns that this lock is
	/// gone, whatever removed it.
	/// </summary>
	public OnDestroyDelegateType OnDestroyDelegate { get; set; }

	// ----------------------------------------------------------
	// property :

	[SerializeField] public int   DamageBonusLockCount = 0;
	
	/// <summary>
	/// Normally only one of the three targets is set. Init fills TargetEnemy from this GameObject,
	/// and InitSpecialShot and InitBarrier fill the others. Detonate checks them in the order
	/// enemy, barrier, special shot, while IsAliveTarget checks barrier, special shot, then enemy.
	/// </summary>
	public DREnemyCtrlBase TargetEnemy { get; private set; }
	public DREnemySpecialShot TargetSpecialShot { get; private set; }
	public DREnemyBarrierManager.BarrierObject TargetBarrier { get; private set; }

	/// <summary>
	/// Local offset given at init; the effects spawn at the target's world position plus this
	/// offset.
	/// </summary>
	public Vector3 EffectPosition { get; private set; }

	/// <summary>
	/// Selects which DRTime.deltaTime entry Update uses for the FireLimit countdown: PlayerShot for
	/// player owners, EnemyShot otherwise.
	/// </summary>
	private DRTime.Group TimeGroup;

	[SerializeField] private DRPlayerCtrl OwnerPlayer = null;
	[SerializeField] private DREnemyCtrlBase OwnerEnemy = null;
	/// <summary>
	/// Counted down in Update only while above zero; reaching zero only writes a log message.
	/// </summary>
	[SerializeField] private float FireLimit = 0f;
	[SerializeField] private bool CleanHit = false;

	private DRRecycleEffect _startEffect;
	private DRRecycleEffect _loopEffect;

	// ----------------------------------------------------------
	// public :

	public void Init(DRCharacterCtrlBase owner, Vector3 localPosition, DRData.EElement element, bool cleanHit) {
		// Null when this GameObject has no DREnemyCtrlBase, and IsAliveTarget then reports false.
		TargetEnemy = GetComponent<DREnemyCtrlBase>();
		EffectPosition = localPosition;
		CleanHit = cleanHit;
		
		// エフェクト初期化
		DRData.EShotLockLaserEffect startEffect;
		DRData.EShotLockLaserEffect loopEffect;
		// Any owner that is not a DRPlayerCtrl is treated as an enemy. If the owner is neither
		// type, the as-cast leaves OwnerEnemy null, and Update then destroys this component.
		if (owner is DRPlayerCtrl) {
			startEffect = DRData.EShotLockLaserEffect.StartLockOn;
			loopEffect = DRData.EShotLockLaserEffect.LockOn;
			OwnerPlayer = owner as DRPlayerCtrl;
			TimeGroup = DRTime.Group.PlayerShot;
		}
		else {
			startEffect = DRData.EShotLockLaserEffect.EnemyStartLockOn;
			loopEffect = DRData.EShotLockLaserEffect.EnemyLockOn;
			OwnerEnemy = owner as DREnemyCtrlBase;
			TimeGroup = DRTime.Group.EnemyShot;
		}
		PlayLockLaserTargetEffects(startEffect, loopEffect, transform, localPosition, element);
	}
	/// <summary>
	/// Special-shot and barrier locks take a DRPlayerCtrl owner, so they always use the player
	/// effects and time group.
	/// </summary>
	public void InitSpecialShot(DRPlayerCtrl owner, DREnemySpecialShot target, Vector3 localPosition, DRData.EElement element, bool cleanHit) {
		EffectPosition = localPosition;

		OwnerPlayer = owner;
		TargetSpecialShot = target;
		TimeGroup = DRTime.Group.PlayerShot;
		CleanHit = cleanHit;

		// エフェクト初期化
		PlayLockLaserTargetEffects(DRData.EShotLockLaserEffect.StartLockOn, DRData.EShotLockLaserEffect.LockOn, transform, localPosition, element);
	}
	public void InitBarrier(DRPlayerCtrl owner, DREnemyBarrierManager.BarrierObject target, Vector3 localPosition, DRData.EElement element, bool cleanHit)
	{
		EffectPosition = localPosition;

		OwnerPlayer = owner;
		TargetBarrier = target;
		TimeGroup = DRTime.Group.PlayerShot;
		CleanHit = cleanHit;

		// エフェクト初期化
		PlayLockLaserTargetEffects(DRData.EShotLockLaserEffect.StartLockOn, DRData.EShotLockLaserEffect.LockOn, transform, localPosition, element);
	}

	public void Detonate(DRPlayerLockLaserDamageShot shot) {
		// The shot component is disabled before damage is dealt; its GameObject is not destroyed
		// here.
		shot.enabled = false;
		DRData.DRDataShotLockLaser data = shot.Data;
		// DamageBonusLockCount is the number of locks sharing this target's GameObject, and it is
		// squared. For example, a multiplier of 0.5 with 3 locks gives multi = 0.5 * 3 * 3 = 4.5.
		// A count of 0 gives 0.
		float multi = data.LockDamageMultiplier * DamageBonusLockCount * DamageBonusLockCount;
		// Only non-normal shots take the owner's leader skill damage increase; normal shots use 1.
		float skillDamageRate = (shot.IsNormalShot == false) ? shot.Ctrl.ReceivedLeaderSkillEffect.SkillDamageIncrease : 1f;

		if(TargetEnemy != null) {
			DRConstant.AttributeRelativeMeritsType aType = DRUtility.AttributeCheck(data.Element, TargetEnemy.Element);
			bool isDamageAmplifyEnable = DRBattleUtility.Inst.IsDamageAmplifyEnable(shot.Ctrl, TargetEnemy);

			int overKillDamage = 0;
			bool isMinimumDamage = false;
			// Fills overKillDamage and isMinimumDamage through ref; both values are then passed on
			// to TakeDamage.
			DRDamageUtility.PlayerShotDamage(ref overKillDamage, ref isMinimumDamage, data.Damage, data.Element, data.DamageResistanceKind,
				data.IsDefenseIgnoring, shot.Ctrl, TargetEnemy, data.MinimumDamage, skillDamageRate, CleanHit, isDamageAmplifyEnable, multi);
			TargetEnemy.TakeDamage(this, overKillDamage, isMinimumDamage, 0.1f, aType, CleanHit, isDamageAmplifyEnable, DRPlayerShotBase.GetDeathAnimation(TargetEnemy.EnemyUnitData.Size));
		}
		else if (TargetBarrier != null) {
			// Barrier damage takes no element, resistance or amplify inputs, and it yields no
			// minimum-damage flag.
			int overKillDamage = DRDamageUtility.PlayerShotDamageEnemyBarrier(data.Damage, data.IsDefenseIgnoring, shot.Ctrl, data.MinimumDamage, TargetBarrier, skillDamageRate, CleanHit, multi);
			TargetBarrier.TakeDamage(shot, overKillDamage);
		}
		else if(TargetSpecialShot != null) {
			bool isDamageAmplifyEnable = DRBattleUtility.Inst.IsDamageAmplifyEnable(shot.Ctrl, TargetSpecialShot);
			int overKillDamage = 0;
			bool isMinimumDamage = false;
			DRDamageUtility.PlayerShotDamageEnemySpecialShot(ref overKillDamage, ref isMinimumDamage, data.Damage, data.Element, data.DamageResistanceKind,
				data.IsDefenseIgnoring, shot.Ctrl, TargetSpecialShot, data.MinimumDamage, skillDamageRate, CleanHit, isDamageAmplifyEnable, multi);

			DRConstant.AttributeRelativeMeritsType aType = DRUtility.AttributeCheck(data.Element, TargetSpecialShot.Element);

			TargetSpecialShot.TakeDamage(shot, overKillDamage, isMinimumDamage, aType, CleanHit, isDamageAmplifyEnable);
		}
	}
	/// <summary>
	/// Enemy lock lasers deal no damage here. The shot's GameObject and this component are
	/// destroyed, and OnDestroy then despawns the effects.
	/// </summary>
	public void Detonate(DREnemyLockLaserDamageShot data) {
		Destroy(data.gameObject);
		Destroy(this);
	}
	
	/// <summary>
	/// Falls through to the enemy check when neither a barrier nor a special shot is set; a
	/// destroyed or missing enemy counts as dead through Unity's object truth test.
	/// </summary>
	public bool IsAliveTarget() {
		if (TargetBarrier != null) {
			return TargetBarrier.IsActive;
		} else if(TargetSpecialShot != null) {
			return (TargetSpecialShot.IsDying == false) && TargetSpecialShot.IsCollision;
		} else {
			return (TargetEnemy && TargetEnemy.InstanceData.Hp > 0 && TargetEnemy.IsActiveSelf);
		}
	}

	// ----------------------------------------------------------
	// private :
	
	private void PlayLockLaserTargetEffects(DRData.EShotLockLaserEffect startType, DRData.EShotLockLaserEffect loopType, Transform parentTransform, Vector3 localPosition, DRData.EElement element) {
		Color effColor = DRUtility.AttributeToColor(element);

		_startEffect = PlayLockLaserTargetEffect(startType, parentTransform, localPosition, effColor);
		_loopEffect = PlayLockLaserTargetEffect(loopType, parentTransform, localPosition, effColor);
	}
	private DRRecycleEffect PlayLockLaserTargetEffect(DRData.EShotLockLaserEffect type, Transform parentTransform, Vector3 localPosition, Color color) {
		DRRecycleEffect effect = DRObjectRecycleManager.Inst.GetLockLaserShotEffect(type);
		// The effect is parented to the target and placed at the target's world position plus
		// localPosition, with the target's rotation.
		effect.Setup(DRTime.Group.PlayerShot, parentTransform, parentTransform.position + localPosition, parentTransform.rotation);
		effect.EffectColor = color;
		effect.Play(false);
		return effect;
	}
	/// <summary>
	/// Despawns each effect at most once and clears the field, so a repeated call does nothing.
	/// </summary>
	private void DestroyTargetEffect() {
		if (_startEffect != null) {
			_startEffect.Despawn();
			_startEffect = null;
		}
		if (_loopEffect != null) {
			_loopEffect.Despawn();
			_loopEffect = null;
		}
	}

	// ----------------------------------------------------------
	// implement : monobehaviour

	public void OnDestroy() {
		DestroyTargetEffect();
		if (OnDestroyDelegate != null) {
			OnDestroyDelegate();
		}
	}
	/// <summary>
	/// The checks run in order. The first match destroys only this component, not its GameObject,
	/// and OnDestroy then clears the effects.
	/// </summary>
	public void Update() {
		if(TargetEnemy != null && TargetEnemy.IsDying) {
			Destroy(this);
		}
		else if(TargetSpecialShot != null && TargetSpecialShot.IsDying) {
			Destroy(this);
		}
		else if(TargetBarrier != null && TargetBarrier.IsEnd) {
			Destroy(this);
		}
		else if(OwnerPlayer == null && OwnerEnemy == null) {
			Destroy(this);
		}
		else {
			if (FireLimit > 0f) {
				FireLimit -= DRTime.deltaTime[(int)TimeGroup];
				if (FireLimit <= 0f) {
					Debug.Log ("Fire!!!");
				}
			}
		}
	}
	
}

/// <summary>
/// Lives on its own GameObject, which both Fire and OnDestroy destroy, so each controller handles a
/// single volley.
/// </summary>
public class DRLockLaserTargetSetCtrl : MonoBehaviour {
	// ----------------------------------------------------------
	// const : 

	const float FireAngleMin = 100f;
	const float FireAngleMax = 150f;
	const float LaserFlyDuration = 1f;
	/// <summary>
	/// Tolerance for sorting targets: x values within this distance of each other count as one
	/// column and are ordered by y.
	/// </summary>
	const float PositionError = 0.1f;

	// ----------------------------------------------------------
	// property : 

	[SerializeField] private bool _isAttachedAllTargetShots = false;
	[SerializeField] private float _remainSeconds = 0f;
	/// <summary>
	/// True once all target shots are registered, each has ended, and the countdown has run out,
	/// which is the same point at which Update fires.
	/// </summary>
	public bool ReadyForBurstDamageShot {
		get {
			return _isAttachedAllTargetShots && _lockLaserTargetShots.Count == 0 && 0f >= _remainSeconds;
		}
	}

	[SerializeField] private DRData.DRDataGun _gunData = null;

	[SerializeField] private bool				_isNormalShot	= false;
	[SerializeField] private DRCharacterCtrlBase _character		= null;
	/// <summary>
	/// Target shots still in flight; each is removed in OnDestroyTargetShot.
	/// </summary>
	[SerializeField] private List<DRPlayerLockLaserTargetShot> _lockLaserTargetShots = new List<DRPlayerLockLaserTargetShot>();
	/// <summary>
	/// Targets that will receive damage shots. The same GameObject may appear more than once, and
	/// SetDamageBonusLockCount counts those repeats.
	/// </summary>
	[SerializeField] private List<DRLockLaserTarget> _lockLaserTargets = new List<DRLockLaserTarget>();

	[SerializeField] private DRTime.Group _timeGroup;

	// ----------------------------------------------------------
	// public : 

	public void Init(DRCharacterCtrlBase character, float remainSeconds, DRData.DRDataGun gunData, bool isNormalShot) {
		_character			= character;
		_timeGroup			= (_character is DRPlayerCtrl) ? DRTime.Group.PlayerShot : DRTime.Group.EnemyShot;
		_remainSeconds = remainSeconds;
		_gunData			= gunData;
		_isNormalShot		= isNormalShot;
		// Reset so the countdown cannot start until the caller calls OnAttachedAllTargetShots.
		_isAttachedAllTargetShots = false;
	}
	
	public void OnAttachTargetShot(DRPlayerLockLaserTargetShot targetShot) {
		_lockLaserTargetShots.Add(targetShot);
	}
	public void OnAttachedAllTargetShots() {
		_isAttachedAllTargetShots = true;
	}
	/// <summary>
	/// Removes every list entry equal to targetShot, including duplicates. A null target means the
	/// shot ended without a lock, so nothing is added.
	/// </summary>
	public void OnDestroyTargetShot(DRPlayerLockLaserTargetShot targetShot, DRLockLaserTarget target = null) {
		// ターゲット情報のリムーブ
		_lockLaserTargetShots.RemoveAll((DRPlayerLockLaserTargetShot t) => {
			return t == targetShot;
		});
		// ターゲットの追加
		if (target != null) {
			_lockLaserTargets.Add(target);
		}
	}

	// ----------------------------------------------------------
	// implement : monobehaviour

	public void Update() {
		// The countdown is held while shots are still registering or in flight, so _remainSeconds
		// only counts down after the last target shot has ended.
		if (!_isAttachedAllTargetShots || _lockLaserTargetShots.Count > 0) {
			return;
		}

		_remainSeconds -= DRTime.deltaTime[(int)_timeGroup];
		if (0 >= _remainSeconds) {
			Fire();
		}
	}

	/// <summary>
	/// Destroys leftover target shot objects and target components. Fire clears _lockLaserTargets
	/// beforehand, so targets handed to damage shots are not destroyed here.
	/// </summary>
	public void OnDestroy() {
		foreach (DRPlayerLockLaserTargetShot targetShot in _lockLaserTargetShots) {
			Destroy(targetShot.gameObject);
		}
		foreach (DRLockLaserTarget target in _lockLaserTargets) {
			Destroy(target);
		}
		if(this.gameObject != null)
			Destroy(this.gameObject);
	}

	public override string ToString() {
		// Shows remaining seconds, the target count and the in-flight target shot count, for
		// example "[0.5s (3/0) ]".
		return string.Format("[{0}s ({1}/{2}) ]", _remainSeconds, _lockLaserTargets.Count, _lockLaserTargetShots.Count);
	}

	// ----------------------------------------------------------
	// private :

	private void Fire() {
		// With no targets nothing is fired, but the controller still destroys itself.
		if (_lockLaserTargets.Count > 0) {
			if (_character is DRPlayerCtrl) {
				Fire(_character as DRPlayerCtrl);
			}
			else if(_character is DREnemyCtrlBase) {
				Fire(_character as DREnemyCtrlBase);
			}
			// Cleared so that OnDestroy leaves alone the targets the new damage shots now
			// reference.
			_lockLaserTargets.Clear();
		}
		Destroy(this.gameObject);
	}

	private void Fire(DRPlayerCtrl player) {
		// Only the player path sets lock counts, so enemy-owned targets keep their serialized
		// DamageBonusLockCount.
		SetDamageBonusLockCount();

		List<DRPlayerLockLaserDamageShot> damageShots	= new List<DRPlayerLockLaserDamageShot>();
		Transform parentTrans = DRBattleUtility.Inst.RefShotParentTrans;
		int parentLayer = DRBattleUtility.Inst.RefShotParentTrans.gameObject.layer;
		for (int i=0; i<_lockLaserTargets.Count; i++) {
			DRLockLaserTarget target = _lockLaserTargets[i];
			if (target == null) {
				continue;
			}

			GameObject shotObj = new GameObject("Shot");
			shotObj.transform.parent = parentTrans;
			shotObj.layer = parentLayer;
			DRPlayerLockLaserDamageShot shot = shotObj.AddComponent<DRPlayerLockLaserDamageShot>();
			shot.Init(player, _gunData);
			shot.IsNormalShot = _isNormalShot;
			shot.LockLaserTarget = target;
			// Direction alternates by list index, which is taken before sorting and still counts
			// skipped null entries.
			shot.ShotDirection = (i % 2 == 0) ? DRShotCtrl.LaserDirection.Left : DRShotCtrl.LaserDirection.Right;
			DRCollisionManager.Inst.AddPlayerShot(shot, _gunData.Shot.Type);

			// Insertion sort by target position: left to right by x, and within PositionError of
			// the same x, higher y first. For example, if a shot aimed at x 1.0, y 0 is already
			// listed, a new target at x 1.05, y 0.5 is not left of 0.9 but is left of 1.1 and
			// higher than 0.1, so it is inserted before that shot.
			if (damageShots.Count == 0) {
				damageShots.Add(shot);
			}
			else {
				int j = 0;
				Vector3 targetPos = target.transform.localPosition;
				for (j=0; j<damageShots.Count; j++) {
					// This compares against the target of each already sorted shot.
					Vector3 shotPos = damageShots[j].LockLaserTarget.transform.localPosition;
					if (targetPos.x < shotPos.x - PositionError) {
						break;
					}
					else if (targetPos.x < shotPos.x + PositionError) {
						if (targetPos.y > shotPos.y + PositionError) {
							break;
						}
					}
				}
				damageShots.Insert(j, shot);
			}
		}

		SysGame.Sound.PlaySE("SE_Btl_LockonLaser_Fire", player.RefPlayerObj);
		// The sorted list is split in two. The first half fans from -150 degrees downward in steps
		// of -step, and the rest fans from 150 degrees upward. Both sides use the step from the
		// larger part, so neither spans more than 50 degrees. With 5 shots: half 2, rest 3, step
		// 25, giving -150, -175, 150, 175, 200. A single shot gets 150.
		int halfShotCount = damageShots.Count / 2;
		int restShotCount = damageShots.Count - halfShotCount;
		float step = 0f;
		if (restShotCount > 1) {
			step = 50f / (restShotCount - 1);
		}

		for (int i=0; i<damageShots.Count; i++) {
			DRPlayerLockLaserDamageShot shot = damageShots[i];
			Transform shotTrans = shot.transform;
			float angle = 0f;
			if (i < halfShotCount) {
				angle = -150f + i * -step;
			}
			else {
				angle = 150f + (i - halfShotCount) * step;
			}
			shotTrans.Rotate(new Vector3(shotTrans.localRotation.x, angle, shotTrans.localRotation.z));
			Vector3 position = player.PlayerObjTrans.localPosition;
			// Shots start half a unit above the player's local position.
			position.y += 0.5f;
			shotTrans.localPosition = position;
		}
	}
	/// <summary>
	/// Mirrors the player version, but it uses enemy shots, places each shot at the enemy's
	/// position, and sets neither lock counts nor the normal-shot flag.
	/// </summary>
	private void Fire(DREnemyCtrlBase enemy) {
		// 発射するショットリスト（ロックオンした順に格納されているものとする）
		List<DREnemyLockLaserDamageShot> damageShots = new List<DREnemyLockLaserDamageShot>();
		Transform parentTrans = DRBattleUtility.Inst.RefShotParentTrans;
		int parentLayer = DRBattleUtility.Inst.RefShotParentTrans.gameObject.layer;
		for (int i=0; i<_lockLaserTargets.Count; i++) {
			DRLockLaserTarget target = _lockLaserTargets[i];
			if (target == null) {
				continue;
			}

			GameObject shotObj = new GameObject("Shot");
			shotObj.transform.parent = parentTrans;
			shotObj.layer = parentLayer;
			DREnemyLockLaserDamageShot shot = shotObj.AddComponent<DREnemyLockLaserDamageShot>();
			shot.Init(enemy, _gunData);
			shot.LockLaserTarget = target;
			shot.transform.localPosition = enemy.transform.localPosition;
			shot.ShotDirection = (i % 2 == 0) ? DRShotCtrl.LaserDirection.Left : DRShotCtrl.LaserDirection.Right;
			DRCollisionManager.Inst.AddEnemyShot(shot, _gunData.Shot.Type);

			if (damageShots.Count == 0) {
				damageShots.Add(shot);
			}
			else {
				int j = 0;
				Vector3 targetPos = target.transform.localPosition;
				for (j=0; j<damageShots.Count; j++) {
					Vector3 shotPos = damageShots[j].LockLaserTarget.transform.localPosition;
					if (targetPos.x < shotPos.x - PositionError) {
						break;
					}
					else if (targetPos.x < shotPos.x + PositionError) {
						if (targetPos.y > shotPos.y + PositionError) {
							break;
						}
					}
				}
				damageShots.Insert(j, shot);
			}
		}

		SysGame.Sound.PlaySE("SE_Btl_LockonLaser_Fire", enemy.RefModelObject);
		int halfShotCount = damageShots.Count / 2;
		int restShotCount = damageShots.Count - halfShotCount;
		float step = 0f;
		if (restShotCount > 1) {
			step = 50f / (restShotCount - 1);
		}

		for (int i=0; i<damageShots.Count; i++) {
			DREnemyLockLaserDamageShot shot = damageShots[i];
			Transform shotTrans = shot.transform;
			float angle = 0f;
			if (i < halfShotCount) {
				angle = -150f + i * -step;
			}
			else {
				angle = 150f + (i - halfShotCount) * step;
			}
			shotTrans.Rotate(new Vector3(shotTrans.localRotation.x, angle, shotTrans.localRotation.z));
		}
	}

	private void SetDamageBonusLockCount() {
		// Counts entries per target GameObject, so every lock on one object gets the same count.
		// For example, three entries on object A and one on B set 3 on each of A's entries and 1
		// on B's.
		Dictionary<GameObject, int> lockCounts = new Dictionary<GameObject, int>(_lockLaserTargets.Count);
		// 各ターゲットと何発ロックオンしているか（ターゲット計数）
		// まず、ダメージ計算に使用するボーナス情報を作るため、
		// 全ロックオンターゲット数からダメージボーナス計算対象を作る
		// 作るのはなんでもいいから、とにかくキーみたいなもの
		// GameObjectが一番それっぽいような気がするので、GaneObjectをキーとする
		for (int i=0; i<_lockLaserTargets.Count; i++) {
			if (_lockLaserTargets[i] == null) {
				continue;
			}

			GameObject targetObj = _lockLaserTargets[i].gameObject;
			int lockCount;
			if (lockCounts.TryGetValue (targetObj, out lockCount)) {
				lockCounts[targetObj] = lockCount + 1;
			} else {
				lockCounts.Add(targetObj, 1);
			}
		}
		for (int i=0; i<_lockLaserTargets.Count; i++) {
			if (_lockLaserTargets[i] == null) {
				continue;
			}

			DRLockLaserTarget target = _lockLaserTargets[i];
			// Each non-null entry's GameObject was counted in the first loop, so this lookup
			// always finds its key.
			target.DamageBonusLockCount = lockCounts[target.gameObject];
		}
	}
}
