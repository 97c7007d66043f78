/*
 * Runs the battle's active phase as a small state machine with six states, built once and kept in
 * a list indexed by EState. OnEnable resets the attack flags and enters the attack state, and
 * Update ticks the current state each frame. States hand off by reaching into the owner's list,
 * setting fields on the target state (TransitionTo, SkillCaster, BattleItemCtrl) and then calling
 * ChangeState. Most paths end in the line-up state, whose TransitionTo value decides whether
 * control passes to the wait, fever, next-wave or interval phase through DRPhaseManager. Each
 * state's Enter sets per-group DRTime scales to freeze or release parts of the scene.
 */
using UnityEngine;
using System.Collections.Generic;

public class DRActivePhaseCtrl : DRPhaseCtrlBase
{
    [SerializeField]
    protected GameObject RefFade;

    /// <summary>
    /// Set to true by OnFinishedAttackByAttackPhase and reset in OnEnable; the attack state's
    /// Update reads it to fall back to the waiting line-up.
    /// </summary>
    public bool FinishedAttack { get; protected set; }
    /// <summary>
    /// Set to true only by OnFinishedDispAttack and cleared in OnEnable.
    /// </summary>
    public bool FinishedDispTweenLabel { get; protected set; }

    /// <summary>
    /// Created lazily by InitializeStateMachine, so it stays null until OnEnable or
    /// OnFeverSoulSpawned runs; Update skips it while null.
    /// </summary>
    protected DRStateMachine<DRActivePhaseCtrl> _stateMachine;
    /// <summary>
    /// Entries are indexed with (int)EState, so the order they are added in InitializeStateMachine
    /// must match the enum values exactly.
    /// </summary>
    protected List<DRState<DRActivePhaseCtrl>> _stateList;

    /// <summary>
    /// Added as a component on first InitSkillCutin call; OnFinishScene tears its materials and
    /// object down.
    /// </summary>
    public DRSkillCutinCreator SkillCutin { get; protected set; }

    public void ShowFade(bool show)
    {
        RefFade.SetActive(show);
    }

    /// <summary>
    /// Fills the shared skill-select state before entering it: a null battleItemCtrl means the
    /// unit's own active skill, and activeTransition records whether cancel or cast should return
    /// to the attack state. Needs the state list to exist already.
    /// </summary>
    public void TransitionToPlayerSkill(DRPlayerCtrl playerCtrl, bool activeTransition, DRBattleItemCtrl battleItemCtrl = null)
    {
        var state = (_stateList[(int)EState.PlayerSkillSelect] as DRStatePlayerSkillSelect);
        state.SkillCaster = playerCtrl;
        state.TransitionToActive = activeTransition;
        state.BattleItemCtrl = battleItemCtrl;
        _stateMachine.ChangeState(state);
    }

    /// <summary>
    /// Enters line-up in wait mode, which freezes every time group except player units and switches
    /// to the wait phase once all units are idle.
    /// </summary>
    public void ActivePlayerSelect()
    {
        var state = (_stateList[(int)EState.PlayerLineUp] as DRStatePlayerLineUp);
        state.TransitionTo = DRStatePlayerLineUp.ETransitionTo.ExternalWait;
        _stateMachine.ChangeState(state);
        DRPlayerManager.Inst.RefPlayerFaceIconCtrl.SetPhase(DRPlayerFaceIconCtrl.PhaseType.WaitPhase);
    }

    protected override void Start()
    {
        base.Start();
    }

    /// <summary>
    /// Only tears the cut-in down when InitSkillCutin has created it.
    /// </summary>
    private void OnFinishScene()
    {
        if (SkillCutin)
        {
            SkillCutin.DestroyMaterials();
            SkillCutin.DestroyObject();
        }
        ShowFade(false);
    }

