using System;
using System.Reflection;
using UnityEngine;

/// <summary>
/// The start: builds what the engine would build from the first scene ("Startup") and its SysGame prefab,
/// runs the player loop for a bounded number of frames (first argument, default 60), then prints what the
/// start left behind.
/// </summary>
public static class Program
{
	public static int Main(string[] args)
	{
		int frames = args.Length > 0 ? int.Parse(args[0]) : 60;
		PlayerLoop.Reset();

		// --- The SysGame prefab: an asset, so its scripts wake on the instantiated copy only
		GameObject prefab = new GameObject("SysGame");
		Resources.Register("SysGame", prefab);
		SetField(prefab.AddComponent<SysGame>(), "StartSceneName", "BootScene");
		prefab.AddComponent<SysSound>();
		prefab.AddComponent<SysFile>();
		prefab.AddComponent<SysBundle>();
		prefab.AddComponent<SysDebug>();
		SysTestMenu menu = prefab.AddComponent<SysTestMenu>();
		SetField(menu, "ProjectName", "Game");
		SetField(menu, "SceneName", new string[] { "BootScene,Boot" });

		// --- The first scene's object: set up as the scene data would before it wakes
		GameObject scene = new GameObject("SysInitializer");
		scene.SetActive(false);
		SysInitializer initializer = scene.AddComponent<SysInitializer>();
		SetField(initializer, "PrefabSysGame", prefab);
		SetField(initializer, "IsEnableSysTestMenu", Debug.isDebugBuild);
		scene.SetActive(true);

		PlayerLoop.Run(frames);

		// --- What the start left behind
		Console.WriteLine("start: SysGame awake: " + (SysGame.IsCreate && SysGame.Sound != null && SysGame.File != null && SysGame.Bundle != null));
		Console.WriteLine("start: sound Startup loaded: " + SysGame.Sound.IsLoadedSound("Startup") + ", Common loaded: " + SysGame.Sound.IsLoadedSound("Common"));
		Console.WriteLine("start: database tables: " + DRDatabaseManager.Instance.ExecuteScalar("SELECT count(*) FROM sqlite_master WHERE type = 'table'") + ", data path " + DRDatabaseManager.Instance.FileDataPath);
		Console.WriteLine("start: server: " + SysGame.Config.SERVER[0] + " (" + SysGame.Config.GAME_NAME + " " + SysGame.Config.VERSION + ")");
		Console.WriteLine("start: device id: \"" + DRGetDeviceCtrl.NowDeviceID + "\"");
		Console.WriteLine("start: level loaded: " + Application.loadedLevelName);
		return 0;
	}

	/// <summary>
	/// Sets a serialized field, as the engine does from scene and prefab data.
	/// </summary>
	private static void SetField(object target, string name, object value)
	{
		target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
	}
}
