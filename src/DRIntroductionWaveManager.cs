/*
 * Runs the introduction of a wave's enemies as a five-state machine whose state IDs 0 to 4 are
 * also indexes into StateList and EventHandler. Enabling starts at state 1, which marks
 * sacrifice-class enemies and waits 1.5 seconds if any were found. State 2 groups the lesser
 * enemies by unit ID, state 3 shows one group through the child controllers, and state 4 waits for
 * the next button or a tap. Each advance returns to state 3 for the next group or ends in state 0
 * with the finished flag raised, as skipping does; disabling returns to state 0 without raising
 * it. Every state's Enter forwards the change to all child controllers.
 */
using UnityEngine;
using System.Collections.Generic;

public class DRIntroductionWaveManager : MonoBehaviour
{
	//================================================================================
	// public delegate
	//================================================================================

	public delegate void IntroductionEventHandler();

	//================================================================================
	// public class
	//================================================================================

	public class DREnemyIntroductionData
	{
		/// <summary>
		/// One introduction group: the unit ID shared by some lesser enemies, and every controller
		/// in the wave with that ID.
		/// </summary>
		public int MasterID;
		public List<DREnemyCtrlBase> RefCtrls;

		public DREnemyIntroductionData()
		{
			RefCtrls = new List<DREnemyCtrlBase>();
		}
	}

	//================================================================================
	// protected class
	//================================================================================

	private class DRStateIdle : DRState<DRIntroductionWaveManager>
	{
		public DRStateIdle():
			base(0, "Idle")
		{}

		public override void Enter(DRIntroductionWaveManager owner)
		{
			base.Enter(owner);

			owner.EventHandler[ID]();

			// Controllers are notified first, then disabled so their Update stops; IntroduceEnemy
			// enables them again.
			foreach(DRIntroductionWaveCtrlBase ctrl in owner.IntroductionCtrls)
			{
				ctrl.enabled = false;
			}
		}

		public override void Update(DRIntroductionWaveManager owner)
		{
			base.Update(owner);
		}
	}

	private class DRStateRareEnemy : DRState<DRIntroductionWaveManager>
	{
		private float WaitTime;
		private bool IsRare;

		public DRStateRareEnemy():
			base(1, "RareEnemy")
		{}

		public override void Enter(DRIntroductionWaveManager owner)
		{
			base.Enter(owner);

			owner.EventHandler[ID]();

			// The wait only runs when a marked enemy is found; otherwise Update moves to state 2
			// on the first frame.
			WaitTime = 1.5f;
			IsRare = false;

			foreach(DREnemyManager.EnemyCtrlInfo info in DREnemyManager.Inst.WaveInfo.AppearedInfos)
			{
				if(info.Ctrl == null)
				{
					continue;
				}

				// Only GoldSacrifice and ReinforcementSacrifice enemies get the effect, label,
				// animation and sound; the default case skips all others.
				switch(info.Ctrl.EnemyUnitData.Class)
				{
				case DRData.EClass.GoldSacrifice:
				case DRData.EClass.ReinforcementSacrifice:
					break;

				default:
					continue;
				}

				GameObject rareEnemyEffectGO = DRUtility.Instantiate(owner.RefRareEnemyEffectPf, info.Ctrl.transform);
				rareEnemyEffectGO.transform.position = info.Ctrl.transform.position;

				// Large units get particles scaled by 1.5.
				if(info.Ctrl.EnemyUnitData.Size == DRData.EUnitSize.L)
				{
					ParticleSystem[] particles = rareEnemyEffectGO.GetComponentsInChildren<ParticleSystem>();
					foreach(ParticleSystem particle in particles)
					{
						particle.startSize *= 1.5f;
					}
				}

				// Both spawned objects are destroyed after 2 seconds, which is longer than the 1.5
				// second wait.
				Destroy(rareEnemyEffectGO, 2.0f);

				GameObject rareEnemyLabelGO = DRUtility.Instantiate(owner.RefRareEnemyLabelPf, DRBattleUtility.Inst.RefTemp2DMiddleObj.transform);
				// The label lives in 2D UI space: the enemy's world position is projected through
				// the 3D camera, then raised 65 units for size M and 130 for any other size.
				Vector3 labelPos = DRUtility.GetPositionToScreen(DRPhaseManager.Inst.Ref3DCamera, info.Ctrl.transform.position);
				labelPos.y += (info.Ctrl.EnemyUnitData.Size == DRData.EUnitSize.M) ? 65.0f : 130.0f;
				rareEnemyLabelGO.transform.localPosition = labelPos;

				if(info.Ctrl.EnemyUnitData.Size == DRData.EUnitSize.L)
				{
					TweenScale labelScale = rareEnemyLabelGO.GetComponentInChildren<TweenScale>();
					labelScale.to *= 1.5f;
				}

				Destroy(rareEnemyLabelGO, 2.0f);

				info.Ctrl.AnimCtrl.PlayHighPriorityAnim(DRConstant.AnimType.Rare);

				// The sound plays once for each marked enemy.
				SysGame.Sound.PlaySE("SE_Btl_UI_Rare");

				IsRare = true;
			}
		}