    protected override void OnEnable()
    {
        base.OnEnable();

        NGUITools.SetActive(RefPhaseUIObj, true);

        FinishedAttack = false;
        FinishedDispTweenLabel = false;

        // Because the machine is built only once, re-enabling reuses the same state objects,
        // including whatever TransitionTo or caster values they held from the last run.
        InitializeStateMachine();
        _stateMachine.ChangeState(_stateList[(int)EState.PlayerAttack]);

        ShowFade(false);

        DRBattleUtility.Inst.BroadcastMessageForControllers("OnActiveStarted", SendMessageOptions.DontRequireReceiver);
    }

    protected void OnFinishedAttackByAttackPhase()
    {
        FinishedAttack = true;
        DRUtility.DestroyActivePhaseEffect();
    }

    protected void OnFinishedDispAttack()
    {
        FinishedDispTweenLabel = true;
    }

    protected override void OnDisable()
    {
        base.OnDisable();

        NGUITools.SetActive(RefPhaseUIObj, false);
    }

    protected override void Update()
    {
        base.Update();

        // Runs every frame, so during tutorials it hides the unit and item UI again even after a
        // state's Enter has shown it.
        if (!DRTutorialUtility.IsEndAllTutorial())
        {
            DRPlayerManager.Inst.ShowUnitSelectionUI(false);
            DRBattleItemManager.Inst.ShowBattleItemUI(false);
        }

        if (_stateMachine != null)
        {
            _stateMachine.Update();
        }
    }

    /// <summary>
    /// May be the first call to build the machine, hence the initialize step before switching to
    /// item pickup.
    /// </summary>
    public void OnFeverSoulSpawned()
    {
        InitializeStateMachine();
        _stateMachine.ChangeState(_stateList[(int)EState.PlayerItemPickup]);
    }

    /// <summary>
    /// Casting uses the caster already stored in the skill-select state by TransitionToPlayerSkill.
    /// </summary>
    public void OnPlayerSkillActivate(DRPlayerCtrl playerCtrl)
    {
        var state = (_stateList[(int)EState.PlayerSkillSelect] as DRStatePlayerSkillSelect);
        state.CastSelected(this);
    }

    /// <summary>
    /// Delegates to the skill-select state, which returns to attack or to the waiting line-up
    /// depending on TransitionToActive.
    /// </summary>
    public void OnPlayerSkillMenuCancelClosed()
    {
        var state = (_stateList[(int)EState.PlayerSkillSelect] as DRStatePlayerSkillSelect);
        state.CancelSelected(this);
    }

    /// <summary>
    /// Reads the cast state's stored caster and item to choose the next state.
    /// </summary>
    public void OnPlayerSkillFinished()
    {
        var state = (_stateList[(int)EState.PlayerSkillCast] as DRStatePlayerSkillCast);
        state.CastFinished(this);
    }

    public void StartPlayerAttack()
    {
        // Compares state names so a call while already attacking does not re-run the attack
        // state's Enter and reset its time scales and UI.
        if (_stateMachine.StateCurrent == null || _stateMachine.StateCurrent.Name != EState.PlayerAttack.ToString())
        {
            _stateMachine.ChangeState(_stateList[(int)EState.PlayerAttack]);
        }
    }

    /// <summary>
    /// Add order mirrors EState: Idle 0, PlayerLineUp 1, PlayerSkillSelect 2, PlayerSkillCast 3,
    /// PlayerAttack 4, PlayerItemPickup 5.
    /// </summary>
    private void InitializeStateMachine()
    {
        if (_stateMachine == null)
        {
            _stateMachine = new DRStateMachine<DRActivePhaseCtrl>(this);
            _stateList = new List<DRState<DRActivePhaseCtrl>>();
            _stateList.Add(new DRStateIdle());
            _stateList.Add(new DRStatePlayerLineUp());
            _stateList.Add(new DRStatePlayerSkillSelect());
            _stateList.Add(new DRStatePlayerSkillCast());
            _stateList.Add(new DRStatePlayerAttack());
            _stateList.Add(new DRStatePlayerItemPickup());
        }
    }

