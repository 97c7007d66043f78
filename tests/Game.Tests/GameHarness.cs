using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using GARVONO;
using UnityEngine;

/// <summary>
/// The shared test harness: the start as start/Program.cs runs it (once per process, in a temp persistent
/// data path), the game server stand-in on a free port with the config and WWWTemplete URLs pointed at it,
/// the GARVONO object with JALMEVIODataObject and the SDK, frames run until a condition, and the login chain once.
/// </summary>
public static class GameHarness
{
	/// <summary>The platform user id the client logs in with (JALMEVIODataObject.JALMEVIOUserID).</summary>
	public const string UserId = "100001";

	public static GameServer.Server Server;
	public static string DataPath;
	static bool s_started;
	static bool s_loggedIn;
	static object s_misc;

	/// <summary>
	/// Starts the game once per process (again when another test reset the player loop): the start's
	/// frames, the server stand-in, the URLs, and the GARVONO object.
	/// </summary>
	public static void Start()
	{
		if (Server != null && GameObject.Find("GARVONO") != null) {
			return;
		}
		if (DataPath == null) {
			DataPath = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
		}
		if (Server == null) {
			Server = GameServer.Server.Start(0);
		}
		s_started = true;
		// The downloads block thread-pool threads on their requests, as the server stand-in's replies take them too:
		// enough threads from the start, so a machine with one core does not wait for the pool to grow.
		System.Threading.ThreadPool.SetMinThreads(32, 32);
		// The DRMultiThreadUtility the reset below destroys (its worker thread lives on).
		Array.ForEach(UnityEngine.Object.FindObjectsOfType<DRMultiThreadUtility>(), KeepWorker);
		Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", DataPath);
		s_loggedIn = false;
		TextWriter console = Console.Out;
		Console.SetOut(TextWriter.Null);
		try {
			Program.Main(new string[] { "30" });
		} finally {
			Console.SetOut(console);
		}

		string url = "http://127.0.0.1:" + Server.Port + "/";
		SysGame.Config.SERVER = new string[] { url };
		SysGame.Config.RESOURCESERVER = new string[] { url };
		SysGame.Config.MASTERSERVER = new string[] { url };
		WWWTemplete.ChangeServer(url);
		WWWTemplete.ChangeResourceServer(url);
		WWWTemplete.ChangeMasterServer(url);

		// The worker DRMultiThreadUtility makes once per process (a first action makes it). A reset destroys it, but
		// its thread lives on and stays the one worker, as in the game: its queue's coroutine and the tasks its thread
		// hands on run on the harness's host.
		DRMultiThreadUtility.AddAction(() => { }, false);
		Array.ForEach(UnityEngine.Object.FindObjectsOfType<DRMultiThreadUtility>(), KeepWorker);
		CoroutineHost host = new GameObject("DestroyedWorkers").AddComponent<CoroutineHost>();
		host.StartCoroutine(RunDestroyedWorkersTasks());
		foreach (DRMultiThreadUtility worker in s_workers.Keys) {
			if (!worker) {
				host.StartCoroutine((System.Collections.IEnumerator)typeof(DRMultiThreadUtility).GetMethod("UpdateCreateActionThread", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(worker, null));
			}
		}
		GameObject garvono = new GameObject("GARVONO");
		JALMEVIODataObject data = garvono.AddComponent<JALMEVIODataObject>();
		data.JALMEVIOUserID = UserId;
		data.JALMEVIOLang = "en";
		data.JALMEVIOGameVersion = SysGame.Config.VERSION;
		// The SDK beside it; its Awake keeps one a game, and a new GARVONO is a new game's.
		typeof(JALMEVIOCoreSDK).GetField("isCreated", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
		garvono.AddComponent<JALMEVIOCoreSDK>();
		PlayerLoop.RunFrame();
	}

	/// <summary>Each DRMultiThreadUtility seen, with what runs its queued tasks (ConcurrentBehaviour's scheduler).</summary>
	static readonly Dictionary<DRMultiThreadUtility, Action> s_workers = new Dictionary<DRMultiThreadUtility, Action>();

	static void KeepWorker(DRMultiThreadUtility worker)
	{
		if (!s_workers.ContainsKey(worker)) {
			object scheduler = typeof(SpicyPixel.Threading.ConcurrentBehaviour).GetField("scheduler", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(worker);
			s_workers[worker] = () => scheduler.GetType().GetMethod("RunQueued").Invoke(scheduler, null);
		}
	}

	/// <summary>Each frame, the tasks that the threads of destroyed DRMultiThreadUtility objects queued.</summary>
	static System.Collections.IEnumerator RunDestroyedWorkersTasks()
	{
		while (true) {
			foreach (KeyValuePair<DRMultiThreadUtility, Action> worker in s_workers) {
				if (!worker.Key) {
					worker.Value();
				}
			}
			yield return null;
		}
	}

	/// <summary>
	/// Runs frames until done() is true; false when maxFrames ran first. The default bound is generous: the
	/// threads (the worker polls every 100 ms, the data load) run in real time, and a frame with no request
	/// in flight takes well under a millisecond.
	/// </summary>
	public static bool RunUntil(Func<bool> done, int maxFrames = 30000)
	{
		PlayerLoop.Run(maxFrames, done);
		return done();
	}

	/// <summary>The game installed afresh on a new device: the next Start starts it again with a new, empty data folder.</summary>
	public static void NewDevice()
	{
		DataPath = null;
		UnityEngine.Object.DestroyImmediate(GameObject.Find("GARVONO"));
	}

	/// <summary>
	/// Logs in once, as the title screen and the loading screen do: the title chain
	/// (DRPreResourceDownloadSceneCommunication), the download of the masters it lists in batches of
	/// DRGetMasterNetworkCtrl, DRDatabaseManager.FileLoadAllToDB and DRDataManager.InitializeThreaded.
	/// </summary>
	public static void LogIn()
	{
		Start();
		// A test that went back to the title left the data as the title chain leaves it (a new MiscManager).
		if (s_loggedIn && s_misc == DRData.DRDataManager.Instance.MiscManager) {
			return;
		}
		bool finished = false, failed = false;
		new DRPreResourceDownloadSceneCommunication(() => finished = true, () => failed = true);
		if (!RunUntil(() => finished || failed) || failed) {
			throw new InvalidOperationException("title chain did not finish" + Log());
		}

		Queue<string> masters = new Queue<string>(DRTemporaryGameData.DownloadData.MasterTableNames);
		while (masters.Count > 0) {
			StringBuilder names = new StringBuilder();
			for (int i = 0; i < 10 && masters.Count > 0; i++) {
				names.Append(masters.Dequeue()).Append(",");
			}
			bool got = false;
			DRNetworkEventDefault networkEvent = new DRNetworkEventDefault();
			networkEvent.OnSuccess = () => got = true;
			DRGetMasterNetworkCtrl ctrl = DRCommunicationManager.StartCommunication(DRConstant.ECommunicationType.GetMasterTable) as DRGetMasterNetworkCtrl;
			ctrl.Init(names.ToString(), DRTemporaryGameData.DownloadData.LastUpdateMasterServerTime, networkEvent);
			if (!RunUntil(() => got)) {
				throw new InvalidOperationException("master download did not finish: " + names + Log());
			}
		}

		// As the loading screen does once every master is in.
		DRNetworkUtility.Master.SaveLastLocalMasterUpdateTime(DRTemporaryGameData.DownloadData.LastUpdateMasterServerTime);

		DRDatabaseManager.Instance.FileLoadAllToDB(DRData.DRDataManager.PreloadData);
		bool initialized = false;
		GameObject host = new GameObject("DataInitializer");
		host.AddComponent<CoroutineHost>().StartCoroutine(DRData.DRDataManager.Instance.InitializeThreaded(() => initialized = true));
		if (!RunUntil(() => initialized)) {
			throw new InvalidOperationException("data initialization did not finish" + Log());
		}
		UnityEngine.Object.Destroy(host);
		s_loggedIn = true;
		s_misc = DRData.DRDataManager.Instance.MiscManager;
	}

	/// <summary>The last lines of the game's log, for failure messages.</summary>
	public static string Log()
	{
		lock (Debug.Lines) {
			int from = Math.Max(0, Debug.Lines.Count - 40);
			return "\n" + string.Join("\n", Debug.Lines.GetRange(from, Debug.Lines.Count - from));
		}
	}

	/// <summary>The tutorial finished, on the server and in the client's data (calls before it are refused or simulated).</summary>
	public static void FinishTutorial()
	{
		Server.State.FindUser(DRData.DRDataManager.Instance.UserManager.Player.ID)["user_tutorials"].Rows[0]["progress"] = 5L;
		DRData.DRDataManager.Instance.MiscManager.SetTutorialProgress((DRData.ETutorialProgress)5);
	}

	/// <summary>The common system scene's DRGlobalCalculateManager, its tweens filled as the scene data fills them.</summary>
	public static void GlobalCalculateManager()
	{
		if (DRGlobalCalculateManager.Inst != null) {
			return;
		}
		GameObject host = new GameObject("DRGlobalCalculateManager");
		DRGlobalCalculateManager manager = host.AddComponent<DRGlobalCalculateManager>();
		foreach (System.Reflection.FieldInfo field in typeof(DRGlobalCalculateManager).GetFields()) {
			if (typeof(UITweener).IsAssignableFrom(field.FieldType)) {
				field.SetValue(manager, host.AddComponent(field.FieldType));
			}
		}
	}

	/// <summary>
	/// What the CommonSystemUIScene file brings and the scene code finds by name: the fade, the system UI,
	/// the popups, the shared tweens and the analytics tracker, once per run of the player loop. Each call
	/// starts a new scene root and stack: the scene controllers an earlier test left (with a push waiting
	/// for its scene's root, which the stand-in's load never brings) go, wherever they were made; so do the
	/// popups an earlier test left open, with their root.
	/// </summary>
	public static void CommonSystemUI()
	{
		UnityEngine.Object.DestroyImmediate(DRSceneManager.Inst.gameObject);
		UnityEngine.Object.DestroyImmediate(DRSceneTransCtrl.Inst);
		UnityEngine.Object.DestroyImmediate(DRSceneCachesCtrl.Inst);
		GlobalCalculateManager();
		if (GameObject.Find("04_CommonFadeRoot") == null) {
			CommonSystemUIObjects();
		}
		foreach (string name in new[] { "02_CommonPopUpRoot", "PopUpPrefabs" }) {
			GameObject old = GameObject.Find(name);
			if (old != null) {
				UnityEngine.Object.DestroyImmediate(old);
			}
		}
		PopUps();
		// The new root, before a screen asks for the scene controllers.
		_ = DRSceneManager.Inst;
		// The first scene root of the new stack registers itself as its first scene.
		DRSceneRootComp.FirstScene = true;
		// The popup managers take their place (Inst) in Start.
		PlayerLoop.RunFrame();
	}

	static void CommonSystemUIObjects()
	{
		GameObject fade = new GameObject("04_CommonFadeRoot");
		DRFadeManager fader = fade.AddComponent<DRFadeManager>();
		fader.RefBackgroundCollider = new GameObject("Collider");
		fader.RefDarkFadeTweenAlpha = fade.AddComponent<TweenAlpha>();
		new GameObject("05_CommonSystemUIRoot").AddComponent<DRSystemUIManager>();
		GameObject scroll = new GameObject("ScrollMessage");
		scroll.AddComponent<DRBottomScrollMessageUI>().RefScrollMessageLabel = scroll.AddComponent<UILabel>();
		GameObject analytic = new GameObject("Analytic");
		analytic.AddComponent<GoogleAnalyticsV3>();
		analytic.AddComponent<JALMEVIOAnalytic>().Init();
	}

	/// <summary>
	/// A prefab as the scene data holds it: T on a root with a UIPanel, each object or component field left unset (and
	/// those of the components made for it) a child of the root. It is an asset: only the copies Instantiate makes run.
	/// </summary>
	public static T Prefab<T>(Transform parent = null) where T : Component
	{
		GameObject root = new GameObject(typeof(T).Name);
		root.SetActive(false);
		root.transform.parent = parent;
		root.AddComponent<UIPanel>();
		T prefab = root.AddComponent<T>();
		Fill(prefab, root.transform, 2);
		Resources.Register("Prefabs/" + typeof(T).Name, root);
		root.SetActive(true);
		return prefab;
	}

	/// <summary>
	/// Fills the unset GameObject, component and inspector-class fields of a component (or of such a class) with new
	/// ones, each object a child of the root, and theirs in turn to the depth.
	/// </summary>
	internal static void Fill(object target, Transform root, int depth)
	{
		foreach (FieldInfo f in target.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)) {
			Type t = f.FieldType;
			bool part = t == typeof(GameObject) || (typeof(Component).IsAssignableFrom(t) && !t.IsAbstract);
			bool inspected = t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly == typeof(SysGame).Assembly;
			if (!(part || inspected) || (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) || f.GetValue(target) != null) {
				continue;
			}
			object made = inspected ? Activator.CreateInstance(t) : null;
			if (part) {
				GameObject child = new GameObject(f.Name);
				child.transform.parent = root;
				made = t == typeof(GameObject) ? child : t == typeof(Transform) ? child.transform : child.AddComponent(t);
			}
			f.SetValue(target, made);
			if (depth > 1 && !(made is GameObject)) {
				Fill(made, root, depth - 1);
			}
		}
	}

	/// <summary>The popup root: the popup stacks and the communication popups, with the prefabs they instantiate.</summary>
	static void PopUps()
	{
		GameObject popUps = new GameObject("02_CommonPopUpRoot");
		popUps.SetActive(false);
		DRPopUpUIManager popUpManager = popUps.AddComponent<DRPopUpUIManager>();
		popUpManager.RefPopupRootGame = popUpManager.RefPopupRootSystem = popUpManager.RefPopupRootCommunication = popUps.transform;
		// Apart from the root, whose children count as open popups; inactive, as assets are.
		Transform prefabs = new GameObject("Inactive").transform;
		prefabs.parent = new GameObject("PopUpPrefabs").transform;
		prefabs.gameObject.SetActive(false);
		DRPopUpAttachmentBox box = Prefab<DRPopUpAttachmentBox>(prefabs);
		DRCommonPopUpMessageBox message = Prefab<DRCommonPopUpMessageBox>(prefabs);
		message.RefTitleLabel.AddComponent<UILabel>();
		message.RefMessageLabel.AddComponent<UILabel>();
		foreach (DRCommonPopUpFrameBase frame in new DRCommonPopUpFrameBase[] { box, message }) {
			frame.RefUILabelButton1.transform.parent = frame.RefButton1.transform;
			frame.RefUILabelButton2.transform.parent = frame.RefButton2.transform;
		}
		popUpManager.PrefabPopupAttachmentBox = box.GetComponent<UIPanel>();
		popUpManager.PrefabPopupMessageBox = message.GetComponent<UIPanel>();
		popUpManager.PrefabPopupOriginalBox = Prefab<DRPopUpOriginalBox>(prefabs).GetComponent<UIPanel>();
		DRCommunicationPopUpUtility communication = popUps.AddComponent<DRCommunicationPopUpUtility>();
		communication.RefCommunicationWaitPopUpObj = Prefab<DRCommunicationWaitPopUpWindow>(prefabs).gameObject;
		communication.RefCommonErrorPopUpObj = Prefab<DRCommonErrorPopUpWindow>(prefabs).gameObject;
		communication.RefCommunicationRetryPopUpObj = Prefab<DRCommunicationRetryPopUpWindow>(prefabs).gameObject;
		popUps.SetActive(true);
	}

	/// <summary>The communication error popup on screen now (notice or fatal), or null.</summary>
	public static DRCommonErrorPopUpWindow ErrorPopUp()
	{
		DRCommonErrorPopUpWindow[] shown = UnityEngine.Object.FindObjectsOfType<DRCommonErrorPopUpWindow>();
		return shown.Length == 0 ? null : shown[0];
	}

	/// <summary>Waits for the communication error popup, presses its button and gives the button's text.</summary>
	public static string CloseErrorPopUp()
	{
		if (!RunUntil(() => ErrorPopUp() != null, 600)) {
			throw new InvalidOperationException("no error popup" + Log());
		}
		DRCommonErrorPopUpWindow popUp = ErrorPopUp();
		popUp.GetComponentInParent<DRPopUpAttachmentBox>().OnClickButton1();
		RunUntil(() => ErrorPopUp() == null, 100);
		return ((DRPopUpAttachmentBox.Settings)popUp.Settings).Button1Text;
	}

	/// <summary>Waits for a message box popup, presses its first button as a user would and gives its message.</summary>
	public static string PressMessageBox()
	{
		DRCommonPopUpMessageBox box = null;
		if (!RunUntil(() => (box = UnityEngine.Object.FindObjectOfType<DRCommonPopUpMessageBox>()) != null)) {
			throw new InvalidOperationException("no message box" + Log());
		}
		string message = box.RefMessageLabel.GetComponent<UILabel>().text;
		box.OnClickButton1();
		RunUntil(() => box == null);
		return message;
	}

	/// <summary>The logged-in player as the server stand-in holds it.</summary>
	public static GameServer.User Me
	{
		get { return Server.State.FindUser(DRData.DRDataManager.Instance.UserManager.Player.ID); }
	}

	/// <summary>Starts a controller as the screens do (DRCommunicationManager) and runs frames until it calls back.</summary>
	public static bool Run<T>(DRConstant.ECommunicationType type, Action<T, DRNetworkEventDefault> init) where T : NetworkBase
	{
		bool done = false;
		DRNetworkEventDefault e = new DRNetworkEventDefault();
		e.OnSuccess = () => done = true;
		init(DRCommunicationManager.StartCommunication(type, false, false) as T, e);
		return RunUntil(() => done, 600);
	}

	/// <summary>A screen's behaviour as its prefab brings it: each object and component it references, empty, below it.</summary>
	public static T ScreenObject<T>() where T : MonoBehaviour
	{
		T screen = new GameObject(typeof(T).Name).AddComponent<T>();
		Fill(screen, screen.transform, 1);
		return screen;
	}

	/// <summary>A plain behaviour to run coroutines on.</summary>
	public class CoroutineHost : MonoBehaviour
	{
	}
}
