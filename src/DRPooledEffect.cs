/*
 * Adds lifetime, time-scale and end-of-playback handling to effects taken from a SpawnPool. Each
 * spawn resets the timers, applies the Other time group, records start sizes once and finds the
 * owning pool; Update then adds scaled time and passes scale changes on to the particle systems.
 * The effect returns to its pool through Despawn, either when LifeTime runs out or, with
 * DespawnOnFinish, when a periodic check finds no particle system playing or paused. OnDespawned
 * stops and clears the particles and restores their sizes.
 */
using UnityEngine;
using PathologicalGames;

/// <summary>
/// SpawnPoolから取得したエフェクトに対して追加で欲しい機能を付加する基底クラス.
/// </summary>
public class DRPooledEffect : DRPooledObject
{
	#region ===== Constant =====
	/// <summary>
	/// Passed by name to InvokeRepeating and CancelInvoke, so it must match the method
	/// CheckDespawnOnFinished.
	/// </summary>
	private const string CheckDespawnFunctionName   = "CheckDespawnOnFinished";     // 再生終了のチェック関数.
	private const float  CheckDespawnStartDelay     = 0.0f;                         // チェック開始の遅延.
	/// <summary>
	/// With zero delay the first check runs at once, then every half second.
	/// </summary>
	private const float  CheckDespawnInterval       = 0.5f;                         // チェック間隔.
	#endregion
	
	#region ===== Variables =====
	// タイムスケール関連
	private float   _lastTimeScale;  // 前回値保持用のタイムスケール.
	
	// LifeTime関連
	private DRTime.Group? _timeGroup;   // タイムスケールの判定グループ.
	
	// Despawn
	private bool            _autoDespawn = false;       // Despawnを自動判定させるか.
	/// <summary>
	/// Looked up at spawn time as the SpawnPool that spawned this object, whatever parent it was
	/// spawned under.
	/// </summary>
	private SpawnPool       _mySpawnPool = null;        // SpawnPoolへの参照.

	/// <summary>
	/// Scaled seconds since the last spawn, compared with LifeTime in Update.
	/// </summary>
	private float   _elapsedTime = 0;       // 生存時間.

	private bool    _despawnOnFinish = false;   // パーティクル等の終了時にDespawnされるか.

	/// <summary>
	/// Start sizes recorded on the first spawn, index for index with ParticleSystems.
	/// </summary>
	private float[] _defaultParticleStartSize = null;
	
	/// <summary>
	/// Keeps CheckDespawnOnFinished from despawning again while the object waits to be returned.
	/// </summary>
	private bool _despawned = false;		// Despawn待機中？（エフェクトセレポート対応）
	#endregion
	
	#region ===== Properties =====
	/// <summary>
	/// ゲーム内時間での生存時間.
	/// </summary>
	public float? LifeTime  {get; set;}
	
	/// <summary>
	/// パーティクルの生存確認や再生時間に対して、タイムスケールの影響を受けるかの設定.
	/// </summary>
	public DRTime.Group? TimeGroup {
		get { return _timeGroup; }
		set {
			_timeGroup = value;
			
			// 更新タイプに応じて、タイムスケール管理を指定.
			if( ParticleMeshAnimations != null ) {
				foreach( ParticleMeshAnimation pma in ParticleMeshAnimations ) {
					pma.TimeGroup = _timeGroup;
				}
			}
			
			if( TextureOffsetAnimations != null ) {
				foreach( TextureOffsetAnimation toa in TextureOffsetAnimations ) {
					toa.TimeGroup = _timeGroup;
				}
			}
			
			// Forced so the new group's scale reaches the particle systems even when it equals the
			// last recorded value.
			UpdateParticleTimeScale( true ); // 手動更新.
		}
	}
	
	/// <summary>
	/// パーティクルの再生終了時にDepsawnを行うかどうか.
	/// </summary>
	public bool DespawnOnFinish	{
		get { return _despawnOnFinish; }
		set {
			_despawnOnFinish = value;
			
			// Cancelling first keeps repeated assignments from stacking several repeating checks.
			CancelInvoke( CheckDespawnFunctionName );
			if( _despawnOnFinish ) {
				InvokeRepeating( CheckDespawnFunctionName, CheckDespawnStartDelay, CheckDespawnInterval );
			}
		}
	}

	/// <summary>
	/// 子以下（以外）にあるParticleSystemコンポーネント.
	/// Start()時に存在していた物を、Spawn以降に追加された物は管理出来ないので注意.
	/// </summary>
	public ParticleSystem[] ParticleSystems	{get; protected set;}
	
	/// <summary>
	/// 子以下（以外）にあるParticleMeshAnimationコンポーネント.
	/// Start()時に存在していた物を、Spawn以降に追加された物は管理出来ないので注意.
	/// </summary>
	public ParticleMeshAnimation[] ParticleMeshAnimations {get; protected set;}

	/// <summary>
	/// 子以下（以外）にあるTextureOffsetAnimationコンポーネント.
	/// Start()時に存在していた物を、Spawn以降に追加された物は管理出来ないので注意.
	/// </summary>
	public TextureOffsetAnimation[] TextureOffsetAnimations {get; protected set;}
	#endregion
	
	#region ===== Methods =====
	/// <summary>
	/// このPoolObjectを持つSpawnPoolに対して返却する.
	/// </summary>
	public void Despawn()
	{
		_despawned = true;
		// With no pool found at spawn time, only the flag is set.
		if( _mySpawnPool != null ) {
			// 元々Parentで設定されていた親に戻しておく.
			gameObject.transform.parent = _mySpawnPool.transform;
			_mySpawnPool.Despawn( gameObject.transform ); // this.transformじゃだめよ
		}
	}
	#endregion