    /// <summary>
    /// The component is added only once, but Init runs on every call.
    /// </summary>
    public void InitSkillCutin()
    {
        if (SkillCutin == null)
        {
            SkillCutin = gameObject.AddComponent<DRSkillCutinCreator>();
        }
        SkillCutin.Init();
    }

    /// <summary>
    /// Each value doubles as a list index and state ID, and its ToString() is the state name that
    /// StartPlayerAttack compares against.
    /// </summary>
    public enum EState
    {
        Idle = 0,
        PlayerLineUp = 1,
        PlayerSkillSelect = 2,
        PlayerSkillCast = 3,
        PlayerAttack = 4,
        PlayerItemPickup = 5,
    }

    private enum ETimeMode
    {
        Wait = 0,
        Active = 1,
    }

    /// <summary>
    /// Has no behaviour of its own; states park here after handing control to another phase so the
    /// line-up checks stop running.
    /// </summary>
    private class DRStateIdle : DRState<DRActivePhaseCtrl>
    {
        public DRStateIdle() : base((int)EState.Idle, EState.Idle.ToString()) { }
    }

    private class DRStatePlayerLineUp : DRState<DRActivePhaseCtrl>
    {
        /// <summary>
        /// Chosen by the caller before entering; it selects both the time-scale setup in Enter and
        /// the exit check run in Update.
        /// </summary>
        public enum ETransitionTo
        {
            ExternalWait = 0,
            ExternalFever = 1,
            ExternalNextWave = 2,
        }

        private DRPlayerManager _playerManager;
        private Transform _itemParentTransform;

        /// <summary>
        /// Singletons are captured at construction, and since the state is built once, these
        /// references last for the controller's lifetime.
        /// </summary>
        public DRStatePlayerLineUp()
            : base((int)EState.PlayerLineUp, EState.PlayerLineUp.ToString())
        {
            _playerManager = DRPlayerManager.Inst;
            _itemParentTransform = DRBattleUtility.Inst.RefItemParentTrans;
        }

        public ETransitionTo TransitionTo { get; set; }

        public override void Enter(DRActivePhaseCtrl owner)
        {
            base.Enter(owner);

            // Nothing in this state resumes it; the attack state's Enter sets PauseActiveTime back
            // to false.
            _playerManager.PauseActiveTime = true;   // AP回復の一時停止

            switch (TransitionTo)
            {
                case ETransitionTo.ExternalWait:
                    // Wait mode keeps only PlayerUnit at scale 1 so units can walk into line while
                    // everything else is frozen.
                    for (int i = 0; i < DRTime.GroupCount; ++i)
                    {
                        switch ((DRTime.Group)i) // すべて停止
                        {
                            case DRTime.Group.PlayerUnit: DRTime.SetTimeScale((DRTime.Group)i, 1.0f); break;
                            default: DRTime.SetTimeScale((DRTime.Group)i, 0.0f); break;
                        }
                    }
                    DRTime.SetDeltaTime(true);

                    _playerManager.LineUpForSelection();

                    break;
                // Fever mode also keeps Item and Other running while freezing the remaining
                // groups.
                case ETransitionTo.ExternalFever:
                    for (int i = 0; i < DRTime.GroupCount; ++i)
                    {
                        switch ((DRTime.Group)i) // すべて停止
                        {
                            case DRTime.Group.PlayerUnit: DRTime.SetTimeScale((DRTime.Group)i, 1.0f); break;
                            case DRTime.Group.Item: DRTime.SetTimeScale((DRTime.Group)i, 1.0f); break;
                            case DRTime.Group.Other: DRTime.SetTimeScale((DRTime.Group)i, 1.0f); break;
                            default: DRTime.SetTimeScale((DRTime.Group)i, 0.0f); break;
                        }
                    }

                    _playerManager.LineUp();
                    break;
                // Next-wave mode leaves time scales as the previous state set them and only lines
                // the units up.
                case ETransitionTo.ExternalNextWave:
                    _playerManager.LineUp();
                    break;
            }
        }

