/*
 * Runs one player skill that cancels the current skill of chosen enemies and pushes back the skill
 * timers of a second chosen set, then hands off to chained skills and destroys itself. Setting
 * builds both lists, plays the user's motion and voice, sets the first wait and initializes
 * ChainSkillCtrl with TargetList. Update walks four states: the send effect, the cancel plus
 * delay, an optional chain trigger, and a final wait before destruction. The receive wait is 0.4 s
 * and the chain wait is 1.0 s.
 */
using UnityEngine;
using System.Collections.Generic;

public class DRPlayerSkillEnemySkillCancel : DRPlayerSkillBase
{
	private enum WaitType
	{
		InSendEffect,
		InReceiveEffect,
		SkillEnd,
	};

	/// <summary>
	/// Enemies whose skill timer is delayed. They are chosen by their own condition and flags,
	/// separately from TargetList.
	/// </summary>
	private List<DRCharacterCtrlBase> DelayTargetList = new List<DRCharacterCtrlBase>();

	public DRData.DRDataActiveSkillActionPlayerBreakSkillTime SkillCancelData	{ get; protected set; }

	void Update()
	{
		ActTime += Time.deltaTime;

		switch (State)
		{
		case 0:
			if (WaitTime <= ActTime)
			{
				CreateSendEffect();
				SetWaitTime(WaitType.InReceiveEffect);
				ActTime = 0.0f;
				++State;
			}
			break;

		case 1:
			if (WaitTime <= ActTime)
			{
				CreateReceiveEffect();
				DelayEnemySkillTimer();
				// With no chain pending this skips to state 3; otherwise state 2 waits 1.0 s and
				// then triggers the chain.
				if ((ChainSkillCtrl == null || ChainSkillCtrl.IsNoSkillChain()) == true)
				{
					SetWaitTime(WaitType.SkillEnd);
					ActTime = 0;
					State = 3;
				}
				else
				{
					WaitTime = 1.0f;
					ActTime = 0.0f;
					++State;
				}
			}
			break;

		case 2:
			if (WaitTime <= ActTime)
			{
				WaitTime = 0.0f;

				if (ChainSkillCtrl != null) ChainSkillCtrl.CheckSkillChain();

				ActTime = 0;
				++State;
			}
			break;

		case 3:
			// This stays in state 3 while a chained skill runs; the object is destroyed only after
			// the chain finishes and the end wait has passed.
			if (ChainSkillCtrl != null &&
				ChainSkillCtrl.CheckRunningChainSkill())
			{
				return;
			}

			if (WaitTime <= ActTime)
			{
				Destroy(this.gameObject);
			}
			break;
		}
	}

	/// <summary>
	/// Only lesser enemies and servants are scanned. Each is checked against the cancel and delay
	/// conditions separately, so it may land in both lists. With no skill data every flag is true.
	/// </summary>
	private void SelectTarget()
	{
		TargetList = new List<DRCharacterCtrlBase>();
		DelayTargetList = new List<DRCharacterCtrlBase>();

		DREnemyManager EnemyManager = DREnemyManager.Inst;

		bool[] classFlags, elementFlags, delayClassFlags, delayElementFlags;

		if (SkillCancelData == null)
		{
			classFlags = new bool[] { true, true, true, true, true, true, true, true, true, true, true, true, true, true, true };
			elementFlags = new bool[] { true, true, true, true, true, true };
			delayClassFlags = new bool[] { true, true, true, true, true, true, true, true, true, true, true, true, true, true, true };
			delayElementFlags = new bool[] { true, true, true, true, true, true };
		}
		else
		{
			classFlags = SkillCancelData.TargetClassFlags;
			elementFlags = SkillCancelData.TargetElementFlags;
			delayClassFlags = SkillCancelData.DelayTargetClassFlags;
			delayElementFlags = SkillCancelData.DelayTargetElementFlags;
		}

		for (int i = 0; i < EnemyManager.WaveInfo.AppearedLesserInfos.Count; i++)
		{
			DREnemyCtrlBase Ctrl = EnemyManager.WaveInfo.AppearedLesserInfos[i].Ctrl;

			if (IsSkillTarget(Ctrl, SkillCancelData.ConditionType, classFlags, elementFlags))
			{
				TargetList.Add(Ctrl);
			}

			if (IsSkillTarget(Ctrl, SkillCancelData.DelayConditionType, delayClassFlags, delayElementFlags))
			{
				DelayTargetList.Add(Ctrl);
			}
		}

		// サーヴァントはクラスによって取得先が異なるので明示的にチェックする。
		for (int i = 0; i < EnemyManager.WaveInfo.AppearedServants.Count; i++)
		{
			DREnemyCtrlBase Ctrl = EnemyManager.WaveInfo.AppearedServants[i].Ctrl;

			if (IsSkillTarget(Ctrl, SkillCancelData.ConditionType, classFlags, elementFlags))
			{
				TargetList.Add(Ctrl);
			}

			if (IsSkillTarget(Ctrl, SkillCancelData.DelayConditionType, delayClassFlags, delayElementFlags))
			{
				DelayTargetList.Add(Ctrl);
			}
		}
	}

