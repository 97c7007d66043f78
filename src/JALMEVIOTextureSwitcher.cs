/*
 * Picks ThaiMat for "th" and EngMat for any other language. It applies the material to the
 * ParticleSystem's renderer when one exists, and otherwise to a UITexture on the same object. For
 * "th" particles, Update applies ThaiMat once more on its first frame.
 */
using UnityEngine;

public class JALMEVIOTextureSwitcher : MonoBehaviour 
{
	public Material EngMat;
	public Material ThaiMat;
	private bool isForceSetThaiMat = false;
	
	private string lang = string.Empty;
	// Use this for initialization
	void Start () 
	{
		lang = GARVONO.JALMEVIODataObject.CurrentLang;
		
		if(GetComponent<ParticleSystem>() != null)
		{
			GetComponent<ParticleSystem>().renderer.material = (lang == "th") ? ThaiMat : EngMat;
		}
		else
		{
			// Without a ParticleSystem, this object needs a UITexture, or the lookup returns null.
			GetComponent<UITexture>().material = (lang == "th") ? ThaiMat : EngMat;
		}
		isForceSetThaiMat = false;
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(GetComponent<ParticleSystem>() != null)
		{
			
			if(GetComponent<ParticleSystem>() != null && lang == "th" && !isForceSetThaiMat)
			{
				GetComponent<ParticleSystem>().renderer.material = ThaiMat;
				isForceSetThaiMat = true;
			}
				
		}
		
		
	}
}
