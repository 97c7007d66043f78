/*
 * Moves a dropped item every physics step through a state machine with four reusable states. A
 * launch state throws the item forward and lets it fall back. An auto state leaves the position
 * alone. A fever state steers toward the active player, and a homing state accelerates into that
 * player. The Setting methods pick the starting state from the kind of drop being set up, and the
 * states hand over to Homing when their own conditions are met. All states share _nowMoveVec and
 * the item transform, so Homing starts from the motion left by the state before it. An item that
 * leaves the play area ends through ItemCreate.UseEnd, so SetItemCreate has to run before movement
 * begins.
 */
using UnityEngine;
using System.Collections.Generic;

	public class DRItemMoveComp : DRItemCompBase
{
	private DRStateMachine<DRItemMoveComp>			StateMachine;
	private List<DRState<DRItemMoveComp>>			StateList;
	/// <summary>
	/// Motion shared between states. In the launch state it is a velocity in units per second.
	/// After Fever or Homing write it, it is the displacement for one step.
	/// </summary>
	private Vector3									_nowMoveVec = Vector3.zero;
	/// <summary>
	/// Compared against a squared distance and scaled by the drop's HomingRangeRate, so with a rate
	/// of 1 homing begins inside a distance of 5.
	/// </summary>
	private float									AbsorbItemRange = 25.0f;
	/// <summary>
	/// Cleared for skill drops launched after fever has been caught, set again when a FromTheStart
	/// drop switches to Homing, and reset by Setup.
	/// </summary>
	private bool									_isAbleToGetItem = true;

	public static bool IsDebugHomingGold = true;

#region Property
	// オペレータのUnit2D座標を取得
	public Vector3 GetUnitTarget2DPos
	{
		get;
		protected set;
	}

	//CurrentState
	public DRConstant.ItemMoveState MoveState { get { return (DRConstant.ItemMoveState)this.StateMachine.StateCurrent.ID; } }
	//Move対象
	public DRPlayerCtrl MoveTargetPlayerCtrl
	{
		// Only Homing and Fever have a player to move toward, so every other state yields null.
		get
		{
			var currentState = this.StateMachine.StateCurrent;
			switch ((DRConstant.ItemMoveState)currentState.ID)
			{
			case DRConstant.ItemMoveState.Homing:
				return (currentState as DRStateHoming).TargetPlayer;
			case DRConstant.ItemMoveState.Fever:
				return (currentState as DRStateFever).ActivePlayer;
			}
			return null;
		}
	}

	public bool IsAbleToGetItem
	{
		get
		{
			return _isAbleToGetItem;
		}
		set
		{
			_isAbleToGetItem = value;
		}
	}

	public DRItemCreateComp ItemCreate
	{
		get;
		set;
	}

#endregion

#region Initialize
	/// <summary>
	/// Builds the machine and its states only once, so Start and every Setting method can call it
	/// in any order. States are fetched by casting DRConstant.ItemState to a list index, so this
	/// insertion order (Voluntarily, Auto, Fever, Homing) must match those enum values.
	/// </summary>
	private void InitializeStateMachine ()
	{
		if ( StateMachine == null )
		{
			//StateMachine初期化
			StateMachine = new DRStateMachine<DRItemMoveComp>( this );
			//Stateリストの作成
			StateList = new List<DRState<DRItemMoveComp>>();
			StateList.Add( new DRStateVoluntarily() );
			StateList.Add( new DRStateAuto() );
			StateList.Add( new DRStateFever() );
			StateList.Add( new DRStateHoming() );
		}
	}

	// Use this for initialization
	protected override void Start() 
	{
		base.Start();
		InitializeStateMachine();
	}
#endregion

