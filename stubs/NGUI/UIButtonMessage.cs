// Part of the NGUI stand-in: sends a message by name to a target object on click, press or release.
using UnityEngine;

/// <summary>
/// Sends functionName to target (this object when none) with this object as argument when its
/// trigger event arrives.
/// </summary>
public class UIButtonMessage : MonoBehaviour
{
	public enum Trigger
	{
		OnClick,
		OnPress,
		OnRelease,
	}

	public GameObject target;
	public string functionName;
	public Trigger trigger = Trigger.OnClick;

	void OnClick () { if (enabled && trigger == Trigger.OnClick) Send(); }

	void OnPress (bool isPressed) { if (enabled && (isPressed ? trigger == Trigger.OnPress : trigger == Trigger.OnRelease)) Send(); }

	void Send ()
	{
		if (string.IsNullOrEmpty(functionName)) return;
		GameObject go = target != null ? target : gameObject;
		go.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
	}
}
