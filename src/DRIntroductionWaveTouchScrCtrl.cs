/*
 * Reports whether the screen was tapped while the introduction waits for input. Only its
 * WaitForInput state listens. Enter subscribes to Gesture.onShortTapE and clears the flags, and
 * the tap handler sets a state-local flag. Update copies that flag to the controller's IsTouched,
 * which the manager reads. Exit unsubscribes and clears IsTouched again.
 */
using UnityEngine;

public class DRIntroductionWaveTouchScrCtrl : DRIntroductionWaveCtrlBase
{
	//================================================================================
	// property
	//================================================================================

	public bool IsTouched { get; protected set; }

	//================================================================================
	// protected
	//================================================================================

	protected override void InitializeStateMachine()
	{
		base.InitializeStateMachine();

		// The states are created once, so the same WaitForInput object subscribes and unsubscribes
		// in every input round.
		if(StateMachine == null)
		{
			StateMachine = new DRStateMachine<DRIntroductionWaveCtrlBase>(this);

			StateList = new System.Collections.Generic.List<DRState<DRIntroductionWaveCtrlBase>>();
			StateList.Add(new DRStateIdle());
			StateList.Add(new DRStateRareEnemy());
			StateList.Add(new DRStateDemo());
			StateList.Add(new DRStateIntroduceEnemy());
			StateList.Add(new DRStateWaitForInput());
		}
	}

	//================================================================================
	// protected class
	//================================================================================

	protected class DRStateIdle : DRState<DRIntroductionWaveCtrlBase>
	{
		public DRStateIdle():
			base(0, "Idle")
		{
		}
	}

	protected class DRStateRareEnemy : DRState<DRIntroductionWaveCtrlBase>
	{
		public DRStateRareEnemy():
			base(1, "RareEnemy")
		{
		}
	}

	protected class DRStateDemo : DRState<DRIntroductionWaveCtrlBase>
	{
		public DRStateDemo():
			base(2, "Demo")
		{
		}
	}

	protected class DRStateIntroduceEnemy : DRState<DRIntroductionWaveCtrlBase>
	{
		public DRStateIntroduceEnemy():
			base(3, "IntroduceEnemy")
		{

		}
	}

	protected class DRStateWaitForInput : DRState<DRIntroductionWaveCtrlBase>
	{
		protected bool IsTouched;
		protected DRIntroductionWaveTouchScrCtrl OwnerCtrl;

		public DRStateWaitForInput() :
			base(4, "WaitForInput")
		{
		}

		public override void Enter(DRIntroductionWaveCtrlBase owner)
		{
			base.Enter(owner);


			// Each Enter adds the handler and only Exit removes it, so the two must stay paired.
			Gesture.onShortTapE += OnShortTap;

			// Cleared here so a tap from an earlier round does not count.
			IsTouched              = false;
			OwnerCtrl              = owner as DRIntroductionWaveTouchScrCtrl;
			OwnerCtrl.IsTouched = false;
		}

		public override void Update(DRIntroductionWaveCtrlBase owner)
		{
			base.Update(owner);

			// The flag stays true until Exit, so the manager sees the tap on every frame until the
			// state changes.
			if(IsTouched == true)
			{
				OwnerCtrl.IsTouched = true;
			}
		}

		public override void Exit(DRIntroductionWaveCtrlBase owner)
		{
			base.Exit(owner);


			Gesture.onShortTapE -= OnShortTap;

			OwnerCtrl.IsTouched = false;
		}

		private void OnShortTap(Vector2 pos)
		{
			// Only the local flag is set here; Update passes it on.
			IsTouched = true;
		}
	}
}
