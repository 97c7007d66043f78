/*
 * Grants the player skill points while enemy shots are inside a field around them, first after a
 * delay and then at a repeating interval. Initialize must run first: it resets the timers, creates
 * the shot list, registers with the collision manager, and spawns a visible not-hit effect and a
 * hidden hit effect on the player. Collision code feeds AddHitShot and RemoveHitShot. Each Update
 * reads the EnemyShot delta, follows the player's collision position, drops destroyed shots, and
 * sorts the remaining ones. It then advances ActTime while any shot is inside and runs the current
 * state. A hit moves NotHit into WaitFirst and then Continuation, an empty list returns to NotHit,
 * and a stunned player moves to Stun. Stun entered from the two charging states also turns off
 * collision.
 */
using System.Collections.Generic;
using UnityEngine;

public class DRUtmostSkillSkillGainFieldCtrl : MonoBehaviour
{
	private float ActTime;
	private float WaitTime;
	private enum EActionState { NotHit, WaitFirstSkillChargeTimimg, ContinuationSkillCharge, Stun }; private EActionState ActState;  // 処理目別用
	/// <summary>
	/// This is refreshed every Update from the EnemyShot time group, so charging slows or pauses
	/// with that group.
	/// </summary>
	private float DeltaTime;  // 増加スキルゲージ時間/秒
	private DRRecycleEffect NotHitFieldEffect;
	private DRRecycleEffect HitFieldEffect;
	private List<DREnemyShotBase> EnemyShotList;
	private int BuzzEffectCount;
	/// <summary>
	/// This caps how many buzz effects can be alive at once. The count drops as each one despawns.
	/// </summary>
	private readonly int BuzzEffectMax = 16;
	public DRData.DRDataUtmostSkillSkillGainField SkillData { get; private set; }
	public Vector3 SkillGainFieldPosition { get; private set; }
	public bool IsCollisionEnable { get; private set; }
	private bool IsHit { get { return (EnemyShotList.Count == 0) ? false : true; } }
	private enum CreateEffectType { NotHit, Hit }
	void Start()
	{
	}

	void Update()
	{
		DRPlayerCtrl playerCtrl = DRPlayerManager.Inst.ActivePlayerCtrl;
		if (playerCtrl == null)
		{
			return;
		}

		UpdateTimeScale();
		UpdateSkillGainFieldPosition(playerCtrl);
		RemoveInactiveEnemyShotList();
		// ソート
		SortEnemyShot();

		// ヒットしている場合は更新
		if (IsHit)
		{
			// ActTime accumulates only while a shot is inside, before the state runs in the same
			// frame.
			ActTime += DeltaTime;
		}

		switch (ActState)
		{
			case EActionState.NotHit:
				ExecuteNotHitState(playerCtrl);
				break;
			case EActionState.WaitFirstSkillChargeTimimg:
				ExecuteWaitFirstSkillChargeTimingState(playerCtrl);
				break;
			case EActionState.ContinuationSkillCharge:
				ExecuteContinuationSkillChargeState(playerCtrl);
				break;
			case EActionState.Stun:
				ExecuteStunState(playerCtrl);
				break;
			default:
				break;
		}
	}

	void OnStartScene()
	{
	}

	void OnFinishScene()
	{
	}

	void OnDestroy()
	{
		if (NotHitFieldEffect != null)
		{
			NotHitFieldEffect.Despawn();
			NotHitFieldEffect = null;
		}
		if (HitFieldEffect != null)
		{
			HitFieldEffect.Despawn();
			HitFieldEffect = null;
		}
		EnemyShotList.Clear();
		BuzzEffectCount = 0;
	}

	public void Initialize(DRData.DRDataUtmostSkillSkillGainField skillData)
	{
		SkillData = skillData;
		ActState = EActionState.NotHit;
		ActTime = 0.0f;
		// The first grant waits DotFirstTiming of accumulated hit time.
		WaitTime = skillData.DotFirstTiming;
		EnemyShotList = new List<DREnemyShotBase>();
		BuzzEffectCount = 0;
		IsCollisionEnable = true;
		DRCollisionManager.Inst.AddUtmostSkillSkillGainField(this);

		// 表示系生成
		DRPlayerCtrl playerCtrl = DRPlayerManager.Inst.ActivePlayerCtrl;
		// Both effects follow the player's transform at the same offset. The hit effect is hidden
		// right after it is created, so only the not-hit effect shows at first.
		CreateHitFieldEffect(playerCtrl);
		CreateNotHitFieldEffect(playerCtrl);
	}

