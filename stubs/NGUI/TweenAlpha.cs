// Part of the NGUI stand-in: tweens the alpha of the widget or panel on the same object.
using UnityEngine;

/// <summary>
/// Tweens the alpha of the object's widget, else its panel.
/// </summary>
public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	bool mCached = false;
	UIWidget mWidget;
	UIPanel mPanel;
	float mValue = 1f;

	void Cache ()
	{
		mCached = true;
		mWidget = GetComponent<UIWidget>();
		if (mWidget == null) mPanel = GetComponent<UIPanel>();
	}

	public float value
	{
		get
		{
			if (!mCached) Cache();
			return mWidget != null ? mWidget.alpha : mPanel != null ? mPanel.alpha : mValue;
		}
		set
		{
			if (!mCached) Cache();
			mValue = value;
			if (mWidget != null) mWidget.alpha = value;
			else if (mPanel != null) mPanel.alpha = value;
		}
	}

	protected override void OnUpdate (float factor, bool isFinished) { value = Mathf.Lerp(from, to, factor); }

	/// <summary>
	/// Tweens the object's alpha from where it is to the given one.
	/// </summary>
	public static TweenAlpha Begin (GameObject go, float duration, float alpha)
	{
		TweenAlpha comp = UITweener.Begin<TweenAlpha>(go, duration);
		comp.from = comp.value;
		comp.to = alpha;
		if (duration <= 0f)
		{
			comp.Sample(1f, true);
			comp.enabled = false;
		}
		return comp;
	}
}
