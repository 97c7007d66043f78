/*
 * Skill that raises the attack of selected allies and shows it with effects and icons. Setting
 * picks targets and registers the reinforce rate for each with DRPlayerManager at once. It then
 * starts the user animation and voice, loads the 0.5 s send wait and sets up the chain. Update
 * steps State from 0 to 3: the send effect, then after 1.0 s the icons, receive effects and target
 * animation, an optional chain check, and destruction once no chain runs. Every effect it spawns
 * is kept in three lists so OnDestroy can despawn them together.
 */
using System.Collections.Generic;
using UnityEngine;

public class DRPlayerSkillReinforceAttack : DRPlayerSkillBase
{
    private enum WaitType
    {
        InSendEffect,		// 送ったエフェクト再生時間
        InReceiveEffect,	// 受け取りエフェクト再生時間
        InPowerUpIcon,		// パワーアップアイコン表示時間
        SkillEnd,			// スキル終了時間
    }

    /// <summary>
    /// Set by Setting through an as cast, so it is null for any other skill type.
    /// </summary>
    public DRData.DRDataActiveSkillActionPlayerReinforceAttack SkillReinforceAtkData { get; protected set; }

    // 強攻状態化エフェクト（消去用）
    private List<DRRecycleEffect> PowerUpSendEffects = new List<DRRecycleEffect>();           // 送を出した人
    private List<DRRecycleEffect> PowerUpUnitReceiveEffects = new List<DRRecycleEffect>();    // アイコンの上に表示させる人
    private List<DRRecycleEffect> PowerUpIconReceiveEffects = new List<DRRecycleEffect>();    // アイコンの裏に出るエフェクト

    /// <summary>
    /// Despawns every send, unit and icon effect recorded by CreateSendEffect, CreateReceiveEffect
    /// and CreateIconReceiveEffect, then nulls each slot. This ties their lifetime to this skill
    /// object.
    /// </summary>
    private void OnDestroy()
    {
        // このスキルが持っているエフェクトは全て破棄
        for (int i = 0; i < PowerUpSendEffects.Count; ++i)
        {
            PowerUpSendEffects[i].Despawn();
            PowerUpSendEffects[i] = null;
        }

        for (int i = 0; i < PowerUpUnitReceiveEffects.Count; ++i)
        {
            PowerUpUnitReceiveEffects[i].Despawn();
            PowerUpUnitReceiveEffects[i] = null;
        }

        for (int i = 0; i < PowerUpIconReceiveEffects.Count; ++i)
        {
            PowerUpIconReceiveEffects[i].Despawn();
            PowerUpIconReceiveEffects[i] = null;
        }
    }

    /// <summary>
    /// Timeline without a chain: a 0.5 s wait, then 1.0 s, then icons and a further 1.0 s in state
    /// 3 before destruction, 2.5 s in all. With a chain, state 2 waits that 1.0 s and then checks
    /// the chain.
    /// </summary>
    private void Update()
    {
        ActTime += Time.deltaTime;

        switch(State)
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
                    // パワーアップアイコン表示時間
                    CreateIcon();
                    // SetWaitTime has no case for InPowerUpIcon, so WaitTime stays at the 1.0 s
                    // loaded for the receive wait.
                    SetWaitTime(WaitType.InPowerUpIcon);

                    if (ChainSkillCtrl == null || ChainSkillCtrl.IsNoSkillChain() == true)
                    {
                        // スキル終了待ち時間
                        ActTime = 0f;
                        // Jumps past the chain state. State 3 then destroys the object once the
                        // 1.0 s still in WaitTime has passed.
                        State = 3;
                    }
                    else
                    {
                        ActTime = 0f;
                        State++;
                    }
                }
                break;
            case (2):
                if (ActTime >= WaitTime)
                {
                    ActTime = 0f;
                    // With WaitTime zero, state 3 destroys the object on the first frame that no
                    // chain skill is running.
                    WaitTime = 0f;
                    if (ChainSkillCtrl != null)
                    {
                        ChainSkillCtrl.CheckSkillChain();
                    }
                    State++;
                }
                break;
            case (3):
                // Returning early lets ActTime keep counting while the chain runs.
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

    // 強攻態勢化の割合を設定
    private void SetReinforceAttackRatio(int id)
    {
        // The id comes from SelectTarget. The rate is set at Setting time, before any effect or
        // icon appears.
        DRPlayerManager.Inst.SetReinforceAttackRate(id, SkillReinforceAtkData.ReinforceMagnification);
    }

