/*
 * Persistent root object that exposes its sibling system components through static fields. Awake
 * destroys any root kept by Reset, marks itself DontDestroyOnLoad and caches SysFile, SysSound and
 * SysBundle. Create instantiates the Startup prefab once when the game starts outside the menu
 * flow. Reset reloads the Startup scene in menu mode.
 */
using UnityEngine;
using Object = UnityEngine.Object;
public class SysGame : MonoBehaviour {
	public static bool CommunicationEnabled = true;

	public static SysSound  Sound;
	public static SysFile   File;
	public static SysBundle Bundle;
	public static Preferences Config;
	
	[SerializeField]
	private string StartSceneName;

	private static bool Created = false;
	private static bool Menu = true;
	private static GameObject NowGameObj;
	private static GameObject OldGameObj;

	public static bool IsCreate {
		get { return Created; }
	}

	private void Awake() {
		Created = true;
		// OldGameObj is set only by Reset; the old root is destroyed here, once its replacement is
		// awake.
		if (OldGameObj) {
			Object.Destroy(OldGameObj);
			OldGameObj = null;
		}
		DontDestroyOnLoad(gameObject);
		NowGameObj = gameObject;
		File       = GetComponent<SysFile>();
		Sound      = GetComponent<SysSound>();
		Bundle     = GetComponent<SysBundle>();
	}
		
	private void Start() {
		// In menu mode, a debug build keeps SysTestMenu; a release build removes it and loads
		// StartSceneName instead.
		if (Menu) {
			if (!Debug.isDebugBuild) {
				Destroy(GetComponent<SysTestMenu>());
				Application.LoadLevelAsync(StartSceneName);
			}
		} else {
			Destroy(GetComponent<SysTestMenu>());
		}
	}
	
	public static void Create() {
		if (!Created) {
			Created = true;
			Menu = false;
			Object.Instantiate(Resources.Load("Framework/Startup"));
		}
	}
	
	public static void Reset() {
		OldGameObj = NowGameObj;
		NowGameObj = null;
		Menu = true;
		Application.LoadLevel("Startup");
	}
}