	public void AddHitShot(DREnemyShotBase enemyShot)
	{
		// Shots are deduplicated by MyInstanceID.
		if (EnemyShotList.Find(element => element.MyInstanceID == enemyShot.MyInstanceID) != null)
		{
			// すでに含まれているため、何もしない
			return;
		}
		EnemyShotList.Add(enemyShot);
	}

	public void RemoveHitShot(DREnemyShotBase enemyShot)
	{
		EnemyShotList.Remove(enemyShot);
	}

	private void UpdateTimeScale()
	{
		DeltaTime = DRTime.deltaTime[(int)DRTime.Group.EnemyShot];
	}

	private void CreateNotHitFieldEffect(DRPlayerCtrl playerCtrl)
	{
		DRRecycleEffect effect = null;
		switch (SkillData.FieldEffectType)
		{
			case DRData.ESkillGainFieldEffectType.Water:
				// FieldEffectType picks the pool, and the CreateEffectType value passed as an int
				// picks the not-hit or hit variant.
				effect = DRObjectRecycleManager.Inst.GetWaterFieldEffect((int)CreateEffectType.NotHit);
				break;
			case DRData.ESkillGainFieldEffectType.Dark:
				effect = DRObjectRecycleManager.Inst.GetDarkFieldEffect((int)CreateEffectType.NotHit);
				break;
			default:
				break;
		}
		NotHitFieldEffect = effect;
		NotHitFieldEffect.Setup(DRTime.Group.PlayerShot, playerCtrl.MyTransform, playerCtrl.MyTransform.position + DRConstant.FieldShotAddPosition);
		NotHitFieldEffect.SetParticleStartSize(SkillData.FieldEffectSize);
		NotHitFieldEffect.Play();
	}
	private void CreateHitFieldEffect(DRPlayerCtrl playerCtrl)
	{
		DRRecycleEffect effect = null;
		switch (SkillData.FieldEffectType)
		{
			case DRData.ESkillGainFieldEffectType.Water:
				effect = DRObjectRecycleManager.Inst.GetWaterFieldEffect((int)CreateEffectType.Hit);
				break;
			case DRData.ESkillGainFieldEffectType.Dark:
				effect = DRObjectRecycleManager.Inst.GetDarkFieldEffect((int)CreateEffectType.Hit);
				break;
			default:
				break;
		}
		HitFieldEffect = effect;
		HitFieldEffect.Setup(DRTime.Group.PlayerShot, playerCtrl.MyTransform, playerCtrl.MyTransform.position + DRConstant.FieldShotAddPosition);
		HitFieldEffect.SetParticleStartSize(SkillData.FieldEffectSize);
		HitFieldEffect.Play();
		HitFieldEffect.Effect.SetActive(false);
	}
	private void ExecuteNotHitState(DRPlayerCtrl playerCtrl)
	{
		if (playerCtrl.GetIsStunned() == true)
		{
			ActState = EActionState.Stun;
			NotHitFieldEffect.Effect.SetActive(false);
			HitFieldEffect.Effect.SetActive(false);
		}
		else if (IsHit == true)
		{
			// The timers are restarted on entry, so ActTime counted in this frame is discarded and
			// the full first delay applies.
			ActTime = 0.0f;
			WaitTime = SkillData.DotFirstTiming;
			ActState = EActionState.WaitFirstSkillChargeTimimg;
			NotHitFieldEffect.Effect.SetActive(false);
			HitFieldEffect.Effect.SetActive(true);
		}
	}

	private void ExecuteWaitFirstSkillChargeTimingState(DRPlayerCtrl playerCtrl)
	{
		// バジーエフェクト生成
		if (SkillData.FieldEffectType == DRData.ESkillGainFieldEffectType.Dark)
		{
			CreateBuzzEffect();
		}

		if (playerCtrl.GetIsStunned() == true)
		{
			ActState = EActionState.Stun;
			NotHitFieldEffect.Effect.SetActive(false);
			HitFieldEffect.Effect.SetActive(false);
			IsCollisionEnable = false;
		}
		else if (IsHit == true)
		{
			// The test is strict. With DotFirstTiming 1.0 and a delta of 0.016, the first grant
			// comes on the 63rd frame, since 63 × 0.016 = 1.008 and 62 × 0.016 = 0.992.
			if (ActTime > WaitTime)
			{
				SkillGain(playerCtrl);
				// スキル獲得処理
				ActTime = 0.0f;
				WaitTime = SkillData.DotInterval;
				ActState = EActionState.ContinuationSkillCharge;
			}
		}
		else
		{
			// When the shots leave before the first grant, the wait is lost. The next hit starts
			// it over from DotFirstTiming.
			ActTime = 0.0f;
			WaitTime = 0.0f;
			ActState = EActionState.NotHit;
			NotHitFieldEffect.Effect.SetActive(true);
			HitFieldEffect.Effect.SetActive(false);
		}
	}

