/*
 * Sets up the wait phase's UI and per-player flags on enable, saves a resume point unless
 * resuming, and runs a three-state machine from Update. The handler methods set the public flags.
 * Idle watches them, and once the attack label flag is set, SkipDispAttacker hides enemy info and
 * asks the phase manager to start the player attack. Disabling hides the UI, re-enables the menu
 * buttons and returns the machine to Idle.
 */
using System.Collections.Generic;
using UnityEngine;
using static DRConstant;
using DRData;

public class DRWaitPhaseCtrl : DRPhaseCtrlBase {

    // インスペクタ設定
    public GameObject RefAttack;
    [SerializeField]
    protected GameObject RefFade;
    public GameObject RefEnemyInfo;
    public GameObject RefAttackDescriptionObj;

    protected DRStateMachine<DRWaitPhaseCtrl> StateMachine;
    protected List<DRState<DRWaitPhaseCtrl>> StateList;

    // 通常時のSkip利用可能化を判断するためのフラグ
    public bool CanSkipActive { get; set; }
    // 攻撃するボタンを押したことによるSkip利用可能化を判断するためのフラグ
    public bool CanStartAttackCharacterLabel { get; set; }
    // キャラクター名がフェードアウトするのが終わったことを検知するフラグ
    public bool FinishedTweenAttackCharacterLabel { get; set; }
    public bool FinishedAttackPlayerMove { get; set; }

    protected override void OnEnable() {
        const bool IS_TRUE = true;

        base.OnEnable();

        NGUITools.SetActive(RefPhaseUIObj, true);
        NGUITools.SetActive(RefAttack, false);

        if (RefAttackDescriptionObj != null) {
            // チュートリアル中は表示しない
            var tutorialData = DRDataManager.Instance.MiscManager;
            RefAttackDescriptionObj.SetActive(tutorialData.Tutorial.IsFinishedTutorial == IS_TRUE);
        }

        // The menu buttons go off here, but Idle's Enter turns them back on whenever Idle is
        // entered.
        DRBattleMenuButtonActiveCtrl.Inst.SetButtonActive(false);

        InitializeStateMachine();
        StateMachine.ChangeState(StateList[(int)WaitPhaseState.Idle]);

        // These are cleared after the switch to Idle but before any Update, so Idle's first check
        // can only act on CanSkipActive, which is not reset here and keeps its last value.
        FinishedAttackPlayerMove = false;
        FinishedTweenAttackCharacterLabel = false;
        CanStartAttackCharacterLabel = false;

        DRBattleUtility.Inst.BroadcastMessageForControllers("OnWaitStarted", SendMessageOptions.DontRequireReceiver);

        DRPlayerManager.Inst.ShowUnitSelectionUI(true);
        DRBattleItemManager.Inst.ShowBattleItemUI(true);

        DRBattleItemManager.Inst.SetHide(false);

        // 多重呼び出し防止
        foreach (DRPlayerCtrl refPlayerCtrl in DRPlayerManager.Inst.RefPlayerCtrls) {
            // Every player's shot flags and IsArivedForwerdZPos are cleared. Only players whose
            // ActiveTimeRecoverState is Stop get the selectable effect and the face icon fade-in.
            refPlayerCtrl.IsFirstShotEnd = false;
            refPlayerCtrl.IsShotChange = false;
            bool active = refPlayerCtrl.ActiveTimeRecoverState == DRPlayerCtrl.EActiveTimerRecoverState.Stop;
            refPlayerCtrl.SetDispSelectableEffect(active);
            if (active) {
                refPlayerCtrl.FadeInFaceIconColor();
            }
            refPlayerCtrl.IsArivedForwerdZPos = false;
        }

        ShowFade(true);

        DRPlayerManager.Inst.RefPlayerFaceIconCtrl.SetPhase(DRPlayerFaceIconCtrl.PhaseType.WaitPhase);
        // バトルの状態をセーブ（リトライスキップバトル中はセーブしない）
        if (!DRBattleResumeManager.IsResume) {
            DRBattleResumeManager.Save(BattleResumeType.WaitPhase);
        }
    }

