// Part of the Unity stand-in: the player loop that drives the scripts frame by frame.
//
// Settings (environment variables):
//   UNITY_PERSISTENT_DATA_PATH  folder of Application.persistentDataPath (PlayerPrefs file and the game's files);
//                               default: the folder "game-data" under the user's home.
//   UNITY_RESOURCES_PATH        folder that Resources.Load reads; default: AppContext.BaseDirectory + "/Resources".
//   UNITY_DEBUG_BUILD           "1" makes Debug.isDebugBuild true; default false.
using System;
using System.Collections.Generic;
using System.Threading;

namespace UnityEngine {
	/// <summary>
	/// Runs frames in Unity's order: Start, FixedUpdate, Update, coroutines, Invoke timers, LateUpdate, OnGUI,
	/// end-of-frame coroutines, level loads, Destroys. Time advances by FrameTime a frame.
	/// </summary>
	public static class PlayerLoop {
		/// <summary>deltaTime per frame, before Time.timeScale.</summary>
		public static float FrameTime = 1f / 30f;

		// game time slack when comparing due times, against float drift of the summed frame times
		const float Epsilon = 1e-4f;

		sealed class InvokeEntry {
			public MonoBehaviour owner;
			public string methodName;
			public float due;
			public float repeatRate;
		}

		sealed class LevelLoad {
			public string name;
			public bool additive;
			public AsyncOperation op;
		}

		static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
		static readonly List<InvokeEntry> s_invokes = new List<InvokeEntry>();
		static readonly List<KeyValuePair<Object, float>> s_destroys = new List<KeyValuePair<Object, float>>();
		static readonly List<LevelLoad> s_levelLoads = new List<LevelLoad>();

		/// <summary>
		/// The device's trust for the requests the scripts make themselves (HttpWebRequest): as for WWW, the
		/// self-signed certificate of a server on 127.0.0.1 (the game server stand-in) is accepted too.
		/// </summary>
		static PlayerLoop() {
			System.Net.ServicePointManager.ServerCertificateValidationCallback = (sender, cert, chain, errors) =>
				errors == System.Net.Security.SslPolicyErrors.None || (sender is System.Net.HttpWebRequest request && request.RequestUri.Host == "127.0.0.1");
		}

		/// <summary>One frame in Unity's order.</summary>
		public static void RunFrame() {
			Time.Advance(FrameTime);
			foreach (MonoBehaviour mb in LiveBehaviours()) {
				if (mb && mb.enabled && !mb.m_started && mb.m_gameObject.IsLive) {
					mb.m_started = true;
					Messages.Call(mb, "Start");
				}
			}
			CallAll("FixedUpdate");
			CallAll("Update");
			ResumeCoroutines(false);
			RunInvokes();
			CallAll("LateUpdate");
			CallAll("OnGUI");
			ResumeCoroutines(true);
			FinishLevelLoads();
			RunDestroys();
			if (WWW.s_inFlight > 0) {
				Thread.Sleep(5);
				return;
			}
			foreach (Coroutine c in s_coroutines) {
				if (c.WaitsOnPending) {
					// web requests and loads run in real time: give them a moment
					Thread.Sleep(5);
					break;
				}
			}
		}

		/// <summary>The app sent to the background (true) or brought back (false), as the device does: OnApplicationPause to the scripts.</summary>
		public static void Pause(bool paused) {
			foreach (MonoBehaviour mb in LiveBehaviours()) {
				if (mb && mb.m_awoken && mb.m_gameObject.IsLive) {
					Messages.Call(mb, "OnApplicationPause", paused, true);
				}
			}
		}

		/// <summary>Runs up to maxFrames frames; stops early when until() is true or Application.Quit was called. Returns the frames run.</summary>
		public static int Run(int maxFrames, Func<bool> until = null) {
			int frames = 0;
			while (frames < maxFrames && !Application.s_quitting && (until == null || !until())) {
				RunFrame();
				frames++;
			}
			return frames;
		}

		/// <summary>For tests: destroys every object and clears the scene, clock, coroutines, invokes, Debug.Lines and Resources registrations.</summary>
		public static void Reset() {
			foreach (GameObject go in GameObject.AllObjects()) {
				if (go.transform.parent == null) {
					go.DestroyNow();
				}
			}
			GameObject.ClearAll();
			s_coroutines.Clear();
			s_invokes.Clear();
			s_destroys.Clear();
			s_levelLoads.Clear();
			Time.Reset();
			Resources.ClearRegistrations();
			Application.s_quitting = false;
			Application.s_logCallback = null;
			Application.loadedLevelName = "";
			lock (Debug.Lines) {
				Debug.Lines.Clear();
			}
		}