        public override void Update(DRActivePhaseCtrl owner)
        {
            base.Update(owner);

            // Dispatches on the TransitionTo read at this moment, so changing it while the state
            // is active changes the exit check too.
            switch (TransitionTo)
            {
                case ETransitionTo.ExternalWait:
                    UpdateToWait(owner);
                    break;
                case ETransitionTo.ExternalFever:
                    UpdateToFever(owner);
                    break;
                case ETransitionTo.ExternalNextWave:
                    UpdateToNextWave(owner);
                    break;
            }
        }

        // スキル選択・発生中の処理
        private void UpdateToWait(DRActivePhaseCtrl owner)
        {
            // Polls until every unit reports idle; one busy unit keeps the state waiting another
            // frame.
            bool allIdle = true;
            foreach (DRPlayerCtrl playerCtrl in DRPlayerManager.Inst.RefPlayerCtrls)
            {
                if (!playerCtrl.IsIdle) allIdle = false;
            }

            if (allIdle)
            {
				// Parking in Idle first stops this check from firing again on later frames.
				owner._stateMachine.ChangeState(owner._stateList[(int)EState.Idle]);
                DRPhaseManager.Inst.StartWaitPhase();
            }
        }

        /// <summary>
        /// Waits until no shots remain under the item parent, then hands over to the fever phase.
        /// </summary>
        private void UpdateToFever(DRActivePhaseCtrl owner)
        {
            if (!DRBattleUtility.Inst.AreAllShotsClear)
            {
                DRBattleUtility.Inst.ClearAllShots();
            }

            // Child count under the item parent is polled each frame because clearing shots may
            // not empty it at once.
            bool shotsClear = _itemParentTransform.childCount <= 0;
            if (!shotsClear) return;

            // Falls back to the previous active unit when none is currently active.
            if (DRPlayerManager.Inst.ActivePlayerCtrl == null)
            {
                DRPlayerManager.Inst.ActivePlayerCtrl = DRPlayerManager.Inst.ActivePlayerCtrlPrev;
            }
            DRPlayerCtrl playerCtrl = DRPlayerManager.Inst.ActivePlayerCtrl;
            // A Stop recovery state on the active unit is passed on as the "skill was cast" flag
            // for the fever phase.
            bool isCastSkill = playerCtrl.ActiveTimeRecoverState == DRPlayerCtrl.EActiveTimerRecoverState.Stop;

            DRPlayerManager.Inst.RefActiveSliderCtrl.Show(false);

            owner._stateMachine.ChangeState(owner._stateList[(int)EState.Idle]);
            DRPhaseManager.Inst.StartFeverModePhase(isCastSkill);
        }

        /// <summary>
        /// Steps run in a fixed order: wait for the item parent to empty, note whether all units
        /// are idle, clear shots and require the clear to report success, then act only if all were
        /// idle.
        /// </summary>
        private void UpdateToNextWave(DRActivePhaseCtrl owner)
        {
            bool shotsClear = _itemParentTransform.childCount <= 0; // 群れを維持しているため弾が残っているときは遷移しない
            if (!shotsClear) return;

            bool allIdle = true;
            foreach (DRPlayerCtrl playerCtrl in DRPlayerManager.Inst.RefPlayerCtrls)
            {
                if (!playerCtrl.IsIdle) allIdle = false;
            }
            DRBattleUtility.Inst.ClearAllShots();
            if (!DRBattleUtility.Inst.AreAllShotsClear) return;

            if (allIdle)
            {
                // A pending helper wave takes priority; after creating it the state parks in Idle.
                if (DREnemyManager.Inst.IsAddHelper)
                {
                    DREnemyManager.Inst.CreateHelperWave();
					owner._stateMachine.ChangeState(owner._stateList[(int)EState.Idle]);
                    return;
                }

                // When ChangeNextWaveState returns false, play moves on to the interval phase;
                // when it returns true, no state change is made here.
                if (!owner.ChangeNextWaveState())
                {
					owner._stateMachine.ChangeState(owner._stateList[(int)EState.Idle]);
                    DRPhaseManager.Inst.StartIntervalPhase();
                }
            }
        }

