/*
 * Drives an enemy that runs away. It turns the enemy 180° in place and eases its local Z from a
 * start point to a target Z. On arrival it pops the command, marks the enemy dead and queues it
 * for cleanup. Mole-behavior enemies take a separate path: they keep an escape effect, switch
 * between run and idle with the wave's move state, and pause or resume around special actions.
 * DoMovePosition sets the route, and SetDeadlineMove can push that route forward mid-escape.
 */
using UnityEngine;

//--------------------------------------------
// 逃げる.
//--------------------------------------------
public class DREnemyCmdEscape : DREnemyCmdBase
{
	// 逃げオーラ.
	private Transform				AuraTrans			= null;

	// アニメーション状態.
	// 0:逃げるアニメーション再生中  1:待機アニメーション再生中
	private int						AnimState			= 0;

	// エスケープエフェクト
	private DRRecycleEffect			EscapeEffect		= null;

	// 特殊行動状態.
	// 0:通常状態  1:一時停止状態
	private int						SpecialActionState	= 0;

#region Variable

	// 戻るかどうか.
	public bool CanMovePosition { get; protected set; }
	
	// 戻りきっているかどうか.
	public bool Arrived { get; protected set; }
	
	// 動かす位置
	public Vector3 From { get; protected set; }
	
	// 逃げる予定の場所Z
	public float ToZ { get; protected set; }

	// 動くスピード.
	public float Speed { get; protected set; }

	// 動いた時間.
	public float MovedTime { get; protected set; }

	// 目的座標に届くまでの秒数
	public float SecendForReachTargetPos { get; protected set; }

	// 回転値
	public float		RotValue		{ get; protected set; }
	
	// 回転中かどうか.
	public bool			IsTurn			{ get; protected set; }
	
	// 静的スキル中で動かないかどうか.
	public bool			IsStaticSkill	{ get; protected set; }
	
	// 止まる時間.
	public float		ActTime			{ get; protected set; }

	// 戻る距離.
	public float		SlideValue		{ get; protected set; }

	// 前に動いた距離.
	public float		LastMove		{ get; protected set; }

	// デッドラインにより戻っている途中かどうか.
	public bool			IsDeadline		{ get; protected set; }

#endregion Variable

#region Function

	//--------------------------------------------
	/*!
	 * @brief	初期化.
	 */
	//--------------------------------------------
	public override void OnStartCmd( DRCharacterCtrlBase ctrl )
	{
		// Non-mole enemies move here from the wave's appear list to its escape list and leave the
		// escape list on arrival. Moles stay in their lists and leave through RemoveServantEnemy
		// instead.
		base.OnStartCmd( ctrl );

		// モグラならエスケープエフェクトのセットアップ
		if( EnemyCtrl.IsMoleBehavior ) { SetupEscapeEffect(); }

		// モグラの場合は召喚数で使用するためこちらの処理は行わない
		if( !EnemyCtrl.IsMoleBehavior )
		{
			// 管理リストから削除
			EnemyManager.WaveInfo.RemoveAppearEnemy( EnemyCtrl );
			// 逃走リストに追加
			EnemyManager.WaveInfo.EscapeInfos.Add( EnemyCtrl );
			// モウドウ有効無効設定
			EnemyManager.CheckWaveMove( false );
		}

		// 走るアニメーションを再生する.
		EnemyCtrl.AnimCtrl.PlayAnim( DRConstant.AnimType.Run, true );

		// 逃げオーラ.
		AuraTrans	= EnemyCtrl.FeverAuraEffectObj != null ? EnemyCtrl.FeverAuraEffectObj.transform : null;
	}

	//--------------------------------------------
	/*!
	 * @brief	終了時.
	 */
	//--------------------------------------------
	public override void OnFinishCmd()
	{
		base.OnFinishCmd();	

		// モグラならエスケープエフェクトの除去
		if( EnemyCtrl.IsMoleBehavior && EscapeEffect != null )
		{
			EscapeEffect.Despawn();
			EscapeEffect = null;
		}
	}

