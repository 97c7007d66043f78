/*
 * Runs a one-shot enemy skill that puts a status penalty on player characters and presents it on
 * screen. Update drives a timer through three states. In the first, once the wait ends, it plays
 * the user's animation and applies the penalty: targets, icons, venom field, name label, aura,
 * time stop and gray filter. After one second it shows the description label. After 1.5 more
 * seconds it restores the collider, time scale and static-skill flags, fades the filter out and
 * destroys itself. PenaltySkill, set by Setting, is read by the penalty steps and by Initialize on
 * resume, so Setting has to run first.
 */
using UnityEngine;
using System.Collections.Generic;



public class DREnemySkillPenalty : DREnemySkillBase
{
    [SerializeField] private GameObject RefNameLabelPf;
    [SerializeField] private GameObject RefDescriptionLabelPf;
    /// <summary>
    /// Prefab for the screen dimming shown while time is stopped; CreateGrayFilter reads its
    /// TweenAlpha without a null check, so the prefab must carry one.
    /// </summary>
    [SerializeField] private GameObject RefGrayFilterPf;

    /// <summary>
    /// Stays null unless SetTimeStop(true) created the filter; EndState checks it before fading
    /// out.
    /// </summary>
    private GameObject GrayFilterObj;
    private TweenAlpha TwAlpha;
    private EActionState ActState;
    /// <summary>
    /// Penalty data stored by Setting; its type picks the venom path and its name and description
    /// fill the labels.
    /// </summary>
    private DRData.DRDataEnemyPenaltySkill PenaltySkill;



    /// <summary>
    /// Every early return skips both the timer and the state switch, so the presentation freezes
    /// while another static skill runs, active time is paused, or an element-change invocation is
    /// counted.
    /// </summary>
    private void Update()
    {
        if (IsOtherStaticSkill)
        {
            return;
        }

        if (DRPlayerManager.Inst.PauseActiveTime)
        {
            return;
        }

        // enemy神技挂二重がけに対応していないため、もし起動している場合は、処理を抜ける
        if (DREnemyManager.Inst.InvocationElementChangeCount > 0)
        {
            return;
        }

        // ActTime grows only during the Active phase.
        if (!DRPlayerManager.Inst.PauseActiveTime &&
             DRPhaseManager.Inst.NowPhase == DRConstant.PhaseType.Active &&
             DRPhaseManager.Inst.NowPhase != DRConstant.PhaseType.Deadline &&
             DRPhaseManager.Inst.NowPhase != DRConstant.PhaseType.Continue)
        {
            ActTime += DeltaTime;
        }

        switch (ActState)
        {
            case EActionState.BeginState:

                // Initialize leaves WaitTime at 0, so the first Update that passes the guards
                // starts the skill at once, since 0 >= 0.
                if (ActTime >= WaitTime)
                {
                    PlayAnimation();
                    ActivatePenalty();

                    // The fixed one-second wait before the description label replaces the clip
                    // length that PlayAnimation just stored.
                    ActTime = 0.0f;
                    WaitTime = 1.0f;
                    ActState = EActionState.ActiveState;
                    // Hides the active slider for the rest of the presentation; EndState shows it
                    // again.
                    DRPlayerManager.Inst.RefActiveSliderCtrl.Show(false);
                }
                break;

            case EActionState.ActiveState:

                // 状態異常アイコンが出てからテキストが出るように。
                if (ActTime >= WaitTime)
                {
                    CreateSkillDescriptionLabel();
                    ActTime = 0.0f;
                    WaitTime = 1.5f;
                    ActState = EActionState.EndState;
                }
                break;

                // テキストが表示し終わった後、時間を進め演出を終了させる。
            case EActionState.EndState:
                if (ActTime >= WaitTime)
                {
                    DRPlayerManager.Inst.RefActiveSliderCtrl.Show(true);

                    // Turns off the collider that ActivatePenalty enabled.
                    SetColliderEnable(false);

                    if (GrayFilterObj != null)
                    {
                        // Swaps the tween's from and to values and replays it, so the same
                        // TweenAlpha that faded the filter in now fades it back out.
                        float tmp = TwAlpha.from;
                        TwAlpha.from = TwAlpha.to;
                        TwAlpha.to = tmp;
                        TwAlpha.ResetToBeginning();
                        TwAlpha.Play();

                        // 1.6f(演出にかかる時間) + 0.4f = 2.0f
                        Destroy(GrayFilterObj, 2.0f);
                    }

                    // SetTimeStop(false) sets the mode to None again, restores scale 1.0 on the
                    // five time groups and resets every appeared enemy's layers.
                    DREnemyManager.Inst.SkillTimeStopMode = DRConstant.EnemySkillTimeStopMode.None;
                    SetTimeStop(isStop: false);
                    DREnemyManager.Inst.IsUseStaticSkill = false;
                    Destroy(this.gameObject);
                }
                break;
        }

    }

