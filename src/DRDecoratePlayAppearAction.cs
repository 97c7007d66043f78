/*
 * Plays a staged entrance for enemies whose controller reports IsBoss, or for every appeared enemy
 * in bonus waves. Each frame LatterAction steps through setup, a wait, movement, end effects and
 * cleanup. InitAnim records each target with its from and to positions and speeds in
 * TargetEnemies. The movement step runs the fall, dash or warp routine picked by PlayActionId
 * until every target reaches its ToPosition. Spawned effects collect in EffectObjects, and the
 * last step waits for their particles to stop before it destroys the parent object and the
 * effects.
 */
using static DRConstant;
using System.Collections.Generic;
using UnityEngine;

public class DRDecoratePlayAppearAction : DRDecorateSimpleUpdate
{
	[SerializeField]
	GameObject ActionEffect_LL;
	[SerializeField]
	GameObject ActionEffect_L;
	[SerializeField]
	GameObject ActionEffect_M;
	[SerializeField]
	string SeName = string.Empty;

	[SerializeField]
	private AnimationClip AnimClip;
	[SerializeField]
	private bool IsLoopCameraAnim;

	public enum ActionType
	{
		ActionType_Fall = 1,
		ActionType_Dash,
		ActionType_Summon,
	}
	[SerializeField]
	private ActionType PlayActionId = ActionType.ActionType_Fall;
	/// <summary>
	/// Filled once in InitAnim; GetTarget searches it in order and returns null for controllers
	/// that were not added.
	/// </summary>
	private List<TargetEnemy> TargetEnemies = new List<TargetEnemy>();
	/// <summary>
	/// Every spawned effect instance; WarpAction uses these to time the warp, IsEndPlayEffects
	/// waits on them, and step 4 destroys them.
	/// </summary>
	private List<GameObject> EffectObjects = new List<GameObject>();

	/// <summary>
	/// Fall speed grows 3% per frame with no deltaTime scaling, so the steps run 1, 1.03, 1.0609
	/// and so on; a 20-unit fall takes about 16 frames.
	/// </summary>
	private const float FallAccelSpd = 1.03f/*変更可能*/;
	private const float DashAccelSpd = 1.05f/*変更可能*/;

	/// <summary>
	/// 0 builds targets, 1 waits for IsReady, 2 moves targets, 3 plays end effects, 4 waits for the
	/// effects and then destroys everything.
	/// </summary>
	private int UpdateStep = 0;

	/// <summary>
	/// Shifts lesser enemies 5 units along +z in InitAnim.
	/// </summary>
	private Vector3 StartPosOffset = new Vector3(0f, 0f, 5f);
	private enum ActionStepType
	{
		ActionStepType_Begin = 0,
		ActionStepType_Main,
		ActionStepType_End,
	}
	/// <summary>
	/// All targets share this one step, so with several targets the first target's call moves it on
	/// for the rest.
	/// </summary>
	private ActionStepType ActionStep = ActionStepType.ActionStepType_Begin;
	/// <summary>
	/// Reset to zero when step 1 finishes; only the dash check in IsReady reads it.
	/// </summary>
	private float LocalTime = 0f;
	/// <summary>
	/// A dash waits until 1.5 seconds of LocalTime have built up.
	/// </summary>
	private float DashStartTime = 1.5f;

	private void Awake()
	{

    }

