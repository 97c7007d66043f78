/*
 * An enemy bullet that can be broken, unless its data marks it unbreakable. It has hit points and
 * defence scaled by the firing enemy's level, plus an HP gauge, a looping sound and a particle
 * effect tinted by attribute. Init flags it for player-shot checks; Start reads the
 * breakable-bullet data from GunData, builds the effects, gauge and sound, and registers the
 * bullet with DREnemySpecialShotManager, and OnDestroy undoes all of that. Player shots deal
 * damage through TakeDamage, which at zero HP breaks the bullet, drops items and adds to the
 * combo. Skill gain fields slow the bullet, and damage amplify fields run a colour-flashing
 * coroutine until it leaves.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class DREnemySpecialShot : DREnemyShotBase
{
	public float LifeTime;

	/// <summary>
	/// Cast from GunData.Shot in Start, so members that read it, such as Element, only work after
	/// Start.
	/// </summary>
	protected DRData.DRDataShotBreakableBullet _shotData;
	private DRRecycleEffect _effect;
	private DRRecycleEffect _shootEffect;
	/// <summary>
	/// Copied from IsUnbreakable. An unbreakable bullet loses no HP, shows a zero damage label, has
	/// no HP gauge, and uses the next effect number and an _Invincible looping sound.
	/// </summary>
	private bool _isNotAbleDestroy;
	private bool _isDefaultCollision;
	/// <summary>
	/// Handle of the looping flight sound from PlaySound, used to fade it out in OnDestroy; it is
	/// -1 until then.
	/// </summary>
	private int _seID = -1;
	/// <summary>
	/// Attribute colour set in CreateStartEffect. The flashing coroutine blends away from it, and
	/// the reset restores it.
	/// </summary>
	private Color _myColor = Color.white;
	//減速スキル対応.
	private bool _isDeceleration = false;
	/// <summary>
	/// Copied from the skill gain field. While _isDeceleration is set, the speed is Speed * alpha +
	/// beta.
	/// </summary>
	private float _coefficientAlpha;
	private float _coefficientBeta;

	//---------------------------------------------------
	// プロパティ
	//---------------------------------------------------
	public bool						IsDying { get; private set; }					//! 死んでいるか.
	public int						HitPoint { get; private set; }					//! HP.
	public int						MaxHitPoint { get; private set; }				//! 最大HP.
	public int						Defense { get; private set; }					//! 防御力.
	public DRData.EElement			Element { get { return _shotData.Element; } }	//! 属性.
	public GameObject				HpGaugeObj { get; private set; }				//! HP ゲージ.
	public DREnemyHpSlider			HpGauge { get; private set; }					//! HP ゲージ-数値.
	public Vector3					LastPosition { get; private set; }				//! 前回の座標.
	public bool						IsNotAbleDestroy { get { return _isNotAbleDestroy; } }//! 破 Or 不破壊弾か
	public DRData.EUnitSize			ShotSize { get; private set; }					//! BOSSショットサイズ
	public bool						IsDefaultCollision { get { return _isDefaultCollision; } }//! デフォルトの当たり判定を使用するか.

	//炎属性SSSスキル用プロパティ.
	public bool	IsInDamageAmplifyField			{ get; set; }
	public float	DamageAmplifyFieldCoefficientAlpha { get; set; }
	public float	DamageAmplifyFieldCoefficientBeta { get; set; }
	public int	DamageAmplifyFieldOwnerID		{ get; set; }

	//---------------------------------------------------
	// 開始
	//---------------------------------------------------
	protected override void Start()
	{
		base.Start();

		IsDying = false;
		// Reads GunData rather than an argument, so Init must have run before Start.
		_shotData = GunData.Shot as DRData.DRDataShotBreakableBullet;
		_isDefaultCollision = _shotData.IsDefaultCollision;
		// Breakability and size are set first, because CreateStartEffect picks the effect number
		// and particle scale from them.
		SetBreakable();
		SetShotSize();
		CreateStartEffect();

		_myTransform.rotation = FireAngle;

		IsCollision = true;
		ShotRadius = _shotData.CollisionRadius;
		CollisionOffset = new Vector3( 0.0f, 0.0f, _shotData.CollisionOffset );
		// HP and defence come from the shot data at the firing enemy's level, so Ctrl must be an
		// enemy controller by this point.
		HitPoint = _shotData.GetBulletLife( Ctrl.EnemyBattleInfo.Level );
		Defense = _shotData.GetBulletDefense( Ctrl.EnemyBattleInfo.Level );
		MaxHitPoint = HitPoint;

		// Registration lets the manager forward phase events to this bullet and switch its
		// collision off once its local z drops below -7.
		DREnemySpecialShotManager.Inst.AddSpecialShot( this );

		CreateHpGauge();
		PlaySound();
	}

	/// <summary>
	/// 削除されるときに行う処理
	/// </summary>
	protected override void OnDestroy()
	{
		base.OnDestroy();

		if ( null != _effect )
		{
			// この子供は、inspector上には表示されないため
			// もともとの位置に戻した状態で保存しておく
			if ( _effect.Effect )
			{
				_effect.MyTransform.localPosition = Vector3.zero;
			}
			
			_effect.Despawn();
			_effect = null;

			SysGame.Sound.Stop( _seID, SysSound.FadeTimeType.Middle );
		}

		DestroyHpGauge();

		// Keeps the manager's list free of this bullet; the manager's loops also skip null
		// entries.
		DREnemySpecialShotManager.Inst.RemoveSpecialShot( this );
	}

	//---------------------------------------------------
	// 更新
	//---------------------------------------------------
	protected override void Update()
	{
		base.Update();

		float deltaTime = DRTime.deltaTime[ ( int )DRTime.Group.EnemyShot ];
		
		if ( _isDeceleration )
		{
			// For example, Speed 10, alpha 0.5 and beta 1 move the bullet 6 units per second.
			_myTransform.localPosition += ( _myTransform.forward * ( _shotData.Speed * _coefficientAlpha + _coefficientBeta) * deltaTime );	
		}
		else
		{
			_myTransform.localPosition += ( _myTransform.forward * _shotData.Speed * deltaTime );	
		}

		// Cached world position, which the HP gauge follows at an offset of -1.75 on z.
		LastPosition = _myTransform.position;
		if ( HpGauge != null )
		{
			HpGauge.RepositioningBarrierSlider( LastPosition + new Vector3( 0.0f, 0.0f, -1.75f ) );
		}

		// Below local z -6.5 the gauge is hidden on every frame.
		if ( _myTransform.localPosition.z < -6.5f )
		{
			ShowHpGauge( false );
		}
	}
	
	//---------------------------------------------------
	// 当たり判定.
	//---------------------------------------------------
	public override void TriggerEnter( DRPlayerCtrl player )
	{
		base.TriggerEnter( player );

		StopPlayerShot(player);
		Hit();
	}

	public override void TriggerEnter( DRUtmostSkillSkillGainFieldCtrl skillGainField )
	{
		base.TriggerEnter ( skillGainField );
		skillGainField.AddHitShot( this );

		// Registration with the field happens either way; the slowdown applies only when the
		// field's skill has deceleration enabled.
		if ( skillGainField.SkillData.IsDeceleration )
		{
			_isDeceleration = true;
			_coefficientAlpha = skillGainField.SkillData.CoefficientAlpha;
			_coefficientBeta = skillGainField.SkillData.CoefficientBeta;
		}
	}

	public override void TriggerExit( DRUtmostSkillSkillGainFieldCtrl skillGainField )
	{
		base.TriggerExit ( skillGainField );
		skillGainField.RemoveHitShot( this );

		_isDeceleration = false;
	}

	//---------------------------------------------------
	// ダメージ増幅フィールドの当たり判定
	//---------------------------------------------------
	public void TriggerEnter( DRUtmostSkillDamageAmplifyFieldCtrl damageAmplifyField )
	{
		damageAmplifyField.AddHitEnemySpecialShot( this );
		IsInDamageAmplifyField = true;
		DamageAmplifyFieldCoefficientAlpha = damageAmplifyField.SkillData.CoefficientAlpha;
		DamageAmplifyFieldCoefficientBeta = damageAmplifyField.SkillData.CoefficientBeta;
		DamageAmplifyFieldOwnerID = damageAmplifyField.SkillOwner.GetInstanceID();

		// Started by name so that TriggerExit can stop it with StopCoroutine using the same name.
		StartCoroutine( "DamageAmplifyFieldFlashing" );
	}

	public void TriggerExit( DRUtmostSkillDamageAmplifyFieldCtrl damageAmplifyField )
	{
		damageAmplifyField.RemoveHitEnemySpecialShot( this );
		IsInDamageAmplifyField = false;
		DamageAmplifyFieldCoefficientAlpha = 1.0f;
		DamageAmplifyFieldCoefficientBeta = 1.0f;
		DamageAmplifyFieldOwnerID = 0;

		StopCoroutine( "DamageAmplifyFieldFlashing" );

		// Stopping the coroutine leaves the last blended colour in place, so the attribute colour
		// is put back explicitly.
		ResetDamageAmplifyFieldFlashing();
	}

	//---------------------------------------------------
	// Start通知
	//---------------------------------------------------
	public void WaitStarted()
	{
		// During the wait phase the gauge is shown and marked as always displayed; ActiveStarted
		// hides it again.
		ShowHpGauge( true, true );
	}

	public void ActiveStarted()
	{
		ShowHpGauge( false );
	}

	//---------------------------------------------------
	// Frame管理用
	//---------------------------------------------------
	public void SetDisableCollision()
	{
		IsCollision = false;
	}

	//---------------------------------------------------
	// ダメージを受けた.
	//---------------------------------------------------
	public void TakeDamage( DRPlayerShotBase playerShot, int damage, bool? isMinimumDamage, DRConstant.AttributeRelativeMeritsType advantage, bool isCleanHit, bool isDamageAmplifyEnable, bool destroyShot = false, bool isBattleItemSkill = false, bool ignoreDisplayDamage = false )
	{
		// A bullet that is dying or has collision off ignores damage, so a later hit after it
		// breaks does nothing.
		if ( IsDying || !IsCollision ) return;
		// Bullets flagged for default collision take no damage from player shots. Only calls with
		// a null shot, such as ForceDead, get through.
		if ( playerShot != null && _isDefaultCollision ) return;

		// Any accepted hit resets the combo gauge stay time, even on an unbreakable bullet.
		DRHitComboManager.Inst.ResetGaugeStayTime();

		if ( !_isNotAbleDestroy )
		{
			// HP can go below zero, and the check below treats zero or less as broken. For
			// example, 30 HP and 45 damage leave -15 and break the bullet.
			HitPoint = HitPoint - damage;
			if( !ignoreDisplayDamage ){
				CreateDamageLabel( damage, isMinimumDamage, advantage, isCleanHit, isDamageAmplifyEnable );
			}
			
			if ( 0 < HitPoint )
			{

			}
			else
			{
				DRHitComboUtility.CountUpHitCombo();

				// For battle item skills the combo bonus is skipped, but the combo count above
				// still rises.
				if(!isBattleItemSkill) {
					DRHitComboUtility.SetComboBonus( playerShot, null, Element, false );	
				}
				
				// DestroyShotBreak and ItemDrop read this bullet's position after Destroy. Unity
				// destroys the object at the end of the frame, so those reads still see it.
				DestroyShotBreak();
				ItemDrop( playerShot, null, Element );
				// IsDying is set here, so the ShowHpGauge call below returns at once for a broken
				// bullet.
				IsDying = true;
			}
		}
		else
		{
			// An unbreakable bullet keeps its HP and shows a 0 damage label instead.
			CreateDamageLabel( 0, isMinimumDamage, advantage, isCleanHit, isDamageAmplifyEnable );
		}
		
		ShowHpGauge( true );
		
		
		if ( playerShot != null )
		{
			// Whether the player shot is destroyed depends only on the caller's destroyShot flag.
			if ( destroyShot ) Destroy( playerShot.gameObject );
			
			DRData.EElement playerShotElement = DRData.EElement.None;
			bool isSamurai = false;
			// The element stays None and isSamurai stays false when the player shot has no gun or
			// shot data. The Samurai flag is read only from normal-type shots.
			if ( playerShot.UseGunData != null && playerShot.UseGunData.Shot != null )
			{
				playerShotElement = playerShot.UseGunData.Shot.Element;
				
				if ( playerShot.UseGunData.Shot.Type == DRData.EShotType.Normal )
				{
					DRData.DRDataShotNormal normalShot = playerShot.UseGunData.Shot as DRData.DRDataShotNormal;
					if ( normalShot != null )
					{
						isSamurai = normalShot.Effect == DRData.EShotNormalEffect.Samurai;
					}
				}
			}
			
			HitPlayerShot( playerShotElement, isSamurai );
		}
	}

	//---------------------------------------------------
	// 強制的に死亡.
	//---------------------------------------------------
	public void ForceDead()
	{
		// Deals exactly the remaining HP with no player shot, so a breakable bullet breaks, counts
		// toward the combo and drops items, with the damage label suppressed. An unbreakable
		// bullet only shows its zero label.
		TakeDamage( null, HitPoint, null, DRConstant.AttributeRelativeMeritsType.None, false, false, true, false , true );
	}

	//---------------------------------------------------
	// プレイヤーショットの当たり判定取得用場所情報.
	//---------------------------------------------------
	public int[] GetPlaceID()
	{
		float shotRad = ShotRadius;
		
		// Radii of 0.45 or less are raised to 0.45. For example, 0.2 becomes 0.45, while 0.6 stays
		// 0.6.
		if ( ShotRadius <= 0.45f ) shotRad = 0.45f;
		
		return DRUtility.GetPlaceID( _myTransform.localPosition, shotRad );
	}
	//---------------------------------------------------
	// HP ゲージを破棄.
	//---------------------------------------------------
	public void DestroyHpGauge()
	{
		// Clearing the references makes a second call do nothing.
		if ( HpGaugeObj != null ) 
		{
			Destroy( HpGaugeObj );
			HpGaugeObj = null; 
			HpGauge = null;
		}
	}

	//---------------------------------------------------
	// プレイヤーの弾に当たった.
	//---------------------------------------------------
	public void HitPlayerShot( DRData.EElement element, bool isSamurai = false )
	{
		if ( _isNotAbleDestroy )
		{
			// An unbreakable bullet gets the blast with the extra flag set and the invalidation
			// sound instead of hit sounds.
			CreateDefaultHitBlastEffect( _myTransform.position, DRUtility.AttributeToColor( element ) , true );
			SysGame.Sound.PlaySE( "SE_Btl_Enm_Invalidate_Shot", gameObject );
		}
		else
		{
			CreateDefaultHitBlastEffect( _myTransform.position, DRUtility.AttributeToColor( element ) );
			// Compares the player shot's element with this bullet's element. Disadvantage adds the
			// resist sound and Advantage adds the critical sound, and the normal hit sound plays
			// in every case.
			DRConstant.AttributeRelativeMeritsType merits = DRUtility.AttributeCheck( element, Element );
			if ( merits == DRConstant.AttributeRelativeMeritsType.Disadvantage )
			{
				SysGame.Sound.PlaySE( "SE_Btl_Shot_Hit_Resist", gameObject );
			}
			else if ( merits == DRConstant.AttributeRelativeMeritsType.Advantage )
			{
				SysGame.Sound.PlaySE( "SE_Btl_Shot_Hit_Critical", gameObject );
			}
			SysGame.Sound.PlaySE( "SE_Btl_Shot_Hit_Normal", gameObject );
		}
	}

	//---------------------------------------------------
	// お気に入り用
	//---------------------------------------------------
	public List<DRData.DRDataEnemyResistanceValues> GetResistanceValues()
	{
		// Returns the shot data's own list.
		return _shotData.ResistanceValues;
	}

	//---------------------------------------------------
	// 初期化
	//---------------------------------------------------
	public override void Init( DRCharacterCtrlBase ctrl, DRData.DRDataGun gunData )
	{
		base.Init( ctrl, gunData );
		// The base Init resets the flag to false, so this line must come after the base call.
		IsCheckPlayerShotCollision = true;
	}

	//---------------------------------------------------
	// 削除できるのか
	//---------------------------------------------------
	protected override bool IsCanDestroy()
	{
		// For example, a local z of -12 or 21 returns true and a local z of 0 returns false.
		float areaOutBack = -11.0f;
		
		return _myTransform.localPosition.z < areaOutBack || 20.0f < _myTransform.localPosition.z;
	}

	//---------------------------------------------------
	// ヒット
	//---------------------------------------------------
	void Hit()
	{
		// Running into the player removes the bullet with no items, combo or damage label.
		IsCollision = false;
		GameObject hitEffect = CreateDefaultHitBlastEffect( _myTransform.position, DRConstant.EnemyShotHitEffectColor );
		PlayShotHitSE( hitEffect );
		Destroy( gameObject );
	}

	//---------------------------------------------------
	// SE
	//---------------------------------------------------
	private void PlayShotHitSE( GameObject HitEffect = null )
	{
		SysGame.Sound.PlaySE( "SE_Btl_Shot_Hit_Normal", HitEffect );
	}

	//---------------------------------------------------
	// 弾を破壊するだけ
	//---------------------------------------------------
	void DestroyShotBreak()
	{
		Destroy( gameObject );

		// The break effect is parented to the shared shot-hit transform and runs on the
		// player-unit time group, not on this bullet.
		DRRecycleEffect effect = DRObjectRecycleManager.Inst.GetEnemySpecialDestroyEffect( 1 );
		effect.Setup( DRTime.Group.PlayerUnit, DRBattleUtility.Inst.RefShotHitParentTrans, _myTransform.position, _myTransform.rotation );

		// A large bullet doubles the break particle size.
		if ( ShotSize == DRData.EUnitSize.L )
		{
			effect.SetParticleStartSize( 2.0f );
		}
		else
		{
			effect.SetParticleStartSize( 1.0f );
		}
		
		effect.Play( false );

		SysGame.Sound.PlaySE( "SE_Btl_Enm_Break_SpecialShot", gameObject );

		DestroyHpGauge();
	}

	protected override void ShakeCamera()
	{
		if ( DRUtility.IsPlayCameraAnimation( DRUtility.SetAnimCameraType.All3D ) ) return;
		DRUtility.PlayCameraAnimation( DRUtility.SetAnimCameraType.All3D, DRObjectRecycleManager.Inst.GetCameraShakeAnimationClip( DRConstant.CameraShakeAnimID.Golem ) );
	}

	//---------------------------------------------------
	// アイテムをドロップ
	//---------------------------------------------------
	void ItemDrop( DRPlayerShotBase causeShot, DRPlayerCtrl causeSkillUser, DRData.EElement targetElement )
	{
		// Every drop entry spawns one item, and the last entry of skill type is remembered. The
		// killer's support skill bonus then spawns that many extra copies of it; for example, one
		// skill drop with a bonus of 2 gives 3 skill items.
		if ( _shotData.OnDeathDropList != null &&  0 < _shotData.OnDeathDropList.Count )
		{
			DRData.DRDataDrop skillDropData = null;
			
			foreach ( DRData.DRDataDrop d in _shotData.OnDeathDropList )
			{
				if ( d.Type == DRData.EDropType.Skill )
				{
					skillDropData = d;
				}
				
				DRRecycleItem item = DRObjectRecycleManager.Inst.GetItemObject();
				item.MyTransform.parent = DRBattleUtility.Inst.RefItemParentTrans;
				item.MyTransform.localPosition = _myTransform.localPosition;
				item.InitSettingItem( null, d );
			}
			
			DRSupportSkillController supportSkillCtrl = null;
			
			// The bonus comes from the player shot's controller, or from the skill user when there
			// is no shot. With neither, no extra items spawn.
			if ( causeShot != null && causeShot.Ctrl != null )
			{
				supportSkillCtrl = causeShot.Ctrl.SupportSkillCtrl;
			}
			else if ( causeSkillUser != null )
			{
				supportSkillCtrl = causeSkillUser.SupportSkillCtrl;
			}
			
			if ( skillDropData != null && supportSkillCtrl != null )
			{
				int addCount = supportSkillCtrl.GetSkillResourceBonusValue( targetElement );
				
				for ( int i = 0; i < addCount; ++i )
				{
					DRRecycleItem item = DRObjectRecycleManager.Inst.GetItemObject();
					item.MyTransform.parent = DRBattleUtility.Inst.RefItemParentTrans;
					item.MyTransform.localPosition = _myTransform.localPosition;
					item.InitSettingItem( null, skillDropData );
				}
			}
		}
	}

	//---------------------------------------------------
	// ダメージカウント
	//---------------------------------------------------
	private void CreateDamageLabel( int damage, bool? isMinimumDamage, DRConstant.AttributeRelativeMeritsType advantage, bool isCleanHit, bool isDamageAmplifyEnable ) 
	{
		// Critical means the minimum-damage flag is explicitly false, and null counts as not
		// critical. The label is enlarged and outlined only for a critical hit that is also clean
		// or amplified.
		bool isCritical = ( isMinimumDamage == false );
		bool isHighlightDamage = ( isCleanHit || isDamageAmplifyEnable ) && isCritical;
		DRObjectRecycleManager.EnemyDamageID damageID = DRObjectRecycleManager.EnemyDamageID.Normal;
		
		// Advantage values not listed here fall back to the normal label.
		switch ( advantage )
		{
		case DRConstant.AttributeRelativeMeritsType.None:
		default:
			damageID = DRObjectRecycleManager.EnemyDamageID.Normal;
			break;
			
		case DRConstant.AttributeRelativeMeritsType.Advantage:
			damageID = DRObjectRecycleManager.EnemyDamageID.Critical;
			break;
			
		case DRConstant.AttributeRelativeMeritsType.Disadvantage:
			damageID = DRObjectRecycleManager.EnemyDamageID.Resist;
			break;
		}
		
		DRRecycleEnemyDamage dmgObj = DRObjectRecycleManager.Inst.GetEnemyDamageObject( damageID );
		dmgObj.MyTransform.parent = DREnemyManager.Inst.RefDamageParentTrans;
		dmgObj.MyTransform.localScale = isHighlightDamage ? DRConstant.CleanHitDamageObjectSize : Vector3.one;
		dmgObj.MyTransform.localPosition = DRUtility.GetPositionToScreen( DRPhaseManager.Inst.Ref3DCamera, _myTransform.position );
		
		// The outline stays black unless the hit is highlighted. A highlighted hit with an
		// unlisted advantage also stays black.
		Color outlineColor = Color.black;
		
		if(isHighlightDamage)
		{
			switch ( advantage )
			{
			case DRConstant.AttributeRelativeMeritsType.None:
				outlineColor = DRConstant.CleanHitOutLineNormalColor;
				break;
				
			case DRConstant.AttributeRelativeMeritsType.Advantage:
				outlineColor = DRConstant.CleanHitOutLineCriticalColor;
				break;
				
			case DRConstant.AttributeRelativeMeritsType.Disadvantage:
				outlineColor = DRConstant.CleanHitOutLineResistColor;
				break;
			}
		}
		
		dmgObj.Play( damage, outlineColor, true );
	}

	//---------------------------------------------------
	// HP ゲージ表示.
	//---------------------------------------------------
	private void ShowHpGauge( bool isShow, bool isAlwaysDisp = false )
	{
		// Broken bullets are skipped, and so are unbreakable ones, which have no gauge.
		if ( IsDying ) return;
		if ( HpGaugeObj == null ) return;
		
		if ( isShow )
		{
			if ( !HpGaugeObj.activeSelf ) HpGaugeObj.SetActive( true );
		}
		else
		{
			if ( HpGaugeObj.activeSelf ) HpGaugeObj.SetActive( false );
		}
		
		float hpRate = 0.0f;
		// The bar shows remaining HP as a ratio, for example 15 of 60 shows 0.25. It is 0 when the
		// maximum is 0.
		if ( MaxHitPoint != 0 ) hpRate = (float)HitPoint / (float)MaxHitPoint;

		HpGauge.RefreshHpSlider( _isNotAbleDestroy ? 1.0f : hpRate );
		HpGauge.AlwaysDisp = isAlwaysDisp;
	}

	//---------------------------------------------------
	// 弾の色を変更
	//---------------------------------------------------
	private void SetShotEffectColor( Color color )
	{	
		// Only breakable bullets are tinted. The first effect child that has an e_shot node gets
		// every particle start colour set, including inactive ones, and then the loop stops.
		if ( !_isNotAbleDestroy )
		{
			for ( int childNum = 0; childNum < _effect.MyTransform.childCount; childNum++ )
			{
				Transform child = _effect.MyTransform.GetChild( childNum );
				if ( child == null ) continue;

				Transform shotEffectObj = child.FindChild( "e_shot" );
				if ( shotEffectObj == null ) continue;
				
				ParticleSystem[] shotPss = shotEffectObj.GetComponentsInChildren<ParticleSystem>( true );
				foreach ( ParticleSystem shotPs in shotPss )
				{
					shotPs.startColor = color;
				}
				break;
			}
		}
	}
	//---------------------------------------------------
	// 弾エフェクトを生成
	//---------------------------------------------------
	private DRRecycleEffect CreateBulletEffect()
	{
		DRRecycleEffect effect;
		int seedNum = 1;
		
		// Each effect family maps to 1, 3 or 5, and any unlisted effect type keeps 1. An
		// unbreakable bullet takes the next number up.
		switch ( _shotData.EffectShot )
		{
		case DRData.EShotBreakableBullet.SlashMedium:
		case DRData.EShotBreakableBullet.SlashLarge:
			seedNum = 1;
			break;
			
		case DRData.EShotBreakableBullet.MagicMedium:
		case DRData.EShotBreakableBullet.MagicLarge:
			seedNum = 3;
			break;
			
		case DRData.EShotBreakableBullet.BlowMedium:
		case DRData.EShotBreakableBullet.BlowLarge:
			seedNum = 5;
			break;
		}
		if ( _isNotAbleDestroy )
		{
			seedNum += 1;
		}
		effect = DRObjectRecycleManager.Inst.GetEnemySpecialBulletEffect( seedNum );
		
		return effect;
	}

	//---------------------------------------------------
	// BOSS弾サイズ取得
	//---------------------------------------------------
	private void SetShotSize()
	{
		// Medium, unless one of the three Large effect types is used.
		ShotSize = DRData.EUnitSize.M;
		
		if( 
			_shotData.EffectShot == DRData.EShotBreakableBullet.SlashLarge ||
			_shotData.EffectShot == DRData.EShotBreakableBullet.MagicLarge ||
			_shotData.EffectShot == DRData.EShotBreakableBullet.BlowLarge
		  )
		{
			ShotSize = DRData.EUnitSize.L;
		}
	}

	//---------------------------------------------------
	// ボスの破壊可能を設定
	//---------------------------------------------------
	private void SetBreakable()
	{
		_isNotAbleDestroy = _shotData.IsUnbreakable;
	}

	//---------------------------------------------------
	// 発射エフェクトを作成
	//---------------------------------------------------
	protected void CreateStartEffect()
	{
		Transform parent = DRBattleUtility.Inst.RefShotEffectTrans;

		// The muzzle effect is parented to the shared shot-effect transform rather than to this
		// bullet, while the bullet effect below is parented to this bullet.
		_shootEffect = DRObjectRecycleManager.Inst.GetEnemySpecialShootEffect( 1 );
		_shootEffect.Setup( DRTime.Group.EnemyShot, parent, _myTransform.position, _myTransform.rotation );

		_effect = CreateBulletEffect();
		_effect.Setup( DRTime.Group.EnemyShot, _myTransform, _myTransform.position, _myTransform.rotation );

		_myColor = DRUtility.AttributeToColor( _shotData.Element );
		// Tinting must follow CreateBulletEffect, because SetShotEffectColor walks _effect's
		// children.
		SetShotEffectColor( _myColor );

		// Defaults are set first, and for large bullets 2.0 then overrides both sizes.
		_shootEffect.SetParticleStartSize( 1.0f );
		_effect.SetParticleStartSize( _shotData.EffectScale );

		if ( ShotSize == DRData.EUnitSize.L )
		{
			_shootEffect.SetParticleStartSize( 2.0f );
			_effect.SetParticleStartSize( 2.0f );
			_effect.MyTransform.localPosition += new Vector3( 0.0f, 0.0f, 1.0f );//エフェクトの高さをずらす場合その分エフェクト位置をずらす、リサイクルエフェクトの初期化で０に戻しているため
		}
		else
		{
			_effect.MyTransform.localPosition = Vector3.zero;//リサイクルエフェクトの初期化で０に戻しているため
		}

		_shootEffect.Play( false );
		_effect.Play( false );
	}

	//---------------------------------------------------
	// HP ゲージ
	//---------------------------------------------------
	protected void CreateHpGauge()
	{
		// Unbreakable bullets get no gauge, so HpGauge stays null and the gauge code skips them.
		if ( _isNotAbleDestroy ) return;
		
		HpGaugeObj = DRUtility.Instantiate( DREnemyManager.Inst.RefPrefHPSlider, DREnemyManager.Inst.RefHPSliderParentTrans );
		HpGauge = HpGaugeObj.GetComponent<DREnemyHpSlider>();
		// The bar scale uses medium size even for large bullets.
		HpGauge.SettingSlider( null, DRUtility.SizeToHpBarScale( DRData.EUnitSize.M ) );
		DRUtility.ChangeSlicedSpriteName( HpGaugeObj.transform, Element );
	}

	//---------------------------------------------------
	// SEを鳴らす
	//---------------------------------------------------
	protected void PlaySound()
	{
		SysGame.Sound.PlaySE( "SE_Btl_Enm_SpecialShot_Fire", gameObject );
		string seName = "SE_Btl_Enm_SpecialShot";
		// An unbreakable bullet loops the _Invincible variant. The handle is kept so OnDestroy can
		// stop it.
		if ( _isNotAbleDestroy ) seName += "_Invincible";
		_seID = SysGame.Sound.PlaySE( seName, gameObject );
	}

	//---------------------------------------------------
	// ダメージ増幅フィールドの色点滅
	//---------------------------------------------------
	private IEnumerator DamageAmplifyFieldFlashing()
	{
		float ratio = 0.0f;
		Color defaultColor = _myColor;
		Color targetColor = Color.black;

		while( true )
		{
			// Each frame blends from the attribute colour toward black by a shared tween value, so
			// all flashing bullets pulse together. For example, a ratio of 0.5 gives half the
			// attribute colour. The loop runs until TriggerExit stops it or the object is
			// destroyed.
			ratio = DRGlobalCalculateManager.Inst.RefNewIconHighSpeedSyncTweenAlpha.value;
			SetShotEffectColor( ( targetColor - defaultColor ) * ratio + defaultColor );
			yield return 0;
		}
	}

	private void ResetDamageAmplifyFieldFlashing()
	{
		SetShotEffectColor( _myColor );
	}
}
