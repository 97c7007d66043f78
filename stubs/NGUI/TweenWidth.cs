// Part of the NGUI stand-in: tweens the width of the widget on the same object.
using UnityEngine;

/// <summary>
/// Tweens the width of the object's widget.
/// </summary>
public class TweenWidth : UITweener
{
	public int from = 100;
	public int to = 100;

	protected override void OnUpdate (float factor, bool isFinished)
	{
		UIWidget w = GetComponent<UIWidget>();
		if (w != null) w.width = Mathf.RoundToInt(from * (1f - factor) + to * factor);
	}
}