        public override void Exit(DRActivePhaseCtrl owner)
        {
            base.Exit(owner);
        }
    }

    private class DRStatePlayerSkillSelect : DRState<DRActivePhaseCtrl>
    {
        public DRStatePlayerSkillSelect() : base((int)EState.PlayerSkillSelect, EState.PlayerSkillSelect.ToString()) { }
        public bool TransitionToActive { get; set; }
        public DRPlayerCtrl SkillCaster { get; set; }
        public DRBattleItemCtrl BattleItemCtrl { get; set; }
        private DRPlayerManager _playerManager;

        public override void Enter(DRActivePhaseCtrl owner)
        {
            // Every time group is frozen while the menu is open, and AP recovery is paused.
            base.Enter(owner);
            DRPlayerManager.Inst.ShowUnitSelectionUI(false);
            DRBattleItemManager.Inst.ShowBattleItemUI(true);
            DRBattleItemManager.Inst.SetHide(false);

            DRPlayerManager manager = DRPlayerManager.Inst;
            for (int i = 0; i < DRTime.GroupCount; ++i)
            {
                DRTime.SetTimeScale((DRTime.Group)i, 0.0f); // すべて停止
            }
            manager.PauseActiveTime = true;
			// A null item opens the unit's own skill window; otherwise the item skill window opens
			// and the item's select frame is lit.
			if (BattleItemCtrl == null)
			{
	            manager.OpenPlayerSkillWindow(SkillCaster);
			}
			else
			{
				manager.OpenBattleItemSkillWindow (SkillCaster, BattleItemCtrl);
				BattleItemCtrl.SetSelectFrameActive (true);
			}

            DRPlayerManager.Inst.RefActiveSliderCtrl.Show(false);
        }

        public override void Update(DRActivePhaseCtrl owner)
        {
            base.Update(owner);
        }

        /// <summary>
        /// Clearing select frames on exit covers both the cancel and the cast path.
        /// </summary>
        public override void Exit(DRActivePhaseCtrl owner)
        {
            base.Exit(owner);
            DRBattleItemManager.Inst.DisableAllSelectFrame();
        }

        public void CancelSelected(DRActivePhaseCtrl owner)
        {
            // TransitionToActive true means the menu was opened during attack, so cancelling
            // resumes the attack state instead of lining up.
            if (TransitionToActive)
            {
                owner._stateMachine.ChangeState(owner._stateList[(int)EState.PlayerAttack]);
            }
            else
            {
                var state = (owner._stateList[(int)EState.PlayerLineUp] as DRStatePlayerLineUp);
                state.TransitionTo = DRStatePlayerLineUp.ETransitionTo.ExternalWait;
                owner._stateMachine.ChangeState(state);
            }
        }

        public void CastSelected(DRActivePhaseCtrl owner)
        {
            // Copies caster, item and return mode into the cast state before entering it, because
            // the cast state's Enter reads them.
            var state = (owner._stateList[(int)EState.PlayerSkillCast] as DRStatePlayerSkillCast);
            state.SkillCaster = SkillCaster;
            state.BattleItemCtrl = BattleItemCtrl;
            state.TransitionToActive = TransitionToActive;
            owner._stateMachine.ChangeState(state);
        }
    }

    private class DRStatePlayerSkillCast : DRState<DRActivePhaseCtrl>
    {
        public DRStatePlayerSkillCast() : base((int)EState.PlayerSkillCast, EState.PlayerSkillCast.ToString()) { }

