/*
 * Drives one ordinary enemy unit in battle. Once its model loads, each frame runs the base update,
 * pushes Idle when no command is stacked and then steps its shot controllers. Commands are
 * serialized slots that PushCmd enables and pushes onto the base command stack, and it refuses any
 * change once the die command is current. Init builds one shot controller per gun and places the
 * unit 18 units along z from its arranged slot; the walk methods then move it toward that slot.
 * ChangeShot defers a gun-set swap while a lock laser is still running and retries through the
 * laser's callback once UpdateShot sees it end.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DRLesserEnemyCtrl :
	DREnemyCtrlBase
{
	#region Serialize
	[SerializeField]
	protected DREnemyCmdBase CmdIdle;
	[SerializeField]
	protected DREnemyCmdBase CmdWalk;
	[SerializeField]
	protected DREnemyCmdBase CmdDie;
	[SerializeField]
	protected DREnemyCmdBase CmdAttack;
	[SerializeField]
	protected DREnemyCmdBase CmdDeadlineBack;
	[SerializeField]
	protected DREnemyCmdBase CmdPlayerKill;
	[SerializeField]
	protected DREnemyCmdBase CmdEscape;
	[SerializeField]
	protected DREnemyCmdBase CmdCallHelper;
	#endregion

	/// <summary>
	/// Only written when ChangeShot defers; IsNotAbleChangeShot reapplies it once the blocking lock
	/// laser ends.
	/// </summary>
	private DRData.DRDataGunSet PendingGunSetData;

	/// <summary>
	/// Both are filled by InitTransform. StartMoveTo is the arranged slot plus the model center
	/// offset, and StartMoveFrom is that point shifted +18 on z.
	/// </summary>
	public Vector3 StartMoveFrom { get; set; }
	public Vector3 StartMoveTo { get; set; }

	/// <summary>
	/// 更新処理
	/// </summary>
	protected override void Update() {
		// Until the model is loaded nothing runs, including the base update.
		if (!IsLoadedModel) {
			return;
		}

		// 基底クラスの Update 呼び出し
		base.Update();

		WhatToDoNext();

		// Runs after the command decision, so a freshly pushed Idle is already active when shots
		// update.
		UpdateShot();
	}

	public override void StartEnemySkill() {
		base.StartEnemySkill();
	}

	public override void OnDeadlineDamageStart() {
		base.OnDeadlineDamageStart();
		// 攻撃状態にする
		PushCmd( DRConstant.EnemyCmdType.Attack );
	}

	public void OnBattleStartMoveFinished() {
		DRBattleUtility.Inst.BroadcastMessageForControllers( "OnStartEnemyMoved", SendMessageOptions.DontRequireReceiver );
	}

	protected void OnBossHelperMoveFinished() {
		// Invoke finds its target by this string, so it must match the method name; the 0.2 second
		// delay is cancelled by OnFinishScene.
		base.Invoke( "OnBossHelperMoveFinishedInvoke", 0.2f );
	}

	/// <summary>
	/// Clears the helper flag before resetting wave progress and rechecking wave movement.
	/// </summary>
	protected void OnBossHelperMoveFinishedInvoke() {
		var manager = DREnemyManager.Inst;

		// フラグオフ
		manager.IsCreateHelper = false;
		// Wave 侵攻情報初期化
		manager.WaveMoveCtrl.Init();
		// 敵終了チェック
		manager.CheckWaveMove( false );
	}

	public override void OnDeadlineReturnToDefaultPosXFinished() {
		base.Invoke( "OnDeadlineReturnToDefaultPosXFinishedInvoke", 0.2f );
	}

	protected void OnDeadlineReturnToDefaultPosXFinishedInvoke() {
		var manager = DREnemyManager.Inst;

		// フラグオフ
		manager.IsMoveDeadlineDefaultPosX = false;
		// Wave 侵攻情報初期化
		manager.WaveMoveCtrl.Init();
		// 敵終了チェック
		manager.CheckWaveMove( false );
	}

	protected override void OnFinishScene() {
		base.OnFinishScene();
		// Drops any pending delayed callbacks so they cannot fire after the scene ends.
		CancelInvoke();
	}

	public override void Init(
		DRData.DREnemyBattleInfo enemyInfo, DRCharacterManager manager , int heightCount , int widthCount
	) {
		// バトルアビリティを使用可能に初期化
		SetIsCanSetBattleAbility( true );

		// Shot setup below reads EnemyUnitData, so it must follow base.Init.
		base.Init( enemyInfo, manager, heightCount, widthCount );

		// ショットコントローラーインスタンス生成
		if ( EnemyUnitData.GunSet != null ) {
			ShotCtrl = new List<DRShotCtrl>();

			int idx = 0;
			foreach ( var gun in EnemyUnitData.GunSet.GunList ) {
				// LockLaser guns get a DRLockLaserCtrl, all others a plain DRShotCtrl; idx is the
				// gun's list position, so the third gun gets direction 2.
				DRShotCtrl shotCtrl = gun.Shot.Type == DRData.EShotType.LockLaser ? new DRLockLaserCtrl() : new DRShotCtrl();
				shotCtrl.SetLaserShotDirection( idx );
				shotCtrl.InitializeController( this, gun );
				ShotCtrl.Add( shotCtrl );
				idx++;
			}
		}

		// Must precede the lines below, which read StartMoveFrom and StartMoveTo.
		InitTransform( heightCount, widthCount );

		// 初期スキル
		InitSkillDelay( enemyInfo );

		// バトル開始地点へ移動
		MyTransform.localPosition = StartMoveFrom;

		// X がセットされていないのでここで書き込む
		DefaultPosX = StartMoveTo.x;

		// 増援召喚するか
		IsCallSupportEnemy = enemyInfo.SpawnsSupport;
	}


	/// <summary>
	/// A null gunSet returns true and leaves the controllers untouched. If any lock laser has not
	/// ended, it stores the set, hooks the retry onto that laser and returns false. Otherwise the
	/// list is rebuilt with the same mapping as Init.
	/// </summary>
	public bool ChangeShot( DRData.DRDataGunSet gunSet ) {
		//レーザー撃ってるかどうか判定する
		if ( gunSet != null ) {
			if ( ShotCtrl == null ) {
				ShotCtrl = new List<DRShotCtrl>();
			}

			foreach ( DRShotCtrl shotCtrl in ShotCtrl ) {
				DRLockLaserCtrl LaserCtrl = shotCtrl as DRLockLaserCtrl;
				if ( LaserCtrl != null && !IsEndLaserCtrl( LaserCtrl ) ) {
					// Only the first unfinished laser found receives the retry callback.
					LaserCtrl.OnCheckTarggeting = IsNotAbleChangeShot;

					PendingGunSetData = gunSet;
					return false;
				}
			}
			// Old controllers are discarded before the new set is built.
			ShotCtrl.Clear();

			int idx = 0;
			foreach ( var gun in gunSet.GunList ) {
				DRShotCtrl shotCtrl = null;
				switch ( gun.Shot.Type ) {
					case DRData.EShotType.LockLaser:
						shotCtrl = new DRLockLaserCtrl();
						break;
					default:
						shotCtrl = new DRShotCtrl();
						break;
				}

				shotCtrl.SetLaserShotDirection( idx );
				shotCtrl.InitializeController( this, gun );
				ShotCtrl.Add( shotCtrl );
				idx++;
			}
		}
		return true;
	}

	protected void IsNotAbleChangeShot() {
		// Fires only when the swap succeeds; if another laser still blocks it, ChangeShot hooks
		// the retry again.
		if ( ChangeShot( PendingGunSetData ) ) {
			Fire();
		}
	}


	protected void InitTransform( int heightCount , int widthCount ) {
		// 配置座標を設定
		Vector3 posStandby = DRBattleUtility.Inst.GetEnemyArrangePos( heightCount , widthCount )
			+ DRBattleUtility.Inst.GetModelCenterOffset( EnemyUnitData.Size );
		StartMoveTo = posStandby;

		// For example, a slot at (2, 0, 5) gives a start point of (2, 0, 23).
		StartMoveFrom = new Vector3(
			StartMoveTo.x,
			StartMoveTo.y,
			StartMoveTo.z + 18.0f
		);
	}

	public override void InstallSkill() {
		base.InstallSkill();
	}

	public override void SubSkillDelay() {
		base.SubSkillDelay();
	}

	public override DRCharacterCmdBase PushCmd( DRConstant.EnemyCmdType cmdType ) {
		// 現在のコマンドが死亡なら遷移はしない
		if ( NowCmd as DREnemyCmdDie != null ) {
			return NowCmd;
		}

		// The current command is popped before the new one is chosen.
		PopCmd();
		DREnemyCmdBase ret = null;
		switch ( cmdType ) {
			case DRConstant.EnemyCmdType.Idle:
				CmdIdle.enabled = true;
				ret = CmdIdle;
				break;
			case DRConstant.EnemyCmdType.Walk:
				CmdWalk.enabled = true;
				ret = CmdWalk;
				break;
			case DRConstant.EnemyCmdType.Die:
				CmdDie.enabled = true;
				ret = CmdDie;
				break;
			case DRConstant.EnemyCmdType.Attack:
				CmdAttack.enabled = true;
				ret = CmdAttack;
				break;
			case DRConstant.EnemyCmdType.DeadLineBack:
				CmdDeadlineBack.enabled = true;
				ret = CmdDeadlineBack;
				break;
			case DRConstant.EnemyCmdType.PlayerKill:
				CmdPlayerKill.enabled = true;
				ret = CmdPlayerKill;
				break;
			case DRConstant.EnemyCmdType.Escape:
				CmdEscape.enabled = true;
				ret = CmdEscape;
				break;
			case DRConstant.EnemyCmdType.CallHelper:
				CmdCallHelper.enabled = true;
				ret = CmdCallHelper;
				break;
		}
		// A type with no case leaves ret null, so nothing is pushed and null is returned after the
		// pop.
		if ( ret != null ) {
			CmdList.Push( ret );

			// 始めて実行される時
			ret.OnStartCmd( this );
		}
		return ret;
	}

	public void StartQuestStartMove( bool useCallBack = false ) {
		DREnemyCmdWalk cmd = PushCmd( DRConstant.EnemyCmdType.Walk ) as DREnemyCmdWalk;
		if ( useCallBack ) {
			// With the callback, arrival broadcasts OnStartEnemyMoved to all controllers.
			cmd.DoMovePosition( 10.0f, StartMoveFrom, StartMoveTo, OnBattleStartMoveFinished, DRConstant.AnimType.Run, true, true );
		}
		else {
			cmd.DoMovePosition( 10.0f, StartMoveFrom, StartMoveTo, null, DRConstant.AnimType.Run, true, true );
		}

	}

	/// <summary>
	/// Bossが侵攻するターンの敵ブロックの配置位置の計算
	/// </summary>
	public void SettingNextWaveStartPos() {
		MyTransform.localPosition =
			StartMoveTo;
	}

	public void StartBossHelperMove( bool useCallBack = false ) {
		DREnemyCmdWalk cmd = PushCmd( DRConstant.EnemyCmdType.Walk ) as DREnemyCmdWalk;
		if ( useCallBack ) {
			// The target is the slot moved forward by the wave's helper slide value.
			cmd.DoMovePosition( 10.0f, StartMoveFrom,
				StartMoveTo + Vector3.forward * DREnemyManager.Inst.WaveInfo.AddHelperSlideValue,
				OnBossHelperMoveFinished, DRConstant.AnimType.NextWaveMove, true, true );
		}
		else {
			cmd.DoMovePosition( 10.0f, StartMoveFrom,
				StartMoveTo + Vector3.forward * DREnemyManager.Inst.WaveInfo.AddHelperSlideValue,
				null, DRConstant.AnimType.NextWaveMove, true, true );
		}

		StartCoroutine( PlayHelperVoice() );

		// The shadow follows the model and is switched on for the helper's entry.
		SetShadowObj( RefModelObject );
		ShadowSyncPosition.gameObject.SetActive( true );
	}

	IEnumerator PlayHelperVoice() {
		// Random delay of 0 to 1.5 seconds staggers the voices of helpers that arrive together.
		yield return new WaitForSeconds( 3f * Random.Range( 0f , 0.5f ) );

		SysGame.Sound.PlayVoiceEnemy(
			"VO_Enm_BossHelper" , RefModelObject , EnemyUnitData , EnemyBattleInfo.EnemyUnit.SortOrder );
	}

	#region Private Methods
	/// <summary>
	/// 何をするか
	/// </summary>
	protected void WhatToDoNext() {
		DecideAct();
	}

	/// <summary>
	/// 行動の決定
	/// </summary>
	protected void DecideAct() {
		// コマンド実行中
		if ( 0 < CmdList.Count ) {
			// Idle is pushed only when the stack is empty and a model exists.
			return;
		}

		// モデルなし
		if ( RefModelObject == null ) {
			return;
		}

		// 待機コマンド入力
		PushCmd( DRConstant.EnemyCmdType.Idle );

	}
	#endregion

	protected void UpdateShot() {

		if ( ShotCtrl == null ) {
			return;
		}

		// While the unit cannot move, only controllers in their foretaste phase are updated.
		if ( !IsCanActiveMove ) {
			for ( int i = 0 , count = ShotCtrl.Count ; i < count ; ++i ) {
				if ( ShotCtrl[i].IsShotForetasteTime ) {
					ShotCtrl[i].UpdateEnemyForetaste();
				}
			}
			return;
		}
		else {
			// A zero or negative enemy time scale pauses all shot updates.
			if ( DRTime.GetTimeScale( DRTime.Group.EnemyUnit ) <= 0.0f ) {
				return;
			}
		}

		DRLockLaserCtrl LaserCtrl = null;
		bool isFireEnd = true;

		foreach ( DRShotCtrl shotCtrl in ShotCtrl ) {
			shotCtrl.Update();

			if ( !shotCtrl.IsFireEnd ) {
				isFireEnd = false;
			}
			// Keeps the last lock laser in the list; controllers of other types leave the earlier
			// result in place.
			LaserCtrl = shotCtrl as DRLockLaserCtrl ?? LaserCtrl;
		}

		// When that laser has ended, its callback runs once and is cleared, which triggers a
		// deferred gun swap.
		if ( LaserCtrl != null && IsEndLaserCtrl( LaserCtrl ) ) {
			if ( LaserCtrl.OnCheckTarggeting != null ) {
				LaserCtrl.OnCheckTarggeting();
				LaserCtrl.OnCheckTarggeting = null;
			}
		}

		// ショット攻撃のみでゲージ増加しか無い時
		if ( UseBattleAbilityType == DRConstant.EnemyBattleAbilityType.ShotOnly && isFireEnd ) {
			// For shot-only units, ability setting is allowed again once every controller has
			// finished firing.
			SetIsCanSetBattleAbility( true );
		}
	}

	public override void ProcShotWhenBreak() {
		StopFire();
	}

	protected override void Dead( DRPlayerShotBase causeShot , DRPlayerCtrl causeSkillUser , bool isBattleItemSkill ) {
		base.Dead( causeShot , causeSkillUser , isBattleItemSkill );

		// After the base death handling, the unit is removed, its HP bar is hidden, its skill icon
		// is cancelled and firing stops.
		DREnemyManager.Inst.DestroyEnemyObj( this );

		HpSlider.AlwaysDisp = false;

		if ( SkillIconAnim != null ) {
			SkillIconAnim.PlayDeadCancelAnim();
		}

		StopFire();
	}

	protected bool IsEndLaserCtrl( DRLockLaserCtrl LaserCtrl ) {
		return LaserCtrl.IsEndLaserCtrl();
	}
}
