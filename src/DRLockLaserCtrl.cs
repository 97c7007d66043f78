/*
 * Player or enemy lock-laser controller whose rapid-fire state adds a DRPlayerLockLaserTargetShot
 * to each shot and groups the shots of one volley under a shared DRLockLaserTargetSetCtrl. A set
 * is created on the first shot of a volley and stays current until the interval or finished state
 * tells it all shots are attached. The current set is then cleared, so the next volley gets a new
 * set. Every created set is also recorded so ClearLockLaserObjects can destroy them.
 */
using System.Collections.Generic;
using UnityEngine;

public class DRLockLaserCtrl : DRShotCtrl
{
	public delegate void OnCheckTargettingType();
	public OnCheckTargettingType OnCheckTarggeting { get; set; }

	/// <summary>
	/// Set collecting the shots of the ongoing volley; null between volleys.
	/// </summary>
	private DRLockLaserTargetSetCtrl _currentLockLaserTargetSetCtrl;

	/// <summary>
	/// All sets created so far, including closed ones, until ClearLockLaserObjects empties it.
	/// </summary>
	private List<DRLockLaserTargetSetCtrl> _lockLaserTargetSets = new List<DRLockLaserTargetSetCtrl>();

	public DRLockLaserCtrl() { }

	/// <summary>
	/// Lazily creates the set for a volley and returns the same one until it is closed. The
	/// interval cast expects GunData.Shot to be a DRDataShotLockLaser; any other type makes the
	/// property read throw.
	/// </summary>
	private DRLockLaserTargetSetCtrl GetLockLaserTargetSetCtrl()
	{
		if(_currentLockLaserTargetSetCtrl == null)
		{
			GameObject lockLaserSetObj = new GameObject("LockLaserSet");
			lockLaserSetObj.transform.parent = DRBattleUtility.Inst.RefShotParentTrans.gameObject.transform;
			lockLaserSetObj.layer = DRBattleUtility.Inst.RefShotParentTrans.gameObject.layer;

			_currentLockLaserTargetSetCtrl = lockLaserSetObj.AddComponent<DRLockLaserTargetSetCtrl>();

			float shotInterval = (this.GunData.Shot as DRData.DRDataShotLockLaser).LockDamageShotFireInterval;

			// A player controller takes precedence; the enemy controller is used only when no
			// player is set.
			if(this.PlayerCtrl != null)
			{
				_currentLockLaserTargetSetCtrl.Init(this.PlayerCtrl, shotInterval, this.GunData, this.IsNormalShotCtrl);
			}
			else
			{
				_currentLockLaserTargetSetCtrl.Init(this.EnemyCtrl, shotInterval, this.GunData, this.IsNormalShotCtrl);
			}

			_lockLaserTargetSets.Add(_currentLockLaserTargetSetCtrl);
		}

		return _currentLockLaserTargetSetCtrl;
	}

	/// <summary>
	/// Tells the current set that no more shots will join and drops it, so the next shot starts a
	/// new set; it does nothing when no volley is open.
	/// </summary>
	private void SetAttachAllToLockLaserTargetSetCtrl()
	{
		if(_currentLockLaserTargetSetCtrl != null)
		{
			_currentLockLaserTargetSetCtrl.OnAttachedAllTargetShots();

			_currentLockLaserTargetSetCtrl = null;
		}
	}

	public void ClearLockLaserObjects()
	{
		for(int i = 0; i < _lockLaserTargetSets.Count; i++)
		{
			// Destroys each recorded set component before forgetting them all.
			UnityEngine.Object.Destroy(_lockLaserTargetSets[i]);
		}

		_currentLockLaserTargetSetCtrl = null;
		_lockLaserTargetSets.Clear();
	}

	public override void OnDisable()
	{
		if(_currentLockLaserTargetSetCtrl != null)
		{
			_currentLockLaserTargetSetCtrl.OnAttachedAllTargetShots();
		}

		base.OnDisable();
	}

	

