/*
 * Creates effect prefab instances for 2D effect subclasses. CreateObj picks between a Thai variant
 * and the default prefab, then either parents the new object under this transform or creates it
 * with no parent. It returns the new object and applies no timed destruction itself. The
 * subclasses shown destroy it after DestroyTime only when that value is zero or more.
 */
using UnityEngine;
using GARVONO;

/// <summary>
/// エフェクトを指定Transformの子部分に生成するScript.
/// </summary>
public abstract class DRCreatePrefab2DCommonBase : DRDecorateSimpleUpdate 
{
	[System.Serializable]
	public class CreateInfo
	{
		public GameObject RefPrefab;
		/// <summary>
		/// Optional Thai variant; used only while the current language is "th" and this field is
		/// set.
		/// </summary>
		public GameObject RefPrefabTh;
		
		public float DestroyTime;
		
		public Vector3 OffsetPosition;
		public Vector3 OffsetRotation;
		
		public bool IsPrefabTransform;
	}
		

	protected GameObject CreateObj(CreateInfo data)
	{
		
		GameObject tmpObj = null;
		
		// When false, the object is built through DRUtility.Instantiate with this transform as
		// parent. When true, plain Instantiate is used, which leaves the object unparented and
		// keeps the prefab's own transform.
		if(!data.IsPrefabTransform) 
		{
			// In both branches RefPrefab is the fallback, so RefPrefab should be assigned even if
			// only a Thai version is expected.
			if(JALMEVIODataObject.CurrentLang == "th")
			{
				if(data.RefPrefabTh != null)
				{
					tmpObj = DRUtility.Instantiate(data.RefPrefabTh, transform);
				}
				else
				{
					tmpObj = DRUtility.Instantiate(data.RefPrefab, transform);
				}
			}
			else
			{
				tmpObj = DRUtility.Instantiate(data.RefPrefab, transform);
			}
		} 
		else 
		{
			if(JALMEVIODataObject.CurrentLang == "th")
			{
				if(data.RefPrefabTh != null)
				{
					tmpObj = Instantiate(data.RefPrefabTh) as GameObject;
				}
				else
				{
					tmpObj = Instantiate(data.RefPrefab) as GameObject;
				}
			}
			else
			{
				tmpObj = Instantiate(data.RefPrefab) as GameObject;
			}
		}
		
		return tmpObj;
	}
}
