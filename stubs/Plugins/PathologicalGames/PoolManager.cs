// Stand-in for the PathologicalGames PoolManager plug-in: named pools of GameObjects over Instantiate/SetActive.
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
	/// <summary>Every SpawnPool alive, by its pool name.</summary>
	public static class PoolManager
	{
		public static readonly Dictionary<string, SpawnPool> Pools = new Dictionary<string, SpawnPool>();
	}

	/// <summary>
	/// Keeps copies of prefabs for reuse: Spawn hands out a despawned copy of the prefab or makes a new one,
	/// Despawn deactivates a copy and keeps it. Registers itself in PoolManager.Pools on Awake.
	/// The copies are sent OnSpawned / OnDespawned.
	/// </summary>
	public class SpawnPool : MonoBehaviour
	{
		/// <summary>Name in PoolManager.Pools; the GameObject's name when left empty.</summary>
		public string poolName = "";

		readonly List<Transform> spawned = new List<Transform>();
		readonly Dictionary<Transform, Transform> prefabOf = new Dictionary<Transform, Transform>();
		readonly Dictionary<Transform, Stack<Transform>> despawned = new Dictionary<Transform, Stack<Transform>>();

		void Awake()
		{
			if (string.IsNullOrEmpty(poolName)) {
				poolName = gameObject.name;
			}
			PoolManager.Pools[poolName] = this;
		}

		void OnDestroy()
		{
			SpawnPool registered;
			if (PoolManager.Pools.TryGetValue(poolName, out registered) && registered == this) {
				PoolManager.Pools.Remove(poolName);
			}
		}

		public Transform Spawn(Transform prefab)
		{
			return Spawn(prefab, null);
		}

		public Transform Spawn(Transform prefab, Transform parent)
		{
			return Spawn(prefab, prefab.position, prefab.rotation, parent);
		}

		/// <summary>A copy of prefab at position/rotation, under parent (under this pool when null), active.</summary>
		public Transform Spawn(Transform prefab, Vector3 position, Quaternion rotation, Transform parent)
		{
			Stack<Transform> stock;
			Transform instance = null;
			if (despawned.TryGetValue(prefab, out stock)) {
				while (instance == null && stock.Count > 0) {
					instance = stock.Pop();
				}
			}
			if (instance == null) {
				instance = (Transform)Instantiate(prefab, position, rotation);
				prefabOf[instance] = prefab;
			}
			instance.parent = parent != null ? parent : transform;
			instance.position = position;
			instance.rotation = rotation;
			spawned.Add(instance);
			instance.gameObject.SetActive(true);
			instance.gameObject.BroadcastMessage("OnSpawned", SendMessageOptions.DontRequireReceiver);
			return instance;
		}

		public void Despawn(Transform instance)
		{
			Despawn(instance, transform);
		}

		/// <summary>Deactivates a copy that this pool spawned and keeps it under parent for the next Spawn.</summary>
		public void Despawn(Transform instance, Transform parent)
		{
			if (!spawned.Remove(instance)) {
				Debug.LogWarning(string.Format("SpawnPool {0}: {1} was not spawned by this pool.", poolName, instance));
				return;
			}
			instance.gameObject.BroadcastMessage("OnDespawned", SendMessageOptions.DontRequireReceiver);
			instance.gameObject.SetActive(false);
			instance.parent = parent;
			Transform prefab = prefabOf[instance];
			if (!despawned.ContainsKey(prefab)) {
				despawned[prefab] = new Stack<Transform>();
			}
			despawned[prefab].Push(instance);
		}

		/// <summary>Whether instance is a copy that this pool spawned and has not despawned.</summary>
		public bool IsSpawned(Transform instance)
		{
			return spawned.Contains(instance);
		}

		public void DespawnAll()
		{
			foreach (Transform instance in spawned.ToArray()) {
				Despawn(instance);
			}
		}
	}
}
