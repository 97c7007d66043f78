/*
 * Runs the enemy side of the introduction wave, stepping through Mg.IntroductionEnemyDatas one
 * entry at a time. Idle resets the counter to 0. IntroduceEnemy moves the current entry's enemy
 * objects onto layer 11. WaitForInput advances NowDispIdx and reports whether entries remain, and
 * on exit it returns the entry just shown to layer 0. ResetLayer does the same return outside the
 * state flow.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary> 紹介バトルモードの敵キャラクタのステートマシン </summary>
public class DRIntroductionWaveEnemyCtrl : DRIntroductionWaveCtrlBase
{
	public int NowDispIdx { get; protected set; }

	public bool IsCanNextIntroduction { get; protected set; }

	public void ResetLayer()
	{
		// NowDispIdx - 1 is the entry last introduced. For example, after the first WaitForInput,
		// NowDispIdx is 1, so entry 0 goes back to layer 0. Out-of-range indices do nothing.
		if( NowDispIdx - 1 < 0 || Mg.IntroductionEnemyDatas.Count <= NowDispIdx - 1 ) return;
		List<DREnemyCtrlBase> refCtrls = Mg.IntroductionEnemyDatas[NowDispIdx - 1].RefCtrls;
		foreach( DREnemyCtrlBase ctrl in refCtrls )
		{
			NGUITools.SetLayer( ctrl.gameObject, 0 );
		}
	}

	protected override void InitializeStateMachine()
	{
		base.InitializeStateMachine();

		// States are built only once, so re-enabling keeps the same instances.
		if( StateMachine == null )
		{
			StateMachine = new DRStateMachine<DRIntroductionWaveCtrlBase>( this );
			StateList = new List<DRState<DRIntroductionWaveCtrlBase>>();
			// The order must match the indices used by the base class's event methods.
			StateList.Add( new DRStateIdle() );
			StateList.Add( new DRStateRareEnemy() );
			StateList.Add( new DRStateDemo() );
			StateList.Add( new DRStateIntroduceEnemy() );
			StateList.Add( new DRStateWaitForInput() );
		}
	}

	protected class DRStateIdle : DRState<DRIntroductionWaveCtrlBase>
	{
		public DRStateIdle()
			: base( 0, "Idle" )
		{
		}

		public override void Enter( DRIntroductionWaveCtrlBase owner )
		{
			base.Enter( owner );

			DRIntroductionWaveEnemyCtrl enemyCtrl = owner as DRIntroductionWaveEnemyCtrl;
			enemyCtrl.NowDispIdx = 0;
			enemyCtrl.IsCanNextIntroduction = false;
		}
	}
	protected class DRStateRareEnemy : DRState<DRIntroductionWaveCtrlBase>
	{
		public DRStateRareEnemy()
			: base( 1, "RareEnemy" )
		{
		}
	}
	protected class DRStateDemo : DRState<DRIntroductionWaveCtrlBase>
	{
		public DRStateDemo()
			: base( 2, "Demo" )
		{
		}
	}
	protected class DRStateIntroduceEnemy : DRState<DRIntroductionWaveCtrlBase>
	{
		protected DRIntroductionWaveEnemyCtrl OwnerCtrl;

		public DRStateIntroduceEnemy()
			: base( 3, "IntroduceEnemy" )
		{
		}

		public override void Enter( DRIntroductionWaveCtrlBase owner )
		{
			base.Enter( owner );

			OwnerCtrl = owner as DRIntroductionWaveEnemyCtrl;

			// There is no bounds check here, so NowDispIdx must be a valid index when this state
			// is entered.
			List<DREnemyCtrlBase> refCtrls = OwnerCtrl.Mg.IntroductionEnemyDatas[OwnerCtrl.NowDispIdx].RefCtrls;
			foreach( DREnemyCtrlBase ctrl in refCtrls )
			{
				NGUITools.SetLayer( ctrl.gameObject, 11 );
			}
		}

		public override void Update( DRIntroductionWaveCtrlBase owner )
		{
			base.Update( owner );
		}

		public override void Exit( DRIntroductionWaveCtrlBase owner )
		{
			base.Exit( owner );
		}
	}
	protected class DRStateWaitForInput : DRState<DRIntroductionWaveCtrlBase>
	{
		public DRStateWaitForInput()
			: base( 4, "WaitForInput" )
		{
		}

		public override void Enter( DRIntroductionWaveCtrlBase owner )
		{
			base.Enter( owner );

			DRIntroductionWaveEnemyCtrl enemyCtrl = owner as DRIntroductionWaveEnemyCtrl;
			enemyCtrl.NowDispIdx++;
			// With 3 entries, the third WaitForInput makes NowDispIdx 3, so this becomes false.
			enemyCtrl.IsCanNextIntroduction = enemyCtrl.NowDispIdx < enemyCtrl.Mg.IntroductionEnemyDatas.Count;
		}

		public override void Update( DRIntroductionWaveCtrlBase owner )
		{
			base.Update( owner );
		}

		public override void Exit( DRIntroductionWaveCtrlBase owner )
		{
			base.Exit( owner );

			DRIntroductionWaveEnemyCtrl enemyCtrl = owner as DRIntroductionWaveEnemyCtrl;
			// Uses the same range guard as ResetLayer before returning the last shown entry to
			// layer 0.
			if( enemyCtrl.NowDispIdx - 1 < 0 || enemyCtrl.Mg.IntroductionEnemyDatas.Count <= enemyCtrl.NowDispIdx - 1 ) return;
			List<DREnemyCtrlBase> refCtrls = enemyCtrl.Mg.IntroductionEnemyDatas[enemyCtrl.NowDispIdx - 1].RefCtrls;
			foreach( DREnemyCtrlBase ctrl in refCtrls )
			{
				NGUITools.SetLayer( ctrl.gameObject, 0 );
			}
		}
	}
}
