/*
 * Keeps a UIScrollBar in step with a cc2UIFlyweightScroll in both directions. scrollState records
 * which side started the movement. While the bar is dragged, scroll events do not move the bar,
 * and while the list scrolls, bar changes do not move the list back. The knob size is the share of
 * elements that fit in the clipping area.
 */
using UnityEngine;

public class cc2UIFlyweightScrollBar : MonoBehaviour
{
	public cc2UIFlyweightScroll _Scroll;
	public UIScrollBar _ScrollBar;

	enum ScrollState
	{
		None,
		ScrollByScroll,
		ScrollByScrollBar,
		ResizeByScrollBar,
	}

	ScrollState scrollState;

	public bool _OnlyIfNeeded = true;

	void OnScrollReset(cc2UIFlyweightScroll scroll)
	{
		if (_OnlyIfNeeded)
		{
			// With _OnlyIfNeeded set, the bar shows only when there are more elements than fit.
			// For example, 5 fitting out of 12 shows it.
			_ScrollBar.gameObject.SetActive(scroll._JustFitClippingElementCount < scroll.ElementCount);
		}
		
		if(_ScrollBar.gameObject.activeSelf)
		{
			// Knob size is the fitting count over the element count, clamped to at most 1. For
			// example, 5 of 20 gives 0.25.
			var knobSize = Mathf.Clamp01((float)scroll._JustFitClippingElementCount / scroll.ElementCount);
			_AdjustScrollBarKnobSize(knobSize);
			// The state is set to ScrollByScroll only for this call, so OnScrolling copies the
			// position, and is then set back to None.
			scrollState = ScrollState.ScrollByScroll;
			OnScrolling(scroll);
			scrollState = ScrollState.None;
		}
	}

	void OnScrollStart(cc2UIFlyweightScroll scroll)
	{
		if (scrollState == ScrollState.ScrollByScrollBar)
		{
			return;
		}
		scrollState = ScrollState.ScrollByScroll;
	}

	void OnScrolling(cc2UIFlyweightScroll scroll)
	{
		if (scrollState == ScrollState.ScrollByScroll)
		{
			_ScrollBar.value = scroll.ScrollValueOnClipping;
		}
	}

	void OnScrollEnd(cc2UIFlyweightScroll scroll)
	{
		if (scrollState == ScrollState.ScrollByScroll)
		{
			scrollState = ScrollState.None;
		}
	}

	void OnScrollBarKnobChange()
	{
		if (scrollState != ScrollState.None && scrollState != ScrollState.ScrollByScrollBar)
		{
			return;
		}

		scrollState = ScrollState.ScrollByScrollBar;

		// A bar value of 0 puts the clipping centre at the first position and 1 puts it at the
		// last. For example, 0.5 is halfway between them.
		var center = Vector3.Lerp(_Scroll._FirstClippingCenter, _Scroll._LastClippingCenter, _ScrollBar.value);
		_Scroll._Clipping.Center = center;
		_Scroll.OnUpdateFlyweight();
	}

	void OnScrollBarKnobDragFinished()
	{
		if (scrollState == ScrollState.ScrollByScrollBar)
		{
			scrollState = ScrollState.None;
		}
	}

	System.Collections.IEnumerator Start()
    {
        // The knob loop starts only after the scroll stops reporting IsEmpty.
        while(_Scroll.IsEmpty)
        {
            yield return null;
        }

        float knob_size = (float) _Scroll._JustFitClippingElementCount / _Scroll.ElementCount;
		// Reapplies the current knob size every frame for the object's lifetime.
		while(true)
		{
			// While the scroll is empty, the last computed size is kept.
			if (!_Scroll.IsEmpty)
			{
				knob_size = (float) _Scroll._JustFitClippingElementCount / _Scroll.ElementCount;
			}
			int knob_scale = 1;
			_AdjustScrollBarKnobSize(knob_size * knob_scale);
			yield return null;
		}
    }

	void Awake()
	{
		_Scroll.OnScrollReset += OnScrollReset;
		_Scroll.OnScrollStart += OnScrollStart;
		_Scroll.OnScrolling += OnScrolling;
		_Scroll.OnScrollEnd += OnScrollEnd;
		EventDelegate.Add(_ScrollBar.onChange, OnScrollBarKnobChange);
		_ScrollBar.onDragFinished += OnScrollBarKnobDragFinished;
	}

	void OnDestroy()
	{
		_Scroll.OnScrollReset -= OnScrollReset;
		_Scroll.OnScrollStart -= OnScrollStart;
		_Scroll.OnScrolling -= OnScrolling;
		_Scroll.OnScrollEnd -= OnScrollEnd;
		EventDelegate.Remove(_ScrollBar.onChange, OnScrollBarKnobChange);
		_ScrollBar.onDragFinished -= OnScrollBarKnobDragFinished;
	}

	void _AdjustScrollBarKnobSize(float size)
	{
		var old = scrollState;
		// If setting barSize raises onChange, the temporary ResizeByScrollBar state makes
		// OnScrollBarKnobChange return without moving the list.
		scrollState = ScrollState.ResizeByScrollBar;
		_ScrollBar.barSize = Mathf.Clamp01(size);
		scrollState = old;
	}
}
