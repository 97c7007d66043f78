/*
 * Toggles the Eng and Thai objects from the saved "lang" preference, on Start and whenever
 * UpdateSpritePosition is called.
 */
using UnityEngine;

public class JALMEVIOSpriteUtils : MonoBehaviour {
	
	public GameObject Eng;
	public GameObject Thai;
	// Use this for initialization
	void Start () {
		UpdateSpritePosition();
	
	}
	
	public void UpdateSpritePosition()
	{
		// Any preference other than "en", including an unset one, shows Thai.
		if(PlayerPrefs.GetString("lang") == "en")
		{
			Eng.SetActive(true);
			Thai.SetActive(false);
		}
		else
		{ 
			Eng.SetActive(false);
			Thai.SetActive(true);
		}
	}
}
