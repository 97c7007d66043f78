/*
 * Skill that puts element shield icons on the party and shows them with effects. Setting targets
 * every present ally, starts the user animation and voice, and loads the 0.5 s send wait. It also
 * copies the skill's element flags into TargetAttribute and sets up the chain. Update steps State
 * from 0 to 3: a send effect tinted by the first flagged element, the shield icons after 1.0 s,
 * further icon attempts until none remain, an optional chain check, and destruction once no chain
 * runs. Unit receive effects made by CreateIcon are kept for OnDestroy.
 */
using System.Collections.Generic;
using UnityEngine;

public class DRPlayerSkillShield : DRPlayerSkillBase
{
    private enum WaitType
    {
        InSendEffect,       // 送ったエフェクト再生時間
        InReceiveEffect,    // 受け取りエフェクト再生時間
        InShieldIcon,       // シールドアイコン表示時間
        SkillEnd,           // スキル終了時間
    }

    public DRData.DRDataActiveSkillActionPlayerShield SkillShieldData { get; protected set; }

    // シールドエフェクト（消去用）
    private List<DRRecycleEffect> PowerUpUnitReceiveEffects = new List<DRRecycleEffect>();    // アイコンの上に表示させる人
    /// <summary>
    /// One flag per element, with index i standing for element i+1. CreateIcon clears each flag as
    /// it uses it.
    /// </summary>
    private bool[] TargetAttribute = new bool[6];

