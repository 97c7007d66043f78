// Part of the NGUI stand-in: a scroll bar, a slider with a bar size and its two widgets.
using UnityEngine;

/// <summary>
/// A slider whose thumb covers barSize of the track. No dragging happens, so onDragFinished is
/// only kept for its subscribers.
/// </summary>
public class UIScrollBar : UISlider
{
	public delegate void OnDragFinished ();

	public OnDragFinished onDragFinished;
	public UIWidget backgroundWidget;
	public UIWidget foregroundWidget;

	[SerializeField] float mSize = 1f;

	/// <summary>
	/// The alpha of the bar's widgets.
	/// </summary>
	public float alpha
	{
		get
		{
			if (foregroundWidget != null) return foregroundWidget.alpha;
			if (backgroundWidget != null) return backgroundWidget.alpha;
			return 1f;
		}
		set
		{
			if (foregroundWidget != null) foregroundWidget.alpha = value;
			if (backgroundWidget != null) backgroundWidget.alpha = value;
		}
	}

	public float barSize
	{
		get { return mSize; }
		set { mSize = Mathf.Clamp01(value); }
	}
}
