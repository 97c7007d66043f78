/*
 * Runs the battle's fever phase as a state machine. Start resets player flags and passes straight
 * to UnitSelect, which slides in a title and waits for a charge gesture. Attack drains a gauge
 * while players make fever attacks. Then Finish (gauge empty) or AllEnemyDestroy (every enemy
 * dead) returns the players and hands off to another phase. OnEnable builds the machine once and
 * chooses the entry state, and Update drives it each frame. The gauge, the charge flag and the
 * background live on the controller, and the states reach them through their owner. Resume data is
 * read in OnEnable, UnitSelect and Attack, and only Attack clears it.
 */
using UnityEngine;
using System.Collections.Generic;

/// 狂化フェイズクラス
public class DRFeverModePhaseCtrl : DRPhaseCtrlBase {


	public const int BonusGetCount	= 1;

	/// <summary>
	/// Holds the UISlider that shows the fever gauge. UnitSelect shows it, Attack writes the gauge
	/// into it each frame, and Finish and AllEnemyDestroy hide it.
	/// </summary>
	public GameObject	RefFeverTimeSliderObj;

	/// <summary>
	/// Parent for the fever background, and carrier of the TweenPosition that UnitSelect uses to
	/// slide the title in and out.
	/// </summary>
	public GameObject	RefFeverUnitSelectPopObj;

	/// <summary>
	/// Spotlight object whose child ParticleSystem is cached in Start and played only while in the
	/// Attack state.
	/// </summary>
	public GameObject	RefFeverSpotLight;


	#region State
	/// <summary>
	/// Built once by InitializeStateMachine and kept across enable/disable cycles, so each state
	/// object, and the components it caches, is reused on every fever.
	/// </summary>
	protected DRStateMachine<DRFeverModePhaseCtrl>				StateMachine;
	/// <summary>
	/// Indexed by casting FeverModePhaseState to int, so the insertion order in
	/// InitializeStateMachine must match the enum's integer values.
	/// </summary>
	protected List<DRState<DRFeverModePhaseCtrl>>				StateList;
	#endregion


	/// <summary>
	/// Set by OnCharging only while in UnitSelect. UnitSelect.Update turns it into a switch to
	/// Attack and UnitSelect.Exit clears it, so a press never carries into the next fever.
	/// </summary>
	private bool IsPushFeverAttack = false;

	/// <summary>
	/// 続けて突するか
	/// </summary>
	/// <value><c>true</c> if continue attack; otherwise, <c>false</c>.</value>
	public bool ContinueAttack { get; set; }
	/// <summary>
	/// 狂化突中に倒した敵の数
	/// </summary>
	public int KillingCount { get; set; }


	/// <summary>
	/// 狂化時間
	/// </summary>
	public static float FeverTime { get; private set; }


	/// <summary>
	/// 狂化ゲージ
	/// </summary>
	private float FeverTimeGauge = 1.0f;


	/// <summary>
	/// 狂化突状態か
	/// </summary>
	public bool IsWhileAttack {
		// True only when the machine exists and its current state is Attack; it is false before
		// the first OnEnable builds the machine.
		get {
			if (StateMachine == null)   return false;
			if (StateMachine.StateCurrent.ID != (int)DRConstant.FeverModePhaseState.Attack)   return false;
			return true;
		}
	}

	/// <summary>
	/// 狂化スポットライトパーティクル
	/// </summary>
	ParticleSystem SpotLightParticle;


	/// <summary>
	/// 狂化背景prefabパス
	/// </summary>
	string FeverBackgroundPrefabPath = "UI/Battle/Prefabs/FeverBackground";
	/// <summary>
	/// 狂化背景
	/// </summary>
	GameObject feverBackground;


	/// <summary>
	/// バトルシーン開始時の処理
	/// </summary>
	void OnStartScene() {
		// The gauge runs from 1.0 (full) down to 0.0 (empty); CalculationFeverTime sets the drain
		// rate.
		this.FeverTimeGauge		= 1.0f;

		this.IsPushFeverAttack	= false;

		this.KillingCount = 0;

		// FeverTime is static, so it is shared by every instance and can be read without a
		// reference to this controller; it starts at the full value 1.0.
		FeverTime = FeverTimeGauge;
	}