	private void ExecuteContinuationSkillChargeState(DRPlayerCtrl playerCtrl)
	{
		// バジーエフェクト生成
		if (SkillData.FieldEffectType == DRData.ESkillGainFieldEffectType.Dark)
		{
			CreateBuzzEffect();
		}

		if (playerCtrl.GetIsStunned() == true)
		{
			ActState = EActionState.Stun;
			NotHitFieldEffect.Effect.SetActive(false);
			HitFieldEffect.Effect.SetActive(false);
			IsCollisionEnable = false;
		}
		else if (IsHit == true)
		{
			if (ActTime > WaitTime)
			{
				SkillGain(playerCtrl);
				// ActTime resets to 0 instead of keeping the overshoot, so grants are spaced by
				// DotInterval plus up to one frame.
				ActTime = 0.0f;
				WaitTime = SkillData.DotInterval;
			}
		}
		else
		{
			ActTime = 0.0f;
			WaitTime = 0.0f;
			ActState = EActionState.NotHit;
			NotHitFieldEffect.Effect.SetActive(true);
			HitFieldEffect.Effect.SetActive(false);
		}
	}

	private void ExecuteStunState(DRPlayerCtrl playerCtrl)
	{
		// Leaving stun always passes through NotHit and turns collision back on. Shots still
		// inside then restart the first-timing wait.
		if (playerCtrl.GetIsStunned() == false)
		{
			ActTime = 0.0f;
			WaitTime = 0.0f;
			ActState = EActionState.NotHit;
			NotHitFieldEffect.Effect.SetActive(true);
			HitFieldEffect.Effect.SetActive(false);
			IsCollisionEnable = true;
		}
	}

	private void SkillGain(DRPlayerCtrl playerCtrl)
	{
		float addSP = SkillData.DotIncrement;
		// Each grant adds DotIncrement once, whatever the frame delta is.
		playerCtrl.NowSPValue += addSP;
	}

	private void UpdateSkillGainFieldPosition(DRPlayerCtrl playerCtrl)
	{
		SkillGainFieldPosition = playerCtrl.CollisionPosition;
	}

	private void RemoveInactiveEnemyShotList()
	{
		EnemyShotList.RemoveAll(element => element == null);
	}

	private void CreateBuzzEffect()
	{
		// 生成処理
		for (int i = 0; i < EnemyShotList.Count; ++i)
		{
			// 生成できる限界よりも少ない場合
			if (BuzzEffectCount < BuzzEffectMax)
			{
				// 作成
				Vector3 direction = Vector3.Normalize((EnemyShotList[i].MyTransform.localPosition + EnemyShotList[i].CollisionOffset) - SkillGainFieldPosition);
				DRRecycleEffect buzzEffect = DRObjectRecycleManager.Inst.GetBuzzEffect();
				buzzEffect.Setup(DRTime.Group.PlayerUnit, DRBattleUtility.Inst.RefSkill3DParentObj.transform, EnemyShotList[i].MyTransform.position, Quaternion.LookRotation(direction));
				buzzEffect.OnDespawnedDelegate = () =>
				{
					// The despawn callback frees a slot in the cap.
					--BuzzEffectCount;
				};
				buzzEffect.Play();
				++BuzzEffectCount;
			}
		}
	}

	private void SortEnemyShot()
	{
		EnemyShotList.Sort((DREnemyShotBase elementA, DREnemyShotBase elementB) =>
		{
			float aX = elementA.MyTransform.localPosition.x + elementA.CollisionOffset.x - SkillGainFieldPosition.x;
			float aZ = elementA.MyTransform.localPosition.z + elementA.CollisionOffset.z - SkillGainFieldPosition.z;
			// The squared distance is measured on x and z only, ignoring height. An offset of (3,
			// 4) gives 25.
			float aRange = aX * aX + aZ * aZ;
			float bX = elementB.MyTransform.localPosition.x + elementB.CollisionOffset.x - SkillGainFieldPosition.x;
			float bZ = elementB.MyTransform.localPosition.z + elementB.CollisionOffset.z - SkillGainFieldPosition.z;
			float bRange = bX * bX + bZ * bZ;
			// Returning -1 when A is farther sorts the list by descending distance.
			return (aRange > bRange) ? -1 : 1;
		});
	}
}
