using UnityEngine;
using DRData;

public static partial class DRUtility
{
	// --- Elements

	/// <summary>
	/// Element advantage of an attack on a target. Fire beats Wood, Wood beats Water and Water beats Fire
	/// (the reverse is a disadvantage); Light and Dark each beat the other; None, and equal elements, are neutral.
	/// </summary>
	public static DRConstant.AttributeRelativeMeritsType AttributeCheck(EElement attackElement, EElement targetElement)
	{
		if(attackElement == EElement.Light || attackElement == EElement.Dark)
		{
			bool isOpposite = (targetElement == EElement.Light || targetElement == EElement.Dark) && targetElement != attackElement;
			return isOpposite ? DRConstant.AttributeRelativeMeritsType.Advantage : DRConstant.AttributeRelativeMeritsType.None;
		}

		if(GetWeakElement(attackElement) == targetElement)
		{
			return DRConstant.AttributeRelativeMeritsType.Advantage;
		}
		if(GetWeakElement(targetElement) == attackElement)
		{
			return DRConstant.AttributeRelativeMeritsType.Disadvantage;
		}
		return DRConstant.AttributeRelativeMeritsType.None;
	}

	/// <summary>
	/// The element that the given one of the three colours beats; Max for the others.
	/// </summary>
	private static EElement GetWeakElement(EElement element)
	{
		switch(element)
		{
		case EElement.Fire:		return EElement.Wood;
		case EElement.Wood:		return EElement.Water;
		case EElement.Water:	return EElement.Fire;
		default:				return EElement.Max;
		}
	}

	/// <summary>
	/// Element number (1 Fire ... 6 None) to the element; other numbers give None.
	/// </summary>
	public static EElement IntToAttribute(int value)
	{
		if(value < (int)EElement.Fire || (int)EElement.None < value)
		{
			return EElement.None;
		}
		return (EElement)value;
	}

	/// <summary>
	/// Colour of the element's shots and effects; None and unknown elements are white.
	/// </summary>
	public static Color AttributeToColor(EElement element)
	{
		switch(element)
		{
		case EElement.Fire:		return new Color(1.0f, 0.25f, 0.1f, 1.0f);
		case EElement.Water:	return new Color(0.1f, 0.5f, 1.0f, 1.0f);
		case EElement.Wood:		return new Color(0.2f, 0.9f, 0.2f, 1.0f);
		case EElement.Light:	return new Color(1.0f, 0.9f, 0.3f, 1.0f);
		case EElement.Dark:		return new Color(0.6f, 0.2f, 0.9f, 1.0f);
		default:				return Color.white;
		}
	}

	/// <summary>
	/// Text colour of a skill name of the element: the element colour lightened so that it reads on the skill window.
	/// </summary>
	public static Color AttributeToSkillStrColor(EElement element)
	{
		return Color.Lerp(AttributeToColor(element), Color.white, 0.4f);
	}

	// --- Sizes

	/// <summary>
	/// Model scale of an enemy of the size; the enemy's collision sphere scales with it.
	/// </summary>
	public static float SizeToScale(EUnitSize size)
	{
		switch(size)
		{
		case EUnitSize.M:	return 1.5f;
		case EUnitSize.L:	return 2.0f;
		case EUnitSize.LL:	return 3.0f;
		default:			return 1.0f;
		}
	}

	/// <summary>
	/// Half extents of an enemy of the size on the field: x across, y in depth (z).
	/// </summary>
	public static Vector2 SizeToScaleVector2(EUnitSize size)
	{
		float scale = SizeToScale(size);
		return new Vector2(scale, scale);
	}

	/// <summary>
	/// Distance from an enemy's position to the front of its collision sphere (centre 0.6 and radius 0.5 times
	/// the scale, as DREnemyCtrlBase sets them), which is what reaches the deadline.
	/// </summary>
	public static float SizeToScaleDeadlineY(EUnitSize size)
	{
		return (0.6f + 0.5f) * SizeToScale(size);
	}

	/// <summary>
	/// Width and height in pixels of the HP bar frame of an enemy of the size.
	/// </summary>
	public static Vector2 SizeToHpBarScale(EUnitSize size)
	{
		switch(size)
		{
		case EUnitSize.M:	return new Vector2(110f, 18f);
		case EUnitSize.L:	return new Vector2(150f, 20f);
		case EUnitSize.LL:	return new Vector2(200f, 22f);
		default:			return new Vector2(80f, 16f);
		}
	}