	protected override void LatterAction()
	{
		switch (UpdateStep)
		{
			// Runs once, then falls through to waiting on the next frame.
			case 0:
				InitAnim();
				UpdateStep++;
				break;

			case 1:
				// On the frame this passes, the begin effects and the sound start and LocalTime
				// resets. The addition below still runs, so step 2 starts with one frame of time
				// already counted.
				if (IsReady(PlayActionId))
				{
					foreach (TargetEnemy data in TargetEnemies)
					{
						PlayBeginEffect(data.Ctrl, PlayActionId);
					}
					PlaySE();
					UpdateStep++;
					LocalTime = 0f;
				}
				LocalTime += Time.deltaTime;
				break;

			case 2:
				// Any target not yet at ToPosition clears this flag; with no targets it stays true
				// and step 2 ends on its first frame.
				bool isMovedAllEnemy = true;
				foreach (TargetEnemy data in TargetEnemies)
				{
					// Starts each target's animation once, on its first frame in step 2.
					if (data.IsPlayAnim == false)
					{
						PlayAnim(data.Ctrl, PlayActionId);
						data.IsPlayAnim = true;
                    }

					// Unity's Vector3 equality allows only a tiny difference, so a target counts
					// as done once a move routine snaps it onto ToPosition.
					if (IsMoveEnd(data.Ctrl, PlayActionId) == false)
					{
						PlayAction(data.Ctrl, PlayActionId);
						isMovedAllEnemy = false;
                    }
				}
				if (isMovedAllEnemy)
				{
					UpdateStep++;
				}
				LocalTime += Time.deltaTime;
				break;

			case 3:
				foreach (TargetEnemy data in TargetEnemies) {
					PlayEndEffect(data.Ctrl, PlayActionId);
				}
				// Dash and summon start their camera animation in their own Begin step instead.
				if (PlayActionId == ActionType.ActionType_Fall)
				{
					PlayCameraAnim();
				}

				UpdateStep++;
				break;

			case 4:
				// Any particle system still playing under any effect keeps the action in step 4.
				if (IsEndPlayEffects())
				{
					End();
					// Destroying the parent also destroys this component, whose OnDestroy resets
					// the camera wrap modes. Effects sit under enemies or their parent, so each
					// one is destroyed on its own.
					Destroy(transform.parent.gameObject);
					foreach (GameObject effect in EffectObjects)
					{
						Destroy(effect);
					}
				}
				break;
		}
	}

	private void InitAnim()
	{
		// Bonus wave types make every appeared enemy a target, not only bosses.
		bool IsBonusWave = false;
		if (DRPhaseManager.Inst.NowWaveData.Type == DRData.EWaveType.BonusRareMonster ||
			DRPhaseManager.Inst.NowWaveData.Type == DRData.EWaveType.BonusSweep/*ボーナスウェーブで開始のバグ対応*/)
		{
			IsBonusWave = true;
		}

		foreach (DREnemyManager.EnemyCtrlInfo info in DREnemyManager.Inst.WaveInfo.AppearedInfos)
		{
			if (info.Ctrl.IsBoss || IsBonusWave)
			{
				TargetEnemy target = new TargetEnemy();
				target.Ctrl = info.Ctrl;
				target.FallDemoSpd = 1f;
				target.DashDemoSpd = 1.55f;
				TargetEnemies.Add(target);
			}
		}

		// Called after the targets are chosen but before they are placed at their start positions.
		DREnemyManager.Inst.StartMoveBossWave();
		foreach (TargetEnemy data in TargetEnemies)
		{
			// SetToPosition must run first, because SetFromPosition builds FromPosition from
			// ToPosition.
			SetToPosition(data.Ctrl, PlayActionId);
			SetFromPosition(data.Ctrl, PlayActionId);
			data.Ctrl.transform.localPosition = data.FromPosition;
			data.Ctrl.PushCmd(EnemyCmdType.Idle);
        }
		foreach (DREnemyManager.EnemyCtrlInfo info in DREnemyManager.Inst.WaveInfo.AppearedLesserInfos)
		{
			// In dash and summon, targets are skipped so their start positions stay as set. In
			// fall, every lesser enemy, targets included, is pushed 5 units along +z.
			if (PlayActionId != ActionType.ActionType_Fall && GetTarget(info.Ctrl) != null)
			{
				continue;
			}
			info.Ctrl.transform.localPosition += StartPosOffset;
		}
	}