        public bool TransitionToActive { get; set; }
        public DRPlayerCtrl SkillCaster { get; set; }
        public DRBattleItemCtrl BattleItemCtrl { get; set; }

        public override void Enter(DRActivePhaseCtrl owner)
        {
            // Entered from skill select, every group is at scale 0, so only player units resume
            // here.
            base.Enter(owner);

            DRPlayerManager.Inst.ShowUnitSelectionUI(false);
            DRBattleItemManager.Inst.ShowBattleItemUI(false);

            DRTime.SetTimeScale(DRTime.Group.PlayerUnit, 1.0f); // スキル再生時はプレイヤーユニットだけ動かす
			if (BattleItemCtrl == null)
			{
	            SkillCaster.StartPlayerSkill(SkillCaster.UnitData.ActiveSkill);
			}
			else
			{
				SkillCaster.StartBattleItemSkill(BattleItemCtrl);
			}
        }

        public override void Update(DRActivePhaseCtrl owner)
        {
            base.Update(owner);
        }

        public override void Exit(DRActivePhaseCtrl owner)
        {
            base.Exit(owner);
        }

        public void CastFinished(DRActivePhaseCtrl owner)
        {
            // The skill data comes from the unit when no item was used, otherwise from the item's
            // data.
            DRData.DRDataActiveSkillPlayer skillData = null;
            if (BattleItemCtrl == null)
            {
                skillData = SkillCaster.SkillData;
            }
            else
            {
                skillData = BattleItemCtrl.BattleItemData.Skill;
            }

			// Shot-change skills skip all later checks and go straight back to attacking.
			if (skillData.Type == DRData.EPlayerSkillType.ShotChange)
			{
				DRPlayerManager.Inst.OnPlayerActivePhaseShotChangeStart(SkillCaster.RefPlayerObj);
                owner._stateMachine.ChangeState(owner._stateList[(int)EState.PlayerAttack]);
			}
			else
			{
                // リバイブ状態のチェック
                foreach (DRPlayerCtrl playerCtrl in DRPlayerManager.Inst.RefPlayerCtrls)
                {
                    // Null entries in the player list are skipped.
                    if (playerCtrl == null) continue;
                    if (playerCtrl.ActiveTimeRecoverState == DRPlayerCtrl.EActiveTimerRecoverState.Stop)
                    {
                        playerCtrl.CheckShotEnd();
                    }
                }

                // All enemies dead takes priority over the return mode and leads to item pickup.
                if (DREnemyManager.Inst.AreAllEnemiesDead)
                {
                    DRPlayerManager.Inst.DoActiveAction(SkillCaster.gameObject);
                    owner._stateMachine.ChangeState(owner._stateList[(int)EState.PlayerItemPickup]);
                }
                else if (TransitionToActive)
                {
                    // リバイブスキルだったら一度待機ラインアップに遷移
                    if (SkillCaster.ActiveTimeRecoverState == DRPlayerCtrl.EActiveTimerRecoverState.Progress)
                    {
                        var state = (owner._stateList[(int)EState.PlayerLineUp] as DRStatePlayerLineUp);
                        state.TransitionTo = DRStatePlayerLineUp.ETransitionTo.ExternalWait;
                        owner._stateMachine.ChangeState(state);
                    }
                    else
                    {
                        DRPlayerManager.Inst.DoActiveAction(SkillCaster.gameObject);
                        owner._stateMachine.ChangeState(owner._stateList[(int)EState.PlayerAttack]);
                    }
                }
                else
                {
                    // Non-attack return: with PlayerHP above 0 the units line up to wait; at 0 or
                    // below the caster acts and attack resumes.
                    if (DRPlayerManager.Inst.PlayerHP > 0)
                    {
                        var state = (owner._stateList[(int)EState.PlayerLineUp] as DRStatePlayerLineUp);
                        state.TransitionTo = DRStatePlayerLineUp.ETransitionTo.ExternalWait;
                        owner._stateMachine.ChangeState(state);
                    }
                    else
                    {
                        DRPlayerManager.Inst.DoActiveAction(SkillCaster.gameObject);
                        owner._stateMachine.ChangeState(owner._stateList[(int)EState.PlayerAttack]);
                    }
                }
			}
		}
	}

