// Part of the NGUI stand-in: the bounds of the widgets under a transform.
using UnityEngine;

/// <summary>
/// Maths on widget rectangles.
/// </summary>
public static class NGUIMath
{
	/// <summary>
	/// Bounds, in the space of the given transform, that hold every active widget under it
	/// (the transform included).
	/// </summary>
	public static Bounds CalculateRelativeWidgetBounds (Transform trans)
	{
		UIWidget[] widgets = trans.GetComponentsInChildren<UIWidget>();
		bool found = false;
		Vector3 min = Vector3.zero, max = Vector3.zero;

		for (int i = 0; i < widgets.Length; ++i)
		{
			UIWidget w = widgets[i];
			if (!w.enabled) continue;
			Vector3[] corners = w.localCorners;
			for (int c = 0; c < corners.Length; ++c)
			{
				Vector3 v = trans.InverseTransformPoint(w.transform.TransformPoint(corners[c]));
				if (!found) { min = v; max = v; found = true; }
				else
				{
					min = Vector3.Min(min, v);
					max = Vector3.Max(max, v);
				}
			}
		}
		if (!found) return new Bounds(Vector3.zero, Vector3.zero);
		Bounds b = new Bounds(min, Vector3.zero);
		b.Encapsulate(max);
		return b;
	}
}
