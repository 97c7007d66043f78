/*
 * Runs one player skill that lowers the defense of chosen enemies and takes a share of the current
 * HP from a second chosen set of enemies, then hands off to any chained skills and destroys
 * itself. Setting casts the skill data, builds both target lists, starts the user's motion and
 * voice, sets the first wait and initializes ChainSkillCtrl with TargetList, so it must run before
 * Update does anything useful. Update then steps State through four stages: the send effect, the
 * receive effect plus damage, an optional chain trigger, and a final wait. ActTime is reset at
 * each stage, so every WaitTime counts from the start of its own stage.
 */
using UnityEngine;
using System.Collections.Generic;

public class DRPlayerSkillEnemyDefenseDown : DRPlayerSkillBase
{
	private enum WaitType
	{
		InSendEffect,
		InReceiveEffect,
		SkillEnd,
	};

	/// <summary>
	/// Enemies that lose HP in TakeRateDamage. It is filled independently of TargetList, which gets
	/// the defense-down icon, so an enemy may be in either list, both or neither.
	/// </summary>
	private List<DRCharacterCtrlBase> DamageTargetList = new List<DRCharacterCtrlBase>();

	public DRData.DRDataActiveSkillActionPlayerReducedDefenseHalf SkillDefenseDownData	{ get; protected set; }

