/*
 * Skill that switches the user's gun set. Setting plays the user animation and voice, loads a 1.2
 * s wait, spawns the effect and hands the skill's gun list to SkillUser.SetShotChangeData. After
 * that wait, Update sets SkillUser.IsShotChange and destroys the object. No targets or chain are
 * used.
 */
using System.Collections.Generic;
using UnityEngine;

public class DRPlayerSkillShotChange : DRPlayerSkillBase
{
    private enum WaitType
    {
        SkillEnd,           // スキル終了時間
    }

    public DRData.DRDataActiveSkillActionPlayerShotChange SkillShotChangeData { get; protected set; }

    /// <summary>
    /// Only state 0 exists. The change flag is raised 1.2 s after Setting, in the same frame the
    /// object is destroyed.
    /// </summary>
    private void Update()
    {
        ActTime += Time.deltaTime;

        switch (State)
        {
            case (0):       // 銃のタブが消えてからの待ち
                if (ActTime >= WaitTime)
                {
                    SkillUser.IsShotChange = true;
                    Destroy(this.gameObject);
                }
                break;
        }
    }

    /// <summary>スキル発動者のアニメーションを再生</summary>
    private void PlayAnimation()
    {
        // Natual stays for any motion not listed below.
        DRConstant.AnimType animID = DRConstant.AnimType.Natual;
        switch(SkillShotChangeData.Motion)
        {
            case DRData.ESkillMotion.Attack:
                animID = DRConstant.AnimType.SkillActionAttack;
                break;
            case DRData.ESkillMotion.Support:
                animID = DRConstant.AnimType.SkillActionSupport;
                break;
            case DRData.ESkillMotion.Shot:
                animID = DRConstant.AnimType.SkillActionShotChange;
                break;
            case DRData.ESkillMotion.Summon:
                animID = DRConstant.AnimType.SkillActionSummon;
                break;
        }

        PlaySkillUserAnim(animID, true);

        // Read before the skip check, so the skip only stops playback.
        List<DRData.DRDataVoice> voiceList = SkillUser.UnitData.PlayerUnitBase.GetVoiceList(DRData.EVoiceType.SkillAttack);

        if (true == IsSkipSkillAttackVoice)
        {
            return;
        }

        if (voiceList.Count > 0)
        {
            // スキルボイス再生
            DRData.DRDataVoice voice = voiceList[Random.Range(0, voiceList.Count)];
            if (voice != null)
            {
                SysGame.Sound.PlayUnitVoice(voice.VoiceID);
            }
        }
        else
        {
            // 専用ボイスが無いならプレイヤー共通のスキルボイス
            SysGame.Sound.PlayVoicePlayer("VO_Ply_Skill", SkillUser.Model, SkillUser.UnitData);
        }
    }

    private void CreateSkillEffect()
    {
        // The effect is placed on the user's transform with the shared skill rotation, and the
        // sound is tied to the spawned effect.
        DRRecycleEffect effect = DRObjectRecycleManager.Inst.GetSkillEffect(DRObjectRecycleManager.SkillEffectID.ShotChange);
        effect.Setup(DRTime.Group.PlayerUnit, SkillUser.MyTransform, SkillUser.MyTransform.position, DRConstant.PlayerSkillEffectRotation);
        effect.Play(false);

        SysGame.Sound.PlaySE("SE_Btl_Skill_ChangeMode", effect.Effect);
    }

    private void SetWaitTime(WaitType type)
    {
        switch (type)
        {
            case WaitType.SkillEnd:
                // A fixed 1.2 s; critical casts get the same wait.
                WaitTime = 1.2f;
                break;
        }
    }

    public override void Setting(DRData.DRDataActiveSkillActionPlayer skill, DRCharacterCtrlBase user, bool isCritical, bool isBattleItemSkill, bool isSkipSkillAttackVoice)
    {
        base.Setting(skill, user, isCritical, isBattleItemSkill, isSkipSkillAttackVoice);
        // ここにデータセット類
        SkillShotChangeData = skill as DRData.DRDataActiveSkillActionPlayerShotChange;

        PlayAnimation();

        // WaitTime is loaded before Update's first frame, so the 1.2 s counts from Setting.
        SetWaitTime(WaitType.SkillEnd);

        CreateSkillEffect();

        // The gun list is passed at Setting time, while IsShotChange is only set once the wait
        // ends.
        SkillUser.SetShotChangeData(SkillShotChangeData.GunSet.GunList);

    }
}