	/// <summary>
	/// ホーミングに切り替える
	/// </summary>
	public void SettingHoming()
	{
		// Items in the Auto state ignore homing requests; any other state switches to Homing. The
		// state machine must already exist, which means Start or a Setting method has run.
		if (this.StateMachine.StateCurrent is DRStateAuto)
			return;

		//ホーミングに切り替え
		this.StateMachine.ChangeState(this.StateList[(int)DRConstant.ItemState.Homing]);
	}
	/// <summary>
	/// FixedUpdate
	/// </summary>
	void FixedUpdate()
	{
		// Skips steps until Start or a Setting method has created the state machine.
		if ( StateMachine != null )
		{
			//StateMachine更新
			StateMachine.Update();
		}
	}

#region Setting
	public override void SettingItemMaster ( DRData.DRDataDrop master )
	{
		base.SettingItemMaster( master );
		
		InitializeStateMachine();

		// Item drops start in the launch state, whose Enter picks the spawn point and the first
		// velocity.
		DRStateVoluntarily state = this.StateList[(int)(DRConstant.ItemState.Voluntarily)] as DRStateVoluntarily;
		this.StateMachine.ChangeState( state );
	}
	/// <summary>
	/// 敵がアイテムドロップしたときの情報を登録
	/// </summary>
	/// <param name="dropUnitData"></param>
	public override void SettingUnitMaster ( DRBattleDropUnitData dropUnitData )
	{
		base.SettingUnitMaster( dropUnitData );
		
		InitializeStateMachine();

		// Unit, equipment and reward drops use Auto, which does not move the item.
		this.StateMachine.ChangeState( this.StateList[(int)(DRConstant.ItemState.Auto)] );
	}
	public override void SettingEquipMaster ( DRData.DRDataEquipment dropEquipData )
	{
		base.SettingEquipMaster( dropEquipData );
		
		InitializeStateMachine();
		
		this.StateMachine.ChangeState( this.StateList[(int)(DRConstant.ItemState.Auto)] );
	}
	public override void SettingRewardMaster ( DRData.DRDataRewardSet dropRewardData )
	{
		base.SettingRewardMaster( dropRewardData );

		InitializeStateMachine();

		this.StateMachine.ChangeState( this.StateList[ (int)( DRConstant.ItemState.Auto ) ] );
	}
	public override void SettingFever()
	{
		base.SettingFever();

		InitializeStateMachine();

		// Fever drops steer toward a player, or go straight to Homing if fever was already caught.
		this.StateMachine.ChangeState( this.StateList[ (int)( DRConstant.ItemState.Fever ) ] );
	}
	public override void Setup()
	{
		base.Setup();
		// Clears leftover motion and re-enables pickup, so a reused item does not carry the
		// previous velocity or pickup block.
		_nowMoveVec				= Vector3.zero;
		_isAbleToGetItem		= true;
	}

	public void SetItemCreate( DRItemCreateComp create )
	{
		this.ItemCreate = create;
	}
#endregion

	/// <summary>
	/// ホーミング中に範囲外へ出たか
	/// </summary>
	private bool IsCanUseEndForHoming( Vector3 pos )
	{
		// Homing bounds: at or below z -16, or at or beyond 20 on either side in x.
		return pos.z <= -16.0f || pos.x <= -20.0f || 20.0f <= pos.x;
	}

#region State
	/// <summary>
	/// 任意移動ステート
	/// </summary>
	private class DRStateVoluntarily : DRState<DRItemMoveComp>
	{
		private const float HomingSpeedScale = 2.0f;
		private const float HomingGravityScale = 0.8f;

		/// <summary>
		/// Widens only the sideways launch speed of FromTheStart drops; for example, an x of 3
		/// becomes 4.5.
		/// </summary>
		private readonly Vector3 HomingInitialFactor = new Vector3(1.5f, 1.0f, 1.0f);

		private Vector3			_startPosition;
		/// <summary>
		/// Z threshold that hands a FromTheStart drop to Homing once the item crosses it downward.
		/// It stays null until the item starts falling back.
		/// </summary>
		private float? _startHomingBelowZ = null;
		private float			_maxSpeed;
		private float			_gravity;

		/// <summary>
		/// 敵に向かって放射状に飛び出してからホーミング
		/// </summary>
		private bool _pendingGoldMoveHoming;

