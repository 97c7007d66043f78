/*
 * Runs a bullet-time shot as a two-state machine. Entering Always slows enemies by the shot data's
 * SlowDown rate, creates a holder object and plays start, loop and coerce effects at the player.
 * It also moves the coerce effect and the player model to layer 10 and starts a looping sound.
 * OnDisable switches to Finish, which ends Always so its Exit can reset enemy speed to 1, and then
 * undoes the rest: it stops the sound, despawns the loop and coerce effects and returns the model
 * to layer 0.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// バレットタイムショットコントローラ
/// </summary>
public class DRBulletTimeCtrl : DRShotCtrl
{
	private const string GameObjectName = "BulletTime";

	/// <summary>
	/// ショットデータ
	/// </summary>
	private DRData.DRDataShotBulletTime _shotData;
	/// <summary>
	/// Recycled effects fetched and played in DRAlways.Enter; the loop and coerce effects are
	/// despawned and nulled in OnDisable.
	/// </summary>
	private DRRecycleEffect _startEffect;
	private DRRecycleEffect _loopEffect;
	private DRRecycleEffect _coerceEffect;

	/// <summary>
	/// Holder object named by GameObjectName, created and parented under the shot parent transform
	/// each time Always is entered.
	/// </summary>
	private GameObject _gameObject;

	public DRBulletTimeCtrl()
	{
	}

	/// <summary>
	/// Update is called per frame.
	/// </summary>
	public override void Update()
	{
		base.Update();
	}

	/// <summary>
	/// Called when disabled.
	/// Note : Called before OnDestroy.
	/// </summary>
	public override void OnDisable()
	{
		// Switching to Finish first ends the Always state, whose Exit puts the enemy speed rate
		// back before the remaining cleanup runs.
		StateMachine.ChangeShotState(StateList[(int)DRConstant.StateType.Finish]);

		_shotData = GunData.Shot as DRData.DRDataShotBulletTime;

		SysGame.Sound.StopSE("SE_Btl_Field_BulletTime", SysSound.FadeTimeType.None);

		// The null checks let OnDisable run safely when Always was never entered, or when an
		// earlier disable already despawned and cleared these effects.
		if(_loopEffect != null)
		{
			_loopEffect.Despawn();
			_loopEffect = null;
		}

		if(_coerceEffect != null)
		{
			_coerceEffect.Despawn();
			_coerceEffect = null;
		}

		// Reverses the layer 10 that DRAlways.Enter put on the player model.
		DRUtility.SetLayer(PlayerCtrl.ModelTrans, 0);
	}


	/// <summary>
	/// ステートマシーンの初期化、ステートの配列作成を行うオーバーライド関数
	/// </summary>
	protected override void InitializeStateMachine()
	{
		// The machine and list are built once; later calls only restart in Always. List order must
		// match the DRConstant.StateType values used as indexes.
		if(StateMachine == null)
		{
			StateMachine = new DRShotStateMachine(this);
			StateMachine.IsAutoStateChange = true;

			StateList = new List<DRState<DRShotCtrl>>();
			StateList.Add(new DRAlways());
			StateList.Add(new DRFinished());
		}

		StateMachine.ChangeState(StateList[(int)DRConstant.StateType.Always]);
	}


	/// <summary>
	/// 常時
	/// </summary>
	private class DRAlways : DRState<DRShotCtrl>
	{
		public DRAlways() : base((int)DRConstant.StateType.Always, "Always") { }

		public override void Enter(DRShotCtrl owner)
		{
			base.Enter(owner);

			// The cast assumes this state only ever runs on a DRBulletTimeCtrl; the owner's fields
			// are written directly so OnDisable can find them later.
			DRBulletTimeCtrl _ctrl = owner as DRBulletTimeCtrl;

			// Shot位置とShot角度は自機の位置情報とローテーションを基に作成
			Transform _playerObjTransform = _ctrl.PlayerCtrl.MyTransform;

			// Shotデータの取得
			_ctrl._shotData = _ctrl.GunData.Shot as DRData.DRDataShotBulletTime;

			// 敵のスピードを設定
			DREnemyManager.Inst.SpeedRateByBulletTime = _ctrl._shotData.SlowDown;

			// BulletTime制御用オブジェクト
			_ctrl._gameObject = new GameObject(GameObjectName);
			_ctrl._gameObject.transform.parent = DRBattleUtility.Inst.RefShotParentTrans;

			// BulletTime エフェクト
			_ctrl._startEffect = DRObjectRecycleManager.Inst.GetBulletTimeEffect(DRData.EShotBulletTimeEffect.Start);
			_ctrl._startEffect.Setup(DRTime.Group.PlayerShot, _playerObjTransform, _playerObjTransform.position, _playerObjTransform.rotation);
			_ctrl._startEffect.Play();

			_ctrl._loopEffect = DRObjectRecycleManager.Inst.GetBulletTimeEffect(DRData.EShotBulletTimeEffect.Loop);
			_ctrl._loopEffect.Setup(DRTime.Group.PlayerShot, _playerObjTransform, _playerObjTransform.position, _playerObjTransform.rotation);
			_ctrl._loopEffect.Play();

			_ctrl._coerceEffect = DRObjectRecycleManager.Inst.GetBulletTimeEffect(DRData.EShotBulletTimeEffect.Coerce);
			_ctrl._coerceEffect.Setup(DRTime.Group.PlayerShot, _playerObjTransform, _playerObjTransform.position, _playerObjTransform.rotation);
			_ctrl._coerceEffect.Play();

			// Layer 10 goes on the coerce effect here and on the player model next; OnDisable sets
			// only the model back to 0.
			NGUITools.SetLayer(_ctrl._coerceEffect.Effect, 10);

			DRUtility.SetLayer(_ctrl.PlayerCtrl.ModelTrans, 10);

			SysGame.Sound.PlaySE("SE_Btl_Field_BulletTime", _ctrl.PlayerCtrl.RefPlayerObj);
		}

		public override void Update(DRShotCtrl owner)
		{
			base.Update(owner);
		}

		public override void Exit(DRShotCtrl owner)
		{
			base.Exit(owner);

			// Exit can run when the enemy manager instance is gone, in which case the reset is
			// skipped; 1 undoes the SlowDown rate set in Enter.
			if(DREnemyManager.Inst != null)
			{
				DREnemyManager.Inst.SpeedRateByBulletTime = 1f;
			}
		}
	}


	/// <summary>
	/// 終了
	/// </summary>
	private class DRFinished : DRState<DRShotCtrl>
	{
		/// <summary>
		/// Adds nothing to the base state; it is the target OnDisable switches to.
		/// </summary>
		public DRFinished() : base((int)DRConstant.StateType.Finish, "Finish") { }

		public override void Enter(DRShotCtrl owner)
		{
			base.Enter(owner);
		}

		public override void Update(DRShotCtrl owner)
		{
			base.Update(owner);
		}

		public override void Exit(DRShotCtrl owner)
		{
			base.Exit(owner);
		}
	}
}