	/// <summary>
	/// コンポーネント初期化
	/// </summary>
	protected override void Start() {
		
		base.Start();

		// パーティクルの取得
		var ActiveFlg = RefFeverSpotLight.activeSelf;
		// GetComponentInChildren skips inactive objects by default, so the spotlight is switched
		// on just long enough to find its particle system, then put back to its previous active
		// state.
		if (!ActiveFlg) RefFeverSpotLight.SetActive(true);
		if (SpotLightParticle == null) {
			SpotLightParticle = RefFeverSpotLight.GetComponentInChildren<ParticleSystem>();
		}
		if (!ActiveFlg) RefFeverSpotLight.SetActive(false);

	}


	/// <summary>
	/// 有効化時処理
	/// </summary>
	protected override void OnEnable() {

		base.OnEnable();

		// Subscribed here and removed in OnDisable, so charge gestures reach OnCharging only while
		// this phase is enabled.
		Gesture.onChargingE += this.OnCharging;


		// 画面表示
		NGUITools.SetActive(RefPhaseUIObj, true);


		// 狂化ステートマシン初期化
		InitializeStateMachine();


		// If every enemy is already dead when fever begins, selection and attack are skipped: the
		// take-over flag is set, every DRTime group's scale goes back to 1, and the machine goes
		// straight to AllEnemyDestroy.
		if(DREnemyManager.Inst.AreAllEnemiesDead) {
			// 狂化には入っているが、全ての敵が残っていない時は即座に殻すき使用できるように
			DRPlayerManager.Inst.IsFeverModeTakeOver	= true;

			// Walks group indices 0 to GroupCount-1, cast to the Group enum.
			for(int i = 0; i < DRTime.GroupCount; i++) {
				DRTime.SetTimeScale((DRTime.Group)i, 1f);	// 戻す
			}

			StateMachine.ChangeState(StateList[(int)DRConstant.FeverModePhaseState.AllEnemyDestroy]);
		}
		else {
			StateMachine.ChangeState(StateList[(int)DRConstant.FeverModePhaseState.Start]);
		}

		// 強制的にDRPlayerManager側の値でリストア
		if(DRBattleResumeManager.IsResumePlayerFeverMode == true) {
			// On resume, the player manager is forced into the caught-fever state after the entry
			// state is chosen: the soul is spawned and caught, CatchedFever is set, and every
			// player's fever aura is shown.
			DRPlayerManager plManager = DRPlayerManager.Inst;
			plManager.OnFeverSoulSpawned();
			plManager.OnFeverSoulCaught();
			plManager.CatchedFever	= true;
			for(int i = 0; i < plManager.RefPlayerCtrls.Length; i++) {
				plManager.RefPlayerCtrls[i].RefFeverAuraObj.SetActive(true);
			}
		}
	}


	/// <summary>
	/// 無効化時処理
	/// </summary>
	protected override void OnDisable() {

		base.OnDisable();

		Gesture.onChargingE -= this.OnCharging;


		// 画面非表示
		NGUITools.SetActive(RefPhaseUIObj, false);
	}

	/// <summary>
	/// バトルシーン終了時の処理
	/// </summary>
	void OnFinishScene() {

		// The spotlight is only touched when Start managed to cache its particle system.
		if(SpotLightParticle != null) {
			SwitchFeverSpotlightEffectEnable(false);
			RefFeverSpotLight.SetActive(false);
		}

		// StateList is still null if this phase was never enabled; then there is no machine to
		// move to Finish, and the background is left alone.
		if(StateList == null)	return;

		StateMachine.ChangeState(StateList[(int)DRConstant.FeverModePhaseState.Finish]);

		// Destroying the background lets CreateFeverBackground build a new one the next time it is
		// called.
		Destroy(feverBackground);
	}

	/// <summary>
	/// 更新時処理
	/// </summary>
	protected override void Update() {
		
		base.Update();

		if(StateMachine != null) {
			// All state logic runs from here; the machine stays null until the first OnEnable.
			StateMachine.Update();
		}
	}


	/// <summary>
	/// チャージ中処理
	/// </summary>
	/// <param name="cInfo"></param>
	private void OnCharging(ChargedInfo cInfo) {

		// Charges outside UnitSelect are ignored, so a charge during Attack or Finish does not
		// queue another attack.
		if (StateMachine.StateCurrent.ID != (int)DRConstant.FeverModePhaseState.UnitSelect)   return;

		IsPushFeverAttack = true;
	}