		/// <summary>
		/// Refreshed every step, so the FromTheMiddle range check follows player switches.
		/// </summary>
		public DRPlayerCtrl ActivePlayer;

		public DRStateVoluntarily() : base((int)DRConstant.ItemState.Voluntarily, DRConstant.ItemState.Voluntarily.ToString()) 
		{
			
		}
		
		public override void Enter( DRItemMoveComp owner )
		{
			base.Enter( owner );

			// Spawns at the dropper's position while the dropper still exists; otherwise the item
			// keeps its current position.
			if (owner.Owner)
			{
				this._startPosition = owner.Owner.MyTransform.localPosition;
			}
			else
			{
				// アイテムの表示が手動で消された(=Cleanup)
				this._startPosition = owner._myTransform.localPosition;
			}
			this._startHomingBelowZ = null;
			owner._myTransform.localPosition = this._startPosition;
			this._pendingGoldMoveHoming = false;

			// After fever has been caught, non-skill drops skip the launch and home at once. Skill
			// drops still launch but cannot be picked up.
			if (owner.RefItemMaster.Type != DRData.EDropType.Skill)
			{
				if (owner.PlayerManager.CatchedFever)
				{
					owner.StateMachine.ChangeState(owner.StateList[(int)DRConstant.ItemState.Homing]);
					return;
				}
			}
			else
			{
				// スキル菌を引き寄せられるのはフィーバー後
				if (owner.PlayerManager.CatchedFever)
					owner.IsAbleToGetItem = false;
			}

			// Launch velocity with x in [-4, 4] and z in [10, 15], pushing the item forward in +z.
			owner._nowMoveVec = new Vector3( Random.Range( -4.0f, 4.0f ), 0.0f, 10.0f + Random.Range( 0.0f, 5.0f ) );

			switch (owner.RefItemMaster.HomingType)
			{
			// FromTheStart launches faster and falls harder: gravity is -0.32 per step, or -0.56
			// for ComboShot. The other homing types use 15 and -0.4.
			case DRData.EHomingType.FromTheStart:
				this._maxSpeed = 30.0f;
				this._gravity = -0.320000f;
				if (owner.RefItemMaster.Type == DRData.EDropType.ComboShot)
				{
					this._gravity *= 1.75f;
				}
				owner._nowMoveVec = Vector3.Scale(owner._nowMoveVec, this.HomingInitialFactor);
				break;
			case DRData.EHomingType.FromTheMiddle:
			case DRData.EHomingType.NotHoming:
				this._maxSpeed = 15.0f;
				this._gravity = -0.4f;
				break;
			}
		}
		/// <summary>
		/// 更新
		/// </summary>
		public override void Update( DRItemMoveComp owner )
		{
			base.Update( owner );

			ActivePlayer = owner.PlayerManager.ActivePlayerCtrl;

			VoluntarilyMove( owner );
			switch (owner.RefItemMaster.HomingType)
			{
			case DRData.EHomingType.FromTheStart:
				// On the first step the item moves backward in z, records the midpoint between the
				// spawn z and the current peak z; for example, spawn 0 and peak 12 give 6. From
				// the next step on, dropping below that midpoint enables pickup and starts homing.
				if (!this._startHomingBelowZ.HasValue && owner._nowMoveVec.z < 0.0f)
				{
					this._startHomingBelowZ = (owner._myTransform.localPosition.z - this._startPosition.z) * 0.5f + this._startPosition.z;
				}
				else if (this._startHomingBelowZ.HasValue && this._startHomingBelowZ.HasValue && owner._myTransform.localPosition.z < this._startHomingBelowZ.Value)
				{
					owner.IsAbleToGetItem = true;
					owner.StateMachine.ChangeState(owner.StateList[(int)DRConstant.ItemState.Homing]);
				}
				break;
			case DRData.EHomingType.FromTheMiddle:
				{
					// With no active player there is nothing to measure range against.
					if (ActivePlayer == null)
						break;
					var changeHoming = false;
					// A pending item came into range while still moving forward, so it starts
					// homing as soon as its z velocity turns negative, whatever the distance is by
					// then.
					if (this._pendingGoldMoveHoming)
					{
						if(owner._nowMoveVec.z < 0.0f)
							changeHoming = true;
					}
					else
					{
						var toPlayer = ActivePlayer.MyTransform.localPosition - owner.MyTransform.localPosition;
						// Returns while the player is ahead of the item in z, so only items level
						// with or beyond the player's z can be pulled in.
						if (0.0f < toPlayer.z)
							return;
						// Example: with a range of 25 and a rate of 2, the player must be within
						// about 7.07 units (the square root of 50). An item that is still rising
						// is marked pending instead of homing at once.
						if (toPlayer.sqrMagnitude < owner.AbsorbItemRange * owner.RefItemMaster.HomingRangeRate)
						{
							if (owner._nowMoveVec.z < 0.0f)
								changeHoming = true;
							else
								this._pendingGoldMoveHoming = true;
						}
					}
					if(changeHoming)
						owner.StateMachine.ChangeState(owner.StateList[(int)DRConstant.ItemState.Homing]);
				}
				break;
			case DRData.EHomingType.NotHoming:
				break;
			}
		}
		/// <summary>
		/// 終了処理
		/// </summary>
		public override void Exit( DRItemMoveComp owner )
		{
			base.Exit( owner );
		}

