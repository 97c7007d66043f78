/*
 * A plain class, ticked by its owning character controller, that picks and plays legacy Animation
 * clips for a player or an enemy and arbitrates between three priority levels. PlayAnim plays the
 * normal, low-priority clip; while a high-priority clip runs, it only records the request in
 * LowPriorityCurrentType. PlayHighPriorityAnim and PlayMostPriorityAnim play over that clip.
 * Update checks each frame whether they have ended and, if so, cross-fades back to the recorded
 * clip. Clip names are built from skeleton ID, class, weapon type and animation type, so Init must
 * run before any play call. A temporary half-speed mode is also counted down in Update.
 */
using UnityEngine;

public class DRCharacterAnimationCtrl 
{
	protected DRConstant.AnimType LowPriorityCurrentType = DRConstant.AnimType.Noting;	// 実行中かどうかに関わらず、行いたかったアニメーション　現在コンティニューカットインでのみ使用
	int SkeletonID																= 0;	// モデルのスケルトンID
	/// <summary>
	/// Set per clip type by SetAnimCrossStartTime and added to the state's time, so a clip counts
	/// as finished this many seconds before its real end.
	/// </summary>
	float AnimCrossStartTime													= 0.0f;	// クロスフェード開始後にendtimeが一定時間過ぎていたらアニメーションの終了と判定
	/// <summary>
	/// Backing value multiplied by PlaySpeed to get each AnimationState's speed.
	/// </summary>
	float _playSpeedScale = 1f;

	#region プロパティ
	// 所持クラス
	public DRCharacterCtrlBase OwnerCtrl
	{
		get;
		protected set;
	}
	// プレイヤーが使用するクラスの種類
	public DRData.EClass ClassType
	{
		get;
		protected set;
	}
	// 敵ユニットのサイズ
	public DRData.EUnitSize UnitSize
	{
		get;
		protected set;
	}
	// 現在の状態
	public DRConstant.AnimType CurrentType
	{
		get;
		protected set;
	}
	// 優先度が高い場合の現在の状態
	public DRConstant.AnimType HighPriorityCurrentType
	{
		get;
		protected set;
	}
	// アニメーション再生速度を変えるアニメーションが指定された時間だけ動いているか
	public bool IsWhileDelayCoroutine
	{
		get;
		protected set;
	}
	// アニメーション速度  1.0 = ノーマル  0.0 = 停止
	public float PlaySpeed
	{
		get;
		set;
	}
	// アニメーション再生速度が変化する時間を制御する変数
	public float DelayCoroutineTime
	{
		get;
		protected set;
	}
	// 今が高い優先度のアニメーションかどうか(クリティカル中や、ジェムのカットインを同時に行う
	public bool IsMostPriority
	{
		get;
		protected set;
	}
	// アニメーションの再生速度
	public float PlaySpeedScale
	{
		get
		{
			return _playSpeedScale;
		}
		set
		{
			// An unchanged value returns early. Otherwise every AnimationState gets scale ×
			// PlaySpeed, e.g. a scale of 2 with PlaySpeed 0.5 gives speed 1. This needs an
			// Animation to be found under the owner.
			if( _playSpeedScale == value ) return;

			_playSpeedScale = value;
			foreach( AnimationState state in RefAnim )
			{
				state.speed = _playSpeedScale * this.PlaySpeed;
			}
		}
	}
	public DRConstant.AnimType RefLowPriorityCurrentType
	{
		get { return LowPriorityCurrentType; }
		set { LowPriorityCurrentType = value; }
	}

	protected Animation Anim
	{
		get;
		set;
	}
	/// <summary> Animation </summary>
	public Animation RefAnim
	{
		get
		{
			if( Anim == null )
			{
				// Looked up lazily as the first Animation under the owner. AlwaysAnimate keeps
				// clip time advancing while offscreen, and the end checks depend on that time.
				Anim = OwnerCtrl.GetComponentInChildren<Animation>();
				if( Anim != null ) Anim.cullingType = AnimationCullingType.AlwaysAnimate;
			}
			return Anim;
		}
	}
	// 現在再生中のアニメーション名
	public string NowAnimName
	{
		get;
		protected set;
	}
	// Enemyのアニメーションかどうか
	public bool IsEnemy
	{
		get;
		protected set;
	}

	#endregion

