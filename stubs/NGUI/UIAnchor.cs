// Part of the NGUI stand-in: the component that pins an object to a side of the screen.
using UnityEngine;

/// <summary>
/// Pins its object to the screen; with no screen, it leaves it where it is.
/// </summary>
public class UIAnchor : MonoBehaviour
{
}
