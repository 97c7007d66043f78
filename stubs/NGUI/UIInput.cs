// Part of the NGUI stand-in: a text input keeping its value and showing it on its label.
using UnityEngine;

/// <summary>
/// A text field: the value is shown on the label. No keyboard exists, so it is never selected.
/// </summary>
public class UIInput : MonoBehaviour
{
	public UILabel label;

	[SerializeField] protected string mValue = "";

	public string value
	{
		get { return mValue; }
		set
		{
			mValue = value ?? "";
			if (label != null) label.text = mValue;
		}
	}

	/// <summary>
	/// Whether the keyboard is typing into this field.
	/// </summary>
	public bool isSelected { get { return false; } }
}
