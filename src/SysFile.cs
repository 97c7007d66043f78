/*
 * Component that in Awake builds a Contents folder path under Application.persistentDataPath and
 * creates the folder if it is missing. FileContentPath stays null until Awake runs.
 */
using UnityEngine;
using System.IO;

public class SysFile : MonoBehaviour {
	private const string CONTENT_PATH = "/Contents/";
	private string path;

	public string FileContentPath {
		get { return path; }
	}

	private void Awake() {
		path = Application.persistentDataPath + CONTENT_PATH;
		CreateFileContentDirectory();
	}
	
	public void CreateFileContentDirectory() {
		if (!IsFileContentDirectory()) {
			try {
				Directory.CreateDirectory(path);
			} catch {
				if (Debug.isDebugBuild) {
					Debug.Log("SysFile.CreateDirectories Not Create:" + path);
				}
			}
		}
	}
	
	public bool IsFileContentDirectory() {
		return Directory.Exists(FileContentPath);
	}
}