	public void CreateFeverBackground() {
		
		// The background is created once and reused on later fevers until OnFinishScene destroys
		// it, so repeated UnitSelect entries don't stack copies.
		if (feverBackground != null)   return;

		var prefab = Resources.Load<GameObject>(FeverBackgroundPrefabPath);
		feverBackground = DRUtility.Instantiate(prefab, RefFeverUnitSelectPopObj.transform);
	}



	/// <summary>
	/// ステートマシンの初期化
	/// </summary>
	private void InitializeStateMachine() {

		if(StateMachine == null) {
			StateMachine					= new DRStateMachine<DRFeverModePhaseCtrl>(this);
			StateList						= new List<DRState<DRFeverModePhaseCtrl>>();
			// Add order gives each state its list index: Start, UnitSelect, Attack, Finish,
			// AllEnemyDestroy must stay in step with FeverModePhaseState.
			StateList.Add(new DRStateStart() );
			StateList.Add(new DRStateUnitSelect() );
			StateList.Add(new DRStateFeverAttack() );
			StateList.Add(new DRStateFeverFinish() );
			StateList.Add(new DRStateAllEnemyDestroy() );
		}
	}

	/// <summary>
	/// 狂化のスポットライトを有効化・無効化する
	/// </summary>
	/// <param name="enable">If set to <c>true</c> enable.</param>
	void SwitchFeverSpotlightEffectEnable(bool enable) {

		// Disabling only stops emission and leaves the spotlight object active. Enabling also
		// activates the object, which Start or OnFinishScene may have left inactive. Both paths
		// use the particle cached in Start.
		if(!enable) {
			SpotLightParticle.Stop();
			return;
		}
		
		RefFeverSpotLight.SetActive(enable);
		SpotLightParticle.Play();
	}



	/// <summary>
	/// 狂化開始ステート
	/// </summary>
	class DRStateStart : DRState<DRFeverModePhaseCtrl> {
		/// <summary>
		/// Start does all its work in Enter and switches to UnitSelect at once, so it never gets an
		/// Update.
		/// </summary>
		public DRStateStart() : base ((int)DRConstant.FeverModePhaseState.Start, DRConstant.FeverModePhaseState.Start.ToString()) { }

		public override void Enter(DRFeverModePhaseCtrl owner) {
			base.Enter(owner);

			DRBattleMenuButtonActiveCtrl.Inst.SetButtonActive(false);


			// 初期化
			for(int i = 0; i < DRPlayerManager.Inst.RefPlayerCtrls.Length; i++) {
				// Cleared so that Finish and AllEnemyDestroy wait for each player to report a
				// fresh return from this fever.
				DRPlayerManager.Inst.RefPlayerCtrls[i].IsFeverFinishedReturnToPosition = false;
			}
			DRPlayerManager.Inst.IsFeverModeTakeOver	= false;


			owner.StateMachine.ChangeState(owner.StateList[(int)DRConstant.FeverModePhaseState.UnitSelect]);
		}
	}

	/// <summary>
	/// 狂化編成ステート
	/// </summary>
	class DRStateUnitSelect : DRState<DRFeverModePhaseCtrl> {
		public DRStateUnitSelect() : base ((int)DRConstant.FeverModePhaseState.UnitSelect, "UnitSelect") { }


		TweenPosition TweenPos;

