/*
 * Drives one reinforcement enemy from spawn to death through a state machine whose states are
 * nested classes indexed by the ReinforcementEnemyState value. Init configures shot controllers,
 * resolves the movement Type from unit data, builds the states and, for the semicircle type, a
 * list of control points. StartAppear puts the enemy in Appear, which walks it to its start spot
 * and then hands over to Idle through OnAppearMoveFinished. Idle forwards to the state whose index
 * equals Type once movement is allowed. Each state calls back into the controller for PushCmd,
 * UpdateShot and the shared flags OnTurn, IsStart and _memPosition. Update advances the machine
 * each frame and forces Dead once IsDying is set.
 */
using UnityEngine;
using System.Collections.Generic;

public class DRReinforcementEnemyCtrl : DREnemyCtrlBase
{
	#region [Serialize Property]
	// CmdIdle
	[SerializeField]
	protected DREnemyCmdBase		CmdIdle;
	// CmdWalk
	[SerializeField]
	protected DREnemyCmdBase		CmdWalk;
	// CmdDie
	[SerializeField]
	protected DREnemyCmdBase		CmdDie;
	// CmdAttack
	[SerializeField]
	protected DREnemyCmdBase		CmdAttack;
	// 反撃中着弾されて戻っていくモーション
	[SerializeField]
	protected DREnemyCmdBase		CmdDeadlineBack;
	// 主人公を倒した時用のコマンド
	[SerializeField]
	protected DREnemyCmdBase		CmdPlayerKill;
	#endregion
	#region [Public Property]
	/// <summary>
	/// Set by the walk-finished callback OnRoundTripTurned and cleared by each StartMove, so the
	/// RoundTrip, PeriodicStop and SpecialMove states see it for one frame and then reverse
	/// direction.
	/// </summary>
	public bool OnTurn { get; protected set; }
	/// <summary>
	/// Chosen in Init from the unit's movement data; ChangeWaveMoveType later overwrites it with
	/// WaveMove, and Idle uses it as the index of the state to enter.
	/// </summary>
	public DRConstant.ReinforcementEnemyState Type { get; protected set; }
	public DRConstant.AnimType			RunType				{ get; protected set; }
	/// <summary>
	/// 現在の状態IDを返却します
	/// </summary>
	public int StateID {
		get {
			// Reads the current state of StateMachine, so this throws if read before Init has
			// built the machine and entered a state.
			return StateMachine.StateCurrent.ID;
		}
	}
	public List<Vector3> ControlPointList {
		get {
			// Null unless InitializeMoveSemicircle has run, which Init only does for the
			// MoveSemicircle type.
			return _controlPointList;
		}
	}

	/// <summary> 半円移動タイプの敵が移動して良いか（フェーバー中に硬直が解けても動かないよう、戦闘中かどうかもチェックする） </summary>
	public bool IsCanMoveSemicircleActive {
		get {
			// True whenever the phase is Active; in FeverMode it is true only while the current
			// phase controller is a DRFeverModePhaseCtrl reporting IsWhileAttack, and false in
			// every other phase.
			if ( DRPhaseManager.Inst.NowPhase == DRConstant.PhaseType.Active ) {
				return true;
			} else if ( DRPhaseManager.Inst.NowPhase == DRConstant.PhaseType.FeverMode ) {
				var phase				= DRPhaseManager.Inst.NowPhaseCtrl as DRFeverModePhaseCtrl;

				if ( ( phase != null ) && phase.IsWhileAttack ){
					return true;
				}
			}
			
			return false;
		}
	}
	#endregion
	#region [Protected Property]
	/// <summary>
	/// Created once by InitializeStateMachine; Update skips advancing it while it is still null.
	/// </summary>
	protected DRStateMachine<DRReinforcementEnemyCtrl>	StateMachine;
	/// <summary>
	/// Indexed by casting a ReinforcementEnemyState to int, so the add order in
	/// InitializeStateMachine must follow that enum's numeric order.
	/// </summary>
	protected List<DRState<DRReinforcementEnemyCtrl>>	StateList;
	/// <summary>
	/// Seconds left before firing resumes; ProcShotWhenBreak sets it to 2 and UpdateShot counts it
	/// down on the EnemyUnit time group.
	/// </summary>
	protected float		ShotStopTime;			// 弾を撃たない時間

	/// <summary>
	/// Set by every Appear entry and cleared by the first PeriodicStop or SpecialMove entry after
	/// it, so only that first entry starts a Move cycle.
	/// </summary>
	private	bool		IsStart = true;
	/// <summary>
	/// Last run-animation loop index for which the mimic run sound played; -1 means not running, so
	/// loop 0 plays at once when running starts.
	/// </summary>
	int		RunAnimLoopCount;
	bool			IsMimic = false;
	#endregion
	#region [伏兵用変数 (半円移動用)]
	/// <summary>
	/// First control point after setup, then updated each frame of semicircle movement; Appear
	/// walks back to it if the semicircle walk is interrupted.
	/// </summary>
	private Vector3 _memPosition;					// 次の制御点移動前に保持している	半円移動を始めた時の位置
	private List<Vector3> _controlPointList;// 半円移動タイプの敵が移動制御点乗せる。
	
	private Vector3 _centerPosition;		// 半円の中心座標
	
	private DRConstant.Side _moveDir;		// 移動方向
	#endregion
	#region	[   Define	]
	/// <summary>SEMICIRCLE => 半円</summary>
	private const float SEMICIRCLE_RAD_180 = Mathf.PI;
	
	/// <summary>SEMICIRCLE => 半円</summary>
	private const float SEMICIRCLE_RAD_360 = Mathf.PI * 2f;
	
	/// <summary>SEMICIRCLE =>  半円 RADIAN	初期値</summary>
	private const float SEMICIRCLE_RAD_START_R = 0.3f;
	
	/// <summary>SEMICIRCLE => 半円 RADIAN	初期値</summary>
	private const float SEMICIRCLE_RAD_START_L = 2.8415928f;
	
	/// <summary>SEMICIRCLE => 半円基本移動を行うRADIAN</summary>
	private const float SEMICIRCLE_CHECK_RAD = 0.1f;
	
	/// <summary>SEMICIRCLE => 半円移動の合計RADIAN</summary>
	private const float SEMICIRCLE_SUM_MOVE_RAD = 3.741593f;
	
	/// <summary>SEMICIRCLE => 移動制御点の作成個数</summary>
	private const int SEMICIRCLE_INTERVAL_COUNT = 37;
	#endregion

