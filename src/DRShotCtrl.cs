/*
 * Drives one shooter's firing cycle (player, enemy or helper option) as a state machine whose six
 * nested states each own one timed phase: waiting, first-shot delay, charge warning, firing,
 * interval between cycles, and finished. An Initialize overload binds the owner, time group and
 * gun data, builds the states and parks the machine in WaitToShoot; Fire, StopFiring and
 * PendingShotState steer it from outside, and Update must be called every frame to advance the
 * current state. Enemy setup turns on IsAutoStateChange, so RapidFire runs its own burst timer;
 * otherwise RapidFire shoots once on entry and then only times animations. Countdown overshoot is
 * carried from one state to the next through a shared time-error value, so phase lengths do not
 * drift with frame size. Pooled warning effects and the charge SE are held on the controller and
 * released on state exit, reset or disable.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 発射管理クラス
/// </summary>
public class DRShotCtrl
{
	/// <summary>プレイヤー発射管理クラス</summary>
    public DRPlayerCtrl PlayerCtrl { get; set; }
	/// <summary>エネミー発射管理クラス</summary>
    public DREnemyCtrlBase EnemyCtrl { get; set; }
	/// <summary>発射の時間グループ</summary>
	public DRTime.Group TimeGroup { get; protected set; }
	/// <summary>バースト時の発射方向</summary>
	public Quaternion BurstAngle { get; protected set; }
	/// <summary>溜め演出を行う際の発射方向</summary>
	public Quaternion ChargeAngle { get; protected set; }
	/// <summary>キャラクター操作基底</summary>
	public DRCharacterCtrlBase Character { get; protected set; }
	/// <summary> 補助キャラ操作物</summary>
	public DRShotOptionCtrl.ShotOptionObject OptionObject { get; set; }
	/// <summary>ステートマシーン</summary>
	public DRShotStateMachine StateMachine { get; protected set; }
	/// <summary>ステートのリスト</summary>
	public List<DRState<DRShotCtrl>> StateList { get; protected set; }
    /// <summary>
    /// Set by StopFiring(false). The next time ShotInterval is entered, it sends the machine to
    /// Finished instead of running another cycle, so the cycle in progress still completes. Fire
    /// clears it.
    /// </summary>
    private bool finalFire = false;
	/// <summary>BeginFireメッセージが届いてからの秒数</summary>
	public float FirstShotTimingCounter { get; protected set; }
	/// <summary> 発射予兆エフェクトが発生してからの秒数 </summary>
	public float ShotForetasteTimeCounter { get; protected set; }
	/// <summary>連射時に、一発目の発射から経過した秒数</summary>
	public float RapidFireIntervalCounter { get; protected set; }
	/// <summary>発射から経過した秒数</summary>
	public float ShotIntervalCounter { get; protected set; }
	/// <summary> 発射回数 </summary>
	public int NowShotNum { get; protected set; }
	/// <summary> 装備データ </summary>
	public DRData.DRDataGun GunData { get; protected set; }
	/// <summary>発射予兆エフェクト</summary>
    public DRRecycleEffect ForetasteEffect { get; protected set; }
    /// <summary> レーザー発射予兆エフェクト </summary>
    public DRRecycleEffect LaserForetasteEffect { get; protected set; }
	/// <summary>バースト発射した回数</summary>
	public int FireCount { get; protected set; }
	/// <summary>発射タイプ </summary>
	private DRConstant.ShotCtrlType ShotCtrlType;
	/// <summary>発射予兆中か </summary>
	public bool IsShotForetasteTime
	{
		// Returns false before a state machine exists or before any state has been entered, so it
		// can be read right after construction without a null reference.
		get
		{
			if (StateMachine == null || StateMachine.StateCurrent == null)
			{
				return false;
			}
			return (StateMachine.StateCurrent.ID == (int)DRConstant.ShotStateType.ForetasteTime);
		}
	}
    /// <summary> レーザーの射撃方向 </summary>
    public LaserDirection LaserDirectionRoot { get; set; }
    /// <summary> 発射が終了したか </summary>
    public bool IsFireEnd { get; protected set; }
	/// <summary> 連射した時のタイムエラー誤差 </summary>
	private float _additionalTimeError = 0;
	/// <summary> レーザー発射した回数 </summary>
	protected int LaserShootNum = 0;
	/// <summary> プレイヤーのタップなどの操作したかどうか </summary>
	protected bool IsInputting = true;
	/// <summary> 射撃アニメーションを再生するかどうか </summary>
	private bool IsPlayShotAnim = false;
	/// <summary>
	/// Sound id of the charge SE started with a warning effect. Only positive ids returned by
	/// PlaySE are stored, and both effect-release methods stop whatever id is held here, starting
	/// from -1.
	/// </summary>
	private int ShotChargeSEID = -1;
	/// <summary> 発射挙動の初発フラグ </summary>
	private bool IsPlayFirstShotAction = true;
	/// <summary> コントローラブルフィールドを生成できるかどうか </summary>
	public bool IsAbleToCreateControllableField
	{
		// True only while the player is not inputting and HaveControlbleFieldShotCtrl is true. In
		// that case ProcRapidShot does nothing at all, timer included.
		get
		{
			// Comparing against this local true makes the second test the same as
			// HaveControlbleFieldShotCtrl being true.
			bool IsCreate = true;
			// プレイヤーが入力中でなく、かつ、ボタン発動可能な装備を保持
			if(!IsInputting && HaveControlbleFieldShotCtrl == IsCreate)
			{
				return true;
			}

			return false;
		}
	}
	/// <summary> ボタンで発動するコントロールフィールドの情報を保持してるかどうか </summary>
	public bool HaveControlbleFieldShotCtrl { get; set; }
	/// <summary> 連射時に初発の挙動を行うかどうか </summary>
	public bool IsEnbaleRapidShotAction { get; set; }
	/// <summary>通常発射状態かどうか </summary>
	public bool IsNormalShotCtrl { get; set; }

    /// <summary>
    /// 初期化処理
    /// </summary>
    /// <param name="playerCtrl">プレイヤー発射管理クラス</param>
    /// <param name="gunData">装備データ</param>
    public void InitializeController(DRPlayerCtrl playerCtrl, DRData.DRDataGun gunData)
    {
	    // Once this instance is bound as a non-default EnemyShotCtrl, player setup returns without
	    // changing anything, so the enemy binding is kept.
	    if(this.ShotCtrlType != default(DRConstant.ShotCtrlType) && this.ShotCtrlType == DRConstant.ShotCtrlType.EnemyShotCtrl)
	    {
		    return;
	    }
		
        // Character holds the same object as PlayerCtrl, so code that needs only the base
        // character, such as the charge SE, works for either side.
        PlayerCtrl = playerCtrl;
		Character = playerCtrl;
        ShotCtrlType = DRConstant.ShotCtrlType.PlayerShotCtrl;
		TimeGroup = DRTime.Group.PlayerShot;
        GunData = gunData;
		// Homing and reflection shots count this up. Resetting it here makes the first homing shot
		// after setup go Left.
		LaserShootNum = 0;
		HaveControlbleFieldShotCtrl = false;
		IsEnbaleRapidShotAction = false;
        // States are built only on the first call, and every call ends in WaitToShoot, so calling
        // an Initialize overload again rebinds data and restarts the cycle with the same state
        // objects.
        InitializeStateMachine();
    }

    /// <summary>
    /// 初期化処理
    /// </summary>
    /// <param name="enemyCtrl">エネミー発射管理クラス</param>
    /// <param name="gunData">装備データ</param>
    public void InitializeController(DREnemyCtrlBase enemyCtrl, DRData.DRDataGun gunData)
    {
	    // Mirror of the player guard: a controller already bound as a non-default PlayerShotCtrl
	    // keeps that binding.
	    if(this.ShotCtrlType != default(DRConstant.ShotCtrlType) && this.ShotCtrlType == DRConstant.ShotCtrlType.PlayerShotCtrl)
	    {
		    return;
	    }
		
		EnemyCtrl = enemyCtrl;
		Character = enemyCtrl;
        ShotCtrlType = DRConstant.ShotCtrlType.EnemyShotCtrl;
		// Every countdown in the states reads DRTime.deltaTime at the index of this group, so
		// enemy shots are timed by the EnemyShot slot.
		TimeGroup = DRTime.Group.EnemyShot;
        GunData = gunData;
		HaveControlbleFieldShotCtrl = false;
		IsEnbaleRapidShotAction = false;
        // With EnemyCtrl now set, InitializeStateMachine turns IsAutoStateChange on, so RapidFire
        // keeps its own burst timer.
        InitializeStateMachine();
    }

	/// <summary>
	/// 初期化処理(補助キャラ用)
	/// </summary>
	/// <param name="playerCtrl">プレイヤー発射管理クラス</param>
	/// <param name="Option">補助キャラ管理物</param>
	/// <param name="gunData">装備データ</param>
	public void InitializeController(DRPlayerCtrl playerCtrl, DRShotOptionCtrl.ShotOptionObject Option, DRData.DRDataGun gunData)
	{
		// Only an enemy binding blocks this overload; a player-bound controller can be switched to
		// option mode.
		if(this.ShotCtrlType != default(DRConstant.ShotCtrlType) && this.ShotCtrlType == DRConstant.ShotCtrlType.EnemyShotCtrl)
		{
			return;
		}
		
		PlayerCtrl = playerCtrl;
		Character = playerCtrl;
		// OptionObject supplies the start position of every bullet OptionShot creates, and it is
		// handed to that bullet through SetOptionObj.
		OptionObject = Option;
		// Option mode shares the player's time group and PlayerCtrl, but its bullets come only
		// from OptionShot, which plays no SE and runs no first-shot action.
		ShotCtrlType = DRConstant.ShotCtrlType.OptionShotCtrl;
		TimeGroup = DRTime.Group.PlayerShot;
		GunData = gunData;
		HaveControlbleFieldShotCtrl = false;
		IsEnbaleRapidShotAction = false;
		InitializeStateMachine();
	}

	/// <summary>
	/// 初期化処理
	/// 撃ち返し用
	/// </summary>
	/// <param name="ctrl">Ctrl.</param>
	/// <param name="gunData">装備データ</param>
	public void InitializeControllerForShotBacks(DREnemyCtrlBase ctrl, DRData.DRDataGun gunData)
	{
		// The enemy overload leaves IsAutoStateChange true. Turning it off afterwards and jumping
		// straight to RapidFire makes that state's Enter fire one shot at once and then hold, with
		// no first-shot delay or charge warning.
		InitializeController(ctrl, gunData);
		StateMachine.IsAutoStateChange = false;
		StateMachine.ChangeState(StateList[((int)DRConstant.ShotStateType.RapidFire)]);
	}

    /// <summary>
    /// 更新処理
    /// </summary>
	public virtual void Update()
    {
        // States run before input is sampled, so anything they read through
        // IsAbleToCreateControllableField still sees last frame's IsInputting.
        if (StateMachine != null)
        {
            StateMachine.Update();
        }

		bool IsInput = DRUtility.IsPlayerInputting();
		
		// 入力が切り替わったら入力アクション
		bool IsChange = (IsInputting != IsInput);
		IsInputting = IsInput;
		if(IsChange)
		{
			PlayInputAction(IsInput);
		}
    }
	
	/// <summary>
	/// The class has no base class, so this is an ordinary method that the owner must call itself;
	/// Unity does not invoke it on this object.
	/// </summary>
	public virtual void OnDisable()
	{
		// 何かしら死んだら予兆エフェクト消す.
		DespawnForetasteEffect();
	}

	/// <summary>
	/// Shot timeline states; each value indexes StateList (DRConstant.ShotStateType order), and the
	/// two-state controllers (options, fields) use Always and Finish as their ids.
	/// </summary>
	public enum ShotSate
	{
		Pre = (int)DRConstant.ShotStateType.FirstShotTiming,
		Charge = (int)DRConstant.ShotStateType.ForetasteTime,
		Shot = (int)DRConstant.ShotStateType.RapidFire,
		Wait = (int)DRConstant.ShotStateType.ShotInterval,
		Finish = (int)DRConstant.ShotStateType.Finished,
		/// <summary>
		/// Always has the same numeric value as Pre, so the two names are interchangeable as ids,
		/// and a switch cannot list both as separate cases.
		/// </summary>
		Always = (int)DRConstant.ShotStateType.FirstShotTiming,
	}

	/// <summary>
	/// 初期化処理
	/// </summary>
	protected virtual void InitializeStateMachine()
    {
        // Later calls reuse the same state instances, so per-state fields such as timers are reset
        // only by each state's Enter.
        if (StateMachine == null)
        {
            this.StateMachine = new DRShotStateMachine(this);
            this.StateList = new List<DRState<DRShotCtrl>>();
            // Order matters: every StateList[(int)ShotStateType.X] lookup in this class relies on
            // each state sitting at the index equal to its ShotStateType value.
            this.StateList.Add(new DRShotCtrl.DRFirstShotTimingState());
			this.StateList.Add(new DRShotCtrl.DRShotForetasteTimeState());
			this.StateList.Add(new DRShotCtrl.DRRapidFireState());
            this.StateList.Add(new DRShotCtrl.DRShotIntervalState());
			this.StateList.Add(new DRShotCtrl.DRShotWaitToShootState());
			this.StateList.Add(new DRShotCtrl.DRShotFinishedState());
        }
        // EnemyCtrl is set only by the enemy overload, so this branch singles out enemy
        // controllers.
        if (this.EnemyCtrl != null)
        {
            this.StateMachine.IsAutoStateChange = true;
        }
        else
        {
            // Player and option controllers do not set IsAutoStateChange here; InitShotTimeline
            // prepares the machine for them instead.
            this.StateMachine.InitShotTimeline(this);
        }
		// A player or option controller leaves WaitToShoot on its own once it may shoot, while an
		// enemy controller stays there until Fire is called.
		this.StateMachine.ChangeShotState(StateList[((int)DRConstant.ShotStateType.WaitToShoot)]);
    }

	/// <summary>
	/// 状態を戻す.
	/// </summary>
	public virtual void ResetShotState()
	{
		// Returning to WaitToShoot and releasing the warnings together means a reset in the middle
		// of a charge leaves no warning effect or charge sound running.
		this.StateMachine.ChangeShotState(StateList[((int)DRConstant.ShotStateType.WaitToShoot)]);
		DestroyEnemyForetasteEffect();
	}
	
	/// <summary>
	/// 発射開始
	/// </summary>
    public virtual void Fire()
    {
		// Restarts from the first-shot delay whatever state is current. Clearing finalFire here
		// also cancels a pending StopFiring(false).
		StateMachine.ChangeShotState(StateList[((int)DRConstant.ShotStateType.FirstShotTiming)]);
		finalFire = false;
    }

	/// <summary>
	/// ショット終了
	/// </summary>
	/// <param name="immediate">Immediate.</param>
	public void StopFiring(bool immediate)
	{
		// true ends at once through Finished. false only marks finalFire, so the current cycle
		// runs on until ShotInterval is next entered, and the machine then finishes with IsFireEnd
		// set.
		if(immediate)
		{
			StateMachine.ChangeShotState(StateList[((int)DRConstant.ShotStateType.Finished)]);
		}
		else
		{
			finalFire = true;
		}
	}

	/// <summary>
	/// BeginFireメッセージ受信処理
	/// </summary>
	public virtual void PendingShotState()
	{
		// For player and option controllers, WaitToShoot restarts FirstShotTiming on its next
		// Update as soon as GetCanUseShot returns true, so this holds fire only while shooting is
		// blocked.
		StateMachine.ChangeShotState(StateList[((int)DRConstant.ShotStateType.WaitToShoot)]);
	}

	/// <summary>
	/// 発射回数をリセットします.
	/// </summary>
	public void ResetFireCount(int Count = 0)
	{
		// ShotInterval compares FireCount with GunData.FireCount. Setting it to 2 against a limit
		// of 3, for example, leaves one more cycle before Finished.
		this.FireCount = Count;
	}


	/// <summary>
	/// 敵発射予兆アップデート
	/// </summary>
	public void UpdateEnemyForetaste()
	{
		((DRShotForetasteTimeState)(StateMachine.StateCurrent)).UpdateEnemyForetastePosition(this);
	}

	/// <summary>
	/// 敵発射予兆エフェクトを破棄
	/// </summary>
	public void DestroyEnemyForetasteEffect()
	{
		// Releases both the bullet warning and the laser line for any owner type and stops the
		// charge SE, the same steps as DespawnForetasteEffect.
		if (ForetasteEffect != null)
		{
			ForetasteEffect.Despawn();
			ForetasteEffect = null;
		}
		if (LaserForetasteEffect != null)
		{
			LaserForetasteEffect.Despawn();
			LaserForetasteEffect = null;
		}

		// ShotChargeSEID is not cleared after stopping, so it keeps the last stored id until a new
		// charge SE replaces it.
		SysGame.Sound.Stop(ShotChargeSEID, SysSound.FadeTimeType.Short);
	}
	
	/// <summary> 発射回数のリセット </summary>
	public void ResetNowShotNum()
	{
		NowShotNum = 0;
	}

	/// <summary>
	/// 発射関連エフェクトのリサイクル処理.
	/// </summary>
	public void DespawnForetasteEffect()
	{
		// Used by OnDisable. Each effect is nulled after Despawn, so a second call finds nothing
		// to release.
		if (ForetasteEffect != null)
		{
			ForetasteEffect.Despawn();
			ForetasteEffect = null;
		}
		if (LaserForetasteEffect != null)
		{
			LaserForetasteEffect.Despawn();
			LaserForetasteEffect = null;
		}

		SysGame.Sound.Stop(ShotChargeSEID, SysSound.FadeTimeType.Short);
	}

	/// <summary>
	/// Hands the overshoot left by the previous countdown to exactly one countdown step and clears
	/// it. Example: FirstShotTiming ends at -0.01, SaveAdditionalTimeError stores +0.01, and the
	/// first ForetasteTime step then subtracts deltaTime + 0.01.
	/// </summary>
	private float GetAndResetAdditionalTimeError()
	{
		float timeError = _additionalTimeError;
		_additionalTimeError = 0;
		return timeError;
	}

	private void SaveAdditionalTimeError(float subTime)
	{
		// Every caller passes a remainder that is zero or negative, so subtracting it adds the
		// overshoot. Saves made before the next read add up.
		_additionalTimeError -= subTime;
	}

	/// <summary>
	/// Returns EnemyCtrl as it is, which is null for player and option controllers.
	/// </summary>
	private DREnemyCtrlBase GetNowEnemyCtrl()
	{
		if (this.EnemyCtrl != null)
		{
			return this.EnemyCtrl;
		}

		return null;
	}
	
	/// <summary> レーザーの射撃方向を設定 </summary>
	public void SetLaserShotDirection(int shotIdx)
	{
		// Even index gives Left and odd gives Right: 0 → Left, 1 → Right, 2 → Left.
		if(shotIdx % 2 == 0)
		{
			LaserDirectionRoot = LaserDirection.Left;
		}
		else
		{
			LaserDirectionRoot = LaserDirection.Right;
		}
	}

	/// <summary> 射撃アニメーション再生処理 </summary>
	private void PlayShotAnim(float time)
	{
		// IsPlayShotAnim arms the animation. The call does nothing until the remaining time falls
		// below PlayTiming, then plays once and disarms.
		if (!IsPlayShotAnim)
		{
			return;
		}

		const float PlayTiming = 0.15f;

		// Example: with a 0.5 s delay and 0.02 s frames, the animation starts on the first frame
		// the remainder drops under 0.15, about 0.35 s in.
		if (time >= PlayTiming)
		{
			return;
		}

		// すぐ再生する
		if (this.ShotCtrlType == DRConstant.ShotCtrlType.PlayerShotCtrl)
		{
			PlayerCtrl.AnimCtrl.PlayHighPriorityAnim(DRConstant.AnimType.Shot);
		}
		else if (this.ShotCtrlType == DRConstant.ShotCtrlType.EnemyShotCtrl)
		{
			// A dying enemy gets no shot animation, but the flag is still cleared below.
			if(!EnemyCtrl.IsDying)
			{
				EnemyCtrl.AnimCtrl.PlayHighPriorityAnim(DRConstant.AnimType.Shot);
			}
		}

		// Option controllers match neither branch above, so for them the flag is simply cleared
		// without any animation.
		IsPlayShotAnim = false;
	}

	/// <summary>
	/// 補助キャラクターが操作可能になった時の挙動
	/// </summary>
	/// <param name="IsInput">Is input.</param>
	protected virtual void PlayInputAction(bool IsInput)
	{
	}

	/// <summary>
	/// 発射挙動の初発時挙動
	/// </summary>
	protected void PlayFirstShotAction()
	{
		// Runs once per cycle: the flag is cleared at the end and set again only in ShotInterval's
		// Enter, so later shots in the same cycle skip this.
		if(!IsPlayFirstShotAction)
		{
			return;
		}

		// The gun-change SE depends only on the first entry of ChangeGunDataList. Shot types other
		// than homing laser and laser leave the label empty.
		if(PlayerCtrl != null && PlayerCtrl.ChangeGunDataList.Count > 0 && PlayerCtrl.IsShotChange)
		{
			// 装備変更時の挙動
			string SELabel = string.Empty;
			switch(PlayerCtrl.ChangeGunDataList[0].Shot.Type)
			{
				case DRData.EShotType.HomingLaser: SELabel = "SE_Btl_Homing_Fire"; break;
				case DRData.EShotType.Laser:
				{
					SELabel = "SE_Btl_Skill_Atk_Fire_Laser";
					// A Demon player's laser uses the beam fire SE in place of the skill laser SE.
					if(PlayerCtrl.UnitData.Class == DRData.EClass.Demon)
					{
						SELabel = "SE_Btl_Beam_Fire";
					}
				}
				break;
			}
			SysGame.Sound.PlaySE(SELabel, PlayerCtrl.RefPlayerObj);
		}

		// The rapid-shot SE runs inside the same once-per-cycle guard, after the gun-change SE.
		PlayFirstRapidShotAction();

		IsPlayFirstShotAction = false;
	}

	/// <summary>
	/// 連射時に初発時挙動
	/// </summary>
	protected void PlayFirstRapidShotAction()
	{
		// Every Initialize overload sets this to false, so it stays off until it is set from
		// outside.
		if(!IsEnbaleRapidShotAction)
		{
			return;
		}

		// With a gun change active, the Golem fire SE plays only if the first changed gun is a
		// Normal shot; without a gun change it always plays.
		if(PlayerCtrl != null && PlayerCtrl.UnitData.Class == DRData.EClass.Golem)
		{
			// 装備変更に限定してる為、挙動を修正するときは考える必要あり
			string SELabel = string.Empty;
			if(PlayerCtrl.ChangeGunDataList.Count > 0 && PlayerCtrl.IsShotChange)
			{
				if(PlayerCtrl.ChangeGunDataList[0].Shot.Type == DRData.EShotType.Normal)
				{
					SELabel = "SE_Btl_Shot_Fire_Golem";
				}
			}
			else
			{
				SELabel = "SE_Btl_Shot_Fire_Golem";
			}
			SysGame.Sound.PlaySE(SELabel, PlayerCtrl.RefPlayerObj);
		}
		else if(EnemyCtrl != null && EnemyCtrl.EnemyUnitData.Class == DRData.EClass.Golem)
		{
			string SELabel = "SE_Btl_Shot_Fire_Golem";
			// Sizes S, L and LL add a suffix and any other size keeps the base label. An L-size
			// Golem, for example, plays SE_Btl_Shot_Fire_Golem_L.
			switch(EnemyCtrl.EnemyUnitData.Size)
			{
				case DRData.EUnitSize.S: SELabel += "_S"; break;
				case DRData.EUnitSize.L: SELabel += "_L"; break;
				case DRData.EUnitSize.LL: SELabel += "_LL"; break;
			}
			SysGame.Sound.PlaySE(SELabel, EnemyCtrl.RefModelObject);
		}
	}
	/// <summary>
	/// 初発の発射タイミング状態
	/// </summary>
	protected class DRFirstShotTimingState : DRState<DRShotCtrl>
	{
		/// <summary>
		/// Seconds left before the first shot, loaded from GunData.FirstFireDelay on Enter. The
		/// state object is shared across cycles, so this value lives on between entries.
		/// </summary>
		private float FirstShotTiming;

		/// <summary>
		/// 初機化
		/// </summary>
		public DRFirstShotTimingState()
			: base((int)DRConstant.ShotStateType.FirstShotTiming, DRConstant.ShotStateType.FirstShotTiming.ToString())
		{
		}

		/// <summary>
		/// 状態遷移時の初期処理
		/// </summary>
		public override void Enter(DRShotCtrl owner)
		{
			base.Enter(owner);
            // Without gun data the cycle cannot run, so the state returns to WaitToShoot.
            // WaitToShoot also does nothing while GunData is null, so the controller idles.
            if (owner.GunData == null)
            {
                owner.StateMachine.ChangeShotState(owner.StateList[((int)DRConstant.ShotStateType.WaitToShoot)]);
                return;
            }
			this.FirstShotTiming = owner.GunData.FirstFireDelay;
			// This state is reached through Fire or WaitToShoot but not between cycles, because
			// ShotInterval moves on to ForetasteTime. So FireCount restarts only when a new firing
			// sequence begins.
			owner.FireCount = 0;

			if(owner.ShotCtrlType == DRConstant.ShotCtrlType.PlayerShotCtrl)
			{
				// Only player controllers animate during the first delay; enemy controllers arm
				// their animation in ForetasteTime.
				owner.IsPlayShotAnim = true;
			}
		}

		/// <summary>
		/// 更新処理
		/// </summary>
		public override void Update(DRShotCtrl owner)
		{
			base.Update(owner);

			// Characterが撃てない動きの時
			if(owner.ShotCtrlType == DRConstant.ShotCtrlType.PlayerShotCtrl || owner.ShotCtrlType == DRConstant.ShotCtrlType.OptionShotCtrl)
			{
				// Option controllers test the player too, since they share PlayerCtrl. While
				// shooting is blocked, the countdown is frozen, not reset.
				if(!owner.PlayerCtrl.GetCanUseShot())
				{
					return;
				}
			}

			// 演出中はカウントしない
			if(owner.ShotCtrlType == DRConstant.ShotCtrlType.PlayerShotCtrl && !owner.PlayerCtrl.IsCanCalcActiveTime)
			{
				// A player's delay also pauses while IsCanCalcActiveTime is false; an option's
				// delay does not.
				return;
			}

			// Carried overshoot is consumed only on frames that reach this line; while paused
			// above, it stays stored.
			this.FirstShotTiming -= (DRTime.deltaTime[(int)owner.TimeGroup] + owner.GetAndResetAdditionalTimeError());

			if(owner.IsPlayShotAnim)
			{
				owner.PlayShotAnim(this.FirstShotTiming);
			}

			// A remainder of exactly zero also moves on, and the save below then adds nothing.
			if (this.FirstShotTiming <= 0)
            {
	            // 超過した分を保存
	            owner.SaveAdditionalTimeError(FirstShotTiming);
	            // Goes to ForetasteTime even for guns with no charge, because that state's Enter
	            // skips straight to RapidFire when ChargeTime is not positive.
	            owner.StateMachine.ChangeShotState(owner.StateList[((int)DRConstant.ShotStateType.ForetasteTime)]);
            }
		}

		/// <summary>
		/// 終了時処理
		/// </summary>
		public override void Exit(DRShotCtrl owner)
		{
			base.Exit(owner);
		}
	}

	/// <summary>
	/// 発射予兆状態 : Charge
	/// </summary>
	protected class DRShotForetasteTimeState : DRState<DRShotCtrl>
	{
		/// <summary>
		/// Seconds of warning left, loaded from GunData.ChargeTime on each entry.
		/// </summary>
		private float chargeTime;

		/// <summary>
		/// 初機化
		/// </summary>
		public DRShotForetasteTimeState()
			: base((int)DRConstant.ShotStateType.ForetasteTime, "ShotForetasteTime")
		{
		}

		/// <summary>
		/// 状態遷移時の初期処理
		/// </summary>
		public override void Enter(DRShotCtrl owner)
		{
			base.Enter(owner);

			// A ChargeTime of 0.4 keeps the warning up for about 0.4 s, less any overshoot carried
			// in from the previous state.
			this.chargeTime = owner.GunData.ChargeTime;

			// With no charge time the state jumps to RapidFire at once and Enter stops there, so
			// no warning effects are created.
			if (this.chargeTime <= 0.0f)
			{
				owner.StateMachine.ChangeShotState(owner.StateList[((int)DRConstant.ShotStateType.RapidFire)]);
				return;
			}

			// プレイヤー : 発射予兆エフェクト生成
			CreatePlayerForetasteEffect(owner);
			// モンスター : 発射予兆エフェクト生成
			CreateEnemyForetasteEffect(owner);

			// 敵で且つ、溜め無しで必殺演出を行う =>　初めて射撃アニメーションを再生する
			if (owner.ShotCtrlType == DRConstant.ShotCtrlType.EnemyShotCtrl)
			{
				// Arming here lets an enemy's shot animation start once the charge drops below
				// 0.15 s.
				owner.IsPlayShotAnim = true;
			}
		}

		/// <summary>
		/// 更新処理
		/// </summary>
		public override void Update(DRShotCtrl owner)
		{
			base.Update(owner);

			// Both warnings follow the shooter's current shoot position every frame; each helper
			// returns at once for the other side.
			UpdatePlayerForetastePosition(owner);
			UpdateEnemyForetastePosition(owner);

			this.chargeTime -= (DRTime.deltaTime[(int)owner.TimeGroup] + owner.GetAndResetAdditionalTimeError());

			if (owner.IsPlayShotAnim)
			{
				owner.PlayShotAnim(chargeTime);
			}

			// The dying check below still runs on the frame this transition happens; its null test
			// covers an effect that is already gone.
			if (this.chargeTime <= 0.0f)
			{
				// 超過した分を保存
				owner.SaveAdditionalTimeError(this.chargeTime);
				owner.StateMachine.ChangeShotState(owner.StateList[((int)DRConstant.ShotStateType.RapidFire)]);
			}

			// モンスターのエフェクトをキャラの非アクティブ化に対応
			if (owner.ShotCtrlType == DRConstant.ShotCtrlType.EnemyShotCtrl)
			{
				// Only the bullet warning is removed for a dying enemy; the laser line stays until
				// it is released elsewhere.
				if (owner.ForetasteEffect != null && owner.EnemyCtrl.IsDying)
				{
					owner.ForetasteEffect.Despawn();
					owner.ForetasteEffect = null;
				}
			}
		}

		/// <summary>
		/// 終了時処理
		/// </summary>
		public override void Exit(DRShotCtrl owner)
		{
			base.Exit(owner);

			// Both warnings are released whenever this state is left, whichever state comes next.
			if (owner.ForetasteEffect != null)
			{
				owner.ForetasteEffect.Despawn();
				owner.ForetasteEffect = null;
			}

			if (owner.LaserForetasteEffect != null)
			{
				owner.LaserForetasteEffect.Despawn();
				owner.LaserForetasteEffect = null;
			}
		}

		/// <summary>
		/// プレイヤー発射予兆生成
		/// </summary>
		private void CreatePlayerForetasteEffect(DRShotCtrl owner)
		{
			// プレイヤー以外は戻る
			if(owner.ShotCtrlType != DRConstant.ShotCtrlType.PlayerShotCtrl)
			{
				return;
			}
			// レーザーショット以外は戻る
			if(owner.GunData.Shot.Type != DRData.EShotType.Laser)
			{ 
				return;
			}

			// Rotates only around Y by GunData.Angle, so the player's laser warning points along
			// the gun's yaw.
			Quaternion GunRotation = Quaternion.Euler(new Vector3(0,owner.GunData.Angle,0));
			
			// An older laser line is returned to the pool before a new one is taken, so at most
			// one is held.
			if(owner.LaserForetasteEffect != null)
			{
				owner.LaserForetasteEffect.Despawn();
				owner.LaserForetasteEffect = null;
			}
			
			DRObjectRecycleManager.LaserEffectID EffectID = DRObjectRecycleManager.LaserEffectID.PlayerLaserForetaste;
			// ビーム効果だったら
			DRData.DRDataShotLaser ShotLaser = owner.GunData.Shot as DRData.DRDataShotLaser;
			// A laser whose data marks it as single-hit uses the beam warning effect instead.
			if(ShotLaser != null && ShotLaser.IsSingleHitLaser)
			{
				EffectID = DRObjectRecycleManager.LaserEffectID.PlayerBeamForetaste;
			}
			
			owner.LaserForetasteEffect = DRObjectRecycleManager.Inst.GetLaserShotForetasteEffect(EffectID);
			// Setup places the line at the player's world position under the shared shot-effect
			// parent, and UpdatePlayerForetastePosition then moves it to the shoot position each
			// frame.
			owner.LaserForetasteEffect.Setup(DRTime.Group.PlayerShot, DRBattleUtility.Inst.RefShotEffectTrans, owner.PlayerCtrl.MyTransform.position, GunRotation);
			// The line is tinted by the shot's element.
			owner.LaserForetasteEffect.EffectColor = DRUtility.AttributeToColor(owner.GunData.Shot.Element);
			owner.LaserForetasteEffect.Play(false);

			int SEID = SysGame.Sound.PlaySE("SE_Btl_Skill_Atk_Charge_Laser", owner.Character.gameObject);
			// Only a positive id replaces the stored one, so a PlaySE that returns zero or less
			// leaves the previous id for the later Stop.
			if(SEID > 0)
			{
				owner.ShotChargeSEID = SEID;
			}
		}

		/// <summary>
		/// 敵発射予兆生成
		/// </summary>
		private void CreateEnemyForetasteEffect(DRShotCtrl owner)
		{
			// エネミー以外戻る
			if (owner.ShotCtrlType != DRConstant.ShotCtrlType.EnemyShotCtrl)
			{
				return;
			}

			// A dying enemy gets no warning and no charge SE.
			if(owner.EnemyCtrl.IsDying)
			{
				return;
			}

			// 白線エフェクト生成
			if(owner.GunData.Shot.Type == DRData.EShotType.Laser)
			{
				if(owner.LaserForetasteEffect != null)
				{
					owner.LaserForetasteEffect.Despawn();
					owner.LaserForetasteEffect = null;
				}

				owner.LaserForetasteEffect = DRObjectRecycleManager.Inst.GetLaserShotForetasteEffect(DRObjectRecycleManager.LaserEffectID.EnemyLaserForetaste);
				switch(owner.GunData.AimMode)
				{
					// 常に正面
					case DRData.EAimMode.None:
						// Faces world -Z and then yaws by GunData.Angle, so with Angle 0 the line
						// points straight along -Z.
						owner.ChargeAngle = Quaternion.LookRotation(-Vector3.forward, Vector3.up) * Quaternion.AngleAxis(owner.GunData.Angle, Vector3.up);
						break;
					// プレイヤー目掛けて撃つ
					default:
					{
						// Any aim mode other than None aims at the active player on the XZ plane;
						// y is zeroed on both points so the direction stays flat.
						Vector3 PlayerPos = DRPlayerManager.Inst.ActivePlayerCtrl.PlayerObjTrans.position;
						Vector3 EnemyPos = owner.LaserForetasteEffect.MyTransform.position;
						PlayerPos.y = 0;
						EnemyPos.y = 0;
						Vector3 Direction = PlayerPos - EnemyPos;
						// ChargeAngle stays on the controller, and AttachEnemyShotData gives it to
						// the enemy laser, so the laser fires along the direction the warning
						// showed.
						owner.ChargeAngle = Quaternion.LookRotation(Direction, Vector3.up) * Quaternion.AngleAxis(owner.GunData.Angle, Vector3.up);
						break;
					}
				}
				owner.LaserForetasteEffect.Setup(DRTime.Group.EnemyShot, DRBattleUtility.Inst.RefShotEffectTrans, owner.GetNowEnemyCtrl().MyTransform.position, owner.ChargeAngle);
				owner.LaserForetasteEffect.Play(false);
			}		
			
			// NONEは発射予兆はない
			if((DRConstant.EnemyForetasteEffect)owner.GunData.ChargeEffect == DRConstant.EnemyForetasteEffect.None)
			{
				// A laser whose ChargeEffect is None still keeps the white line made above; only
				// the bullet warning and the charge SE are skipped.
				return;
			}

			Transform EffectParent  = DRBattleUtility.Inst.RefShotEffectTrans;
			bool IsSpecial = false;
			DRData.DRDataShotBreakableBullet Shot = owner.GunData.Shot as DRData.DRDataShotBreakableBullet;
			if(Shot != null)
			{
				IsSpecial = true;
			}

			// 専用エフェクト
			if(IsSpecial)
			{
				// Breakable-bullet guns use a dedicated effect, type 2 when the bullet is
				// unbreakable and 1 otherwise. Every other shot type uses the effect named by
				// ChargeEffect.
				int EffectType = (Shot != null && Shot.IsUnbreakable) ? 2 : 1;
				owner.ForetasteEffect = DRObjectRecycleManager.Inst.GetEnemySpecialForetasteEffect(EffectType);
				// Setup puts the effect at the parent's origin; the shoot-position step below then
				// moves it onto the enemy.
				owner.ForetasteEffect.Setup(DRTime.Group.EnemyShot, EffectParent, EffectParent.position, EffectParent.rotation);
				owner.ForetasteEffect.Play(false);
			}
			// 共通予兆
			else
			{
				owner.ForetasteEffect = DRObjectRecycleManager.Inst.GetEnemyForetasteEffect((DRConstant.EnemyForetasteEffect)owner.GunData.ChargeEffect);
				owner.ForetasteEffect.Setup(DRTime.Group.EnemyShot, EffectParent, EffectParent.position, EffectParent.rotation);
				owner.ForetasteEffect.Play(false);				
			}

			// モンスター/ボスのなるべく中心を撃つとき.
			DREnemyCtrlBase EnemyCtrl = owner.GetNowEnemyCtrl();
			if (owner.ForetasteEffect != null && EnemyCtrl != null)
			{
				// Places the warning where the enemy's bullets will spawn, in the effect parent's
				// local space.
				owner.ForetasteEffect.MyTransform.localPosition = DRBattleUtility.Inst.CalcCharacterShootPosition(EnemyCtrl, owner.GunData);
			}
			// Plays on the enemy model, and as on the player side only positive ids are kept.
			int SEID = SysGame.Sound.PlaySE("SE_Btl_Skill_Atk_Charge_Laser", owner.EnemyCtrl.RefModelObject);
			if(SEID > 0)
			{
				owner.ShotChargeSEID = SEID;
			}
		}

		/// <summary>
		/// プレイヤー発射予兆位置更新
		/// </summary>
		/// <param name="owner">Owner.</param>
		private void UpdatePlayerForetastePosition(DRShotCtrl owner)
		{
			// プレイヤー以外は戻る
			if (owner.ShotCtrlType != DRConstant.ShotCtrlType.PlayerShotCtrl)
			{
				return;
			}

			// 白線を出すとき
			if(owner.LaserForetasteEffect != null)
			{
				// Uses localPosition under the effect parent, the same position
				// CalcCharacterShootPosition gives the player's bullets.
				owner.LaserForetasteEffect.MyTransform.localPosition = DRBattleUtility.Inst.CalcCharacterShootPosition(owner.PlayerCtrl, owner.GunData);
			}
		}

		/// <summary>
		/// 敵発射予兆位置更新
		/// </summary>
		public void UpdateEnemyForetastePosition(DRShotCtrl owner)
		{
			// エネミー以外は戻る
			if (owner.ShotCtrlType != DRConstant.ShotCtrlType.EnemyShotCtrl)
			{
				// This method is also reached from outside through UpdateEnemyForetaste, so it
				// checks the owner type itself.
				return;
			}

			// モンスター/ボスのなるべく中心を撃つとき.
			if (owner.ForetasteEffect != null)
			{
				owner.ForetasteEffect.MyTransform.localPosition = DRBattleUtility.Inst.CalcCharacterShootPosition(owner.GetNowEnemyCtrl(),owner.GunData);
			}
			if(owner.LaserForetasteEffect != null)
			{
				owner.LaserForetasteEffect.MyTransform.localPosition = DRBattleUtility.Inst.CalcCharacterShootPosition(owner.GetNowEnemyCtrl(),owner.GunData);
			}
		}
	}

	/// <summary>
	/// 連続射撃状態
	/// ※バーストは連射数1が条件
	/// </summary>
	protected class DRRapidFireState : DRState<DRShotCtrl>
	{
		/// <summary>バーストの間隔を管理</summary>
		protected float BurstInterval;
		/// <summary> 現在発射した回数 </summary>
		protected int NowShotCount;
		/// <summary>発射挙動を行うエネミーコントロール</summary>
		protected DREnemyCtrlBase enemyCtrl;

		/// <summary>
		/// 初機化
		/// </summary>
		public DRRapidFireState()
			: base((int)DRConstant.ShotStateType.RapidFire, DRConstant.ShotStateType.RapidFire.ToString())
		{
		}

		/// <summary>
		/// 状態遷移時の初期処理
		/// </summary>
		public override void Enter(DRShotCtrl owner)
		{
			base.Enter(owner);
			// バースト管理数をリセットしておく.
			this.BurstInterval = 0;
			// Both counters restart on every entry. BurstInterval at 0 makes the first
			// ProcRapidShot call fire immediately.
			this.NowShotCount = 0;

            // エネミーの発射をする場合
            if (owner.ShotCtrlType == DRConstant.ShotCtrlType.EnemyShotCtrl)
            {
                enemyCtrl = owner.GetNowEnemyCtrl();
                // Aim is fixed once per entry. None, and any mode not listed, shoot straight;
                // Burst and Shot aim at where the player is at this moment.
                switch(owner.GunData.AimMode)
                {
					// 常に正面
					case DRData.EAimMode.None:default:
						owner.BurstAngle = Quaternion.LookRotation(-Vector3.forward, Vector3.up) * Quaternion.AngleAxis(owner.GunData.Angle, Vector3.up);
						break;
					// プレイヤー目掛けて撃つ
					case DRData.EAimMode.Burst:
					case DRData.EAimMode.Shot:
					{
						// Uses the player's localPosition and the enemy's computed shoot position,
						// both flattened to y = 0.
						Vector3 PlayerPos = DRPlayerManager.Inst.ActivePlayerCtrl.PlayerObjTrans.localPosition;
						Vector3 EnemyPos = DRBattleUtility.Inst.CalcCharacterShootPosition(enemyCtrl, owner.GunData);
						PlayerPos.y = 0;
						EnemyPos.y = 0;
						Vector3 Direction = PlayerPos - EnemyPos;
						owner.BurstAngle = Quaternion.LookRotation(Direction, Vector3.up) * Quaternion.AngleAxis(owner.GunData.Angle, Vector3.up);
						break;
					}
				}
            }

            // ここで構える.
            // １発打って終わる
            if (owner.StateMachine.IsAutoStateChange)
            {

            }
            // 状態が進まないかぎり、何度も発射.
            else
            {
				// この時点でスタンもしているなら撃ってはならない(無限マガジン等)
				bool CanShoot = true;
				// The stun check applies wherever PlayerCtrl is set, so both player and option
				// controllers skip the entry shot while stunned; enemy controllers always fire.
				if(owner.PlayerCtrl != null)
				{
					if(owner.PlayerCtrl.GetIsStunned())
					{
						CanShoot = false;
					}
				}
	            if(CanShoot)
	            {
		            // In this mode the entry shot is the only one the state produces. Update then
		            // only times animations until something else changes the state.
		            ProcRapidShot(owner);
	            }
            }
		}

		/// <summary>
		/// 更新処理
		/// </summary>
		public override void Update(DRShotCtrl owner)
		{
			base.Update(owner);

			// Auto mode fires from the burst timer every frame; manual mode only runs the
			// animation clock.
			if (owner.StateMachine.IsAutoStateChange)
			{
				ProcRapidShot(owner);
			}
			else
			{
				UpdateAnimation(owner);
			}
		}

		/// <summary>
		/// 終了時処理
		/// </summary>
		public override void Exit(DRShotCtrl owner)
		{
			base.Exit(owner);
		}

		/// <summary>
		/// 通常弾を発射
		/// </summary>
		protected void ProcRapidShot(DRShotCtrl owner)
		{
			// コントローラブルフィールドを生成できるときは、撃たない.
			if(owner.IsAbleToCreateControllableField)
			{
				// With a controllable field available nothing happens, not even the timer step, so
				// an auto burst resumes where it stood once the player inputs again.
				return;
			}
			
			// Autoステートチェンジを利用してるエネミーの時
			if(owner.StateMachine.IsAutoStateChange)
			{
				// Manual mode never decrements here, so its BurstInterval is still 0 from Enter
				// and the entry shot always passes the check below.
				this.BurstInterval -= (DRTime.deltaTime[(int)owner.TimeGroup] + owner.GetAndResetAdditionalTimeError());
			}

            // Example in auto mode with BurstCount 3 and BurstInterval 0.1: the first frame fires,
            // the next shots follow about 0.1 s apart, and the call that fires the third sees
            // NowShotCount 3 and finishes the burst.
            if (this.BurstInterval <= 0.0f)
            {
                owner.SaveAdditionalTimeError(this.BurstInterval);

				// Autoステートチェンジを利用してるエネミーの時
				if (owner.StateMachine.IsAutoStateChange)
				{
					// The overshoot is not subtracted from the new interval here; it was stored
					// above and is taken by the next decrement.
					this.BurstInterval = owner.GunData.BurstInterval;
				}

                this.NowShotCount += 1;

                // Any laser warning still held is released as the shot goes out.
                if (owner.LaserForetasteEffect != null)
                {
                    owner.LaserForetasteEffect.Despawn();
                    owner.LaserForetasteEffect = null;
                }

                // プレイヤー発射
                PlayerShot(owner);
                // エネミー発射
                EnemyShot(owner);
				// 補助キャラ発射
				OptionShot(owner);

				// IsFirstShotEnd is set after every shot for player and option controllers.
				if (owner.PlayerCtrl != null)
				{
					owner.PlayerCtrl.IsFirstShotEnd = true;
				}
				
                // 発射回数加算
                owner.NowShotNum += 1;
				// Re-armed after each shot. In auto mode, the animation then plays once the time
				// to the next shot is under 0.15 s.
				owner.IsPlayShotAnim = true;
            }

			// ステートチェンジがエネミーの時はこっちに行く.
			if (owner.StateMachine.IsAutoStateChange)
			{
				// 発射回数が指定された回数になったら
				if (this.NowShotCount >= owner.GunData.BurstCount)
				{
					// 発射回数加算
					owner.FireCount += 1;

					// 終了時の処理諸々.
					FinishedBurst(owner);
				}
				// 射撃アニメーション再生
				else if (owner.IsPlayShotAnim)
				{
					// Passing the time to the next shot means the animation plays only within the
					// last 0.15 s before it.
					owner.PlayShotAnim(BurstInterval);
				}
			}
			// 強制アニメーション再生
			else if (owner.StateMachine.IsForcePlayAnim)
			{
				if (owner.IsPlayShotAnim)
				{
					owner.PlayShotAnim(BurstInterval);
				}
				// Force-play is used up once: the flag is cleared whether or not an animation was
				// armed.
				owner.StateMachine.IsForcePlayAnim = false;
			}
		}

		/// <summary>
		/// 射撃アニメーション通常処理 : 何連射でも使える.
		/// </summary>
		protected void UpdateAnimation(DRShotCtrl owner)
		{
			// Runs the same interval clock as auto mode, but without firing, only to re-arm the
			// shot animation every BurstInterval seconds.
			this.BurstInterval -= (DRTime.deltaTime[(int)owner.TimeGroup] + owner.GetAndResetAdditionalTimeError());

			if (this.BurstInterval <= 0.0f)
			{
				// 超過した分を保存
				owner.SaveAdditionalTimeError(this.BurstInterval);

				this.BurstInterval = owner.GunData.BurstInterval;

				owner.IsPlayShotAnim = true;
			}

			// バースト１で撃ち始めるアニメーション
			if (owner.GunData.BurstCount == 1 && owner.FireCount == 0)
			{
				// アニメーションしないよ
			}
			// 強制アニメーション再生
			else if (owner.StateMachine.IsForcePlayAnim)
			{
				// Forcing zeroes the interval so that PlayShotAnim passes its 0.15 s check, then
				// restores a full interval, so the next regular animation comes one full period
				// later.
				owner.StateMachine.IsForcePlayAnim = false;
				this.BurstInterval = 0;
				if (owner.IsPlayShotAnim)
				{
					owner.PlayShotAnim(this.BurstInterval);
				}
				this.BurstInterval = owner.GunData.BurstInterval;
			}
			// アニメーションさせる
			else if (owner.IsPlayShotAnim)
			{
				owner.PlayShotAnim(this.BurstInterval);
			}
		}
		
		/// <summary>
		/// 終了時の処理諸々.
		/// </summary>
		protected virtual void FinishedBurst(DRShotCtrl owner)
		{
			// Disarmed before leaving, so PlayShotAnim calls in auto-mode ShotInterval do nothing
			// unless the flag is armed again.
			owner.IsPlayShotAnim = false;
			owner.StateMachine.ChangeShotState(owner.StateList[((int)DRConstant.ShotStateType.ShotInterval)]);
		}

		/// <summary>
		/// プレイヤー発射音の決定.
		/// </summary>
		private void PlayPlayerShotSE(DRPlayerCtrl PlayerCtrl, GameObject ShotObj)
		{
			string SELabel = string.Empty;
			
			// Every entry in ChangeGunDataList is checked, and a later match overwrites an earlier
			// label: for [Explosive, Boomerang] the boomerang SE plays.
			if(PlayerCtrl.ChangeGunDataList.Count > 0 && PlayerCtrl.IsShotChange)
			{
				foreach(var GunData in PlayerCtrl.ChangeGunDataList)
				{
					switch(GunData.Shot.Type)
					{
						case DRData.EShotType.Laser: break;
						// ボムラは専用SE
						case DRData.EShotType.Explosive: SELabel = "SE_Btl_LockShot_Fire"; break;
						case DRData.EShotType.Costly: break;
						case DRData.EShotType.Dead: break;
						// ブーメランは専用SE
						case DRData.EShotType.Boomerang: SELabel = "SE_Btl_Boomerang_Fire"; break;
						// ホーミングは専用SE
						case DRData.EShotType.HomingLaser: SELabel = "SE_Btl_Homing"; break;
						case DRData.EShotType.Beat: break;
						case DRData.EShotType.DamageArea: break;
						case DRData.EShotType.Slash: SELabel = "SE_Btl_Shot_Samurai_Slash"; break;
						case DRData.EShotType.ContinuouslySlash: SELabel = "SE_Btl_Shot_Samurai_ContinuoslySlash"; break;
						// サーヴァント専用SE
						case DRData.EShotType.Servant:break;
						// ノーマルショットで一部挙動が異なる場合を考慮
						case DRData.EShotType.Normal:
						{
							// A Normal shot gets its own SE only with the WizardDeathBall effect;
							// other normal shots keep any earlier label.
							DRData.DRDataShotNormal Shot = GunData.Shot as DRData.DRDataShotNormal;
							// 跳ね返る弾SE
							if(Shot != null && Shot.Effect == DRData.EShotNormalEffect.WizardDeathBall)
							{
								SELabel = "SE_Btl_DeathBall_Fire";
							}
							break;
						}
						// エネミー限定
						case DRData.EShotType.SpecialShot : break;
						case DRData.EShotType.ReflectionLaser:
						{
							SELabel = "SE_Btl_ReflectionLaser_Fire";
							break;
						}
						case DRData.EShotType.ContinuityExplosive: break;
						default: break;
					}
				}
			}
			
			// Without a special label the class's normal fire SE is used. Golem is excluded here;
			// PlayFirstRapidShotAction is where this class plays a Golem fire SE.
			if(SELabel == string.Empty)
			{
				// 通常放出
				if(PlayerCtrl.UnitData.Class != DRData.EClass.Golem)
				{
					SELabel = GetNormalShotSELabel(PlayerCtrl.UnitData.Class);
				}
			}
			
			SysGame.Sound.PlaySE(SELabel, ShotObj);
		}

		/// <summary>
		/// エネミー発射音の決定.
		/// </summary>
		private void PlayEnemyShotSE(DRData.EClass Class, GameObject ShotObj)
		{
			// Enemies follow the same rule: Golem gets no per-shot SE here and is handled in
			// PlayFirstRapidShotAction.
			if(Class != DRData.EClass.Golem)
			{
				SysGame.Sound.PlaySE(GetNormalShotSELabel(Class), ShotObj);
			}
		}

		/// <summary>
		/// プレイヤーの通常射撃SE名取得
		/// </summary>
		private string GetNormalShotSELabel(DRData.EClass Class)
		{
			// Builds the label from the class: Knight gives SE_Btl_Shot_Fire_Knight, Demon gets
			// the _Devil suffix, and any unlisted class gets _Default.
			string SELabel = "SE_Btl_Shot_Fire";

			switch(Class)
			{
				case DRData.EClass.Knight: SELabel += "_Knight"; break;
				case DRData.EClass.Ninja: SELabel += "_Ninja"; break;
				case DRData.EClass.Wizard: SELabel += "_Wizard"; break;
				case DRData.EClass.Beast: SELabel += "_Beast"; break;
				case DRData.EClass.Golem: SELabel += "_Golem"; break;
				case DRData.EClass.Dragon: SELabel += "_Dragon"; break;
				case DRData.EClass.Samurai: SELabel += "_Samurai"; break;
				case DRData.EClass.Angel: SELabel += "_Angel"; break;
				case DRData.EClass.Demon: SELabel += "_Devil"; break;
				default: SELabel += "_Default"; break;
			}

			return SELabel;
		}
		
		/// <summary>
		/// プレイヤー発射
		/// </summary>
		private void PlayerShot(DRShotCtrl owner)
		{
			// 発射実行
			if (owner.ShotCtrlType == DRConstant.ShotCtrlType.PlayerShotCtrl)
			{
				// 弾オブジェクトのバインド
				GameObject ShotObj = new GameObject("Shot");
				// Each shot is a new GameObject under the shared shot parent; the components added
				// below give it its behavior.
				ShotObj.transform.parent = DRBattleUtility.Inst.RefShotParentTrans;
				Vector3 StartPosition = DRBattleUtility.Inst.CalcCharacterShootPosition(owner.PlayerCtrl, owner.GunData);
				// Height is forced to the common battle shot height, so player bullets share one
				// plane whatever the shoot position's y.
				StartPosition.y = DRConstant.BattleShotHeight;
				ShotObj.transform.localPosition = StartPosition;
				
				AttachPlayerShotData(owner, ShotObj);
				
				// 発射音
				PlayPlayerShotSE(owner.PlayerCtrl, ShotObj);
				// 発射挙動
				owner.PlayFirstShotAction();
			}
		}

		/// <summary>
		/// エネミー発射
		/// </summary>
		private void EnemyShot(DRShotCtrl owner)
		{
			// エネミー
			if (owner.ShotCtrlType == DRConstant.ShotCtrlType.EnemyShotCtrl)
			{
				// 弾オブジェクトのバインド
				GameObject ShotObj = new GameObject("Shot");
				ShotObj.transform.parent = DRBattleUtility.Inst.RefShotParentTrans;			
				// Enemy bullets keep the shoot position's y, unlike player and option bullets, and
				// use the enemy cached on Enter.
				ShotObj.transform.localPosition = DRBattleUtility.Inst.CalcCharacterShootPosition(this.enemyCtrl, owner.GunData);
	
				AttachEnemyShotData(owner, ShotObj);
				
				// 発射音
				PlayEnemyShotSE(this.enemyCtrl.EnemyUnitData.Class, ShotObj);
				// 発射挙動
				owner.PlayFirstShotAction();
			}
		}
		
		/// <summary>
		/// 補助キャラ発射
		/// </summary>
		private void OptionShot(DRShotCtrl owner)
		{
			// 発射実行
			if (owner.ShotCtrlType == DRConstant.ShotCtrlType.OptionShotCtrl)
			{
				// 弾オブジェクトのバインド
				GameObject ShotObj = new GameObject("Shot");
				ShotObj.transform.parent = DRBattleUtility.Inst.RefShotParentTrans;
				
				// Option shots start from the option object's localPosition at the battle shot
				// height, not from CalcCharacterShootPosition.
				Vector3 StartPosition = owner.OptionObject.OptionObj.transform.localPosition;
				StartPosition.y = DRConstant.BattleShotHeight;
				ShotObj.transform.localPosition = StartPosition;

				AttachPlayerShotData(owner, ShotObj);

				DRPlayerShotBase Shot = ShotObj.GetComponent<DRPlayerShotBase>();
				// The option is passed to the bullet only when a DRPlayerShotBase component was
				// added.
				if(Shot)
				{
					Shot.SetOptionObj(owner.OptionObject);
				}

				// レーザーだけ少し手前から発射
				if(owner.GunData.Shot.Type == DRData.EShotType.Laser)
				{
					// Laser option shots start 1.5 units further along -Z.
					ShotObj.transform.localPosition += new Vector3(0,0,-1.5f);
				}
			}
		}

		/// <summary>
		/// 弾にプレイヤーのデータをアタッチ
		/// </summary>
		protected virtual void AttachPlayerShotData(DRShotCtrl owner, GameObject shotObj)
		{
            // 装備データに基づいて射撃タイプを作成
            switch (owner.GunData.Shot.Type)
            {
				// 通常弾
				case DRData.EShotType.Normal:
				{
                    // Each case adds the bullet component for the gun's shot type, initializes it
                    // from the player and registers it for collision. Types without a case, such
                    // as Costly, Dead, Beat or Servant, add nothing.
                    var weapon = shotObj.AddComponent<DRPlayerNormalShot>();
                    weapon.Init(owner.PlayerCtrl, owner.GunData);
					DRCollisionManager.Inst.AddPlayerShot(weapon, owner.GunData.Shot.Type);
					break;
				}
				// レーザー
				case DRData.EShotType.Laser:
				{
                    var weapon = shotObj.AddComponent<DRPlayerLaserShot>();
                    weapon.Init(owner.PlayerCtrl, owner.GunData);
					DRCollisionManager.Inst.AddPlayerShot(weapon, owner.GunData.Shot.Type);
					break;
				}
				// 爆発
				case DRData.EShotType.Explosive:
				{
					var weapon = shotObj.AddComponent<DRPlayerExplosionShot>();
					weapon.Init(owner.PlayerCtrl, owner.GunData);
					DRCollisionManager.Inst.AddPlayerShot(weapon, owner.GunData.Shot.Type);
					break;
				}
				// ブーメラン
				case DRData.EShotType.Boomerang:
				{
					var weapon = shotObj.AddComponent<DRPlayerBoomerangShot>();
					weapon.Init(owner.PlayerCtrl, owner.GunData);
					DRCollisionManager.Inst.AddPlayerShot(weapon, owner.GunData.Shot.Type);
					break;
				}
				// ホーミングレーザー
				case DRData.EShotType.HomingLaser:
				{
					var weapon = shotObj.AddComponent<DRPlayerHomingLaserShot>();
					weapon.Init(owner.PlayerCtrl, owner.GunData);
					// The direction is chosen before LaserShootNum is incremented, so after setup
					// the first homing shot goes Left, the second Right, and so on.
					SetHomingShotDirection(owner, weapon);
					owner.LaserShootNum++;
                    DRCollisionManager.Inst.AddPlayerShot(weapon, owner.GunData.Shot.Type);
					break;
				}
				// ダメージエリア
				case DRData.EShotType.DamageArea:
				{
					var weapon = shotObj.AddComponent<DRPlayerDamageAreaShot>();
					weapon.Init(owner.PlayerCtrl, owner.GunData);
					DRCollisionManager.Inst.AddPlayerShot(weapon, owner.GunData.Shot.Type);
					break;
				}
				// 連撃斬
				case DRData.EShotType.ContinuouslySlash:
				{
					var weapon = shotObj.AddComponent<DRPlayerContinuouslySlashShot>();
					weapon.Init(owner.PlayerCtrl, owner.GunData);
					DRCollisionManager.Inst.AddPlayerShot(weapon, owner.GunData.Shot.Type);
					break;
				}
				// 奥義・抜刀斬
				case DRData.EShotType.Slash:
				{
					var weapon = shotObj.AddComponent<DRPlayerSlashShot>();
					weapon.Init(owner.PlayerCtrl, owner.GunData);
					DRCollisionManager.Inst.AddPlayerShot(weapon, owner.GunData.Shot.Type);
					break;
				}
				// 反射レーザー
				case DRData.EShotType.ReflectionLaser:
				{
					var weapon = shotObj.AddComponent<DRPlayerReflectShot>();
					weapon.Init(owner.PlayerCtrl, owner.GunData);
					// Reflection shots also advance LaserShootNum, which shifts the Left/Right
					// order of later homing shots.
					owner.LaserShootNum++;
                    DRCollisionManager.Inst.AddPlayerShot(weapon, owner.GunData.Shot.Type);
					break;
				}				
				// 連続爆発
				case DRData.EShotType.ContinuityExplosive:
				{
					var weapon = shotObj.AddComponent<DRPlayerContinuouslyExplosionShot>();
					weapon.Init(owner.PlayerCtrl, owner.GunData);
					DRCollisionManager.Inst.AddPlayerShot(weapon, owner.GunData.Shot.Type);
					break;
				}
            }

			// Done after the switch so any attached DRPlayerShotBase gets the normal-shot flag;
			// nothing is set when no component was added.
			DRPlayerShotBase BaseShot = shotObj.GetComponent<DRPlayerShotBase>();
			if(BaseShot)
			{
				BaseShot.IsNormalShot = owner.IsNormalShotCtrl;
			}
		}

		/// <summary>
		/// 弾にエネミーのデータをアタッチ
		/// </summary>
		protected virtual void AttachEnemyShotData(DRShotCtrl owner, GameObject shotObj)
		{
			// 狙うときは撃つたびに補正角度を取得し直す
			Quaternion FireAngle = owner.BurstAngle;
			// ProcRapidShot increments NowShotCount before EnemyShot runs, so the count is at
			// least 1 here, and Shot mode recomputes the angle for each bullet from its own spawn
			// position.
			if(owner.GunData.AimMode == DRData.EAimMode.Shot && this.NowShotCount > 0)
			{
				Vector3 PlayerPos = DRPlayerManager.Inst.ActivePlayerCtrl.PlayerObjTrans.position;
				Vector3 EnemyPos = shotObj.transform.position;
				PlayerPos.y = 0;
				EnemyPos.y = 0;
				Vector3 Direction = PlayerPos - EnemyPos;
				FireAngle = Quaternion.LookRotation(Direction, Vector3.up) * Quaternion.AngleAxis(owner.GunData.Angle, Vector3.up);
			}

            // 装備データに基づいて射撃タイプを作成
            switch (owner.GunData.Shot.Type)
            {
				// 通常弾
				case DRData.EShotType.Normal:
				{
					var weapon = shotObj.AddComponent<DREnemyNormalShot>();
					weapon.Init(this.enemyCtrl, owner.GunData);
					weapon.FireAngle = FireAngle;
                    DRCollisionManager.Inst.AddEnemyShot(weapon, owner.GunData.Shot.Type);
					break;
				}
				// レーザー
				case DRData.EShotType.Laser:
				{
					var weapon = shotObj.AddComponent<DREnemyLaserShot>();
					weapon.Init(this.enemyCtrl, owner.GunData);
					weapon.SettingLaserForetasteEffect(owner.LaserForetasteEffect);
					// The enemy laser takes ChargeAngle from the warning phase instead of
					// FireAngle, so it fires along the line that was shown.
					weapon.FireAngle = owner.ChargeAngle;
					DRCollisionManager.Inst.AddEnemyShot(weapon, owner.GunData.Shot.Type);
					break;
				}
				// 爆発
				case DRData.EShotType.Explosive:
				{
					var weapon = shotObj.AddComponent<DREnemyExplosionShot>();
					weapon.Init(this.enemyCtrl, owner.GunData);
					weapon.FireAngle = FireAngle;
					DRCollisionManager.Inst.AddEnemyShot(weapon, owner.GunData.Shot.Type);
					break;
				}
				// 特殊なやつ
				case DRData.EShotType.SpecialShot:
				{
					var weapon = shotObj.AddComponent<DREnemySpecialShot>();
					weapon.Init(this.enemyCtrl, owner.GunData);
					weapon.FireAngle = FireAngle;
					DRCollisionManager.Inst.AddEnemyShot(weapon, owner.GunData.Shot.Type);
					break;
				}
            }
		}

		/// <summary>
		/// ホーミングレーザーの射撃方向を設定する.
		/// </summary>
		void SetHomingShotDirection(DRShotCtrl owner, DRPlayerHomingLaserShot Shot)
		{
			// Example: LaserShootNum 0 → Left, 1 → Right, 2 → Left.
			if(owner.LaserShootNum % 2 == 0)
			{
				Shot.ShotDirection = LaserDirection.Left;
			}
			else
			{
				Shot.ShotDirection = LaserDirection.Right;
			}		
		}
	}

	/// <summary>
	/// 射撃間隔状態
	/// </summary>
	protected class DRShotIntervalState : DRState<DRShotCtrl>
	{
		/// <summary>
		/// Seconds left until the next cycle, loaded from GunData.FireInterval on entry.
		/// </summary>
		private float ShotIntervalTime;

		/// <summary>
		/// 初機化
		/// </summary>
		public DRShotIntervalState()
			: base((int)DRConstant.ShotStateType.ShotInterval, DRConstant.ShotStateType.ShotInterval.ToString())
		{
		}

		/// <summary>
		/// 状態遷移時の初期処理
		/// </summary>
		public override void Enter(DRShotCtrl owner)
		{
			base.Enter(owner);
			// Re-arms the once-per-cycle first-shot action for the next cycle.
			owner.IsPlayFirstShotAction = true;
			// １発撃ち切りのタイミング
            if (owner.StateMachine.IsAutoStateChange)
            {
                
            }
            else
            {
				// 発射回数加算
				owner.FireCount += 1;

				// In manual mode the finished cycle is counted just above; auto mode counted it in
				// ProcRapidShot before leaving RapidFire.
				owner.IsPlayShotAnim = false;
			}

			// ファイナルする時
			if(owner.finalFire)
			{
				// With StopFiring(false) pending, the interval is skipped and the machine finishes
				// at once.
				owner.StateMachine.ChangeShotState(owner.StateList[((int)DRConstant.ShotStateType.Finished)]);
				owner.IsFireEnd = true;
			}
			else
			{
				// 発射間隔
				this.ShotIntervalTime = owner.GunData.FireInterval;
				
				// 発射回数が定義されているなら
				if(owner.ShotCtrlType == DRConstant.ShotCtrlType.PlayerShotCtrl)
				{
					// 発射回数がオーバーしていなければ
					if(owner.GunData.FireCount == null || owner.FireCount < owner.GunData.FireCount)
					{
						// The interval animation is armed only for a player who still has cycles
						// left; with no FireCount limit it is always armed.
						owner.IsPlayShotAnim = true;
					}
				}
			}

		}

		/// <summary>
		/// 更新処理
		/// </summary>
		public override void Update(DRShotCtrl owner)
		{
			base.Update(owner);
			ProcShotInterval(owner);
		}
		
		/// <summary>
		/// 射撃間隔通常処理
		/// </summary>
		private void ProcShotInterval(DRShotCtrl owner)
		{
			// Subtracts this frame's time plus any overshoot carried over from RapidFire.
			this.ShotIntervalTime -= (DRTime.deltaTime[(int)owner.TimeGroup] + owner.GetAndResetAdditionalTimeError());

			// プレイヤー発射 : 射撃アニメーションは履歴毎に再生
			// エネミー発射 : 初発のみ射撃アニメーションを再生する
			if(owner.StateMachine.IsAutoStateChange)
			{
				// Auto mode relies on whatever flag state RapidFire left; PlayShotAnim does
				// nothing unless the flag is armed.
				owner.PlayShotAnim(ShotIntervalTime);
			}
			else
			{
				// 空撃ちしないように
				if(owner.NowShotNum == 0)
				{
					// A cycle that produced no shot leaves NowShotNum at 0, which disarms the
					// animation.
					owner.IsPlayShotAnim = false;
				}

				if(owner.IsPlayShotAnim)
				{
					if(ShotIntervalTime <= 0.15f)
					{
						owner.PlayShotAnim(ShotIntervalTime);
						// NowShotNum is reset only when the animation plays, so counted shots
						// carry over until then.
						owner.NowShotNum = 0;						
					}
				}
			}

            // Example: FireInterval 1.0 and a FireCount limit of 3. After the third cycle
            // FireCount is 3, so when the interval runs out the machine goes to Finished instead
            // of ForetasteTime.
            if (this.ShotIntervalTime <= 0.0f)
            {
	            // 超過した分を保存
	            owner.SaveAdditionalTimeError(ShotIntervalTime);
	            // 発射回数が定義されているなら
	            if (owner.GunData.FireCount != null && owner.FireCount >= owner.GunData.FireCount)
	            {
		            owner.StateMachine.ChangeShotState(owner.StateList[((int)DRConstant.ShotStateType.Finished)]);
		            owner.IsFireEnd = true;
		            return;
	            }
	            // Later cycles skip FirstShotTiming, so FirstFireDelay applies only at the start
	            // of a firing sequence.
	            owner.StateMachine.ChangeShotState(owner.StateList[((int)DRConstant.ShotStateType.ForetasteTime)]);
			}
		}
	}

	/// <summary>
	/// 発射待機状態
	/// Previous State : ShotIntervalTime , Finished
	/// </summary>
	protected class DRShotWaitToShootState : DRState<DRShotCtrl>
	{

		/// <summary>
		/// 初機化
		/// </summary>
		public DRShotWaitToShootState()
			: base((int)DRConstant.ShotStateType.WaitToShoot, DRConstant.ShotStateType.WaitToShoot.ToString())
		{
		}

		/// <summary>
		/// 状態遷移時の初期処理
		/// </summary>
		public override void Enter(DRShotCtrl owner)
		{
			base.Enter(owner);
		}

		/// <summary>
		/// 更新処理
		/// </summary>
		public override void Update(DRShotCtrl owner)
		{
			base.Update(owner);

			// ベースの装備すら持っていない
			if (owner.GunData == null)
			{
				// Without gun data the controller stays here and never starts.
				return;
			}

			CheckPlayerShot(owner);
		}

		/// <summary>
		/// 終了時処理
		/// </summary>
		public override void Exit(DRShotCtrl owner)
		{
			base.Exit(owner);
		}

		/// <summary>
		/// プレイヤー発射チェック
		/// </summary>
		private void CheckPlayerShot(DRShotCtrl owner)
		{
			// プレイヤー以外戻る
			if (owner.ShotCtrlType != DRConstant.ShotCtrlType.PlayerShotCtrl && owner.ShotCtrlType != DRConstant.ShotCtrlType.OptionShotCtrl)
			{
				// Enemy controllers never leave this state on their own; they need Fire.
				return;
			}
			
	        // Characterが撃てない動きの時
		    if(!owner.PlayerCtrl.GetCanUseShot())
		    {
		        // While shooting is blocked this check repeats every frame, so firing begins on
		        // the first frame GetCanUseShot returns true.
		        return;
	        }

			// 発射開始
			owner.StateMachine.ChangeShotState(owner.StateList[((int)DRConstant.ShotStateType.FirstShotTiming)]);
		}
	}

	/// <summary>
	/// 発射終了状態
	/// 
	/// ・ 全部の弾丸を撃ち終わったとき
	/// </summary>
	protected class DRShotFinishedState : DRState<DRShotCtrl>
	{
		/// <summary>
		/// 初機化
		/// </summary>
		public DRShotFinishedState()
			: base((int)DRConstant.ShotStateType.Finished, DRConstant.ShotStateType.Finished.ToString())
		{
		}

		/// <summary>
		/// 状態遷移時の初期処理
		/// </summary>
		public override void Enter(DRShotCtrl owner)
		{
			base.Enter(owner);
			// Nothing in this class sets IsFireEnd back to false, so it stays true after this.
			owner.IsFireEnd = true;
		}
	}

    /// <summary> レーザーの射撃方向 </summary>
    public enum LaserDirection
    {
        /// <summary>
        /// Declaration order makes Right 0 and Left 1; this has no bearing on the even/odd mapping
        /// in SetLaserShotDirection.
        /// </summary>
        Right,
        Left,
    }
}
