/*
 * Drives the standby phase at the start of a wave through a state machine whose states are the
 * nested classes held in StateList and indexed by EState. On enable it shows the phase UI, hides
 * the skill label and enters MoveWave. MoveWave waits for OnStartEnemyMoved to set
 * IsCanTransIntroduction, then moves to the boss demo, the introduction screen or straight to
 * InitialSkill. Demo and Introduce both end in InitialSkill, which fires every pending enemy
 * skill, schedules LateTrans and returns to Idle. LateTrans then leaves for the fever, continue or
 * wait phase, depending on resume flags and fever take-over.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class DRStandbyPhaseCtrl : DRPhaseCtrlBase
{
	[SerializeField]
	protected GameObject RefSkillLabel;

	// イントロダクション(波イントロ)のオブジェクト参照.
	[SerializeField]
	protected DRIntroductionWaveManager RefIntroductionMg = null;

	// イントロダクション(ボス演出)のオブジェクト参照.
	[SerializeField]
	protected DRIntroductionBossManager RefIntroductionBossMg = null;

	// 危険な敵が登場した時のUIの移動を開始するためのコンポーネント参照.
	[SerializeField]
	protected TweenPosition RefDangerUnitUITweenPosition = null;

	// State.
	protected DRStateMachine<DRStandbyPhaseCtrl> StateMachine;
	/// <summary>
	/// States are fetched by casting EState to a list index, so the order of the Add calls in
	/// InitializeStateMachine must match the enum values 0 to 4.
	/// </summary>
	protected List<DRState<DRStandbyPhaseCtrl>> StateList;

	protected enum EState
	{
		Idle = 0,
		MoveWave,
		Demo,			// 初期スキル or 第一波イントロ.
		Introduce,
		InitialSkill,
	}

	/// <summary>
	/// Stays null until InitEnemyIntroduction adds the component. The quest-start demo calls that
	/// method before waiting on IsLoaded.
	/// </summary>
	private DRIntroductionDemo IntroductionDemo = null;

	public DRIntroductionDemo EnemyIntroduction { get { return IntroductionDemo; } }

	// ドロップキャッチ状態から、イントロダクション状態への移行フラグ.
	// EnemyManagerとのやり取りで参照する.
	public bool IsCanTransIntroduction = false;

	// Use this for initialization
	protected override void Start()
	{
		base.Start();

	}

	////////////////////////////////////////////////////////////////.
	// MonoBehaviour override.
	////////////////////////////////////////////////////////////////.

	protected override void OnEnable()
	{
		base.OnEnable();

		// フェーズ用Canvas有効化.
		RefPhaseUIObj.SetActive(true);

		// コンボスキルUIを非アクティブ化.
		// ※.LateTransで有効になった後のスキル演出を有効にするフラグを参照するため、LateTransより前に行う.
		NGUITools.SetActive(RefSkillLabel, false);

		// ステートマシンの初期化.
		InitializeStateMachine();
		// Every enable reuses the same state objects and starts again at MoveWave.
		StateMachine.ChangeState(StateList[(int)EState.MoveWave]);

		// スタンバイフェーズ開始通知.
		DRBattleUtility.Inst.BroadcastMessageForControllers("OnStandbyStarted", SendMessageOptions.DontRequireReceiver);
	}

	protected override void OnDisable()
	{
		base.OnDisable();
		// フェーズ用Canvas非表示.
		// OnFinishSceneで消されてないケースがあるみたいなので、ここで消しておく. 
		NGUITools.SetActive(RefPhaseUIObj, false);
	}

	// Update is called once per frame
	protected override void Update()
	{
		base.Update();

		if (StateMachine != null)
		{
			StateMachine.Update();
		}

		ChangeNextWaveState();
	}

	/// <summary>
	/// Sets the flag that MoveWave polls. A pending resume of the active support enemy runs once
	/// and its flag is cleared, while the enemy-skill resume flag is left set.
	/// </summary>
	public void OnStartEnemyMoved()
	{
		IsCanTransIntroduction = true;

		if (DRBattleResumeManager.IsResumeActiveSupportEnemy)
		{
			DREnemyManager.Inst.ResumeActiveSupportEnemy();
			DRBattleResumeManager.IsResumeActiveSupportEnemy = false;
		}

		if (DRBattleResumeManager.IsResumeEnemySkill)
		{
			DREnemyManager.Inst.ResumeSkill();
		}
	}

	////////////////////////////////////////////////////////////////.
	// Private functions.
	////////////////////////////////////////////////////////////////.

	private void OnFinishScene()
	{
		// フェードアウトが行われてからのOnDestroyだけでは処理が終わらず終わらない処理があるっぽいので対策.
		RefIntroductionMg.SetActiveButtonLabel(false);

		// 画面を消す
		IntroductionDemo.ClearDemo();
		
		// Removes the component added by InitEnemyIntroduction after its display is cleared.
		// CancelInvoke also drops a pending LateTrans.
		Destroy(IntroductionDemo);
		CancelInvoke();
	}

	// ステートの初期化.
	private void InitializeStateMachine()
	{
		// Built only once per component; later enables keep the existing machine and state
		// instances.
		if (StateMachine == null)
		{
			StateMachine = new DRStateMachine<DRStandbyPhaseCtrl>(this);
			// ステートの生成と登録.
			StateList = new List<DRState<DRStandbyPhaseCtrl>>();
			StateList.Add(new DRStateIdle());
			StateList.Add(new DRStateMoveWave());
			StateList.Add(new DRStateDemo());		// 初期スキル or 第一波イントロ.
			StateList.Add(new DRStateIntroduce());
			StateList.Add(new DRStateInitialSkill());	// 初期スキル.
		}
	}

	/// <summary>
	/// Runs 0.2 seconds after InitialSkill enters, with checks in priority order. A resumed player
	/// fever jumps to fever mode unless the wave is Boss or Elite; on those waves the flag is
	/// dropped and the checks continue. A resumed game over starts the continue phase and clears
	/// its flag. Otherwise fever take-over starts fever mode, and only without it does the standby
	/// end with the danger tween and the wait phase.
	/// </summary>
	protected void LateTrans()
	{
		if( DRBattleResumeManager.IsResumePlayerFeverMode )
		{
			if(	DRPhaseManager.Inst.NowWaveData.Type != DRData.EWaveType.Boss &&
				DRPhaseManager.Inst.NowWaveData.Type != DRData.EWaveType.Elite )
			{
				// 味方フィーバー中なら自動でフィーバーフェーズに移行.
				DRPhaseManager.Inst.StartFeverModePhase(false);
				return;
			}
			else
			{
				DRBattleResumeManager.IsResumePlayerFeverMode = false;
			}
		}
		
		if( DRBattleResumeManager.IsResumeGameOver )
		{
			// 味方全滅中なら自動でゲームオーバーフェーズに移行.
			DRPhaseManager.Inst.StartContinuePhase();
			// ゲームオーバーの演出後で戦闘が終わるため、ここで相棒を殺しておく.
			DRPlayerManager.Inst.UnitDead();
			DRBattleResumeManager.IsResumeGameOver = false;
			return;
		}
		
		// フェーバーモードを引き継ぐかチェック
		if (DRPlayerManager.Inst.IsFeverModeTakeOver == true)
		{
			DRPhaseManager.Inst.StartFeverModePhase(false);
		}
		else
		{
			// フィーバーモード引き継ぎ解除
			DRPlayerManager.Inst.IsFeverModeTakeOver = false;

			// 敵増援出現時の敵ユニットUI移動処理.
			if (DREnemyManager.Inst.WaveInfo.AppearedInfos.Find((DREnemyManager.EnemyCtrlInfo data) => 
			{
				return data != null &&
					   data.Ctrl != null &&
					   data.Ctrl.EnemyUnitData != null &&
					   data.Ctrl.EnemyUnitData.IsCanCounter == true; }) != null )
			{
				// Resetting first makes the tween replay from its start even if it already played
				// on an earlier wave.
				RefDangerUnitUITweenPosition.ResetToBeginning();
				RefDangerUnitUITweenPosition.Play(true);
			}

			// スタンバイフェーズが終わったら開始通知
			DRBattleUtility.Inst.BroadcastMessageForControllers("OnStandbyFinished", SendMessageOptions.DontRequireReceiver);

			DRPhaseManager.Inst.StartWaitPhase();
		}
	}

	// イントロ画面の表示を行うかのチェック.
	private bool CheckIntroductionDisplay()
	{
		// イントロ画面を表示するかどうか.
		bool introductionEnable = true;
		// The saved setting is stored as a string and parsed as a boolean, and the introduction is
		// shown when no key is saved. A value that bool.Parse cannot read throws FormatException.
		if (DRPlayerPrefs.HasKey(DRCommonUIUtility.IntroductionSaveKey))
		{
			introductionEnable = bool.Parse(DRPlayerPrefs.GetString(DRCommonUIUtility.IntroductionSaveKey));
		}

		return introductionEnable;
	}

	public void InitEnemyIntroduction()
	{
		// Each call adds a new component to this game object.
		IntroductionDemo = gameObject.AddComponent<DRIntroductionDemo>();
	}

	private class DRStateIdle : DRState<DRStandbyPhaseCtrl>
	{
		public DRStateIdle() : base((int)EState.Idle, "Idle") { }

		public override void Enter(DRStandbyPhaseCtrl owner)
		{
			base.Enter(owner);
		}

		public override void Update(DRStandbyPhaseCtrl owner)
		{
			base.Update(owner);
		}
	}

	private class DRStateMoveWave : DRState<DRStandbyPhaseCtrl>
	{
		public DRStateMoveWave() : base((int)EState.MoveWave, "MoveWave") { }

		public override void Enter(DRStandbyPhaseCtrl owner)
		{
			base.Enter(owner);

			// Entering MoveWave turns the menu button on. The gauge charge runs only on phase loop
			// count 0, the first pass.
			DRBattleMenuButtonActiveCtrl.Inst.SetButtonActive(true);

			// 初回スキルゲージチャージ.
			// 初期化待ち画面中はゲージ上昇させれないので.
			if (DRPhaseManager.Inst.NowPhaseLoopCount == 0)
			{
				CheckSkillGaugeCharge();
			}
		}

		public override void Update(DRStandbyPhaseCtrl owner)
		{
			base.Update(owner);

			// ミスクエの場合イントロ演出は無い.
			if (owner.IsCanTransIntroduction)
			{
				owner.IsCanTransIntroduction = false;

				// IsBossWave is true for every wave type except Legion, so all non-Legion waves
				// try the Demo state first.
				bool isBoss = IsBossWave();
				bool skipDemos = false;
				// On a resumed battle the demos are skipped, unless the resume asked for the enemy
				// introduction again. That request flag is consumed here, so it applies once.
				if (DRBattleResumeManager.IsResume)
				{
					if (DRBattleResumeManager.IsResumeIntroductionEnemy)
					{
						DRBattleResumeManager.IsResumeIntroductionEnemy = false;
					}
					else
					{
						skipDemos = true;
					}
				}

				// ボス演出 -> イントロダクション -> スキル発動の順番は変わらないと思うので、
				// ターン数 1 回目のときだけ例外ステート移行.
				if (isBoss && !skipDemos)
				{ 	// ボス演出.
					owner.StateMachine.ChangeState(owner.StateList[(int)EState.Demo]);
				}
				else if (owner.CheckIntroductionDisplay() && !skipDemos)
				{	// 第一波演出(イントロ画面表示あり)
					owner.StateMachine.ChangeState(owner.StateList[(int)EState.Introduce]);
				}
				else
				{	// 第一波演出(イントロ画面表示なし)
					owner.StateMachine.ChangeState(owner.StateList[(int)EState.InitialSkill]);
				}

				// 演出フェイス状態をデフォルトに戻す.
				DRPlayerManager.Inst.SetFaceAll(DRConstant.FacialAnimType.Default);
			}
		}

		// ボスステージかどうか.
		private bool IsBossWave()
		{
			return DRPhaseManager.Inst.NowWaveData.Type != DRData.EWaveType.Legion;
		}

		// スキルゲージ上昇 初回のみ.
		private void CheckSkillGaugeCharge()
		{
			foreach (DRPlayerCtrl playerCtrl in DRPlayerManager.Inst.RefPlayerCtrls)
			{
				// Adds each player's leader-skill gauge charge to its current SP.
				playerCtrl.NowSPValue += playerCtrl.ReceivedLeaderSkillEffect.SkillGaugeCharge;
			}
		}
	}

	private class DRStateDemo : DRState<DRStandbyPhaseCtrl>
	{
		public DRStateDemo() : base((int)EState.Demo, "Demo") { }

		public override void Enter(DRStandbyPhaseCtrl owner)
		{
			base.Enter(owner);

			// このタイミングでスキルを使えると誤認されないよう、
			// スキルメニュー表示ボタンをここで消しておく.
			DRBattleMenuButtonActiveCtrl.Inst.SetButtonActive(false);

			// イントロダクション開始.
			owner.IntroductionDemo.StartDemo();

			// Only on Boss or Elite waves is a caught fever cancelled. Its flags are cleared, the
			// kill count is reset if the current phase is the fever phase, and every player's aura
			// is hidden.
			if (DRPhaseManager.Inst.NowWaveData.Type == DRData.EWaveType.Boss || DRPhaseManager.Inst.NowWaveData.Type == DRData.EWaveType.Elite)
			{
				if (DRPlayerManager.Inst.CatchedFever)
				{
					// フィーバーキャッチしてたらフィーバー解除.
					DRPlayerManager.Inst.CatchedFever = false;
					DRPlayerManager.Inst.IsInvincible = false;
					DRPlayerManager.Inst.IsFeverModeTakeOver = false;

					// キャッチしてたフィーバーのオーラ解除.
					DRFeverModePhaseCtrl ctrl = DRPhaseManager.Inst.NowPhaseCtrl as DRFeverModePhaseCtrl;
					// The as cast gives null when another phase controller is current, and Unity's
					// object truth test then skips the reset.
					if(ctrl)
					{
						ctrl.KillingCount = 0;
					}

					for (int i = 0; i < DRPlayerManager.Inst.RefPlayerCtrls.Length; ++i)
					{
						DRPlayerManager.Inst.RefPlayerCtrls[i].RefFeverAuraObj.SetActive(false);
					}
				}
			}
		}

		public override void Update(DRStandbyPhaseCtrl owner)
		{
			base.Update(owner);

			// Set only while the boss demo object is active and reports finished. It then skips
			// the remaining intro and later bypasses Introduce.
			bool isFinishedIntroductionBossDemo = false;

			//_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/.

			// ボスイントロ.
			if (owner.IntroductionDemo.GetIntroductionType() == DRIntroductionDemo.IntroductionType.IntroduceMain)
			{
				// The boss demo object is switched on in the first update that finds it inactive.
				// On BonusRareMonster and BonusSweep waves it stays hidden, so the flag above
				// stays false.
				if (!owner.RefIntroductionBossMg.gameObject.activeSelf)
				{
					// 珍獣狩り、採取ではメン管演出は流さない.
					if (DRPhaseManager.Inst.NowWaveData.Type != DRData.EWaveType.BonusRareMonster &&
						DRPhaseManager.Inst.NowWaveData.Type != DRData.EWaveType.BonusSweep)
					{
						// メン管演出を表示.
						NGUITools.SetActive(owner.RefIntroductionBossMg.gameObject, true);
					}
				}

				if (owner.RefIntroductionBossMg.gameObject.activeSelf)
				{
					// メン管演出が表示されている場合は、演出終了時の結果を受け取る.
					isFinishedIntroductionBossDemo = owner.RefIntroductionBossMg.IsFinished;
				}

				if (isFinishedIntroductionBossDemo)
				{
					// メン管演出が終了したらイントロ演出をスキップ.
					owner.IntroductionDemo.SkipDemoAll();
				}
				else if (owner.IntroductionDemo.IsAbleSkip())
				{
					// スキップ可能なときのみ以下を有効にする.
					if (owner.IntroductionDemo.IsTouchEnded() || owner.RefIntroductionBossMg.IsNext == true)
					{
						if (owner.IntroductionDemo.IsTouchEnded())
						{
							SysGame.Sound.PlaySE(SysSound.DefaultButtonSE, null);
						}
						// 画面タップでスキップ.
						owner.IntroductionDemo.SkipDemo();
					}
				}
				else
				{
					owner.IntroductionDemo.UpdateSkipTime();
				}
			}

			// まだImtroductionDemoが有効ならばまだ演出が始まっていないので、ここで止める.
			if (owner.IntroductionDemo.enabled)
			{
				return;
			}

			//_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/.

			// イントロ演出が終わったら次の状態.
			// イントロ画面の表示フラグが無効
			if (!owner.CheckIntroductionDisplay())
			{	// 初期スキルのある状態に移行.
				owner.StateMachine.ChangeState(owner.StateList[(int)EState.InitialSkill]);
				return;
			}

			//_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/.

			// イントロ画面の表示フラグが有効.
			if (isFinishedIntroductionBossDemo)
			{
				// メン管演出が終了しているならば、イントロ以降の工程を飛ばす.
				owner.StateMachine.ChangeState(owner.StateList[(int)EState.InitialSkill]);
			}
			else
			{
				// イントロダクション難易度表示へ.
				owner.StateMachine.ChangeState(owner.StateList[(int)EState.Introduce]);
			}
		}

		public override void Exit(DRStandbyPhaseCtrl owner)
		{
			base.Exit(owner);

			// メン管演出オブジェクトの破棄.
			if (owner.RefIntroductionBossMg.gameObject.activeSelf)
			{
				NGUITools.SetActive(owner.RefIntroductionBossMg.gameObject, false);
			}
		}
	}

	private class DRStateIntroduce : DRState<DRStandbyPhaseCtrl>
	{
		public DRStateIntroduce() : base((int)EState.Introduce, "Introduce") { }

		public override void Enter(DRStandbyPhaseCtrl owner)
		{
			base.Enter(owner);

			// このタイミングでスキルを使えると誤認されないよう、
			// スキルメニュー表示ボタンをここで消しておく.
			DRBattleMenuButtonActiveCtrl.Inst.SetButtonActive(false);

			// イントロ画面を有効化.
			NGUITools.SetActive(owner.RefIntroductionMg.gameObject, true);
		}

		public override void Update(DRStandbyPhaseCtrl owner)
		{
			base.Update(owner);

			// ボタンが押されるか、発動判定が終わっていたら次へ.
			if (owner.RefIntroductionMg.IsFinished == true)
			{
				owner.StateMachine.ChangeState(owner.StateList[(int)EState.InitialSkill]);
			}
		}

		public override void Exit(DRStandbyPhaseCtrl owner)
		{
			base.Exit(owner);
			// イントロ画面を無効化.
			NGUITools.SetActive(owner.RefIntroductionMg.gameObject, false);
		}
	}

	private class DRStateInitialSkill : DRState<DRStandbyPhaseCtrl>
	{
		public DRStateInitialSkill() : base((int)EState.InitialSkill, "InitialSkill") { }

		public override void Enter(DRStandbyPhaseCtrl owner)
		{
			base.Enter(owner);

			// このタイミングでスキルが使えるようにする.
			DRBattleMenuButtonActiveCtrl.Inst.SetButtonActive(true);

			// スキル発動.
			while (0 < DREnemyManager.Inst.GetNewSkillCount())
			{
				// 敵モデルにアニメーション再生命令.
				SkillUserAnimPlay();
				// スキル発動に使った敵の破棄.
				DestroySkillUser(owner);
			}

			// 敵フィーバー行動取りやめが行われていたら数値を戻す.
			if (DRBattleResumeManager.IsResumeCancelEnemyFeverSkill)
			{
				DRBattleResumeManager.IsResumeCancelEnemyFeverSkill = false;
			}

			// 敵救援逃亡スキル取りやめが行われていたら数値を戻す.
			if (DRBattleResumeManager.IsResumeCancelEnemyHelperEscapeSkill)
			{
				DRBattleResumeManager.IsResumeCancelEnemyHelperEscapeSkill = false;
			}

			// LateTrans runs 0.2 seconds later in scaled time, after the machine has already
			// returned to Idle. OnFinishScene's CancelInvoke drops it if the scene ends first.
			owner.Invoke("LateTrans", 0.2f);

			// ステートを戻す.
			// 事前スキルはスタンバイフェーズの時、リセットされるように.
			owner.StateMachine.ChangeState(owner.StateList[(int)EState.Idle]);
		}

		public override void Update(DRStandbyPhaseCtrl owner)
		{
			base.Update(owner);
		}

		// 敵にスキル発動を伝える.
		void SkillUserAnimPlay()
		{
			DREnemyManager.Inst.SkillUserPlayAnim();
		}

		// スキル発動に使った敵ユニットコントロールの削除.
		void DestroySkillUser(DRStandbyPhaseCtrl owner)
		{
			DREnemyManager.Inst.RemoveNewSkillUser();
		}
	}
}