	private class DRStatePlayerAttack : DRState<DRActivePhaseCtrl>
	{
		public DRStatePlayerAttack() : base((int)EState.PlayerAttack, EState.PlayerAttack.ToString()) {
            _itemParentTransform = DRBattleUtility.Inst.RefItemParentTrans;
        }

        private Transform _itemParentTransform;

		/// <summary>
		/// Every time group runs at scale 1 and AP recovery resumes on entry.
		/// </summary>
		public override void Enter(DRActivePhaseCtrl owner)
		{
			base.Enter(owner);
			DRPlayerManager manager = DRPlayerManager.Inst;
			manager.ShowUnitSelectionUI(false);
			manager.PlayHighlightTween(true);
			DRBattleItemManager.Inst.ShowBattleItemUI(true);
			DRBattleItemManager.Inst.SetHide(true);

			for (int i = 0; i < DRTime.GroupCount; ++i)
			{
				DRTime.SetTimeScale((DRTime.Group)i, 1.0f); // すべて動かす
			}
			manager.PauseActiveTime = false;

            // Command buttons are shown only when the player is not currently giving input.
            if (!DRUtility.IsPlayerInputting())
            {
                manager.ShowUnitCommandButtons(true,false);
            }

            if (manager.ActivePlayerCtrl != null)
            {
                manager.ActivatePlayerUnit(manager.ActivePlayerCtrl.gameObject);
            }
        }

		// スキル選択・発生中の処理
		public override void Update(DRActivePhaseCtrl owner)
		{
			// Checks run in priority order: all enemies dead, then fever caught, then
			// FinishedAttack; only when none applies is the active unit's time logged.
			base.Update(owner);

            if (DREnemyManager.Inst.AreAllEnemiesDead)
            {
                DRPlayerManager manager = DRPlayerManager.Inst;

                // Lets units move to collect items and pauses AP before leaving for next wave or
                // item pickup.
                manager.IsCanMoveForGetItem = true;
                manager.PauseActiveTime = true;

                DRBattleUtility.Inst.BroadcastMessageForControllers("OnFinishedAttackByAttackPhase", SendMessageOptions.DontRequireReceiver);
                // Remaining shots send play to item pickup; with none left the line-up goes
                // straight to next-wave mode.
                bool shotsClear = _itemParentTransform.childCount <= 0;
                if (shotsClear)
                {
                    DRStatePlayerLineUp state = (owner._stateList[(int)EState.PlayerLineUp] as DRStatePlayerLineUp);
                    state.TransitionTo = DRStatePlayerLineUp.ETransitionTo.ExternalNextWave;
                    owner._stateMachine.ChangeState(state);
                }
                else
                {
                    owner._stateMachine.ChangeState(owner._stateList[(int)EState.PlayerItemPickup]);
                }

            }
			else if (DRPlayerManager.Inst.CatchedFever)
			{
				DRStatePlayerLineUp state = (owner._stateList[(int)EState.PlayerLineUp] as DRStatePlayerLineUp);
				state.TransitionTo = DRStatePlayerLineUp.ETransitionTo.ExternalFever;
				owner._stateMachine.ChangeState(state);
			}
            else if (owner.FinishedAttack)
            {
                DRStatePlayerLineUp state = (owner._stateList[(int)EState.PlayerLineUp] as DRStatePlayerLineUp);
                state.TransitionTo = DRStatePlayerLineUp.ETransitionTo.ExternalWait;
                owner._stateMachine.ChangeState(state);
            }
            else
			{
				DRPlayerCtrl playerCtrl = DRPlayerManager.Inst.ActivePlayerCtrl;
				if(playerCtrl != null)
				{
					// Adds this frame's delta to the unit's usage time; sixty frames at 1/60 s add
					// about one second.
					DRTemporaryGameData.DRActionLogData.AddUsedUnitTime(playerCtrl.UnitData.ID, Time.deltaTime);
				}
			}
		}
	}
	
