using UnityEngine;

/// <summary>
/// Attach this script to a UIPopupList to handle automated language switching
/// </summary>

[AddComponentMenu("NGUI/Interaction/Language Selection")]
[RequireComponent(typeof(UIPopupList))]
public class LanguageSelection : MonoBehaviour
{
    UIPopupList mList;

	/// <summary>
	/// Cache some variables.
	/// </summary>

	void Awake ()
	{
	    // Refresh fills the list in Awake so the selection is in place before the Start callback
	    // is added.
	    mList = GetComponent<UIPopupList>();
	    Refresh();
	}

	/// <summary>
	/// Set up the popup list callbacks.
	/// </summary>

	void Start ()
	{
		// The callback is added after Awake's value assignment, so that initial value does not set
		// the language.
		EventDelegate.Add(mList.onChange, delegate()
		{
			Localization.language = UIPopupList.current.value;
		});
	}

	/// <summary>
	/// Update the popup list of languages.
	/// </summary>

	public void Refresh()
	{
	    if (mList != null && Localization.knownLanguages != null)
		{
	        // Clearing first prevents duplicates when Refresh runs again.
	        mList.Clear();
	        int i = 0, imax = Localization.knownLanguages.Length;
	        while (i < imax)
			{
                mList.items.Add(Localization.knownLanguages[i]);
                ++i;
			}
            // Selects the active language.
            mList.value = Localization.language;
        }
    }
}
