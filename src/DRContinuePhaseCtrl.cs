/*
 * Runs a battle's game-over sequence as a small state machine, and once the player picks a revenge
 * option it resumes the fight. OnEnable builds the states, enters PlayerBlow, broadcasts
 * OnContinueStarted and may flag a resume save. Update drives the current state, and LateUpdate
 * writes that flagged save. Control moves PlayerBlow → EnemyAnim → ContinueWait → Retry → Idle.
 * Each state reaches its owner's StateMachine, StateList, RevengeType and revenge effect through
 * the owner argument. RevengeType carries the player's choice from the continue UI into Retry.
 */
using System.Collections.Generic;
using UnityEngine;
using DRData;

public class DRContinuePhaseCtrl : DRPhaseCtrlBase
{
    public GameObject RefContinuePopUpManagerObj;
	[SerializeField]
	DRBackgroundMove RefBgMove;

	/// <summary>
	/// Retry spawns a copy of RefRevengeEffectObj under this parent at local position (0, 50, 0).
	/// </summary>
	public GameObject RefRevengeEffectParentObj;
	public GameObject RefRevengeEffectObj;
    
    protected DRStateMachine<DRContinuePhaseCtrl> StateMachine;
    /// <summary>
    /// Indexed by casting DRConstant.ContinuePhaseState to int, so the order of the Add calls in
    /// InitializeStateMachine must match that enum's values.
    /// </summary>
    protected List<DRState<DRContinuePhaseCtrl>> StateList;

    protected GameObject PopUpManager = null;
    /// <summary>
    /// Holds the single live revenge effect; Retry destroys the previous copy before spawning a new
    /// one, so repeated retries leave only one.
    /// </summary>
    private GameObject CreateRevengeEffectObj = null;

    /// <summary>
    /// ContinueWait resets this to None when it starts and sets it to the UI's choice when the
    /// player picks; Retry reads it.
    /// </summary>
    private DRConstant.ERevengeType RevengeType = DRConstant.ERevengeType.None;

    /// <summary>
    /// Pending GameOver save request: set in OnEnable, consumed by LateUpdate, cleared by
    /// OnFinishScene.
    /// </summary>
    private bool IsSave = false;
    
    protected override void Start()
    {
        base.Start();
    }

    protected override void OnEnable()
    {
        base.OnEnable();

        // The state list must exist before ChangeState below indexes it; later enables reuse the
        // same state objects.
        InitializeStateMachine();

        // ステート変更
        StateMachine.ChangeState(StateList[(int)DRConstant.ContinuePhaseState.PlayerBlow]);

        DRBattleUtility.Inst.BroadcastMessageForControllers("OnContinueStarted", SendMessageOptions.DontRequireReceiver);

        // チュートリアル終了
        // ゲームオーバーから再開した場合、セーブはしない
        if (DRTutorialUtility.IsEndAllTutorial() && !DRBattleResumeManager.IsResumeGameOver)
        {
            // The save itself runs in LateUpdate, after this frame's updates.
            IsSave = true;
        }
    }

    protected override void OnDisable()
    {
        base.OnDisable();

        Destroy(PopUpManager);
    }

    protected override void Update()
    {
        base.Update();

        // ステートマシーン更新
        StateMachine.Update();
    }

    /// <summary>
    /// LateUpdate
    /// </summary>
    void LateUpdate()
    {
        // A request is consumed once: the flag is cleared right after saving, so one enable gives
        // at most one GameOver save.
        if (IsSave == false) return;

        DRBattleResumeManager.Save(DRConstant.BattleResumeType.GameOver);
        this.IsSave = false;
    }

    void OnFinishScene()
    {
        this.IsSave = false;
    }

    /// <summary>
    /// ゲームリセット
    /// </summary>
    protected void ResetGame()
    {
        SysGame.Reset();
    }

    /// <summary>
    /// ステートマシーン初期化処理
    /// </summary>
    private void InitializeStateMachine()
    {
        // 初回のみ
        if (StateMachine == null)
        {
            StateMachine = new DRStateMachine<DRContinuePhaseCtrl>(this);
            StateList = new List<DRState<DRContinuePhaseCtrl>>();

            StateList.Add(new DRStateIdle());
            StateList.Add(new DRStatePlayerBlow());
            StateList.Add(new DRStateEnemyAnim());
            StateList.Add(new DRStateContinueWait());
            StateList.Add(new DRStateRetry());
        }
    }

    /// <summary>
    /// アイドルステート
    /// </summary>
    private class DRStateIdle : DRState<DRContinuePhaseCtrl>
    {
        public DRStateIdle() : base((int)DRConstant.ContinuePhaseState.Idle, DRConstant.ContinuePhaseState.Idle.ToString())
        {
        }

        public override void Enter(DRContinuePhaseCtrl owner)
        {
            base.Enter(owner);
        }
        
        public override void Update(DRContinuePhaseCtrl owner)
        {
            base.Update(owner);
        }
    }

