/*
 * Drives option objects that fire alongside the player. Entering Always clears the option list and
 * waits until the player reports arriving at its forward Z position; one option is then built for
 * each non-null gun set, placed, given a start effect and a plain DRShotCtrl for each gun. Every
 * frame the controller moves the options, either into a Fixed formation beside the player or as
 * Follow options that retrace the player's past turning points. The state updates each option's
 * inner shot controllers with their fire count reset, and OnDisable destroys all option objects.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DRData;

/// <summary>
/// オプション処理
/// </summary>
public class DRShotOptionCtrl : DRShotCtrl
{
	// 気絶生成状態.
	public bool IsPlayerStunned;

	/// <summary>
	/// Option-specific view of GunData.Shot; null if the shot is not option data, which makes
	/// placement a no-op.
	/// </summary>
	public DRData.DRDataShotOption ShotData { get; private set; }

	/// <summary>
	/// One entry per built option, in gun-set order, skipping null gun sets.
	/// </summary>
	public List< ShotOptionObject > ShotObjList { get; private set; }

	/// <summary>
	/// False until the player has arrived at its forward Z position; it gates option creation and
	/// Follow movement.
	/// </summary>
	private bool IsAbleMovePlayer;

	#region メンバー変数

	// オプションをエフェクトが離れる距離
	static float OptionFollowDistance = 1.25f;
	// オプション間隔
	static float OptionFixedDistance = 1.2f;

	/// <summary>
	/// 以前プレイヤーがいたポジション.
	/// Followオプション用
	/// </summary>
	Vector3 BeforePlayerPosition;

	/// <summary>
	/// 現在プレイヤーがいるポジション.
	/// Followオプション用
	/// </summary>
	Vector3 CurrentPlayerPosition;

	#endregion

	#region CacheData

	/// <summary>
	/// One follow tracker per option, matched by index to ShotObjList, created lazily in
	/// SetPosFollow and never shrunk.
	/// </summary>
	private List< OptionFollowData > OptionFollowDataList;

	#endregion

	#region VirtualFunctions

	/// <summary>
	/// 毎フレーム
	/// </summary>
	public override void Update()
	{
		base.Update();

		// オプションの位置決定.
		UpdateOptionPos();
	}

	/// <summary>
	/// 無効化される
	/// </summary>
	public override void OnDisable()
	{
		base.OnDisable();

		// Only the scene objects are destroyed; the list and the inner shot controllers stay.
		foreach( ShotOptionObject Optionobj in ShotObjList )
		{
			if( Optionobj.OptionObj != null )
			{
				UnityEngine.Object.Destroy( Optionobj.OptionObj );
			}
		}
	}

	/// <summary>
	/// ステートの初期化
	/// </summary>
	protected override void InitializeStateMachine()
	{
		// A fresh empty list on every initialisation; DRAlways.Enter also clears it.
		ShotObjList = new List< ShotOptionObject >();

		ShotData = GunData.Shot as DRData.DRDataShotOption;
		// The start below goes through ChangeShotState, which changes state only while
		// IsAutoStateChange is true, and that is set when the machine is first built.
		if( StateMachine == null )
		{
			StateMachine = new DRShotStateMachine(this);
			StateMachine.IsAutoStateChange = true;
			StateList = new List< DRState<DRShotCtrl> >();
			StateList.Add(new DRAlways());;
			StateList.Add(new DRFinished());
		}

		// ステートの開始
		StateMachine.ChangeShotState( StateList[0] );
	}

	#endregion

	#region Functions

	/// <summary>
	/// 発射処理
	/// </summary>
	public override void Fire()
	{ }

	/// <summary>
	/// オプション生成
	/// </summary>
	private GameObject CreateOption()
	{
		GameObject go = new GameObject("Shot");
		go.transform.parent = DRBattleUtility.Inst.RefShotParentTrans;
		go.layer = DRBattleUtility.Inst.RefShotParentTrans.gameObject.layer;

		go.transform.localPosition = this.PlayerCtrl.PlayerObjTrans.localPosition;

		return go;
	}

	/// <summary>
	/// オプションポジション初期化
	/// </summary>
	/// <param name="idx"></param>
	private void InitOptionPos( int idx )
	{
		// Ignores missing option data and an index beyond the built options.
		if( ShotData == null ){ return; }

		if( ShotObjList.Count <= idx ){ return; }

		Transform trans = ShotObjList[idx].MyTrans;

		switch(ShotData.OptionType)
		{
			case DRData.EOptionType.Follow :
			{
				// Moves the option away from the side of x = 0 it spawned on, by 1.25 per rank;
				// for example, idx 1 spawned at x = -0.5 moves right by 2.5 to x = 2.0.
				if( trans.localPosition.x < 0.0f )
				{
					trans.localPosition += new Vector3( (OptionFollowDistance * ( idx + 1 )), 0.0f, 0.0f );
				}
				else
				{
					trans.localPosition += new Vector3( -(OptionFollowDistance * ( idx + 1 )), 0.0f, 0.0f );
				}

				if( ShotObjList[idx].OptionObj != null )
				{
					ShotObjList[idx].MovementTargetX = trans.localPosition.x;	// ターゲット座標はマイポジション
				}
				break;
			}
			case DRData.EOptionType.Fixed :
			{
				// Fixed placement lays out every built option again, not just the one at idx.
				SetPosFixed();
				break;
			}
		}
	}

	/// <summary>
	/// プレイヤーポジションの履歴を【現在の座標】で更新する.
	/// </summary>
	private void ResetPlayerMovementHistory()
	{
		CurrentPlayerPosition = BeforePlayerPosition = this.PlayerCtrl.transform.localPosition;
	}

	/// <summary>
	/// オプション位置の更新
	/// </summary>
	private void UpdateOptionPos()
	{
		if (ShotData == null) { return; }

		switch(ShotData.OptionType)
		{
			case DRData.EOptionType.Follow :
			{
				SetPosFollow();
				break;
			}
			case DRData.EOptionType.Fixed :
			{
				SetPosFixed();
				break;
			}
		}
	}

	private void SetPosFixed()
	{
		for(int i = 0; i < ShotObjList.Count; i++)
		{
			ShotOptionObject ShotObj = ShotObjList[i];

			Vector3 PlayerPos = PlayerCtrl.PlayerObjTrans.localPosition;

			// Options alternate sides in pairs: i / 2 is integer division, so i = 0 and 1 sit 1.2
			// from the player and i = 2 and 3 sit 2.4. Even indexes go left; for example, player x
			// = 3 and i = 2 gives 0.6.
			float x = OptionFixedDistance * ( 1 + i / 2 );

			if ( ( i % 2 ) == 0 )
			{
				x *= -1;
			}

			x += PlayerPos.x;

			// Height is the fixed battle shot height and z tracks the player, so only x varies
			// between options.
			Vector3 TargetPos = new Vector3(
											x,
											DRConstant.BattleShotHeight,
											PlayerPos.z);

			if( ShotObj.OptionObj != null )
			{
				ShotObj.MyTrans.localPosition = TargetPos;	// ターゲット座標はマイポジション
				ShotObj.MovementTargetX = TargetPos.x; // 移動目標を同じに.
			}
		}
	}

	/// <summary>
	/// Follow型オプション
	/// </summary>
	private void SetPosFollow()
	{
		// History shifts on every call, even before the player may move, so the difference below
		// is the x change since the previous call.
		UpdatePlayerPosHistory();

		// プレイヤが動くまで待機.
		if ( IsAbleMovePlayer == false )
		{
			return;
		}

		float diff = CurrentPlayerPosition.x - BeforePlayerPosition.x;
		// The work is done in thousandths of a unit; a movement under 0.001 truncates to 0 and
		// leaves the options where they are this frame.
		int playerMovement = OptionFollowData.GetRatingIntPosition( diff < 0.0f ? -diff : diff );
		if( playerMovement == 0 )
		{
			return;
		}

		//----Follow型オプションの挙動 ここから
		// プレイヤのx座標.
		Vector3 playerPos = this.PlayerCtrl.transform.localPosition;
		int playerPosX = OptionFollowData.GetRatingIntPosition( playerPos.x );

		if ( OptionFollowDataList == null )
		{
			OptionFollowDataList = new List< OptionFollowData >();
		}
		// Adds trackers until the counts match, each seeded with the current player position.
		while ( OptionFollowDataList.Count < ShotObjList.Count  )
		{
			OptionFollowDataList.Add( new OptionFollowData( playerPos ) );
		}


		for( int i = 0; i < ShotObjList.Count; i++)
		{
			// Queues any turn the player just made before this option moves.
			OptionFollowDataList[ i ].UpdateFollowData( playerPos );

			if ( OptionFollowDataList[ i ].NextReturnPositionX == null )
			{
				OptionFollowDataList[ i ].UpdateNextReturnPositionX();
			}

			// Each option travels exactly the distance the player moved, spent along its queue of
			// waypoints.
			int movableDistance = playerMovement;
			while ( movableDistance > 0 )
			{
				// 現在地を取得
				int nowPositionX = OptionFollowData.GetRatingIntPosition( ShotObjList[ i ].MyTrans.localPosition.x );

				Nullable< int > nextPositionX = OptionFollowDataList[ i ].NextReturnPositionX;
				if( nextPositionX != null )
				{
					int nextReturnPositionX = nextPositionX.Value;
					int toNextLength = nextReturnPositionX - nowPositionX;
					int toNextLengthAbs = toNextLength > 0 ? toNextLength : -toNextLength;

					int travelDistance = movableDistance;

					// If the waypoint is closer than the remaining budget, the option stops on it
					// and dequeues the next one. Example: a budget of 300 with a waypoint 120 away
					// moves 120, dequeues, and leaves 180 for the next pass.
					if ( toNextLengthAbs < movableDistance )
					{
						travelDistance = toNextLengthAbs;

						// ストック先をすすめる
						OptionFollowDataList[ i ].UpdateNextReturnPositionX();
					}

					// X可動方向を取得
					float direction = toNextLength > 0 ? 1.0f : -1.0f;
					
					ShotObjList[ i ].MyTrans.localPosition = new Vector3(
						ShotObjList[ i ].MyTrans.localPosition.x + ( direction * OptionFollowData.GetRatingFloatPosition( travelDistance )),
						ShotObjList[ i ].MyTrans.localPosition.y,
						ShotObjList[ i ].MyTrans.localPosition.z
						);
					movableDistance -= travelDistance;
				}
				else
				{
					// 帰る場所が無ければプレイヤに追従.
					int myDirectionX = nowPositionX > playerPosX ? 1 : -1;

					// With no waypoint left, the option snaps to the player's x, offset by 1.25
					// per rank on the side it is already on. Example: player at 2.0, option 0 at
					// 3.0 gives 2000 + 1250, which is x = 3.25. The option then tries to dequeue
					// again.
					int toPlayerDistance = playerPosX + myDirectionX * OptionFollowData.GetRatingIntPosition( OptionFollowDistance) * ( i + 1 );
					ShotObjList[ i ].MyTrans.localPosition = new Vector3(
						OptionFollowData.GetRatingFloatPosition(toPlayerDistance),
						ShotObjList[ i ].MyTrans.localPosition.y,
						ShotObjList[ i ].MyTrans.localPosition.z
						);
					OptionFollowDataList[ i ].UpdateNextReturnPositionX();
					// Ends this option's movement for the frame whether or not a new waypoint was
					// found.
					movableDistance = 0;
					continue;
				}
			}
		}

	}

	/// <summary>
	/// プレイヤの位置を履歴として更新する.
	/// </summary>
	private void UpdatePlayerPosHistory()
	{
		// 現在を以前に.
		BeforePlayerPosition = this.CurrentPlayerPosition;
		// 現在を更新.
		this.CurrentPlayerPosition = this.PlayerCtrl.MyTransform.localPosition;
	}

	/// <summary>
	/// オプションエフェクト生成
	/// </summary>
	/// <param name="ParentObject"></param>
	/// <param name="Type"></param>
	/// <param name="IsSetParent"></param>
	/// <returns></returns>
	private DRRecycleEffect CreateOptionEffect(GameObject ParentObject, EffectType Type, bool IsSetParent = true)
	{
		if( ParentObject == null ) return null;

		// Classes not listed below fall back to the Wizard effects.
		int EffectIdx = (int)OptionEffect.Wizard_Start;

		DRData.EClass Class = PlayerCtrl.UnitData.Class;
		switch(Class)
		{
			case EClass.Knight:
				EffectIdx = (int)OptionEffect.Knight_Start;
				break;
			case EClass.Wizard:
				EffectIdx = (int)OptionEffect.Wizard_Start;
				break;
			case EClass.Ninja:
				EffectIdx = (int)OptionEffect.Ninja_Start;
				break;
			case EClass.Angel:
				EffectIdx = (int)OptionEffect.Angel_Start;
				break;
			case EClass.Demon:
				EffectIdx = (int)OptionEffect.Devil_Start;
				break;
		}
		
		// Each class owns three consecutive entries (start, loop, end), so adding EffectType picks
		// the variant; for example, Ninja_Start 6 plus Effect_Loop 1 gives 7, which is Ninja_Loop.
		EffectIdx += (int)Type;
		
		DRRecycleEffect effect = DRObjectRecycleManager.Inst.GetShotOptionEffect( EffectIdx );
		effect.TimeGroup = DRTime.Group.PlayerShot;
		if(IsSetParent)
			effect.MyTransform.parent = ParentObject.transform;

		// Position and scale are reset after parenting, so a parented effect sits at the option's
		// origin at unit scale.
		effect.MyTransform.localPosition = Vector3.zero;
		effect.MyTransform.localScale = Vector3.one;
		effect.EffectColor = DRUtility.AttributeToColor(ShotData.Element);
		effect.Play(false);
		return effect;
	}

	/// <summary>
	/// キャスト
	/// </summary>
	/// <param name="ctrl"></param>
	/// <returns></returns>
	private static DRShotOptionCtrl CastCtrl(DRShotCtrl ctrl)
	{
		return ctrl as DRShotOptionCtrl;
	}

	/// <summary>
	/// エフェクト終了判定
	/// </summary>
	/// <param name="effect"></param>
	/// <returns></returns>
	private static bool IsEndEffect(DRPooledEffect effect)
	{
		if(effect.ParticleSystems == null)
		{
			return true;
		}
		
		// Any non-null particle system still playing makes the result false.
		bool isEnd = true;
		foreach(ParticleSystem particle in effect.ParticleSystems)
		{
			if(particle == null)
			{
				continue;
			}
			
			if(particle.isPlaying)
			{
				isEnd = false;
			}
		}
		
		return isEnd;
	}

	#endregion

	#region States

	public class ShotOptionObject
	{
		public GameObject OptionObj = null;

		public DROptionShotEffectContainer EffectContainer = null;

		/// <summary>
		/// One controller per gun in this option's gun set, filled in InitOptionObject.
		/// </summary>
		public List< DRShotCtrl > ShotCtrlList = new List<DRShotCtrl>();

		/// <summary>
		/// 移動目標x座標.
		/// </summary>
		public float MovementTargetX;

		public Transform MyTrans = null;

		/// <summary>
		/// 更新処理
		/// </summary>
		public void UpdateMove()
		{
			// Snaps x to the target while keeping y and z.
			MyTrans.localPosition = new Vector3( MovementTargetX, MyTrans.localPosition.y, MyTrans.localPosition.z);
		}
	}

	/// <summary>
	/// Per-option record of the x points where the player turned, replayed in order so a Follow
	/// option retraces the player's path.
	/// </summary>
	private class OptionFollowData
	{
		/// <summary>
		/// 計算に用いる精度.
		/// 1.0f は　小数点以下を計算しないので、パフォーマンス目的で精度を高めています。
		/// </summary>
		public static float POSITION_RATE = 1000.0f;

		/// <summary>
		/// 計算する場合に精度の為に座標を検算する.
		/// </summary>
		public static int GetRatingIntPosition( float value )
		{
			// The cast truncates toward zero: 1.2345 gives 1234, and -0.0009 gives 0.
			return (int)( value * POSITION_RATE );
		}

		/// <summary>
		/// 計算の座標から
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		public static float GetRatingFloatPosition( int value )
		{
			return value / POSITION_RATE;
		}

		/// <summary>
		/// プレイヤが動いた位置を記録しておく.
		/// </summary>
		private Queue< int > PlayerReturnQueueX;

		/// <summary>
		/// SetPosFollow呼び出し直前のプレイヤの位置からの距離.
		/// </summary>
		private int BeforePlayerPositionX;

		/// <summary>
		/// 直前の移動方向
		/// </summary>
		private int BeforeMoveDirectionX;

		/// <summary>
		/// 現在帰投している座標. 帰投し終わったら次の座標に帰投する.
		/// </summary>
		public Nullable< int > NextReturnPositionX { get; private set; }

		/// <summary>
		/// The first return target is the player's x at creation. The initial direction is set to
		/// that x, so its sign acts as the previous direction, and at x = 0 the first movement
		/// never counts as a turn.
		/// </summary>
		public OptionFollowData( Vector3 playerPosition )
		{
			// 次返す座標
			PlayerReturnQueueX = new Queue<int>();

			int posX = GetRatingIntPosition( playerPosition.x );

			NextReturnPositionX = posX;

			// 最初は前回あった位置は(つまり最後にあった位置)
			this.BeforePlayerPositionX = posX;

			// 移動方向＝Ｘポジション　として最初の方向を決める。
			this.BeforeMoveDirectionX = posX;

			// データの一度更新
			UpdateFollowData( playerPosition );
		}

		/// <summary>
		/// オプションの追従を更新する.
		/// 
		/// 一度進んだフィールドに戻ってこう郷した場合、次の一回のみ、
		/// 今まで通過した座標に戻ってくる.
		/// </summary>
		/// <param name="playerPosition"></param>
		public void UpdateFollowData( Vector3 playerPosition )
		{
			// 前回の位置との変化.
			int diff =  GetRatingIntPosition( playerPosition.x ) - BeforePlayerPositionX;
			// A frame with no x change records nothing and keeps the previous direction.
			if ( diff < 0 || 0 < diff )
			{
				// 方向が逆ということは、前回帰る場所から、逆側に動いた場合に該当.
				//			o
				//		←--↑<PastReturn
				//		→--↓<New Jouney
				// ●---o上記方向に進んだ場合の記録.
				int CurrentWayPoint = 0;
				// Opposite signs mean the player turned, and the x it turned at is queued.
				// Example: moving +500 to x = 2000 and then -300 gives a negative product, so 2000
				// is queued.
				if( diff * BeforeMoveDirectionX < 0 )
				{
					// 今回の点を通過してきた場所として入力する
					CurrentWayPoint = BeforePlayerPositionX;

					// 帰投ルートに追加する
					PlayerReturnQueueX.Enqueue( CurrentWayPoint );

				}

				// 前回の移動分を保存しておく.
				BeforeMoveDirectionX = diff;

				// 今回の座標で更新する
				BeforePlayerPositionX = GetRatingIntPosition( playerPosition.x );

			}
		}

		/// <summary>
		/// 次の返す座標をストックに有る座標に更新する.
		/// ストックが無ければ null にする.
		/// </summary>
		public void UpdateNextReturnPositionX()
		{
			// Becomes null when the queue is empty, which switches SetPosFollow to snapping beside
			// the player.
			this.NextReturnPositionX = null;

			if ( PlayerReturnQueueX.Count > 0 )
			{
				this.NextReturnPositionX = PlayerReturnQueueX.Dequeue();
			}
		}
	}


	private class DRAlways : DRState<DRShotCtrl>
	{
		public DRAlways() : base( (int)DRShotCtrl.ShotSate.Always, "Always") {}

		// ローカルのタイム
		private float LocalTime = 0.0f;

		/// <summary>
		/// Cached on Enter; Update does nothing until this is set.
		/// </summary>
		private DRShotOptionCtrl OptionCtrl = null;

		public override void Enter( DRShotCtrl owner )
		{
			base.Enter(owner);

			OptionCtrl = DRShotOptionCtrl.CastCtrl( owner );
			OptionCtrl.ShotData = OptionCtrl.GunData.Shot as DRData.DRDataShotOption;
			OptionCtrl.ShotObjList.Clear();

			// タイマーの更新
			LocalTime = 0.0f;

			OptionCtrl.IsAbleMovePlayer = false;
			// Seeds both history points with the current position, so the first Follow step sees
			// no movement.
			OptionCtrl.ResetPlayerMovementHistory();
		}

		public override void Update( DRShotCtrl owner )
		{
			base.Update(owner);
			if (OptionCtrl == null) { return; }

			if ( OptionCtrl.IsAbleMovePlayer == false)
			{
				// Options are built once, on the first Update after the player arrives; until then
				// the state returns early.
				if ( OptionCtrl.PlayerCtrl.IsArivedForwerdZPos)
				{
					InitOptionObject();
					OptionCtrl.IsAbleMovePlayer = true;
				}
				else
				{
					return;
				}
			}

			foreach( ShotOptionObject Obj in OptionCtrl.ShotObjList )
			{
				// 発動直後はバグるので、Updateの処理をしない
				if ( LocalTime < 0.1f )
				{
					// LocalTime is shared by all options, so during the first 0.1 seconds it
					// advances once per option per frame; with 3 options and a 0.016 delta it
					// gains 0.048 each frame.
					LocalTime += Time.deltaTime;
				}
				else if( Obj.EffectContainer.LoopEffect == null )
				{
					// A loop effect is made once per option, whenever its container has none.
					DRRecycleEffect effect = OptionCtrl.CreateOptionEffect( Obj.OptionObj, EffectType.Effect_Loop, true );
					if( effect != null )
					{
						Obj.EffectContainer.LoopEffect = effect;
					}
				}

				UpdateShotCtrl( Obj );
			}
		}

		private void UpdateShotCtrl( ShotOptionObject Obj )
		{
			foreach(DRShotCtrl ShotCtrl in Obj.ShotCtrlList)
			{
				// Every inner controller is updated every frame, including during the warm-up,
				// with its fire count reset to 0 first.
				ShotCtrl.ResetFireCount(0);
				ShotCtrl.Update();
			}

		}

		/// <summary>
		/// オプションを作成
		/// </summary>
		private void InitOptionObject()
		{
			int OptionCount = 0;

			// Null gun sets are skipped without counting, so OptionCount stays equal to the
			// option's index in ShotObjList.
			foreach(DRData.DRDataGunSet GunSet in OptionCtrl.ShotData.GunSetList)
			{
				if(GunSet == null)
				{
					continue;
				}

				// オブジェクト配列の初期化
				ShotOptionObject Obj = new ShotOptionObject();

				Obj.OptionObj = OptionCtrl.CreateOption();
				Obj.MyTrans = Obj.OptionObj.transform;

				Obj.EffectContainer = Obj.OptionObj.AddComponent< DROptionShotEffectContainer >();

				// Added before InitOptionPos, which reads the option back from ShotObjList by
				// index.
				OptionCtrl.ShotObjList.Add( Obj );

				// オプションポジション
				OptionCtrl.InitOptionPos(OptionCount);

				// エフェクトも作っておく.
				{
					DRRecycleEffect effect = OptionCtrl.CreateOptionEffect( Obj.OptionObj, EffectType.Effect_Start );
					if( effect != null )
					{
						Obj.EffectContainer.StartEffect = effect;
					}

				}

				int GunCount = 0;
				foreach(DRData.DRDataGun Gun in GunSet.GunList)
				{
					DRShotCtrl ShotCtrl;

					ShotCtrl = new DRShotCtrl();
					if ( OptionCtrl != null )
					{
						ShotCtrl.IsNormalShotCtrl = OptionCtrl.IsNormalShotCtrl;
					}


					Obj.ShotCtrlList.Add(ShotCtrl);

					// オプションの場合、レーザーを発射した位置を保存して
					// レーザー発射位置から方向を決める.
					// 「発射タイミングのオプション位置」に依存するバグを回避するためのもの
					ShotCtrl.SetLaserShotDirection(GunCount);

					// The option object is passed in, after the gun's index within the set has
					// been handed to SetLaserShotDirection.
					ShotCtrl.InitializeController( OptionCtrl.PlayerCtrl, Obj, Gun );

					GunCount++;
				}

				OptionCount++;
			}

		}

		public override void Exit( DRShotCtrl owner )
		{
			base.Exit(owner);
		}
	}

	private class DRFinished : DRState<DRShotCtrl>
	{
		public DRFinished() : base( (int)DRShotCtrl.ShotSate.Finish, "Finish") { }

		public override void Enter( DRShotCtrl owner )
		{
			base.Enter( owner );
		}
		
		public override void Update( DRShotCtrl owner )
		{
			base.Update( owner );
		}

		public override void Exit( DRShotCtrl owner )
		{
			base.Exit( owner );
		}
	}

	#endregion

	#region Enums

	/// <summary>
	/// エフェクトの種類
	/// </summary>
	private enum EffectType
	{
		/// <summary>
		/// Offsets added to a class's start index in CreateOptionEffect.
		/// </summary>
		Effect_Start = 0,
		Effect_Loop = 1,
		Effect_End = 2,
	}

	/// <summary>
	/// クラスごとのオプションエフェクト
	/// </summary>
	private enum OptionEffect
	{
		/// <summary>
		/// Each class uses a block of three in start, loop, end order, which the offset arithmetic
		/// in CreateOptionEffect depends on.
		/// </summary>
		Knight_Start = 0,
		Knight_Loop = 1,
		Knight_End = 2,
		Wizard_Start = 3,
		Wizard_Loop = 4,
		Wizard_End = 5,
		Ninja_Start = 6,
		Ninja_Loop = 7,
		Ninja_End = 8,
		Angel_Start = 9,
		Angel_Loop = 10,
		Angel_End = 11,
		Devil_Start = 12,
		Devil_Loop = 13,
		Devil_End = 14,
	}

	#endregion
}