	/// <summary>
	/// Built once; the list order must match the DRConstant.ShotStateType indexes. Enemy shots
	/// switch states automatically, while player shots are driven by InitShotTimeline. Both start
	/// in WaitToShoot.
	/// </summary>
	protected override void InitializeStateMachine()
	{
		if(StateMachine == null)
		{
			StateMachine = new DRShotStateMachine(this);

			StateList = new List<DRState<DRShotCtrl>>();
			StateList.Add(new DRShotCtrl.DRFirstShotTimingState());
			StateList.Add(new DRShotCtrl.DRShotForetasteTimeState());
			StateList.Add(new DRLockLaserRapidFireState());									// 指定弾数(多)同時、指定弾数(少)連続
			StateList.Add(new DRLockLaserShotIntervalState());
			StateList.Add(new DRShotCtrl.DRShotWaitToShootState()); // 指定弾数(少)同時
			StateList.Add(new DRLockLaserShotFinishedState());
		}

		if(this.EnemyCtrl != null)
		{
			StateMachine.IsAutoStateChange = true;
		}
		else
		{
			StateMachine.InitShotTimeline(this);
		}

		StateMachine.ChangeShotState(StateList[(int)DRConstant.ShotStateType.WaitToShoot]);
		LaserShootNum = (int)LaserDirectionRoot;
	}

	protected class DRLockLaserRapidFireState : DRShotCtrl.DRRapidFireState
	{
		public DRLockLaserRapidFireState() { }
		/// <summary>
		/// Called for each fired shot object; it joins the volley's set, which is created on the
		/// first shot.
		/// </summary>
		protected override void AttachPlayerShotData(DRShotCtrl owner, GameObject shotObj)
		{
			DRLockLaserCtrl ctrl = owner as DRLockLaserCtrl;

			DRLockLaserTargetSetCtrl lockLaserSetCtrl = ctrl.GetLockLaserTargetSetCtrl();
			DRPlayerLockLaserTargetShot lockLaserShot = shotObj.AddComponent<DRPlayerLockLaserTargetShot>();
			lockLaserShot.Init(owner, lockLaserSetCtrl);

			lockLaserSetCtrl.OnAttachTargetShot(lockLaserShot);

			// Registered with the collision manager under the gun's shot type.
			DRCollisionManager.Inst.AddPlayerShot(lockLaserShot, owner.GunData.Shot.Type);

			DRPlayerShotBase playerShot = shotObj.GetComponent<DRPlayerShotBase>();
			if(playerShot)
			{
				playerShot.IsNormalShot = owner.IsNormalShotCtrl;
			}
		}
	}

	protected class DRLockLaserShotIntervalState : DRShotCtrl.DRShotIntervalState
	{
		public DRLockLaserShotIntervalState() { }

		/// <summary>
		/// Closes the volley's set before the base interval logic runs.
		/// </summary>
		public override void Enter(DRShotCtrl owner)
		{
			(owner as DRLockLaserCtrl).SetAttachAllToLockLaserTargetSetCtrl();

			base.Enter(owner);
		}
	}

	protected class DRLockLaserShotFinishedState : DRShotCtrl.DRShotFinishedState
	{
		public DRLockLaserShotFinishedState() { }

		/// <summary>
		/// Closes any open set so a volley that ends straight into Finished is still marked
		/// complete.
		/// </summary>
		public override void Enter(DRShotCtrl owner)
		{
			(owner as DRLockLaserCtrl).SetAttachAllToLockLaserTargetSetCtrl();

			base.Enter(owner);
		}
	}

	/// <summary>
	/// True while not firing: in WaitToShoot, ShotInterval or Finished. It compares state names
	/// with enum member names, so each state's Name must equal its enum name.
	/// </summary>
	public bool IsEndLaserCtrl()
	{
		return this.StateMachine.StateCurrent.Name == DRConstant.ShotStateType.WaitToShoot.ToString() ||
			this.StateMachine.StateCurrent.Name == DRConstant.ShotStateType.ShotInterval.ToString() ||
			this.StateMachine.StateCurrent.Name == DRConstant.ShotStateType.Finished.ToString();
	}
}