    /// <summary>
    /// Lets units collect remaining items, keeping enemies frozen until all of them are dead.
    /// </summary>
    private class DRStatePlayerItemPickup : DRState<DRActivePhaseCtrl>
    {
        public DRStatePlayerItemPickup() : base((int)EState.PlayerItemPickup, EState.PlayerItemPickup.ToString()) {
            _playerManager = DRPlayerManager.Inst;
        }

        private DRPlayerManager _playerManager;
        private DRStatePlayerLineUp.ETransitionTo _transitionTo;
        /// <summary>
        /// Cached at Enter and re-polled in Update until true, so the unfreeze of every group
        /// happens only once.
        /// </summary>
        private bool _allEnemiesDead;

        public override void Enter(DRActivePhaseCtrl owner)
        {
            base.Enter(owner);
            
            // Any shots still active are cleared on entry.
            if (!DRBattleUtility.Inst.AreAllShotsClear)
            {
                DRBattleUtility.Inst.ClearAllShots();
            }

            _playerManager.IsCanMoveForGetItem = true;
            _playerManager.PauseActiveTime = true;
            _allEnemiesDead = DREnemyManager.Inst.AreAllEnemiesDead;


            if (_allEnemiesDead)
            {
                for (int i = 0; i < DRTime.GroupCount; ++i)
                {
                    DRTime.SetTimeScale((DRTime.Group)i, 1.0f);
                }
            }
            else
            {
                // Only EnemyUnit is frozen, so players and items keep moving while live enemies
                // wait.
                for (int i = 0; i < DRTime.GroupCount; ++i)
                {
                    DRTime.Group step = (DRTime.Group)i;
                    switch (step)
                    {
                        case DRTime.Group.EnemyUnit: DRTime.SetTimeScale((DRTime.Group)i, 0.0f); break;
                        default: DRTime.SetTimeScale((DRTime.Group)i, 1.0f); break;
                    }
                }
            }
        }

        public override void Update(DRActivePhaseCtrl owner)
        {
            base.Update(owner);

            // Once the last enemy dies mid-pickup, every group is set back to scale 1.
            if (!_allEnemiesDead)
            {
                _allEnemiesDead = DREnemyManager.Inst.AreAllEnemiesDead;
                if (_allEnemiesDead)
                {
                    for (int i = 0; i < DRTime.GroupCount; ++i)
                    {
                        DRTime.SetTimeScale((DRTime.Group)i, 1.0f);
                    }
                }
            }

			bool shotsClear = DRBattleUtility.Inst.RefItemParentTrans.childCount <= 0; // 群れを維持しているため弾が残っているときは遷移しない
			if(!shotsClear) return;
			
			// Movement for item pickup is switched off before leaving for the line-up.
			_playerManager.IsCanMoveForGetItem = false;
			DRStatePlayerLineUp state = (owner._stateList[(int)EState.PlayerLineUp] as DRStatePlayerLineUp);
			// Priority: caught fever, then all enemies dead (next wave), otherwise the waiting
			// line-up.
			if (DRPlayerManager.Inst.CatchedFever)
			{
				state.TransitionTo = DRStatePlayerLineUp.ETransitionTo.ExternalFever;
			}
			else if (DREnemyManager.Inst.AreAllEnemiesDead)
			{
				state.TransitionTo = DRStatePlayerLineUp.ETransitionTo.ExternalNextWave;
			}
			else
			{
				state.TransitionTo = DRStatePlayerLineUp.ETransitionTo.ExternalWait;
			}
			owner._stateMachine.ChangeState(owner._stateList[(int)EState.PlayerLineUp]);
		}
	}
}