		public override void Update(DRIntroductionWaveManager owner)
		{
			base.Update(owner);

			if(IsRare == true)
			{
				WaitTime -= Time.deltaTime;
				if(0 < WaitTime)
				{
					return;
				}

				IsRare = false;
			}

			// Reached at once when IsRare is false, or after 1.5 seconds of summed frame time when
			// it was true.
			owner.StateMachine.ChangeState(owner.StateList[2]);
		}
	}

	private class DRStateDemo : DRState<DRIntroductionWaveManager>
	{
		public DRStateDemo():
			base(2, "Introduction")
		{}

		public override void Enter(DRIntroductionWaveManager owner)
		{
			base.Enter(owner);

			owner.EventHandler[ID]();

			// Demo has no frame of its own: it builds the groups and moves straight to state 3
			// within Enter.
			owner.InitIntroductionData();
			owner.StateMachine.ChangeState(owner.StateList[3]);
		}

		public override void Update(DRIntroductionWaveManager owner)
		{
			base.Update(owner);
		}
	}

	private class DRStateIntroduceEnemy : DRState<DRIntroductionWaveManager>
	{
		public DRStateIntroduceEnemy():
			base(3, "IntroduceEnemy")
		{}

		public override void Enter(DRIntroductionWaveManager owner)
		{
			base.Enter(owner);

			owner.EventHandler[ID]();

			// MsgBGFadedIn is reset only in OnEnable, so the background tweens play once per
			// enable and not again for each later group.
			if(owner.MsgBGFadedIn == false)
			{
				owner.RefTweenBG.enabled = true;
				owner.RefTweenBG.ResetToBeginning();
				owner.RefTweenBG.Play(true);

				owner.RefTweenMsgBG.enabled = true;
				owner.RefTweenMsgBG.ResetToBeginning();
				owner.RefTweenMsgBG.Play(true);

				owner.MsgBGFadedIn = true;
			}

			foreach(DRIntroductionWaveCtrlBase ctrl in owner.IntroductionCtrls)
			{
				ctrl.enabled = true;
			}
		}

		public override void Update(DRIntroductionWaveManager owner)
		{
			base.Update(owner);

			foreach(DRIntroductionWaveCtrlBase ctrl in owner.IntroductionCtrls)
			{
				DRIntroductionWaveMsgWindowCtrl msgWindowCtrl = ctrl as DRIntroductionWaveMsgWindowCtrl;
				// The message window controller raises IsDisped after showing the current group;
				// this check runs every frame until then.
				if(msgWindowCtrl != null && msgWindowCtrl.IsDisped == true)
				{
					owner.StateMachine.ChangeState(owner.StateList[4]);
				}
			}
		}
	}

	protected class DRStateWaitForInput : DRState<DRIntroductionWaveManager>
	{
		public DRStateWaitForInput():
			base(4, "WaitForInput")
		{}