    /// <summary>
    /// Without a chain: a 0.5 s wait, icons after another 1.0 s, then state 2 waits the same 1.0 s,
    /// and SkillEnd adds 0 s, so about 2.5 s in all.
    /// </summary>
    private void Update()
    {
        ActTime += Time.deltaTime;

        switch (State)
        {
            case (0):
                if (ActTime >= WaitTime)
                {
                    CreateSendEffect();
                    SetWaitTime(WaitType.InReceiveEffect);

                    ActTime = 0f;
                    State++;
                }
                break;
            case (1):
                if (ActTime >= WaitTime)
                {
                    CreateIcon();
                    // SetWaitTime has no case for InShieldIcon, so WaitTime stays at 1.0 s.
                    SetWaitTime(WaitType.InShieldIcon);
                    ActTime = 0f;
                    State++;
                }
                break;
            case (2):
                if (ActTime >= WaitTime)
                {
                    ActTime = 0f;
                    // アイコンが出るまで待機
                    if (CreateIcon() == false)
                    {
                        // アイコンをすべて生成完了
                        if (ChainSkillCtrl != null && ChainSkillCtrl.IsNoSkillChain() == false)
                        {
                            ChainSkillCtrl.CheckSkillChain();
                            // A zero wait lets state 3 destroy the object as soon as no chain
                            // skill runs.
                            WaitTime = 0f;
                        }
                        else
                        {
                            // SkillEnd is also 0 s, so both branches end with no extra wait.
                            SetWaitTime(WaitType.SkillEnd);
                        }
                        State++;
                    }
                }
                break;
            case (3):
                // ActTime keeps counting while the chain runs.
                if (ChainSkillCtrl != null && ChainSkillCtrl.CheckRunningChainSkill() == true)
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

    /// <summary>
    /// Despawns the unit effects CreateIcon recorded and nulls each slot.
    /// </summary>
    private void OnDestroy()
    {
        // このスキルが持っているエフェクトは全て破棄
        for (int i = 0; i < PowerUpUnitReceiveEffects.Count; ++i)
        {
            PowerUpUnitReceiveEffects[i].Despawn();
            PowerUpUnitReceiveEffects[i] = null;
        }
    }

    /// <summary>
    /// Takes every non-null slot in RefPlayerCtrls, with no class or element filter.
    /// </summary>
    private void SelectTarget()
    {
        TargetList = new List<DRCharacterCtrlBase>();
        // 味方を選出
        // 味方は常に5人居る
        for (int cnt = 0; cnt < DRPlayerManager.Inst.RefPlayerCtrls.Length; cnt++)
        {
            DRPlayerCtrl playerCtrl = DRPlayerManager.Inst.RefPlayerCtrls[cnt];
            if(playerCtrl == null)
            {
                continue;
            }

            TargetList.Add(playerCtrl);
        }
    }

    /// <summary>スキル発動者のアニメーションを再生</summary>
    private void PlayAnimation()
    {
        DRConstant.AnimType animID = DRConstant.AnimType.Natual;
        switch(SkillShieldData.Motion)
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

    // 送ったエフェクト
    private void CreateSendEffect()
    {
        // とりあえず一番最初のエフェクトを表示する
        int idx = 0;
        // The null check sits in the loop condition, so null or all-false flags leave idx at 0.
        // Example: flags {false, true, ...} give idx 1 and the color of attribute 2.
        for (int cnt = 0; SkillShieldData.ElementFlags != null && cnt < SkillShieldData.ElementFlags.Length; ++cnt)
        {
            if (SkillShieldData.ElementFlags[cnt] == true)
            {
                idx = cnt;
                break;
            }
        }

        // Reuses the reinforce-attack send effects, recolored and placed on the Skill render
        // layer.
        DRRecycleEffect effect = DRObjectRecycleManager.Inst.GetSkillEffect(IsCritical == true ? DRObjectRecycleManager.SkillEffectID.ReinforceAttackSkillSendCritical : DRObjectRecycleManager.SkillEffectID.ReinforceAttackSkillSendNormal);
        effect.Setup(DRTime.Group.PlayerUnit, SkillUser.MyTransform, SkillUser.MyTransform.position, DRConstant.PlayerSkillEffectRotation);
        effect.EffectColor = DRUtility.AttributeToColor(DRUtility.IntToAttribute(idx+1));
        effect.SetLayer((int)DRBtlConst.BtlPaperRenderQueue.Skill);
        effect.Play(false);

        SysGame.Sound.PlaySE("SE_Btl_Skill_AttackUp", effect.Effect);
    }

    // 受け取りエフェクト
    private void CreateReceiveEffect(int id)
    {
        DRObjectRecycleManager objRecMgr = DRObjectRecycleManager.Inst;
        int layer = (int)DRBtlConst.BtlPaperRenderQueue.Item;
        Color color = DRUtility.AttributeToColor(DRUtility.IntToAttribute(id + 1));
        SysGame.Sound.PlaySE("SE_Btl_Skill_AttackUp_FX");

        for (int cnt = 0; cnt < TargetList.Count; cnt++)
        {
            DRRecycleEffect unitReceiveEffect = objRecMgr.GetSkillEffect(DRObjectRecycleManager.SkillEffectID.ShieldReceive);
            unitReceiveEffect.Setup(DRTime.Group.PlayerUnit, TargetList[cnt].MyTransform, TargetList[cnt].MyTransform.position, DRConstant.PlayerSkillEffectRotation);
            unitReceiveEffect.EffectColor = color;
            unitReceiveEffect.SetLayer(layer);
            unitReceiveEffect.Play(false);

            TargetList[cnt].FacialAnimCtrl.PlayHighPriorityAnim(DRConstant.FacialAnimType.Laugh, 0.7f);
        }
    }

    /// <summary>攻撃属性を設定</summary>
    private void SetTargetAttributeNum()
    {
        if(SkillShieldData.ElementFlags == null)
        {
            return;
        }

        for (int cnt = 0;cnt < SkillShieldData.ElementFlags.Length;cnt++)
        {
            TargetAttribute[cnt] = SkillShieldData.ElementFlags[cnt];
        }
    }

    // シールドアイコン
    private bool CreateIcon()
    {
        DRShieldSkillManager shieldMg = DRShieldSkillManager.Inst;
        bool isIconCreated = false;
        // Example: flags {true, false, true, false, false, false} make icons for elements 1 and 3
        // and clear both flags, then play one set of target effects.
        for (int cnt = 0; cnt < TargetAttribute.Length; cnt++)
        {
            if (TargetAttribute[cnt] == false)
            {
                continue;
            }

            // 対象の属性をオフにする
            TargetAttribute[cnt] = false;

            // Each icon gets element cnt+1, the skill's duration and its shield amount.
            shieldMg.CreatePlayerShieldIcon((DRData.EElement)(cnt+1), SkillShieldData.NumSeconds, SkillShieldData.ShieldAmount);
            isIconCreated = true;
        }

        // Sound, animation and receive effects play once per call that made at least one icon, not
        // once per element.
        if (isIconCreated == true)
        {
            PlaySkillTargetAnim(DRConstant.AnimType.SkillInfluencePositive, true);

            SysGame.Sound.PlaySE("SE_Btl_Skill_AttackUp_FX");

            DRObjectRecycleManager objRecMgr = DRObjectRecycleManager.Inst;
            Vector3 scale = Vector3.one;
            for (int cnt = 0; cnt < TargetList.Count; cnt++)
            {
                DRRecycleEffect unitReceiveEffect = objRecMgr.GetSkillEffect(DRObjectRecycleManager.SkillEffectID.ReinforceAttackSkillReceive);
                unitReceiveEffect.Setup(DRTime.Group.PlayerUnit, TargetList[cnt].MyTransform, TargetList[cnt].MyTransform.position, TargetList[cnt].MyTransform.rotation);
                unitReceiveEffect.MyTransform.localRotation = DRConstant.PlayerSkillEffectRotation;
                unitReceiveEffect.MyTransform.localScale = scale;
                unitReceiveEffect.Play(false);
                PowerUpUnitReceiveEffects.Add(unitReceiveEffect);

                TargetList[cnt].FacialAnimCtrl.PlayHighPriorityAnim(DRConstant.FacialAnimType.Laugh, 0.7f);
            }
        }
        // False tells state 2 that no icon remained to make.
        return isIconCreated;
    }

    /// <summary>
    /// Critical and normal give the same values: 0.5 s, 1.0 s and 0 s. InShieldIcon has no case.
    /// </summary>
    private void SetWaitTime(WaitType type)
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
                WaitTime = IsCritical ? (0f) : (0f);
                break;
        }
    }

    public override void Setting(DRData.DRDataActiveSkillActionPlayer skill, DRCharacterCtrlBase user, bool isCritical, bool isBattleItemSkill, bool isSkipSkillAttackVoice)
    {
        base.Setting(skill, user, isCritical, isBattleItemSkill, isSkipSkillAttackVoice);
        // ここにデータセット類
        SkillShieldData = skill as DRData.DRDataActiveSkillActionPlayerShield;

        SelectTarget();

        PlayAnimation();

        //送ったエフェクト再生時間
        SetWaitTime(WaitType.InSendEffect);

        // Must run during Setting, before Update's state 1 calls CreateIcon, or no icon would be
        // made.
        SetTargetAttributeNum();

        // スキルチェーンの設定
        ChainSkillCtrl.Initialize(SkillUser, SkillShieldData.ActiveSkillList, TargetList, isBattleItemSkill, false);
    }
}
