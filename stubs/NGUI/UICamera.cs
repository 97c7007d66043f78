// Part of the NGUI stand-in: the camera component that would send touch events to the widgets.
using UnityEngine;

/// <summary>
/// Sends pointer events to objects on the layers of eventReceiverMask. No pointer exists here:
/// events are sent as messages (OnClick, OnPress ...) by whoever drives the screens.
/// </summary>
public class UICamera : MonoBehaviour
{
	public int eventReceiverMask = -1;

	/// <summary>
	/// Whether the pointer is over the object; with no pointer, never.
	/// </summary>
	public static bool IsHighlighted (GameObject go) { return false; }
}
