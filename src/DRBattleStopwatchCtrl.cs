/*
 * Measures battle time for time-attack and time-limit quests and shows it on a label as
 * MM:SS:XXXX. A two-state machine (Stop, Run) is advanced from Update. Stop moves to Run when
 * CheckEnable passes. Run accumulates time with a System.Diagnostics.Stopwatch plus an offset,
 * redraws the label, and falls back to Stop when the checks fail. For time-limit quests, the label
 * shows the remaining time, turns red below the warning threshold, and once the limit is passed
 * the player takes damage equal to max HP. Awake must build the state machine before Initialize,
 * which is called per battle.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;

/// <summary>
/// バトル経過時間を計算するキャスト付きストップウォッチ管理
/// </summary>
/// <remarks>
/// タイムトライアルとタイムリミットフロートを保持し、対応するクエストの際には
/// プレイヤー敗北処理があわせて処理されます
/// </remarks>
public class DRBattleStopwatchCtrl : MonoBehaviour {

    //  定数
    private const long TenMillion = 10000000L;	//	千万
    /// <summary>
    /// Displayed values are truncated to multiples of this many ticks.
    /// </summary>
    private const long OneThousand = 1000L;	//	千

    //  表示上限時間
    //  ※59分59秒999
    private const long ViewTicksUpperLimit =
            59999999000L;

    [SerializeField]
    private UILabel
        RefTimeLabel;

    //  ストップウォッチ状態管理ステートマシン
    private DRStateMachine<DRBattleStopwatchCtrl> _stateMachine;
    /// <summary>
    /// This list is indexed by (int)EState, so the order of the Add calls must match the enum.
    /// </summary>
    private List<DRState<DRBattleStopwatchCtrl>> _stateList;

    //  経過時間(_activeTimeStopwatch + _elapsedTicksOffset)
    private Stopwatch _activeTimeStopwatch;
    /// <summary>
    /// This is set by ResetElapsedTicks, and the elapsed time is this offset plus the stopwatch
    /// reading.
    /// </summary>
    private long _elapsedTicksOffset;

    //  各クエストタイプ
    private bool _isTimeAttackQuest;        //  タイムアタッククエスト
    /// <summary>
    /// Both flags can be true, and the time-limit display then takes precedence in
    /// CalculateViewTicks.
    /// </summary>
    private bool _isTimeLimitQuest;         //  タイムリミットクエスト

    //  制限時間
    private long _timeLimitTicks;           //  タイムトライアルクエストの規定タイム

    //  描画値
    private long _paintedTicks;              //  描画時間

    //  警告が表示される時間
    private long _warningTimeLimit;

    /// <summary>
    /// The values double as indices into _stateList.
    /// </summary>
    public enum EState {
        Stop,
        Run,
    }

	#region Unityイベント
	/// <summary>
	/// The state machine is created here, so Initialize and Update can use it.
	/// </summary>
	private void Awake() {
        _activeTimeStopwatch = new Stopwatch();
        InitializeStateMachine();
	}

    private void Update() {
        //  ステートマシン更新
        _stateMachine.Update();
    }

	#endregion

    #region イベントハンドラ

    private void OnStartScene() {
    }

    /// <summary>
    /// Returning to Stop halts the stopwatch when the battle ends.
    /// </summary>
    private void OnFinishScene() {

        //  ステートマシンの先頭状態に戻る
        _stateMachine.ChangeState(_stateList[(int)EState.Stop]);
    }

    #endregion

	#region パブリックメソッド

    //
    //  外部インターフェース
    //

	///<summary>基底処理</summary>
	///<remarks>各シーンからはこっちを呼ぶ</remarks>
	public void Initialize() {
        
        //  クエストタイプ判定
        DRData.DRDataQuestChain questData =
            DRData.DRDataManager.Instance.QuestManager.PlayerCurrentQuest;
        _isTimeAttackQuest = questData.Group.IsTimeAttackQuest();
        // TimeLimit is multiplied by ticks per second, so it is treated as seconds; 180 becomes
        // 1,800,000,000 ticks.
        _isTimeLimitQuest = questData.Quest.TimeLimit.HasValue;

        //  制限時間設定
        _timeLimitTicks = 
            _isTimeLimitQuest ? questData.Quest.TimeLimit.Value * TenMillion : 0;

        //  ストップウォッチ制御
        if (_isTimeAttackQuest || _isTimeLimitQuest) {
            // Other quest types deactivate the object, so its Update and the timer never run.
            gameObject.SetActive(true);
            // Resetting to zero also draws the starting label: the full limit for time-limit
            // quests and zero for time attack.
            ResetElapsedTicks(0);

            _warningTimeLimit =
                DRData.DRDataManager.Instance.ParameterManager.BattleParameters.WarningTimeLimit;
        } else {
            gameObject.SetActive(false);
        }

        //  ステートマシンを先頭状態に遷移
        _stateMachine.ChangeState(_stateList[(int)EState.Stop]);
    }

    /// <summary>
    ///  経過時間のリセット
    /// </summary>
    /// <remarks>
    ///  リトライ後、デバッグで時間を飛ばしたときに使われる
    /// </remarks>
    public void ResetElapsedTicks(long elapsedTicks) {
        // Reset stops the stopwatch and zeroes it, while the offset carries the starting time, for
        // example after a retry.
        _activeTimeStopwatch.Reset();
        _elapsedTicksOffset = elapsedTicks;

        //  UI更新
        long viewTicks = CalculateViewTicks(_elapsedTicksOffset);
        UpdateTimeLabel(viewTicks);
        UpdateUILabelColor(viewTicks);

        // This forces the Stop state, so the stopwatch only restarts through Run once CheckEnable
        // passes.
        _stateMachine.ChangeState(_stateList[(int)EState.Stop]);
    }

    /// <summary>
    ///  スキル失敗時、秒数描画と実秒数にズレが発生してしまう。
    ///  これはスキル失敗時、秒数描画が進んでいるためである。
    ///  対処法として、スキル失敗時に秒数描画値を記録しておき
    ///  スキル失敗中は秒数描画をストップ、実秒数を記録された
    ///  秒数描画値まで進行させるようにする処理に変更する
    /// </summary>
    public long GetPaintedTicks() {
        // This holds the last value drawn in Run while the player was alive, truncated to a
        // multiple of 1000 ticks.
        return _paintedTicks;
    }

	#endregion

    #region ステートイベントハンドラ

    //
    //  ステートイベントハンドラ
    //

    /// <summary>
    ///  ストップステート Enter
    /// </summary>
	public void StateStopEnter() {
        // Stop pauses the stopwatch without clearing it, so time keeps accumulating across Run
        // periods.
        _activeTimeStopwatch.Stop();
    }

    /// <summary>
    ///  ストップステート Update
    /// </summary>
	public void StateStopUpdate() {

        //  ステートマシンの状態遷移
        if (CheckEnable()) {
            // This check runs every frame while in Stop.
            _stateMachine.ChangeState(_stateList[(int)EState.Run]);
        }
    }

    /// <summary>
    ///  ランステート Enter
    /// </summary>
	public void StateRunEnter() {
        // Start resumes from the time already accumulated.
        _activeTimeStopwatch.Start();
    }

    /// <summary>
    ///  ランステート Update
    /// </summary>
	public void StateRunUpdate() {

        //  UI更新
        if(DRPlayerManager.Inst != null && DRPlayerManager.Inst.PlayerHP > 0) {
            // Integer division truncates the drawn time, so 12,345,678 ticks becomes 12,345,000.
            long elapsedTicks = GetElapsedTicks();

            //  タイム描画計算
            _paintedTicks = 
                (elapsedTicks / OneThousand ) * OneThousand ;

            // The label and its color follow the truncated value, not the raw elapsed time.
            long viewTicks = CalculateViewTicks(_paintedTicks);
            UpdateTimeLabel(viewTicks);
            UpdateUILabelColor(viewTicks);
        }

        //  ランステートで行うステートマシン状態遷移
        if ( _isTimeLimitQuest ) {

            //  タイムリミットが有効ならば
            //  制限時間を過ぎたかどうかをチェック
            if ( _paintedTicks > _timeLimitTicks ) {

                //  制限時間が経過したら
                bool isKilled = DRPlayerManager.Inst.TakeDamage(
                    null, 
                    DRPlayerManager.Inst.PlayerHPMax,
                    true,
                    DRConstant.AnimType.SkillInfluenceDamage,
                    false,
                    DRConstant.DamageSoundType.None
                    );

                // Max-HP damage has just been dealt because the drawn time passed the limit; only
                // if it killed the player is the time limit logged as the cause of death for the
                // current wave.
                if(isKilled) {
                    DRTemporaryGameData.DRActionLogData.SetReasonOfDeath(DRPhaseManager.Inst.NowWaveData.ID, RequestActionLog.ReasonOFDeath.byTimeLimit);
                }

                // Going back to Stop halts the stopwatch after the limit is hit.
                _stateMachine.ChangeState(_stateList[(int)EState.Stop]);

                return;
            }

            //  ストップウォッチが有効ならば
            //  処理を行う条件を満たしているかチェック
            if ( !CheckEnable() ) {

                //  処理を行う条件を満たしていないなら
                //  ストップウォッチを止める
                _stateMachine.ChangeState(_stateList[(int)EState.Stop]);

                return;
            }
        } else {

            //  ストップウォッチが有効なら処理を行う条件を満たしているかチェック
            if ( !CheckEnable() ) {

                //  処理を行う条件を満たしていないならストップウォッチを止める
                _stateMachine.ChangeState(_stateList[(int)EState.Stop]);

                return;
            }
        }
    }
	#endregion

    #region プライベートメソッド

    //
    //  内部メソッド
    //

    /// <summary>
    /// ステートマシン初期設定
    /// </summary>
    private void InitializeStateMachine() {
        // This guard keeps repeated calls from rebuilding the state list.
        if (_stateMachine == null) {
            _stateMachine = new DRStateMachine<DRBattleStopwatchCtrl>(this);
            _stateList = new List<DRState<DRBattleStopwatchCtrl>>();

            // The Add order must follow EState, with Stop at 0 and Run at 1.
            _stateList.Add(new DRStateStop());
            _stateList.Add(new DRStateRun());
        }
    }

    /// <summary>
    /// ストップウォッチのラベル（[テキスト]：MM:SS:XXXX）を更新
    /// </summary>
    private void UpdateTimeLabel(long viewTicks) {
        TimeSpan timeSpan = new TimeSpan(viewTicks);

        // Hours are folded into the minutes field, so 1 hour 5 minutes shows 65.
        int paintHour = timeSpan.Hours * 60 + timeSpan.Minutes;
        int paintMinute = timeSpan.Seconds;

        // The sub-second part comes from DRUtility and is printed with four digits.
        long HMSTick = DRUtility.Data.GetDecimalTicksFromClearTime(timeSpan.Ticks);

        RefTimeLabel.text = string.Format("{0:D2}:{1:D2}:{2:D4}", paintHour, paintMinute, HMSTick);
    }

    /// <summary>
    /// ストップウォッチのタイムが制限キャストをきったら色を変える
    /// </summary>
    private void UpdateUILabelColor(long viewTicks) {

        //  タイムリミットに派生するのでタイムアタックは考慮しない
        if (_isTimeLimitQuest) {
            //  制限時間が近づいたら色変更
            if (viewTicks < _warningTimeLimit) {
                // For time-limit quests the label is red while the remaining time is under the
                // warning threshold, and otherwise white; colors are only assigned when they
                // change, and time-attack quests leave the color untouched.
                if (RefTimeLabel.color != Color.red) {
                    RefTimeLabel.color = Color.red;
                }
            }
            else {
                //  同じ色ならば操作しない
                if (RefTimeLabel.color != Color.white) {
                    RefTimeLabel.color = Color.white;
                }
            }
        }
    }

    /// <summary>
    /// ウェーブの経過と制限の差の計算し、表示値を算出する
    /// </summary>
    /// <remarks>
    ///  タイムリミットクエストならば差分の値を、
    ///  タイムアタッククエストならば経過時間値を
    /// </remarks>
    private long CalculateViewTicks (long elapsedTicks) {
        
        //  描画値
        long viewTicks;

        //  タイムリミットクエストならば差分を描画
        if (_isTimeLimitQuest)
        {
            
            //  残り時間
            viewTicks = _timeLimitTicks - elapsedTicks;

            //  制限時間を進めていた場合は0を表示
            if (viewTicks < 0) {
                // With a limit of 1,800,000,000 ticks and 1,900,000,000 elapsed, the difference is
                // negative and 0 is shown.
                viewTicks = 0;
            }

        }else{    //  タイムアタッククエストならば経過時間を描画

            //  描画値
            viewTicks = elapsedTicks;

            //  表示上限時間をクランプする
            if (viewTicks > ViewTicksUpperLimit) {
                // Time attack shows elapsed time, capped at ViewTicksUpperLimit.
                viewTicks = ViewTicksUpperLimit;
            }
        }

        return viewTicks;
    }

    /// <summary>
    /// ストップウォッチのステートマシン更新処理で使用される。
    /// プレイヤーの行動可能チェック
    /// </summary>
    /// <remarks>
    ///   フィーバー中はストップウォッチを止めない
    /// </remarks>
    private bool CheckEnable () {

        // Every early return below yields false, which means the timer must not run.
        bool enable = false;

        //  ウェーブマネージャが存在しないならば
        //  ストップウォッチ稼働可のチェックは行わない
        if (DRPhaseManager.Inst == null) {
            return enable;
        }

        //  フィーバー中かどうか
        if ( !DRHitComboUtility.IsIgnoreFeverAttack ) {

            //  フィーバーしていない時は
            //  アクティブ期間でないなら
            //  計測しない
            if ( DRPhaseManager.Inst.NowPhase != DRConstant.PhaseType.Active ) {
                // During fever (IsIgnoreFeverAttack true), the phase and time-scale checks are
                // skipped, so the timer keeps running.
                return enable;
            }
        }


        //  フィーバー中かどうか
        if ( !DRHitComboUtility.IsIgnoreFeverAttack ) {

            //  フィーバーしていない時は
            //  スキル発動停止中または
            //  ゲーム停止中は計測しない
            //  タイムスケールが最小値ならば計測を中断する
            if (Time.timeScale <= 0 ||
                DRTime.GetTimeScale(DRTime.Group.PlayerUnit) <= 0.0f ||
                DRTime.GetTimeScale(DRTime.Group.PlayerShot) <= 0.0f ||
                DRTime.GetTimeScale(DRTime.Group.EnemyUnit) <= 0.0f ||
                DRTime.GetTimeScale(DRTime.Group.EnemyShot) <= 0.0f)
            {
                // Time stops when the global time scale or any of the four group scales is zero or
                // below.
                return enable;
            }

        }

        //  ユニットマネージャーが存在し、
        //　かつフィーバー中でなく、行動不可状態の時は計測しない
        if (DRPlayerManager.Inst.ActivePlayerCtrl != null &&
            !DRHitComboUtility.IsIgnoreFeverAttack &&
            !DRPlayerManager.Inst.ActivePlayerCtrl.GetCanUseShot())
        {
            // This check is skipped when there is no active player control.
            return enable;
        }
        
        //  エネミーマネージャが存在し、
        //　かつ全滅の時は計測しない
        if (DREnemyManager.Inst != null &&
            DREnemyManager.Inst.AreAllEnemiesDead)
        {
            // Time also stops once every enemy is dead.
            return enable;
        }

        //  条件を満たした
        enable = true;

        return enable;
    }

    /// <summary>
    ///  経過時間を計算する
    /// </summary>
    private long GetElapsedTicks() {
        // The stopwatch reading is added to the offset.
        return _elapsedTicksOffset + _activeTimeStopwatch.ElapsedTicks;
    }

    #endregion

    #region ステート定義

    //
    //  状態定義
    //

    /// <summary>
    ///  ストップステート
    /// </summary>
    private class DRStateStop : DRState<DRBattleStopwatchCtrl> {
        /// <summary>
        /// The state ID and name come from the EState value.
        /// </summary>
        public DRStateStop()
            : base((int)EState.Stop, EState.Stop.ToString()) {
        }

        /// <summary>
        /// Each override calls the base first, then forwards to the owner's matching handler.
        /// </summary>
        public override void Enter(DRBattleStopwatchCtrl owner) {
            base.Enter(owner);
            owner.StateStopEnter();
        }

        public override void Update(DRBattleStopwatchCtrl owner) {
            base.Update(owner);
            owner.StateStopUpdate();
        }
    }

    /// <summary>
    ///  ランステート
    /// </summary>
    private class DRStateRun : DRState<DRBattleStopwatchCtrl> {
        public DRStateRun()
            : base((int)EState.Run, EState.Run.ToString()) {
        }

        public override void Enter(DRBattleStopwatchCtrl owner) {
            base.Enter(owner);
            owner.StateRunEnter();
        }

        public override void Update(DRBattleStopwatchCtrl owner) {
            base.Update(owner);
            owner.StateRunUpdate();
        }
    }
    #endregion
}
