// Part of the NGUI stand-in: helpers for activating game objects and setting their layer.
using UnityEngine;

/// <summary>
/// Helpers the screens call on whole game object trees.
/// </summary>
public static class NGUITools
{
	/// <summary>
	/// Activates or deactivates the object.
	/// </summary>
	public static void SetActive (GameObject go, bool state)
	{
		if (go != null) go.SetActive(state);
	}

	/// <summary>
	/// Puts the object and all its children on the layer.
	/// </summary>
	public static void SetLayer (GameObject go, int layer)
	{
		if (go == null) return;
		go.layer = layer;
		Transform t = go.transform;
		for (int i = 0, imax = t.childCount; i < imax; ++i)
			SetLayer(t.GetChild(i).gameObject, layer);
	}
}