	private TargetEnemy GetTarget(DREnemyCtrlBase ctrl)
	{
		foreach (TargetEnemy data in TargetEnemies)
		{
			if (data.Ctrl == ctrl)
			{
				return data;
			}
		}
		return null;
	}

	private void SetToPosition(DREnemyCtrlBase ctrl, ActionType actionId)
	{
		// Only a DRLesserEnemyCtrl supplies StartMoveTo; other controller types keep ToPosition at
		// its zero default.
		DRLesserEnemyCtrl LesserCtrl = ctrl as DRLesserEnemyCtrl;
		if (LesserCtrl != null)
		{
			GetTarget(ctrl).ToPosition = LesserCtrl.StartMoveTo;
		}
	}
	private void SetFromPosition(DREnemyCtrlBase ctrl, ActionType actionId)
	{
		switch (actionId)
		{
			case ActionType.ActionType_Fall:
				ctrl.transform.localPosition = GetTarget(ctrl).ToPosition + new Vector3(0f, +15f, 0f);
				ctrl.transform.localPosition = GetTarget(ctrl).ToPosition;
				// Fall starts 20 units along the model's rotated up axis, measured at the landing
				// spot. An unrotated model starts at ToPosition + (0, 20, 0).
				ctrl.UpdateRotationX();
				Vector3 offset = (ctrl.ModelTrans.localRotation * Vector3.up);
				offset = offset.normalized * 20f;
				ctrl.transform.localPosition += offset;
				GetTarget(ctrl).FromPosition = ctrl.transform.localPosition;
				break;

			case ActionType.ActionType_Dash:
				// Dash starts 14 units further along +z and moves toward -z.
				GetTarget(ctrl).FromPosition = GetTarget(ctrl).ToPosition + new Vector3(0f, 0f, 14f);
				break;
			case ActionType.ActionType_Summon:
				// Summon does not move here; WarpAction snaps the enemy to ToPosition later.
				GetTarget(ctrl).FromPosition = ctrl.transform.localPosition;
				break;
		}
	}

	private void PlayAction(DREnemyCtrlBase ctrl, ActionType actionId)
	{
		switch (actionId)
		{
			case ActionType.ActionType_Fall:
				FallAction(ctrl);
				break;
			case ActionType.ActionType_Dash:
				DashAction(ctrl);
				break;
			case ActionType.ActionType_Summon:
				WarpAction(ctrl);
				break;
		}
	}

	private void PlayAnim(DREnemyCtrlBase ctrl, ActionType actionId)
	{
		switch (actionId)
		{
			case ActionType.ActionType_Fall:
				// Only these classes play BossEntry00; others keep their current animation while
				// falling.
				if (ctrl.EnemyUnitData.Class == DRData.EClass.Knight ||
					ctrl.EnemyUnitData.Class == DRData.EClass.Wizard ||
					ctrl.EnemyUnitData.Class == DRData.EClass.Beast ||
					ctrl.EnemyUnitData.Class == DRData.EClass.Golem ||
					ctrl.EnemyUnitData.Class == DRData.EClass.Dragon ||
					ctrl.EnemyUnitData.Class == DRData.EClass.Angel ||
					ctrl.EnemyUnitData.Class == DRData.EClass.Demon ||
					ctrl.EnemyUnitData.Class == DRData.EClass.Ninja ||
					ctrl.EnemyUnitData.Class == DRData.EClass.Samurai)
				{
					ctrl.AnimCtrl.PlayHighPriorityAnim(AnimType.BossEntry00, true);
				}
				break;
			case ActionType.ActionType_Dash:
				ctrl.AnimCtrl.PlayAnim(AnimType.Run, true);
				break;
			case ActionType.ActionType_Summon:
				break;
		}
	}

