// Part of the NGUI stand-in: tweens the colour of the widget on the same object.
using UnityEngine;

/// <summary>
/// Tweens the colour of the object's widget.
/// </summary>
public class TweenColor : UITweener
{
	public Color from = Color.white;
	public Color to = Color.white;

	bool mCached = false;
	UIWidget mWidget;
	Color mValue = Color.white;

	public Color value
	{
		get
		{
			if (!mCached) { mCached = true; mWidget = GetComponent<UIWidget>(); }
			return mWidget != null ? mWidget.color : mValue;
		}
		set
		{
			if (!mCached) { mCached = true; mWidget = GetComponent<UIWidget>(); }
			mValue = value;
			if (mWidget != null) mWidget.color = value;
		}
	}

	protected override void OnUpdate (float factor, bool isFinished) { value = Color.Lerp(from, to, factor); }

	/// <summary>
	/// Tweens the object's colour from where it is to the given one.
	/// </summary>
	public static TweenColor Begin (GameObject go, float duration, Color color)
	{
		TweenColor comp = UITweener.Begin<TweenColor>(go, duration);
		comp.from = comp.value;
		comp.to = color;
		if (duration <= 0f)
		{
			comp.Sample(1f, true);
			comp.enabled = false;
		}
		return comp;
	}
}
