/*
 * Heals the party with a player skill, filling in the SelectTarget, CreateSendEffect, Recover and
 * Setting steps that DRPlayerSkillRecoverBase calls. The heal is a single amount applied through
 * DRPlayerManager, and TargetList only decides where the receive effects appear.
 */
using UnityEngine;
using System.Collections.Generic;

public class DRPlayerSkillRecover : DRPlayerSkillRecoverBase
{
	public DRData.DRDataActiveSkillActionPlayerHeal SkillHealData	{ get; protected set; }

	protected override void SelectTarget()
	{
		TargetList = new List<DRCharacterCtrlBase>();

		// Every non-null slot in RefPlayerCtrls becomes a target.
		for (int i = 0; i < DRPlayerManager.Inst.RefPlayerCtrls.Length; ++i)
		{
			if (DRPlayerManager.Inst.RefPlayerCtrls[i] == null)
			{
				continue;
			}
			TargetList.Add(DRPlayerManager.Inst.RefPlayerCtrls[i]);
		}
	}

	protected override void CreateSendEffect()
	{
		DRRecycleEffect effect = DRObjectRecycleManager.Inst.GetSkillEffect((IsCritical == true) ? DRObjectRecycleManager.SkillEffectID.RecoverSendCritical : DRObjectRecycleManager.SkillEffectID.RecoverSendNormal);
		effect.Setup(DRTime.Group.PlayerUnit, SkillUser.MyTransform, SkillUser.MyTransform.position, DRConstant.PlayerSkillEffectRotation);
		// The send effect uses layer 10, while the receive effects use layer 11.
		effect.SetLayer(10);
		effect.Play();

		SysGame.Sound.PlaySE("SE_Btl_Skill_Heal", effect.Effect);

	}

	// 回復させる
	protected override void Recover()
	{
		DRObjectRecycleManager ObjectRecycleManager = DRObjectRecycleManager.Inst;
		int			ReceiveEffectLayer;
		SysGame.Sound.PlaySE("SE_Btl_Skill_Heal_FX");

		ReceiveEffectLayer = 11;

		// 回復するキャラごとにエフェクトを表示。レイヤー設定。
		for (int i = 0; i < TargetList.Count; i++)
		{
			DRRecycleEffect effect = ObjectRecycleManager.GetSkillEffect(DRObjectRecycleManager.SkillEffectID.RecoverReceive);
			effect.Setup(DRTime.Group.PlayerUnit, TargetList[i].MyTransform, TargetList[i].MyTransform.position, DRConstant.PlayerSkillEffectRotation);
			effect.SetLayer(ReceiveEffectLayer);
			effect.Play();
		}

		// リーダースキルの回復効果値を加味した値で回復させる
		float fBuffPartyRecover = SkillUser.ReceivedLeaderSkillEffect.BuffPartyRecover;
		float fBuffLeaderRecover = SkillUser.ReceivedLeaderSkillEffect.BuffLeaderRecover;
		// The party and leader recovery buffs from leader skills are added together and passed to
		// the recovery formula along with the party's maximum HP.
		int nRecoverDataWithLeaderSkill = DRDamageUtility.PlayerSkillRecovery(SkillUser,SkillHealData, DRPlayerManager.Inst.PlayerHPMax, fBuffPartyRecover + fBuffLeaderRecover);
		// The heal amount is negated so that TakeDamage restores HP instead of removing it.
		if( DRPlayerManager.Inst.TakeDamage(null, -nRecoverDataWithLeaderSkill, true, DRConstant.AnimType.SkillInfluenceDamage, true) == true)
		{
			// 自分のスキルで倒れた場合のみ、死因を自分のスキルとして記録する。
			DRTemporaryGameData.DRActionLogData.SetReasonOfDeath(DRPhaseManager.Inst.NowWaveData.ID, RequestActionLog.ReasonOFDeath.byMySkill);
		}

	}

	public override void Setting(DRData.DRDataActiveSkillActionPlayer skill, DRCharacterCtrlBase user, bool isCritical, bool isBattleItemSkill, bool isSkipSkillAttackVoice)
	{
		base.Setting(skill, user, isCritical, isBattleItemSkill, isSkipSkillAttackVoice);

		SkillHealData = skill as DRData.DRDataActiveSkillActionPlayerHeal;

		// Data that is not heal data ends the action at once, with no targets, animation, wait or
		// chain setup.
		if (SkillHealData == null)
		{
			ActState = EActionState.End;
			return;
		}

		// ターゲットの取得
		SelectTarget();

		// アニメーション
		PlayAnimation(SkillHealData.Motion);

		// 待ち時間の設定
		SetWaitTime(WaitType.InSendEffect);

		// 連鎖スキルの設定
		ChainSkillCtrl.Initialize(SkillUser, SkillHealData.ActiveSkillList, TargetList, isBattleItemSkill);
	}
}
