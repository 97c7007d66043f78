/*
 * Schedules a shot's states along a timeline measured against PlayerCtrl.LeftActiveTime.
 * InitShotTimeline builds timed entries: pre-fire, then per fire a charge, the shots of a burst,
 * and a wait or finish. In manual mode Update picks the first entry whose delay the remaining time
 * has reached, enters it once and removes the previous entry. In auto mode Update defers to the
 * base state machine unless the player is stunned.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 弾のステートマシーン
/// </summary>
public class DRShotStateMachine : DRStateMachine<DRShotCtrl>
{
	/// <summary>
	/// 撃っているプレイヤー 
	/// </summary>
	public DRPlayerCtrl PlayerCtrl;

	/// <summary>
	/// 撃っているエネミー
	/// </summary>
	public DREnemyCtrlBase EnemyCtrl;

	/// <summary>
	/// 弾制御インスタンス
	/// </summary>
	public DRShotCtrl ShotCtrl;

	/// <summary>
	/// 銃
	/// </summary>
	public DRData.DRDataGun GunData;

	/// <summary>
	/// 状態遷移処理
	/// </summary>
	public List<DRShotStateElem> ShotStateList = new List<DRShotStateElem>();

	/// <summary>
	/// 自動ステートチェンジ
	/// </summary>
	public bool IsAutoStateChange;

	/// <summary>
	/// Cleared when InitShotTimeline starts with active time left, which then drops entries already
	/// behind that time.
	/// </summary>
	private bool IsFirst = true;

	private int NowStateIdx = 0;

	private int PrevStateIdx = 0;

	public DRShotStateMachine( DRShotCtrl owner ) : base( owner ) { }

	/// <summary>
	/// アニメーションを強制再生するか.
	/// </summary>
	public bool IsForcePlayAnim { get; set; }

	/// <summary>
	/// 遷移状態の更新
	/// </summary>
	public override void Update()
	{
		if(IsAutoStateChange)
		{
			// A stunned player freezes auto-mode states entirely.
			if( PlayerCtrl && PlayerCtrl.GetIsStunned() )
			{
				return;
			}

			// 自動チェンジの場合
			base.Update();
		}
		else
		{
			if(PlayerCtrl == null)
			{
				return;
			}
			float LeftTime = PlayerCtrl.LeftActiveTime;

			// 手動チェンジの場合
			if(ShotStateList.Count == 0)
			{
				// An empty list gets a finish entry at the current remaining time.
				AddFinishState(LeftTime);
			}

			for(int i = 0; i < ShotStateList.Count; i++)
			{
				// The first entry in list order whose Delay is at most the remaining time is
				// chosen; with delays 0, 0.5, 0.8 and 1.2 seconds left, index 0 matches first.
				if(LeftTime >= ShotStateList[i].Delay)
				{
					ChangeShotStateIdx(i);
					break;
				}
			}
			
			if( PlayerCtrl && PlayerCtrl.GetIsStunned() )
			{
				return;
			}

			if( ShotCtrl.IsAbleToCreateControllableField ){ return; }

			// ステート更新
			if(stateGlobal != null) stateGlobal.Update(owner);
			if(stateCurrent != null) stateCurrent.Update(owner);
		}
	}


	/// <summary>
	/// ショットの状態遷移
	/// </summary>
	/// <param name="idx"></param>
	private void ChangeShotStateIdx(int idx)
	{
		// Entries already entered are skipped, so each one triggers its state change once.
		if ( ShotStateList[idx].IsEnter == false )
		{
			return;
		}

		CheckResetShootNum( idx );

		PrevStateIdx = NowStateIdx;
		NowStateIdx = idx;

		if(NowStateIdx >= 0)
		{
			ShotStateList[NowStateIdx].IsEnter = false;
		}
		// The previously entered entry is removed after the new one is marked entered.
		if(PrevStateIdx >= 0)
		{
			ShotStateList.RemoveAt(PrevStateIdx);
		}
	}

	/// <summary>
	/// 状態を遷移し、必要であればFireCountをリセットする.
	/// </summary>
	private void CheckResetShootNum(int idx)
	{

		bool IsStopOperation = false;
		if ( ShotCtrl.IsAbleToCreateControllableField )
		{
			IsStopOperation = true;
		}

		if ( !PlayerCtrl.GetIsStunned() )
		{
			IsStopOperation = true;
		}


		// The state changes in both branches; only when the player is stunned and cannot create a
		// controllable field is the shot count left alone and the animation not forced.
		if ( !IsStopOperation )
		{
			ChangeState( ShotCtrl.StateList[ ShotStateList[ idx ].StateId ]);
		}
		else
		{
			ShotCtrl.ResetNowShotNum();
			ChangeState( ShotCtrl.StateList[ ShotStateList[ idx ].StateId ]);
			IsForcePlayAnim = true;
		}


	}

	/// <summary>
	/// 状態遷移
	/// </summary>
	/// <param name="newState"></param>
	public void ChangeShotState( DRState<DRShotCtrl> newState )
	{
		// Manual-mode machines ignore direct state requests; their states come only from the
		// timeline.
		if(IsAutoStateChange == false)
		{
			return;
		}

		ChangeState(newState);
	}

	/// <summary>
	/// タイムライン編集
	/// </summary>
	public virtual void InitShotTimeline(DRShotCtrl ctrl)
	{
		ShotCtrl = ctrl;
		GunData = ctrl.GunData;
		PlayerCtrl = ctrl.PlayerCtrl;
		EnemyCtrl = ctrl.EnemyCtrl;

		if(PlayerCtrl == null)
		{
			return;
		}

		// デフォルトで持つ発動時間よりも、発動時間が長ければ
		// 詰まったタイムラインになるのを防止する.
		if ( PlayerCtrl.LeftActiveTime > 0.0f)
		{
			IsFirst = false;
		}

		ShotStateList.Clear();

		float TimeLine = 0.0f;

		//発射前
		AddShotState(TimeLine, (int)DRShotCtrl.ShotSate.Pre);
		// Example: a 0.5 first delay, 0.3 charge, a burst of 2 at 0.1 and FireCount 1 give Pre at
		// 0, Charge at 0.5, Shot at 0.8, Shot at 0.9 and Finish at 0.9.
		TimeLine += GunData.FirstFireDelay;

		int NowMaxCount = 0;

		// A null FireCount gives zero iterations, leaving only the pre-fire entry.
		if(GunData.FireCount != null) { NowMaxCount = GunData.FireCount.Value; }

		//回数分繰り返す
		for(int i = 0; i < NowMaxCount; i++)
		{
			// チャージ
			if(GunData.ChargeTime > 0.0f)
			{
				AddShotState(TimeLine, (int)DRShotCtrl.ShotSate.Charge);
				TimeLine += GunData.ChargeTime;
			}
			// ショット
			for(int j = 0; j < GunData.BurstCount; j++)
			{
				AddShotState(TimeLine, (int)DRShotCtrl.ShotSate.Shot);
				if(j < GunData.BurstCount -1)
				{
					TimeLine += GunData.BurstInterval;
				}
				
			}
			if(i >= NowMaxCount -1)
			{
				// 終了
				AddShotState(TimeLine, (int)DRShotCtrl.ShotSate.Finish);
				TimeLine += DRConstant.ActiveTimeExtension;
				// 強制終了
				break;
			}
			else
			{
				// 間隔
				AddShotState(TimeLine, (int)DRShotCtrl.ShotSate.Wait);
				TimeLine += GunData.FireInterval;
			}
		}

		// 最初以外
		if ( !IsFirst)
		{
			float LeftTime = PlayerCtrl.LeftActiveTime;

			// Drops every entry whose delay the remaining active time has already passed; the
			// decrement keeps the index on the element that shifted down.
			for(int i =0; i < ShotStateList.Count; i++)
			{
				if ( ShotStateList[i].Delay <= LeftTime )
				{
					ShotStateList.RemoveAt(i);
					i--;
					continue;
				}
			}
		}

		// 念のためにフィニッシュへ。
		if ( ShotStateList.Count == 0 )
		{
			// If everything was dropped, a finish entry is added at the end of the timeline.
			AddFinishState(TimeLine);
		}

		// 最初のステートがショットステートであるかどうかを確認する.
		CheckForcePlayAnim();

	}

	/// <summary>
	/// アニメーション強制再生の判定.
	/// </summary>
	protected void CheckForcePlayAnim()
	{
		// Reads the state whose ID is stored in the first remaining entry.
		if( ShotCtrl.StateList[ ShotStateList[0].StateId ].ID == (int)DRShotCtrl.ShotSate.Shot )
		{
			IsForcePlayAnim = true;
		}
		else
		{
			IsForcePlayAnim = false;
		}
	}

	/// <summary>
	/// ステータスの追加
	/// </summary>
	/// <param name="timeline"></param>
	/// <param name="stateId"></param>
	protected void AddShotState(float timeline, int stateId)
	{
		DRShotStateElem Elem = new DRShotStateElem();
		Elem.Delay = timeline;
		Elem.Duration = 0.0f;

		if(ShotStateList.Count > 0)
		{
			DRShotStateElem Last = ShotStateList[ ShotStateList.Count - 1 ];
			// Duration is the gap since the previous entry's delay; the first entry gets 0.
			Elem.Duration += (timeline - Last.Delay);
		}

		Elem.StateId = stateId;
		ShotStateList.Add(Elem);
	}

	/// <summary>
	/// 終了ステートの追加
	/// </summary>
	/// <param name="TimeLine"></param>
	protected void AddFinishState( float TimeLine )
	{
		if ( PlayerCtrl != null )
		{
			PlayerCtrl.IsFirstShotEnd = true;
		}

		AddShotState( TimeLine, (int)DRShotCtrl.ShotSate.Finish );
	}

	/// <summary>
	/// 弾ステータスデータ
	/// </summary>
	public class DRShotStateElem
	{
		/// <summary>
		/// 遷移する時間
		/// </summary>
		public float Delay;

		/// <summary>
		/// 継続時間
		/// </summary>
		public float Duration;

		/// <summary>
		/// 状態ID
		/// </summary>
		public int StateId;

		/// <summary>
		/// 遷移入力管理.
		/// 遷移済みの状態を再度入力しないようにする.
		/// </summary>
		public bool IsEnter = true;
	}
}
