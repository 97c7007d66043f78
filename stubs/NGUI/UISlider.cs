// Part of the NGUI stand-in: a slider keeping its value and calling onChange when it changes.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A value from 0 to 1; a change calls onChange.
/// </summary>
public class UISlider : MonoBehaviour
{
	public List<EventDelegate> onChange = new List<EventDelegate>();

	/// <summary>
	/// When above 1, the value snaps to that many evenly spaced steps.
	/// </summary>
	public int numberOfSteps = 0;

	[SerializeField] protected float mValue = 1f;

	public float value
	{
		get { return mValue; }
		set
		{
			float val = Mathf.Clamp01(value);
			if (numberOfSteps > 1) val = Mathf.Round(val * (numberOfSteps - 1)) / (numberOfSteps - 1);
			if (mValue == val) return;
			mValue = val;
			EventDelegate.Execute(onChange);
		}
	}
}