	//--------------------------------------------
	/*!
	 * @brief	Updateでの処理.
	 */
	//--------------------------------------------
	protected override void Update()
	{
		base.Update();

		// The mole path has no CanMovePosition check. It returns right after a dead-line slide, so
		// route movement waits for that slide to finish. It also halts whenever the phase is not
		// Active, active time is paused, a skill time stop is on, or a special action blocks it.
		if( EnemyCtrl.IsMoleBehavior )
		{
			// アニメーションチェック
			CheckAnimation();

			// 特殊行動チェック
			CheckSpecialAction();

			// デッドラインによる戻る動作
			if( IsDeadline ) { MoveDeadline(); return; }

			// バトル中以外
			if( DRPhaseManager.Inst.NowPhase != DRConstant.PhaseType.Active ||
				 DRPlayerManager.Inst.PauseActiveTime ) { return; }

			// スキル中で.
			if( EnemyManager.SkillTimeStopMode != DRConstant.EnemySkillTimeStopMode.None ) { return; }

			// 特殊行動中
			if( EnemyCtrl.IsSpecialActionEnemy && !EnemyCtrl.IsCanSpecialAction) { return; }
		}
		else
		{
			// Non-mole enemies must be armed by DoMovePosition. Their dead-line slide shifts the
			// route rather than the transform, so it runs in the same frame as route movement.
			if( !CanMovePosition ) { return; }

			// デッドラインによる戻る動作
			if( IsDeadline ) { MoveDeadline(); }

			// スキル中で動かないなら.
			if( !IsStaticSkill && EnemyManager.IsUseStaticSkill ) { return; }

			// PauseActiveが有効になっている時は処理をしない
			if( DRPlayerManager.Inst.PauseActiveTime ) { return; }
		}

		// 動いた時間をカウント.
		MovedTime += DRTime.deltaTime[(int)DRTime.Group.EnemyUnit];

		// 動き.
		Move();

		// 回転.
		Turn();

		// 戻ったら消えるのでその処理.
		if( Arrived )
		{
			if( EnemyCtrl.ShadowSyncPosition.gameObject.activeSelf ) { EnemyCtrl.ShadowSyncPosition.gameObject.SetActive(false); }
			EnemyCtrl.PopCmd();
			Destroy( EnemyCtrl.RefSkillDelaySpriteObj );	// リザルト逃走時にライフ1で壊れないバグ対処のために追加
			if( EnemyCtrl.IsMoleBehavior )
			{
				EnemyManager.WaveInfo.RemoveServantEnemy( EnemyCtrl );
			}
			else
			{
				EnemyManager.WaveInfo.EscapeInfos.Remove( EnemyCtrl );
			}
			EnemyManager.SetIsDead( EnemyCtrl.MyNumber, true );

			// 削除リストに追加する.(Poolの処理を正常に行うため)
			DRUtility.AddBattleTrash( EnemyCtrl.gameObject );
		}
	}

	//--------------------------------------------
	/*!
	 * @brief	終了処理.
	 */
	//--------------------------------------------
	protected override void OnDisable()
	{
		base.OnDisable();
		// For non-mole enemies this keeps a re-enabled command still until DoMovePosition runs
		// again; clearing IsTurn stops Turn for both kinds.
		CanMovePosition = false;
		IsTurn = false;
	}

	//--------------------------------------------
	/*!
	 * @brief	動作開始.
	 */
	//--------------------------------------------
	public void DoMovePosition( float speed, Vector3 from, float toZ, bool isStaticSkill )
	{
		From				= from;
		ToZ					= toZ;

		Speed				= speed;

		// ここにかかる時間は(S/T)秒.
		float dis			= Vector3.Distance( from, new Vector3(from.x, from.y, toZ) ) ; // 目標地点までの距離
		// The distance reduces to |toZ − from.z|, so from.z 5, toZ 20 and speed 5 give 3 s. A zero
		// speed with a nonzero distance makes the time infinite, so Arrived never becomes true.
		SecendForReachTargetPos	= dis / speed;

		// All run state is reset so a reused command starts a fresh escape, with the turn
		// restarting from yaw 0 and both mole state machines back at 0.
		CanMovePosition = true;
		Arrived			= false;
		ActTime			= 0.0f;
		MovedTime		= 0.0f;
		RotValue		= 0.0f;
		LastMove		= 0.0f;
		SlideValue		= 0.0f;
		IsTurn			= true;
		IsDeadline		= false;
		IsStaticSkill	= isStaticSkill;
		AnimState		= 0;
		SpecialActionState	= 0;
	}

