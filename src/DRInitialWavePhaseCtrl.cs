/*
 * Starts an initial enemy wave. On enable, it shows the phase UI and enters CreateWave, which asks
 * DREnemyManager to build the wave and falls back to Idle at once; it then broadcasts
 * OnInitialWaveStarted. Each Update runs the machine and then ChangeNextWaveState, so the phase
 * moves on to the next-wave phase as soon as the base-class checks pass.
 */
using UnityEngine;
using System.Collections.Generic;


/// 初期敵表示ウェーブフェイズクラス
public class DRInitialWavePhaseCtrl : DRPhaseCtrlBase {

	protected DRStateMachine<DRInitialWavePhaseCtrl>			StateMachine;
	/// <summary>
	/// Indexed by InitialWavePhaseState cast to int, so Idle must stay first and CreateWave second
	/// in InitializeStateMachine.
	/// </summary>
	protected List<DRState<DRInitialWavePhaseCtrl>>				StateList;

	/// <summary>
	/// コンポーネント初期化
	/// </summary>
	protected override void Start() {
		
		base.Start();
	}


	/// <summary>
	/// 有効化時処理
	/// </summary>
	protected override void OnEnable() {
		base.OnEnable();

		// 画面表示
		NGUITools.SetActive(RefPhaseUIObj, true);


		// ステートマシン初期化
		InitializeStateMachine();
		StateMachine.ChangeState(StateList[(int)DRConstant.InitialWavePhaseState.CreateWave]);

		DRBattleUtility.Inst.BroadcastMessageForControllers("OnInitialWaveStarted");

	}


	/// <summary>
	/// 無効化時処理
	/// </summary>
	protected override void OnDisable() {
		
		base.OnDisable();
	}

	/// <summary>
	/// 更新時処理
	/// </summary>
	protected override void Update() {
		
		base.Update();


		if(StateMachine != null) {
			StateMachine.Update();
		}


		// Checked every frame, even while the wave is still being built; the IsCreatedWave check
		// keeps it from firing early.
		ChangeNextWaveState();
	}

	/// <summary>
	/// 初期ウェーブ作成完了
	/// </summary>
	protected void OnCreatedWave() {

		// The flag passed to StartStandbyPhase marks wave completion with false and helper
		// completion with true.
		DRPhaseManager.Inst.StartStandbyPhase(false);
	}

	/// <summary>
	/// 初期ヘルパー作成完了
	/// </summary>
	protected void OnCreatedHelper() {

		DRPhaseManager.Inst.StartStandbyPhase(true);
	}



	/// <summary>
	/// ステートマシンの初期化
	/// </summary>
	private void InitializeStateMachine() {

		if(StateMachine == null) {
			StateMachine	= new DRStateMachine<DRInitialWavePhaseCtrl>(this);
			StateList		= new List<DRState<DRInitialWavePhaseCtrl>>();
			StateList.Add(new DRStateIdle() );
			StateList.Add(new DRStateCreateWave() );
		}
	}


	/// <summary>
	/// 待機状態
	/// </summary>
	class DRStateIdle : DRState<DRInitialWavePhaseCtrl> {
		public DRStateIdle() : base ((int)DRConstant.InitialWavePhaseState.Idle, "Idle") { }
	
		public override void Enter(DRInitialWavePhaseCtrl owner) {
			base.Enter(owner);
		}
		
		public override void Update(DRInitialWavePhaseCtrl owner) {
			base.Update(owner);
		}
	}
	
	/// <summary>
	/// ウェーブ作成状態
	/// </summary>
	class DRStateCreateWave : DRState<DRInitialWavePhaseCtrl> {
		public DRStateCreateWave() : base ((int)DRConstant.InitialWavePhaseState.CreateWave, "CreateWave") { }

		public override void Enter(DRInitialWavePhaseCtrl owner) {
			base.Enter(owner);

			// 敵ウェーブ作成開始
			DREnemyManager.Inst.CreateWave();

			// CreateWave does its work in Enter alone; the machine then rests in Idle, which does
			// nothing, until the phase is enabled again.
			owner.StateMachine.ChangeState(owner.StateList[(int)DRConstant.InitialWavePhaseState.Idle]);
		}
		
		public override void Update(DRInitialWavePhaseCtrl owner) {
			base.Update(owner);
		}
	}
}