	#region [Public Method]
	/// <summary>
	/// Runs base.Init only after battle abilities are disabled; OnAppearMoveFinished enables them
	/// again once the enemy has arrived.
	/// </summary>
	public override void Init( DRData.DREnemyBattleInfo enemyInfo, DRCharacterManager manager, int heightCount, int widthCount )
	{
		// enemyInfoにDREnemyControllを直に参照させることできないので、初期セットだけ個別でしておく
		SetIsCanSetBattleAbility( false );
		
		// まずは基底クラスの初期化を済ませる
		base.Init( enemyInfo, manager, heightCount, widthCount );

		// ローカルポジションの初期化
		MyTransform.localPosition = DRConstant.ReinforcementEnemyInitPos;
		
		// 歩兵が最初に移動する目標値(Z値)
		WaveAdvMoveTargetZ	= DRConstant.ReinforcementEnemyStartPos.z - 1.0f;
		
		// 射撃の設定
		if( EnemyUnitData.GunSet != null ) {
			// One controller per gun, in GunList order, so the laser direction index passed to
			// each equals its position in the list.
			ShotCtrl	= new List<DRShotCtrl>();
			int index	= 0;
			
			foreach( var gun in EnemyUnitData.GunSet.GunList ) {
				DRShotCtrl shotCtrl = null;
				
				// LockLaser guns get the DRLockLaserCtrl subclass; any other shot type uses the
				// plain DRShotCtrl.
				switch( gun.Shot.Type ) {
				// ロックレーザー
				case DRData.EShotType.LockLaser:
					shotCtrl = new DRLockLaserCtrl();
					break;
				default:
					shotCtrl = new DRShotCtrl();
					break;
				}
				// レーザー用の射撃方向
				shotCtrl.SetLaserShotDirection( index ++ );
				// 弾の情報や、自身の情報を弾に渡して初期化させる
				shotCtrl.InitializeController( this, gun );
				
				ShotCtrl.Add( shotCtrl );
			}
		}

		//--------------------------------------------------
		// 移動タイプ別セットアップ
		//--------------------------------------------------
		if( EnemyUnitData.MovementType != null )
		{
			// Any movement value not listed here falls to the default and becomes MoveSemicircle,
			// the same result as having no movement data.
			switch( ( DRData.EMovementType )EnemyUnitData.MovementType )
			{
				case DRData.EMovementType.RoundTrip:		Type = DRConstant.ReinforcementEnemyState.RoundTrip;		break;
				case DRData.EMovementType.StopCenetrX:		Type = DRConstant.ReinforcementEnemyState.StopCenetrX;		break;
				case DRData.EMovementType.PeriodicStop:		Type = DRConstant.ReinforcementEnemyState.PeriodicStop;		break;
				case DRData.EMovementType.SpecialMove:		Type = DRConstant.ReinforcementEnemyState.SpecialMove;		break;
				default:									Type = DRConstant.ReinforcementEnemyState.MoveSemicircle;	break;
			}
		}
		// 移動タイプの情報が無ければ半円移動タイプ
		else
		{
			Type = DRConstant.ReinforcementEnemyState.MoveSemicircle;
		}
		
		// 走りアニメーションはフィーバー時だけ変わる
		RunType = enemyInfo.TriggersFever ? DRConstant.AnimType.Run_Fever_B : DRConstant.AnimType.Run_B;
		
		// ステートマシンのセットアップ
		InitializeStateMachine();

		// Needs MyTransform.localPosition already set to ReinforcementEnemyInitPos, because the
		// control points take their y and the center its z from there.
		if( Type == DRConstant.ReinforcementEnemyState.MoveSemicircle )
		{
			InitializeMoveSemicircle();
		}
		
		// 当たり判定は出現時に有効にするので、ここでは無効にしておく
		IsCollision = false;
		
		// 技ゲージ表示周り
		InitSkillDelay( enemyInfo );
		
		// 射撃停止時間の初期化
		ShotStopTime = 0f;
		
		//ミミック系雑魚敵関数	(フラグ)
		RunAnimLoopCount	= -1;

		// Bonus units with SortOrder 9995 through 9998 inclusive are flagged as mimics, which
		// makes Update play the run sound each animation loop.
		if( EnemyUnitData.Class == DRData.EClass.Bonus
			&& EnemyUnitData.SortOrder >= 9995
			&& EnemyUnitData.SortOrder <= 9998
		)
		{
			IsMimic = true;
		}
	}
	
	/// <summary>半円移動をセットアップします。</summary>
	public void InitializeMoveSemicircle()
	{
		//--------------------------------------------------
		// 初期化
		//--------------------------------------------------
		_controlPointList			= new List<Vector3>();
		
		// 半円の中心座標
		_centerPosition				= new Vector3( 0f, MyTransform.localPosition.y, DRConstant.ReinforcementEnemyInitPos.z );
		
		// 移動方向 playerの視点です
		var random					= Random.Range( 0, 2 );
		// Random.Range with int bounds excludes the upper bound, so the result is 0 or 1, giving
		// each side an equal chance.
		_moveDir					= ( random == 0 ) ? DRConstant.Side.L : DRConstant.Side.R;
		
		// 制御ポイント座標を作成しリストに登録します
		for( int i = 0; i < SEMICIRCLE_INTERVAL_COUNT; i++ )
		{
			// 角度のセット
			float check_rad;
			if( _moveDir == DRConstant.Side.R )
			{
				// Rightward points start at 0.3 rad and decrease by 0.1 per point, for example i =
				// 5 gives -0.2, which the wrap below turns into about 6.083.
				check_rad			= SEMICIRCLE_CHECK_RAD * i * -1 + SEMICIRCLE_RAD_START_R;
			}
			else
			{
				// Leftward points start at the L constant and increase by 0.1 per point; the last
				// few exceed 2π and are wrapped down.
				check_rad			= SEMICIRCLE_CHECK_RAD * i + SEMICIRCLE_RAD_START_L;
			}
			// オーバーフロー処理
			if( check_rad < 0 )
			{
				// The wrap leaves Cos and Sin unchanged, so it only keeps the stored angle in the
				// 0 to 2π range.
				check_rad += SEMICIRCLE_RAD_360;
			}
			else if( SEMICIRCLE_RAD_360 < check_rad )
			{
				check_rad -= SEMICIRCLE_RAD_360;
			}
			
			// Cos and Sin are scaled by separate radii, so the path is an elliptical arc in the XZ
			// plane; the .Value calls throw if the unit data lacks either radius.
			var x					= ( Mathf.Cos( check_rad ) * EnemyUnitData.EllipseRadiusCos.Value ) + _centerPosition.x;
			var y					= MyTransform.localPosition.y;
			var z					= ( Mathf.Sin( check_rad ) * EnemyUnitData.EllipseRadiusSin.Value ) + _centerPosition.z;
			
			_controlPointList.Add( new Vector3( x, y, z ) );
		}
		
		// Snaps the enemy onto the first control point; Appear then walks to this same point, so
		// the semicircle enemy starts its path from point 0.
		_memPosition				= _controlPointList[0];
		MyTransform.localPosition	= _memPosition;
	}

