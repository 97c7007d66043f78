/*
 * At scene start, shows or hides this object from the saved element option; without a saved value
 * it is left unchanged.
 */
using UnityEngine;

public class DRElementFlow : MonoBehaviour
{
	void OnStartScene()
	{
		if (DRPlayerPrefs.HasKey(DRCommonUIUtility.ElementSaveKey))
		{
			gameObject.SetActive(bool.Parse(DRPlayerPrefs.GetString(DRCommonUIUtility.ElementSaveKey)));
		}
	}
	
	void Update ()
	{
	}
}