	public void Update()
	{
		// While a most-priority clip runs, only its end check happens; the half-speed countdown
		// and the high-priority check wait until it finishes.
		if( IsMostPriority ) CheckStopMostPriorityAnim();
		else
		{
			CheckStopDelayAnimSpeed();
			CheckStopHighPriorityAnim();
		}
	}

	// 初期化
	public void Init( DRCharacterCtrlBase ctrl )
	{
		OwnerCtrl = ctrl;

		// Players use their own class and skeleton, but the size is always M.
		if( OwnerCtrl.IsPlayer() ) 
		{
			DRPlayerCtrl player = OwnerCtrl as DRPlayerCtrl;
			ClassType = player.UnitData.Class;
			UnitSize = DRData.EUnitSize.M;
			SkeletonID = player.UnitData.SkeletonID;

			IsEnemy = false;
		}
		else
		{
			DREnemyCtrlBase enemy = OwnerCtrl as DREnemyCtrlBase;
			ClassType = enemy.EnemyUnitData.Class;
			UnitSize = enemy.EnemyUnitData.Size;			
			SkeletonID = enemy.EnemyUnitData.SkeletonID;

			IsEnemy = true;
		}

		// An empty name marks that no clip has played yet; the first guard in PlayAnim relies on
		// this.
		NowAnimName = string.Empty;
	}

	public bool IsPlayingAnim()
	{
		return RefAnim != null ? RefAnim.isPlaying : false;
	}


	// アニメーションを指定
	// cross・・・ クロスフェードするか
	public void PlayAnim( DRConstant.AnimType animType, bool cross = false )
	{
		// Once any clip has played, a request is ignored if it repeats the clip that is both
		// current and recorded. This stops a repeated request from restarting a looping clip.
		if( NowAnimName != string.Empty && animType == RefLowPriorityCurrentType && RefLowPriorityCurrentType == CurrentType ) return;
		if( RefAnim == null) return;

		string animName = GetAnimName( animType );
		// The indexer returns null for a name the Animation lacks, so requests for unknown clips
		// are dropped.
		if( RefAnim[ animName ] == null ) return;

		// Resets the outgoing clip to normal speed; the call at the end does the same for the new
		// clip, so no half-speed state carries over.
		StopDelayAnimSpeed();

		// 優先度が高いアニメーション中は入っていたら、そのアニメを終わったら再生するアニメにこれを入れて、現在のアニメは再生しない
		if( HighPriorityCurrentType != DRConstant.AnimType.Noting ) 
		{
			// The request becomes the clip to return to when the high-priority clip ends;
			// CurrentType is left unchanged.
			this.LowPriorityCurrentType = animType;
			return;
		}
		// クロスフェードで再生
		else if( cross ) 
		{
			RefAnim.CrossFade( animName );
			NowAnimName = animName;
		}								
		else 
		{
			RefAnim.Stop();
			RefAnim.Play( animName );
			NowAnimName = animName;
		}
		
		CurrentType = animType;
		LowPriorityCurrentType = animType;

		StopDelayAnimSpeed();
	}

	// アニメーションを指定 かつ高い優先度で再生する
	// 再生終了後はLowPriorityCurrentTypeに設定されたアニメーションになる。
	public void PlayHighPriorityAnim( DRConstant.AnimType animType, bool cross = false, float fadeTime = -1f )
	{
		// Most-priority clips cannot be interrupted by this method.
		if( IsMostPriority ) return;
		
		if( IsEnemy )
		{
			// Enemies only: a request with lower priority than the current clip is refused, while
			// an equal one replaces it. Example: during Shot (2) a ShotDamage (1) is dropped, but
			// SkillActionAttack (3) plays.
			int currentAnimPriority = GetAnimationPriority( CurrentType );
			int animPriority = GetAnimationPriority( animType );
			
			if( currentAnimPriority > animPriority )
			{
				return;
			}
		}


		string animName = GetAnimName( animType );
		if( RefAnim[ animName ] == null ) return;

		StopDelayAnimSpeed();

		// クロスフェードで再生
		if( cross ) 
		{
			// A positive fadeTime overrides the cross-fade length; the default -1 uses Animation's
			// own default.
			if ( fadeTime > 0f ) RefAnim.CrossFade( animName, fadeTime);
			else RefAnim.CrossFade( animName );
			NowAnimName = animName;
		}								
		else 
		{
			RefAnim.Stop();
			RefAnim.Play( animName );
			NowAnimName = animName;
		}
		
		CurrentType = animType;
		// LowPriorityCurrentType is left alone, so it still names the clip to resume afterwards.
		HighPriorityCurrentType = animType;

		SetAnimCrossStartTime( CurrentType );

		StopDelayAnimSpeed();
	}