	public void SetParticleStartSize(float rate)
	{
		if(ParticleSystems == null) {
			return;
		}

		for(int i=0; i < ParticleSystems.Length; ++i){
			// Scaling starts from the recorded default each time, so calls do not compound: a
			// default of 2 with rate 1.5 gives 3, and a second call with 1.5 still gives 3.
			ParticleSystems[i].startSize = _defaultParticleStartSize[i] * rate;
		}
	} 

	
	#region ===== MonoBehaviour関連 =====
	// Unity Life Cycle.
	protected override void Awake()
	{
		base.Awake();
	}
	
	protected override void Start()
	{
		base.Start();
		ParticleSystems = this.gameObject.GetComponentsInChildren<ParticleSystem>();
		ParticleMeshAnimations = this.gameObject.GetComponentsInChildren<ParticleMeshAnimation>();
		TextureOffsetAnimations = this.gameObject.GetComponentsInChildren<TextureOffsetAnimation>();
	}
	
	protected override void Update()
	{
		base.Update();
		
		float deltaTime = _timeGroup.HasValue? DRTime.deltaTime[ (int)_timeGroup.Value ]: Time.deltaTime;
		
		// タイムスケールに変化がある場合の処理.
		UpdateParticleTimeScale( false );
		
		// 生存時間による更新.
		_elapsedTime += deltaTime;
		
		// Example: LifeTime 2 at 0.5 scaled seconds per frame despawns on the fourth frame.
		if( LifeTime.HasValue &&
			LifeTime.Value <= _elapsedTime ) {
			Despawn();
		}
	}
	#endregion
	
	#region ===== PooledObject関連 =====
	protected override void OnSpawned()
	{
		base.OnSpawned();
		
		_elapsedTime = 0.0f;
		_lastTimeScale  = 1.0f;
		
		// Init.
		LifeTime  = null;
		// Goes through the setter, so the animations receive the group and the time scale is
		// forced.
		TimeGroup = DRTime.Group.Other;
		
		_despawned = false;
		// OnDespawned's CancelInvoke drops the repeating check, so it is started again here for
		// effects that keep DespawnOnFinish set.
		if( _despawnOnFinish ) {
			CancelInvoke( CheckDespawnFunctionName );
			InvokeRepeating( CheckDespawnFunctionName, CheckDespawnStartDelay, CheckDespawnInterval );
		}
		ParticleSystems = this.gameObject.GetComponentsInChildren<ParticleSystem>();
		if( ParticleSystems != null && _defaultParticleStartSize == null ) {
			_defaultParticleStartSize = new float[ParticleSystems.Length];
			for(int i=0; i < ParticleSystems.Length; i++) {
				_defaultParticleStartSize[i] = ParticleSystems[i].startSize;
			}
		}
		_mySpawnPool = null;
		// Every pool is asked; if several report the transform, the last one in the loop wins.
		foreach( SpawnPool pool in PoolManager.Pools.Values ) {
			if( pool.IsSpawned( gameObject.transform ) ) {
				_mySpawnPool = pool;
			}
		}
	}
	
	protected override void OnDespawned()
	{
		// リセット処理.
		base.OnDespawned();

		CancelInvoke();
		
		if( ParticleSystems != null ) {
			foreach( ParticleSystem ps in ParticleSystems ) {
				ps.Stop( true );
				ps.Clear( true );
			}

			for(int i=0; i < ParticleSystems.Length; ++i){
				ParticleSystems[i].startSize = _defaultParticleStartSize[i];
			}
		}
		
		if( ParticleMeshAnimations != null ) {
			foreach( ParticleMeshAnimation pma in ParticleMeshAnimations ) {
				pma.ResetAnimation();
			}
		}
	}
	#endregion
	
	#region ===== その他の関数 =====
	/// <summary>
	/// タイムスケールの更新.
	/// </summary>
	protected void UpdateParticleTimeScale( bool force )
	{
		if( ParticleSystems == null ) {
			return;
		}
		
		// パーティクルシステムの更新.
		float timeScale = _timeGroup.HasValue? DRTime.GetTimeScale(_timeGroup.Value): Time.timeScale;
		if( timeScale != _lastTimeScale || force ) {
			_lastTimeScale = timeScale;
			
			var timeScaleIsZero = timeScale == 0.0f;
			
			foreach( ParticleSystem ps in ParticleSystems ) {
				ps.playbackSpeed = timeScale;
				
				// Example: scale 1 to 0 sets playbackSpeed 0 and pauses; 0 to 0.5 plays again. A
				// stopped, unpaused system with non-zero scale stays stopped.
				if( timeScaleIsZero != ps.isPaused ) {
					// Pause状態が違っていたら、状態を適用する.
					if( timeScaleIsZero ) {
						ps.Pause( true );
					} else {
						ps.Play( true );
					}
				}
			}
		}
	}

	/// <summary>
	/// 終了時のDespawnをチェック.
	/// </summary>
	protected void CheckDespawnOnFinished()
 	{
		if( ParticleSystems == null ) {
			// まだ初期化が終わっていないでチェック
			return;
		}
		
		var shouldDespawn = true;
		foreach( ParticleSystem ps in ParticleSystems ) {
			// Paused systems count as alive, so an effect frozen by zero scale stays. An empty
			// array leaves shouldDespawn true, so an effect without particle systems is despawned
			// on the first check.
			if( ps.isPlaying || ps.isPaused ) {
				// 再生中のパーティクルがあったらアウトッ.
				shouldDespawn = false;
				break;
			}
		}
		
		if( shouldDespawn && !_despawned ) {
			Despawn();
		}
	}
	#endregion
}
