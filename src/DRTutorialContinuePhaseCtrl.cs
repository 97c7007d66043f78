/*
 * Runs the tutorial's retry sequence as a five-state machine stepped from Update. Enabling puts
 * the machine in Wait, broadcasts OnTutorialContinueStarted, queues a one-button system popup
 * whose close sets IsRetry, and returns the active player to its base position. Wait goes to
 * CreateWave or straight to Continue depending on IsReCreateWave. Continue moves units back, calls
 * Continue on the player manager and may restart tutorial data. WaitWaitPhase then starts the wait
 * phase and parks the machine in Idle.
 */
using System.Collections.Generic;
using UnityEngine;
using static DRConstant;

public class DRTutorialContinuePhaseCtrl : DRPhaseCtrlBase {

    [UnityEngine.SerializeField]
    private DRBackgroundMove RefBgMove;

    protected DRStateMachine<DRTutorialContinuePhaseCtrl> StateMachine;
    protected List<DRState<DRTutorialContinuePhaseCtrl>> StateList;

    /// <summary>
    /// Set only by the popup's close callback and polled by Wait; it is cleared on each enable so a
    /// retry from an earlier run does not carry over.
    /// </summary>
    protected bool IsRetry = false;
    /// <summary>
    /// Not reset on enable, so a value set through IsReCreateWave stays for later runs; false makes
    /// Wait skip CreateWave and makes Continue run the deadline move instead.
    /// </summary>
    protected bool bReCreateWave = true;
    protected bool bRestartTutorialData = true;

    public bool IsReCreateWave {
        get { return bReCreateWave; }
        set { bReCreateWave = value; }
    }

    public bool IsRestartTutorialData {
        get { return bRestartTutorialData; }
        set { bRestartTutorialData = value; }
    }

    protected override void Start() {
        base.Start();
    }

    protected override void OnEnable() {
        base.OnEnable();

        InitializeStateMachine();
        // Wait leaves only once IsRetry is set, so the popup queued below gates the whole
        // sequence.
        StateMachine.ChangeState(StateList[(int)TutorialContinuePhaseState.Wait]);
        DRBattleUtility.Inst.BroadcastMessageForControllers("OnTutorialContinueStarted", SendMessageOptions.DontRequireReceiver);

        // Cleared after the state change but before any Update, so Wait's first poll sees false.
        IsRetry = false;
        CreateTutorialResetPopUp();

        DRPlayerCtrl ctrl = DRPlayerManager.Inst.ActivePlayerCtrl;
        if (ctrl != null) {
            ctrl.ReturnToBasePos(UnitMoveLineType.Prescribed);
        }
    }

    protected override void OnDisable() {
        base.OnDisable();
    }

    protected override void Update() {
        base.Update();
        StateMachine.Update();
    }

    /// <summary>
    /// Wired as the popup's OnCloseDelegate below.
    /// </summary>
    private void OnPushRetry() {
        IsRetry = true;
    }

    private void InitializeStateMachine() {
        if (StateMachine == null) {
            StateMachine = new DRStateMachine<DRTutorialContinuePhaseCtrl>(this);

            // ChangeState looks states up by casting TutorialContinuePhaseState to a list index,
            // so this order must match the enum values. The list is built once and reused across
            // enables, which is why states reset their own counters in Enter.
            StateList = new List<DRState<DRTutorialContinuePhaseCtrl>>();
            StateList.Add(new DRStateIdle());
            StateList.Add(new DRStateWait());
            StateList.Add(new DRStateCreateWave());
            StateList.Add(new DRStateContinue());
            StateList.Add(new DRWaitWaitPhase());
        }
    }

    private void CreateTutorialResetPopUp() {
        DRCommonPopUpMessageBox.Settings settings = DRPopUpUtility.GetDefaultPopupMessageBoxSettings();
        settings.NumberOfButtons = DRCommonPopUpUIBase.EButtonNumber.One;
        settings.Message = Localization.Get("TUTORIAL_RetryPopUpSetting");
        settings.Button1Text = "OK";
        settings.Button1Style = DRCommonPopUpFrameBase.EButtonStyle.Green;
        settings.BackButtonType = DRCommonPopUpUIBase.EBackKeyButtonType.Button1;
        settings.OnCloseDelegate = OnPushRetry;
        settings.PriorityLevel = DRCommonPopUpUIBase.EPriorityLevel.System;
        DRPopUpUtility.Add(settings);
    }

    #region ステート

    /// <summary>
    /// Overrides nothing, so the machine rests here until the next OnEnable sets Wait.
    /// </summary>
    private class DRStateIdle : DRState<DRTutorialContinuePhaseCtrl> {

        public DRStateIdle()
            : base((int)TutorialContinuePhaseState.Idle,
                    TutorialContinuePhaseState.Idle.ToString()) {
        }
    }

    private class DRStateWait : DRState<DRTutorialContinuePhaseCtrl> {

        public DRStateWait()
            : base((int)TutorialContinuePhaseState.Wait,
                    TutorialContinuePhaseState.Wait.ToString()) {
        }

        public override void Enter(DRTutorialContinuePhaseCtrl owner) {
            base.Enter(owner);
            DREnemyManager.Inst.SetCmdPlayerKill();
            DRPlayerManager.Inst.SetFaceAll(DRConstant.FacialAnimType.Cry);
        }