    private class DRStatePlayerBlow : DRState<DRContinuePhaseCtrl>
    {
        public DRStatePlayerBlow() : base((int)DRConstant.ContinuePhaseState.PlayerBlow, DRConstant.ContinuePhaseState.PlayerBlow.ToString())
        {
        }

        public override void Enter(DRContinuePhaseCtrl owner)
        {
            base.Enter(owner);
            // メニュー消す! 
            DRBattleMenuButtonActiveCtrl.Inst.SetButtonActive(false);
            for (int i = 0; i < DRPlayerManager.Inst.RefPlayerCtrls.Length; ++i)
            {
                // マンゴは選択に関するエフェクトを消しておく!
                DRPlayerManager.Inst.RefPlayerCtrls[i].SetDispSelectableEffect(false);
            }

            // 全プレイヤー泣く
            DRPlayerManager.Inst.SetFaceAll(DRConstant.FacialAnimType.Cry);

            // 敵ちょっと泣く
            DREnemyManager.Inst.SetDefaultFace(true);
		}
        
        public override void Update(DRContinuePhaseCtrl owner)
        {
            base.Update(owner);

            // Leaves on the first Update after Enter, so this state lasts a single frame.
            owner.StateMachine.ChangeState(owner.StateList[(int)DRConstant.ContinuePhaseState.EnemyAnim]);
        }
    }
    
    private class DRStateEnemyAnim : DRState<DRContinuePhaseCtrl>
    {
		/// <summary>
		/// Seconds since Enter; reset in Enter because the instance is reused.
		/// </summary>
		private float WaitTime = 0f;
        public DRStateEnemyAnim() : base((int)DRConstant.ContinuePhaseState.EnemyAnim, DRConstant.ContinuePhaseState.EnemyAnim.ToString())
        {
        }

        public override void Enter(DRContinuePhaseCtrl owner)
        {
            base.Enter(owner);

			WaitTime = 0f;

            // 敵をプレイヤーにかみつかせる
			DREnemyManager.Inst.SetCmdPlayerKill();
        }
        
        public override void Update(DRContinuePhaseCtrl owner)
        {
            base.Update(owner);

			WaitTime += Time.deltaTime;
			// Strictly more than 1 second: at 0.4 s per frame the totals are 0.4, 0.8 and 1.2, so
			// the third update switches.
			if (WaitTime > 1f)
			{
				owner.StateMachine.ChangeState(owner.StateList[(int)DRConstant.ContinuePhaseState.ContinueWait]);
			}

        }
    }
    
    private class DRStateContinueWait : DRState<DRContinuePhaseCtrl>
    {
        public DRStateContinueWait() : base((int)DRConstant.ContinuePhaseState.ContinueWait, DRConstant.ContinuePhaseState.ContinueWait.ToString())
        {
        }

        /// <summary>
        /// Cached in Enter; Update polls its RevengeType, so Enter must have run first.
        /// </summary>
        private DRContinueUIManager _continueUIMg;

        public override void Enter(DRContinuePhaseCtrl owner)
        {
            base.Enter(owner);

            DRBattleUtility.Inst.InitializeCommonUIBattleSettingOnContinue();

            // Clears the previous choice so that only a choice made during this wait can end it.
            owner.RevengeType = DRConstant.ERevengeType.None;
            
            NGUITools.SetActive(owner.RefPhaseUIObj, true);

            _continueUIMg = owner.RefPhaseUIObj.GetComponent<DRContinueUIManager>();

            // アニメ再生（再スタートを選択しても走る実装の模様）
            var tweenAlphas = owner.gameObject.GetComponentsInChildren<TweenAlpha>();
            foreach(var tweenAlpha in tweenAlphas) 
            {
                tweenAlpha.ResetToBeginning();
                tweenAlpha.Play(true);
            }

            SysGame.Sound.GameOver();
        }
        
        public override void Update(DRContinuePhaseCtrl owner)
        {
            base.Update(owner);

            // None means no choice yet, and any other value ends the wait. The choice is copied to
            // the owner before switching to Retry, whose Enter reads owner.RevengeType.
            if (_continueUIMg.RevengeType != DRConstant.ERevengeType.None)
            {
                owner.RevengeType = _continueUIMg.RevengeType;
                owner.StateMachine.ChangeState(owner.StateList[(int)DRConstant.ContinuePhaseState.Retry]);

                NGUITools.SetActive(owner.RefPhaseUIObj, false);

                // リトライ成功の記録更新
                // チュートリアル終了済み
                if (DRTutorialUtility.IsEndAllTutorial() == true)
                {
                    DRBattleUtility.Inst.SpecialClearConditionManager.Continue();
                    DRBattleResumeManager.Save(DRConstant.BattleResumeType.Continue);
                }
            }
        }

