/*
 * Shows the current group's details on one of two observer objects, switching between
 * RefObservers[0] and [1] as the shown group index NowDispIdx grows. Entering its IntroduceEnemy
 * state makes both observers visible. It then sets the observer at NowDispIdx % 2 to Out and the
 * other to In and sends the group's controllers to the shown observer. Last, it raises IsDisped,
 * which the manager waits for. Leaving IntroduceEnemy clears IsDisped, and leaving WaitForInput
 * moves on to the next group.
 */
using System.Collections.Generic;
using UnityEngine;

public class DRIntroductionWaveMsgWindowCtrl : DRIntroductionWaveCtrlBase
{
	//================================================================================
	// public
	//================================================================================

	public int NowDispIdx { get; protected set; }
	public bool IsDisped { get; protected set; }

	//================================================================================
	// protected
	//================================================================================

	protected override void InitializeStateMachine()
	{
		base.InitializeStateMachine();

		// The states are built once; each list position equals the state's ID.
		if(StateMachine == null)
		{
			StateMachine = new DRStateMachine<DRIntroductionWaveCtrlBase>(this);

			StateList = new List<DRState<DRIntroductionWaveCtrlBase>>();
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

		public override void Enter(DRIntroductionWaveCtrlBase owner)
		{
			base.Enter(owner);


			DRIntroductionWaveMsgWindowCtrl ctrl = owner as DRIntroductionWaveMsgWindowCtrl;
			// Idle restarts from the first group and sets both observers' alpha to 0 at once
			// through a zero-length tween.
			ctrl.NowDispIdx = 0;
			ctrl.IsDisped   = false;

			for (int i = 0; i < 2; i++)
			{
				TweenAlpha.Begin(ctrl.Mg.RefObservers[i], 0.0f, 0.0f);
			}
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
		private DRIntroductionWaveMsgWindowCtrl OwnerCtrl;

		public DRStateIntroduceEnemy():
			base(3, "IntroduceEnemy")
		{
		}

		public override void Enter(DRIntroductionWaveCtrlBase owner)
		{
			base.Enter(owner);


			OwnerCtrl = owner as DRIntroductionWaveMsgWindowCtrl;

			// Example: NowDispIdx 0 uses observer 0, 1 uses observer 1, and 2 uses observer 0
			// again while showing group 2.
			GameObject nowDispObserver = owner.Mg.RefObservers[(OwnerCtrl.NowDispIdx % 2)];

			for (int i = 0; i < 2; i++)
			{
				if (OwnerCtrl.Mg.RefObservers[i].gameObject.activeSelf == false)
				{
					OwnerCtrl.Mg.RefObservers[i].gameObject.SetActive(true);
				}
				// Both observers are set to full alpha at once; their own tweens then decide what
				// is seen.
				TweenAlpha.Begin(OwnerCtrl.Mg.RefObservers[i], 0.0f, 1.0f);
			}

			DRIntroductionWaveObserverAlphaCtrl introductionWaveCtrl = nowDispObserver.GetComponent<DRIntroductionWaveObserverAlphaCtrl>();
			introductionWaveCtrl.Oder = DRConstant.IntroduceWaveMsgOderAlpha.Out;

			for (int i = 0; i < 2; i++)
			{
				if (i != (OwnerCtrl.NowDispIdx % 2))
				{
					DRIntroductionWaveObserverAlphaCtrl hideIntroductionWaveCtrl	= owner.Mg.RefObservers[i].GetComponent<DRIntroductionWaveObserverAlphaCtrl>();
					hideIntroductionWaveCtrl.Oder									= DRConstant.IntroduceWaveMsgOderAlpha.In;
				}
			}

			// Sends OnIntroductionWaveSync to every component under the shown observer, which
			// fills in the name, count, level and icon; components without the method are skipped.
			nowDispObserver.BroadcastMessage("OnIntroductionWaveSync", owner.Mg.IntroductionEnemyDatas[OwnerCtrl.NowDispIdx].RefCtrls, SendMessageOptions.DontRequireReceiver);

			OwnerCtrl.IsDisped = true;
		}

		public override void Update(DRIntroductionWaveCtrlBase owner)
		{
			base.Update(owner);
		}

		public override void Exit(DRIntroductionWaveCtrlBase owner)
		{
			base.Exit(owner);


			// OwnerCtrl is the one stored in Enter, so Exit relies on Enter having run.
			OwnerCtrl.IsDisped = false;
		}
	}

	protected class DRStateWaitForInput : DRState<DRIntroductionWaveCtrlBase>
	{
		public DRStateWaitForInput():
			base(4, "WaitForInput")
		{
		}

		public override void Exit(DRIntroductionWaveCtrlBase owner)
		{
			base.Exit(owner);


			DRIntroductionWaveMsgWindowCtrl ctrl = owner as DRIntroductionWaveMsgWindowCtrl;
			// Incremented on leaving WaitForInput, so the next IntroduceEnemy shows the following
			// group.
			ctrl.NowDispIdx++;
		}
	}
}
