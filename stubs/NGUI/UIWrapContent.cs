// Part of the NGUI stand-in: lays its children out in a row or column and reuses them as the list scrolls.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Places the children itemSize apart along the scroll view's axis (down for a vertical list) and,
/// when a child falls more than half the row's length from the view's centre, moves it to the other
/// end. Each child's position gives its real index; onInitializeItem is told it for every child.
/// Indices outside minIndex..maxIndex are not moved to (no limit when the two are equal).
/// </summary>
public class UIWrapContent : MonoBehaviour
{
	public delegate void OnInitializeItem (GameObject go, int wrapIndex, int realIndex);

	public int itemSize = 100;
	public int minIndex = 0;
	public int maxIndex = 0;
	public OnInitializeItem onInitializeItem;

	List<Transform> mChildren = new List<Transform>();

	UIScrollView FindScrollView ()
	{
		for (Transform t = transform; t != null; t = t.parent)
		{
			UIScrollView sv = t.GetComponent<UIScrollView>();
			if (sv != null) return sv;
		}
		return null;
	}

	bool IsHorizontal (UIScrollView sv) { return sv == null || sv.movement == UIScrollView.Movement.Horizontal; }

	/// <summary>
	/// Orders the children by their place along the axis and lays them out again from index 0.
	/// </summary>
	public void SortBasedOnScrollMovement ()
	{
		bool horizontal = IsHorizontal(FindScrollView());
		mChildren.Clear();
		for (int i = 0; i < transform.childCount; ++i) mChildren.Add(transform.GetChild(i));
		if (horizontal) mChildren.Sort((a, b) => a.localPosition.x.CompareTo(b.localPosition.x));
		else mChildren.Sort((a, b) => b.localPosition.y.CompareTo(a.localPosition.y));

		for (int i = 0; i < mChildren.Count; ++i)
		{
			Transform t = mChildren[i];
			t.localPosition = horizontal ? new Vector3(i * itemSize, 0f, 0f) : new Vector3(0f, -i * itemSize, 0f);
		}
	}

	/// <summary>
	/// Moves the children that left the view to the other end and tells onInitializeItem of each.
	/// </summary>
	public void WrapContent ()
	{
		if (mChildren.Count == 0) SortBasedOnScrollMovement();
		UIScrollView sv = FindScrollView();
		bool horizontal = IsHorizontal(sv);
		Vector3 center = sv != null ? sv.ClipCenterIn(transform) : Vector3.zero;
		float extents = itemSize * mChildren.Count * 0.5f;
		bool limited = minIndex != maxIndex;

		for (int i = 0; i < mChildren.Count; ++i)
		{
			Transform t = mChildren[i];
			if (t == null) continue;
			Vector3 pos = t.localPosition;
			float distance = horizontal ? pos.x - center.x : pos.y - center.y;
			float shift = distance < -extents ? extents * 2f : distance > extents ? -extents * 2f : 0f;

			if (shift != 0f)
			{
				Vector3 moved = pos;
				if (horizontal) moved.x += shift;
				else moved.y += shift;
				int movedIndex = RealIndex(moved, horizontal);
				if (!limited || (minIndex <= movedIndex && movedIndex <= maxIndex))
				{
					t.localPosition = moved;
					pos = moved;
				}
			}
			if (onInitializeItem != null) onInitializeItem(t.gameObject, i, RealIndex(pos, horizontal));
		}
	}

	int RealIndex (Vector3 pos, bool horizontal)
	{
		return horizontal ? Mathf.RoundToInt(pos.x / itemSize) : Mathf.RoundToInt(pos.y / itemSize);
	}
}