	/// <summary>
	/// Has no most-priority or enemy-priority guard: it replaces whatever is playing whenever the
	/// clip exists.
	/// </summary>
	public void PlayMostPriorityAnim( DRConstant.AnimType animType, bool cross = false, float fadeTime = -1f )
	{
		string animName = GetAnimName( animType );
		if( RefAnim[ animName ] == null ) return;

		StopDelayAnimSpeed();

		// クロスフェードで再生
		if( cross ) 
		{
			if( fadeTime > 0f )
			{
				RefAnim.CrossFade( animName , fadeTime );
			}
			else
			{
				RefAnim.CrossFade( animName );
			}
			NowAnimName = animName;
		}								
		else 
		{
			RefAnim.Stop();
			RefAnim.Play( animName );
			NowAnimName = animName;
		}
		
		CurrentType = animType;
		HighPriorityCurrentType = animType;

		SetAnimCrossStartTime( CurrentType );

		StopDelayAnimSpeed();

		// Until CheckStopMostPriorityAnim sees this clip end, PlayHighPriorityAnim is ignored and
		// Update runs only that check.
		IsMostPriority = true;
	}

	// 指定した時間だけアニメーション速度変更
	public void StartDelayAnimSpeed( float delayTime )
	{
		// 再生速度変化を受けてはいけないアニメーション中なら変化を受けない
		if( HighPriorityCurrentType != DRConstant.AnimType.Noting )
		{
			return;
		}

		StopDelayAnimSpeed();

		// Example: with PlaySpeedScale 1 the current clip runs at 0.5 speed for delayTime seconds,
		// counted down by CheckStopDelayAnimSpeed.
		PlaySpeed = 0.5f;
		RefAnim[ NowAnimName ].speed = PlaySpeedScale * this.PlaySpeed;
		IsWhileDelayCoroutine = true;
		DelayCoroutineTime = delayTime;
	}

	// アニメーション速度を通常速度に戻す
	public void StopDelayAnimSpeed()
	{
		// Returns when no current type is set; otherwise the clip named by NowAnimName goes back
		// to PlaySpeedScale × 1.
		if( CurrentType == DRConstant.AnimType.Noting ) return;

		PlaySpeed = 1f;
		RefAnim[ NowAnimName ].speed = PlaySpeedScale * this.PlaySpeed;
		IsWhileDelayCoroutine = false;
		DelayCoroutineTime = 0f;
	}

	///////////////////////////////////////////////////////////////////////////////////////////
	// 読み込むアニメーション名を返す
	//
	// 形式＝　anm_s + SkeletonID(3D) + _ + s or m or c or b + _ + アニメーション名
	///////////////////////////////////////////////////////////////////////////////////////////
	public string GetAnimName( DRConstant.AnimType animType )
	{
		// Only SkillActionAttack uses the melee weapon string; every other type passes the shot
		// weapon string, which GetAnimNameWeaponString may replace with "bsc".
		string type = ( animType == DRConstant.AnimType.SkillActionAttack ) ? OwnerCtrl.AttackWeaponType : OwnerCtrl.ShotWeaponType;
		// Example: SkeletonID 7 with Walk gives "anm_s007_bsc_walk", because Walk always takes the
		// basic weapon part.
		return "anm_s" + SkeletonID.ToString( "D3" )  + "_" + GetAnimNameWeaponString( animType, ClassType, type, SkeletonID ) + "_" + GetAnimNameSuffix( animType );
	}

	// 種別アニメーションの再生速度が元の速度に戻る処理
	protected void CheckStopDelayAnimSpeed()
	{
		if( IsWhileDelayCoroutine ) 
		{
			// Counts down on Unity's frame delta, not on a DRTime group.
			DelayCoroutineTime -= Time.deltaTime;

			if( DelayCoroutineTime < 0 )
			{
				StopDelayAnimSpeed();
				IsWhileDelayCoroutine = false;
			}
		}
	}

