// Part of the NGUI stand-in: a list of choices keeping the chosen one and calling onChange.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A list of string choices; setting value calls onChange with current set to the list.
/// </summary>
public class UIPopupList : MonoBehaviour
{
	/// <summary>
	/// The list whose onChange is running.
	/// </summary>
	public static UIPopupList current;

	public List<string> items = new List<string>();
	public List<EventDelegate> onChange = new List<EventDelegate>();

	[SerializeField] string mSelectedItem;

	public string value
	{
		get { return mSelectedItem; }
		set
		{
			if (mSelectedItem == value) return;
			mSelectedItem = value;
			UIPopupList before = current;
			current = this;
			EventDelegate.Execute(onChange);
			current = before;
		}
	}

	/// <summary>
	/// Removes every choice.
	/// </summary>
	public void Clear () { items.Clear(); }
}