		public override void Enter(DRIntroductionWaveManager owner)
		{
			base.Enter(owner);

			owner.EventHandler[ID]();
		}

		public override void Update(DRIntroductionWaveManager owner)
		{
			base.Update(owner);

			// While set, neither the button nor a tap advances; a stored button press stays
			// pending and is acted on once the block is lifted.
			if(owner.IgnoreAdvanceByTouch == true)
			{
				return;
			}

			DRIntroductionWaveTouchScrCtrl ctrl = null;
			// The first touch controller among the children is used; without one, only the next
			// button can advance.
			foreach(DRIntroductionWaveCtrlBase waveCtrl in owner.IntroductionCtrls)
			{
				ctrl = waveCtrl as DRIntroductionWaveTouchScrCtrl;
				if(ctrl != null)
				{
					break;
				}
			}

			// The button wins over a tap in the same frame and its flag is cleared after use; only
			// the tap path plays the button sound here.
			if(owner.IsPushNextButton == true)
			{
				owner.NextIntroduceEnemy();
				owner.IsPushNextButton = false;
			}
			else if(ctrl != null && ctrl.IsTouched == true)
			{
				SysGame.Sound.PlaySE(SysSound.DefaultButtonSE);
				owner.NextIntroduceEnemy();
			}
		}
	}

	//================================================================================
	// public variable
	//================================================================================

	public List<DREnemyIntroductionData> IntroductionEnemyDatas { get; protected set; }
	public DRIntroductionWaveCtrlBase[] IntroductionCtrls { get; protected set; }
	/// <summary>
	/// Callbacks indexed by state ID, so OnEnable must add them in the order 0 to 4.
	/// </summary>
	public List<IntroductionEventHandler> EventHandler { get; protected set; }

	public bool IgnoreAdvanceByTouch
	{
		get { return _ignoreAdvanceByTouch; }
		set { _ignoreAdvanceByTouch = value; }
	}

	public GameObject[] RefObservers
	{
		get { return RefRootObservers; }
		protected set { RefRootObservers = value; }
	}

	/// <summary>
	/// Reading clears the flag, so a finish is reported once and a second read returns false.
	/// </summary>
	public bool IsFinished
	{
		get
		{
			bool result = IsIntroductionFinished;
			IsIntroductionFinished = false;
			return result;
		}
	}

	//================================================================================
	// protected variable
	//================================================================================

	[SerializeField]
	protected GameObject[]							RefRootObservers;
	[SerializeField]
	protected TweenAlpha							RefTweenBG;
	[SerializeField]
	protected TweenAlpha							RefTweenMsgBG;
	[SerializeField]
	protected UILabel								RefSkipButtonLabel;
	[SerializeField]
	protected UILabel								RefNextButtonLabel;
	[SerializeField]
	public GameObject								RefRareEnemyEffectPf;
	[SerializeField]
	public GameObject								RefRareEnemyLabelPf;

	protected DRStateMachine<DRIntroductionWaveManager>			StateMachine;
	protected List<DRState<DRIntroductionWaveManager>>			StateList;
	protected bool												MsgBGFadedIn;

	protected bool												IsIntroductionFinished;

	protected bool												_ignoreAdvanceByTouch;
	/// <summary>
	/// Set by OnIntroductionNext and consumed only in WaitForInput's Update.
	/// </summary>
	protected bool												IsPushNextButton;

	//================================================================================
	// constructor / destructor
	//================================================================================

	private DRIntroductionWaveManager()
	{}

	//================================================================================
	// protected function
	//================================================================================

	protected void Start()
	{
		// OnEnable runs before Start and has already fetched the controllers; Start fetches them
		// again and sets the localized button texts.
		IntroductionCtrls = gameObject.GetComponentsInChildren<DRIntroductionWaveCtrlBase>();
		RefSkipButtonLabel.text = Localization.Get("Battle_Introduction_Skip");
		RefNextButtonLabel.text = Localization.Get("Battle_Introduction_Next");
	}

