/*
 * In production, shows clearCache and hides jalmevioSetting; otherwise it does the reverse. The
 * static flag is read only in Start, so changing it later affects only objects started afterward.
 */
using UnityEngine;

public class JALMEVIOProductionUtil : MonoBehaviour {
	public static bool isProduction = true;
	public GameObject jalmevioSetting;
	public GameObject clearCache;
	// Use this for initialization
	void Start () {
		if(isProduction)
		{
			jalmevioSetting.SetActive(false);
			clearCache.SetActive(true);
		}
		else
		{
			jalmevioSetting.SetActive(true);
			clearCache.SetActive(false);
		}
	}
}
