// Part of the NGUI stand-in: puts the localized text of a key on the label of its object.
using UnityEngine;

/// <summary>
/// Sets the label on the same object to Localization.Get(key) when it starts and each time it is
/// enabled after that.
/// </summary>
public class UILocalize : MonoBehaviour
{
	public string key;

	bool mStarted = false;

	void OnEnable () { if (mStarted) OnLocalize(); }

	void Start ()
	{
		mStarted = true;
		OnLocalize();
	}

	void OnLocalize ()
	{
		if (string.IsNullOrEmpty(key)) return;
		UILabel label = GetComponent<UILabel>();
		if (label != null) label.text = Localization.Get(key);
	}
}
