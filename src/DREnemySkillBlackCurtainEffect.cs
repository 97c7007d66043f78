/*
 * Keeps one black curtain effect alive on the field and then removes it. Start takes a pooled
 * curtain effect and plays it on this transform. Update restarts stopped particles during
 * ActiveState and counts ActTime only in the Active phase when play is not paused. It calls Stop
 * when the owner is dying or EffectiveTime has passed. Stop halts the particles, resets ActTime
 * and enters DestroyState; after DestroyWaitTime the object is destroyed and OnDestroy returns the
 * pooled effect. Calling Setting again, even while the effect is being destroyed, revives it with
 * new data and a fresh timer.
 */
using UnityEngine;

/// <summary>
/// @file DREnemySkillBlackCurtainEffect.cs
/// @brief エネミー用ブラックカーテンのエフェクト制御
/// @since 2014/09/11
/// </summary>
public class DREnemySkillBlackCurtainEffect : MonoBehaviour {

	/// <summary>
	/// A pooled effect owned by this object; it is returned to the pool only in OnDestroy.
	/// </summary>
	private DRRecycleEffect _effectBlackCurtain;

	private enum EEffectState{
		ActiveState = 0,    //効果発動中
		DestroyState,       //効果消滅中
	}

	/// <summary>
	/// The default value is ActiveState, so the effect counts as active from creation.
	/// </summary>
	private EEffectState State;

	// 経過時間
	private float ActTime;
    
	//スキルデータ
	public DRData.DRDataActiveSkillActionEnemyBlackCurtain SkillBlackCurtainData { get; protected set; }

	public bool IsActive
	{
		get
		{
			// Becomes false as soon as Stop runs or the owner is missing or dying, even though the
			// object lives on for DestroyWaitTime.
			return State == EEffectState.ActiveState && Owner != null && !Owner.IsDying;
		}
	}
    
	//オーナーのユニット番号（固有のIDのようなもの）
	public int OwnerMyNumber
	{
		get
		{
			if (Owner != null && !Owner.IsDying)
			{
				return Owner.MyNumber;
			}

			// Returns -1 when there is no living owner.
			return -1;
		}
	}

	//スキルが発動したときの時間
	public float SkillActTime
	{
		get {
			return ActTime;
		}
	}

	//スキルID
	public long SkillID { get; protected set; }

	private DREnemyCtrlBase Owner;  //スキルを作ったキャラクター
    
	/// <summary>
	/// 消滅までの時間
	/// </summary>
	public float DestroyWaitTime = 1.0f;

	// エフェクト作成
	void Start(){
		
		// スキルエフェクト生成
		_effectBlackCurtain = DRObjectRecycleManager.Inst.GetSkillEffect(DRObjectRecycleManager.SkillEffectID.BlackCurtain);
        if (_effectBlackCurtain != null )
        {
            _effectBlackCurtain.Setup(DRTime.Group.EnemyUnit, transform, transform.position, Quaternion.identity);
            _effectBlackCurtain.Play(false);
        }
	}