    protected override void OnDisable() {
        base.OnDisable();

        NGUITools.SetActive(RefPhaseUIObj, false);

        DRBattleMenuButtonActiveCtrl.Inst.SetButtonActive(true);

        // The machine is reused across enables, so returning to Idle here leaves it at Idle for
        // the next enable.
        StateMachine.ChangeState(StateList[(int)WaitPhaseState.Idle]);

        if (DRPlayerManager.Inst != null) {
            DRPlayerManager.Inst.ShowUnitSelectionUI(false);
            DRPlayerManager.Inst.PlayHighlightTween(true, true);
        }

        DRBattleItemManager.Inst.ShowBattleItemUI(false);
    }

    protected override void Update() {
        base.Update();

        if (StateMachine != null) {
            StateMachine.Update();
        }

        // Runs every frame after the state update, even while StateMachine is still null.
        ChangeNextWaveState();
    }

    /// <summary>
    /// These three handlers only set flags; the states read them on their next Update.
    /// </summary>
    protected void OnPressedWaitAttackButton() {
        CanStartAttackCharacterLabel = true;
    }

    protected void OnFinishedWaitAttackPlayerMove() {
        FinishedAttackPlayerMove = true;
    }

    protected void OnFinishedWaitDispAttack() {
        FinishedTweenAttackCharacterLabel = true;
    }

    /// <summary>
    /// Toggles the RefFade object; OnEnable turns it on.
    /// </summary>
    public void ShowFade(bool show) {
        RefFade.SetActive(show);
    }

    private void InitializeStateMachine() {
        if (StateMachine == null) {
            StateMachine = new DRStateMachine<DRWaitPhaseCtrl>(this);

            // States are found by casting WaitPhaseState to a list index, so Idle, SkipActive and
            // SkipDispAttacker must sit at the indices of their enum values.
            StateList = new List<DRState<DRWaitPhaseCtrl>>();
            StateList.Add(new DRStateIdle());
            StateList.Add(new DRStateSkipActive());
            StateList.Add(new DRStateSkipDispAttacker());
        }
    }


    #region ステート

    private class DRStateIdle : DRState<DRWaitPhaseCtrl> {

        public DRStateIdle()
            : base((int)WaitPhaseState.Idle,
                    "Idle") {
        }

        public override void Enter(DRWaitPhaseCtrl owner) {
            base.Enter(owner);
            owner.RefEnemyInfo.SetActive(true);
            DRBattleMenuButtonActiveCtrl.Inst.SetButtonActive(true);
        }

        public override void Update(DRWaitPhaseCtrl owner) {
            base.Update(owner);

            // Both flags are checked on every Update, the attack flag second. A true CanSkipActive
            // moves to SkipActive, which has no exit of its own and stays until OnEnable or
            // OnDisable in this class resets the machine to Idle.
            if (owner.CanSkipActive) {
                owner.StateMachine.ChangeState(owner.StateList[(int)WaitPhaseState.SkipActive]);
            }

            if (owner.CanStartAttackCharacterLabel) {
                owner.StateMachine.ChangeState(owner.StateList[(int)WaitPhaseState.SkipDispAttacker]);
            }
        }
    }

    private class DRStateSkipActive : DRState<DRWaitPhaseCtrl> {

        public DRStateSkipActive()
            : base((int)WaitPhaseState.SkipActive,
                    "SkipActive") {
        }

        public override void Enter(DRWaitPhaseCtrl owner) {
            base.Enter(owner);
        }

        public override void Update(DRWaitPhaseCtrl owner) {
            base.Update(owner);
        }
    }

    private class DRStateSkipDispAttacker : DRState<DRWaitPhaseCtrl> {

        public DRStateSkipDispAttacker()
            : base((int)WaitPhaseState.SkipDispAttacker,
                    "DispAttacker") {
        }

        public override void Enter(DRWaitPhaseCtrl owner) {
            base.Enter(owner);
            // Both completion flags are forced true on entry, so the check in Update passes on its
            // first call instead of waiting for the move and label handlers.
            owner.FinishedTweenAttackCharacterLabel = true;
            owner.FinishedAttackPlayerMove = true;
        }

        public override void Update(DRWaitPhaseCtrl owner) {
            base.Update(owner);

            if (owner.FinishedTweenAttackCharacterLabel && owner.FinishedAttackPlayerMove) {
                // RefEnemyInfo is hidden after the change to Idle, whose Enter sets it active.
                owner.StateMachine.ChangeState(owner.StateList[(int)WaitPhaseState.Idle]);
                owner.RefEnemyInfo.SetActive(false);
                DRPhaseManager.Inst.StartPlayerAttack();
            }
        }
    }

    #endregion
}