	/// <summary>
	/// Particle start size of the fever (and helper) aura around an enemy of the size.
	/// </summary>
	public static float GetEnemyFeverAuraSize(EUnitSize size)
	{
		return 2.0f * SizeToScale(size);
	}

	/// <summary>
	/// Rate applied to the particle sizes of the special attack aura and skill effects of an enemy of the size.
	/// </summary>
	public static float GetEnemySpAttackAuraSize(EUnitSize size)
	{
		return SizeToScale(size);
	}

	/// <summary>
	/// Rate applied to the particle sizes of a damage skill's element effect of the level; other levels keep 1.
	/// </summary>
	public static float GetDamageAttributeEffectSize(DRConstant.DamageEffectLevel level)
	{
		return (level == DRConstant.DamageEffectLevel.Super) ? 1.5f : 1.0f;
	}

	/// <summary>
	/// Size class of a shot from its collision radius.
	/// </summary>
	public static DRConstant.Size ConvShotSize(float radius)
	{
		if(radius <= 0.25f)	return DRConstant.Size.S;
		if(radius <= 0.5f)	return DRConstant.Size.M;
		if(radius <= 1.0f)	return DRConstant.Size.L;
		return DRConstant.Size.LL;
	}

	/// <summary>
	/// Size class of an explosion from its blast radius.
	/// </summary>
	public static DRConstant.Size ConvExplosionSize(float radius)
	{
		if(radius <= 1.0f)	return DRConstant.Size.S;
		if(radius <= 2.0f)	return DRConstant.Size.M;
		if(radius <= 3.0f)	return DRConstant.Size.L;
		return DRConstant.Size.LL;
	}

	// --- Field

	/// <summary> Columns of the field's place grid (x from -6 to 6, one unit a cell). </summary>
	private const int PlaceColumnCount = 12;
	/// <summary> Rows of the field's place grid (z from 10 down to -6, one unit a cell). </summary>
	private const int PlaceRowCount = 16;
	/// <summary> The back line that the rearmost enemy row is pushed back to after a deadline. </summary>
	private const float DeadlineBackLineZ = 8.0f;

	/// <summary>
	/// Local position of the centre of the place (index into PositionEffectiveLevels): 12 places a row,
	/// the first row at the back.
	/// </summary>
	public static Vector3 GetPlacePosition(int placeID)
	{
		return new Vector3(-5.5f + placeID % PlaceColumnCount, 0.0f, 9.5f - placeID / PlaceColumnCount);
	}

	/// <summary>
	/// Places whose cell a circle of the radius around the local position overlaps; null when it is off the grid.
	/// </summary>
	public static int[] GetPlaceID(Vector3 localPosition, float radius)
	{
		var placeIDs = new System.Collections.Generic.List<int>();
		for(int i = 0; i < PlaceColumnCount * PlaceRowCount; ++i)
		{
			Vector3 center = GetPlacePosition(i);
			float dx = Mathf.Max(Mathf.Abs(localPosition.x - center.x) - 0.5f, 0.0f);
			float dz = Mathf.Max(Mathf.Abs(localPosition.z - center.z) - 0.5f, 0.0f);
			if(dx * dx + dz * dz < radius * radius)
			{
				placeIDs.Add(i);
			}
		}
		return (placeIDs.Count == 0) ? null : placeIDs.ToArray();
	}

	/// <summary>
	/// Distance that the enemies (and background) go back after a deadline: the rearmost enemy goes back to the
	/// back line; none without an enemy or when it is there already.
	/// </summary>
	public static float DeadlineBackValue(DREnemyCtrlBase upEndCtrl)
	{
		if(upEndCtrl == null)
		{
			return 0.0f;
		}
		float rearZ = upEndCtrl.MyTransform.localPosition.z + SizeToScaleVector2(upEndCtrl.EnemyUnitData.Size).y;
		return Mathf.Max(DeadlineBackLineZ - rearZ, 0.0f);
	}

	/// <summary>
	/// Clockwise angle (0 to 360 degrees, seen from the up side) that turns the from direction onto the to direction.
	/// </summary>
	public static float ClockwiseAngleBetweenVectors(Vector3 from, Vector3 to, Vector3 up)
	{
		float angle = Vector3.Angle(from, to);
		if(Vector3.Dot(Vector3.Cross(from, to), up) < 0.0f)
		{
			angle = 360.0f - angle;
		}
		return angle;
	}