	/// <summary>出現アニメーションを開始する</summary>
	public void StartAppear( bool isUpdate = false ) {
		// A dying enemy never re-enters Appear.
		if( IsDying ) {
			return;
		}
		// Only the per-frame call from Update passes true; that call is suppressed during the
		// Deadline, Continue and TutorialContinue phases so the enemy is not pulled back while
		// those phases run.
		if( isUpdate ) {
			DRPhaseManager phaseManager	= DRPhaseManager.Inst;
			if( ( phaseManager.NowPhase == DRConstant.PhaseType.Deadline )
				||
				( phaseManager.NowPhase == DRConstant.PhaseType.Continue )
				||
				( phaseManager.NowPhase == DRConstant.PhaseType.TutorialContinue )
			) {
				return;
			}
		}
		// 当たり判定が先行している
		IsCollision = true;
		
		// 現在の状態を登場状態する。
		StateMachine.ChangeState( StateList[ ( int )DRConstant.ReinforcementEnemyState.Appear ] );


		// UFO SE再生
		if( EnemyUnitData.Class == DRData.EClass.Bonus ) {
			if( EnemyUnitData.SortOrder == 9999
				|| ( 9990 <= EnemyUnitData.SortOrder
					&& EnemyUnitData.SortOrder <= 9994
				)
			) {
				// Only Bonus units with SortOrder 9999 or 9990 through 9994 play this sound; Dead
				// stops it with a short fade.
				SysGame.Sound.PlaySE( "SE_Btl_Enm_UFO", RefModelObject );
			}
		}
	}
	#endregion
	
	#region [Unity Callback Method]
	protected override void Update()
	{
		// Nothing runs, base update included, until the model has loaded.
		if( ! IsLoadedModel ) {
			return;
		}
		
		base.Update();
		
		// ミミックの場合は走るSEを再生する。
		if( IsMimic ) {
			PlayMimicRunSE();
		}
		
		// 現在状態の更新
		if( StateMachine != null )
		{
			// The state machine is advanced before the pop check and the death check, so a state
			// change they make takes effect on the next frame's update.
			StateMachine.Update();
		}
		
		// 出現位置にいなければ出現移動を開始する。
		if( CheckShouldPopMove() )
		{
			// Sends an enemy that has drifted off its start z back through Appear;
			// CheckShouldPopMove holds the conditions.
			StartAppear( true );
		}

		// 現在の状態が死亡状態でなく死んでいた場合、死亡状態に変えます
		if( StateID != ( int )DRConstant.ReinforcementEnemyState.Dead )
		{
			// Any state other than Dead is replaced by Dead once IsDying is set, so death handling
			// happens here, not in each state.
			if( IsDying )
			{
				StateMachine.ChangeState( StateList[ ( int )DRConstant.ReinforcementEnemyState.Dead ] );
			}
		}
	}
	#endregion
	#region [Public Method Additional]
	public override void StartEnemySkill()
	{
		base.StartEnemySkill();
	}
	#endregion
	#region [Protected Method]
	/// <summary>出現モードの移動が終わった時に呼ばれます。</summary>
	protected void OnAppearMoveFinished()
	{
		// 当たり判定を有効にする
		IsCollision		= true;
		
		// 半円移動タイプの場合		=> 半円移動を行う位置にセットする。
		if( Type == DRConstant.ReinforcementEnemyState.MoveSemicircle )
		{
			// The semicircle type waits in Idle, which enters MoveSemicircle once
			// IsCanMoveSemicircleActive allows it.
			StateMachine.ChangeState( StateList[ ( int )DRConstant.ReinforcementEnemyState.Idle ] );
		}
		// その以外			=> すべて現在の種類に応じた挙動を行う
		else
		{
			// 最初と同時に登場する歩兵の場合
			if( DREnemyManager.Inst.WaveInfo.AppearedCount == 1 )
			{
				// 移動可能フラグが立ってれば移動を行う
				if(IsCanActiveMove)
				{
					// With an appeared count of 1 the enemy switches to wave movement; when
					// movement is not allowed yet it waits in Idle, but Type still becomes
					// WaveMove so Idle later forwards it to WaveMove.
					StateMachine.ChangeState( StateList[ ( int )DRConstant.ReinforcementEnemyState.WaveMove ] );
					// 状態を移動WAVE状態に切り替える
					ChangeWaveMoveType();
				}
				else
				{
					StateMachine.ChangeState( StateList[ ( int )DRConstant.ReinforcementEnemyState.Idle ] );
					
					// 状態を移動WAVE状態に切り替える
					ChangeWaveMoveType();
				}
			}
			else
			{
				StateMachine.ChangeState( StateList[ ( int )DRConstant.ReinforcementEnemyState.Idle ] );
			}
		}
		
		// 主人公のスキルを受けられるようにする。
		SetIsCanSetBattleAbility( true );
	}
	
	/// <summary>往復移動が終えた時に呼ばれます。</summary>
	public void OnRoundTripTurned()
	{
		// Passed as the completion callback of each side-to-side walk; the state owning the walk
		// checks the flag on its next update.
		OnTurn = true;
	}
	// テンプレートメソッド	=> 反撃ダメージが始まった時
	public override void OnDeadlineDamageStart()
	{
		base.OnDeadlineDamageStart();
		
		// Starts the attack command when counter damage begins, after the base class has handled
		// it.
		PushCmd( DRConstant.EnemyCmdType.Attack );
	}

	// テンプレートメソッド	=> 初期配置に戻ってした時
	public override void OnDeadlineReturnToDefaultPosXFinished()
	{
		// Invoke looks the method up by its string name after 0.2 seconds, so renaming the target
		// method silently stops the callback.
		Invoke( "OnDeadlineReturnToDefaultPosXFinishedInvoke", 0.2f );
	}
	
	// 初期配置へ戻るコールバック遅延用
	protected void OnDeadlineReturnToDefaultPosXFinishedInvoke()
	{
		// Clears the manager's move flag before reloading wave info and rechecking wave movement,
		// so the check sees the enemy as no longer returning.
		DREnemyManager mgr				= DREnemyManager.Inst;
		
		// 移動状態を解除する
		mgr.IsMoveDeadlineDefaultPosX	= false;
		
		// 次期WAVE情報を入れ直す
		mgr.WaveMoveCtrl.Init();
		
		// 移動WAVE可能かチェックをかける
		mgr.CheckWaveMove( false );
	}
	
	// テンプレートメソッド	=> タッチアウト演出が完了した時
	protected override void OnFinishScene()
	{
		base.OnFinishScene();
		
		// Cancels any delayed call still pending, including the deadline return callback above,
		// once the scene ends.
		CancelInvoke();
	}
	
