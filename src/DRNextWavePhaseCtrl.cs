/*
 * Handles the gap between waves. OnEnable enters CheckCanNext, which either starts the next-wave
 * presentation or, after the last wave, the result phase. For another wave, it readies enemies,
 * runs WaveNumLabelExecute as a coroutine for the wave-number cut-in, and enters CutIn. After 0.2
 * s, CutIn scrolls the background, moves players forward, starts the initial-wave phase and passes
 * to AdvancedDeepPlayers. ActTime is the CutIn timer; it is reset in OnEnable and when the timer
 * fires.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 次ウェーブへの遷移を行うフェイズクラス
/// </summary>
public class DRNextWavePhaseCtrl : DRPhaseCtrlBase {

	#region Inspector
	// ウェーブクリアラベルアニメーションオブジェクト
	[SerializeField] private GameObject RefWaveClearLabelPf;
	// バックグラウンドムーブ
	[SerializeField] private DRBackgroundMove	RefBgMove;
	// バトルメニューボタン
	[SerializeField] private DRBattleMenuButtonActiveCtrl RefMenuButton;
	#endregion


	/// <summary>
	/// States are looked up by NextWavePhaseState cast to int, so the Add order in
	/// InitializeStateMachine must match the enum values.
	/// </summary>
	protected DRStateMachine<DRNextWavePhaseCtrl> StateMachine;
	protected List<DRState<DRNextWavePhaseCtrl>> StateList;


	/// <summary>
	/// 経過時間
	/// </summary>
	private float ActTime;


	/// <summary>
	/// The ref dark sprite.
	/// </summary>
	public GameObject RefDarkSprite;

	/// <summary>
	/// The ref wave destroy label.
	/// </summary>
	public GameObject RefWaveDestroyLabel;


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

		ActTime = 0.0f;

		// ステートマシン初期化
		InitializeStateMachine();
		StateMachine.ChangeState(StateList[(int)DRConstant.NextWavePhaseState.CheckCanNext]);

		// Face icons fade back in only for Normal-routine quests.
		if (DRPhaseManager.Inst.QuestData.RoutineType == DRData.EQuestRoutineType.Normal) {
			foreach (DRPlayerCtrl playerCtrl in DRPlayerManager.Inst.RefPlayerCtrls) {
				playerCtrl.FadeInFaceIconColor();
			}
		}

		DRBattleUtility.Inst.BroadcastMessageForControllers("OnNextWaveStarted");
		DRPlayerManager.Inst.RefPlayerFaceIconCtrl.SetPhase(DRPlayerFaceIconCtrl.PhaseType.NextWavePhase);
	}


	/// <summary>
	/// 無効化時処理
	/// </summary>
	protected override void OnDisable() {
		
		base.OnDisable();

		// 画面非表示
		NGUITools.SetActive(RefPhaseUIObj, false);
	}

	/// <summary>
	/// 更新時処理
	/// </summary>
	protected override void Update() {
		
		base.Update();
		
		if(StateMachine != null) {
			StateMachine.Update();
		}

	}


	/// <summary>
	/// ステートマシンの初期化
	/// </summary>
	private void InitializeStateMachine() {

		if(StateMachine == null) {
			StateMachine					= new DRStateMachine<DRNextWavePhaseCtrl>(this);
			StateList						= new List<DRState<DRNextWavePhaseCtrl>>();
			StateList.Add(new DRStateIdle() );
			StateList.Add(new DRStateCheckCanNext() );
			StateList.Add(new DRStateCutIn() );
			StateList.Add(new DRStateAdvancedDeepPlayers() );
			StateList.Add(new DRStateFadeIn() );
		}
	}


	/// <summary>
	/// カットイン
	/// </summary>
	private void CutIn() {

		// Tweens from an earlier cut-in are removed before three new ones are added; Unity's
		// Destroy takes effect at the end of the frame.
		var	Tweens	= DRBattleUtility.Inst.RefWaveNumLabel.GetComponentsInChildren<TweenPosition>();
		foreach (var Tween in Tweens) {
			Destroy(Tween);
		}
		{
			// The three tweens run back to back on one label at y 100: 640 to 50 in 0.225 s, then
			// 50 to 0 over 1.125 s starting at 0.225 s, then 0 to -640 over 0.225 s starting at
			// 1.35 s. The whole cut-in lasts 1.575 s, and ignoreTimeScale false makes it follow
			// Time.timeScale.
			var CutInTween		= DRBattleUtility.Inst.RefWaveNumLabel.AddComponent<TweenPosition>();
			CutInTween.duration	= 0.225f;
			CutInTween.from		= new Vector3(640f, 100f, 0f);
			CutInTween.to		= new Vector3(50f, 100f, 0f);
			CutInTween.ignoreTimeScale	= false;
		}
		{
			var CutInTween		= DRBattleUtility.Inst.RefWaveNumLabel.AddComponent<TweenPosition>();
			CutInTween.delay	= 0.225f;
			CutInTween.duration = 1.125f;
			CutInTween.from		= new Vector3(50f, 100f, 0f);
			CutInTween.to		= new Vector3(0f, 100f, 0f);
			CutInTween.ignoreTimeScale	= false;
		}
		{
			var CutInTween		= DRBattleUtility.Inst.RefWaveNumLabel.AddComponent<TweenPosition>();
			CutInTween.delay	= 0.225f + 1.125f;
			CutInTween.duration = 0.225f;
			CutInTween.from		= new Vector3(0f, 100f, 0f);
			CutInTween.to		= new Vector3(-640f, 100f, 0f);
			CutInTween.eventReceiver		= this.gameObject;
			CutInTween.ignoreTimeScale	= false;
			// The last tween calls ChangeAdvancedDeepState on this object when it finishes; the
			// CutIn state's Update also calls it after 0.2 s.
			CutInTween.callWhenFinished		= "ChangeAdvancedDeepState";
		}
	}

	/// <summary>
	/// Changes the advanced deep state.
	/// </summary>
	private void ChangeAdvancedDeepState() {

		// AdvancedDeepPlayers has no behaviour of its own, so the machine simply waits there.
		StateMachine.ChangeState(StateList[(int)DRConstant.NextWavePhaseState.AdvancedDeepPlayers]);
	}
	
	/// <summary>
	/// プレイヤースタート位置移動を実行
	/// </summary>
	private void PlayerMoveStartPoint() {
		// The player manager is searched among the children of this object's parent, the same
		// object that base Start stores in CtrlsObj.
		GameObject	RefCtrls		= gameObject.transform.parent.gameObject;
		DRPlayerManager	PlayerManager	= RefCtrls.GetComponentInChildren<DRPlayerManager>();
		PlayerManager.NextWavePlayersAdvMoveStartPoint();
	}

	/// <summary>
	/// ウェーブ数文字
	/// </summary>
	/// <returns>The number label execute.</returns>
	private IEnumerator WaveNumLabelExecute() {

		// WaitForSeconds uses scaled time: the label appears after 1 s, the cut-in ends near 2.575
		// s, and the label is hidden at 3 s.
		yield return new WaitForSeconds(1.0f);

		DRBattleUtility.Inst.RefWaveNumLabel.SetActive(true);

		DRUIBattleWaveNum UiBattleWaveNum = DRBattleUtility.Inst.RefWaveNumLabel.GetComponent<DRUIBattleWaveNum>();
		if(UiBattleWaveNum) {
			int	Max		= DRPhaseManager.Inst.UseWaveRouteData.WaveList.Count;
			// NowTournament is zero-based, so the label shows 1-based numbers; with 3 waves and
			// NowTournament 1, it reads wave 2 of 3.
			int	Count	= DRPhaseManager.Inst.NowTournament + 1;
			UiBattleWaveNum.SetWaveNum(Count);
			UiBattleWaveNum.SetWaveNumMax(Max);
		}

		CutIn();

		yield return new WaitForSeconds(2.0f);

		DRBattleUtility.Inst.RefWaveNumLabel.SetActive(false);
	}



	/// <summary>
	/// 待機状態
	/// </summary>
	class DRStateIdle : DRState<DRNextWavePhaseCtrl> {
		public DRStateIdle() : base ((int)DRConstant.NextWavePhaseState.Idle, "Idle") { }

		public override void Enter(DRNextWavePhaseCtrl owner) {
			base.Enter(owner);
			
		}

		public override void Update(DRNextWavePhaseCtrl owner) {
			base.Update(owner);
		}
	}
	
	/// <summary>
	/// 次ウェーブ可否チェック
	/// </summary>
	class DRStateCheckCanNext : DRState<DRNextWavePhaseCtrl> {
		public DRStateCheckCanNext() : base ((int)DRConstant.NextWavePhaseState.CheckCanNext, "CheckCanNext") { }
	
		public override void Enter(DRNextWavePhaseCtrl owner) {
			base.Enter(owner);

			//ゴミ掃除ゴミは綺麗に
			DRBattleUtility.Inst.ClearAllTrashObj();

			// 次があるなら初期敵表示ウェーブフェイズへ
			if(DRPhaseManager.Inst.NowTournament + 1 < DRPhaseManager.Inst.UseWaveRouteData.WaveList.Count) {

				// The test is NowTournament + 1 < wave count: with 3 waves, NowTournament 0 or 1
				// leads here, and 2 goes to the result phase.
				owner.StateMachine.ChangeState(owner.StateList[(int)DRConstant.NextWavePhaseState.CutIn]);

				DREnemyManager.Inst.NextWaveReady(false, 0f);	// 次のウェーブの下準備

				owner.StartCoroutine(owner.WaveNumLabelExecute());	// ウェーブ数表示

				// 表示キャラが生存しているとき
				if (DRPlayerManager.Inst.GetUnitCount > 0) {
					var tweenComponent = DRBattleUtility.Inst.RefUnitSoulIconObj.GetComponent<TweenPosition>();
					if (tweenComponent) {
						// A tween already running is left alone; only a stopped one is rewound and
						// replayed.
						if (tweenComponent.enabled == false) {
							tweenComponent.ResetToBeginning();	// 変更時にstartする
							tweenComponent.Play(true);
						}
					}
				}

				// 装備・アイテムがあるとき
				if (DRPlayerManager.Inst.GetEquipCount > 0 || DRPlayerManager.Inst.GetItemCount > 0) {
					var tween = DRBattleUtility.Inst.RefEquipItemIconObj.GetComponent<TweenPosition>();
					if (tween) {
						if (tween.enabled == false) {
							tween.ResetToBeginning();	// 変更時にstartする
							tween.Play(true);
						}
					}
				}

			}
			
			// 次がなければリザルトへ
			else {
				// After the last wave, the result phase starts and this machine parks in Idle.
				DRPhaseManager.Inst.StartResultPhase();
				owner.StateMachine.ChangeState(owner.StateList[(int)DRConstant.NextWavePhaseState.Idle]);
			}

			//プレイヤーユニットの笑顔を強制表示。WaveClear演出中に顔がてかるとビジュアルルール的にNGみたい。
			DRPlayerManager.Inst.SetFaceAll(DRConstant.FacialAnimType.Laugh);

			DRBattleUtility.Inst.BroadcastMessageForControllers("OnNextWaveStarted");
			// Records the remaining player HP under the current wave's ID, on both branches.
			DRTemporaryGameData.DRActionLogData.SetRemainPlayerHP(DRPhaseManager.Inst.NowWaveData.ID, DRPlayerManager.Inst.PlayerHP);
		}
		
		public override void Update(DRNextWavePhaseCtrl owner) {
			base.Update(owner);
		}
	}

	/// <summary>
	/// カットイン
	/// </summary>
	class DRStateCutIn : DRState<DRNextWavePhaseCtrl> {
		public DRStateCutIn() : base ((int)DRConstant.NextWavePhaseState.CutIn, "CutIn") { }
		public override void Enter(DRNextWavePhaseCtrl owner) {
			base.Enter(owner);

			// ｳｪｰﾌﾞｸﾘｱラベルの表示
			var WaveClearLab = DRUtility.Instantiate(owner.RefWaveClearLabelPf, DRBattleUtility.Inst.RefDemoParent.transform);
			// The wave-clear label destroys itself after 5 seconds and is reparented to the
			// background so that it moves with it.
			Destroy(WaveClearLab, 5);
			WaveClearLab.transform.parent	= owner.RefBgMove.GetBgObjTransform();

			DRUtility.RootBroadcastMessage("OnNextPhaseStartMapMove");
		}
		
		public override void Update(DRNextWavePhaseCtrl owner) {
			base.Update(owner);

			// Uses Unity's Time.deltaTime, not a DRTime group. Everything below fires once, on the
			// first frame past 0.2 s, and ActTime is then reset.
			owner.ActTime += Time.deltaTime;
			if (owner.ActTime>0.2f) {
				owner.RefBgMove.enabled=true;
				owner.RefBgMove.StartWaveClearMove();
				DRPlayerManager			playerManager	= DRPlayerManager.Inst;
				DRData.DRDataPlayerUnitInstance	moveTargetUnitData	= DRPlayerManager.Inst.GetMoveWaveVoiceTargetUnitData();
				for (int i = 0; i < playerManager.RefPlayerCtrls.Length; i++ ) {
					if(playerManager.RefPlayerCtrls[i]==null) continue;
					// Only the player whose unit ID matches the chosen voice target plays a voice
					// while advancing; null slots are skipped.
					bool isPlayVoice = playerManager.RefPlayerCtrls[i].UnitData.ID == moveTargetUnitData.ID;
					playerManager.RefPlayerCtrls[i].NextWavePlayerAdvMoveEndPoint( isPlayVoice );
				}
				DRPhaseManager.Inst.StartInitialWavePhase();

				if (DRTutorialUtility.IsEndAllTutorial()) {
					// The resume point is saved only once every tutorial is finished.
					DRBattleResumeManager.Save(DRConstant.BattleResumeType.WaveStart);
				}


				owner.ChangeAdvancedDeepState();
				owner.ActTime = 0.0f;
			}
		}
	}

	/// <summary>
	/// AdvancedDeepPlayers
	/// </summary>
	class DRStateAdvancedDeepPlayers : DRState<DRNextWavePhaseCtrl> {
		public DRStateAdvancedDeepPlayers() : base ((int)DRConstant.NextWavePhaseState.AdvancedDeepPlayers, "AdvancedDeepPlayers") { }
		
		public override void Enter(DRNextWavePhaseCtrl owner) {
			base.Enter(owner);
		}
		
		public override void Update(DRNextWavePhaseCtrl owner) {
			base.Update(owner);
		}
	}

		/// <summary>
	/// FadeIn
	/// </summary>
	class DRStateFadeIn : DRState<DRNextWavePhaseCtrl> {
		public DRStateFadeIn() : base ((int)DRConstant.NextWavePhaseState.FadeIn, "FadeIn") { }
		
		public override void Enter(DRNextWavePhaseCtrl owner) {
			base.Enter(owner);
			// FadeIn moves the players to the start point and drops straight back to Idle within
			// Enter.
			owner.PlayerMoveStartPoint();
			owner.StateMachine.ChangeState(owner.StateList[(int)DRConstant.NextWavePhaseState.Idle]);
		}
		
		public override void Update(DRNextWavePhaseCtrl owner) {
			base.Update(owner);
		}
	}

}