	/// <summary>
	/// Both the restart check and the timer stop while the enemy time scale is zero or the game is
	/// not in the Active phase.
	/// </summary>
	void Update() {
		//スキルが発動中なら
		if( State == EEffectState.ActiveState )
		{
			// 無理やり再生中にするやつ
			if ( _effectBlackCurtain != null )
			{
				// 停止していたら再生し直す
				if ( _effectBlackCurtain.ParticleSystems[0].isStopped )
				{
					// Only the first particle system is checked, but every system is restarted,
					// and only while enemy time is running.
					if(DRTime.GetTimeScale(DRTime.Group.EnemyUnit) > 0.0f)
					{
						for(int i = 0; i < _effectBlackCurtain.ParticleSystems.Length; ++i)
						{
							_effectBlackCurtain.ParticleSystems[i].Play();
						}
					}
				}
			}
		}
		// 発動時間加算
		//ポーズ中、アクティブフェーズ以外は無視する
		if ( !DRPlayerManager.Inst.PauseActiveTime && DRPhaseManager.Inst.NowPhase == DRConstant.PhaseType.Active) {
			// The same timer drives both states, so a pause also delays the final destroy. For
			// example, with DestroyWaitTime 1.0, the object is removed after 1.0 s of counted time
			// following Stop.
			ActTime += DRTime.deltaTime[(int)DRTime.Group.EnemyUnit];
		}

		switch( State ){
		case EEffectState.ActiveState:

			// Setting must have stored curtain data before ActiveState runs, because EffectiveTime
			// is read on every frame.
			bool stopFlag = false;
			//発動キャラクターが死んだら停止
			if (Owner != null && Owner.IsDying)
			{
				stopFlag = true;
			}

			//指定時間経過したら効果を停止
			if (ActTime >= SkillBlackCurtainData.EffectiveTime)
			{
				stopFlag = true;
			}

			if (stopFlag)
			{
				Stop();
			}

			break;
		case EEffectState.DestroyState:
			// ActTime was reset to 0 by Stop, so this measures the time since Stop.
			if( ActTime >= DestroyWaitTime )
			{
				//エフェクト削除
				GameObject.Destroy( gameObject );
			}
			break;
		}
	}

    /// <summary>
    /// 終了時の処理
    /// </summary>
	private void OnDestroy()
	{
        //リサイクル用オブジェクトの返却
		if ( _effectBlackCurtain != null )
		{
			// Setting the field to null ensures the pooled effect is returned only once.
			_effectBlackCurtain.Despawn();
			_effectBlackCurtain = null;
		}
	}

    /// <summary>
    /// 設定を行います
    /// </summary>
    /// <param name="skill">黒いカーテンの情報</param>
    /// <param name="owner">スキルの発生元</param>
    public virtual void Setting(DRData.DRDataActiveSkillActionEnemy skill, DRCharacterCtrlBase owner)
    {
        //消滅中に再度設定された場合は、停止したパーティクルを再生して復活させる
        if (State == EEffectState.DestroyState && _effectBlackCurtain != null )
        {
            // Only stopped systems are replayed; the state and timer are reset below, so the full
            // EffectiveTime starts over.
            for ( int i = 0; i < _effectBlackCurtain.ParticleSystems.Length; ++i )
            {
                if ( _effectBlackCurtain.ParticleSystems[i].isStopped )
                {
                    _effectBlackCurtain.ParticleSystems[i].Play();
                }
            }
        }

        SkillBlackCurtainData = skill as DRData.DRDataActiveSkillActionEnemyBlackCurtain;

		//スキルを使用したキャラクター
		Owner = (DREnemyCtrlBase)owner;

		ActTime = 0.0f;
		State = EEffectState.ActiveState;
		// skill must be non-null here, although a non-curtain type leaves SkillBlackCurtainData
		// null.
		SkillID = skill.ID;
    }

	/// <summary>
	/// スキルエフェクトを停止状態にする
	/// </summary>
	public void Stop()
	{
		// The guard makes repeated Stop calls harmless, so ActTime is not reset again and the
		// destroy wait is not extended.
		if (State == EEffectState.DestroyState)
		{
			return;
		}

        if ( _effectBlackCurtain != null )
        {
            for ( int i = 0; i < _effectBlackCurtain.ParticleSystems.Length; ++i )
            {
                // 再生を止める。
                _effectBlackCurtain.ParticleSystems[i].Stop();
            }
        }

		// From here ActTime counts toward DestroyWaitTime.
		ActTime = 0.0f;
		State = EEffectState.DestroyState;
	}

	/// <summary>
	/// 途中再開
	/// </summary>
	/// <param name="actTime"></param>
	public void Resume(float actTime)
	{
		// Sets elapsed time directly, so the remaining duration becomes EffectiveTime minus
		// actTime. For example, 3 s of 10 s leaves 7 s.
		ActTime = actTime;
	}
	    
}
