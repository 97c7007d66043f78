/*
 * Wraps PathologicalGames pools: each method looks up the SpawnPool by name in PoolManager.Pools
 * and spawns or despawns through it. Despawned objects are reparented under
 * RefUIDataPoolTransform, so that transform must be assigned before any despawn. TempSpawnPoolData
 * only holds the pool for the current call and is overwritten on every call.
 */
using UnityEngine;
using System.Collections.Generic;

public class DRPoolSystemManager : MonoBehaviour {
	
	public Transform RefUIDataPoolTransform;
	private PathologicalGames.SpawnPool TempSpawnPoolData;
	
	
	
	/* Pool系 */
	public Transform SpawnObject(string poolName, Transform prefab, Transform parent)
	{
		TempSpawnPoolData = PathologicalGames.PoolManager.Pools[poolName];
		return TempSpawnPoolData.Spawn( prefab , parent);
	}
	
	public Transform SpawnObject(string poolName, Transform prefab, Transform parent, Vector3 position, Quaternion rotate)
	{
		TempSpawnPoolData = PathologicalGames.PoolManager.Pools[poolName];
		return TempSpawnPoolData.Spawn( prefab , position , rotate , parent);
	}
	
	public void DespawnObjects(string poolName, List<GameObject> despawnObjectList)
	{
		TempSpawnPoolData = PathologicalGames.PoolManager.Pools[poolName];
		// Each listed object is despawned in list order; an empty list does nothing beyond the
		// pool lookup.
		for(int i = 0; i < despawnObjectList.Count; i ++)
		{
			TempSpawnPoolData.Despawn( despawnObjectList[i].transform , RefUIDataPoolTransform );
		}
	}
	
	public void DespawnObjects(string poolName, List<Transform> despawnObjectList)
	{
		TempSpawnPoolData = PathologicalGames.PoolManager.Pools[poolName];
		for(int i = 0; i < despawnObjectList.Count; i ++)
		{
			TempSpawnPoolData.Despawn( despawnObjectList[i] , RefUIDataPoolTransform );
		}
	}
	
	public void DespawnObject(string poolName, GameObject despawnObject)
	{
		TempSpawnPoolData = PathologicalGames.PoolManager.Pools[poolName];
		TempSpawnPoolData.Despawn( despawnObject.transform , RefUIDataPoolTransform );
	}
	
	public void DespawnObject(string poolName, Transform despawnObject)
	{
		TempSpawnPoolData = PathologicalGames.PoolManager.Pools[poolName];
		TempSpawnPoolData.Despawn( despawnObject , RefUIDataPoolTransform );
	}
}