	// テンプレートメソッド	=> 技セットアップの直前
	public override void InstallSkill()
	{
		base.InstallSkill();
	}
	#endregion
	#region [DRCharacterManagerクラス	=> 既存関数	必ず実装すべき関数群]
	/// <summary>
	/// コマンドを追加する、基本は同じコマンドは追加出来ない、前コマンドをそのまま返す
	/// </summary>
	/// <param name="CharacterManager.CmdType">コマンドタイプ</param>
	/// <returns>追加されたコマンド</returns>
	public override DRCharacterCmdBase PushCmd( DRConstant.EnemyCmdType cmdType )
	{
		// 死亡中 => 他のコマンドは受け付けない
		if( NowCmd is DREnemyCmdDie ) {
			// A die command blocks every later request, and the caller gets the die command back
			// instead of the one it asked for.
			return NowCmd;
		}

		// The current command is popped before the switch, so a type with no case below returns
		// null without pushing anything.
		PopCmd();
		DREnemyCmdBase cmd = null;
		
		switch( cmdType )
		{
			case DRConstant.EnemyCmdType.Idle:
				CmdIdle.enabled = true;
				cmd = CmdIdle;
				break;
			case DRConstant.EnemyCmdType.Die:
				CmdDie.enabled = true;
				cmd = CmdDie;
				break;
			case DRConstant.EnemyCmdType.Walk:
				CmdWalk.enabled = true;
				cmd = CmdWalk;
				break;
			case DRConstant.EnemyCmdType.Attack:
				CmdAttack.enabled = true;
				cmd = CmdAttack;
				break;
			case DRConstant.EnemyCmdType.DeadLineBack:
				CmdDeadlineBack.enabled = true;
				cmd = CmdDeadlineBack;
				break;
			case DRConstant.EnemyCmdType.PlayerKill:
				CmdPlayerKill.enabled = true;
				cmd = CmdPlayerKill;
				break;
		}
		
		if( cmd != null )
		{
			// The chosen command component is enabled, pushed and then started, so OnStartCmd
			// already sees it as the current command.
			CmdList.Push( cmd );

			cmd.OnStartCmd( this );
		}

		return cmd;
	}
	#endregion
	#region [DRCharacterCtrlBase 抽象化アクセッサ]
	protected override void Dead( DRPlayerShotBase causeShot, DRPlayerCtrl causeSkillUser, bool isBattleItemSkill )
	{
		// Base death handling runs first; then the manager destroys the enemy object, the skill
		// delay sprite is queued as trash and the UFO sound is faded out.
		base.Dead( causeShot, causeSkillUser, isBattleItemSkill );
		
		DREnemyManager.Inst.DestroyEnemyObj( this );
		
		DRUtility.AddBattleTrash( RefSkillDelaySpriteObj );

		SysGame.Sound.StopSE("SE_Btl_Enm_UFO", SysSound.FadeTimeType.Short );
	}
	#endregion
	#region [Private Method Main (伏兵用)]
	/// <summary>EnemyManagerからWAVE移動を行うように指示を受ける関数です</summary>
	protected void ChangeWaveMoveType()
	{
		// From here on Idle forwards this enemy to the WaveMove state rather than its original
		// movement state.
		Type = DRConstant.ReinforcementEnemyState.WaveMove;
		
		DREnemyManager.Inst.CheckWaveMove( false );
	}
	
	/// <summary>ショットの更新を行います</summary>
	protected void UpdateShot()
	{
		// Does nothing for an enemy without shot controllers or without a gun set.
		if( ShotCtrl == null ) {
			return;
		}
		if( EnemyUnitData.GunSet == null ) {
			return;
		}

		// 移動可能じゃなく、次の射撃予告時間であれば射撃予告エフェクトを更新する
		if ( IsCanActiveMove == false ) {
			foreach( var shotCtrl in ShotCtrl )
			{
				if ( shotCtrl.IsShotForetasteTime ) {
					shotCtrl.UpdateEnemyForetaste();
				}
			}
			return;
		}
		
		// A stopped or paused EnemyUnit time scale freezes shooting entirely.
		if( DRTime.GetTimeScale( DRTime.Group.EnemyUnit ) <= 0f ) {
			return;
		}

		// 射撃停止時間中は射撃を止める
		if( 0 < ShotStopTime )
		{
			// Example: 2.0 seconds at 0.02 seconds per frame reaches zero after 100 frames; on
			// that frame Fire runs and the loop below updates the controllers in the same frame.
			ShotStopTime -= DRTime.deltaTime[(int)DRTime.Group.EnemyUnit];
			if (ShotStopTime <= 0f)
			{
				Fire();
			}
			else
			{
				return;
			}
		}
		
		// 射撃の更新を行う
		foreach( var shotCtrl in ShotCtrl )
		{
			shotCtrl.Update();
		}
	}

	/// <summary>
	/// Stops firing and holds it for 2 seconds; UpdateShot calls Fire again when the hold runs out.
	/// </summary>
	public override void ProcShotWhenBreak() {
		StopFire();
		
		// 射撃を止めて、２秒間撃たないようにする。
		ShotStopTime = 2.0f;
	}

	#endregion
	#region [Private Method Move Check (伏兵用)]
	/// <summary>
	/// True only for an enemy whose type is neither WaveMove nor MoveSemicircle, that is not in
	/// Appear, and whose z is more than 0.1 from the start z; for example z = start - 0.5 returns
	/// true.
	/// </summary>
	protected bool CheckShouldPopMove()
	{
		// 出現中なら移動しなくていい
		if ( StateMachine.StateCurrent.ID == ( int )DRConstant.ReinforcementEnemyState.Appear ) {
			return false;
		}
		if( Type == DRConstant.ReinforcementEnemyState.WaveMove )
		{
			return false;
		}
		if( Type == DRConstant.ReinforcementEnemyState.MoveSemicircle )
		{
			return false;
		}
		
		var diff	= DRConstant.ReinforcementEnemyStartPos.z - MyTransform.localPosition.z;
		var diffAbs	= ( diff < 0f ) ? -diff : diff;
		if( diffAbs <= 0.1f ) {		// 出現位置にいれば移動しない
			return false;
		}
		return true;
	}

	/// <summary>ミミックの走るSEを再生する</summary>
	private void PlayMimicRunSE()
	{
		// 1ループの走るSEの再生が終わっているか判定する
		if ( !AnimCtrl.IsMostPriority ) {
			// 走る状態の場合
			if ( ( AnimCtrl.RefLowPriorityCurrentType == DRConstant.AnimType.Run ) &&
				( AnimCtrl.HighPriorityCurrentType == DRConstant.AnimType.Idle ) ) {
				// The anim time keeps growing across loops, so time divided by length gives the
				// loop index; for example time 1.7 over length 0.8 is loop 2.
				AnimationState anim		= AnimCtrl.RefAnim[AnimCtrl.NowAnimName];
				
				if( anim == null ) {
					return;
				}

				var loopCount = (int)( anim.time / anim.length );
				
				// The sound plays once per new loop, never for a loop already counted, and stops
				// once the enemy is dying.
				if( loopCount > RunAnimLoopCount && !IsDying ) {
					SysGame.Sound.PlaySE( "SE_Btl_Enm_Mimic", gameObject );
					RunAnimLoopCount = loopCount;
				}
				
			// 走る状態じゃなかったら初期化する
			} else {
				// Any animation other than low-priority Run with high-priority Idle, or a
				// most-priority animation, resets the counter so the next run plays the sound
				// immediately.
				RunAnimLoopCount = -1;
			}
		} else {
			RunAnimLoopCount = -1;
		}
	}
	#endregion
	#region [Private Method State (伏兵用)]
	private void InitializeStateMachine()
	{
		// Builds the states only on the first call, so state instances and their fields live as
		// long as the controller.
		if( StateMachine == null )
		{
			StateMachine			= new DRStateMachine<DRReinforcementEnemyCtrl>( this );
			StateList				= new List<DRState<DRReinforcementEnemyCtrl>>();
			
			// Add order sets each state's list index and must match the enum values used in
			// StateList lookups; the last entry is Dead.
			StateList.Add( new DRStateIdle() );
			StateList.Add( new DRStateAppear() );
			StateList.Add( new DRStateRoundTrip() );
			StateList.Add( new DRStateStopCenetrX() );
			StateList.Add( new DRStatePeriodicStop() );
			StateList.Add( new DRStateSpecialMove() );
			StateList.Add( new DRStateMoveSemicircle() );
			StateList.Add( new DRStateWaveMove() );
			StateList.Add( new DRStateDead() );
		}
	}
	