	private void FallAction(DREnemyCtrlBase ctrl)
	{
		// This only moves the shared step forward; the fall motion below does not depend on it.
		switch (ActionStep)
		{
			case ActionStepType.ActionStepType_Begin:
				ActionStep = ActionStepType.ActionStepType_Main;
				break;
			case ActionStepType.ActionStepType_Main:
				ActionStep = ActionStepType.ActionStepType_End;
				break;
			case ActionStepType.ActionStepType_End:
				break;
		}

		TargetEnemy target = GetTarget(ctrl);
		// Moves by FallDemoSpd along the unit direction from FromPosition to ToPosition, then
		// raises the speed for the next frame.
		ctrl.transform.localPosition += (target.ToPosition - target.FromPosition).normalized * target.FallDemoSpd;
		target.FallDemoSpd *= FallAccelSpd;

		// Snaps to the target once it drops below the target's height, which makes IsMoveEnd true.
		if (ctrl.transform.localPosition.y < target.ToPosition.y)
		{
			ctrl.transform.localPosition = target.ToPosition;
		}
	}
	private void DashAction(DREnemyCtrlBase ctrl)
	{
		TargetEnemy target = GetTarget(ctrl);

		// Uses the absolute z gap; within 0.25 the run switches to Natual once and the camera wrap
		// modes reset.
		float dist = (target.ToPosition - ctrl.transform.localPosition).z;
		dist = dist < 0f ? dist * (-1f) : dist;
		if (dist < 0.25f && ctrl.AnimCtrl.CurrentType != AnimType.Natual)
		{
			ctrl.AnimCtrl.PlayAnim(AnimType.Natual, true);
			StopCameraAnim();
		}

		switch (ActionStep)
		{
			case ActionStepType.ActionStepType_Begin:
				PlayCameraAnim();
				ActionStep = ActionStepType.ActionStepType_Main;
				break;
			case ActionStepType.ActionStepType_Main:
			case ActionStepType.ActionStepType_End:
				// Speed decays by 0.875 per frame down to a floor of 0.1. From 1.55 the decaying
				// part covers about 12 of the 14 units, and the rest goes at 0.1 per frame.
				target.DashDemoSpd *= 0.875f/*変更可能*/;
				if (target.DashDemoSpd < 0.1f/*変更可能*/)
				{
					target.DashDemoSpd = 0.1f/*変更可能*/;
				}
				break;
		}


		UnityEngine.Vector3 moveDir = (target.ToPosition - target.FromPosition);
		ctrl.transform.localPosition += moveDir.normalized * target.DashDemoSpd;
		// Snaps once the enemy passes the target z, since a dash moves toward -z.
		if (ctrl.transform.localPosition.z < target.ToPosition.z)
		{
			ctrl.transform.localPosition = target.ToPosition;
        }
    }
	/// <summary>
	/// Begin starts the camera, Main waits on the effect particles, and End snaps the enemy to
	/// ToPosition.
	/// </summary>
	private void WarpAction(DREnemyCtrlBase ctrl)
	{
		switch (ActionStep)
		{
			case ActionStepType.ActionStepType_Begin:
				PlayCameraAnim();
				ActionStep = ActionStepType.ActionStepType_Main;
				break;
			case ActionStepType.ActionStepType_Main:
				// An effect without a ParticleSystem does not hold the warp back.
				bool IsEndEffect = true;
				foreach (GameObject obj in EffectObjects)
				{
					ParticleSystem particle = obj.GetComponentInChildren<ParticleSystem>();
					if (particle != null)
					{
						// particle.time is playback seconds; the warp waits until every effect has
						// played more than 0.5 seconds.
						if (particle.time <= 0.5f/*ロスタイム解消*/)
						{
							IsEndEffect = false;
							break;
						}
					}
				}
				if (IsEndEffect)
				{
					ActionStep = ActionStepType.ActionStepType_End;
				}
				break;
			case ActionStepType.ActionStepType_End:
				ctrl.transform.localPosition = GetTarget(ctrl).ToPosition;
				ctrl.UpdateRotationX();

				break;
		}
	}