	protected void OnEnable()
	{
		// Fetched first because the event handlers and the state change below loop over this
		// array.
		IntroductionCtrls = gameObject.GetComponentsInChildren<DRIntroductionWaveCtrlBase>();

		EventHandler = new List<IntroductionEventHandler>();
		EventHandler.Add(new IntroductionEventHandler(SendIntroductionWaveIdleStarted));
		EventHandler.Add(new IntroductionEventHandler(SendIntroductionWaveRareEnemyStarted));
		EventHandler.Add(new IntroductionEventHandler(SendIntroductionWaveDemoStarted));
		EventHandler.Add(new IntroductionEventHandler(SendIntroductionWaveIntroduceEnemyStarted));
		EventHandler.Add(new IntroductionEventHandler(SendIntroductionWaveWaitForInputStarted));

		MsgBGFadedIn = false;

		foreach(DRIntroductionWaveCtrlBase ctrl in IntroductionCtrls)
		{
			// Controllers learn of the manager before any state Enter calls them.
			ctrl.OnManagerStarted(this);
		}

		RefTweenBG.enabled = false;
		RefTweenBG.ResetToBeginning();

		RefTweenMsgBG.enabled = false;
		RefTweenMsgBG.ResetToBeginning();

		// The state machine is built on the first enable and reused afterwards; each enable
		// restarts at state 1.
		InitializeStateMachine();
		StateMachine.ChangeState(StateList[1]);
	}

	protected void OnDisable()
	{
		// Deactivates each active observer, then enters Idle, which notifies and disables the
		// controllers.
		for(int i = 0; i < RefObservers.Length; i++)
		{
			if(RefObservers[i].gameObject.activeSelf == true)
			{
				RefObservers[i].gameObject.SetActive(false);
			}
		}

		StateMachine.ChangeState(StateList[0]);
	}

	protected void Update()
	{
		if(StateMachine != null)
		{
			StateMachine.Update();
		}
	}

	protected void OnIntroductionSkip()
	{
		// Unlike a normal finish, skipping also resets the layer of each enemy controller.
		IsIntroductionFinished = true;

		foreach(DRIntroductionWaveCtrlBase ctrl in IntroductionCtrls)
		{
			DRIntroductionWaveEnemyCtrl enemyCtrl = ctrl as DRIntroductionWaveEnemyCtrl;
			if(enemyCtrl != null)
			{
				enemyCtrl.ResetLayer();
			}
		}

		StateMachine.ChangeState(StateList[0]);

		SetActiveButtonLabel(false);
	}

	protected void OnIntroductionNext()
	{
		IsPushNextButton = true;
	}

	//================================================================================
	// public function
	//================================================================================

	public void NextIntroduceEnemy()
	{
		// Ignored outside state 4, so input in other states cannot advance.
		if(StateMachine.StateCurrent.ID != 4)
		{
			return;
		}

		foreach(DRIntroductionWaveCtrlBase ctrl in IntroductionCtrls)
		{
			DRIntroductionWaveEnemyCtrl enemyCtrl = ctrl as DRIntroductionWaveEnemyCtrl;
			if(enemyCtrl != null)
			{
				// IsCanNextIntroduction decides: true re-enters state 3 for the next group; false
				// hides the buttons, raises the finished flag and goes to Idle. With no enemy
				// controller among the children nothing changes.
				if(enemyCtrl.IsCanNextIntroduction == true)
				{
					StateMachine.ChangeState(StateList[3]);
				}
				else{
					SetActiveButtonLabel(false);

					IsIntroductionFinished = true;
					StateMachine.ChangeState(StateList[0]);
				}
			}
		}
	}

	public void SetActiveButtonLabel(bool isActive)
	{
		// Toggles the parent of each label, not the label itself.
		RefSkipButtonLabel.transform.parent.gameObject.SetActive(isActive);
		RefNextButtonLabel.transform.parent.gameObject.SetActive(isActive);
	}