    /// <summary>
    /// States only move forward, Begin to Active to End, and each change resets ActTime to 0.
    /// </summary>
    private enum EActionState
    {
        BeginState,
        ActiveState,
        EndState,
    }

    /// <summary>
    /// WaitTime is read from the clip that PlaySkillUserAnim just started, looked up by the
    /// animation controller's current name.
    /// </summary>
    private void PlayAnimation()
    {
        SysGame.Sound.PlayVoiceEnemy("VO_Enm_Skill", SkillUser.RefModelObject, SkillUser.EnemyUnitData, SkillUser.EnemyBattleInfo.EnemyUnit.SortOrder);
        DRConstant.AnimType Anim = DRConstant.AnimType.SkillActionSupport;

        PlaySkillUserAnim(Anim, true);

        WaitTime = SkillUser.AnimCtrl.RefAnim[SkillUser.AnimCtrl.NowAnimName].length;
    }

    /// <summary>
    /// Creates the filter and starts its fade-in; EndState later reverses the same tween.
    /// </summary>
    private void CreateGrayFilter()
    {
        GrayFilterObj = DRUtility.Instantiate(RefGrayFilterPf, DRBattleUtility.Inst.RefTemp2DMiddleObj.transform);
        TwAlpha = GrayFilterObj.GetComponent<TweenAlpha>();
        TwAlpha.Play();
    }

    /// <summary>
    /// If the parent has no collider, the call does nothing.
    /// </summary>
    private void SetColliderEnable(bool isEnable)
    {
        if (transform.parent.collider == null)
        {
            return;
        }

        transform.parent.collider.enabled = isEnable;
    }

    /// <summary>
    /// Applies one scale to the player shot, player unit, enemy shot, item and other groups and
    /// records the mode. The EnemyUnit group is not among them. Any mode other than None relayers
    /// the skill user to the front.
    /// </summary>
    private void SetTimeStop(float spd, DRConstant.EnemySkillTimeStopMode stopMode)
    {
        // 弾速度を0.0fにする。
        DRTime.SetTimeScale(DRTime.Group.PlayerShot, spd);

        // プレイヤーの移動速度を止める。
        DRTime.SetTimeScale(DRTime.Group.PlayerUnit, spd);

        // 敵の弾速度を0.0fにする。
        DRTime.SetTimeScale(DRTime.Group.EnemyShot, spd);

        // プレイヤー、敵の弾以外のアイテム等のTimeScaleを止める。
        DRTime.SetTimeScale(DRTime.Group.Item, spd);

        // 全てのOtherで動くものの速度を止める。
        DRTime.SetTimeScale(DRTime.Group.Other, spd);

        DREnemyManager.Inst.SkillTimeStopMode = stopMode;

        SetLayer(isStop: stopMode != DRConstant.EnemySkillTimeStopMode.None);
    }

    /// <summary>
    /// true maps to scale 0 with SpecialAtk plus a new gray filter; false maps to scale 1 with mode
    /// None and no filter work.
    /// </summary>
    private void SetTimeStop(bool isStop)
    {
        float spd = isStop ? 0.0f : 1.0f;

        if (!isStop)
        {
            SetTimeStop(spd, DRConstant.EnemySkillTimeStopMode.None);
            return;
        }

        SetTimeStop(spd, DRConstant.EnemySkillTimeStopMode.SpecialAtk);

        if (isStop)
        {
            CreateGrayFilter();
        }
    }