		public override void Enter(DRFeverModePhaseCtrl owner) {
			base.Enter(owner);

			DRBattleMenuButtonActiveCtrl.Inst.SetButtonActive(false);


			// The state object lives as long as the controller, so the tween component is looked
			// up once and reused.
			if(TweenPos == null) {
				TweenPos	= owner.RefFeverUnitSelectPopObj.GetComponent<TweenPosition>();
			}

			// 狂化背景生成
			owner.CreateFeverBackground();

			// タイトル画像のTweenPosition再開
			TweenPos.enabled	= true;
			// Slides the title from x 800 to x 0 at y 100. Exit later slides it from 0 to -800, so
			// the title enters from the right and leaves to the left.
			TweenPos.from		= new Vector3(800f, 100f, 0f);
			TweenPos.to			= new Vector3(0f, 100f, 0f);
			TweenPos.ResetToBeginning();
			TweenPos.Play(true);

			SysGame.Sound.PlaySE("SE_Btl_UI_Fever");

			// 狂化ゲージ初期化（DREnemyManagerにて初期敵出現済みなので省略できる）
			owner.RefFeverTimeSliderObj.SetActive(true);
			// On resume, the slider shows the saved gauge at once; the controller's own gauge is
			// restored later, in Attack's Enter.
			if(DRBattleResumeManager.IsResumePlayerFeverMode == true) {
				UISlider slider = owner.RefFeverTimeSliderObj.GetComponent<UISlider>();
				if(slider != null) {
					slider.value		= DRBattleResumeManager.PlayerData.FeverTimeGauge;
				}
			}


			// Only the enemy group is reset here; OnEnable resets every group, but only on the
			// all-enemies-dead path.
			DRTime.SetTimeScale(DRTime.Group.EnemyUnit, 1f);	// 敵の時間をはじめに戻す
			DRBattleUtility.Inst.BroadcastMessageForControllers("OnFeverModeStarted");
		}

		public override void Update(DRFeverModePhaseCtrl owner) {
			base.Update(owner);

			// Waits until OnCharging has flagged a charge gesture.
			if(owner.IsPushFeverAttack == false)	return;

			owner.StateMachine.ChangeState(owner.StateList[(int)DRConstant.FeverModePhaseState.Attack]);
		}


		public override void Exit(DRFeverModePhaseCtrl owner) {
			base.Exit(owner);


			// Menu buttons, turned off in the Start and UnitSelect Enter methods, come back on
			// when selection ends.
			DRBattleMenuButtonActiveCtrl.Inst.SetButtonActive(true);


			owner.IsPushFeverAttack	= false;


			// タイトル画像のTweenPosition設定変更
			TweenPos.from	= new Vector3(0f, 100f, 0f);
			TweenPos.to		= new Vector3(-800f, 100f, 0f);
			TweenPos.ResetToBeginning();
			TweenPos.Play(true);
		}
	}

	/// <summary>
	/// 狂化突ステート
	/// </summary>
	class DRStateFeverAttack : DRState<DRFeverModePhaseCtrl> {
		public DRStateFeverAttack() : base ((int)DRConstant.FeverModePhaseState.Attack, "Attack") { }


		UISlider Slider;

		public override void Enter(DRFeverModePhaseCtrl owner) {
			base.Enter(owner);


			// Cached on first entry and reused; CalculationFeverTime writes to it every frame.
			if(Slider == null) {
				Slider			= owner.RefFeverTimeSliderObj.GetComponent<UISlider>();
			}
			owner.SwitchFeverSpotlightEffectEnable(true);	// スポットライトパーティクル開始

			// 当たり判定無視
			DRHitComboUtility.SetIgnoreFeverAttack(true);

			// 狂化攻撃にしておく（ガードをすり抜けて、ダメージあたり）
			for(int i = 0; i < DRPlayerManager.Inst.RefPlayerCtrls.Length; i++) {
				// Every player is flagged for fever attacks for the length of this state; Exit
				// clears the same flag on every player.
				DRPlayerManager.Inst.RefPlayerCtrls[i].IsFeverAttack	= true;
			}


			// 強制的にリストア
			if(DRBattleResumeManager.IsResumePlayerFeverMode == true) {

				// Restores the gauge, the slider and the active player from saved data, then
				// clears IsResumePlayerFeverMode, so later resume checks see false. Without
				// resume, the gauge keeps the value set by OnStartScene or Finish.Update.
				owner.FeverTimeGauge	= DRBattleResumeManager.PlayerData.FeverTimeGauge;
				Slider.value			= owner.FeverTimeGauge;
				DRPlayerManager.Inst.ActivePlayerCtrl		= DRPlayerManager.Inst.RefPlayerCtrls[DRBattleResumeManager.PlayerData.FeverActivePlayerID];

				DRBattleResumeManager.IsResumePlayerFeverMode	= false;	// 初回タイミング用の分岐なので再開情報不要
			}


			// The active player, if there is one, becomes the player the fever movement tracks.
			if(DRPlayerManager.Inst.ActivePlayerCtrl != null) {
				DRPlayerManager.Inst.SetFeverMoveTrackPlayer(DRPlayerManager.Inst.ActivePlayerCtrl);	// 駆け抜け用のプレイヤー
			}
		}

