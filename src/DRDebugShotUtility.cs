/*
 * Holds debug settings for shots, guns and gun sets in static fields, so every caller reads and
 * writes the same three objects. Static setter methods are addressed by an integer index. The
 * nested DebugDataGun reaches back into the shared shot settings through the outer class's static
 * members.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// バレットデバッグ.
/// </summary>
public class DRDebugShotUtility : MonoBehaviour
{
	/// <summary>
	/// IsEnable is static, so it is one switch shared by all code in the process, not one per
	/// component.
	/// </summary>
	public static bool IsEnable = false;
	
	/// <summary>
	/// The field initializers define the default debug shot: a normal, fire-element shot with
	/// damage 1, speed 15 and collision radius 0.8.
	/// </summary>
	public class DebugParamShot
	{
		public long ID;
		public DRData.EShotType Type = DRData.EShotType.Normal;
		public DRData.EElement Element = DRData.EElement.Fire;
		public DRData.EDeathAnimation DeathAnimation;
		public float Damage = 1f;
		public float Speed = 15f;
		public float CollisionRadius = 0.8f;
		public bool IsEnableDebugShotEffect = false;
		
		public DRData.EShotNormalEffect ShotNormalEffect = DRData.EShotNormalEffect.Knight;
		
		public int ShotLaserEffect = -1;
		
		public DRData.EShotExplosiveEffect ShotExplosiveEffect = DRData.EShotExplosiveEffect.MediumExplosion;
		public bool IsDragonExplosive = false;
		
		public DRData.EShotDamageAreaEffect ShotDamageAreaEffect = DRData.EShotDamageAreaEffect.Medium;
		
		public DRData.EShotBoomerangEffect ShotBoomerangEffect = DRData.EShotBoomerangEffect.Shot;
		public float Range = 15f;
		
		public bool IsMultihit = false;
		public int PenetratingNum = -1;
		public float MultihitInterval = 0.1f;
		
		public bool IsDefenseIgnoring = false;
		public bool IsPenetrating = false;
		
		public int OptionNum = 1;
		public DRData.EOptionType OptionType = DRData.EOptionType.Fixed;
		public bool IsChangeOptionType = false;
		public bool IsChangeOptionEffect = false;
		public DRData.EClass OptionEffectClass = DRData.EClass.Knight;
		
		public bool IsChangeEnemySpecialShotType = false;
		public int EnemySpecialShotType = -1;
		public int EnemySpecialShotSize = -1;
		public int EnemySPShotArmour;
		public DRData.EElement EnemySpecialShotElement = DRData.EElement.Fire;
		
		public bool IsChangeEnemySpecialShotSize = false;
		
		public bool IsChangeFieldShotType = false;
		public DRData.EFieldType FieldShotType;
		public DRData.EShotFieldEffect FieldShotEffect;
	}
	
	/// <summary>
	/// Default gun: fires every 1.56 seconds in single-shot bursts, with no first-fire delay and no
	/// charge time.
	/// </summary>
	public class DebugParamGun
	{
		public long ID;
		
		public DRData.DRDataShot Shot;
		public float FireInterval = 1.56f;
		public int BurstCount = 1;
		public float BurstInterval = 0.5f;
		public float Angle = 0f;
		public DRData.EAimMode AimMode;
		public float FirstFireDelay = 0f;
		public float ChargeTime = 0f;
		public DRData.EChargeEffect ChargeEffect = DRData.EChargeEffect.Short;
		/// <summary>
		/// FireCount is nullable, so null is a value distinct from every count; it starts at 9.
		/// </summary>
		public int? FireCount = 9;
		
		// 発射位置.
		public bool IsLaunchingCoordinates = false;
		/// <summary>
		/// Both launch coordinates default to zero and pair with the IsLaunchingCoordinates flag
		/// above, which starts false.
		/// </summary>
		public float LaunchingCoordinatesX = 0f;
		public float LaunchingCoordinatesY = 0f;
	}
	
	/// <summary>
	/// Being nested, DebugDataGun calls the outer class's static members, such as SetDebugShotData
	/// and _debugShotParam, without qualifying them.
	/// </summary>
	public class DebugDataGun
	{
		public DebugDataGun(long id)
		{
		}
		
		/// <summary>
		/// Delegates to the virtual SetDebugGunData, so a subclass changes what initialization does
		/// by overriding that method.
		/// </summary>
		public void InitializeFromDB()
		{
			SetDebugGunData();
		}
		
		public void SetData(DRData.DRDataGun GunData)
		{
		}
		
		public void SetDebugShotParam()
		{
			// Passes the shared shot type as its integer enum value, so the index depends on the
			// declared order of DRData.EShotType.
			SetDebugShotData((int)_debugShotParam.Type);
		}
		
		protected virtual void SetDebugGunData()
		{
		}
	}
	
	/// <summary>
	/// Groups DebugDataGun entries under one ID with a text description. GunList starts as an empty
	/// list, not null.
	/// </summary>
	public class DebugParamGunSet
	{
		public long ID;
		
		public List<DebugDataGun> GunList = new List<DebugDataGun>();
		
		public string Description;
	}
	
	/// <summary>
	/// Static field initializers create these three objects once, before the class is first used.
	/// Changes made through any reference are visible everywhere.
	/// </summary>
	public static DebugParamShot _debugShotParam = new DebugParamShot();
	public static DebugParamGun _debugGunParam = new DebugParamGun();
	public static DebugParamGunSet _debugGunSetParam = new DebugParamGunSet();

	public static void AddGun()
	{
		return;
	}
	
	public static void ClearGun()
	{
		return;
	}
	
	public static void SetDefault()
	{
		return;
	}
	
	public static void SetDebugShotData(int idx)
	{
		return;
	}
	
	public static void SetNormalShotEffect(int idx)
	{
		return;
	}

	public static void SetLaserShotEffect(int idx)
	{
		return;
	}
	
	public static void SetExplosiveShotEffect(int idx)
	{
		return;
	}
	
	public static void SetBoomerangShotEffect(int idx)
	{
		return;
	}
	
	public static void SetDamageAreaShotEffect(int idx)
	{
		return;
	}
	
	public static void SetOptionNum(int idx)
	{
		return;
	}
	
	public static void SetOptionType(int idx)
	{
		return;
	}
	
	public static void SetEnemySPShotType(int idx)
	{
		return;
	}
	
	public static void SetEnemySPShotArmour(int idx)
	{
		return;
	}
	
	public static void SetEnemySPShotSize(int idx)
	{
		return;
	}
	
	public static void WriteDebugShotData()
	{
		return;
	}
	
	private static void WriteLog(string text, bool isColor = false)
	{
		return;
	}
}
