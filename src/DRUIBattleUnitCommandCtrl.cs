/*
 * Shows the skill and unit-change buttons for one player unit and hides them again, using a
 * three-state machine (OpenDelay, Opened, Closed) that Update advances. Show stores the target
 * unit and enters OpenDelay or Opened. Opened places the buttons at the unit's screen X and keeps
 * their visibility in step with the unit each frame. Closed hides the buttons and clears the
 * target. Show and Hide rely on the state machine that Start builds, and Start also reads the
 * saved change-button placement. When DRConstant.ImproveChangeIconAlways is set, LateUpdate
 * overrides the button positions and sets the change button's visibility from the battle phase.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// ユニットスキル＆ユニット変更操作 表示
/// </summary>
public class DRUIBattleUnitCommandCtrl : MonoBehaviour
{
    [SerializeField]
    public GameObject RefButtonChange;
    [SerializeField]
    public DRUIPlayerSkillButton RefButtonSkill;

    [SerializeField]
    public float MinX;
    [SerializeField]
    public float MaxX;

    public bool IsShowing
    {
        // True only while the current state is Opened; OpenDelay does not count as showing.
        get { return _stateMachine.StateCurrent.ID == (int)State.Opened; }
    }

    /// <summary>
    /// Local Y of the skill button, and of the change button in Center mode; Left and Right modes
    /// put the change button at fixed points 265 units either side of the centre, at y -28.
    /// </summary>
    private readonly float SKILL_POSITION_Y = 68.0f;
    private readonly float CHANGE_POSITION_Y = -28.0f;
    private readonly Vector3 CHANGE_POSITION_LEFT = new Vector3(-265, -28, 0);
    private readonly Vector3 CHANGE_POSITION_RIGHT = new Vector3(265, -28, 0);

    /// <summary>
    /// Decides where Opened puts the change button; it is loaded from DRPlayerPrefs in Start and
    /// updated by OnChangeButtonOptionSetting.
    /// </summary>
    private DRConstant.ChangeButtonType _changeIconPosType = DRConstant.ChangeButtonType.Center;

    private DRPlayerCtrl _targetPlayerUnit;
    private bool _showingSkillButton = false;
    private bool _showLeft = false;

    private DRStateMachine<DRUIBattleUnitCommandCtrl> _stateMachine;
    /// <summary>
    /// Indexed by (int)State, so the Add order in InitializeStateMachine must match the enum order.
    /// </summary>
    private List<DRState<DRUIBattleUnitCommandCtrl>> _stateList;

    private enum State
    {
        OpenDelay,
        Opened,
        Closed,
    }

    /// <summary>
    /// Assigned in Start from the two button objects, and null before then.
    /// </summary>
    public BoxCollider2D ColliderSkill { get; private set; }
    public BoxCollider2D ColliderChange { get; private set; }

    // 表示
    public void Show(DRPlayerCtrl playerCtrl, bool delay)
    {
        // A null, stunned or unable-to-shoot unit is ignored, and the current state and target
        // stay unchanged.
        if (playerCtrl == null) return;
        if (playerCtrl.GetIsStunned() || playerCtrl.GetCanUseShot() == false) return;

        _targetPlayerUnit = playerCtrl;

        // With delay, OpenDelay switches to Opened once more than 0.15 seconds of scaled time have
        // passed; without delay, the state goes straight to Opened.
        if (delay)
        {
            _stateMachine.ChangeState(_stateList[(int)State.OpenDelay]);
        }
        else
        {
            _stateMachine.ChangeState(_stateList[(int)State.Opened]);
        }
    }

    // 非表示
    public void Hide()
    {
        _stateMachine.ChangeState(_stateList[(int)State.Closed]);
    }

    private void Start()
    {
        ColliderSkill = RefButtonSkill.GetComponent<BoxCollider2D>();
        ColliderChange = RefButtonChange.GetComponent<BoxCollider2D>();

        // A missing key is written as Center so later reads find a value; an existing value is
        // cast straight to ChangeButtonType.
        if (DRPlayerPrefs.HasKey(DRCommonUIUtility.ChangeIconTypeSaveKey))
        {
            _changeIconPosType = (DRConstant.ChangeButtonType)DRPlayerPrefs.GetInt(DRCommonUIUtility.ChangeIconTypeSaveKey);
        }
        else
        {
            DRPlayerPrefs.SetInt(DRCommonUIUtility.ChangeIconTypeSaveKey, (int)DRConstant.ChangeButtonType.Center);

            _changeIconPosType = DRConstant.ChangeButtonType.Center;
        }

        InitializeStateMachine();

        // Starts in Closed, which hides the skill button and also hides the change button unless
        // ImproveChangeIconAlways is set.
        _stateMachine.ChangeState(_stateList[(int)State.Closed]);
    }

    private void Update()
    {
        _stateMachine.Update();
    }

    /// <summary>
    /// LateUpdate runs after Update, so with ImproveChangeIconAlways set these positions replace
    /// the ones the Opened state set this frame.
    /// </summary>
    private void LateUpdate()
    {
        if (DRConstant.ImproveChangeIconAlways)
        {
            // The skill button keeps its X but moves down to the change-button row at y -28.
            Vector3 playerPos = RefButtonSkill.transform.localPosition;
            playerPos.y = CHANGE_POSITION_Y;
            RefButtonSkill.transform.localPosition = playerPos;

            Vector3 changePos = RefButtonChange.transform.localPosition;
            // Negating this object's own local X pins the change button in the parent's space,
            // assuming no scaling: with this object at x 100, changePos.x is -365, which lands at
            // -265 relative to the parent.
            changePos.x = -base.transform.localPosition.x - 265f;
            changePos.y = 80f;
            RefButtonChange.transform.localPosition = changePos;
        }

        if (DRConstant.ImproveChangeIconAlways)
        {
            // In the Active phase the change button is hidden while PauseActiveTime is set and
            // shown otherwise; in every other phase it is hidden. activeSelf is checked first so
            // that SetActive runs only on a change.
            if (DRPhaseManager.Inst.NowPhase == DRConstant.PhaseType.Active)
            {
                if (DRPlayerManager.Inst.PauseActiveTime)
                {
                    if (RefButtonChange.activeSelf) RefButtonChange.SetActive(false);
                }
                else
                {
                    if (!RefButtonChange.activeSelf) RefButtonChange.SetActive(true);
                }
            }
            else
            {
                if (RefButtonChange.activeSelf) RefButtonChange.SetActive(false);
            }
        }
    }

    // スキルボタン押下イベント
    private void OnPressedButtonSkill()
    {
        // The press is ignored when HP is 0 or less, while DREnemyManager reports
        // IsUseStaticSkill, or in the Deadline, Continue and TutorialContinue phases.
        if (DRPlayerManager.Inst.PlayerHP <= 0) return;

        if (DREnemyManager.Inst.IsUseStaticSkill)
        {
            return;
        }
        else
        {
            DRConstant.PhaseType phase = DRPhaseManager.Inst.NowPhase;
            if (phase == DRConstant.PhaseType.Deadline || phase == DRConstant.PhaseType.Continue || phase == DRConstant.PhaseType.TutorialContinue) return;

            // Fires the skill for DRPlayerManager's ActivePlayerCtrl, not for _targetPlayerUnit,
            // then closes the buttons.
            DRPlayerManager.Inst.OnPressedPlayerSkill(DRPlayerManager.Inst.ActivePlayerCtrl.gameObject);

            _stateMachine.ChangeState(_stateList[(int)State.Closed]);
        }
    }

    // ユニット切り替えボタン押下イベント
    private void OnPressedButtonChange()
    {
        // Uses the same guards as the skill button.
        if (DRPlayerManager.Inst.PlayerHP <= 0) return;

        if (DREnemyManager.Inst.IsUseStaticSkill)
        {
            return;
        }
        else
        {
            DRConstant.PhaseType phase = DRPhaseManager.Inst.NowPhase;
            if (phase == DRConstant.PhaseType.Deadline || phase == DRConstant.PhaseType.Continue || phase == DRConstant.PhaseType.TutorialContinue) return;

            // Plays the change sound, ends the current unit's attack and starts the unit-change
            // sprite move, in that order, before closing.
            SysGame.Sound.PlaySE("SE_Btl_Button_Change", null);

            DRPlayerManager.Inst.EndCurrentUnitAttack();
            DRPlayerManager.Inst.PlayChangeUnitSpriteMove();

            _stateMachine.ChangeState(_stateList[(int)State.Closed]);
        }
    }

    public void OnChangeButtonOptionSetting(DRConstant.ChangeButtonType type)
    {
        // The new placement is always stored; if the buttons are not Opened, or Start has not run
        // yet, it takes effect at the next open.
        _changeIconPosType = type;

        if (_stateMachine == null || _stateMachine.StateCurrent.ID != (int)State.Opened)
        {
            return;
        }

        // Asks for Opened again, because Opened's Enter positions the change button from
        // _changeIconPosType.
        _stateMachine.ChangeState(_stateList[(int)State.Opened]);
    }

    private void InitializeStateMachine()
    {
        // With this guard, repeated calls keep the first machine and state list.
        if (_stateMachine != null)
        {
            return;
        }

        _stateMachine = new DRStateMachine<DRUIBattleUnitCommandCtrl>(this);

        _stateList = new List<DRState<DRUIBattleUnitCommandCtrl>>();
        _stateList.Add(new DRStateOpenDelay());
        _stateList.Add(new DRStateOpened());
        _stateList.Add(new DRStateClosed());
    }

    /// <summary>
    /// Adds Time.deltaTime each frame and enters Opened once the total exceeds 0.15 s. At 30 fps
    /// (about 0.033 s a frame), that happens on the 5th Update. Time.deltaTime is scaled, so at a
    /// Time.timeScale of 0 the delay never ends.
    /// </summary>
    private class DRStateOpenDelay : DRState<DRUIBattleUnitCommandCtrl>
    {
        private const float openDelay = 0.15f;

        private float delayTimer;

        public DRStateOpenDelay()
            : base((int)DRUIBattleUnitCommandCtrl.State.OpenDelay, DRUIBattleUnitCommandCtrl.State.OpenDelay.ToString())
        {
        }

        public override void Enter(DRUIBattleUnitCommandCtrl owner)
        {
            base.Enter(owner);

            // Reset on each entry, so a repeated Show restarts the full delay.
            delayTimer = 0.0f;
        }

        public override void Update(DRUIBattleUnitCommandCtrl owner)
        {
            base.Update(owner);

            delayTimer += Time.deltaTime;

            if (delayTimer > openDelay)
                owner._stateMachine.ChangeState(owner._stateList[(int)State.Opened]);
        }
    }

    /// <summary>
    /// Keeps the last availability it saw for each button, so Update touches a button only when
    /// that button's availability flips.
    /// </summary>
    private class DRStateOpened : DRState<DRUIBattleUnitCommandCtrl>
    {
        private bool _canUseSkill = default(bool);
        private bool _canChange = default(bool);

        public DRStateOpened()
            : base((int)DRUIBattleUnitCommandCtrl.State.Opened, DRUIBattleUnitCommandCtrl.State.Opened.ToString())
        {
        }

        public override void Enter(DRUIBattleUnitCommandCtrl owner)
        {
            // ユニット情報からUI配置設定
            Vector3 playerPos = owner._targetPlayerUnit.PlayerObjTrans.position;
            // Enter reads _targetPlayerUnit without a check, so Opened must be reached only after
            // Show has set a target. The unit's world position is projected through the battle 3D
            // camera, and only its X is used.
            Vector3 playerScreenPos = DRUtility.GetPositionToScreen(DRPhaseManager.Inst.Ref3DCamera, playerPos);
            Vector3 lTransPos = owner.gameObject.transform.localPosition;

            // The X is clamped to the range MinX to MaxX: with MinX -300, MaxX 300 and a screen X
            // of 350, plPosX is 300. The Z comes from this object's own local Z.
            float plPosX = Mathf.Clamp(playerScreenPos.x, owner.MinX, owner.MaxX);
            owner.RefButtonSkill.transform.localPosition = new Vector3(plPosX, owner.SKILL_POSITION_Y, lTransPos.z);

            // Center puts the change button below the skill button at the same X, and Left uses
            // its fixed point; any value other than Center or Left falls through to Right.
            if (owner._changeIconPosType == DRConstant.ChangeButtonType.Center)
            {
                Vector3 changePos = new Vector3(plPosX, owner.CHANGE_POSITION_Y, lTransPos.z);
                owner.RefButtonChange.transform.localPosition = changePos;
            }
            else if (owner._changeIconPosType == DRConstant.ChangeButtonType.Left)
            {
                owner.RefButtonChange.transform.localPosition = owner.CHANGE_POSITION_LEFT;
            }
            else
            {
                owner.RefButtonChange.transform.localPosition = owner.CHANGE_POSITION_RIGHT;
            }

            _canUseSkill = owner._targetPlayerUnit.CanUseSkill();
            _canChange = CheckCanChange(owner._targetPlayerUnit);

            // スキルボタン
            owner.RefButtonSkill.gameObject.SetActive(_canUseSkill);
            // Both the GameObject's active state and the component's enabled flag follow the skill
            // availability.
            owner.RefButtonSkill.enabled = _canUseSkill;

            // ユニット切替
            owner.RefButtonChange.SetActive(_canChange);
        }

        /// <summary>
        /// Each frame it rechecks the target: if the unit is stunned, the state closes; otherwise
        /// each button is toggled only when its availability has changed since last checked.
        /// </summary>
        public override void Update(DRUIBattleUnitCommandCtrl owner)
        {
            base.Update(owner);

            // スタン ならUIを閉じる
            bool isStunned = owner._targetPlayerUnit.GetIsStunned();
            bool canUseSkill = owner._targetPlayerUnit.CanUseSkill();
            bool canChange = CheckCanChange(owner._targetPlayerUnit);
            if (isStunned)
            {
                owner._stateMachine.ChangeState(owner._stateList[(int)State.Closed]);
            }
            else
            {
                if (_canUseSkill != canUseSkill)
                {
                    _canUseSkill = canUseSkill;

                    owner.RefButtonSkill.gameObject.SetActive(_canUseSkill);
                    owner.RefButtonSkill.enabled = _canUseSkill;
                }
                if (_canChange != canChange)
                {
                    _canChange = canChange;

                    owner.RefButtonChange.SetActive(_canChange);
                }
            }
        }

        public override void Exit(DRUIBattleUnitCommandCtrl owner)
        {
            base.Exit(owner);
        }

        // 現在のユニット以外に使用可能なユニットがいるかどうか
        private bool CheckCanChange(DRPlayerCtrl currentPlayerCtrl)
        {
            // Returns true as soon as another unit in RefPlayerCtrls has ActiveTimeRecoverState
            // Stop; returns false for an empty list or when only the current unit qualifies.
            foreach (var playerCtrl in DRPlayerManager.Inst.RefPlayerCtrls)
            {
                if (playerCtrl == currentPlayerCtrl) continue;
                if (playerCtrl.ActiveTimeRecoverState != DRPlayerCtrl.EActiveTimerRecoverState.Stop) continue;
                return true;
            }
            return false;
        }
    }

    private class DRStateClosed : DRState<DRUIBattleUnitCommandCtrl>
    {
        public DRStateClosed()
            : base((int)DRUIBattleUnitCommandCtrl.State.Closed, DRUIBattleUnitCommandCtrl.State.Closed.ToString())
        {
        }

        /// <summary>
        /// When ImproveChangeIconAlways is set, the change button is left to LateUpdate. The target
        /// is cleared, so Opened needs a new Show before it can be entered.
        /// </summary>
        public override void Enter(DRUIBattleUnitCommandCtrl owner)
        {
            base.Enter(owner);

            owner.RefButtonSkill.gameObject.SetActive(false);
            owner.RefButtonSkill.enabled = false;
            if (!DRConstant.ImproveChangeIconAlways) owner.RefButtonChange.gameObject.SetActive(false);

            owner._targetPlayerUnit = null;
        }
    }
}
