/*
 * Sets the first material of this object's MeshRenderer to ThaiMat when the language read at Start
 * is "th", and to EngMat otherwise. For "th", Update assigns ThaiMat once more on its first frame,
 * then stops through isForceSetThaiMat.
 */
using UnityEngine;

public class JALMEVIOMatirialSwitcher : MonoBehaviour {

	public Material EngMat;
	public Material ThaiMat;
	private bool isForceSetThaiMat = false;
	
	private string lang = string.Empty;
	// Use this for initialization
	void Start () {
		lang = GARVONO.JALMEVIODataObject.CurrentLang;
		
		if(GetComponent<MeshRenderer>() != null)
		{
			Material[] materials = GetComponent<MeshRenderer>().materials;
			// This assumes the renderer has at least one material slot.
			materials[0] = (lang == "th") ? ThaiMat : EngMat;
			GetComponent<MeshRenderer>().materials = materials;
		}
		isForceSetThaiMat = false;
	}
	
	// Update is called once per frame
	void Update () {
		if(GetComponent<MeshRenderer>() != null && lang == "th" && !isForceSetThaiMat)
		{
			Material[] materials = GetComponent<MeshRenderer>().materials;
			materials[0] = ThaiMat;
			GetComponent<MeshRenderer>().materials = materials;
			isForceSetThaiMat = true;
		}
	}
}
