/*
 * At Start, reads a comma-separated list of scene names from a text file under the project's data
 * folder. ChangeScene loads CurrentScene and does not use that list.
 */
using UnityEngine;
using System.IO;

public class JALMEVIOTestChangeScene : MonoBehaviour {
	public string[] Scenes;
	
	public string CurrentScene = "OtherTopScene";
	// Use this for initialization
	void Start () {
		string path = Application.dataPath + "/JALMEVIO/TEST/scenelist.txt";
        using (StreamReader reader = new StreamReader(path))
        {
            Scenes = reader.ReadToEnd().Split(new char[]{','});
        }
	}
	
	public void ChangeScene() {
		DRCommonUIUtility.ChangeScene(CurrentScene);
	}
}