    /// <summary>
    /// On stop, only the skill user is lifted: it ignores the time scale, and its model and HP
    /// slider move to window layers. On restart, every appeared enemy is reset, not just the user,
    /// and null entries or controllers are skipped.
    /// </summary>
    private void SetLayer(bool isStop)
    {
        if (isStop)
        {
            SkillUser.IsIgnoreTimeScale = true;

            // 敵ウィンドウをブルーム化画面の後ろに表示させないために、敵ウィンドウ用レイヤに設定
            DRUtility.SetLayer(SkillUser.HpSlider.transform, (int)DRConstant.LayerType.EnemyWindowIcon);
            SetLayer(SkillUser.ModelTrans, true);
        }
        else
        {
            foreach (DREnemyManager.EnemyCtrlInfo enemyCtrlInfo in DREnemyManager.Inst.WaveInfo.AppearedInfos)
            {
                if (enemyCtrlInfo == null)
                {
                    continue;
                }

                if (enemyCtrlInfo.Ctrl == null)
                {
                    continue;
                }

                enemyCtrlInfo.Ctrl.IsIgnoreTimeScale = false;
                SetLayer(enemyCtrlInfo.Ctrl.ModelTrans, false);
                DRUtility.SetLayer(enemyCtrlInfo.Ctrl.HpSlider.transform, (int)DRConstant.LayerType.EnemyWindow);
            }
        }
    }


    /// <summary>
    /// SelectTarget must fill PenaltyTarget before CreatePenaltyIcon reads it. A Venom penalty
    /// creates the field; any other type calls DestroyVenomObject instead.
    /// </summary>
    private void ActivatePenalty()
    {
        SelectTarget();
        CreatePenaltyIcon();

        // 状態異常になった主人公レベルラベルの表示を切り替える処理の開始
        DRPlayerManager.Inst.RefPlayerLevelLabelCtrl.StartLevelLabelSwich();

        // 毒スキルの場合は、猛毒フィールドを設置
        if (PenaltySkill.PenaltyType == DRData.EPenaltyType.Venom)
        {
            DRPlayerPenaltyManager.Inst.CreateVenomObject(PenaltySkill);
        }
        else
        {
            DRPlayerPenaltyManager.Inst.DestroyVenomObject();
        }

        CreateSkillNameLabel();
        SysGame.Sound.PlaySE("SE_Btl_Skill_Penalty_Start", SkillUser.RefModelObject);

        // The aura effect runs on the EnemyUnit time group, except that a null group is passed
        // when the user is using a counter skill.
        DRTime.Group? Is3DGraphicsTimeGroup = DRTime.Group.EnemyUnit;
        if (SkillUser.IsUseCounterSkill)
        {
            Is3DGraphicsTimeGroup = null;
        }
        DRRecycleEffect effect = DRObjectRecycleManager.Inst.GetSkillEffect(DRObjectRecycleManager.SkillEffectID.EnemyElementChange);
        effect.Setup(
            Is3DGraphicsTimeGroup
            , SkillUser.MyTransform
            , SkillUser.MyTransform.position
            , Quaternion.Euler(new Vector3(360.0f - DRConstant.EnemyRotation.eulerAngles.x, 0.0f, 0.0f)));
        effect.SetLayer(11);
        effect.Play(false);

        // The particle start size is multiplied by a factor taken from the enemy's size. The start
        // colour is set to NothingColor, the same value the labels start with.
        float size = DRUtility.GetEnemySpAttackAuraSize(SkillUser.EnemyUnitData.Size);
        foreach (ParticleSystem ps in effect.ParticleSystems)
        {
            ps.startSize *= size;
            ps.startColor = DRConstant.NothingColor;
        }

        // Time stops only after the effect is set up. The manager's IsUseStaticSkill is then set
        // from this skill, and the venom controller checks that flag to suspend itself.
        SetTimeStop(true);
        SetColliderEnable(true);
        DREnemyManager.Inst.IsUseStaticSkill = IsStaticSkill;
    }



    /// <summary>
    /// Walks PenaltyTarget by index. A true slot gets an icon and a false one has its icon removed,
    /// so the icons match the latest selection.
    /// </summary>
    private void CreatePenaltyIcon()
    {
        DRPlayerPenaltyManager ppMng = DRPlayerPenaltyManager.Inst;
        for (int i = 0; i < ppMng.PenaltyTarget.Length; i++)
        {
            if (ppMng.PenaltyTarget[i])
            {
                ppMng.CreatePlayerPenaltyIcon(i);
            }
            else
            {
                ppMng.DestroyPenaltyIcon(i);
            }
        }
    }

