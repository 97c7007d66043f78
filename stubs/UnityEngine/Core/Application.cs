// Part of the Unity stand-in: Application (paths, platform, scene loads that find no scene files, quit, log callback).
using System;
using System.IO;

namespace UnityEngine {
	/// <summary>
	/// The running player. Paths come from the settings described in PlayerLoop.cs; scene files do not exist,
	/// so a level load finishes with nothing loaded and says so in the log.
	/// </summary>
	public static class Application {
		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		internal static LogCallback s_logCallback;
		internal static bool s_quitting;

		/// <summary>The platform the stand-in stands for: the game's Android build.</summary>
		public static RuntimePlatform platform {
			get { return RuntimePlatform.Android; }
		}

		public static bool isPlaying {
			get { return true; }
		}

		public static int targetFrameRate { get; set; } = -1;

		public static SystemLanguage systemLanguage {
			get { return SystemLanguage.English; }
		}

		public static NetworkReachability internetReachability {
			get { return NetworkReachability.ReachableViaLocalAreaNetwork; }
		}

		/// <summary>Setting UNITY_PERSISTENT_DATA_PATH, default the folder "game-data" under the user's home; created when missing.</summary>
		public static string persistentDataPath {
			get {
				string path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
				if (string.IsNullOrEmpty(path)) {
					path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "game-data");
				}
				Directory.CreateDirectory(path);
				return path;
			}
		}

		/// <summary>The folder the program runs from.</summary>
		public static string dataPath {
			get { return AppContext.BaseDirectory.TrimEnd('/', '\\'); }
		}

		public static string streamingAssetsPath {
			get { return Path.Combine(dataPath, "StreamingAssets"); }
		}

		/// <summary>Name of the last level loaded ("" for the first scene, which the start builds).</summary>
		public static string loadedLevelName { get; internal set; } = "";

		// --- Levels

		public static void LoadLevel(int index) {
			PlayerLoop.QueueLevelLoad(index.ToString(), false, null);
		}

		public static void LoadLevel(string name) {
			PlayerLoop.QueueLevelLoad(name, false, null);
		}

		public static void LoadLevelAdditive(string name) {
			PlayerLoop.QueueLevelLoad(name, true, null);
		}

		public static AsyncOperation LoadLevelAsync(string levelName) {
			AsyncOperation op = new AsyncOperation();
			PlayerLoop.QueueLevelLoad(levelName, false, op);
			return op;
		}

		public static AsyncOperation LoadLevelAdditiveAsync(string levelName) {
			AsyncOperation op = new AsyncOperation();
			PlayerLoop.QueueLevelLoad(levelName, true, op);
			return op;
		}

		// --- Other

		/// <summary>Sends OnApplicationQuit to the scripts; PlayerLoop.Run stops after this frame.</summary>
		public static void Quit() {
			if (s_quitting) {
				return;
			}
			s_quitting = true;
			Debug.Log("Application.Quit");
			foreach (GameObject go in GameObject.SceneObjects()) {
				foreach (Component c in go.m_components.ToArray()) {
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb != null && mb.m_awoken) {
						Messages.Call(mb, "OnApplicationQuit");
					}
				}
			}
			PlayerPrefs.Save();
		}

		/// <summary>No browser or mail program here: the URL is logged.</summary>
		public static void OpenURL(string url) {
			Debug.Log("Application.OpenURL: " + url);
		}

		/// <summary>Nothing is rendered: the request is logged.</summary>
		public static void CaptureScreenshot(string filename) {
			Debug.Log("Application.CaptureScreenshot: " + filename + " (nothing is rendered)");
		}

		public static void RegisterLogCallback(LogCallback handler) {
			s_logCallback = handler;
		}
	}

	/// <summary>The platform a player runs on.</summary>
	public enum RuntimePlatform {
		OSXEditor = 0,
		OSXPlayer = 1,
		WindowsPlayer = 2,
		WindowsEditor = 7,
		IPhonePlayer = 8,
		Android = 11,
		LinuxPlayer = 13
	}

	/// <summary>The language of the device.</summary>
	public enum SystemLanguage {
		English = 10,
		Japanese = 22,
		Thai = 36
	}

	/// <summary>How the device reaches the internet.</summary>
	public enum NetworkReachability {
		NotReachable = 0,
		ReachableViaCarrierDataNetwork = 1,
		ReachableViaLocalAreaNetwork = 2
	}

	/// <summary>
	/// A load that runs over frames (a level load, an unload); coroutines can yield it until isDone.
	/// </summary>
	public class AsyncOperation : YieldInstruction {
		internal bool m_isDone;

		public bool isDone {
			get { return m_isDone; }
		}

		public float progress {
			get { return m_isDone ? 1f : 0.9f; }
		}

		/// <summary>A level load waits at 0.9 while this is false.</summary>
		public bool allowSceneActivation { get; set; } = true;
	}
}