		public override void Update(DRFeverModePhaseCtrl owner) {
			base.Update(owner);

			// The enemy check comes before the drain, so killing the last enemy ends the attack
			// with the gauge above 0. AllEnemyDestroy then leaves CatchedFever and IsInvincible as
			// they were.
			if(DREnemyManager.Inst.AreAllEnemiesDead) {
				owner.StateMachine.ChangeState(owner.StateList[(int)DRConstant.FeverModePhaseState.AllEnemyDestroy]);
				return;
			}


			// Moves to Finish only on the frame the gauge reaches 0.
			if(!CalculationFeverTime(owner))	return;

			owner.StateMachine.ChangeState(owner.StateList[(int)DRConstant.FeverModePhaseState.Finish]);
		}

		public override void Exit(DRFeverModePhaseCtrl owner) {
			base.Exit(owner);


			// 攻撃は終わりなので、当たり判定戻す
			DRHitComboUtility.SetIgnoreFeverAttack(false);
			// 狂化攻撃を解除する
			for(int i = 0; i < DRPlayerManager.Inst.RefPlayerCtrls.Length; i++) {
				DRPlayerManager.Inst.RefPlayerCtrls[i].IsFeverAttack	= false;
			}


			// Stops emission only; the spotlight object stays active.
			owner.SwitchFeverSpotlightEffectEnable(false);	// スポットライトパーティクル終了

		}


		/// <summary>
		/// 狂化時間を計算する
		/// </summary>
		/// <returns><c>true</c>, if fever time was calculationed, <c>false</c> otherwise.</returns>
		bool CalculationFeverTime(DRFeverModePhaseCtrl owner) {
			// Uses the PlayerUnit group's entry in DRTime.deltaTime, so the drain follows that
			// group's time.
			var delta	= DRTime.deltaTime[(int)DRTime.Group.PlayerUnit];

			// MoveTowards steps toward 0 by delta/7 and never overshoots, so a full gauge of 1.0
			// empties in 7 seconds of player time. With a delta of 0.02, each frame removes about
			// 0.00286, and a gauge of 0.001 becomes exactly 0.
			var result = Mathf.MoveTowards(owner.FeverTimeGauge, 0.0f, delta / 7f);

			owner.FeverTimeGauge = result;
			DRFeverModePhaseCtrl.FeverTime = owner.FeverTimeGauge;
			Slider.value		= result;

			// MoveTowards clamps at 0, so this is true from the first frame the gauge is exactly
			// 0.
			if(result <= 0) return true;

			return false;
		}

	}

	/// <summary>
	/// 狂化終了ステート
	/// </summary>
	class DRStateFeverFinish : DRState<DRFeverModePhaseCtrl> {
		/// <summary>
		/// Managers are cached when the state is built in InitializeStateMachine, during the first
		/// OnEnable, not on each Enter.
		/// </summary>
		public DRStateFeverFinish() : base ((int)DRConstant.FeverModePhaseState.Finish, "Finish") { playerManager = DRPlayerManager.Inst; phaseManager = DRPhaseManager.Inst; }

		DRPlayerManager playerManager;

		DRPhaseManager phaseManager;

		public override void Enter(DRFeverModePhaseCtrl owner) {
			base.Enter(owner);


			owner.RefFeverTimeSliderObj.SetActive(false);	// タイムゲージ無効化



			// ゲージが0になって終わったとき
			if (owner.FeverTimeGauge <=0.0f) {
				// Only a fever that ran its gauge out clears the caught soul, invincibility and
				// kill count; reaching Finish any other way keeps them.
				playerManager.CatchedFever	= false;	// 狂化ソウルが存在しない様に

				playerManager.IsInvincible	= false;

				owner.KillingCount	= 0;

			}


			for (int i = 0; i < playerManager.RefPlayerCtrls.Length; i++) {
				// Starts each player's return; Update waits on their
				// IsFeverFinishedReturnToPosition flags.
				playerManager.RefPlayerCtrls[i].ReturnFromFever();
			}

		}