	/// <summary>
	/// State 0 waits the send delay and state 1 applies the effect. State 2 is entered only when a
	/// chain is pending. State 3 waits for running chain skills and the end delay, then destroys
	/// this object.
	/// </summary>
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
				TakeRateDamage();
				// With no chain controller or nothing to chain, this jumps straight to state 3
				// with the end delay; otherwise it waits 1.2 s in state 2 before triggering the
				// chain.
				if ((ChainSkillCtrl == null || ChainSkillCtrl.IsNoSkillChain()) == true)
				{
					SetWaitTime(WaitType.SkillEnd);
					ActTime = 0;
					State = 3;
				}
				else
				{
					WaitTime = 1.2f;
					ActTime = 0.0f;
					++State;
				}
			}
			break;

		case 2:
			if (WaitTime <= ActTime)
			{
				// A zero wait means state 3 destroys the object as soon as no chained skill is
				// running.
				WaitTime = 0.0f;

				if (ChainSkillCtrl != null) ChainSkillCtrl.CheckSkillChain();

				ActTime = 0;
				++State;
			}
			break;

		case 3:
			// While a chained skill runs this returns early, so camera shake is not updated that
			// frame, while ActTime keeps growing and the end wait may already have passed when the
			// chain finishes.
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
		UpdateCameraShake();
	}

	/// <summary>
	/// Scans appeared enemies, escaping enemies and servants, testing each one against the target
	/// condition and the damage condition separately. With no skill data, all 15 class flags and
	/// all 6 element flags are true.
	/// </summary>
	private void SelectTarget()
	{
		TargetList = new List<DRCharacterCtrlBase>();
		DamageTargetList = new List<DRCharacterCtrlBase>();

		DREnemyManager EnemyManager = DREnemyManager.Inst;

		bool[] classFlags, elementFlags, damageClassFlags, damageElementFlags;

		if (SkillDefenseDownData == null)
		{
			classFlags = new bool[] { true, true, true, true, true, true, true, true, true, true, true, true, true, true, true };
			elementFlags = new bool[] { true, true, true, true, true, true };
			damageClassFlags = new bool[] { true, true, true, true, true, true, true, true, true, true, true, true, true, true, true };
			damageElementFlags = new bool[] { true, true, true, true, true, true };
		}
		else
		{
			classFlags = SkillDefenseDownData.TargetClassFlags;
			elementFlags = SkillDefenseDownData.TargetElementFlags;
			damageClassFlags = SkillDefenseDownData.DamageTargetClassFlags;
			damageElementFlags = SkillDefenseDownData.DamageTargetElementFlags;
		}

		for (int i = 0; i < EnemyManager.WaveInfo.AppearedInfos.Count; i++)
		{
			if (IsSkillTarget(EnemyManager.WaveInfo.AppearedInfos[i].Ctrl, SkillDefenseDownData.ConditionType, classFlags, elementFlags))
			{
				TargetList.Add(EnemyManager.WaveInfo.AppearedInfos[i].Ctrl);
			}
			if (IsSkillTarget(EnemyManager.WaveInfo.AppearedInfos[i].Ctrl, SkillDefenseDownData.DamageConditionType, damageClassFlags, damageElementFlags))
			{
				DamageTargetList.Add(EnemyManager.WaveInfo.AppearedInfos[i].Ctrl);
			}
		}

		for (int i = 0; i < EnemyManager.WaveInfo.EscapeInfos.Count; i++)
		{
			if (IsSkillTarget(EnemyManager.WaveInfo.EscapeInfos[i], SkillDefenseDownData.ConditionType, classFlags, elementFlags))
			{
				TargetList.Add(EnemyManager.WaveInfo.EscapeInfos[i]);
			}
			if (IsSkillTarget(EnemyManager.WaveInfo.EscapeInfos[i], SkillDefenseDownData.DamageConditionType, damageClassFlags, damageElementFlags))
			{
				DamageTargetList.Add(EnemyManager.WaveInfo.EscapeInfos[i]);
			}
		}

		for (int i = 0; i < EnemyManager.WaveInfo.AppearedServants.Count; i++)
		{
			if (IsSkillTarget(EnemyManager.WaveInfo.AppearedServants[i].Ctrl, SkillDefenseDownData.ConditionType, classFlags, elementFlags))
			{
				TargetList.Add(EnemyManager.WaveInfo.AppearedServants[i].Ctrl);
			}
			if (IsSkillTarget(EnemyManager.WaveInfo.AppearedServants[i].Ctrl, SkillDefenseDownData.DamageConditionType, damageClassFlags, damageElementFlags))
			{
				DamageTargetList.Add(EnemyManager.WaveInfo.AppearedServants[i].Ctrl);
			}
		}
	}

	/// <summary>
	/// Class and element are 1-based, so class 3 reads cls[2]. The class is checked against
	/// cls.Length before indexing. Or needs either flag to be true, and any other condition type
	/// needs both. Null or dying enemies and missing flag arrays never give a target.
	/// </summary>
	private bool IsSkillTarget(DREnemyCtrlBase ctrl, DRData.EConditionType type, bool[] cls, bool[] ele)
	{
		if (ctrl == null || ctrl.IsDying)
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
	/// With no skill data the support motion plays; an unlisted motion falls through to default and
	/// plays the attack motion.
	/// </summary>
	private void PlayAnimation()
	{
		DRConstant.AnimType setAnimType = DRConstant.AnimType.SkillActionSupport;

		if (SkillDefenseDownData != null)
		{
			switch (SkillDefenseDownData.Motion)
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
		// When the voice is skipped, the voice list has still been fetched but nothing plays.
		if (IsSkipSkillAttackVoice == true)
		{
			return;// スキップ
		}
		if (VoiceList.Count > 0)
		{
			// Random.Range with ints excludes the upper bound, so every index from 0 to Count-1
			// can be picked.
			DRData.DRDataVoice PlayVoiceData = VoiceList[UnityEngine.Random.Range(0, VoiceList.Count)];
			if (PlayVoiceData != null)
			{
				SysGame.Sound.PlayUnitVoice(PlayVoiceData.VoiceID);
			}
		}
		else
		{
			// A unit with no skill-attack voice data falls back to a generic player skill voice.
			SysGame.Sound.PlayVoicePlayer("VO_Ply_Skill", SkillUser.Model, SkillUser.UnitData);
		}
	}

	private void CreateSendEffect()
	{
		// A critical skill uses its own send effect, which is attached to the skill user's
		// transform.
		DRRecycleEffect effect = DRObjectRecycleManager.Inst.GetSkillEffect(IsCritical == true ? DRObjectRecycleManager.SkillEffectID.EnemyDefenseDownSendCritical : DRObjectRecycleManager.SkillEffectID.EnemyDefenseDownSendNormal);
		effect.Setup(DRTime.Group.PlayerUnit, SkillUser.MyTransform, SkillUser.MyTransform.position, DRConstant.PlayerSkillEffectRotation);

		effect.Play();

		SysGame.Sound.PlaySE("SE_Btl_Skill_EnemyDefDown", effect.Effect);
	}

	private void CreateReceiveEffect()
	{
		SysGame.Sound.PlaySE("SE_Btl_Skill_EnemyDefDown_FX");
		DRObjectRecycleManager ObjectRecycleManager = DRObjectRecycleManager.Inst;

		for (int i = 0; i < TargetList.Count; i++)
		{
			DREnemyCtrlBase enemy = TargetList[i] as DREnemyCtrlBase;

			DRRecycleEffect effect = ObjectRecycleManager.GetSkillEffect(DRObjectRecycleManager.SkillEffectID.EnemyDefenseDownReceive);
			effect.Setup(DRTime.Group.PlayerUnit, enemy.MyTransform, enemy.MyTransform.position, DRConstant.PlayerSkillEffectRotation);
			// The particle start size is scaled to the enemy's size class.
			effect.SetParticleStartSize(GetEffectSize(enemy.EnemyUnitData.Size));

			effect.Play();

			// The icon's duration falls back to 5 seconds when there is no skill data.
			DRDefenseDownSkillManager.Inst.CreateIcon(enemy, (SkillDefenseDownData == null ? 5.0f : SkillDefenseDownData.NumSeconds), SkillDefenseDownData.ReducedMagnification);
			TargetList[i].FacialAnimCtrl.PlayHighPriorityAnim(DRConstant.FacialAnimType.Cry, 1f);
		}
	}

	/// <summary>
	/// Each living damage target loses ceil(Hp × DamageFactor), because Hp − Hp×(1−f) equals Hp×f.
	/// For example, Hp 7 and f 0.5 give 7 − 3.5 = 3.5, which rounds up to 4. The hit prefab is
	/// loaded once and tinted with the user's element colour.
	/// </summary>
	private void TakeRateDamage()
	{
		// カメラアニメーション
		StartCameraShake(DRSkillBase.CameraShakeType.L, 0.3f);

		GameObject HitEffect = (GameObject)Resources.Load("Effect/04_bullet/eff_04_000_hit_xx_01");
		Color EffectColor = DRUtility.AttributeToColor(SkillUser.UnitData.Element);

		for (int i = 0; i < DamageTargetList.Count; ++i)
		{
			DREnemyCtrlBase EnemyCtrl = DamageTargetList[i] as DREnemyCtrlBase;
			if (EnemyCtrl == null) continue;
			// Enemies already at 0 HP get no hit effect, no damage and no damage animation.
			if (EnemyCtrl.InstanceData.Hp <= 0) continue;
			CreateHitEffect(HitEffect, DamageTargetList[i].MyTransform, EffectColor, 1.0f);

			int TakeValue = Mathf.CeilToInt(EnemyCtrl.InstanceData.Hp - (EnemyCtrl.InstanceData.Hp * (1.0f - SkillDefenseDownData.DamageFactor)));

			EnemyCtrl.TakeDamageSkill(TakeValue, IsBattleItemSkill, GetDieAnimType(EnemyCtrl.EnemyUnitData.Size));

			DamageTargetList[i].AnimCtrl.PlayMostPriorityAnim(DRConstant.AnimType.SkillInfluenceDamage);
		}
	}
	/// <summary>
	/// Larger size classes get a different shot death animation; unknown sizes use the small one.
	/// </summary>
	private DRConstant.AnimType GetDieAnimType(DRData.EUnitSize size = DRData.EUnitSize.S)
	{
		switch (size)
		{
		case DRData.EUnitSize.S: return DRConstant.AnimType.ShotDie00;
		case DRData.EUnitSize.M: return DRConstant.AnimType.ShotDie01;
		case DRData.EUnitSize.L: return DRConstant.AnimType.ShotDie02;
		case DRData.EUnitSize.LL: return DRConstant.AnimType.ShotDie03;
		default: return DRConstant.AnimType.ShotDie00;
		}
	}

	/// <summary>
	/// Critical and normal currently give the same waits: 0.5 s before the send effect, 1.0 s
	/// before the receive effect and 1.0 s at the end.
	/// </summary>
	private void SetWaitTime(WaitType type)
	{
		switch (type)
		{
		case WaitType.InSendEffect: WaitTime = (IsCritical == true) ? 0.5f : 0.5f; break;
		case WaitType.InReceiveEffect: WaitTime = (IsCritical == true) ? 1.0f : 1.0f; break;
		case WaitType.SkillEnd: WaitTime = (IsCritical == true) ? 1.0f : 1.0f; break;
		}
	}

	/// <summary>
	/// Spawns a hit effect on parent and destroys it after 3 seconds, tinting and scaling every
	/// child particle system. If creation returns null, nothing else happens.
	/// </summary>
	private void CreateHitEffect(GameObject effect, Transform parent, Color color, float size)
	{
		GameObject CreatedEffect = Create(DrawPlace.Draw3D, effect, parent, Side.Enemy);
		if (CreatedEffect == null)
		{
			return;
		}
		Destroy(CreatedEffect, 3.0f);
		ParticleSystem[] ps = CreatedEffect.GetComponentsInChildren<ParticleSystem>();
		foreach (ParticleSystem p in ps)
		{
			p.startColor = color;
			p.startSize = p.startSize * size;
		}
	}

	/// <summary>
	/// The order matters here. Base setup provides SkillUser and IsCritical, SelectTarget fills
	/// TargetList before it is handed to the chain controller, and the send wait must be set before
	/// Update's first frame.
	/// </summary>
	public override void Setting(DRData.DRDataActiveSkillActionPlayer skill, DRCharacterCtrlBase user, bool isCritical, bool isBattleItemSkill, bool isSkipSkillAttackVoice)
	{
		base.Setting(skill, user, isCritical, isBattleItemSkill, isSkipSkillAttackVoice);

		SkillDefenseDownData = skill as DRData.DRDataActiveSkillActionPlayerReducedDefenseHalf;

		SelectTarget();
		PlayAnimation();

		SetWaitTime(WaitType.InSendEffect);

		ChainSkillCtrl.Initialize(SkillUser, SkillDefenseDownData.ActiveSkillList, TargetList, isBattleItemSkill);
	}
}