		// --- Callbacks

		static List<MonoBehaviour> LiveBehaviours() {
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (GameObject go in GameObject.SceneObjects()) {
				if (!go.IsLive) {
					continue;
				}
				foreach (Component c in go.m_components) {
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb != null) {
						list.Add(mb);
					}
				}
			}
			return list;
		}

		static void CallAll(string methodName) {
			foreach (MonoBehaviour mb in LiveBehaviours()) {
				if (mb && mb.enabled && mb.m_started && mb.m_gameObject.IsLive) {
					Messages.Call(mb, methodName);
				}
			}
		}

		// --- Coroutines

		internal static Coroutine StartCoroutine(MonoBehaviour owner, System.Collections.IEnumerator routine, string methodName) {
			if (routine == null) {
				return null;
			}
			if (!owner.m_gameObject.IsLive) {
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine(owner, routine, methodName);
			s_coroutines.Add(c);
			c.Step();
			return c;
		}

		/// <summary>Stops the owner's coroutines: all, or the one running that routine, or those started by that method name.</summary>
		internal static void StopCoroutines(MonoBehaviour owner, System.Collections.IEnumerator routine, string methodName) {
			foreach (Coroutine c in s_coroutines) {
				if (!ReferenceEquals(c.m_owner, owner)) {
					continue;
				}
				if ((routine == null && methodName == null) || (routine != null && c.m_routine == routine) || (methodName != null && c.m_methodName == methodName)) {
					c.Stop();
				}
			}
		}

		static void ResumeCoroutines(bool endOfFrame) {
			foreach (Coroutine c in s_coroutines.ToArray()) {
				if (c.Ready(endOfFrame)) {
					c.Step();
				}
			}
			s_coroutines.RemoveAll(c => c.m_done || !c.m_owner);
		}

		// --- Invoke

		internal static void AddInvoke(MonoBehaviour owner, string methodName, float time, float repeatRate) {
			s_invokes.Add(new InvokeEntry { owner = owner, methodName = methodName, due = Time.time + time, repeatRate = repeatRate });
		}

		internal static void CancelInvokes(MonoBehaviour owner, string methodName) {
			s_invokes.RemoveAll(e => ReferenceEquals(e.owner, owner) && (methodName == null || e.methodName == methodName));
		}

		internal static bool IsInvoking(MonoBehaviour owner, string methodName) {
			return s_invokes.Exists(e => ReferenceEquals(e.owner, owner) && (methodName == null || e.methodName == methodName));
		}

		static void RunInvokes() {
			foreach (InvokeEntry e in s_invokes.ToArray()) {
				if (!s_invokes.Contains(e) || Time.time + Epsilon < e.due) {
					continue;
				}
				if (e.repeatRate >= 0f) {
					e.due += e.repeatRate;
				} else {
					s_invokes.Remove(e);
				}
				if (e.owner && !Messages.Call(e.owner, e.methodName)) {
					Debug.LogError("Trying to Invoke method: " + e.owner.GetType().Name + "." + e.methodName + " couldn't be called.");
				}
			}
			s_invokes.RemoveAll(e => !e.owner);
		}

		// --- Destroy and level loads

		internal static void ScheduleDestroy(Object obj, float due) {
			s_destroys.Add(new KeyValuePair<Object, float>(obj, due));
		}

		static void RunDestroys() {
			foreach (KeyValuePair<Object, float> d in s_destroys.ToArray()) {
				if (Time.time + Epsilon >= d.Value) {
					s_destroys.Remove(d);
					d.Key.DestroyNow();
				}
			}
		}

		internal static void QueueLevelLoad(string name, bool additive, AsyncOperation op) {
			s_levelLoads.Add(new LevelLoad { name = name, additive = additive, op = op });
		}

		/// <summary>There are no scene files: a load unloads the old scene (unless additive), loads nothing and says so.</summary>
		static void FinishLevelLoads() {
			foreach (LevelLoad load in s_levelLoads.ToArray()) {
				if (load.op != null && !load.op.allowSceneActivation) {
					continue;
				}
				s_levelLoads.Remove(load);
				if (!load.additive) {
					foreach (GameObject go in GameObject.SceneObjects()) {
						if (go.transform.parent == null && !go.m_dontDestroyOnLoad) {
							go.DestroyNow();
						}
					}
					Application.loadedLevelName = load.name;
				}
				Debug.Log("Level '" + load.name + "'" + (load.additive ? " (additive)" : "") + ": scene files are not there; nothing was loaded.");
				if (load.op != null) {
					load.op.m_isDone = true;
				}
			}
		}
	}
}