	/// <summary>
	/// Waiting state: it forwards to the Type state once movement is allowed and keeps shot
	/// warnings updated.
	/// </summary>
	private class DRStateIdle : DRState<DRReinforcementEnemyCtrl>
	{
		public DRStateIdle() : base( ( int )DRConstant.ReinforcementEnemyState.Idle, "Idle" )
		{
		}

		public override void Enter( DRReinforcementEnemyCtrl owner )
		{
			base.Enter( owner );

			// The idle command is only pushed while enemy time is running.
			if( DRTime.GetTimeScale( DRTime.Group.EnemyUnit ) > 0f ) {
				owner.PushCmd( DRConstant.EnemyCmdType.Idle );
			}
		}
		
		public override void Update( DRReinforcementEnemyCtrl owner )
		{
			base.Update( owner );
			
			var isMove	= false;
			
			// 半円移動タイプの場合
			if( owner.Type == DRConstant.ReinforcementEnemyState.MoveSemicircle )
			{
				// The semicircle type follows the phase rule in IsCanMoveSemicircleActive; every
				// other type follows IsCanActiveMove.
				if( owner.IsCanMoveSemicircleActive )
				{
					isMove	= true;
				}
			}
			// 現在のタイプ（State）へ移動します
			else if ( owner.IsCanActiveMove )
			{
				isMove	= true;
			}
			
			// 移動可能なら現在のタイプの状態へ移ります
			if( isMove ) {
				// Type values double as state indexes, so a Type of WaveMove enters
				// DRStateWaveMove.
				owner.StateMachine.ChangeState( owner.StateList[ (int)owner.Type ] );
			}

			// 射撃予告の更新を行う
			if( owner.ShotCtrl != null ) {
				foreach( var shotCtrl in owner.ShotCtrl )
				{
					if ( shotCtrl.IsShotForetasteTime ) {
						shotCtrl.UpdateEnemyForetaste();
					}
				}
			}
		}
		
		public override void Exit( DRReinforcementEnemyCtrl owner )
		{
			base.Exit( owner );
		}
	}
	
	/// <summary>
	/// Walks the enemy to its start spot and restarts the walk whenever it is interrupted.
	/// </summary>
	private class DRStateAppear : DRState<DRReinforcementEnemyCtrl>
	{
		public DRStateAppear() : base( ( int )DRConstant.ReinforcementEnemyState.Appear, "Appear" )
		{
		}

		public override void Enter( DRReinforcementEnemyCtrl owner )
		{
			base.Enter( owner );
			
			if( owner.IsDying ) {
				return;
			}
			
			// 行先を取っておく
			Vector3					to;
			// 半円移動の場合
			switch( owner.Type )
			{
			case DRConstant.ReinforcementEnemyState.MoveSemicircle:
				// Semicircle enemies return to the last position saved during their arc; other
				// types keep x and y and walk to the start z.
				to					= owner._memPosition;
				break;
			default:
				to					= owner.MyTransform.localPosition;
				to.z				= DRConstant.ReinforcementEnemyStartPos.z;
				break;
			}
			
			// 歩くコマンドを再生する
			var cmd					= owner.PushCmd( DRConstant.EnemyCmdType.Walk ) as DREnemyCmdWalk;
			// DoMovePosition's first argument, which other calls fill with the unit's Speed, is
			// fixed at 3 here; arrival calls OnAppearMoveFinished.
			cmd.DoMovePosition( 3f, owner.MyTransform.localPosition, to, owner.OnAppearMoveFinished, owner.RunType);

			// 出た瞬間から射撃を行います
			owner.Fire();

			// Re-arms the one-time Move start in PeriodicStop and SpecialMove for each appearance.
			owner.IsStart		= true;
		}

		public override void Update( DRReinforcementEnemyCtrl owner )
		{
			base.Update( owner );
			
			if( owner.IsDying ) {
				return;
			}
			
			// 歩くコマンドが途切れていたら出現状態をやり直す
			if( ( owner.NowCmd as DREnemyCmdWalk ) == null &&
				( owner.NowCmd as DREnemyCmdDeadLineBack ) == null ) {
				// Re-entering Appear reruns Enter, which pushes a fresh walk from the current
				// position to the same target.
				owner.StateMachine.ChangeState( owner.StateList[ ( int )DRConstant.ReinforcementEnemyState.Appear ] );
			}
		}
		
		public override void Exit( DRReinforcementEnemyCtrl owner )
		{
			base.Exit( owner );
		}
	}
	
	/// <summary>
	/// Walks the enemy side to side between two x limits, reversing each time a walk finishes.
	/// </summary>
	private class DRStateRoundTrip : DRState<DRReinforcementEnemyCtrl>
	{
		public DRConstant.Side	MoveVecSider			{ get; protected set; }	// 移動方向
		
		public DRStateRoundTrip() : base( ( int )DRConstant.ReinforcementEnemyState.RoundTrip, "RoundTrip" )
		{
		}

		public override void Enter( DRReinforcementEnemyCtrl owner )
		{
			base.Enter( owner );

			StartMove( owner );
		}
		
		public override void Update( DRReinforcementEnemyCtrl owner )
		{
			base.Update( owner );
			
			// 最初と同時に登場する歩兵の場合
			if( DREnemyManager.Inst.WaveInfo.AppearedCount == 1 )	{
				// 状態を移動WAVE状態に切り替える
				owner.ChangeWaveMoveType();
				
				// With an appeared count of 1 it switches to WaveMove at once and skips shooting
				// this frame.
				owner.StateMachine.ChangeState( owner.StateList[ ( int )DRConstant.ReinforcementEnemyState.WaveMove ] );
				return;
			}
			
			// ショットの更新
			owner.UpdateShot();
			
			if( owner.OnTurn )
			{
				// Reverses the side after the walk-finished callback and starts a walk to the
				// other limit.
				MoveVecSider	= ( MoveVecSider == DRConstant.Side.R ) ? DRConstant.Side.L : DRConstant.Side.R;
				
				StartMove( owner );
			}
			// 移動出来なくなったら止まる。
			if ( owner.IsCanActiveMove == false ){
				owner.StateMachine.ChangeState( owner.StateList[ ( int )DRConstant.ReinforcementEnemyState.Idle ] );
			}
			
		}

		public override void Exit( DRReinforcementEnemyCtrl owner )
		{
			base.Exit( owner );
		}
		
