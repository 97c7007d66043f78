// Stand-in for the touch-gesture plug-in (Gesture and its event infos): the events the scripts subscribe to; no touch device feeds them.
using UnityEngine;

/// <summary>
/// Position and movement of a drag.
/// </summary>
public class DragInfo
{
	public Vector2 pos;
	public Vector2 delta;
}

/// <summary>
/// Position of a charge (a touch held in place).
/// </summary>
public class ChargedInfo
{
	public Vector2 pos;
}

/// <summary>
/// Direction of a swipe, in degrees.
/// </summary>
public class SwipeInfo
{
	public float angle;
}

/// <summary>
/// Scene object that announces the touch gestures to the subscribed scripts.
/// </summary>
public class Gesture : MonoBehaviour
{
	public delegate void DraggingHandler(DragInfo dragInfo);
	public delegate void ChargingHandler(ChargedInfo cInfo);
	public delegate void SwipeHandler(SwipeInfo sw);
	public delegate void PositionHandler(Vector2 pos);

	public static Gesture gesture;

	public static event DraggingHandler onDraggingE;
	public static event PositionHandler onDraggingEndE;
	public static event ChargingHandler onChargingE;
	public static event SwipeHandler onSwipeE;
	public static event PositionHandler onShortTapE;
	public static event PositionHandler onTouchDownE;
	public static event PositionHandler onTouchUpE;
	public static event PositionHandler onMouse1DownE;
	public static event PositionHandler onMouse1UpE;

	void Awake()
	{
		gesture = this;
	}
}