		public override void Update(DRFeverModePhaseCtrl owner) {
			base.Update(owner);

			// Refills the gauge to 1.0 on every frame spent in Finish, so the next fever starts
			// full.
			owner.FeverTimeGauge = 1.0f;
			DRFeverModePhaseCtrl.FeverTime = owner.FeverTimeGauge;

			bool AllPlayersReturned = false;
			// Returns on the first player still returning, so AllPlayersReturned is true only if
			// every player is back. With no players it stays false and nothing below runs.
			for (int i = 0; i < playerManager.RefPlayerCtrls.Length; i++) {
				if (!playerManager.RefPlayerCtrls[i].IsFeverFinishedReturnToPosition) {
					AllPlayersReturned = false;
					return;
				}
				AllPlayersReturned = true;
			}

			if (AllPlayersReturned) {

				// ContinueAttack chooses between restarting the player attack phase with the
				// active player's unit and lining players up for the wait phase. Finish has no
				// transition of its own, so these calls are what move play on.
				if (owner.ContinueAttack) {
					phaseManager.StartPlayerAttack();
					DRPlayerCtrl playerCtrl = playerManager.ActivePlayerCtrl;
					playerManager.ActivatePlayerUnit(playerCtrl.RefPlayerObj);
				}
				else {
					playerManager.LineUpForSelection();
					phaseManager.StartWaitPhase();
				}

			}
		}

		public override void Exit(DRFeverModePhaseCtrl owner) {
			base.Exit(owner);
		}
	}


	/// <summary>
	/// 狂化中に全ての敵を倒した場合
	/// </summary>
	class DRStateAllEnemyDestroy : DRState<DRFeverModePhaseCtrl> {
		public DRStateAllEnemyDestroy() : base ((int)DRConstant.FeverModePhaseState.AllEnemyDestroy, "AllEnemyDestroy") { }

		DRPlayerManager playerManager;
		bool allPlayersReturned;	// 全員リターンしたか

		bool allEnemiesCleared;		// 全員クリアしたか

		public override void Enter(DRFeverModePhaseCtrl owner) {
			base.Enter(owner);

			// Fetched on each Enter, unlike Finish, which caches its manager when it is built.
			playerManager	= DRPlayerManager.Inst;

			owner.RefFeverTimeSliderObj.SetActive(false);	// タイムゲージ無効化

			// ゲージが0になって終わったとき
			if (owner.FeverTimeGauge <=0.0f) {
				// As in Finish, the soul and invincibility are cleared only when the gauge hit 0;
				// coming here from Attack's enemy check leaves the gauge above 0.
				playerManager.CatchedFever	= false;	// 狂化ソウルが存在しない様に
				playerManager.IsInvincible	= false;
			}

			for (int i = 0; i < DRPlayerManager.Inst.RefPlayerCtrls.Length; i++) {
				playerManager.RefPlayerCtrls[i].ReturnFromFever();
			}


			// Reset on each Enter because the state object is reused across fevers.
			allPlayersReturned	= false;
			allEnemiesCleared	= false;
		}


		public override void Update(DRFeverModePhaseCtrl owner) {
			base.Update(owner);


			// Once every player is back, the result is latched and the scan stops. The break
			// leaves it false on the first player still returning, and an empty player list keeps
			// it false.
			if(!allPlayersReturned) {
				for (int i = 0; i < playerManager.RefPlayerCtrls.Length; i++) {
					if (!playerManager.RefPlayerCtrls[i].IsFeverFinishedReturnToPosition) {
						allPlayersReturned = false;
						break;
					}
					allPlayersReturned = true;
				}
			}

			
			if(!allEnemiesCleared) {
				// Also latched: once all enemies are cleared, the manager is not queried again.
				allEnemiesCleared = DREnemyManager.Inst.AreAllEnemiesCleared;
			}


			// ChangeNextWaveState applies its own checks (wave created, enemies dead, no items or
			// shots left, no item pickup move, no helper being added), so this branch may repeat
			// over several frames. IsFeverModeTakeOver is set on each of them, whatever
			// ChangeNextWaveState returns.
			if(allPlayersReturned && allEnemiesCleared) {
				owner.ChangeNextWaveState();

				playerManager.IsFeverModeTakeOver	= true;
			}
		}

		public override void Exit(DRFeverModePhaseCtrl owner) {
			base.Exit(owner);
		}
	}



}