        public override void Exit(DRContinuePhaseCtrl owner)
        {
            base.Exit(owner);
            // Pairs with InitializeCommonUIBattleSettingOnContinue in Enter.
            DRBattleUtility.Inst.FinalizeCommonUIBattleSettingOnContinue();
        }
    }

    private class DRStateRetry : DRState<DRContinuePhaseCtrl>
    {
        /// <summary>
        /// True until the 0.8 s step sends enemies to their start positions and lines up the
        /// players.
        /// </summary>
        private bool IsMove = false;

        public DRStateRetry() : base((int)DRConstant.ContinuePhaseState.Retry, DRConstant.ContinuePhaseState.Retry.ToString())
        {
        }
		
		private float WaitTime = 0f;
		/// <summary>
		/// Set in Enter when every enemy is already dead; Update then moves to the next wave
		/// instead of waiting for the deadline move.
		/// </summary>
		private bool isClear = false;

        public override void Enter(DRContinuePhaseCtrl owner)
        {
            base.Enter(owner);

			this.isClear = false;
            // 全敵死亡の場合
            if (DREnemyManager.Inst.AreAllEnemiesDead)
            {
                this.isClear = true;
                DRPlayerManager.Inst.LineUp();
            }
            this.IsMove = true;
            this.WaitTime = 0f;

            // リベンジ発動
			if (owner.CreateRevengeEffectObj != null)
				Destroy(owner.CreateRevengeEffectObj);
				
			owner.CreateRevengeEffectObj = DRUtility.Instantiate(owner.RefRevengeEffectObj, owner.RefRevengeEffectParentObj.transform);
			owner.CreateRevengeEffectObj.transform.localPosition = new Vector3(0f,50f,0f);
			SysGame.Sound.PlaySE("SE_Btl_UI_Revenge");
			
            // Only runs while enemies remain. If UpEndCtrl is null, CheckWaveMove(true) runs
            // before DeadlineBackValue reads it. Enemies and background then move back by the same
            // distance.
            if (isClear == false)
            {
				if (DREnemyManager.Inst.UpEndCtrl == null)
				{
					DREnemyManager.Inst.CheckWaveMove(true);
				}
                float backMoveDistance = DRUtility.DeadlineBackValue(DREnemyManager.Inst.UpEndCtrl);
                DREnemyManager.Inst.SetDeadLineMoveCmd(backMoveDistance);

                owner.RefBgMove.enabled = true;
                owner.RefBgMove.StartDeadLineMove(backMoveDistance);
            }

            DRPlayerManager.Inst.Continue();
            DRPlayerManager.Inst.SetFaceAll(DRConstant.FacialAnimType.Default);

            // Only the RevengeSp choice also refills skill gauges.
            if(owner.RevengeType == DRConstant.ERevengeType.RevengeSp)
            {
                DRPlayerManager.Inst.SpecialContinueRecoverySkillGauge();
            }

            // リトライ時の敵の現地点への移動完了処理とリトライ時の戻り場所決定
            DREnemyManager.Inst.ContinueReset();

            DRTemporaryGameData.DRActionLogData.AddContinueNum(DRPhaseManager.Inst.NowWaveData.ID);
            SysGame.Sound.PlayBGM(DRPhaseManager.Inst.NowWaveData.BGMID);
        }

        public override void Update(DRContinuePhaseCtrl owner)
        {
            base.Update(owner);

			this.WaitTime += Time.deltaTime;
			
			// Cleared wave: holds until WaitTime reaches 2 s, then disables item-pickup movement,
			// starts the next wave and goes Idle.
			if(isClear)
			{
				// 2秒時間を取って、次のウェーブへ
				if(this.WaitTime < 2f)
				{
					return;
				}

				// メニュー消してない状態でスタート位置に戻ると、メニューが操作出来ないまま表示される
				DRPlayerManager.Inst.IsCanMoveForGetItem = false;
                DRPhaseManager.Inst.StartNextWavePhase();
                owner.StateMachine.ChangeState(owner.StateList[(int)DRConstant.ContinuePhaseState.Idle]);
				return;
			}
			
            // Not cleared: holds until WaitTime passes 0.8 s, then once sends enemies to their
            // default positions and lines up players. After that it waits while
            // IsMoveDeadlineDefaultPosX is true, then starts the wait phase.
            if(IsMove)
            {
                if(this.WaitTime > 0.8f)
                {
                    DREnemyManager.Inst.SetDefaultPosMoveCmd();	// 敵の欠損補充＆スタート位置へ移動
                    DRPlayerManager.Inst.LineUp();
                    IsMove = false;
                }
                else
                {
                    return;
                }
            }
            
            // デッドライン位置までの移動
            if(DREnemyManager.Inst.IsMoveDeadlineDefaultPosX)
            {
                return;
            }

            DRPhaseManager.Inst.StartWaitPhase();
            owner.StateMachine.ChangeState(owner.StateList[(int)DRConstant.ContinuePhaseState.Idle]);
        }
    }
}
