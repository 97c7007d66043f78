// Part of the NGUI stand-in: a scroll view keeping its settings, its scroll bars and drag callbacks.
using UnityEngine;

/// <summary>
/// The scrolled content of a clipped panel on the same object. No pointer drags it; it is moved by
/// UICenterOnChild and read by UIWrapContent.
/// </summary>
public class UIScrollView : MonoBehaviour
{
	public enum Movement
	{
		Horizontal,
		Vertical,
	}

	public delegate void OnDragNotification ();

	public Movement movement = Movement.Horizontal;
	public bool disableDragIfFits = false;
	public UIScrollBar horizontalScrollBar;
	public UIScrollBar verticalScrollBar;
	public Vector3 currentMomentum = Vector3.zero;
	public OnDragNotification onDragStarted;
	public OnDragNotification onDragFinished;
	public OnDragNotification onStoppedMoving;

	UIPanel mPanel;

	/// <summary>
	/// Whether a pointer is dragging the content; no pointer exists here.
	/// </summary>
	public bool isDragging { get { return false; } }

	public UIPanel panel { get { if (mPanel == null) mPanel = GetComponent<UIPanel>(); return mPanel; } }

	/// <summary>
	/// Centre of the panel's clip region, in the given transform's space.
	/// </summary>
	internal Vector3 ClipCenterIn (Transform t)
	{
		UIPanel p = panel;
		if (p == null) return t.InverseTransformPoint(transform.position);
		Vector3 c = new Vector3(p.baseClipRegion.x + p.clipOffset.x, p.baseClipRegion.y + p.clipOffset.y, 0f);
		return t.InverseTransformPoint(transform.TransformPoint(c));
	}

	/// <summary>
	/// Slides the content by the offset (in its own space), the clip region following so that it
	/// stays on screen, then tells onStoppedMoving.
	/// </summary>
	internal void MoveRelative (Vector3 relative)
	{
		if (movement == Movement.Horizontal) relative.y = 0f;
		else relative.x = 0f;
		relative.z = 0f;
		transform.localPosition += relative;
		UIPanel p = panel;
		if (p != null) p.clipOffset = new Vector2(p.clipOffset.x - relative.x, p.clipOffset.y - relative.y);
		if (onStoppedMoving != null) onStoppedMoving();
	}
}
