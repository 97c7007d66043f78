/*
 * Moves an ordinary enemy bullet straight along its facing each frame using the enemy-shot time
 * group, with a pooled particle effect attached to it. Init must run before Start, because Start
 * reads the shot data that Init casts from the gun data. Start then fetches and plays the effect,
 * turns the bullet to FireAngle and records the start point that Update measures travel against.
 * Touching the player stuns the player and destroys the bullet. Entering a skill gain field can
 * switch the bullet to a slowed speed until it leaves.
 */
using UnityEngine;


public class DREnemyNormalShot : DREnemyShotBase
{
	public float LifeTime;

	/// <summary>
	/// Cast from gunData.Shot in Init; Start, Update and Init all dereference it after that cast.
	/// </summary>
	DRData.DRDataShotNormal m_ShotNormalData;
	DRRecycleEffect m_Effect;
	/// <summary>
	/// Slowdown state copied from a skill gain field on entry. While it is set, Update moves at
	/// Speed * alpha + beta instead of Speed; for example, Speed 10, alpha 0.5 and beta 1 give 6
	/// units per second.
	/// </summary>
	bool m_isDeceleration = false;
	float m_coefficientAlpha = 0.0f;
	float m_coefficientBeta = 0.0f;
	Vector3 m_startShotPos = Vector3.zero;



	public DRData.DRDataShotNormal	ShotNormalData { get { return m_ShotNormalData; } }


	protected override void Start()
	{
		base.Start();

		// The effect is taken from the recycle pool by the shot's attribute, with this bullet's
		// transform passed as its parent. OnDestroy hands it back with Despawn.
		m_Effect = DRObjectRecycleManager.Inst.GetEnemyNormalShotEffect( m_ShotNormalData.EnemyShotAttribute );
		m_Effect.Setup( DRTime.Group.EnemyShot, _myTransform, _myTransform.position, _myTransform.rotation );
		m_Effect.SetParticleStartSize( m_ShotNormalData.EffectScale );
		NGUITools.SetLayer( m_Effect.Effect, DRConstant.BattleLayerShotEffectEnemy );
		m_Effect.Play( false );

		_myTransform.rotation = FireAngle;

		// Start point for the Range check in Update. Both ends of that distance use localPosition,
		// so it is measured in the parent's space.
		m_startShotPos = _myTransform.localPosition;
	}

	//---------------------------------------------------
	// 初期化
	//---------------------------------------------------
	public override void Init( DRCharacterCtrlBase ctrl, DRData.DRDataGun gunData )
	{
		base.Init( ctrl, gunData );

		m_ShotNormalData = gunData.Shot as DRData.DRDataShotNormal;
		IsCollision = true;
		ShotRadius = m_ShotNormalData.CollisionRadius;
		CollisionOffset = new Vector3( 0.0f, 0.0f, m_ShotNormalData.CollisionOffset );
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		
		if ( m_Effect != null ) 
		{
			m_Effect.Despawn();
			m_Effect = null;
		}
	}

	//---------------------------------------------------
	// 更新
	//---------------------------------------------------
	protected override void Update()
	{
		base.Update();

		// Uses the enemy-shot group's own delta time rather than Unity's global delta.
		float deltaTime = DRTime.deltaTime[ ( int )DRTime.Group.EnemyShot ];

		float distance = Vector3.Distance(m_startShotPos, _myTransform.localPosition);
		// A Range of zero or less turns the distance limit off. For example, with Range 8 a bullet
		// 8.5 units from its start is removed, while with Range 0 it never is. Movement below
		// still runs in the same frame.
		if (Mathf.Abs(distance) > m_ShotNormalData.Range 
		    && m_ShotNormalData.Range > 0.0f)
		{
			DestroyShotRangeOver();
		}	
		if ( m_isDeceleration )
		{
			_myTransform.localPosition += ( _myTransform.forward * ( m_ShotNormalData.Speed * m_coefficientAlpha + m_coefficientBeta ) * deltaTime );
		}
		else
		{
			_myTransform.localPosition += ( _myTransform.forward * m_ShotNormalData.Speed * deltaTime );
		}
	}

	//---------------------------------------------------
	// 当たり判定.
	//---------------------------------------------------
	public override void TriggerEnter( DRPlayerCtrl player )
	{
		base.TriggerEnter( player );
		// The stun is applied before Hit, and Hit switches collision off so the same bullet cannot
		// strike again before Destroy takes effect.
		StopPlayerShot( player );
		Hit();
	}

	public override void TriggerEnter( DRUtmostSkillSkillGainFieldCtrl skillGainField )
	{
		base.TriggerEnter( skillGainField );
		// Registers the bullet with the field so the field can track it; TriggerExit removes it
		// again.
		skillGainField.AddHitShot( this );

		if ( skillGainField.SkillData.IsDeceleration )
		{
			m_isDeceleration = true;
			m_coefficientAlpha = skillGainField.SkillData.CoefficientAlpha;
			m_coefficientBeta = skillGainField.SkillData.CoefficientBeta;
		}
	}

	public override void TriggerExit( DRUtmostSkillSkillGainFieldCtrl skillGainField )
	{
		base.TriggerExit( skillGainField );
		skillGainField.RemoveHitShot( this );
		// Leaving any field restores full speed. The stored coefficients are left as they are,
		// because they are only read while the flag is set.
		m_isDeceleration = false;
	}

	//---------------------------------------------------
	// ヒット
	//---------------------------------------------------
	void Hit()
	{
		IsCollision = false;
		// The hit sound is attached to the hit effect object rather than to this bullet, which is
		// destroyed on the next line.
		GameObject hitEffect = CreateDefaultHitBlastEffect( _myTransform.position, DRConstant.EnemyShotHitEffectColor );
		PlayShotHitSE( hitEffect );
		Destroy( gameObject );
	}
	
	private void PlayShotHitSE( GameObject HitEffect = null )
	{
		SysGame.Sound.PlaySE( "SE_Btl_Shot_Hit_Normal", HitEffect );
	}

	void DestroyShotRangeOver()
	{
		// Collision goes off first, so a bullet past its range cannot hit anything while its
		// particles stop.
		IsCollision = false;
		if (null != m_Effect)
		{
			foreach ( ParticleSystem ps in m_Effect.ParticleSystems )
			{
			   ps.Stop();
			}	
		}

		// The bullet object is destroyed as soon as a stopped particle system is found. While
		// every system is still playing, the bullet stays, and Update calls this again on the next
		// frame because the distance is still over Range.
		foreach ( ParticleSystem ps in m_Effect.ParticleSystems )
		{
			if (ps.isPlaying == true)
			{
				continue;
			}
			
			Destroy( gameObject );	
		}
	}

	protected override void ShakeCamera()
	{
		// Skips the shake while any 3D camera animation is playing, so a running shake is not
		// restarted.
		if ( DRUtility.IsPlayCameraAnimation( DRUtility.SetAnimCameraType.All3D ) ) return;
		DRUtility.PlayCameraAnimation( DRUtility.SetAnimCameraType.All3D, DRObjectRecycleManager.Inst.GetCameraShakeAnimationClip( DRConstant.CameraShakeAnimID.Golem ) );
	}

}
