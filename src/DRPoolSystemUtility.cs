/*
 * Gives static access to the pool methods by forwarding each call to the DRPoolSystemManager
 * component on the scene object named PoolSystemRoot, which is found on first use.
 */
using UnityEngine;
using System.Collections.Generic;

public class DRPoolSystemUtility {

	private static DRPoolSystemManager PoolSystem = null;
	/// <summary>
	/// Finds and caches the manager on demand; a destroyed manager compares equal to null under
	/// Unity's equality, so after a scene change the search runs again.
	/// </summary>
	private static DRPoolSystemManager PoolSystemManager
	{
		get
		{
			// PoolSystemがなかったら時は探してあげる
			if(PoolSystem == null)
			{
				// GameObjectが存在してるかどうか
				GameObject poolObject = GameObject.Find(GameObjectName);

				if(poolObject != null)
				{
					PoolSystem = poolObject.GetComponent<DRPoolSystemManager>();
				}
			}
			
			// When the search finds nothing, a warning is logged and null is returned to the
			// caller.
			if(PoolSystem == null)
			{
				Debug.LogWarning("PoolSystemRootが見つかれませんでした。");
			}
			return PoolSystem;

		}
	}
	private const string GameObjectName = "PoolSystemRoot";
	
	
	/* Pool系 */
	public static Transform SpawnObject(string poolName, Transform prefab, Transform parent)
	{
		return PoolSystemManager.SpawnObject( poolName, prefab, parent);
	}
	
	public static Transform SpawnObject(string poolName, Transform prefab, Transform parent, Vector3 position, Quaternion rotate)
	{
		return PoolSystemManager.SpawnObject( poolName, prefab, parent, position, rotate);
	}

	public static void DespawnObjects(string poolName, List<GameObject> despawnObjectList)
	{
		PoolSystemManager.DespawnObjects(poolName, despawnObjectList);
	}
	
	public static void DespawnObjects(string poolName, List<Transform> despawnObjectList)
	{
		PoolSystemManager.DespawnObjects(poolName, despawnObjectList);
	}
	
	public static void DespawnObject(string poolName, GameObject despawnObject)
	{
		PoolSystemManager.DespawnObject(poolName, despawnObject);
	}
	
	public static void DespawnObject(string poolName, Transform despawnObject)
	{
		PoolSystemManager.DespawnObject(poolName, despawnObject);
	}
}