	/// <summary>
	/// Each Send method is the EventHandler entry for one state ID and forwards that state's start
	/// to every child controller.
	/// </summary>
	public void SendIntroductionWaveIdleStarted()
	{
		foreach(DRIntroductionWaveCtrlBase ctrl in IntroductionCtrls)
		{
			ctrl.OnIntroductionWaveIdleStarted();
		}
	}

	public void SendIntroductionWaveRareEnemyStarted()
	{
		foreach(DRIntroductionWaveCtrlBase ctrl in IntroductionCtrls)
		{
			ctrl.OnIntroductionWaveRareEnemyStarted();
		}
	}

	public void SendIntroductionWaveDemoStarted()
	{
		foreach(DRIntroductionWaveCtrlBase ctrl in IntroductionCtrls)
		{
			ctrl.OnIntroductionWaveDemoStarted();
		}
	}

	public void SendIntroductionWaveIntroduceEnemyStarted()
	{
		foreach(DRIntroductionWaveCtrlBase ctrl in IntroductionCtrls)
		{
			ctrl.OnIntroductionWaveIntroduceEnemyStarted();
		}
	}

	public void SendIntroductionWaveWaitForInputStarted()
	{
		foreach(DRIntroductionWaveCtrlBase ctrl in IntroductionCtrls)
		{
			ctrl.OnIntroductionWaveWaitForInputStarted();
		}
	}

	public void InitIntroductionData()
	{
		// Collects each distinct unit ID among the lesser enemies in order of first appearance.
		List<long> enemyTypes = new List<long>();
		{
			DREnemyManager.EnemyCtrlInfo info;
			for(int i = 0; i < DREnemyManager.Inst.WaveInfo.AppearedLesserInfos.Count; i++)
			{
				info = DREnemyManager.Inst.WaveInfo.AppearedLesserInfos[i];

				if(enemyTypes.Count <= 0)
				{
					enemyTypes.Add(info.Ctrl.EnemyUnitData.ID);
				}

				// Find returns 0 when nothing matches, so a result unlike the current ID means the
				// ID is not listed yet; the first ID is added directly above.
				long idCmp = enemyTypes.Find((long v) => { return v == info.Ctrl.EnemyUnitData.ID; });
				if(idCmp != info.Ctrl.EnemyUnitData.ID)
				{
					enemyTypes.Add(info.Ctrl.EnemyUnitData.ID);
				}
			}
		}

		IntroductionEnemyDatas = new List<DREnemyIntroductionData>();
		// Example: lesser IDs 5, 7, 5 give two groups, ID 5 with two controllers and ID 7 with
		// one.
		foreach(long enemyType in enemyTypes)
		{
			DREnemyIntroductionData introductionEnemyData = new DREnemyIntroductionData();
			introductionEnemyData.MasterID = (int)enemyType;

			foreach(DREnemyManager.EnemyCtrlInfo info in DREnemyManager.Inst.WaveInfo.AppearedLesserInfos)
			{
				if(enemyType == info.Ctrl.EnemyUnitData.ID)
				{
					introductionEnemyData.RefCtrls.Add(info.Ctrl);
				}
			}

			IntroductionEnemyDatas.Add(introductionEnemyData);
		}

		// The skip and next buttons appear only once the groups exist.
		SetActiveButtonLabel(true);
	}

	//================================================================================
	// private function
	//================================================================================

	private void InitializeStateMachine()
	{
		if(StateMachine == null)
		{
			StateMachine = new DRStateMachine<DRIntroductionWaveManager>(this);

			StateList = new List<DRState<DRIntroductionWaveManager>>();
			// List positions must equal each state's ID, since transitions index StateList by
			// number.
			StateList.Add(new DRStateIdle());
			StateList.Add(new DRStateRareEnemy());
			StateList.Add(new DRStateDemo());
			StateList.Add(new DRStateIntroduceEnemy());
			StateList.Add(new DRStateWaitForInput());
		}
	}
}
