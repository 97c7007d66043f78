// Part of the NGUI stand-in: a button that calls its onClick delegates when clicked, unless disabled.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A clickable button. A click (the OnClick message) calls onClick while the button is enabled;
/// isEnabled also turns the object's collider on or off and tweens the object's widget to its normal
/// or disabled colour.
/// </summary>
public class UIButton : MonoBehaviour
{
	public Color hover = new Color(225f / 255f, 200f / 255f, 150f / 255f, 1f);
	public Color disabledColor = Color.grey;
	public float duration = 0.2f;
	public List<EventDelegate> onClick = new List<EventDelegate>();

	bool mIsEnabled = true;
	bool mColorCached = false;
	Color mDefaultColor = Color.white;

	public bool isEnabled
	{
		get { return enabled && mIsEnabled; }
		set
		{
			mIsEnabled = value;
			Collider col = GetComponent<Collider>();
			if (col != null) col.enabled = value;
			Collider2D col2 = GetComponent<Collider2D>();
			if (col2 != null) col2.enabled = value;

			UIWidget w = GetComponent<UIWidget>();
			if (w == null) return;
			if (!mColorCached) { mColorCached = true; mDefaultColor = w.color; }
			TweenColor.Begin(w.gameObject, duration, value ? mDefaultColor : disabledColor);
		}
	}

	void OnClick ()
	{
		if (isEnabled) EventDelegate.Execute(onClick);
	}
}
