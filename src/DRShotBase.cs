/*
 * Abstract MonoBehaviour base for shots. Awake caches the transform, GameObject and instance ID,
 * and Update destroys the shot's GameObject once its local z leaves the range -16 to 20. It also
 * gives subclasses hit helpers: a tinted default or invalid hit effect, a camera shake, and a hit
 * effect chosen by damage element. Collision offset, radius and the stay-after-hit flag are set
 * only by subclasses.
 */
using UnityEngine;

public abstract class DRShotBase : MonoBehaviour
{
	/// <summary>
	/// Not set here, since the base Init is empty; subclasses must assign it before GetShotSize is
	/// used.
	/// </summary>
	protected DRData.DRDataGun GunData;
	protected Transform _myTransform;
	protected DRRecycleEffect _hitBlastEffect;

	//--------------------------------------------
	// プロパティ定義
	//--------------------------------------------
	public DRData.DRDataGun UseGunData
	{
		get
		{
			return GunData;
		}
	}

	public Vector3 CollisionOffset { get; protected set; }	// 当り判定のオフセットに使用
	public float ShotRadius { get; protected set; }	// 当り判定に使用
	public bool IsCollision { get; protected set; }	// 当たった弾が消えないタイプ

	public Transform MyTransform
	{
		get
		{
			return _myTransform;
		}
	}

	private GameObject _myGameObject;
	/// <summary>
	/// Reads the GameObject cached in Awake.
	/// </summary>
	public bool IsActiveSelf
	{
		get
		{
			return _myGameObject.activeSelf;
		}
	}

	public int MyInstanceID { get; private set; }

	// プロパティ定義、ここまで

	protected virtual void Awake()
	{
		// Subclasses overriding Awake must call this base method, or MyTransform, IsActiveSelf and
		// MyInstanceID have nothing behind them.
		_myTransform = transform;
		_myGameObject = gameObject;

		MyInstanceID = gameObject.GetInstanceID();
	}

	protected virtual void Start()
	{
	}

	protected virtual void OnDestroy()
	{
	}	

	public virtual void Init(DRCharacterCtrlBase ctrl, DRData.DRDataGun gunData)
	{
	}

	protected virtual void Update()
	{
		// Subclasses can change the destroy rule by overriding IsCanDestroy.
		if(this.IsCanDestroy())
		{
			Destroy(this.gameObject);
		}
	}


	public virtual float GetShotSize()
	{
		return this.GunData.Shot.CollisionRadius;
	}

	protected virtual bool IsCanDestroy()
	{
		float _positionZ = _myTransform.localPosition.z;
		// Both bounds are exclusive, e.g. z = 20.5 or -16.1 destroys the shot, while z = 20 or -16
		// keeps it.
		return (_positionZ < -16f || 20f < _positionZ);
	}

	/// <summary>
	/// Returns null when the reduction option turns effects off, or when a point beyond z 16 falls
	/// left, right or above the 3D camera's view. A viewport position of (1.2, 0.5) is rejected,
	/// but points below the bottom edge are not checked. Otherwise it returns the played effect's
	/// object.
	/// </summary>
	protected GameObject CreateDefaultHitBlastEffect(Vector3 effectPosition, Color color, bool isInvalid = false)
	{
		// effectPosition が自機手前にある場合は、画面内の座標であるかを計算
		if(DRBattleUtility.Inst.IsCreateEffectFromReductionOption == false) return null;

		// Only points beyond z 16 get the on-screen test; nearer points always get an effect.
		if(effectPosition.z > 16f)
		{
			Vector3 _viewportPos = DRPhaseManager.Inst.Ref3DCamera.WorldToViewportPoint(effectPosition);
			if(_viewportPos.x < 0f || _viewportPos.x > 1f || _viewportPos.y > 1f) return null;
		}

		Transform _hitParent = DRBattleUtility.Inst.RefShotHitParentTrans;

		DRRecycleEffect hitBlastEffect = isInvalid ? DRObjectRecycleManager.Inst.GetCommonShotEffect(DRObjectRecycleManager.CommonShotEffectID.HitEffectInvalid) : DRObjectRecycleManager.Inst.GetCommonShotEffect(DRObjectRecycleManager.CommonShotEffectID.HitDefaultEffect);
		hitBlastEffect.Setup(DRTime.Group.Other, _hitParent, effectPosition);
		hitBlastEffect.EffectColor = color;
		hitBlastEffect.SetParticleStartSize(1f);
		hitBlastEffect.Play();

		return hitBlastEffect.Effect;
	}

	/// <summary>
	/// カメラを揺らす
	/// </summary>
	protected virtual void ShakeCamera()
	{
		// 他のカメラ演出を再生中
		if(DRUtility.IsPlayCameraAnimation(DRUtility.SetAnimCameraType.All3D)) return;

		DRUtility.PlayCameraAnimation(DRUtility.SetAnimCameraType.All3D, DRObjectRecycleManager.Inst.GetCameraShakeAnimationClip(DRConstant.CameraShakeAnimID.M));
	}

	/// <summary>
	/// An invalid hit overrides the element, and elements not listed fall back to the default hit
	/// effect.
	/// </summary>
	protected DRRecycleEffect GetHitDamageEffect(DRData.EDamageElementType damageElementType, bool isInvalid)
	{
		if(isInvalid) return DRObjectRecycleManager.Inst.GetCommonShotEffect(DRObjectRecycleManager.CommonShotEffectID.HitEffectInvalid);

		DRObjectRecycleManager.CommonShotEffectID _commonShotEffectID = DRObjectRecycleManager.CommonShotEffectID.HitDefaultEffect;
		switch(damageElementType)
		{
		case DRData.EDamageElementType.Slash:
			_commonShotEffectID = DRObjectRecycleManager.CommonShotEffectID.HitSlashEffect;
			break;

		case DRData.EDamageElementType.Blow:
			_commonShotEffectID = DRObjectRecycleManager.CommonShotEffectID.HitBlowEffect;
			break;

		case DRData.EDamageElementType.Piercing:
			_commonShotEffectID = DRObjectRecycleManager.CommonShotEffectID.HitPiercingEffect;
			break;

		case DRData.EDamageElementType.Magic:
			_commonShotEffectID = DRObjectRecycleManager.CommonShotEffectID.HitMagicEffect;
			break;

		case DRData.EDamageElementType.Explosion:
			_commonShotEffectID = DRObjectRecycleManager.CommonShotEffectID.HitExplosionEffect;
			break;
		}

		return DRObjectRecycleManager.Inst.GetCommonShotEffect(_commonShotEffectID);
	}
}