	/// <summary>
	/// Besides the usual checks, an enemy whose UseSkill is null is never a target, so only enemies
	/// holding a skill are cancelled or delayed. Class and element are 1-based indexes into the
	/// flag arrays, so class 1 reads cls[0].
	/// </summary>
	private bool IsSkillTarget(DREnemyCtrlBase ctrl, DRData.EConditionType type, bool[] cls, bool[] ele)
	{
		if (ctrl == null || ctrl.IsDying)
		{
			return false;
		}

		if (ctrl.UseSkill == null)
		{
			return false;
		}

		if (cls == null || ele == null)
		{
			return false;
		}

		if (DRUtility.IsOverTargetClassLength(ctrl.EnemyUnitData.Class, cls.Length))
		{
			return false;
		}

		if (type == DRData.EConditionType.Or)
		{
			return cls[(int)(ctrl.EnemyUnitData.Class - 1)] || ele[(int)(ctrl.Element - 1)];
		}
		else
		{
			return cls[(int)(ctrl.EnemyUnitData.Class - 1)] && ele[(int)(ctrl.Element - 1)];
		}
	}

	/// <summary>
	/// With no data the support motion plays; an unlisted motion falls to default and plays the
	/// attack motion.
	/// </summary>
	private void PlayAnimation()
	{
		DRConstant.AnimType setAnimType = DRConstant.AnimType.SkillActionSupport;

		if (SkillCancelData != null)
		{
			switch (SkillCancelData.Motion)
			{
			case DRData.ESkillMotion.Attack:
			default: setAnimType = DRConstant.AnimType.SkillActionAttack; break;
			case DRData.ESkillMotion.Support: setAnimType = DRConstant.AnimType.SkillActionSupport; break;
			case DRData.ESkillMotion.Shot: setAnimType = DRConstant.AnimType.SkillActionShotChange; break;
			case DRData.ESkillMotion.Summon: setAnimType = DRConstant.AnimType.SkillActionSummon; break;
			}
		}

		PlaySkillUserAnim(setAnimType);

		List<DRData.DRDataVoice> VoiceList = SkillUser.UnitData.PlayerUnitBase.GetVoiceList(DRData.EVoiceType.SkillAttack);
		if (IsSkipSkillAttackVoice == true)
		{
			return;// スキップ
		}
		if (VoiceList.Count > 0)
		{
			DRData.DRDataVoice PlayVoiceData = VoiceList[UnityEngine.Random.Range(0, VoiceList.Count)];
			if (PlayVoiceData != null)
			{
				SysGame.Sound.PlayUnitVoice(PlayVoiceData.VoiceID);
			}
		}
		else
		{
			SysGame.Sound.PlayVoicePlayer("VO_Ply_Skill", SkillUser.Model, SkillUser.UnitData);
		}
	}

	private void CreateSendEffect()
	{
		// Attaches the normal or critical send effect to the user and shakes the camera with the
		// medium clip before the sound starts.
		DRRecycleEffect effect = DRObjectRecycleManager.Inst.GetSkillEffect(IsCritical == true ? DRObjectRecycleManager.SkillEffectID.EnemySkillCancelSendCritical : DRObjectRecycleManager.SkillEffectID.EnemySkillCancelSendNormal);
		effect.Setup(DRTime.Group.PlayerUnit, SkillUser.MyTransform, SkillUser.MyTransform.position, DRConstant.PlayerSkillEffectRotation);

		effect.Play();

		// カメラアニメーション
		DRUtility.PlayCameraAnimation(DRUtility.SetAnimCameraType.All3D, DRObjectRecycleManager.Inst.GetCameraShakeAnimationClip(DRConstant.CameraShakeAnimID.M));

		SysGame.Sound.PlaySE("SE_Btl_Skill_CancelEnemySkill", effect.Effect);
	}

