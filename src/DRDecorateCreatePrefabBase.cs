/*
 * Creates a prefab under the shared 3D or 2D skill parent, or unparented, and schedules its
 * destruction. Subclasses call Create. Passing isLastCreate also destroys this object after the
 * same delay and disables this component.
 */
using UnityEngine;

/// <summary>
/// エフェクトを指示したTransformの子部分に生成するScript（ダメージ表記向け）.
/// </summary>
public class DRDecorateCreatePrefabBase : DRDecorateSimpleUpdate 
{
	[System.Serializable]
	protected enum CreatePlace
	{
		Place3D,
		Place2D,
	}
	
	[System.Serializable]
	protected class SetData
	{
		public float DestroyTime;
		public Vector3 OffsetPosition;
		public Vector3 OffsetRotation;
	}
	
	[SerializeField]
	private GameObject	Prefab;
	[SerializeField]
	private CreatePlace	Place;
	[SerializeField]
	private bool		IsPrefabTransform;
	
	private const float RatioX = 1.3333334f;
	private const float RatioY = 2f;

	protected GameObject Create(SetData data, bool isLastCreate)
	{
		GameObject displayPrefab;
		
		if(Place == CreatePlace.Place3D)
		{
			// With IsPrefabTransform set, the object keeps the prefab's own transform, and the
			// offsets in data are ignored.
			if(IsPrefabTransform)
			{
				displayPrefab = Instantiate(Prefab) as GameObject;
			} 
			else
			{		
				Transform parentTransform = DRBattleUtility.Inst.RefSkill3DParentObj.transform;
				displayPrefab = DRUtility.Instantiate(Prefab, parentTransform);
				// The offset is added in world space to the parent's world position. The rotation
				// is applied on top of the prefab's existing local rotation.
				displayPrefab.transform.position = parentTransform.position + data.OffsetPosition;
				displayPrefab.transform.localRotation *= Quaternion.Euler(data.OffsetRotation);
			}
		}
		else
		{
			
			if(IsPrefabTransform)
			{
				displayPrefab = Instantiate(Prefab) as GameObject;
			} 
			else
			{
				Transform parentTransform = DRBattleUtility.Inst.RefSkill2DParentObj.transform;
				displayPrefab = DRUtility.Instantiate(Prefab, parentTransform);
				
				// A 2D offset is centred on 0.5 and scaled per axis. For example, (1, 0.75, 0)
				// becomes ((1-0.5)*1.3333334, (0.75-0.5)*2, 0) = (0.6666667, 0.5, 0). The z value
				// is used unchanged.
				Vector3 offset = new Vector3((data.OffsetPosition.x - 0.5f) * RatioX, (data.OffsetPosition.y - 0.5f) * RatioY, data.OffsetPosition.z);
				displayPrefab.transform.position = parentTransform.position + offset;
				displayPrefab.transform.localRotation *= Quaternion.Euler(data.OffsetRotation);
			}
			
		}
		// Destruction is always scheduled here, unlike the 2D common classes, which skip it for a
		// negative time.
		Destroy(displayPrefab, data.DestroyTime);
		
		if(isLastCreate)
		{
			// Both this object and the spawned one use data.DestroyTime, so they are removed at
			// the same moment.
			Destroy(gameObject, data.DestroyTime);
			this.enabled = false;
		}
		
		return displayPrefab;
	}
}
