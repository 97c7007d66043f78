/*
 * On Start, shows ThaiObj when the current language is "th" and EngObj for any other language,
 * hiding the other object.
 */
using UnityEngine;

public class JALMEVIOGameObjectUtils : MonoBehaviour {
	public GameObject EngObj;
	public GameObject ThaiObj;
	
	// Use this for initialization
	void Start () {
		if(GARVONO.JALMEVIODataObject.CurrentLang == "th")
		{
			EngObj.SetActive(false);
			ThaiObj.SetActive(true);
		} else {
			EngObj.SetActive(true);
			ThaiObj.SetActive(false);
		}
	}
	
}