    /// <summary>
    /// Places the label vertically through the label manager, passing whether the user stands in
    /// front (local z below 0) and whether this is a counter.
    /// </summary>
    private void CreateSkillNameLabel()
    {
        // ラベルを生成。
        GameObject go = Create(DrawPlace.Draw2DMiddle
                              , RefNameLabelPf
                              , DRBattleUtility.Inst.RefSkillStartPopParentObj.transform
                              , Side.None);

        DREnemySkillNameLabelComponent skillNameLabelComp = go.GetComponent<DREnemySkillNameLabelComponent>();
        Transform tf = go.transform;

        // ラベルの位置を区画移動に応じて調整。
        tf.localPosition = new Vector3(x: 0.0f
                                      , y: DREnemySkillNameLabelManager.Inst.GetLabelPosY(label: go
                                                                                         , isFront: SkillUser.MyTransform.localPosition.z < 0.0f
                                                                                         , isUseCounter: IsCounter)
                                      , z: 0.0f);

        // ラベルをセット
        skillNameLabelComp.RefSkillNameLabel.text = PenaltySkill.Name;
        skillNameLabelComp.RefSkillNameLabel.color = DRConstant.NothingColor; // 状態異常アイコンが出てから出るように
    }


    /// <summary>
    /// Clears all name labels, then centres the description. Literal backslash-n pairs in the data
    /// become real line breaks, so data reading A\nB shows A and B on two lines.
    /// </summary>
    private void CreateSkillDescriptionLabel()
    {
        // ラベルを生成。
        GameObject go = Create(DrawPlace.Draw2DMiddle
                               , RefDescriptionLabelPf
                               , DRBattleUtility.Inst.RefSkillStartPopParentObj.transform
                               , Side.None);

        DREnemySkillDescriptionLabelComponent skillDescriptionLabelComp = go.GetComponent<DREnemySkillDescriptionLabelComponent>();
        Transform tf = go.transform;

        DREnemySkillNameLabelManager.Inst.ClearAllLabel();

        // ラベルの位置を区画移動に応じて調整。
        tf.localPosition = new Vector3(x: 0.0f
                                      , y: DREnemySkillNameLabelManager.Inst.GetCenterPosition(label: go)
                                      , z: 0.0f);

        // ラベルをセット
        skillDescriptionLabelComp.RefSkillDescriptionLabel.text = PenaltySkill.Description.Replace("\\n", "\n");
        skillDescriptionLabelComp.RefSkillDescriptionLabel.color = DRConstant.NothingColor; // 状態異常アイコンが出てから出るように
    }

    /// <summary>
    /// Rebuilds TargetList and PenaltyTarget by player index. A player is targeted unless its
    /// support skill reports this penalty type as invalid, so if slot 1 resists, slot 1 is false
    /// and skipped. Slots with a null controller are not written and keep their earlier value.
    /// </summary>
    private void SelectTarget()
    {
        TargetList = new List<DRCharacterCtrlBase>();
        for (int i = 0; i < DRPlayerManager.Inst.RefPlayerCtrls.Length; i++)
        {
            DRPlayerCtrl pCtrl = DRPlayerManager.Inst.RefPlayerCtrls[i];

            if (pCtrl == null)
            {
                continue;
            }
            bool val = !pCtrl.SupportSkillCtrl.CheckInvalidPenalty((int)PenaltySkill.PenaltyType);
            DRPlayerPenaltyManager.Inst.PenaltyTarget[i] = val;

            if (val)
            {
                TargetList.Add(pCtrl); // 状態異常状態にする主人公
            }
        }
    }

    /// <summary>
    /// Hands null skill data and true to the base Setting and keeps the penalty data.
    /// </summary>
    public void Setting(DREnemyCtrlBase user,
                        DRData.DRDataEnemyPenaltySkill penaltySkill)
    {
        // TargetListは順番などの都合上、このクラスが生成されて以降にセットしなければならない。
        base.Setting(null, user, true);
        PenaltySkill = penaltySkill;
    }

    /// <summary>
    /// Resets the timer so the first eligible Update starts the presentation. On resume, the
    /// targets, icons, level label and venom field are rebuilt without animation, labels or time
    /// stop, and the object destroys itself at once. A non-Venom resume does not call
    /// DestroyVenomObject.
    /// </summary>
    public override void Initialize(bool isResume = false)
    {
        ActTime = 0.0f;
        WaitTime = 0.0f;
        ActState = EActionState.BeginState; // 初期化

        if (isResume)
        {
            SelectTarget();
            CreatePenaltyIcon();

            // 状態異常になった主人公レベルラベルの表示を切り替える処理の開始
            DRPlayerManager.Inst.RefPlayerLevelLabelCtrl.StartLevelLabelSwich();

            // 毒スキルの場合は、猛毒フィールドを設置
            if (PenaltySkill.PenaltyType == DRData.EPenaltyType.Venom)
            {
                DRPlayerPenaltyManager.Inst.CreateVenomObject(PenaltySkill);
            }

            Destroy(this.gameObject);
        }
    }
}