	private void CreateReceiveEffect()
	{
		// This falls back to 1 when there is no data or no magnification is set, so Value below is
		// always read on a filled nullable.
		int? DropMagnification = (SkillCancelData != null ? (SkillCancelData.DropMagnification.HasValue == true ? SkillCancelData.DropMagnification.Value : 1) : 1);

		int playableEnemyIndex = -1;

		for (int i = 0; i < TargetList.Count; i++)
		{
			DREnemyCtrlBase EnemyCtrl = TargetList[i] as DREnemyCtrlBase;
			// The co-op parent enemy is held back and cancelled after the loop, with the last
			// argument false instead of true.
			if (EnemyCtrl.IsCoopParent == true)
			{
				playableEnemyIndex = i;
				continue;
			}

			EnemyCtrl.SkillCancel(null, DRPlayerManager.Inst.ActivePlayerCtrl, IsBattleItemSkill, DropMagnification.Value, true);
		}

		// 一般の敵処理が終わってから
		if (playableEnemyIndex >= 0)
		{
			(TargetList[playableEnemyIndex] as DREnemyCtrlBase).SkillCancel(null, DRPlayerManager.Inst.ActivePlayerCtrl, IsBattleItemSkill, DropMagnification.Value, false);
		}

		// カメラアニメーション
		DRUtility.PlayCameraAnimation(DRUtility.SetAnimCameraType.All3D, DRObjectRecycleManager.Inst.GetCameraShakeAnimationClip(DRConstant.CameraShakeAnimID.M));
	}

	/// <summary>
	/// Adds DelayTime to the skill timer of each living delay target, reusing the defense-down
	/// receive effect sized to the enemy. The sound plays once, and only if the list is not empty.
	/// </summary>
	private void DelayEnemySkillTimer()
	{
		DRObjectRecycleManager ObjectRecycleManager = DRObjectRecycleManager.Inst;
		// スキル同様SEは全員に対する処理の前に再生する
		if (DelayTargetList.Count > 0)
		{
			SysGame.Sound.PlaySE("SE_Btl_Skill_EnemyDefDown_FX");
		}
		for (int i = 0; i < DelayTargetList.Count; i++)
		{
			DREnemyCtrlBase enemy = DelayTargetList[i] as DREnemyCtrlBase;

			if (enemy == null) continue;
			// Null entries and enemies at 0 HP get no effect and no delay.
			if (enemy.InstanceData.Hp <= 0) continue;

			DRRecycleEffect effect = ObjectRecycleManager.GetSkillEffect(DRObjectRecycleManager.SkillEffectID.EnemyDefenseDownReceive);
			effect.Setup(DRTime.Group.PlayerUnit, enemy.MyTransform, enemy.MyTransform.position, DRConstant.PlayerSkillEffectRotation);
			effect.SetParticleStartSize(GetEffectSize(enemy.EnemyUnitData.Size));

			effect.Play();

			enemy.AddSkillDelayTime(SkillCancelData.DelayTime);
		}
	}

	/// <summary>
	/// The waits are 0.5 s before the send effect, 0.4 s before the receive effect and 0.5 s at the
	/// end; critical matches normal.
	/// </summary>
	private void SetWaitTime(WaitType type)
	{
		switch (type)
		{
		case WaitType.InSendEffect: WaitTime = (IsCritical == true) ? 0.5f : 0.5f; break;
		case WaitType.InReceiveEffect: WaitTime = (IsCritical == true) ? 0.4f : 0.4f; break;
		case WaitType.SkillEnd: WaitTime = (IsCritical == true) ? 0.5f : 0.5f; break;
		}
	}

	/// <summary>
	/// SelectTarget must run before ChainSkillCtrl.Initialize, which takes TargetList.
	/// </summary>
	public override void Setting(DRData.DRDataActiveSkillActionPlayer skill, DRCharacterCtrlBase user, bool isCritical, bool isBattleItemSkill, bool isSkipSkillAttackVoice)
	{
		base.Setting(skill, user, isCritical, isBattleItemSkill, isSkipSkillAttackVoice);

		SkillCancelData = skill as DRData.DRDataActiveSkillActionPlayerBreakSkillTime;

		SelectTarget();
		PlayAnimation();

		SetWaitTime(WaitType.InSendEffect);

		ChainSkillCtrl.Initialize(SkillUser, SkillCancelData.ActiveSkillList, TargetList, isBattleItemSkill);
	}
}
