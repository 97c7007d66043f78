/*
 * Shows the lead-in for an enemy active skill. For a special-attack type, it stops time, adds a
 * gray filter and lifts the user in front, then plays the support animation and waits for its
 * length. It destroys itself after that wait, when the user dies, or when UseSkill becomes null.
 * OnDestroy is where the collider, time stop, static flag, slider and filter are released, so
 * every exit restores them. While DRTime is paused, Update swaps the stopped-time layers back out
 * and reapplies them on unpause.
 */
using UnityEngine;



public class DREnemySkillPrevAction : DREnemySkillBase
{
    [SerializeField] private GameObject RefGrayFilterPf;

    /// <summary>
    /// Cast from the base SkillData in Initialize; its Type decides whether time stops and whether
    /// an animation plays.
    /// </summary>
    private DRData.DRDataActiveSkillActionEnemy UseSkillData;
    private GameObject GrayFilterObj;
    private TweenAlpha TwAlpha;
    private EActionState ActState;
    /// <summary>
    /// True while the stopped-time layers are applied. Initialize sets it, and Update flips it on
    /// each pause change, but only for static skills.
    /// </summary>
    private bool LayerSwitch;

    private enum EActionState
    {
        BeginState,
        ActiveState,
        EndState,
    }



    private void Update()
    {
        // This toggle runs before every early return, so it keeps tracking pause changes even
        // while another static skill holds this one.
        if (DRTime.Paused)
        {
            if (LayerSwitch && IsStaticSkill) // ポーズ切り替え
            {
                SetLayer(isStop: false);
                LayerSwitch = false;
            }
        }
        else
        {
            if (!LayerSwitch && IsStaticSkill) // ポーズ切り替え
            {
                SetLayer(isStop: true);
                LayerSwitch = true;
            }
        }

        // すでにスキルを使う準備、使っているスタティックスキルが存在時は更新をしない。
        if (IsOtherStaticSkill)
        {
            return;
        }

        if (DRPlayerManager.Inst.PauseActiveTime)
        {
            return;
        }

        // A dead user jumps straight to EndState, and the switch below destroys the object in this
        // same frame.
        if (IsDeadSkillUser)
        {
            ActState = EActionState.EndState;
        }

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

                // UseSkill becoming null cancels the lead-in from either waiting state.
                if (SkillUser.UseSkill == null)
                {
                    ActState = EActionState.EndState;
                    break;
                }

                // WaitTime is 0 after Initialize, so this fires on the first eligible frame. For a
                // type that is not a special attack, WaitTime stays 0 and ActiveState also ends on
                // the next frame.
                if (ActTime >= WaitTime)
                {
                    PlayAnimation();

                    ActTime = 0.0f;
                    ActState = EActionState.ActiveState;
                }
                break;

            case EActionState.ActiveState:

                if (SkillUser.UseSkill == null)
                {
                    ActState = EActionState.EndState;
                    break;
                }

                if (ActTime >= WaitTime)
                {
                    ActTime = 0.0f;
                    ActState = EActionState.EndState;
                }
                break;

            case EActionState.EndState:
                // Destroying the object triggers OnDestroy, which does the cleanup.
                Destroy(this.gameObject);
                break;
        }
    }


    // 発動中に死んだ際の保険
    private void OnDestroy()
    {
        // Runs on both the normal end and an early destroy. Time stop, slider and flags are
        // restored only when the skill was marked static.
        SetColliderEnable(false);

        if (IsStaticSkill) // 神技
        {
            SetTimeStop(false);
            DREnemyManager.Inst.IsUseStaticSkill = false;
            DREnemyManager.Inst.SkillTimeStopMode = DRConstant.EnemySkillTimeStopMode.None;
            DRPlayerManager.Inst.RefActiveSliderCtrl.Show(true);
        }

        if (GrayFilterObj != null)
        {
            // Reverses the tween's from and to values so the filter fades back out before its
            // delayed destroy.
            float tmp = TwAlpha.from;
            TwAlpha.from = TwAlpha.to;
            TwAlpha.to = tmp;
            TwAlpha.ResetToBeginning();
            TwAlpha.Play();

            // 1.6f(演出にかかる時間) + 0.4f = 2.0f
            Destroy(GrayFilterObj, 2.0f);
        }
    }

    /// <summary>
    /// Only special attacks animate, and WaitTime becomes the clip length. Other types leave
    /// WaitTime at 0.
    /// </summary>
    private void PlayAnimation()
    {
        // プレイヤーに対してアクションを起こすタイプに
        if (UseSkillData.Type == DRData.EEnemySkillType.SpecialAttack)
        {
            DRConstant.AnimType Anim = DRConstant.AnimType.SkillActionSupport;

            PlaySkillUserAnim(Anim, true);

            // 演出のアニメーションのフレーム数から演出時間を設定
            WaitTime = SkillUser.AnimCtrl.RefAnim[SkillUser.AnimCtrl.NowAnimName].length;
        }
    }

    private void CreateGrayFilter()
    {
        GrayFilterObj = DRUtility.Instantiate(RefGrayFilterPf, DRBattleUtility.Inst.RefTemp2DMiddleObj.transform);
        TwAlpha = GrayFilterObj.GetComponent<TweenAlpha>();
        TwAlpha.Play();
    }

    private void SetColliderEnable(bool isEnable)
    {
        if (transform.parent.collider == null)
        {
            return;
        }

        transform.parent.collider.enabled = isEnable;
    }

    /// <summary>
    /// Sets one scale on five groups; the EnemyUnit group is left running. Any mode other than None
    /// lifts the user's layers, and None restores every enemy.
    /// </summary>
    private void SetTimeStop(float spd,
                             DRConstant.EnemySkillTimeStopMode stopMode)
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
    /// Only SpecialAttack stops time. It also marks the skill static, which Initialize publishes to
    /// the manager right after. Other types change nothing here.
    /// </summary>
    private void SetTimeStop(bool isStop)
    {
        float spd = isStop ? 0.0f : 1.0f;

        if (!isStop)
        {
            SetTimeStop(spd, DRConstant.EnemySkillTimeStopMode.None);
            return;
        }

        // プレイヤーに対してアクションを起こすタイプ
        if (UseSkillData.Type == DRData.EEnemySkillType.SpecialAttack)
        {
            Debug.Log("DREnemySkillPrevAction SetTimeStop");
            IsStaticSkill = true; // 神技
            SetTimeStop(spd, DRConstant.EnemySkillTimeStopMode.SpecialAtk);
            if (isStop && !IsCounter) // counter時はグレーフィルタを生成しない。
            {
                CreateGrayFilter();
            }
            return;
        }
    }

    /// <summary>
    /// Swaps the middle and default UI panels for unfocused enemy skill icons, depending on the
    /// direction. On stop, the user ignores the time scale, its model is raised, shield icons get
    /// SetLayerEnemyIcon(false), and a visible skill icon moves to the foreground panel. On
    /// restart, appeared and escaping enemies are reset, and auras return to the Ground layer.
    /// </summary>
    private void SetLayer(bool isStop)
    {
        DREnemyManager enemyMng = DREnemyManager.Inst;

        // ポーズ中(isStop==true)は手前と奥のレイヤーを入れ替える
        UIPanel foreground = isStop ? DRBattleUtility.Inst.Ref2DMiddleUIPanel
                                    : DRBattleUtility.Inst.Ref2DDefaultUIPanel;
        UIPanel background = isStop ? DRBattleUtility.Inst.Ref2DDefaultUIPanel
                                    : DRBattleUtility.Inst.Ref2DMiddleUIPanel;
        Transform iconParent = isStop ? DRBattleUtility.Inst.RefTemp2DDefaultObj.transform
                                      : enemyMng.RefSkillCountersParentTrans;

        DRBattleUtility.Inst.SwitchUnfocusedEnemySkillIconLayer(SkillUser, iconParent, foreground, background);

        if (isStop)
        {
            SkillUser.IsIgnoreTimeScale = true;
            SetLayer(SkillUser.ModelTrans, true);

            DRShieldSkillManager.Inst.SetLayerEnemyIcon(false);

            if (SkillUser.SkillIconAnim != null && SkillUser.SkillIconAnim.gameObject.activeSelf)
            {
                SkillUser.SkillIconAnim.SetLayer(DRBattleUtility.Inst.RefTemp2DForegroundObj.transform
                                               , DRBattleUtility.Inst.Ref2DMiddleUIPanel
                                               , DRBattleUtility.Inst.Ref2DForegroundUIPanel);
            }
        }
        else
        {
            // 神技が直前まで使われていたキャラのレイヤーを変更する。
            foreach (DREnemyManager.EnemyCtrlInfo aInfo in enemyMng.WaveInfo.AppearedInfos)
            {
                if (aInfo == null)
                {
                    continue;
                }

                if (aInfo.Ctrl == null)
                {
                    continue;
                }

                aInfo.Ctrl.IsIgnoreTimeScale = false;
                SetLayer(aInfo.Ctrl.ModelTrans, false);
                if (aInfo.Ctrl.SpAttackAuraEffectObj != null)
                {
                    aInfo.Ctrl.SpAttackAuraEffectObj.SetLayer((int)DRConstant.LayerType.Ground);
                }
            }

            // Escaping enemies are kept in a separate list from AppearedInfos, so they need their
            // own reset.
            if (enemyMng.WaveInfo.EscapeInfos.Count > 0)
            {
                for (int i = 0; i < enemyMng.WaveInfo.EscapeInfos.Count; i++)
                {
                    DREnemyCtrlBase ctrl = enemyMng.WaveInfo.EscapeInfos[i];
                    ctrl.IsIgnoreTimeScale = false;
                    if (ctrl.SkillIconAnim != null)
                    {
                        ctrl.SkillIconAnim.SetLayer(iconParent, foreground, background);
                    }
                    SetLayer(ctrl.ModelTrans, false);
                }
            }

            // スキルアイコンを手前に
            if (SkillUser.SkillIconAnim != null && SkillUser.SkillIconAnim.gameObject.activeSelf)
            {
                // Puts a visible user skill icon back under the counters parent, with the
                // foreground and middle panels swapped back.
                SkillUser.SkillIconAnim.SetLayer(enemyMng.RefSkillCountersParentTrans
                                               , DRBattleUtility.Inst.Ref2DForegroundUIPanel
                                               , DRBattleUtility.Inst.Ref2DMiddleUIPanel);
            }
        }
    }

    private void CreateEffect()
    {
    }

    public void Setting(DRData.DRDataActiveSkillEnemy activeSkill,
                        DRCharacterCtrlBase user)
    {
        // Keeps only the skill's action, cast to the enemy action type, as base SkillData; false
        // is passed as the third argument.
        DRData.DRDataActiveSkillActionEnemy skillAction = activeSkill.Action as DRData.DRDataActiveSkillActionEnemy;
        base.Setting(skillAction, user, false);
    }

    public override void Initialize(bool isResume = false)
    {
        // Casts the SkillData stored by Setting, so Setting must run first.
        UseSkillData = (DRData.DRDataActiveSkillActionEnemy)SkillData;
        WaitTime = 0.0f;
        ActState = EActionState.BeginState; // 初期化
        // Starts as true, matching the layers that SetTimeStop(true) applies below for a special
        // attack.
        LayerSwitch = true;

        // 要求：神技時間停止をしておいて、先に赤色のアニメーションを見せてから、再度時間を動かし神技を見せるようにしたい
        if (!SkillUser.IsResumeSkillIconAmountPro)
        {
            // Skipped when the user is resuming its skill icon, which leaves time, the static flag
            // and the slider untouched; the collider is still enabled below.
            SetTimeStop(true);
            // Read after SetTimeStop(true), which sets IsStaticSkill for special attacks, so the
            // manager flag follows this skill's type.
            DREnemyManager.Inst.IsUseStaticSkill = IsStaticSkill;
            DRPlayerManager.Inst.RefActiveSliderCtrl.Show(false);
        }

        SetColliderEnable(true);
        CreateEffect();
    }
}
