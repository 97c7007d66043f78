// Part of the NGUI stand-in: names the scroll view that dragging this object would move.
using UnityEngine;

/// <summary>
/// Links an object to the scroll view it drags.
/// </summary>
public class UIDragScrollView : MonoBehaviour
{
	public UIScrollView scrollView;
}