		public void StartMove( DRReinforcementEnemyCtrl owner )
		{
			/// <summary>移動範囲</summary>
			const float MOVE_RANGE = 5.3f;
			/// <summary>移動被り対策用のサイズ補正</summary>
			var SCALE_RATE = ( DRUtility.SizeToScaleVector2( owner.EnemyUnitData.Size ).x - 0.5f );
			
			//--------------------------------------------------
			// Xは移動方向で5.3、ここで敵のサイズ分補正する
			//--------------------------------------------------
			var pointX	= MoveVecSider == DRConstant.Side.L ?
				-MOVE_RANGE	+ ( SCALE_RATE * 1f ) : MOVE_RANGE - ( SCALE_RATE * 1f );
			// Only x changes, so the enemy keeps its y and z while crossing.
			var pos		= owner.MyTransform.localPosition;
			var offset	= new Vector3( pointX - pos.x, 0f, 0f );
			
			//--------------------------------------------------
			// 歩くコマンド
			//--------------------------------------------------
			var cmd		= owner.NowCmd as DREnemyCmdWalk;
			// An existing walk command is retargeted rather than replaced; a new one is pushed
			// only when the current command is not a walk.
			if( cmd == null ) {
				cmd		= owner.PushCmd( DRConstant.EnemyCmdType.Walk ) as DREnemyCmdWalk;
			}
			if( cmd == null ) {
				return;
			}

			// 横移動
			cmd.DoMovePosition( owner.EnemyUnitData.Speed.HasValue ? owner.EnemyUnitData.Speed.Value : 0f, pos, pos + offset, owner.OnRoundTripTurned, owner.RunType);
			
			owner.OnTurn	= false;
		}
	}
	
	private class DRStateStopCenetrX : DRState<DRReinforcementEnemyCtrl>
	{
		public DRStateStopCenetrX() : base( ( int )DRConstant.ReinforcementEnemyState.StopCenetrX, "StopCenetrX" )
		{
		}
		
		public override void Enter( DRReinforcementEnemyCtrl owner )
		{
			base.Enter( owner );
		}
		
		public override void Update( DRReinforcementEnemyCtrl owner )
		{
			base.Update( owner );
			

			// 最初と同時に登場する歩兵の場合
			if( DREnemyManager.Inst.WaveInfo.AppearedCount == 1 )	{
				// 状態を移動WAVE状態に切り替える
				owner.ChangeWaveMoveType();
				
				owner.StateMachine.ChangeState( owner.StateList[ ( int )DRConstant.ReinforcementEnemyState.WaveMove ] );
				return;
			}
			
			// ショットの更新
			owner.UpdateShot();
			
			// 移動出来なくなったら止まる。
			if ( owner.IsCanActiveMove == false ){
				owner.StateMachine.ChangeState( owner.StateList[ ( int )DRConstant.ReinforcementEnemyState.Idle ] );
			}
		}
		
		public override void Exit( DRReinforcementEnemyCtrl owner )
		{
			base.Exit( owner );
		}
	}
	
	/// <summary>
	/// Alternates walking and resting for the unit's MoveTime and RestTime, crossing between the
	/// same x limits as RoundTrip.
	/// </summary>
	private class DRStatePeriodicStop : DRState<DRReinforcementEnemyCtrl>
	{
		public EMoveState		MoveState				{ get; protected set; }	// 現在のMoveの状態
		public float			RemainingRestTime		{ get; protected set; }	// 残りの休み時間
		public float			RemainingMoveTime		{ get; protected set; }	// 残りの移動時間
		public DRConstant.Side	MoveVecSider			{ get; protected set; }	// 移動方向
		
		/// <summary>移動の状態を表す</summary>
		public enum EMoveState
		{
			Rest	= 0,
			Move	= 1,
		}
		
		public DRStatePeriodicStop() : base( ( int )DRConstant.ReinforcementEnemyState.PeriodicStop, "PeriodicStop" )
		{
		}

		public override void Enter( DRReinforcementEnemyCtrl owner )
		{
			base.Enter( owner );
			
			// 最初の一回のみ移動を開始する
			if (owner.IsStart) {
				ChangeMoveState( owner, EMoveState.Move );
				owner.IsStart		= false;
			}
		}
		
		public override void Update( DRReinforcementEnemyCtrl owner )
		{
			base.Update( owner );
			
			// 最初と同時に登場する歩兵の場合
			if( DREnemyManager.Inst.WaveInfo.AppearedCount == 1 )	{
				// 状態を移動WAVE状態に切り替える
				owner.ChangeWaveMoveType();
				
				owner.StateMachine.ChangeState( owner.StateList[ ( int )DRConstant.ReinforcementEnemyState.WaveMove ] );
				return;
			}
			
			owner.UpdateShot();
			
			// Timers advance before the turn check, so a walk started by the timer on this frame
			// is not also reversed in the same frame.
			UpdateMove( owner );
			
			if( owner.OnTurn )
			{
				MoveVecSider	= ( MoveVecSider == DRConstant.Side.R ) ? DRConstant.Side.L : DRConstant.Side.R;
				
				StartMove( owner );
			}
			
			// 移動出来なくなったら止まる。
			if ( owner.IsCanActiveMove == false ){
				owner.StateMachine.ChangeState( owner.StateList[ ( int )DRConstant.ReinforcementEnemyState.Idle ] );
			}
		}
		
		public void UpdateMove( DRReinforcementEnemyCtrl owner )
		{
			switch( MoveState )
			{
				// Rest => 止まった基本状態 / Move => 移動状態
				case EMoveState.Rest:
					// Counts down on the EnemyUnit time group, so the timers stop while that group
					// is paused.
					RemainingRestTime -= DRTime.deltaTime[(int)DRTime.Group.EnemyUnit];
					
					if( RemainingRestTime <= 0f ) {
						ChangeMoveState( owner, EMoveState.Move );
					}
					break;
				case EMoveState.Move:
					RemainingMoveTime -= DRTime.deltaTime[(int)DRTime.Group.EnemyUnit];
					
					if( RemainingMoveTime <= 0f ) {
						ChangeMoveState( owner, EMoveState.Rest );
					}
					break;
			}
		}
		
		/// <summary>動作する状態に応じて設定を変えます</summary>
		public void ChangeMoveState( DRReinforcementEnemyCtrl owner, EMoveState nextState )
		{
			MoveState				= nextState;
			
			// 休み時間の場合
			switch( nextState )
			{
				// Rest	=> 止まった基本状態
				case EMoveState.Rest:
					// The timer for the new phase is reloaded from unit data on every switch; the
					// .Value calls throw if the unit has no rest or move time.
					RemainingRestTime	= owner.EnemyUnitData.RestTime.Value;
					break;
				// 動作する場合
				case EMoveState.Move:
					RemainingMoveTime	= owner.EnemyUnitData.MoveTime.Value;
					break;
			}
			
			switch( nextState )
			{
				case EMoveState.Rest:
					// Resting pushes the idle command, which replaces the walk, so the enemy stops
					// wherever it is.
					owner.PushCmd( DRConstant.EnemyCmdType.Idle );
					break;
				case EMoveState.Move:
					StartMove( owner );
					break;
			}
		}