	protected void CheckStopHighPriorityAnim()
	{
		// 何もアニメーションしてなければ処理ない
		if( HighPriorityCurrentType == DRConstant.AnimType.Noting ) return;

		// With nothing recorded to return to, the high-priority state is just cleared and no clip
		// is started.
		if( LowPriorityCurrentType == DRConstant.AnimType.Noting )
		{
			CurrentType = DRConstant.AnimType.Noting;
			HighPriorityCurrentType = DRConstant.AnimType.Noting;
			return;
		}

		if( RefAnim != null )
		{
			string name = GetAnimName( CurrentType );
			AnimationState state = RefAnim[ name ];
			if( state != null )
			{
				// Force性である。現アニメーションの終了タイミング(finishTime)を過ぎると、再生していない＆最後まで行ってない判定が入る
				// 優先度が高いアニメーションはクロスフェードして行うので、少し時間的猶予を持つ
				if( ( state.length <= ( state.time + AnimCrossStartTime ) ) || !RefAnim.IsPlaying( name ) ) 
				{
					HighPriorityCurrentType = DRConstant.AnimType.Noting;
					// HighPriorityCurrentType must be cleared first; otherwise PlayAnim would only
					// record the type again and return.
					PlayAnim( LowPriorityCurrentType, true );
					// Keeps CurrentType in line even when PlayAnim returned early, for example
					// because the clip is missing.
					CurrentType = LowPriorityCurrentType;
				}
			}
		}
	}

	protected void SetAnimCrossStartTime( DRConstant.AnimType type )
	{
		// Grace periods in seconds; any type not listed gets none.
		switch( type )
		{
		case DRConstant.AnimType.Shot: 
			AnimCrossStartTime = 0.035f;
			break;
			
		case DRConstant.AnimType.ShotDamage: 
			AnimCrossStartTime = 0.083f;
			break;

		case DRConstant.AnimType.SkillInfluenceDamage:
			AnimCrossStartTime = 0.083f;
			break;
		
		case DRConstant.AnimType.SkillInfluencePositive:
			AnimCrossStartTime = 0.083f;
			break;
		  
		default: 
			AnimCrossStartTime = 0f; 
			break;
		}
	}