		protected void VoluntarilyMove( DRItemMoveComp owner )
		{
			// Every change in this step scales with the Item time scale, so a scale of 0 freezes
			// both the position and the velocity.
			float scale = DRTime.GetTimeScale(DRTime.Group.Item);
			float deltaTime = scale * Time.fixedDeltaTime;
			// Sideways drift decays by 1% per step at scale 1, and by a factor of 0.99^scale at
			// other scales.
			owner._nowMoveVec.x *= Mathf.Pow(0.99f, scale);
			// Gravity is applied per step, not per second. With -0.4, a z velocity of 12 turns
			// negative at about the 31st step.
			owner._nowMoveVec.z += scale * this._gravity;
			owner._nowMoveVec.z = Mathf.Clamp(owner._nowMoveVec.z, -this._maxSpeed, +this._maxSpeed);
			Vector3 move = owner._nowMoveVec * deltaTime;
			Vector3 newItemPos = owner._myTransform.localPosition + move;
			// Motion is flattened onto the x-z plane and kept within 5 units of centre sideways.
			newItemPos.y = 0.0f;
			newItemPos.x = Mathf.Clamp(newItemPos.x, -5.0f, +5.0f);
			owner._myTransform.localPosition = newItemPos;

			// Falling past the back edge ends the item.
			if( owner._myTransform.localPosition.z <= -16.0f )
			{
				owner.ItemCreate.UseEnd();
			}
		}
	}

	/// <summary>
	/// 自動移動ステート
	/// </summary>
	private class DRStateAuto : DRState<DRItemMoveComp>
	{
		// 自動移動状態
		protected DRConstant.AutoAndFeverItemState		MoveState;

		/// <summary>
		/// 初期化
		/// </summary>
		public DRStateAuto() : base( (int)( DRConstant.ItemState.Auto ), DRConstant.ItemState.Auto.ToString() )
		{
		}
		/// <summary>
		/// 開始処理
		/// </summary>
		public override void Enter( DRItemMoveComp owner )
		{
			// Every hook of this state only defers to the base state, so an Auto item holds its
			// position as far as this component is concerned.
			base.Enter( owner );
		}
		/// <summary>
		/// 更新
		/// </summary>
		public override void Update( DRItemMoveComp owner )
		{
			base.Update( owner );

		}
		/// <summary>
		/// 終了処理
		/// </summary>
		public override void Exit( DRItemMoveComp owner )
		{
			base.Exit( owner );
		}
	}