		/// <summary>移動を開始します</summary>
		public void StartMove( DRReinforcementEnemyCtrl owner )
		{
			/// <summary>移動範囲</summary>
			const float MOVE_RANGE = 5.3f;
			/// <summary>移動被り対策用のサイズ補正</summary>
			var SCALE_RATE = ( DRUtility.SizeToScaleVector2( owner.EnemyUnitData.Size ).x - 0.5f );
			//--------------------------------------------------
			// Xは移動方向で5.3、ここで敵のサイズ分補正する
			//--------------------------------------------------
			var pointX	= MoveVecSider == DRConstant.Side.L ?
				-MOVE_RANGE	+ ( SCALE_RATE * 1f ) : MOVE_RANGE - ( SCALE_RATE * 1f );
			var pos		= owner.MyTransform.localPosition;
			var offset	= new Vector3( pointX - pos.x, 0f, 0f );
			
			//--------------------------------------------------
			// 歩くコマンド
			//--------------------------------------------------
			var cmd		= owner.NowCmd as DREnemyCmdWalk;
			if( cmd == null ) {
				cmd		= owner.PushCmd( DRConstant.EnemyCmdType.Walk ) as DREnemyCmdWalk;
			}
			if( cmd == null ) {
				return;
			}
			
			// Same targets as the RoundTrip walk, but the unit speed is read with .Value, with no
			// fallback to 0.
			cmd.DoMovePosition( owner.EnemyUnitData.Speed.Value, pos, pos + offset, owner.OnRoundTripTurned, owner.RunType);
			
			owner.OnTurn	= false;
		}
	}
	
	/// <summary>
	/// Like PeriodicStop, but it picks a random side each time a rest ends.
	/// </summary>
	private class DRStateSpecialMove : DRState<DRReinforcementEnemyCtrl>
	{
		public EMoveState		MoveState				{ get; protected set; }	// 現在のMoveの状態
		public float			RemainingRestTime		{ get; protected set; }	// 残りの休み時間
		public float			RemainingMoveTime		{ get; protected set; }	// 残りの移動時間
		public DRConstant.Side	MoveVecSider			{ get; protected set; }	// 移動方向
		
		/// <summary>移動の状態を表す</summary>
		public enum EMoveState
		{
			Rest	= 0,
			Move	= 1,
		}
		
		public DRStateSpecialMove() : base( ( int )DRConstant.ReinforcementEnemyState.SpecialMove, "SpecialMove" )
		{
		}

		public override void Enter( DRReinforcementEnemyCtrl owner )
		{
			base.Enter( owner );
			
			// 最初の一回のみ移動を開始する
			if (owner.IsStart) {
				// As in PeriodicStop, only the first entry after Appear starts moving.
				ChangeMoveState( owner, EMoveState.Move );
				owner.IsStart		= false;
			}
		}
		
		public override void Update( DRReinforcementEnemyCtrl owner )
		{
			base.Update( owner );
			
			// 最初と同時に登場する歩兵の場合
			if( DREnemyManager.Inst.WaveInfo.AppearedCount == 1 )	{
				// 状態を移動WAVE状態に切り替える
				owner.ChangeWaveMoveType();
				
				owner.StateMachine.ChangeState( owner.StateList[ ( int )DRConstant.ReinforcementEnemyState.WaveMove ] );
				return;
			}
			
			owner.UpdateShot();
			
			UpdateMove( owner );
			
			if( owner.OnTurn )
			{
				MoveVecSider	= ( MoveVecSider == DRConstant.Side.R ) ? DRConstant.Side.L : DRConstant.Side.R;
				
				StartMove( owner );
			}
			// 移動出来なくなったら止まる。
			if ( owner.IsCanActiveMove == false ){
				owner.StateMachine.ChangeState( owner.StateList[ ( int )DRConstant.ReinforcementEnemyState.Idle ] );
			}
		}
		
		public void UpdateMove( DRReinforcementEnemyCtrl owner )
		{
			switch( MoveState )
			{
				// Rest => 止まった基本状態 / Move => 移動状態
				case EMoveState.Rest:{
					RemainingRestTime -= DRTime.deltaTime[(int)DRTime.Group.EnemyUnit];
					if( RemainingRestTime <= 0f ) {
						// 移動方向をランダムで決める
						var random			= Random.Range( 0, 2 );
						// A new side is chosen with equal odds at each rest end, so the enemy can
						// head the same way twice.
						MoveVecSider	= ( random == 0 ) ? DRConstant.Side.R : DRConstant.Side.L;
						
						ChangeMoveState( owner, EMoveState.Move );
					}
					}break;
				case EMoveState.Move:
					RemainingMoveTime -= DRTime.deltaTime[(int)DRTime.Group.EnemyUnit];
					
					if( RemainingMoveTime <= 0f ) {
						ChangeMoveState( owner, EMoveState.Rest );
					}
					break;
			}
		}
		
		/// <summary>動作する状態に応じて設定を変えます</summary>
		public void ChangeMoveState( DRReinforcementEnemyCtrl owner, EMoveState nextState )
		{
			// The timer for the new phase comes from unit data, then Rest pushes the idle command
			// and Move starts a walk.
			MoveState				= nextState;
			
			// 休み時間の場合
			switch( nextState )
			{
				// Rest	=> 止まった基本状態
				case EMoveState.Rest:
					RemainingRestTime	= owner.EnemyUnitData.RestTime.Value;
					break;
				// 動作する場合
				case EMoveState.Move:
					RemainingMoveTime	= owner.EnemyUnitData.MoveTime.Value;
					break;
			}
			
			switch( nextState )
			{
				case EMoveState.Rest:
					owner.PushCmd( DRConstant.EnemyCmdType.Idle );
					break;
				case EMoveState.Move:
					StartMove( owner );
					break;
			}
		}

		/// <summary>移動を開始します</summary>
		public void StartMove( DRReinforcementEnemyCtrl owner )
		{
			/// <summary>移動範囲</summary>
			const float MOVE_RANGE = 5.3f;
			/// <summary>移動被り対策用のサイズ補正</summary>
			var SCALE_RATE = ( DRUtility.SizeToScaleVector2( owner.EnemyUnitData.Size ).x - 0.5f );
			//--------------------------------------------------
			// Xは移動方向で5.3、ここで敵のサイズ分補正する
			//--------------------------------------------------
			var pointX	= MoveVecSider == DRConstant.Side.L ?
				-MOVE_RANGE	+ ( SCALE_RATE * 1f ) : MOVE_RANGE - ( SCALE_RATE * 1f );
			var pos		= owner.MyTransform.localPosition;
			var offset	= new Vector3( pointX - pos.x, 0f, 0f );
			
			//--------------------------------------------------
			// 歩くコマンド
			//--------------------------------------------------
			var cmd		= owner.NowCmd as DREnemyCmdWalk;
			if( cmd == null ) {
				cmd		= owner.PushCmd( DRConstant.EnemyCmdType.Walk ) as DREnemyCmdWalk;
			}
			if( cmd == null ) {
				return;
			}
			
			// Walk to the x limit on the current side; the finished walk sets OnTurn, which Update
			// answers by reversing.
			cmd.DoMovePosition( owner.EnemyUnitData.Speed.Value, pos, pos + offset, owner.OnRoundTripTurned, owner.RunType);
			
			owner.OnTurn	= false;
		}
	}
	
