// Part of the NGUI stand-in: calls its onPress delegates when the object is pressed.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Calls onPress when the OnPress message says the object went down.
/// </summary>
public class UIEventTrigger : MonoBehaviour
{
	public List<EventDelegate> onPress = new List<EventDelegate>();

	void OnPress (bool pressed)
	{
		if (pressed) EventDelegate.Execute(onPress);
	}
}