	private void PlayBeginEffect(DREnemyCtrlBase ctrl, ActionType actionId)
	{
		switch (actionId)
		{
			case ActionType.ActionType_Fall:
				break;
			case ActionType.ActionType_Dash:
				// Parented to the enemy, so the effect travels with the dash.
				EffectObjects.Add(PlayEffect(ctrl.transform, ctrl.EnemyUnitData.Size));
				break;
			case ActionType.ActionType_Summon:
				// Parented to the enemy's parent and placed at the landing spot, so the effect
				// stays where the enemy will appear.
				GameObject go = PlayEffect(ctrl.transform.parent.transform, ctrl.EnemyUnitData.Size);
				go.transform.localPosition = GetTarget(ctrl).ToPosition;
				go.transform.localRotation = new Quaternion();
				EffectObjects.Add(go);
				break;
		}
	}

	private void PlayEndEffect(DREnemyCtrlBase ctrl, ActionType actionId)
	{
		switch (actionId)
		{
			case ActionType.ActionType_Fall:
				// Landing effect on the enemy; the shadow sync stops treating the enemy as
				// falling.
				EffectObjects.Add(PlayEffect(ctrl.transform, ctrl.EnemyUnitData.Size));
				if (ctrl.AnimCtrl.CurrentType != AnimType.Natual)
				{
					ctrl.AnimCtrl.PlayAnim(AnimType.Natual, true);
				}
				ctrl.ShadowSyncPosition.IsFalling = false;
				break;
			case ActionType.ActionType_Dash:
				if (ctrl.AnimCtrl.CurrentType != AnimType.Natual)
				{
					ctrl.AnimCtrl.PlayAnim(AnimType.Natual, true);
				}
				break;
			case ActionType.ActionType_Summon:
				break;
		}
	}

	private GameObject PlayEffect(Transform transform, DRData.EUnitSize Size)
	{
		GameObject effectPrefab = null;
		// Size S reuses the M prefab.
		switch (Size)
		{
			case DRData.EUnitSize.LL:
				effectPrefab = ActionEffect_LL;
				break;
			case DRData.EUnitSize.L:
				effectPrefab = ActionEffect_L;
				break;
			case DRData.EUnitSize.M:
				effectPrefab = ActionEffect_M;
				break;
			case DRData.EUnitSize.S:
				effectPrefab = ActionEffect_M;
				break;
		}
		return DRUtility.Instantiate(effectPrefab, transform);
	}

	private bool IsMoveEnd(DREnemyCtrlBase ctrl, ActionType actionId)
	{
		switch (actionId)
		{
			case ActionType.ActionType_Fall:
			case ActionType.ActionType_Dash:
			case ActionType.ActionType_Summon:
				// All three types finish when the enemy reaches ToPosition; any other id counts as
				// finished.
				return ctrl.transform.localPosition == GetTarget(ctrl).ToPosition;
		}
		return true;
	}

	/// <summary>
	/// Dash waits on LocalTime, fall and summon wait for the other lesser enemies to finish their
	/// start moves, and any other id is ready at once.
	/// </summary>
	private bool IsReady(ActionType actionId)
	{
		switch (actionId)
		{
			case ActionType.ActionType_Dash:
				if (LocalTime < DashStartTime)
				{
					return false;
				}
				break;
			case ActionType.ActionType_Fall:
			case ActionType.ActionType_Summon:
				return IsEndStartMove();

		}
		return true;
	}