	/// <summary>
	/// Moves the enemy through the control points one at a time and removes it after the last one.
	/// </summary>
	private class DRStateMoveSemicircle : DRState<DRReinforcementEnemyCtrl>
	{
		private float		_nowMoveSpeed;
		/// <summary>
		/// Kept in the state instance and never reset, so progress along the arc survives leaving
		/// and re-entering this state.
		/// </summary>
		private int			_nextIdx;
		private int			_endIdx;
		private float		_beforeDeadlinePosZ;
		
		public DRStateMoveSemicircle() : base( ( int )DRConstant.ReinforcementEnemyState.MoveSemicircle, "MoveSemicircle" )
		{
		}
		
		public override void Enter( DRReinforcementEnemyCtrl owner )
		{
			base.Enter( owner );

			if( owner.IsDying ) {
				return;
			}
			
			// 終端を取る
			_endIdx			= owner._controlPointList.Count - 1;
		}

		public override void Update( DRReinforcementEnemyCtrl owner )
		{
			base.Update( owner );
			
			if( owner.IsDying ) {
				return;
			}
			
			// Movement runs before shooting and the activity check, so a frame that ends the path
			// returns before the walk is retargeted.
			UpdateMoveCircle( owner );
			
			// 射撃の更新
			owner.UpdateShot();
			
			// 動けない状態になったら停止し
			if( ! owner.IsCanMoveSemicircleActive )
			{
				owner.StateMachine.ChangeState( owner.StateList[ ( int )DRConstant.ReinforcementEnemyState.Idle ] );
			}
		}
		
		/// <summary> 半円移動タイプの敵の動作を制御する </summary>
		private void UpdateMoveCircle( DRReinforcementEnemyCtrl owner )
		{
			// 最後の制御点に達したら消滅させる
			if( ChangeNextIdx( owner ) )
			{
				// 死亡ボイスとドロップを無効にする
				owner.IgnorePlayDeadVoice	= true;
				// Reaching the end kills the enemy with HP 0, no death voice and no drop, through
				// the same Dead path used for ordinary deaths.
				owner.IgnoreDropWhenDead	= true;
				//--------------------------------------------------
				owner.InstanceData.Hp		= 0;
				owner.Dead( null, null, false );
				//--------------------------------------------------
				return;
			}
			
			// 次の座標へ移動コマンド開始する
			var cmd		= owner.NowCmd as DREnemyCmdWalk;
			if( cmd == null ) {
				cmd		= owner.PushCmd( DRConstant.EnemyCmdType.Walk ) as DREnemyCmdWalk;
			}
			if( cmd == null ) {
				return;
			}
			// The walk is retargeted every frame toward the current control point, with no
			// completion callback.
			cmd.DoMovePosition( owner.EnemyUnitData.Speed.Value, owner.MyTransform.localPosition, owner._controlPointList[ _nextIdx ], null, owner.RunType);
			
			// 現在位置を保持する
			owner._memPosition = owner.MyTransform.localPosition;
		}
		
		/// <summary>次の制御点に近づいたらインデックスを進める。最後の制御点に達した場合は真</summary>
		private bool ChangeNextIdx( DRReinforcementEnemyCtrl owner )
		{
			// Per-frame travel: for example speed 2 and delta 0.02 give 0.04.
			_nowMoveSpeed	= owner.EnemyUnitData.Speed.Value * DRTime.deltaTime[(int)DRTime.Group.EnemyUnit];		//フレーム間移動距離
			
			var distance	= owner._controlPointList[ _nextIdx ] - owner.MyTransform.localPosition;	// 目標制御点までの距離
			
			// Compares the squared distance with the travel, so with 0.04 the index advances once
			// the point is closer than 0.2.
			if( distance.sqrMagnitude < _nowMoveSpeed )
			{
				// At the last point the enemy is snapped onto it and true tells the caller to
				// remove it.
				if( _endIdx <= _nextIdx ) 
				{
					owner.MyTransform.localPosition		= owner._controlPointList[ _nextIdx ];
					
					return true;
				}
				_nextIdx ++;
			}
			
			return false;
		}

				
	}
	
	/// <summary>
	/// Holds wave movement: the state keeps shooting in step with the enemy's z and falls back to
	/// Idle when movement is not allowed.
	/// </summary>
	private class DRStateWaveMove : DRState<DRReinforcementEnemyCtrl> {
		/// <summary>
		/// Makes StopFire and Fire run once per crossing of the z limit instead of every frame.
		/// </summary>
		private bool	firePaused					= false;

		public DRStateWaveMove() : base( ( int )DRConstant.ReinforcementEnemyState.WaveMove, "WaveMove" )
		{
		}

		public override void Update( DRReinforcementEnemyCtrl owner )
		{
			base.Update( owner );
			
			// ショットの更新
			if( owner.ShotCtrl != null ) {
				// At or beyond this z the enemy stops firing, and firing resumes when it moves
				// back.
				bool isTargetZ		= (owner.MyTransform.localPosition.z <= -1.8000002f );
				if( isTargetZ && ! firePaused ) {
					owner.StopFire();
					firePaused = true;
				} else if( ! isTargetZ && firePaused ) {
					owner.Fire();
					firePaused = false;
				}
				owner.UpdateShot();
			}
			// 移動出来なくなったら止まる。
			if ( owner.IsCanActiveMove == false ){
				owner.StateMachine.ChangeState( owner.StateList[ ( int )DRConstant.ReinforcementEnemyState.Idle ] );
			}
		}
		
	}

	/// <summary>
	/// Final state; entering it removes the shot warning effects.
	/// </summary>
	private class DRStateDead : DRState<DRReinforcementEnemyCtrl>
	{
		public DRStateDead() : base( ( int )DRConstant.ReinforcementEnemyState.Dead, "Dead" )
		{
		}

		public override void Enter( DRReinforcementEnemyCtrl owner )
		{
			base.Enter( owner );
			
			if( owner.ShotCtrl == null ) {
				return;
			}
			if( owner.EnemyUnitData.GunSet == null ) {
				return;
			}
			if( owner.EnemyUnitData.GunSet.GunList == null ) {
				return;
			}
			// Stops at the shorter of the gun list and the controller list, so a mismatch in their
			// counts never indexes past ShotCtrl.
			for( var i = 0; i < owner.EnemyUnitData.GunSet.GunList.Count; i++ ) {
				if( owner.ShotCtrl.Count <= i ) {
					return;
				}
				owner.ShotCtrl[i].DestroyEnemyForetasteEffect();
			}
		}
		
		public override void Update( DRReinforcementEnemyCtrl owner )
		{
			base.Update( owner );
		}
		
		public override void Exit( DRReinforcementEnemyCtrl owner )
		{
			base.Exit( owner );
		}
	}
	#endregion
}