	/// <summary>
	/// フィーバーステート
	/// </summary>
	private class DRStateFever : DRState<DRItemMoveComp>
	{
		// アイテムのフィーバー状態の飛び方の速さ最大
		private const float ItemFeverSpeedMax = 15.0f;
		// アイテムが曲がるフレームあたりの度数の最大
		private const float ItemFeverRotationMax = 360.0f;

		/// <summary>
		/// 進行方向
		/// </summary>
		protected Vector3 DirVec;
		public DRPlayerCtrl ActivePlayer;

		/// <summary>
		/// 回転方向
		/// </summary>
		protected float RandReg;

		/// <summary>
		/// 初期化
		/// </summary>
		public DRStateFever() : base( (int)( DRConstant.ItemState.Fever ), DRConstant.ItemState.Fever.ToString() )
		{
		}
		/// <summary>
		/// 開始処理
		/// </summary>
		public override void Enter( DRItemMoveComp owner )
		{
			base.Enter( owner );
			// Starts from the dropper's position while the dropper exists; otherwise the item
			// stays where it is.
			if (owner.Owner)
			{
				owner.MyTransform.localPosition = owner.Owner.MyTransform.localPosition;
			}

			// スキル菌をすでにとっていたらホーミング
			if ( owner.PlayerManager.CatchedFever )
			{
				// Once fever has been caught, steering is skipped and the item homes directly.
				owner.StateMachine.ChangeState( owner.StateList[ (int)( DRConstant.ItemState.Homing ) ] );
				return;
			}

			// The heading angle lies between 0.4π and 0.6π radians (72° to 108°), so the item sets
			// off mostly forward in +z with a slight sideways lean.
			RandReg		    = Random.Range( 0.4f * Mathf.PI, 0.6f * Mathf.PI ); 
			DirVec.z		= Mathf.Sin( RandReg );
			DirVec.x		= Mathf.Cos( RandReg );
			DirVec			= Vector3.Normalize( DirVec );

			// Falls back to the previous active player, then to the first party member, so Update
			// has a target even when no player is active.
			ActivePlayer    = owner.PlayerManager.ActivePlayerCtrl ?? owner.PlayerManager.ActivePlayerCtrlPrev ?? owner.PlayerManager.RefPlayerCtrls[ 0 ];
		}

		public override void Update( DRItemMoveComp owner )
		{
			base.Update( owner );

			var deltaTime = DRTime.GetTimeScale(DRTime.Group.Item) * Time.fixedDeltaTime;

			Vector3			targetVec		= Vector3.Normalize( ActivePlayer.MyTransform.localPosition - owner.MyTransform.localPosition );
			float		    dot				= Vector3.Dot( DirVec, targetVec );
			Vector3			cross			= Vector3.Cross( DirVec, targetVec );
			// dot is rescaled to 1 - cos(angle), so 0 means aligned and 2 means opposite; theta
			// uses the same scale for the largest turn allowed this step.
			dot								= -1.0f * dot + 1.0f;
			//方向転換の角度 *Timeで、フレーム毎の回転量を補間
			float			theta			= Mathf.Cos( 36.0f * deltaTime );
			theta							= -1.0f * theta + 1.0f;

			// Example at a deltaTime of 0.02: Mathf.Cos takes radians, so theta = 1 - cos(0.72) ≈
			// 0.25, an angle of about 41°. An item further off course than that turns 7.2° this
			// step toward the side given by cross.y; a closer item snaps straight onto the target.
			if ( theta < dot )
			{
				float			turnSign			= ( cross.y < 0 ) ? -1.0f : 1.0f;
				DirVec						= Quaternion.Euler( 0, ItemFeverRotationMax * turnSign * deltaTime, 0 ) * DirVec;
			}
			else
			{
				DirVec						= targetVec;
			}

			// Here _nowMoveVec becomes the step displacement at 15 units per second, and Homing
			// later reads it as its starting speed.
			owner._nowMoveVec								= DirVec * ItemFeverSpeedMax * deltaTime;
			owner._myTransform.localPosition					= owner._nowMoveVec + owner.MyTransform.localPosition;
		}

