using UnityEngine;
using GARVONO;

public class UniqueIdentifier : MonoBehaviour {

	private static string _id = string.Empty;
	
	/// <summary>
	/// Gets the unique identifier.
	/// </summary>
	/// <returns>The unique identifier.</returns>
	public static string GetUniqueIdentifier() {
		// Reads the id from a scene object named "GARVONO". If that object is missing, or has no
		// JALMEVIODataObject component, this throws NullReferenceException.
		return GameObject.Find("GARVONO").GetComponent<JALMEVIODataObject>().JALMEVIOUserID;
	}
	
	/// <summary>
	/// HELPER
	/// Returns a Unique Identifier for the user of this Editor Application.
	/// If the Unique Identifier hasn't been created for the user yet, it
	/// creates one and then saves it.
	/// </summary>
	/// <returns>
	/// 128-bit Unique Identifier as string formatted as: xxxxxxxx-xxxx-xxxx-xxxx-xxxxxxxxxxxx
	/// </returns>
	private static string GetID() {
		
		# region Create the Unique Identifier if it doesn't exist
		// Cleared on every call, so the stored "EditorGUID" value is what makes the id stay the
		// same between runs. A new GUID is created and saved only the first time the key is
		// missing.
		_id = string.Empty;
		
		if(!DRPlayerPrefs.HasKey("EditorGUID")) {
			_id = System.Guid.NewGuid().ToString();
			DRPlayerPrefs.SetString("EditorGUID", _id);
		} else {
			_id = DRPlayerPrefs.GetString("EditorGUID");
		}
		# endregion
		
		return _id;
	}
}