	//ボスの移動開始演出が終わったかをチェック。
	private bool IsEndStartMove()
	{
		bool IsEnd = true;
		foreach (DREnemyManager.EnemyCtrlInfo info in DREnemyManager.Inst.WaveInfo.AppearedLesserInfos)
		{
			// GetTarget returns null for non-targets and the list holds no nulls, so only targets
			// are skipped here.
			if (TargetEnemies.Contains(GetTarget(info.Ctrl)))
			{
				continue;
			}

			// Each remaining lesser enemy must sit exactly at its StartMoveTo; with none left, the
			// result is true.
			DRLesserEnemyCtrl LesserCtrl = info.Ctrl as DRLesserEnemyCtrl;
			if (info.Ctrl.transform.localPosition != LesserCtrl.StartMoveTo)
			{
				IsEnd = false;
				break;
			}
		}
		return IsEnd;
	}

	private bool IsEndPlayEffects()
	{
		// With no effects this returns true at once.
		foreach (GameObject obj in EffectObjects)
		{
			ParticleSystem[] particles = obj.GetComponentsInChildren<ParticleSystem>();
			foreach (ParticleSystem particle in particles)
			{
				if (particle.isPlaying)
				{
					return false;
				}
			}
		}
		return true;
	}

	private void PlaySE()
	{
		// An empty SeName plays no sound.
		if (SeName != string.Empty)
		{
			SysGame.Sound.PlaySE(SeName);
		}
    }

	/// <summary>
	/// Per-enemy movement state; InitAnim replaces the speed defaults with fall 1 and dash 1.55.
	/// </summary>
	private class TargetEnemy
	{
		public DREnemyCtrlBase Ctrl = null;
		public Vector3 ToPosition = Vector3.zero;
		public Vector3 FromPosition = Vector3.zero;
		public bool IsPlayAnim = false;
		public float FallDemoSpd = 1f;
		public float DashDemoSpd = 0.1f;
    }

	private void PlayCameraAnim()
	{
		// If All3D is already animating, this returns without restarting it or touching the wrap
		// modes.
		if (DRUtility.IsPlayCameraAnimation(DRUtility.SetAnimCameraType.All3D))
		{
			return;
		}
		DRUtility.PlayCameraAnimation(DRUtility.SetAnimCameraType.All3D, AnimClip);
		InitLoopSetting();
	}
	/// <summary>
	/// Looping applies only when IsLoopCameraAnim is set, and covers all four 3D camera objects.
	/// </summary>
	private void InitLoopSetting()
	{
		if (IsLoopCameraAnim)
		{
			SetLoop(DRBattleUtility.Inst.Ref3DCameraObj, WrapMode.Loop);
			SetLoop(DRBattleUtility.Inst.Ref3DMiddleCameraObj, WrapMode.Loop);
			SetLoop(DRBattleUtility.Inst.Ref3DForegroundCameraObj, WrapMode.Loop);
			SetLoop(DRBattleUtility.Inst.Ref3DBackgroundCameraObj, WrapMode.Loop);
		}
	}
	private void SetLoop(GameObject cameraObj, WrapMode wrap)
	{
		// Camera objects without DRCameraAnimCtrl are left alone.
		DRCameraAnimCtrl cameraAnim = cameraObj.GetComponent<DRCameraAnimCtrl>();
		if (cameraAnim != null)
		{
			cameraAnim.Anim.wrapMode = wrap;
		}
	}

	/// <summary>
	/// Resets the wrap modes even if they were never set to loop.
	/// </summary>
	private void OnDestroy()
	{
		StopCameraAnim();
	}

	/// <summary>
	/// Sets all four cameras back to WrapMode.Default whatever IsLoopCameraAnim holds.
	/// </summary>
	private void StopCameraAnim()
	{
		SetLoop(DRBattleUtility.Inst.Ref3DCameraObj, WrapMode.Default /*戻す*/);
		SetLoop(DRBattleUtility.Inst.Ref3DMiddleCameraObj, WrapMode.Default /*戻す*/);
		SetLoop(DRBattleUtility.Inst.Ref3DForegroundCameraObj, WrapMode.Default /*戻す*/);
		SetLoop(DRBattleUtility.Inst.Ref3DBackgroundCameraObj, WrapMode.Default /*戻す*/);
	}
}