	//--------------------------------------------
	/*!
	 * @brief	デッドライン更新用移動処理.
	 */
	//--------------------------------------------
	public void SetDeadlineMove( float slideValue )
	{
		// Only the slide restarts; the route and MovedTime keep their values, so the escape
		// carries on from where it is.
		SlideValue	= slideValue;
		ActTime		= 0.0f;
		LastMove	= 0.0f;
		IsDeadline	= true;
	}

	//--------------------------------------------
	/*!
	 * @brief	移動処理.
	 */
	//--------------------------------------------
	protected void Move()
	{
		// 位置.	SmoothStepで始点から終点へイージングしながら移動.
		float val		= MovedTime / SecendForReachTargetPos;
		// val is the share of travel time elapsed, clamped to 1 on the frame that sets Arrived.
		// SmoothStep eases both ends, so at 0.25 of the time about 15.6% of the route is covered,
		// and at 0.5 exactly half.
		if( val >= 1.0f ) { val = 1.0f; Arrived = true; }	// 切り上げ修正

		Vector3 pos		= EnemyTrans.localPosition;
		pos.z			= Mathf.SmoothStep( From.z, ToZ, val );
		EnemyTrans.localPosition = pos;

		// 逃げた際に当たり判定を消す.(アニメーション再生終了時に消えてしまうことがあったので逃げるコマンド時に消す)
		if( pos.z > 15.0f ) { EnemyCtrl.IsCollision = false; }
	}

	//--------------------------------------------
	/*!
	 * @brief	デッドラインを超えたあと戻る処理.
	 */
	//--------------------------------------------
	protected void MoveDeadline()
	{
		// Both branches add sin(ActTime) × SlideValue in per-frame differences over about 0.52 s.
		// Moles move the transform's world position and shift From and ToZ by the full slide at
		// the end, so later route steps start from the slid place. Other enemies leave the
		// transform alone and shift From and ToZ each frame, letting Move apply the slide.
		if( EnemyCtrl.IsMoleBehavior )
		{
			ActTime += 3.0f * Time.deltaTime;  // 処理負荷軽減のため、変更
			// 移動が終わったら
			if( ActTime >= ((Mathf.PI*90.0f) / 180.0f) )
			{
				ActTime = ((Mathf.PI*90.0f) / 180.0f);
				From	+= new Vector3( 0.0f, 0.0f, SlideValue );
				ToZ		+= SlideValue;
				IsDeadline = false;
			}

			// 動きに必要なデータの算出  正弦関数で動く.
			float val	= Mathf.Sin(ActTime) * SlideValue - LastMove;
				
			// 前に動いた値を加算.
			LastMove	+= val;

			// 動いたことを反映させる.
			EnemyCtrl.MyTransform.position += Vector3.forward * val;
		}
		else
		{
			ActTime += 3.0f * Time.deltaTime;  // 処理負荷軽減のため、変更
				// 移動が終わったら
			if( ActTime >= ((Mathf.PI*90.0f) / 180.0f) )
			{
				ActTime = ((Mathf.PI*90.0f) / 180.0f);
				IsDeadline = false;
			}

			// 動きに必要なデータの算出  正弦関数で動く.
			float val	= Mathf.Sin(ActTime) * SlideValue - LastMove;
				
			// 前に動いた値を加算.
			LastMove	+= val;
			ToZ			+= val;
			From		+= Vector3.forward * val;
		}
	}


