/*
 * Keeps a player's barrier field alive as a shot controller. Entering the Always state builds a
 * scene object with a DRPlayerFieldShot at the player's position, registers it for collision and
 * starts the looping barrier sound. Each frame, for controllable fields only, Update follows the
 * player's stun state and then sets PlayerCtrl.IsFieldShot from input. SetVisible is where the
 * field's effects and sound volume are hidden, restored or rebuilt, and OnDisable destroys the
 * field object and clears the flag.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DRData;

/// <summary>
/// (ショット制御)フィールドショット制御
/// </summary>
public class DRShotFieldCtrl : DRShotCtrl
{
	/// <summary>
	/// Field-specific view of GunData.Shot, set by the cast in InitializeStateMachine and again on
	/// entering Always; null if the gun's shot is not field data.
	/// </summary>
	public DRData.DRDataShotField ShotData { get; private set; }

	/// <summary>
	/// Copied from ShotData each time CreateField runs.
	/// </summary>
	public DRData.EFieldType FieldType;

	private SphereCollider Collider;

	/// <summary>
	/// フィールド管理オブジェクト
	/// </summary>
	private ShotFieldObject ShotObj = null;

	/// <summary>
	/// 帰属しているレーザーが持つリフレクト＆ホーミングレーザー用のGunDataのリスト.
	/// </summary>
	public List< DRData.DRDataGun > ReflectHomingLaserGunDataList
	{
		get;
		set;
	}

	/// <summary>
	/// 気絶生成状態.
	/// </summary>
	private bool IsStunned;

	/// <summary>
	/// フィールドを消すかどうか.
	/// </summary>
	public bool IsDestroyField { get; set; }

	/// <summary>
	/// 毎フレーム呼ぶ
	/// </summary>
	public override void Update()
	{
		// UpdateCollision runs last, so the flag it sets wins over any value set by SetVisible or
		// CreateField during the stun step in the same frame.
		base.Update();

		UpdateStunned();
		UpdateCollision();
	}

	/// <summary>
	/// 遷移状態の初期化
	/// </summary>
	protected override void InitializeStateMachine()
	{
		ShotData = GunData.Shot as DRDataShotField;

		// The machine and both states are built only on the first call; later calls reuse them and
		// just restart at the first state.
		if( StateMachine == null )
		{
			StateMachine = new DRShotStateMachine(this);
			// Auto mode makes DRShotStateMachine.Update skip the timeline and run only the base
			// update, and lets ChangeShotState through.
			StateMachine.IsAutoStateChange = true;
			StateList = new List< DRState<DRShotCtrl> >();
			// Index 0 is Always and index 1 is Finished, so the ChangeState below enters Always,
			// which builds the field.
			StateList.Add(new DRAlways());;
			StateList.Add(new DRFinished());

		}

		// ステートの開始
		StateMachine.ChangeState(StateList[0]);
	}

	/// <summary>
	/// 非アクティブになるとき
	/// </summary>
	public override void OnDisable()
	{
		base.OnDisable();
		DisableField();
	}

	/// <summary>
	/// ショットオブジェクトの作成
	/// </summary>
	/// <returns></returns>
	private GameObject CreateShotObject()
	{
		GameObject go = new GameObject("Shot");
		go.transform.parent = DRBattleUtility.Inst.RefShotParentTrans;
		go.layer = DRBattleUtility.Inst.RefShotParentTrans.gameObject.layer;

		// Starts at the player object's local position, under the battle's shot parent and on that
		// parent's layer.
		go.transform.localPosition = this.PlayerCtrl.PlayerObjTrans.localPosition;

		return go;
	}

	/// <summary>
	/// フィールド生成処理.
	/// </summary>
	private void CreateField()
	{
		FieldType = ShotData.FieldType;

		// A local that shadows the field; the field is assigned only at the end, after the object,
		// component and collision registration are in place.
		ShotFieldObject ShotObj = new ShotFieldObject();

		ShotObj.FieldObject = this.CreateShotObject();
		ShotObj.FieldShot = ShotObj.FieldObject.AddComponent<DRPlayerFieldShot>();
		ShotObj.FieldShot.FieldCtrl = this;
		// Init runs before registration, because registration reads the component's ShotData.Type.
		ShotObj.FieldShot.Init(PlayerCtrl, GunData);
		DRCollisionManager.Inst.AddPlayerShot(ShotObj.FieldShot, ShotObj.FieldShot.ShotData.Type);

		// 音の再生.
		SysGame.Sound.PlaySE( "SE_Btl_Field_Barrier", ShotObj.FieldObject );

		this.ShotObj = ShotObj;

		// フィールド生成につき、弾以外は当たらないようにする
		SetFieldShotFlag(true);
	}

	/// <summary>
	/// キャスト
	/// </summary>
	/// <param name="ctrl"></param>
	/// <returns></returns>
	private static DRShotFieldCtrl CastCtrl(DRShotCtrl ctrl)
	{
		return ctrl as DRShotFieldCtrl;
	}

	/// <summary>
	/// エフェクト終了判定
	/// </summary>
	/// <param name="effect"></param>
	/// <returns></returns>
	private static bool IsEndEffect(DRRecycleEffect effect)
	{
		// A null effect or a missing particle list counts as finished.
		if(effect == null || effect.ParticleSystems == null)
		{
			return true;
		}
		
		bool isEnd = true;
		// Null systems are skipped, and any system still playing makes the result false; for
		// example, null, stopped and playing gives false.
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

	/// <summary>
	/// フィールド無効化処理
	/// </summary>
	private void DisableField()
	{
		// The scene object is destroyed, but ShotObj still holds the container and its references.
		if( ShotObj.FieldObject != null )
		{
			UnityEngine.Object.Destroy( ShotObj.FieldObject );
		}

		// フィールドショット判定の解除.
		// フィールド外し忘れによるバグ防止
		SetFieldShotFlag(false);

		// 音の停止.
		SysGame.Sound.StopSE( "SE_Btl_Field_Barrier", SysSound.FadeTimeType.None );
	}
	
	/// <summary>
	/// 操作可能なビジュアルの描写設定
	/// </summary>
	/// <param name="IsInput"></param>
	protected override void PlayInputAction(bool IsInput)
	{
		// フィールド以外は操作時の設定をしない.

		if ( ShotData.Type != DRData.EShotType.ControllableField )
		{
			return;
		}
		// Input hides the field and releasing input shows it again.
		SetVisible(!IsInput);
	}

	/// <summary>
	/// 操作可能なフィールドの再生成
	/// </summary>
	private void RefreshControllableField()
	{
		IsDestroyField = false;
		CreateField();
	}

	/// <summary>
	/// 気絶状態の更新
	/// </summary>
	private void UpdateStunned()
	{
		if ( GunData.Shot.Type != DRData.EShotType.ControllableField )
		{
			return;
		}

		// Remembers that a stun happened, so the recovery branch below runs on the first frame the
		// player is no longer stunned.
		if( PlayerCtrl && PlayerCtrl.GetIsStunned() )
		{
			IsStunned = true;
		}

		// On recovery the field is shown again only if it is not flagged for destruction and the
		// player is not inputting; the stun memory is cleared either way.
		if ( IsStunned && PlayerCtrl && !PlayerCtrl.GetIsStunned() )
		{
			if (!IsDestroyField)
			{
				bool IsInputting = DRUtility.IsPlayerInputting();
				if(!IsInputting)
				{
					SetVisible(true);
				}
			}
			IsStunned = false;
		}
	}

	/// <summary>
	/// コリジョン変更
	/// </summary>
	private void UpdateCollision()
	{
		if ( GunData.Shot.Type != DRData.EShotType.ControllableField )
		{
			return;
		}

		// A field flagged for destruction, or a stunned player, never counts as a field shot.
		if (IsDestroyField || PlayerCtrl.GetIsStunned())
		{
			SetFieldShotFlag(false);
			return;
		}

		bool IsInputting = DRUtility.IsPlayerInputting();
		// Otherwise the flag mirrors input: on while idle, off while inputting, matching
		// PlayInputAction hiding the field on input.
		SetFieldShotFlag(!IsInputting);
	}

	#region Functions

	/// <summary>
	/// 発射処理
	/// </summary>
	public override void Fire()
	{ }

	/// <summary>
	/// フィールドのショット判定の変更
	/// </summary>
	/// <param name="IsEnable"></param>
	public void SetFieldShotFlag( bool IsEnable )
	{
		PlayerCtrl.IsFieldShot = IsEnable;
	}

	/// <summary>
	/// ビジュアル表示変更
	/// </summary>
	/// <param name="IsVisible"></param>
	public void SetVisible( bool IsVisible )
	{
		// Nothing to show or hide before the first CreateField.
		if( ShotObj == null )
		{
			return;
		}

		// While the player is stunned, any request, show or hide, disables the field and its shot
		// flag instead.
		if( PlayerCtrl && PlayerCtrl.GetIsStunned() )
		{
			SetFieldShotFlag(false);
			ShotObj.FieldShot.IsEnable = false;
			return;
		}

		if( IsVisible )
		{
			// フィールドエフェクトの戻す
			if( ShotObj.FieldShot != null )
			{
				// Despawning first and then recreating the start and loop effects makes the field
				// replay its opening effect.
				ShotObj.FieldShot.DespawnEffect();
				ShotObj.FieldShot.CreateStartEffect();
				ShotObj.FieldShot.CreateLoopEffect();
			}
			else
			{
				// 復元する.
				RefreshControllableField();
			}

			// 音.
			SysGame.Sound.SetCueVolume( "SE_Btl_Field_Barrier", 1.0f );
		}
		else
		{
			// フィールドエフェクトの取り外し
			if (ShotObj.FieldShot)
			{
				// Only the loop effect stops; the object and component stay, so showing the field
				// again restores effects without rebuilding it.
				ShotObj.FieldShot.StopLoopEffect();
			}

			// 音.
			SysGame.Sound.SetCueVolume( "SE_Btl_Field_Barrier", 0.0f );
		}

		// A field flagged for destruction keeps its current enable state.
		if(!IsDestroyField)
		{
			ShotObj.FieldShot.IsEnable = IsVisible;	
		}	
	}

	#endregion

	#region States

	/// <summary>
	/// フィールド管理データ
	/// </summary>
	public class ShotFieldObject
	{
		public GameObject FieldObject;

		public DRPlayerFieldShot FieldShot;
	}

	private class DRAlways : DRState<DRShotCtrl>
	{
		public DRAlways() : base( (int)DRShotCtrl.ShotSate.Always, "Always" ) { }

		public override void Enter( DRShotCtrl owner )
		{
			base.Enter( owner );

			DRShotFieldCtrl Ctrl = DRShotFieldCtrl.CastCtrl( owner );
			// ShotData is re-read, then a new field object is built on every entry into Always.
			Ctrl.ShotData = Ctrl.GunData.Shot as DRData.DRDataShotField;
			Ctrl.CreateField();
		}
		public override void Update( DRShotCtrl owner )
		{
			base.Update( owner );

			DRShotFieldCtrl Ctrl = DRShotFieldCtrl.CastCtrl( owner );
			if( Ctrl == null ) { return; }

			if( Ctrl.ShotObj == null ) { return; }
		}

		public override void Exit( DRShotCtrl owner )
		{
			base.Exit( owner );
		}
	}

	private class DRFinished : DRState<DRShotCtrl>
	{
		public DRFinished() : base( (int)DRShotCtrl.ShotSate.Finish, "Finish" ) { }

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
}
