/*
 * Base for state machines that run an introduction wave. A derived class builds StateMachine and
 * StateList in InitializeStateMachine, and RefStateMachine builds them on first use. The manager's
 * events switch states by fixed index from 0 to 4, so StateList must hold five states in the order
 * idle, rare enemy, demo, introduce enemy and wait for input. Mg is set through OnManagerStarted.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary> ウェーブに登場する情報にアクセスできるステートマシンのベース </summary>
/// <remarks> ステートマシンには DRStateMachineの他に DRIntroductionWaveManagerを持たせます </remarks>
public abstract class DRIntroductionWaveCtrlBase : MonoBehaviour
{
    public DRIntroductionWaveManager Mg { get; protected set; }

	protected DRStateMachine<DRIntroductionWaveCtrlBase> StateMachine;
	protected List<DRState<DRIntroductionWaveCtrlBase>> StateList;
	protected DRStateMachine<DRIntroductionWaveCtrlBase> RefStateMachine
	{
		get
		{
			if( StateMachine == null )
			{
				InitializeStateMachine();
			}
			return StateMachine;
		}
	}

	protected virtual void OnEnable()
	{
		// Runs on every enable, so overrides must avoid rebuilding the states each time.
		InitializeStateMachine();

	} // OnEnable

	protected virtual void Update()
	{
        RefStateMachine.Update();

	} // Update

	public void OnManagerStarted( DRIntroductionWaveManager mg ) { Mg = mg; }
    /// <summary>
    /// Each event maps to a fixed StateList index, which must match the order the states are added.
    /// </summary>
    public void OnIntroductionWaveIdleStarted() { RefStateMachine.ChangeState( StateList[0] ); }
    public void OnIntroductionWaveRareEnemyStarted() { RefStateMachine.ChangeState( StateList[1] ); }
    public void OnIntroductionWaveDemoStarted() { RefStateMachine.ChangeState( StateList[2] ); }
    public void OnIntroductionWaveIntroduceEnemyStarted() { RefStateMachine.ChangeState( StateList[3] ); }
    public void OnIntroductionWaveWaitForInputStarted() { RefStateMachine.ChangeState( StateList[4] ); }

	protected virtual void InitializeStateMachine()
	{

	} // InitializeStateMachine()
}