	/// <summary>
	/// Quadratic ease in and out: the value at time t of a move from b by c that takes d.
	/// </summary>
	public static float QuadraticEaseInOut(float t, float b, float c, float d)
	{
		t /= d / 2.0f;
		if(t < 1.0f)
		{
			return c / 2.0f * t * t + b;
		}
		t -= 1.0f;
		return -c / 2.0f * (t * (t - 2.0f) - 1.0f) + b;
	}

	// --- Battle objects

	/// <summary>
	/// Puts the object under the battle's trash parent, whose children are destroyed at the next wave
	/// and at the end of the battle.
	/// </summary>
	public static void AddBattleTrash(GameObject obj)
	{
		if(obj == null)
		{
			return;
		}
		obj.transform.parent = DRBattleUtility.Inst.RefBattleTrashParentObj.transform;
	}

	/// <summary>
	/// Destroys the effects that last only while the active phase does.
	/// </summary>
	public static void DestroyActivePhaseEffect()
	{
		foreach(DRActivePhaseEffectAutoDestroy effect in Object.FindObjectsOfType<DRActivePhaseEffectAutoDestroy>())
		{
			effect.DestroyObject();
		}
	}

	/// <summary>
	/// Time at which the direction (a prefab of DRDecorate steps) has run its last step.
	/// </summary>
	public static float CalcGachaDirectionFinishTime(GameObject direction)
	{
		float finishTime = 0.0f;
		foreach(DRDecorateSimpleUpdate decorate in direction.GetComponentsInChildren<DRDecorateSimpleUpdate>(true))
		{
			finishTime = Mathf.Max(finishTime, decorate.GetWaitTime());
		}
		return finishTime;
	}

	// --- Battle cameras

	/// <summary>
	/// The battle's 3D cameras that a camera animation plays on.
	/// </summary>
	public enum SetAnimCameraType
	{
		Default3D,
		Middle3D,
		Foreground3D,
		Background3D,
		All3D,
	}

	/// <summary>
	/// Camera objects of the type.
	/// </summary>
	private static GameObject[] GetAnimCameraObjs(SetAnimCameraType type)
	{
		DRBattleUtility battle = DRBattleUtility.Inst;
		switch(type)
		{
		case SetAnimCameraType.Default3D:		return new GameObject[] { battle.Ref3DCameraObj };
		case SetAnimCameraType.Middle3D:		return new GameObject[] { battle.Ref3DMiddleCameraObj };
		case SetAnimCameraType.Foreground3D:	return new GameObject[] { battle.Ref3DForegroundCameraObj };
		case SetAnimCameraType.Background3D:	return new GameObject[] { battle.Ref3DBackgroundCameraObj };
		default:
			return new GameObject[] { battle.Ref3DCameraObj, battle.Ref3DMiddleCameraObj, battle.Ref3DForegroundCameraObj, battle.Ref3DBackgroundCameraObj };
		}
	}

	/// <summary>
	/// Plays the clip on the cameras of the type; DRCameraAnimCtrl puts each camera back when it ends.
	/// A camera that is already animating keeps its control, so it still goes back to its first pose.
	/// </summary>
	public static void PlayCameraAnimation(SetAnimCameraType type, AnimationClip clip)
	{
		if(clip == null)
		{
			return;
		}
		foreach(GameObject cameraObj in GetAnimCameraObjs(type))
		{
			DRCameraAnimCtrl ctrl = cameraObj.GetComponent<DRCameraAnimCtrl>();
			if(ctrl == null)
			{
				ctrl = cameraObj.AddComponent<DRCameraAnimCtrl>();
			}
			if(ctrl.Anim == null)
			{
				ctrl.Anim = cameraObj.GetComponent<Animation>();
			}
			if(ctrl.Anim == null)
			{
				ctrl.Anim = cameraObj.AddComponent<Animation>();
			}
			ctrl.Anim.AddClip(clip, clip.name);
			ctrl.Anim.Play(clip.name, PlayMode.StopAll);
		}
	}

	/// <summary>
	/// Whether a camera animation is playing on any camera of the type.
	/// </summary>
	public static bool IsPlayCameraAnimation(SetAnimCameraType type)
	{
		foreach(GameObject cameraObj in GetAnimCameraObjs(type))
		{
			DRCameraAnimCtrl ctrl = cameraObj.GetComponent<DRCameraAnimCtrl>();
			if(ctrl != null && ctrl.Anim != null && ctrl.Anim.isPlaying)
			{
				return true;
			}
		}
		return false;
	}
}
