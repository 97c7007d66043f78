using UnityEngine;

public static partial class DRUtility
{
	// --- Objects

	/// <summary>
	/// Creates a copy of the prefab (with its children and components) as a child of the parent,
	/// keeping the prefab's local position, rotation and scale.
	/// </summary>
	public static GameObject Instantiate(GameObject prefab, Transform parent)
	{
		return UnityEngine.Object.Instantiate<GameObject>(prefab, parent);
	}

	// --- Asset bundles

	/// <summary>
	/// Shows the texture that the data names (an item, a unit, an event, a path ...) on the UITexture,
	/// downloading and loading its asset bundle as needed; onLoaded runs once the texture is applied.
	/// </summary>
	public static void AsyncLoadAssetBundle(DRConstant.DetailedAssetBundleType detailedType, object data, UITexture texture, System.Action onLoaded = null, bool ignoreLoading = false)
	{
		texture.material = DRAssetBundleUtility.Instance.LoadMaterial(detailedType, data, texture, texture.material, ignoreLoading, onLoaded);
	}
}
