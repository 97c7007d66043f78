/*
 * Moves a whole enemy wave as one formation, using a state machine that Start builds. When
 * StartMove allows it, the wave leaves Idle and walks sideways to the left or right field edge,
 * steps one unit toward negative z (MoveAdv) or toward positive z in BonusSweep waves (MoveBack),
 * then walks sideways the other way, and keeps repeating. Each move state calls OderMove on entry.
 * OderMove measures the offset from the end enemy on that side to its target and gives every
 * living lesser enemy, or a lone support enemy, a walk command with that same offset. The first
 * enemy ordered gets OnWaveMoveArrive as its callback, which sets ArrivedTarget so the state can
 * move on. The speed setters re-issue the current move. Bonus rare-monster waves instead bounce
 * each enemy between the edges, and a start-line state pushes the wave back up to z 7.65. Update
 * does nothing while a static skill is in use or active time is paused.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class DREnemyWaveMoveCtrl : MonoBehaviour
{
  /// <summary>
  /// StateList is indexed by EnemyWaveMoveState values cast to int, so the order in which states
  /// are added in InitializeStateMachine must match the enum order.
  /// </summary>
  private DRStateMachine<DREnemyWaveMoveCtrl> StateMachine;
  private List<DRState<DREnemyWaveMoveCtrl>> StateList;

  #region Property and Field

  /// <summary>
  /// Once set, a repeated vertical order reuses the down-end enemy's stored target z instead of
  /// taking a new one, so re-issuing mid-step keeps the same goal. It is cleared whenever a step
  /// arrives.
  /// </summary>
  public bool SetTargetZ { get; protected set; }

  public float TargetZ { get; protected set; }

  /// <summary>
  /// Set by StartStartLineState. Idle switches to MoveStartLine while it is true, and that state's
  /// Enter clears it.
  /// </summary>
  public bool IsCanStartLineState;

  /// <summary>
  /// Set by the first ordered enemy's arrival callback. Each move state reads it, clears it and
  /// advances.
  /// </summary>
  public bool ArrivedTarget;

  public DREnemyManager EnemyMg { get; protected set; }

  public DRPhaseManager PhaseMg { get; protected set; }

  public DRPlayerManager PlayerMg { get; protected set; }

  public bool IsCanActiveMove { get; protected set; }

  /// <summary>
  /// This is the sideways state Idle moves into when movement is allowed. The deadline branch of
  /// MoveAdv updates it so that movement resumes in the next direction.
  /// </summary>
  public DRConstant.EnemyWaveMoveState NowOdrState = DRConstant.EnemyWaveMoveState.MoveRight;

  /// <summary>
  /// The sideways state taken after the current vertical step. Each sideways Enter sets it to the
  /// opposite side.
  /// </summary>
  public DRConstant.EnemyWaveMoveState NextLROdrState = DRConstant.EnemyWaveMoveState.MoveRight;

  protected float RootSpeedUpSkillAddValue = 0f;
  /// <summary>
  /// While movement is allowed, setting this calls ReOderMove, so enemies already walking pick up
  /// the new speed at once.
  /// </summary>
  public float SpeedUpSkillAddValue
  {
    get
    {
      return this.RootSpeedUpSkillAddValue;
    }
    set
    {
      this.RootSpeedUpSkillAddValue = value;
      if (this.IsCanActiveMove)
      {
        this.ReOderMove();
      }
    }
  }

  /// <summary>
  /// Multiplies every wave speed. It starts at 1, which means normal speed, and its setter also
  /// re-issues the current move.
  /// </summary>
  protected float RootSpeedRateByBulletTime = 1f;

  public float SpeedRateByBulletTime
  {
    get
    {
      return this.RootSpeedRateByBulletTime;
    }
    set
    {
      this.RootSpeedRateByBulletTime = value;
      if (this.IsCanActiveMove)
      {
        this.ReOderMove();
      }
    }
  }

	protected float RootSpeedUpSupportAddValue = 0.0f;

	/// <summary>
	/// Becomes true once a rare-monster wave has entered MoveRareEnemy. After that, ReOderMove only
	/// changes speeds instead of restarting the bounce.
	/// </summary>
	protected bool IsRareEnemyMove = false;

  /// <summary>
  /// Reports Idle until Start has built the state machine.
  /// </summary>
  public DRConstant.EnemyWaveMoveState CurrentState
  {
    get
    {
      DRConstant.EnemyWaveMoveState result = DRConstant.EnemyWaveMoveState.Idle;
      if (this.StateMachine != null)
      {
        result = (DRConstant.EnemyWaveMoveState)this.StateMachine.StateCurrent.ID;
      }
      return result;
    }
  }

	#endregion Property and Field

	#region Unity Methods

  private void Start()
  {
    this.EnemyMg = DREnemyManager.Inst;
    this.PhaseMg = DRPhaseManager.Inst;
    this.PlayerMg = DRPlayerManager.Inst;
    this.InitializeStateMachine();
    // Starting in Idle means nothing moves until StartMove or StartStartLineState is called.
    this.StateMachine.ChangeState(this.StateList[(int)DRConstant.EnemyWaveMoveState.Idle]);
  }

  private void Update()
  {
    if (this.EnemyMg.IsUseStaticSkill)
    {
      return;
    }
    if (this.PlayerMg.PauseActiveTime)
    {
      return;
    }
    this.StateMachine.Update();
  }

  #endregion

  #region Public Methods

  public void OnWaveMoveArrive()
  {
    this.ArrivedTarget = true;
  }

  /// <summary>
  /// Puts every flag back to its start value, with MoveRight as the first direction, and returns to
  /// Idle. It needs the state machine, so it must run after Start.
  /// </summary>
  public void Init()
  {
    this.NowOdrState = DRConstant.EnemyWaveMoveState.MoveRight;
    this.NextLROdrState = DRConstant.EnemyWaveMoveState.MoveRight;
    this.IsCanActiveMove = false;
    this.ArrivedTarget = false;
    this.SetTargetZ = false;
    this.IsRareEnemyMove = false;
    this.StateMachine.ChangeState(this.StateList[(int)DRConstant.EnemyWaveMoveState.Idle]);
  }

  public void StartMove()
  {
    this.IsCanActiveMove = true;
  }

  public void FinishMove()
  {
    this.IsCanActiveMove = false;
  }

  public void StartStartLineState()
  {
    this.IsCanStartLineState = true;
  }

  #endregion

  #region Private Methods

  /// <summary>
  /// Issues one formation move for the given state. It does nothing when no enemy has appeared yet,
  /// when movement is not allowed, or in the case below.
  /// </summary>
  protected void OderMove(DRConstant.EnemyWaveMoveState moveState)
  {
    DREnemyManager.EnemyWaveInfo waveInfo = this.EnemyMg.WaveInfo;
    if (waveInfo.AppearedCount <= 0)
    {
      return;
    }
    // If only a support enemy is left and it is still in its Appear state, no order is given.
    if (waveInfo.AppearedLesserInfos.Count <= 0 && waveInfo.AppearedSupportInfo != null && (waveInfo.AppearedSupportInfo.Ctrl as DRReinforcementEnemyCtrl).StateID == (int)DRConstant.ReinforcementEnemyState.Appear)
    {
      return;
    }
    if (!this.IsCanActiveMove)
    {
      return;
    }
    GameObject endEnemyObj = null;
    float targetX = 0.0f;
    float moveSpeed = 0.0f;
    Vector3 moveOffset = Vector3.zero;
    DRData.DRDataWave nowWaveData = this.PhaseMg.NowWaveData;
    if (moveState != DRConstant.EnemyWaveMoveState.MoveLeft)
    {
      if (moveState != DRConstant.EnemyWaveMoveState.MoveRight)
      {
        if (moveState != DRConstant.EnemyWaveMoveState.MoveBack)
        {
          DREnemyCtrlBase downEndCtrl = this.EnemyMg.DownEndCtrl;
          endEnemyObj = downEndCtrl.gameObject;
          // On the first order of a step, the target is the end enemy's z minus 1. For example,
          // from z 3.2 the target is 2.2 and the offset is -1. If the move is re-issued after the
          // enemy has reached 2.7, the stored 2.2 is kept and the offset becomes -0.5.
          downEndCtrl.WaveAdvMoveTargetZ = ((!this.SetTargetZ) ? (endEnemyObj.transform.localPosition.z - 1f) : downEndCtrl.WaveAdvMoveTargetZ);
          moveOffset = new Vector3(0f, 0f, downEndCtrl.WaveAdvMoveTargetZ - endEnemyObj.transform.localPosition.z);
          // When the left-end enemy is not a lesser enemy, the legion's support vertical speed is
          // used as it is. Otherwise the speed is the wave's vertical speed plus the skill add,
          // times the bullet-time rate.
          moveSpeed = ((this.EnemyMg.LeftEndCtrl as DRLesserEnemyCtrl) == null) ? (nowWaveData as DRData.DRDataWaveLegion).SupportSpeedVertical : ((nowWaveData.SpeedVertical + this.SpeedUpSkillAddValue) * this.SpeedRateByBulletTime);
          this.SetTargetZ = true;
        }
        else
        {
          DREnemyCtrlBase downEndCtrl = this.EnemyMg.DownEndCtrl;
          endEnemyObj = downEndCtrl.gameObject;
          // The mirror of the forward step: the target is the end enemy's z plus 1, fixed by
          // SetTargetZ until the step arrives.
          downEndCtrl.WaveAdvMoveTargetZ = ((!this.SetTargetZ) ? (endEnemyObj.transform.localPosition.z + 1f) : downEndCtrl.WaveAdvMoveTargetZ);
          moveOffset = new Vector3(0f, 0f, downEndCtrl.WaveAdvMoveTargetZ - endEnemyObj.transform.localPosition.z);
          moveSpeed = ((this.EnemyMg.LeftEndCtrl as DRLesserEnemyCtrl) == null) ? (nowWaveData as DRData.DRDataWaveLegion).SupportSpeedVertical : ((nowWaveData.SpeedVertical + this.SpeedUpSkillAddValue) * this.SpeedRateByBulletTime);
          this.SetTargetZ = true;
        }
      }
      else
      {
        endEnemyObj = this.EnemyMg.RightEndCtrl.gameObject;
        float value = 5.3f;
        Vector2 scale = DRUtility.SizeToScaleVector2(this.EnemyMg.RightEndCtrl.EnemyUnitData.Size);
        // The right target keeps the end enemy's width inside the 5.3 edge. With scale.x 1.5,
        // targetX = 5.3 - 1.0 = 4.3, so an end enemy at x 2.0 gives an offset of 2.3.
        targetX = value - (scale.x - 0.5f);
        moveOffset = new Vector3(targetX - endEnemyObj.transform.localPosition.x, 0f, 0f);
        moveSpeed = ((this.EnemyMg.LeftEndCtrl as DRLesserEnemyCtrl) == null) ? (nowWaveData as DRData.DRDataWaveLegion).SupportSpeedHorizontal : ((nowWaveData.SpeedHorizontal + this.SpeedUpSkillAddValue) * this.SpeedRateByBulletTime);
      }
    }
    else
    {
      endEnemyObj = this.EnemyMg.LeftEndCtrl.gameObject;
      float value = -5.3f;
      Vector2 scale = DRUtility.SizeToScaleVector2(this.EnemyMg.LeftEndCtrl.EnemyUnitData.Size);
      // The left target mirrors the right one. With scale.x 1.5, targetX = -5.3 + 1.0 = -4.3.
      targetX = value + (scale.x - 0.5f);
      moveOffset = new Vector3(targetX - endEnemyObj.transform.localPosition.x, 0f, 0f);
      moveSpeed = ((this.EnemyMg.LeftEndCtrl as DRLesserEnemyCtrl) == null) ? (nowWaveData as DRData.DRDataWaveLegion).SupportSpeedHorizontal : ((nowWaveData.SpeedHorizontal + this.SpeedUpSkillAddValue) * this.SpeedRateByBulletTime);
    }
		// Only the first enemy ordered gets the arrival callback. All lesser enemies share the
		// same offset and speed, so one callback marks the whole formation's arrival.
		bool isFirstOrder = true;
		foreach (DREnemyManager.EnemyCtrlInfo info in waveInfo.AppearedLesserInfos)
		{
			// Dying enemies get no order and cannot hold the callback.
			if (!info.Ctrl.IsDying)
			{
				Vector3 localPosition = info.Ctrl.MyTransform.localPosition;
				Vector3 targetPosition = localPosition + moveOffset;
				info.Ctrl.WaveAdvMoveTargetZ = targetPosition.z;
				// An enemy that is already walking has its current walk command redirected;
				// otherwise a new walk command is pushed.
				DREnemyCmdWalk walkCmd = info.Ctrl.NowCmd as DREnemyCmdWalk;
				if (walkCmd == null)
				{
					walkCmd = (info.Ctrl.PushCmd(DRConstant.EnemyCmdType.Walk) as DREnemyCmdWalk);
				}
				if (isFirstOrder)
				{
					// Animation choice: FeverSkillWalk during fever wait. Otherwise, when the
					// enemy waits for or holds a skill, it uses FeverWalk if the speed-up is above
					// 0, else SkillWalk. Otherwise it uses NextWaveMove if the speed-up is above
					// 0, else Walk.
					walkCmd.DoMovePosition(moveSpeed, localPosition, targetPosition, new Action(this.OnWaveMoveArrive), ((!info.Ctrl.IsWhileFeverWait) ? ((!info.Ctrl.IsWaitSkill && !(info.Ctrl.UseSkill != null)) ? ((this.SpeedUpSkillAddValue <= 0f) ? DRConstant.AnimType.Walk : DRConstant.AnimType.NextWaveMove) : ((0f >= this.SpeedUpSkillAddValue) ? DRConstant.AnimType.SkillWalk : DRConstant.AnimType.FeverWalk)) : DRConstant.AnimType.FeverSkillWalk), true, false);
					isFirstOrder = false;
				}
				else
				{
					walkCmd.DoMovePosition(moveSpeed, localPosition, targetPosition, null, ((!info.Ctrl.IsWhileFeverWait) ? ((!info.Ctrl.IsWaitSkill && !(info.Ctrl.UseSkill != null)) ? ((this.SpeedUpSkillAddValue <= 0f) ? DRConstant.AnimType.Walk : DRConstant.AnimType.NextWaveMove) : ((0f >= this.SpeedUpSkillAddValue) ? DRConstant.AnimType.SkillWalk : DRConstant.AnimType.FeverWalk)) : DRConstant.AnimType.FeverSkillWalk), true, false);
				}
			}
		}
		// A lone support enemy moves only when no lesser enemy is left, and its speed is moveSpeed
		// multiplied by its unit speed; Speed must have a value here.
		if (waveInfo.AppearedLesserInfos.Count <= 0 && waveInfo.AppearedSupportInfo != null)
		{
			DREnemyCtrlBase ctrl = waveInfo.AppearedSupportInfo.Ctrl;
			if (ctrl.IsDying)
			{
				return;
			}
			Vector3 localPosition = ctrl.MyTransform.localPosition;
			Vector3 targetPosition = localPosition + moveOffset;
      ctrl.WaveAdvMoveTargetZ = targetPosition.z;
      DREnemyCmdWalk supportWalkCmd = ctrl.NowCmd as DREnemyCmdWalk;
      if (supportWalkCmd == null)
      {
        supportWalkCmd = (ctrl.PushCmd(DRConstant.EnemyCmdType.Walk) as DREnemyCmdWalk);
      }
			if (isFirstOrder)
        {
          // Speed example: moveSpeed 2, unit Speed 1.5, skill add 0.5 and rate 1 give (2 × 1.5 +
          // 0.5) × 1 = 3.5.
          supportWalkCmd.DoMovePosition((moveSpeed * ctrl.EnemyUnitData.Speed.Value + this.SpeedUpSkillAddValue) * this.SpeedRateByBulletTime, localPosition, targetPosition, new Action(this.OnWaveMoveArrive), ((!ctrl.IsWhileFeverWait) ? ((!ctrl.IsWaitSkill) ? DRConstant.AnimType.NextWaveMove : DRConstant.AnimType.SkillWalk) : DRConstant.AnimType.FeverSkillWalk), false, false);
          isFirstOrder = false;
        }
        else
        {
          supportWalkCmd.DoMovePosition((moveSpeed * ctrl.EnemyUnitData.Speed.Value + this.SpeedUpSkillAddValue) * this.SpeedRateByBulletTime, localPosition, targetPosition, null, ((!ctrl.IsWhileFeverWait) ? ((!ctrl.IsWaitSkill) ? DRConstant.AnimType.NextWaveMove : DRConstant.AnimType.SkillWalk) : DRConstant.AnimType.FeverSkillWalk), false, false);
        }
    }
  }

  /// <summary>
  /// In bonus rare-monster waves this returns unless the phase is Active. The first call switches
  /// to the bounce state and later calls only rescale speeds. In other waves it re-runs OderMove
  /// for the current state.
  /// </summary>
  public void ReOderMove()
  {
    if (PhaseMg.NowWaveData.Type == DRData.EWaveType.BonusRareMonster)
    {
      if (PhaseMg.NowPhase == DRConstant.PhaseType.FeverMode || PhaseMg.NowPhase != DRConstant.PhaseType.Active)
      {
        return;
      }
      if (IsRareEnemyMove == true)
      {
        RareEnemyChangeSpeed();
      }
      else
      {
        StateMachine.ChangeState(StateList[(int)DRConstant.EnemyWaveMoveState.MoveRareEnemy]);
				this.IsRareEnemyMove = true;
			}

      return;
    }

    this.OderMove((DRConstant.EnemyWaveMoveState)this.StateMachine.StateCurrent.ID);
  }

  /// <summary>
  /// Each move state calls this at the end of its Update, so FinishMove drops the wave into Idle on
  /// that update, after any arrival change made earlier in the same tick.
  /// </summary>
  protected void ChangeToIdleState()
  {
    if (!this.IsCanActiveMove)
    {
      this.StateMachine.ChangeState(this.StateList[(int)DRConstant.EnemyWaveMoveState.Idle]);
    }
  }

	/// <summary>
	/// 設計表によりレア出現で変更された移動速度を
	/// スキルの効果などで再設定する.
	/// </summary>
	public void RareEnemyChangeSpeed()
	{
		// This covers only lesser enemies that are walking. The new speed is the unit speed, or 1
		// if it has none, plus the skill add, times the rate. For example, (2 + 0.5) × 0.5 = 1.25.
		foreach (DREnemyManager.EnemyCtrlInfo enemy in EnemyMg.WaveInfo.AppearedLesserInfos)
		{
			if (enemy.Ctrl.IsDying)
				continue;

			var cmd = enemy.Ctrl.NowCmd as DREnemyCmdWalk;
			if (cmd != null)
			{
				var speed = enemy.Ctrl.EnemyUnitData.Speed.HasValue ? enemy.Ctrl.EnemyUnitData.Speed.Value : 1.0f;
				var movespeed = (speed + SpeedUpSkillAddValue) * SpeedRateByBulletTime;
				cmd.ChangeSpeed(movespeed);
			}
		}
	}

  /// <summary>
  /// This runs only once. Later calls keep the existing machine, and the add order gives each state
  /// the index of its enum value.
  /// </summary>
  protected void InitializeStateMachine()
  {
    if (this.StateMachine == null)
    {
      this.StateMachine = new DRStateMachine<DREnemyWaveMoveCtrl>(this);
      this.StateList = new List<DRState<DREnemyWaveMoveCtrl>>();
      this.StateList.Add(new DREnemyWaveMoveCtrl.DRStateIdle());
      this.StateList.Add(new DREnemyWaveMoveCtrl.DRStateMoveRight());
      this.StateList.Add(new DREnemyWaveMoveCtrl.DRStateMoveLeft());
      this.StateList.Add(new DREnemyWaveMoveCtrl.DRStateMoveAdv());
      this.StateList.Add(new DREnemyWaveMoveCtrl.DRStateMoveBack());
      this.StateList.Add(new DREnemyWaveMoveCtrl.DRStateMoveStartLine());
      this.StateList.Add(new DREnemyWaveMoveCtrl.DRStateMoveRareEnemy());
    }
  }

  #endregion

  private class DRStateIdle : DRState<DREnemyWaveMoveCtrl>
  {
    // コンストラクタ.
    public DRStateIdle() : base((int)DRConstant.EnemyWaveMoveState.Idle, "Idle") { }

    /// <summary>
    /// 初期化処理.
    /// </summary>
    public override void Enter(DREnemyWaveMoveCtrl owner)
    {
      base.Enter(owner);

      // Idle commands are only pushed when the tournament index is 0 or above and wave info
      // exists.
      if (DRPhaseManager.Inst.NowTournament >= 0)
      {
        if (owner.EnemyMg.WaveInfo != null)
        {
          // アニメーションを待機に
          foreach (var info in owner.EnemyMg.WaveInfo.AppearedLesserInfos)
          {
            // Enemies without a model get no Idle command.
            if (info.Ctrl.RefModelObject != null)
            {
              info.Ctrl.PushCmd(DRConstant.EnemyCmdType.Idle);
            }
          }
          if (owner.EnemyMg.WaveInfo.AppearedLesserInfos.Count <= 0 &&
              owner.EnemyMg.WaveInfo.AppearedSupportInfo != null)
          {
            owner.EnemyMg.WaveInfo.AppearedSupportInfo.Ctrl.PushCmd(DRConstant.EnemyCmdType.Idle);
          }
        }
      }
    }

    public override void Update(DREnemyWaveMoveCtrl owner)
    {
      base.Update(owner);
      // Both checks run each update, so a start-line request is seen even when movement is also
      // allowed.
      if (owner.IsCanActiveMove)
      {
        owner.StateMachine.ChangeState(owner.StateList[(int)owner.NowOdrState]);
      }

      if (owner.IsCanStartLineState)
      {
        owner.StateMachine.ChangeState(owner.StateList[(int)DRConstant.EnemyWaveMoveState.MoveStartLine]);
      }
    }
  }

  private class DRStateMoveRight : DRState<DREnemyWaveMoveCtrl>
  {
    public DRStateMoveRight() : base((int)DRConstant.EnemyWaveMoveState.MoveRight, "MoveRight") { }

    public override void Enter(DREnemyWaveMoveCtrl owner)
    {
      base.Enter(owner);
      owner.OderMove((DRConstant.EnemyWaveMoveState)this.ID);
      // The next sideways move is set to the opposite side, so after the vertical step the wave
      // walks back the other way.
      owner.NextLROdrState = DRConstant.EnemyWaveMoveState.MoveLeft;
    }

    public override void Update(DREnemyWaveMoveCtrl owner)
    {
      base.Update(owner);
      // After the sideways move arrives, BonusSweep waves step back toward positive z and all
      // other waves advance.
      if (owner.ArrivedTarget)
      {
        owner.SetTargetZ = false;
        owner.ArrivedTarget = false;
        if (owner.PhaseMg.NowWaveData.Type == DRData.EWaveType.BonusSweep)
        {
          owner.StateMachine.ChangeState(owner.StateList[(int)DRConstant.EnemyWaveMoveState.MoveBack]);
        }
        else
        {
          owner.StateMachine.ChangeState(owner.StateList[(int)DRConstant.EnemyWaveMoveState.MoveAdv]);
        }
      }
      owner.ChangeToIdleState();
    }
  }

  private class DRStateMoveLeft : DRState<DREnemyWaveMoveCtrl>
  {
    public DRStateMoveLeft() : base((int)DRConstant.EnemyWaveMoveState.MoveLeft, "MoveLeft") { }

    public override void Enter(DREnemyWaveMoveCtrl owner)
    {
      base.Enter(owner);
      owner.OderMove((DRConstant.EnemyWaveMoveState)this.ID);
      owner.NextLROdrState = DRConstant.EnemyWaveMoveState.MoveRight;
    }

    public override void Update(DREnemyWaveMoveCtrl owner)
    {
      base.Update(owner);
      if (owner.ArrivedTarget)
      {
        owner.SetTargetZ = false;
        owner.ArrivedTarget = false;
        if (owner.PhaseMg.NowWaveData.Type == DRData.EWaveType.BonusSweep)
        {
          owner.StateMachine.ChangeState(owner.StateList[(int)DRConstant.EnemyWaveMoveState.MoveBack]);
        }
        else
        {
          owner.StateMachine.ChangeState(owner.StateList[(int)DRConstant.EnemyWaveMoveState.MoveAdv]);
        }
      }
      owner.ChangeToIdleState();
    }
  }

  private class DRStateMoveAdv : DRState<DREnemyWaveMoveCtrl>
  {
    public DRStateMoveAdv() : base((int)DRConstant.EnemyWaveMoveState.MoveAdv, "MoveAdv") { }

    public override void Enter(DREnemyWaveMoveCtrl owner)
    {
      base.Enter(owner);
      owner.OderMove((DRConstant.EnemyWaveMoveState)this.ID);
    }

    public override void Update(DREnemyWaveMoveCtrl owner)
    {
      base.Update(owner);
      if (owner.EnemyMg.DownEndCtrl != null &&
        DRPhaseManager.Inst.NowPhase == DRConstant.PhaseType.Active &&
        !DRPlayerManager.Inst.PauseActiveTime)
      {
        bool reachedDeadline = false;
        // スプライトのZ方向はスプライトの当たり判定の中心点なので補正を入れる
        reachedDeadline = (owner.EnemyMg.DownEndCtrl.MyTransform.localPosition.z - DRUtility.SizeToScaleDeadlineY(owner.EnemyMg.DownEndCtrl.EnemyUnitData.Size)) <= (-6f);
        if (reachedDeadline)
        {
          // On reaching the deadline the phase manager is told, movement stops, and NowOdrState
          // becomes the next sideways direction so that a later StartMove resumes there before the
          // wave goes to Idle.
          owner.PhaseMg.OnReachedDeadline();
          owner.ArrivedTarget = false;
          owner.SetTargetZ = false;
          owner.FinishMove();
          owner.NowOdrState = owner.NextLROdrState;
          owner.StateMachine.ChangeState(owner.StateList[(int)DRConstant.EnemyWaveMoveState.Idle]);
          return;
        }
      }
      if (owner.ArrivedTarget)
      {
        owner.ArrivedTarget = false;
        owner.SetTargetZ = false;
        // After a vertical step, the wave walks toward the side that the last sideways Enter
        // stored.
        owner.StateMachine.ChangeState(owner.StateList[(int)owner.NextLROdrState]);
      }
      owner.ChangeToIdleState();
    }
  }

  private class DRStateMoveBack : DRState<DREnemyWaveMoveCtrl>
  {
    public DRStateMoveBack() : base((int)DRConstant.EnemyWaveMoveState.MoveBack, "MoveBack") { }

    public override void Enter(DREnemyWaveMoveCtrl owner)
    {
      base.Enter(owner);
      owner.OderMove((DRConstant.EnemyWaveMoveState)this.ID);
    }

    public override void Update(DREnemyWaveMoveCtrl owner)
    {
      base.Update(owner);
      if (owner.ArrivedTarget)
      {
        // 折り返しライン到達
        // 敵キャラの画像は上半分が描画されていないので
        // 画面外に出ているかの判定は、拡縮系の判定で補正をいれる
        if (owner.EnemyMg.UpEndCtrl != null)
        {
          // Off-screen test: the up-end enemy's z plus its size-based y reaches 8.
          bool isOffScreen = owner.EnemyMg.UpEndCtrl.MyTransform.localPosition.z + DRUtility.SizeToScaleVector2(owner.EnemyMg.UpEndCtrl.EnemyUnitData.Size).y >= 8f;
          if (isOffScreen)
          {
            // 一番後ろの列を削除
            DREnemyManager.EnemyWaveInfo waveInfo = owner.EnemyMg.WaveInfo;
            List<DREnemyManager.EnemyCtrlInfo> rowInfos = waveInfo.GetRowInfos(waveInfo.RowCount, false);
            if (rowInfos == null)
            {
              // Returning here leaves ArrivedTarget set, so the same check runs again on the next
              // update.
              return;
            }
            while (rowInfos.Count > 0)
            {
              // スキル予告アイコンをアニメーション継続
              rowInfos[0].Ctrl.SkillIconAnim.PlayEndAnim(false);
              // スキル選出を解除
              rowInfos[0].Ctrl.FinishEnemySkill(false);
              Vector3 localPosition = rowInfos[0].Ctrl.MyTransform.localPosition;
              DREnemyCmdEscape escapeCmd = (DREnemyCmdEscape)rowInfos[0].Ctrl.PushCmd(DRConstant.EnemyCmdType.Escape);
              escapeCmd.DoMovePosition(5f, localPosition, 15f, false);
            }
          }
        }
        owner.ArrivedTarget = false;
        owner.SetTargetZ = false;
        owner.StateMachine.ChangeState(owner.StateList[(int)owner.NextLROdrState]);
      }
      owner.ChangeToIdleState();
    }
  }

  private class DRStateMoveStartLine : DRState<DREnemyWaveMoveCtrl>
	{
		public DRStateMoveStartLine() : base((int)DRConstant.EnemyWaveMoveState.MoveStartLine, "MoveStartLine") { }

		public override void Enter(DREnemyWaveMoveCtrl owner)
		{
			base.Enter(owner);
			// Clearing the request here stops Idle from re-entering this state once the wave
			// returns.
			owner.IsCanStartLineState = false;
		}

    public override void Update(DREnemyWaveMoveCtrl owner)
    {
      base.Update(owner);
      // 12 units per second, scaled by the enemy-unit time group's delta, moves every lesser enemy
      // toward positive z directly, without walk commands.
      float moveZ = 12f * DRTime.deltaTime[(int)DRTime.Group.EnemyUnit];
      foreach (DREnemyManager.EnemyCtrlInfo info in owner.EnemyMg.WaveInfo.AppearedLesserInfos)
      {
        Vector3 localPosition = info.Ctrl.MyTransform.localPosition;
        localPosition.z += moveZ;
        info.Ctrl.MyTransform.localPosition = localPosition;
      }
      // Once the up-end enemy reaches z 7.65, a finish message is broadcast and the wave goes back
      // to Idle.
      bool reachedStartLine = owner.EnemyMg.UpEndCtrl.MyTransform.localPosition.z >= 7.65f;
      if (reachedStartLine)
      {
        DRUtility.RootBroadcastMessage("OnDeadlineReturnToStartlineEnemyFinished", SendMessageOptions.DontRequireReceiver);
        owner.StateMachine.ChangeState(owner.StateList[(int)DRConstant.EnemyWaveMoveState.Idle]);
      }
    }

    public override void Exit(DREnemyWaveMoveCtrl owner)
		{
			base.Exit(owner);
		}
	}

	private class DRStateMoveRareEnemy : DRState<DREnemyWaveMoveCtrl>
	{
		public DRStateMoveRareEnemy()
			: base((int)DRConstant.EnemyWaveMoveState.MoveRareEnemy, "MoveRareEnemy") { }

		public override void Enter(DREnemyWaveMoveCtrl owner)
		{
			base.Enter(owner);
			foreach (var enemy in owner.EnemyMg.WaveInfo.AppearedInfos)
			{
				if (enemy.Ctrl == null)
					continue;

				int Dir = 0;
				// Range(0, 2) with int arguments returns 0 or 1, so each enemy starts toward the
				// right or the left with equal chance. isInit keeps its current position.
				Dir = UnityEngine.Random.Range(0, 2);
				bool RightDir = (Dir == 0) ? true : false;
				var size = DRUtility.SizeToScaleVector2(enemy.Ctrl.EnemyUnitData.Size).x;
				ChangeMoveCmd(owner, enemy.Ctrl, size, RightDir, true);
			}
		}

		public override void Update(DREnemyWaveMoveCtrl owner)
		{
			// While movement is not allowed the enemies are not checked, so none turns around.
			if (!owner.IsCanActiveMove)
				return;

			base.Update(owner);
			foreach (var enemy in owner.EnemyMg.WaveInfo.AppearedInfos)
			{
				if (enemy.Ctrl == null)
					continue;
				if (enemy.Ctrl.IsDying)
					continue;

				var size = DRUtility.SizeToScaleVector2(enemy.Ctrl.EnemyUnitData.Size).x;
				// Bound example: with size 1.5 the right bound is 5.3 - 1.5 + 0.5 = 4.3. An enemy
				// past it is snapped back to 4.3 and sent walking toward -5.3.
				if (enemy.Ctrl.MyTransform.localPosition.x > +5.3f - size + 0.5f)
				{
					ChangeMoveCmd(owner, enemy.Ctrl, size, false);
				}
				else if (enemy.Ctrl.MyTransform.localPosition.x < -5.3f + size - 0.5f)
				{
					ChangeMoveCmd(owner, enemy.Ctrl, size, true);
				}
			}
		}

		public override void Exit(DREnemyWaveMoveCtrl owner)
		{
			base.Exit(owner);
		}

		/// <summary>
		/// Unless isInit is set, the enemy is snapped to the inner bound of the side it is leaving,
		/// then sent walking to the far edge at x ±5.3. That edge lies beyond the opposite bound,
		/// so Update turns the enemy around when it crosses that bound.
		/// </summary>
		private void ChangeMoveCmd(DREnemyWaveMoveCtrl owner, DREnemyCtrlBase enemy, float size, bool isRight, bool isInit = false)
		{
			var currentPos = enemy.MyTransform.localPosition;
			if (!isInit)
			{
				currentPos.x = isRight ? -5.3f + size - 0.5f : +5.3f - size + 0.5f;
				enemy.MyTransform.localPosition = currentPos;
			}

			Vector3 move_to = currentPos;
			move_to.x = isRight ? (5.3f) : (-5.3f);

			DREnemyCmdWalk walkCmd = enemy.NowCmd as DREnemyCmdWalk;
			if (walkCmd == null)
			{
				walkCmd = enemy.PushCmd(DRConstant.EnemyCmdType.Walk) as DREnemyCmdWalk;
			}
			// If no walk command can be obtained, the enemy is left without a move order.
			if (walkCmd == null)
				return;
			// A unit with no speed value walks at 1 here, as in RareEnemyChangeSpeed for the
			// same case.
			float speed = enemy.EnemyUnitData.Speed.HasValue ? enemy.EnemyUnitData.Speed.Value : 1.0f;
			speed = (speed + owner.SpeedUpSkillAddValue) * owner.SpeedRateByBulletTime;
			walkCmd.DoMovePosition(speed, currentPos, move_to, null, DRConstant.AnimType.SkillWalk, true, false);
		}

		}
}
