// Part of the NGUI stand-in: moves its scroll view so that one of its children sits at the centre.
using UnityEngine;

/// <summary>
/// Centres the scroll view above it on a child of this object and keeps which one it is.
/// The move happens at once, then onFinished is called.
/// </summary>
public class UICenterOnChild : MonoBehaviour
{
	public delegate void OnFinished ();

	public OnFinished onFinished;

	GameObject mCenteredObject;

	public GameObject centeredObject { get { return mCenteredObject; } }

	UIScrollView FindScrollView ()
	{
		for (Transform t = transform; t != null; t = t.parent)
		{
			UIScrollView sv = t.GetComponent<UIScrollView>();
			if (sv != null) return sv;
		}
		return null;
	}

	/// <summary>
	/// Centres on the active child nearest to the centre of the view.
	/// </summary>
	public void Recenter ()
	{
		UIScrollView sv = FindScrollView();
		Transform closest = null;
		float best = float.MaxValue;
		Vector3 center = sv != null ? sv.ClipCenterIn(transform) : Vector3.zero;

		for (int i = 0, imax = transform.childCount; i < imax; ++i)
		{
			Transform t = transform.GetChild(i);
			if (!t.gameObject.activeInHierarchy) continue;
			float d = (t.localPosition - center).sqrMagnitude;
			if (d < best)
			{
				best = d;
				closest = t;
			}
		}
		if (closest != null) CenterOn(closest);
		else mCenteredObject = null;
	}

	/// <summary>
	/// Moves the scroll view so that the target is at the centre of its clip region.
	/// </summary>
	public void CenterOn (Transform target)
	{
		if (target == null) return;
		mCenteredObject = target.gameObject;
		UIScrollView sv = FindScrollView();
		if (sv != null)
		{
			Vector3 center = sv.ClipCenterIn(sv.transform);
			Vector3 pos = sv.transform.InverseTransformPoint(target.position);
			sv.MoveRelative(center - pos);
		}
		if (onFinished != null) onFinished();
	}
}
