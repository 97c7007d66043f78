/*
 * Recover skill that gives active time back to allies that match its class and element conditions.
 * Setting selects targets, starts the user animation and voice, loads the 0.5 s send wait and sets
 * up the chain. After that, the base Update calls CreateSendEffect and then Recover. Recover turns
 * a share of each target's UsualActiveTimeMax into negative active-time damage and plays unit and
 * face-icon effects on each target.
 */
using System.Collections.Generic;
using UnityEngine;

public class DRPlayerSkillRecoverShotTime : DRPlayerSkillRecoverBase
{
    public DRData.DRDataActiveSkillActionPlayerRecoverShotTime SkillRecoverShotTimeData { get; protected set; }

    /// <summary>
    /// Scans every slot in RefPlayerCtrls, skipping empty ones, and keeps players that pass
    /// IsTargetStatus with this skill's condition type and flags. The list is rebuilt on each call.
    /// </summary>
    protected override void SelectTarget()
    {
        // 味方を選出
        TargetList = new List<DRCharacterCtrlBase>();

        // 味方は常に5人居る
        DRPlayerManager playerManager = DRPlayerManager.Inst;
        for (int i = 0; i < playerManager.RefPlayerCtrls.Length; ++i)
        {
            DRPlayerCtrl player = playerManager.RefPlayerCtrls[i];
            if (player == null)
            {
                continue;
            }

            if (IsTargetStatus(player, SkillRecoverShotTimeData.ConditionType, SkillRecoverShotTimeData.TargetClassFlags, SkillRecoverShotTimeData.TargetElementFlags) == true)
            {
                TargetList.Add(player);
            }
        }
    }

    protected override void CreateSendEffect()
    {
        DRObjectRecycleManager objectRecycleManager = DRObjectRecycleManager.Inst;
        // Critical and normal casts spawn different send effects on the user.
        DRObjectRecycleManager.SkillEffectID skillEffectID = (IsCritical) ?
            DRObjectRecycleManager.SkillEffectID.RecoverShotTimeSendCritical :
            DRObjectRecycleManager.SkillEffectID.RecoverShotTimeSendNormal;

        DRRecycleEffect sendEffect = objectRecycleManager.GetSkillEffect(skillEffectID);
        sendEffect.Setup(DRTime.Group.PlayerUnit, SkillUser.MyTransform, SkillUser.MyTransform.position, DRConstant.PlayerSkillEffectRotation);
        sendEffect.Play(false);
        
        SysGame.Sound.PlaySE("SE_Btl_Skill_ChargeShotGage", sendEffect.Effect);
    }

    protected override void Recover()
    {
        DRObjectRecycleManager objectRecycleManager = DRObjectRecycleManager.Inst;
        for (int i = 0; i < TargetList.Count; ++i)
        {
            DRPlayerCtrl playerCtrl = TargetList[i] as DRPlayerCtrl;
            if (playerCtrl != null)
            {
                // Example: UsualActiveTimeMax 10 and RecoverPercentage 0.3 give 3, which is passed
                // to TakeDamageActiveTime as -3.
                float recoveryTime = playerCtrl.UsualActiveTimeMax * SkillRecoverShotTimeData.RecoverPercentage;
                playerCtrl.TakeDamageActiveTime(-recoveryTime);

                DRRecycleEffect unitReceiveEffect = objectRecycleManager.GetSkillEffect(DRObjectRecycleManager.SkillEffectID.RecoverShotTimeReceive);
                unitReceiveEffect.Setup(DRTime.Group.PlayerUnit, playerCtrl.MyTransform, playerCtrl.MyTransform.position, DRConstant.PlayerSkillEffectRotation);
                unitReceiveEffect.Play(false);

                DRRecycleEffect iconReceiveEffect = objectRecycleManager.GetSkillEffect(DRObjectRecycleManager.SkillEffectID.RecoverShotTimeIconReceive);
                // The icon effect is parented to the face object, and its scale is then set to
                // one.
                iconReceiveEffect.Setup(DRTime.Group.PlayerUnit, playerCtrl.FaceObjTrans, playerCtrl.FaceObjTrans.position);
                iconReceiveEffect.MyTransform.localScale = Vector3.one;
                iconReceiveEffect.Play(false);
            }
        }

        // The follow-up sound plays once for the whole batch, even when TargetList is empty.
        SysGame.Sound.PlaySE("SE_Btl_Skill_ChargeShotGage_FX");
    }

    public override void Setting(DRData.DRDataActiveSkillActionPlayer skill, DRCharacterCtrlBase user, bool isCritical, bool isBattleItemSkill, bool isSkipSkillAttackVoice)
    {
        base.Setting(skill, user, isCritical, isBattleItemSkill, isSkipSkillAttackVoice);

        // Any other skill type yields null. Setting End makes the base Update skip the send effect
        // and Recover, and targets, animation and chain setup are never done.
        SkillRecoverShotTimeData = skill as DRData.DRDataActiveSkillActionPlayerRecoverShotTime;
        if (SkillRecoverShotTimeData == null)
        {
            ActState = EActionState.End;
            return;
        }

        // Targets must be chosen before ChainSkillCtrl.Initialize, which receives TargetList.
        SelectTarget();

        PlayAnimation(SkillRecoverShotTimeData.Motion);

        // 送ったエフェクト再生時間
        SetWaitTime(WaitType.InSendEffect);

        // スキルチェーンの設定
        ChainSkillCtrl.Initialize(SkillUser, SkillRecoverShotTimeData.ActiveSkillList, TargetList, isBattleItemSkill, false);
    }

}