        public override void Update(DRTutorialContinuePhaseCtrl owner) {
            base.Update(owner);

            // Example: with IsReCreateWave at its default true, a retry runs Wait, then
            // CreateWave, then Continue; with it false, Wait goes straight to Continue.
            if (owner.IsRetry) {
                if (owner.bReCreateWave) {
                    owner.StateMachine.ChangeState(owner.StateList[(int)TutorialContinuePhaseState.CreateWave]);
                }
                else {
                    owner.StateMachine.ChangeState(owner.StateList[(int)TutorialContinuePhaseState.Continue]);
                }
            }
        }
    }

    private class DRStateCreateWave : DRState<DRTutorialContinuePhaseCtrl> {

        public DRStateCreateWave()
            : base((int)TutorialContinuePhaseState.CreateWave,
                    TutorialContinuePhaseState.CreateWave.ToString()) {
        }

        public override void Enter(DRTutorialContinuePhaseCtrl owner) {
            base.Enter(owner);
            DREnemyManager.Inst.ReCreateWave();
        }

        public override void Update(DRTutorialContinuePhaseCtrl owner) {
            base.Update(owner);

            // Stays here while IsReCreatingWave is true after the ReCreateWave call in Enter.
            if (DREnemyManager.Inst.IsReCreatingWave) {
                return;
            }

            owner.StateMachine.ChangeState(owner.StateList[(int)TutorialContinuePhaseState.Continue]);
        }
    }

    private class DRStateContinue : DRState<DRTutorialContinuePhaseCtrl> {

        private float WaitTime;
        private bool IsMove;

        public DRStateContinue()
            : base((int)TutorialContinuePhaseState.Continue,
                    TutorialContinuePhaseState.Continue.ToString()) {
        }

        public override void Enter(DRTutorialContinuePhaseCtrl owner) {
            base.Enter(owner);
            WaitTime = 0f;

            // Only for a kept wave: enemies and background get the same deadline from
            // DeadlineBackValue on UpEndCtrl.
            if (!owner.bReCreateWave) {
                // UpEndCtrlが取得できないとき → モブが０体→移動未完を判定できない
                if (DREnemyManager.Inst.UpEndCtrl == null) {
                    DREnemyManager.Inst.CheckWaveMove(true);
                }
                float deadLine = DRUtility.DeadlineBackValue(DREnemyManager.Inst.UpEndCtrl);
                DREnemyManager.Inst.SetDeadLineMoveCmd(deadLine);
                owner.RefBgMove.enabled = true;
                owner.RefBgMove.StartDeadLineMove(deadLine);
            }

            IsMove = true;
        }

        public override void Update(DRTutorialContinuePhaseCtrl owner) {
            base.Update(owner);

            if (IsMove) {
                // deltaTime accumulates until it exceeds 0.8, about 49 updates at 60 fps. On the
                // update that crosses it, the return moves are issued and that same update falls
                // through to the move check.
                if (WaitTime > 0.8f) {
                    DREnemyManager.Inst.SetDefaultPosMoveCmd();
                    DRPlayerManager.Inst.LineUp();
                    IsMove = false;
                }
                else {
                    WaitTime += UnityEngine.Time.deltaTime;
                    return;
                }
            }

            // 移動完了を待ち
            if (DREnemyManager.Inst.IsMoveDeadlineDefaultPosX) {
                return;
            }

            // Runs once, on the first update after the delay where IsMoveDeadlineDefaultPosX is
            // false; faces go from Cry back to Default.
            DRPlayerManager.Inst.Continue();
            DRPlayerManager.Inst.SetFaceAll(DRConstant.FacialAnimType.Default);
            DRBattleUtility.Inst.BroadcastMessageForControllers("OnTutorialContinueFinished", SendMessageOptions.DontRequireReceiver);

            if (owner.bRestartTutorialData) {
                DRTutorialUtility.RestartTutorial();
            }

            owner.StateMachine.ChangeState(owner.StateList[(int)TutorialContinuePhaseState.WaitWaitPhase]);
        }
    }

    private class DRWaitWaitPhase : DRState<DRTutorialContinuePhaseCtrl> {

        private int WaitFrame;

        public DRWaitWaitPhase()
            : base((int)TutorialContinuePhaseState.WaitWaitPhase,
                    TutorialContinuePhaseState.WaitWaitPhase.ToString()) {
        }

        public override void Enter(DRTutorialContinuePhaseCtrl owner) {
            base.Enter(owner);
            WaitFrame = 0;
        }

        public override void Update(DRTutorialContinuePhaseCtrl owner) {
            base.Update(owner);

            // Updates with WaitFrame 0, 1 and 2 only count up, so the wait phase starts on the
            // fourth Update after Enter. The menu buttons are disabled and the machine drops to
            // Idle at the same time.
            if (WaitFrame > 2) {
                DRPhaseManager.Inst.StartWaitPhase();
                DRBattleMenuButtonActiveCtrl.Inst.SetButtonActive(false);
                owner.StateMachine.ChangeState(owner.StateList[(int)TutorialContinuePhaseState.Idle]);
            }
            else {
                WaitFrame++;
            }
        }
    }

    #endregion
}