		/// <summary>
		/// 終了処理
		/// </summary>
		public override void Exit( DRItemMoveComp owner )
		{
			base.Exit( owner );
		}
	}

	/// <summary>
	/// ホーミングステート
	/// </summary>
	private class DRStateHoming : DRState<DRItemMoveComp>
	{
		/// <summary>
		/// Speed added per second of scaled time.
		/// </summary>
		const float ACCELERATION = 1.0f;
		public DRPlayerCtrl TargetPlayer;
		private float _moveSpeed;

		/// <summary>
		/// 初期化
		/// </summary>
		public DRStateHoming() : base( (int)( DRConstant.ItemState.Homing ), DRConstant.ItemState.Homing.ToString() )
		{
		}
		/// <summary>
		/// 開始処理
		/// </summary>
		public override void Enter( DRItemMoveComp owner )
		{
			base.Enter( owner );

			TargetPlayer    = owner.PlayerManager.ActivePlayerCtrl;

			// Starting speed per step, taken from the previous state's motion. A launch velocity
			// of magnitude 15 at a 0.02 fixed step gives 0.3.
			_moveSpeed = Vector3.Distance(owner._nowMoveVec, Vector3.zero) * Time.fixedDeltaTime;
		}

		/// <summary>
		/// 更新
		/// </summary>
		public override void Update( DRItemMoveComp owner )
		{
			base.Update( owner );

			// Retargets to whichever player is active now, which may be none.
			CheckChangeTarget( owner );

			// ターゲットいない時はホーミング無し
			if( TargetPlayer == null )
			{
				return;
			}

			var deltaTime = DRTime.GetTimeScale(DRTime.Group.Item) * Time.fixedDeltaTime;

			//一時停止時に速度が０にならない場合（静止しているようにみせるように）
			if( 0.0f == deltaTime )
			{
				return;
			}

			// Example at scale 1 and a 0.02 step: a starting speed of 0.3 grows by 0.02 each step.
			_moveSpeed += ACCELERATION * deltaTime;
			// Speed is kept at normal time scale; the distance for this step is scaled by the
			// time scale, and both are clamped to ±40 per step.
			_moveSpeed = Mathf.Clamp(_moveSpeed, -40.0f, +40.0f);
			float stepSpeed = Mathf.Clamp(_moveSpeed * DRTime.GetTimeScale(DRTime.Group.Item), -40.0f, +40.0f);

			// 位置情報 X,Y,Z
			Vector3 Pos = TargetPlayer.MyTransform.localPosition;
			Vector3 farVec = Pos - owner._myTransform.localPosition;
			Vector3 targetDir = Vector3.Normalize( farVec );

			//目指す場所と現在位置の距離
			float		sqrLen						= Vector3.SqrMagnitude( farVec - Vector3.zero );

			// Within one step of the player, the item is placed exactly on the player, so it does
			// not overshoot. In that case _nowMoveVec keeps its previous value.
			if ( sqrLen < stepSpeed * stepSpeed )
			{
				owner._myTransform.localPosition			= TargetPlayer.MyTransform.localPosition;
			}
			else
			{
				owner._nowMoveVec						= targetDir * stepSpeed;
				owner._myTransform.localPosition			= owner._nowMoveVec + owner._myTransform.localPosition;
			}

			// Items outside the homing bounds are ended.
			if( owner.IsCanUseEndForHoming( owner._myTransform.localPosition ) )
			{
				owner.ItemCreate.UseEnd();
			}
		}

		public override void Exit( DRItemMoveComp owner )
		{
			base.Exit(owner);
		}
		private bool CheckChangeTarget( DRItemMoveComp owner )
		{
			// Returns whether the target changed.
			if( TargetPlayer != owner.PlayerManager.ActivePlayerCtrl )
			{
				TargetPlayer = owner.PlayerManager.ActivePlayerCtrl;
				return true;
			}

			return false;
		}
	}
#endregion
}