	//--------------------------------------------
	/*!
	 * @brief	回転処理.
	 */
	//--------------------------------------------
	protected void Turn()
	{
		// 回転中じゃないなら.
		if( !IsTurn ) { return; }

		// At 400° per enemy-unit second, the half turn takes 0.45 s. The yaw is set to RotValue
		// outright, not added to the starting yaw.
		RotValue += 400.0f * DRTime.deltaTime[(int)DRTime.Group.EnemyUnit];	// オペレータ横回転と値合わせた

		if( RotValue > 180.0f )
		{
			RotValue = 180.0f;
			IsTurn = false;
		}

		// Auraの位置.
		Vector3 auraPos = Vector3.zero;
		// オーラがNULLでなかったら.
		if( AuraTrans != null )
		{
			// オーラはこれだけ回転させる必要がある.
			auraPos		= AuraTrans.eulerAngles;
		}

		// 回転に必要なデータの算出.
		Vector3 rot = EnemyTrans.eulerAngles;
		// The aura's world angles were saved before this yaw change and are written back below, so
		// the aura keeps facing as it was.
		rot.y		= RotValue;
		EnemyTrans.eulerAngles = rot;

		// オーラがNULLでなかったら.
		if( AuraTrans != null )
		{
			// オーラは回転させたくないので上書きしておく.
			AuraTrans.eulerAngles = auraPos;
		}
	}

	//--------------------------------------------
	/*!
	 * @brief	アニメーション再生コントロール.
	 */
	//--------------------------------------------
	protected void CheckAnimation()
	{
		// An animation plays only when the wave's IsCanActiveMove changes, so each switch between
		// run and idle happens once rather than every frame.
		switch( AnimState )
		{
		case 0:
			if( !EnemyManager.WaveMoveCtrl.IsCanActiveMove )
			{
				EnemyCtrl.AnimCtrl.PlayAnim( DRConstant.AnimType.Natual, false );
				AnimState = 1;
			}
			break;

		case 1:
			if( EnemyManager.WaveMoveCtrl.IsCanActiveMove )
			{
				EnemyCtrl.AnimCtrl.PlayAnim( DRConstant.AnimType.Run, false );
				AnimState = 0;
			}
			break;
		}
	}

	//--------------------------------------------
	/*!
	 * @brief	逃走エフェクトの出力.
	 */
	//--------------------------------------------
	protected void SetupEscapeEffect()
	{
		float angle = 360.0f - DRConstant.EnemyRotation.eulerAngles.x;	// 時計回り補正
		EscapeEffect = DRObjectRecycleManager.Inst.GetEscapeEffect();
		EscapeEffect.Setup( DRTime.Group.EnemyShot, EnemyCtrl.MyTransform, EnemyCtrl.MyTransform.position, Quaternion.Euler( angle, 0f, 0f ) );
		EscapeEffect.Play();
	}

	//--------------------------------------------
	/*!
	 * @brief	逃走一時停止.
	 */
	//--------------------------------------------
	protected void PauseEscape()
	{
		// 回転値を元に戻す
		RotValue = 0.0f;
		// Yaw goes back to 0, so the next ResumeEscape, which re-enables turning, plays the 180°
		// turn again from the start.
		Vector3 rot				= EnemyTrans.eulerAngles;
		rot.y					= RotValue;
		EnemyTrans.eulerAngles	= rot;

		// モーションを待機へ
		EnemyCtrl.AnimCtrl.PlayAnim( DRConstant.AnimType.Natual, true );

		// エスケープエフェクト除去
		if( EscapeEffect != null )
		{
			EscapeEffect.Despawn();
			EscapeEffect = null;
		}
	}

	//--------------------------------------------
	/*!
	 * @brief	逃走再開.
	 */
	//--------------------------------------------
	protected void ResumeEscape()
	{
		// 回転。モーションを戻す
		EnemyCtrl.AnimCtrl.PlayAnim( DRConstant.AnimType.Run, true );
		IsTurn = true;

		// エスケープエフェクトセットアップ
		SetupEscapeEffect();
	}

	//--------------------------------------------
	/*!
	 * @brief	特殊行動による一時停止と再開のチェック.
	 */
	//--------------------------------------------
	protected void CheckSpecialAction()
	{
		// PauseEscape runs once when the enemy loses the ability to act specially, and
		// ResumeEscape once when it regains it. Enemies without special actions skip this.
		if( !EnemyCtrl.IsSpecialActionEnemy ) { return; }

		switch( SpecialActionState )
		{
			case 0:
				if( !EnemyCtrl.IsCanSpecialAction )
				{
					PauseEscape();
					SpecialActionState = 1;
				}
				break;

			case 1:
				if( EnemyCtrl.IsCanSpecialAction )
				{
					ResumeEscape();
					SpecialActionState = 0;
				}
				break;
		}
	}

#endregion Function
}
