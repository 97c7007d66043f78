using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps the root objects of the scenes left behind under _SceneCaches and hands a scene to DRSceneTransCtrl:
/// from the cache when it holds the scene, else through a new DRSceneLoader.
/// </summary>
public class DRSceneCachesCtrl : MonoBehaviour
{
	private static DRSceneCachesCtrl Instance;

	/// <summary>
	/// The cached scene roots, by scene name.
	/// </summary>
	private Dictionary<string, GameObject> CachedScenes = new Dictionary<string, GameObject>();

	public static DRSceneCachesCtrl Inst
	{
		get
		{
			if(DRSceneCachesCtrl.Instance == null)
			{
				DRSceneCachesCtrl.Instance = DRSceneManager.SceneRootObj.AddComponent<DRSceneCachesCtrl>();
			}
			return DRSceneCachesCtrl.Instance;
		}
	}

	/// <summary>
	/// Makes the scene the current one: a cached root is taken out of the cache and activated, then
	/// DRSceneTransCtrl.OnLoadedScene runs; otherwise the scene is loaded and the loader calls it.
	/// </summary>
	public void Use(string sceneName)
	{
		GameObject sceneObj;
		if(this.CachedScenes.TryGetValue(sceneName, out sceneObj))
		{
			this.CachedScenes.Remove(sceneName);
			sceneObj.SetActive(true);
			DRSceneTransCtrl.Inst.OnLoadedScene(sceneName);
			return;
		}
		DRSceneLoader loader = DRSceneManager.SceneRootObj.AddComponent<DRSceneLoader>();
		loader.StartLoad(sceneName);
	}

	/// <summary>
	/// Loads the scene into the cache without making it the current one; nothing is done when it is cached.
	/// </summary>
	public void UseOnlyCache(string sceneName)
	{
		if(this.IsCached(sceneName))
		{
			return;
		}
		DRSceneLoader loader = DRSceneManager.SceneRootObj.AddComponent<DRSceneLoader>();
		loader.StartLoad(sceneName, true);
	}

	/// <summary>
	/// Keeps the scene root inactive under _SceneCaches.
	/// </summary>
	public void Cache(string sceneName, GameObject sceneObj)
	{
		if(sceneObj == null)
		{
			return;
		}
		sceneObj.transform.parent = DRSceneManager.Inst.SceneCachesObj.transform;
		sceneObj.SetActive(false);
		this.CachedScenes[sceneName] = sceneObj;
	}

	public bool IsCached(string sceneName)
	{
		return this.CachedScenes.ContainsKey(sceneName);
	}

	/// <summary>
	/// The cached root of the scene, or null.
	/// </summary>
	public GameObject At(string sceneName)
	{
		GameObject sceneObj;
		this.CachedScenes.TryGetValue(sceneName, out sceneObj);
		return sceneObj;
	}

	/// <summary>
	/// Destroys every cached scene.
	/// </summary>
	public void Clear()
	{
		foreach(GameObject sceneObj in this.CachedScenes.Values)
		{
			UnityEngine.Object.Destroy(sceneObj);
		}
		this.CachedScenes.Clear();
	}
}