    private void SelectTarget()
    {
        TargetList = new List<DRCharacterCtrlBase>();
        if(SkillReinforceAtkData.IsUserOnly == true)
        {
            // 使用者だけを対象とする
            TargetList.Add(SkillUser);
            // When only the user is targeted, NowSortOrder is used as the id instead of a loop
            // index.
            SetReinforceAttackRatio(SkillUser.NowSortOrder);
        }
        else
        {
            // 味方を選出

            // 味方は常に5人居る
            for (int cnt = 0; cnt < DRPlayerManager.Inst.RefPlayerCtrls.Length; cnt++)
            {
                DRPlayerCtrl playerCtrl = DRPlayerManager.Inst.RefPlayerCtrls[cnt];
                if (playerCtrl == null)
                {
                    continue;
                }

                // Skips a unit whose class DRUtility.IsOverTargetClassLength rejects for the class
                // flag count, before the class flags are indexed.
                if (DRUtility.IsOverTargetClassLength(playerCtrl.UnitData.Class, SkillReinforceAtkData.TargetClassFlags.Length) == true)
                {
                    continue;
                }

                // Enum values are 1-based, so Element 1 and Class 1 read index 0.
                int checkEleIndex = (int)(playerCtrl.UnitData.Element) - 1;
                int checkClassIndex = (int)(playerCtrl.UnitData.Class) - 1;
                // And needs both the element and class flag set; any other condition type needs at
                // least one. Example: element flag set but class flag clear is skipped under And
                // and kept otherwise.
                if (SkillReinforceAtkData.ConditionType == DRData.EConditionType.And)
                {
                    if (SkillReinforceAtkData.TargetElementFlags[checkEleIndex] == false || SkillReinforceAtkData.TargetClassFlags[checkClassIndex] == false)
                    {
                        continue;
                    }
                }
                else
                {
                    if (SkillReinforceAtkData.TargetElementFlags[checkEleIndex] == false && SkillReinforceAtkData.TargetClassFlags[checkClassIndex] == false)
                    {
                        continue;
                    }
                }

                // 自分自身を含まない
                if (SkillReinforceAtkData.IsIncludeOneself == false)
                {
                    if (SkillUser == playerCtrl)
                    {
                        continue;
                    }
                }

                TargetList.Add(playerCtrl);
                // cnt, the slot index in RefPlayerCtrls, is passed as the id for the rate.
                SetReinforceAttackRatio(cnt);
            }
        }
    }

    /// <summary>スキル発動者のアニメーションを再生</summary>
    private void PlayAnimation()
    {
        DRConstant.AnimType animID = DRConstant.AnimType.Natual;
        switch (SkillReinforceAtkData.Motion)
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
        // Critical and normal casts spawn different send effects on the user.
        DRRecycleEffect effect = DRObjectRecycleManager.Inst.GetSkillEffect(IsCritical == true ? DRObjectRecycleManager.SkillEffectID.ReinforceAttackSkillSendCritical : DRObjectRecycleManager.SkillEffectID.ReinforceAttackSkillSendNormal);
        effect.Setup(DRTime.Group.PlayerUnit, SkillUser.MyTransform, SkillUser.MyTransform.position, SkillUser.MyTransform.rotation);
        // Setup receives the user's rotation, which is then overwritten by the shared skill effect
        // rotation and a unit scale.
        effect.MyTransform.localRotation = DRConstant.PlayerSkillEffectRotation;
        effect.MyTransform.localScale = new Vector3(1f, 1f, 1f);

        effect.Play(false);
        // Recorded so OnDestroy despawns it with the skill.
        PowerUpSendEffects.Add(effect);

        SysGame.Sound.PlaySE("SE_Btl_Skill_AttackUp", effect.Effect);
    }
 
    // 受け取りエフェクト
    private void CreateReceiveEffect()
    {
        // Plays once for the batch, before the per-target loop.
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

            // ↑アイコン下から出るエフェクト
            CreateIconReceiveEffect(cnt);

            // Each target shows a high-priority laugh face.
            TargetList[cnt].FacialAnimCtrl.PlayHighPriorityAnim(DRConstant.FacialAnimType.Laugh, 0.7f);
        }
    }

    // 強攻態勢化アイコン下部から出るエフェクト
    private void CreateIconReceiveEffect(int idx)
    {
        // Only a DRPlayerCtrl has FaceObjTrans, so other character types get no icon effect.
        DRPlayerCtrl player = TargetList[idx] as DRPlayerCtrl;
        if (player != null)
        {
            DRRecycleEffect iconReceiveEffect = DRObjectRecycleManager.Inst.GetSkillEffect(DRObjectRecycleManager.SkillEffectID.ReinforceAttackSkillIconReceive);
            iconReceiveEffect.Setup(DRTime.Group.PlayerUnit, player.FaceObjTrans, player.FaceObjTrans.position, player.FaceObjTrans.rotation);
            iconReceiveEffect.MyTransform.localScale = new Vector3(1f, 1f, 1f);
            iconReceiveEffect.Play(false);

            PowerUpIconReceiveEffects.Add(iconReceiveEffect);
        }
    }

    // アイコン
    private void CreateIcon()
    {
        // The foreach casts each entry to DRPlayerCtrl. Each target gets one attack-up icon
        // carrying its element, the duration, the magnification, the weakness flag and its sort
        // order.
        foreach (DRPlayerCtrl player in TargetList)
        {
            DRReinforceAttackManager.Inst.CreatePlayerReinforceAttackIcon(player.UnitData.Element, SkillReinforceAtkData.NumSeconds, SkillReinforceAtkData.ReinforceMagnification, SkillReinforceAtkData.IsWeakness, player.NowSortOrder);
        }

        // Receive effects and the target animation follow the icons in the same frame.
        CreateReceiveEffect();

        PlaySkillTargetAnim(DRConstant.AnimType.SkillInfluencePositive, true);
    }

    /// <summary>
    /// Critical and normal give the same values: 0.5 s, 1.0 s and 0 s. InPowerUpIcon has no case,
    /// so loading it keeps the current WaitTime.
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
        SkillReinforceAtkData = skill as DRData.DRDataActiveSkillActionPlayerReinforceAttack;

        // SelectTarget also sets the reinforce rates, so they take effect here. It must precede
        // chain setup, which receives TargetList.
        SelectTarget();

        PlayAnimation();

        // 送ったエフェクト再生時間
        SetWaitTime(WaitType.InSendEffect);

        // スキルチェーンの設定
        ChainSkillCtrl.Initialize(SkillUser, SkillReinforceAtkData.ActiveSkillList, TargetList, isBattleItemSkill, false);
    }
}
