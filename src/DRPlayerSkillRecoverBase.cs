/*
 * Runs a timed recover skill. A subclass's Setting loads the first WaitTime, then Update moves
 * ActState from Begin through Active, and optionally Chain, to End, resetting ActTime at each
 * step. Begin plays the send effect, and Active applies Recover and the positive target animation.
 * Chain hands off to ChainSkillCtrl, and End waits for any running chain before destroying the
 * object. Subclasses fill in SelectTarget, CreateSendEffect and Recover, and can use
 * IsTargetStatus and PlayAnimation as shared helpers.
 */
using System.Collections.Generic;
using UnityEngine;

public class DRPlayerSkillRecoverBase : DRPlayerSkillBase
{
    protected enum WaitType
    {
        InSendEffect,       // 送ったエフェクト再生時間
        InReceiveEffect,    // 受け取りエフェクト再生時間
        SkillEnd,           // スキル終了時間
    }

    protected enum EActionState
    {
        Begin,
        Active,
        Chain,
        End,
    }

    /// <summary>
    /// Starts at Begin. A subclass may set End during Setting, and then Update only waits out
    /// WaitTime before destroying the object.
    /// </summary>
    protected EActionState ActState = EActionState.Begin;

    /// <summary>
    /// Without a chain the timeline is a 0.5 s send wait, a 1.0 s receive wait and a 1.0 s end
    /// wait, 2.5 s in all. With a chain, the last step is a 1.2 s wait followed by the chain's own
    /// run.
    /// </summary>
    private void Update()
    {
        ActTime += Time.deltaTime;

        switch (ActState)
        {
            case EActionState.Begin:
                if (ActTime >= WaitTime)
                {
                    CreateSendEffect();
                    SetWaitTime(WaitType.InReceiveEffect);

                    ActTime = 0f;
                    ActState = EActionState.Active;
                }
                break;
            case EActionState.Active:
                if (ActTime >= WaitTime)
                {
                    Recover();

                    PlaySkillTargetAnim(DRConstant.AnimType.SkillInfluencePositive, true);

                    if (ChainSkillCtrl == null || ChainSkillCtrl.IsNoSkillChain())
                    {
                        // スキル終了待ち時間
                        SetWaitTime(WaitType.SkillEnd);

                        ActTime = 0f;
                        ActState = EActionState.End;
                    }
                    else
                    {
                        // Waits 1.2 seconds before the chain check in the Chain state.
                        WaitTime = (1.0f + 0.2f);

                        ActTime = 0f;
                        ActState = EActionState.Chain;
                    }
                }
                break;
            case EActionState.Chain:
                if (ActTime >= WaitTime)
                {
                    WaitTime = 0f;
                    if (ChainSkillCtrl != null)
                    {
                        // WaitTime was zeroed above, so End destroys the object on the first frame
                        // that no chain skill is running.
                        ChainSkillCtrl.CheckSkillChain();
                    }

                    ActTime = 0f;
                    ActState = EActionState.End;
                }
                break;
            case EActionState.End:
                // ActTime keeps counting while this returns early, so time spent waiting on the
                // chain also counts toward WaitTime.
                if (ChainSkillCtrl != null && ChainSkillCtrl.CheckRunningChainSkill())
                {
                    return;
                }

                if (ActTime >= WaitTime)
                {
                    Destroy(this.gameObject);
                }
                break;
        }
    }

    protected virtual void SelectTarget()
    {
        // 必要ならoverride
    }

    /// <summary>
    /// Returns true when the unit's flags match: under And both the class and element flags must be
    /// set, under Or either one. Null, a class rejected by DRUtility.IsOverTargetClassLength for
    /// cls.Length, or any other condition type gives false. Enum values are 1-based, so Class 2 and
    /// Element 3 check cls[1] and ele[2].
    /// </summary>
    protected bool IsTargetStatus(DRPlayerCtrl playerCtrl, DRData.EConditionType type, bool[] cls, bool[] ele)
    {
        if (playerCtrl == null)
        {
            return false;
        }

        // クラスフラグに存在しない
        if (DRUtility.IsOverTargetClassLength(playerCtrl.UnitData.Class, cls.Length) == true)
        {
            return false;
        }

        switch (type)
        {
            case DRData.EConditionType.And:
                return cls[(int)playerCtrl.UnitData.Class - 1] && ele[(int)playerCtrl.UnitData.Element - 1];
            case DRData.EConditionType.Or:
                return cls[(int)playerCtrl.UnitData.Class - 1] || ele[(int)playerCtrl.UnitData.Element - 1];
        }
        return false;
    }

    /// <summary>スキル発動者のアニメーションを再生</summary>
    /// <param name="motionID">モーションID</param>
    protected void PlayAnimation(DRData.ESkillMotion motionID)
    {
        // Natual stays for any motion not listed below.
        DRConstant.AnimType animID = DRConstant.AnimType.Natual;
        switch (motionID)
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

        // The voice list is read before the skip check, so the skip only suppresses playback.
        List<DRData.DRDataVoice> voiceList = SkillUser.UnitData.PlayerUnitBase.GetVoiceList(DRData.EVoiceType.SkillAttack);

        if (IsSkipSkillAttackVoice == true)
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

    /// <summary>送ったエフェクトを再生</summary>
    protected virtual void CreateSendEffect()
    {
        // 必要ならoverride
    }

    /// <summary>味方の回復処理</summary>
    protected virtual void Recover()
    {
        // 必要ならoverride
    }

    /// <summary>
    /// Critical and normal give the same values: 0.5 s for the send wait, and 1.0 s for the receive
    /// and end waits.
    /// </summary>
    protected virtual void SetWaitTime(WaitType type)
    {
        switch (type)
        {
            case WaitType.InSendEffect:
                WaitTime = IsCritical ? (0.5f) : (0.5f);
                break;
            case WaitType.InReceiveEffect:
                WaitTime = IsCritical ? (1.0f) : (1.0f);
                break;
            case WaitType.SkillEnd:
                WaitTime = IsCritical ? (1.0f) : (1.0f);
                break;
        }
    }
}