	// アニメーション名用
	public static string GetAnimNameWeaponString( DRConstant.AnimType animType, DRData.EClass classType, string type, int skeletonID )
	{
		string weaponType = "bsc";

		// For these classes the basic name is used for every animation type, unless skeletonID is
		// 11, which falls through to the checks below.
		if( skeletonID != 11 && ( classType == DRData.EClass.Golem || classType == DRData.EClass.Dragon || classType == DRData.EClass.ReinforcementSacrifice ||
			classType == DRData.EClass.EvolutionSacrificeA || classType == DRData.EClass.EvolutionSacrificeB || classType == DRData.EClass.EvolutionSacrificeC || classType == DRData.EClass.EvolutionSacrificeD || 
			classType == DRData.EClass.Bonus ) )  return weaponType;
		// 攻撃か通常攻撃ならば
		if( animType != DRConstant.AnimType.Shot && animType != DRConstant.AnimType.SkillActionAttack ) 
		{
			return weaponType;
		}

		return type;
	}

	
	// アニメーション名用
	public static string GetAnimNameSuffix( DRConstant.AnimType animType ){
		// A type not listed gives an empty suffix, so the built name ends with an underscore.
		string attackName = string.Empty;
		switch( animType )
		{
			case DRConstant.AnimType.Natual: 				attackName = "nutral";		break;
			case DRConstant.AnimType.Walk: 					attackName = "walk";		break;
			case DRConstant.AnimType.SkillWalk: 			attackName = "walk_skl";	break;
			case DRConstant.AnimType.FeverWalk: 			attackName = "walk_fev";	break;
			// Several types share a suffix; FeverSkillWalk and NextWaveMove both give "run_wav".
			case DRConstant.AnimType.FeverSkillWalk: 		attackName = "run_wav";		break;
			case DRConstant.AnimType.Run: 					attackName = "run";			break;
			case DRConstant.AnimType.NextWaveMove: 			attackName = "run_wav";		break;
			case DRConstant.AnimType.NextWaveAccent00: 		attackName = "run_emo_0";	break;
			case DRConstant.AnimType.NextWaveAccent01: 		attackName = "run_emo_1";	break;
			case DRConstant.AnimType.NextWaveAccent02: 		attackName = "run_emo_2";	break;
			case DRConstant.AnimType.Shot: 					attackName = "shot_atk";	break;
			case DRConstant.AnimType.ShotDamage: 			attackName = "shot_dmg";	break;
			case DRConstant.AnimType.SkillEnemyAttackInCount:
			case DRConstant.AnimType.SkillEnemySupportInCount: 	attackName = "skill_cou";	break;
			case DRConstant.AnimType.SkillStartCritical: 	attackName = "skill_tri_spc";	break;
			case DRConstant.AnimType.SkillStartEnemyCoop: 	attackName = "skill_tri_coo";	break;
			case DRConstant.AnimType.SkillActionAttack: 	attackName = "skill_act_atk_a";	break;
			case DRConstant.AnimType.SkillActionSupport: 	
			case DRConstant.AnimType.SkillActionShotChange: 	
			case DRConstant.AnimType.SkillActionSummon: 	attackName = "skill_act_sup_a";	break;
			case DRConstant.AnimType.SkillInfluenceDamage: 	attackName = "skill_inf_dmg";	break;
			case DRConstant.AnimType.SkillInfluencePositive: 	attackName = "skill_inf_sup";	break;
			case DRConstant.AnimType.SkillEnemyFeverInCount: 	attackName = "fever_cou";	break;
			case DRConstant.AnimType.SkillStartEnemyFever: 	attackName = "fever_tri";	break;
			case DRConstant.AnimType.FeverShout: 			attackName = "fbf_tri";		break;
			case DRConstant.AnimType.EnemyLaugh:
			case DRConstant.AnimType.EnemyWinAccentL:
			case DRConstant.AnimType.EnemyWinAccentR: 		attackName = "enemy_win_0";		break;
			case DRConstant.AnimType.ShotDie00: 			attackName = "die_siz_s";		break;
			case DRConstant.AnimType.ShotDie01: 			attackName = "die_siz_m";		break;
			case DRConstant.AnimType.ShotDie02: 			attackName = "die_siz_l";		break;
			case DRConstant.AnimType.ShotDie03: 			attackName = "die_siz_ll";	break;
			case DRConstant.AnimType.BossEntry00: 			attackName = "enter_lan";		break;
			case DRConstant.AnimType.Rare:					attackName = "rare";		break;
			case DRConstant.AnimType.ClearStart:			attackName = "clear_sta_0";	break;
			case DRConstant.AnimType.ClearLoop:				attackName = "clear_loo_0";	break;
			case DRConstant.AnimType.ClearEmotion:			attackName = "clear_emo_0";	break;
		}
		return attackName;
	}

	// 優先度が高いアニメーションかを判定(優先度が高い = 値が大きい
	protected int GetAnimationPriority( DRConstant.AnimType type )
	{
		// Only PlayHighPriorityAnim uses this, and only for enemies. Unlisted types score 0 and
		// can be replaced by any request.
		switch( type )
		{
			case DRConstant.AnimType.SkillActionAttack: 
			case DRConstant.AnimType.SkillActionSupport:
				return 3;
			
			case DRConstant.AnimType.Shot: 
				return 2;
				
			case DRConstant.AnimType.ShotDamage: 
				return 1; 
		}
		
		return 0;
	}

	// 敵の警戒アニメーション終了判定
	protected void CheckStopMostPriorityAnim()
	{
		if( RefAnim == null ) return;

		string name = GetAnimName( CurrentType );
		AnimationState state = RefAnim[ name ];
		if( state != null )
		{
			// Force性である。現アニメーションの終了タイミング(finishTime)を過ぎると、再生していない＆最後まで行ってない判定が入る
			// 優先度が高いアニメーションはクロスフェードして行うので、少し時間的猶予を持つ
			if( ( state.length <= ( state.time + AnimCrossStartTime ) ) || !RefAnim.IsPlaying( name ) ) 
			{
				HighPriorityCurrentType = DRConstant.AnimType.Noting;
				PlayAnim( LowPriorityCurrentType, true );
				CurrentType = LowPriorityCurrentType;

				// Releasing the lock lets Update return to the half-speed and high-priority
				// checks.
				IsMostPriority = false;
			}
		}
	}
}
