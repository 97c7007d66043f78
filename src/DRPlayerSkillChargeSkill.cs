/*
 * Runs a skill that adds a fixed charge to the skill gauges of selected players. Setting first
 * fills the base fields, then casts the skill data to the charge type. If the cast fails, the
 * action ends at once. Otherwise it selects targets, plays the motion, waits for the send effect,
 * and passes the target list to the chain control. Recover then adds ChargeAmount to each target
 * and shows receive effects and a label.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// [DR]プレイヤーチャージスキル動作クラス
/// </summary>
public class DRPlayerSkillChargeSkill : DRPlayerSkillRecoverBase
{
	/// <summary>
	/// チャージスキルデータ
	/// </summary>
	public DRData.DRDataActiveSkillActionPlayerChargeSkill ChargeSkillData { get; protected set; }

	protected override void SelectTarget()
	{
		TargetList = new List<DRCharacterCtrlBase>();

		// User-only skills ignore IsIncludeOneself and the status filter entirely.
		if(ChargeSkillData.IsUserOnly)
		{
			TargetList.Add(SkillUser);
		}
		else
		{
			DRPlayerManager plManager = DRPlayerManager.Inst;

			foreach(DRPlayerCtrl player in plManager.RefPlayerCtrls)
			{
				if(player == null)
					continue;

				// The user is dropped unless the data allows including oneself; everyone else must
				// still pass IsTargetStatus.
				if(ChargeSkillData.IsIncludeOneself == false && player == SkillUser)
					continue;

				if(true == IsTargetStatus(player, ChargeSkillData.ConditionType, ChargeSkillData.TargetClassFlags, ChargeSkillData.TargetElementFlags))
				{
					TargetList.Add(player);
				}
			}
		}
	}

	protected override void CreateSendEffect()
	{
		DRRecycleEffect sendEffect =
			DRObjectRecycleManager.Inst.GetSkillEffect(IsCritical
				? DRObjectRecycleManager.SkillEffectID.ChargeSkillSendCritical
				: DRObjectRecycleManager.SkillEffectID.ChargeSkillSendNormal);

		sendEffect.Setup(DRTime.Group.PlayerUnit, SkillUser.MyTransform, SkillUser.MyTransform.position, DRConstant.PlayerSkillEffectRotation);
		sendEffect.Play(false);

		SysGame.Sound.PlaySE("SE_Btl_Skill_ChargeSkillGage", sendEffect.Effect);
	}

	protected override void Recover()
	{
		DRObjectRecycleManager recycleManager = DRObjectRecycleManager.Inst;

		foreach(DRPlayerCtrl target in TargetList)
		{
			if(target != null)
			{
				float maxValue = target.PlayerSkillGuage.SkillCountMax;
				float chargeAmount = ChargeSkillData.ChargeAmount;
				// This is the room left in the gauge, kept between 0 and max. Example: max 100,
				// now 80, charge 30 gives room 20 and a display of 20. A full gauge gives 0.
				float recoverValue = Mathf.Clamp(maxValue - target.NowSPValue, 0f, maxValue);
				// The smaller of charge and room is rounded up, so a room of 12.3 shows 13.
				int displayValue = (int)Mathf.Ceil(recoverValue > chargeAmount ? chargeAmount : recoverValue);

				// The full ChargeAmount is added; the capped value is used only for the label.
				target.NowSPValue += ChargeSkillData.ChargeAmount;

				DRRecycleEffect recvEffect =
					recycleManager.GetSkillEffect(DRObjectRecycleManager.SkillEffectID.ChargeSkillReceive);

				recvEffect.Setup(DRTime.Group.PlayerUnit, target.MyTransform, target.MyTransform.position, DRConstant.PlayerSkillEffectRotation);
				recvEffect.Play(false);

				DRRecycleEffect iconRecvEffect =
					recycleManager.GetSkillEffect(DRObjectRecycleManager.SkillEffectID.ChargeSkillIconReceive);

				iconRecvEffect.Setup(DRTime.Group.PlayerUnit, target.FaceObjTrans, target.FaceObjTrans.position);
				// The icon effect's scale is set to one after Setup.
				iconRecvEffect.MyTransform.localScale = Vector3.one;
				iconRecvEffect.Play(false);

				// With no room left, the effects still play but no number is shown.
				if(displayValue > 0)
				{
					DRRecycleChargeSkillLabel label =
						recycleManager.GetChargeSkillLabelObject();

					label.MyTransform.parent = target.FaceObjTrans;
					label.MyTransform.position = target.FaceObjTrans.position;
					label.MyTransform.localScale = Vector3.one;
					label.MyTransform.localPosition = DRConstant.ChargeSkillLavelOffsetPos;
					label.Play(displayValue, true);
				}
			}
		}

		// One sound plays for the whole recovery, whatever the number of targets, including none.
		SysGame.Sound.PlaySE("SE_Btl_Skill_ChargeSkillGage_FX", null);
	}

	public override void Setting(DRData.DRDataActiveSkillActionPlayer skill, DRCharacterCtrlBase user, bool isCritical, bool isBattleItemSkill, bool isSkipSkillAttackVoice)
	{
		// 基底クラスの設定
		base.Setting(skill, user, isCritical, isBattleItemSkill, isSkipSkillAttackVoice);

		this.ChargeSkillData = skill as DRData.DRDataActiveSkillActionPlayerChargeSkill;

		// Data of another type ends the action without targets, animation or chain setup.
		if(this.ChargeSkillData == null)
		{
			this.ActState = DRPlayerSkillRecoverBase.EActionState.End;
		}
		else
		{
			// Targets must be chosen before the chain control is initialized, because it receives
			// TargetList. ChainSkillCtrl comes from the base class's GetComponent, so the object
			// needs that component.
			this.SelectTarget();
			this.PlayAnimation(this.ChargeSkillData.Motion);
			this.SetWaitTime(WaitType.InSendEffect);

			// [DR]連携スキルの実行に必要な初期化処理を行う
			ChainSkillCtrl.Initialize(this.SkillUser, this.ChargeSkillData.ActiveSkillList, this.TargetList, this.IsBattleItemSkill, false);
		}
	}
}
