using System;
using System.IO;
using UnityEngine;
using Xunit;

public class StartTests
{
	/// <summary>
	/// The start as `dotnet run --project start` runs it: SysGame wakes, both sound groups load, the
	/// in-memory database gets its tables, the preferences point at this machine, the device controller
	/// reads the saved device id and SysGame.Start loads the start scene.
	/// </summary>
	[Fact]
	public void StartBuildsTheGameAndLoadsTheStartScene()
	{
		string dir = Path.Combine(Path.GetTempPath(), "start-test-" + Guid.NewGuid().ToString("N"));
		Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", dir);
		DRPlayerPrefs.SetString("DeviceID", "device-1");
		StringWriter output = new StringWriter();
		TextWriter console = Console.Out;
		Console.SetOut(output);
		try
		{
			Assert.Equal(0, Program.Main(new string[] { "30" }));
		}
		finally
		{
			Console.SetOut(console);
		}

		Assert.True(SysGame.IsCreate);
		Assert.True(SysGame.Sound.IsLoadedSound("Startup"));
		Assert.True(SysGame.Sound.IsLoadedSound("Common"));
		Assert.True(Directory.Exists(Path.Combine(dir, "Contents")));
		int tables = Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "Resources/Database/TableCreates")).Length;
		Assert.Equal((long)tables, DRDatabaseManager.Instance.ExecuteScalar("SELECT count(*) FROM sqlite_master WHERE type = 'table'"));
		Assert.StartsWith("http://127.0.0.1:", SysGame.Config.SERVER[0]);
		Assert.Equal(0, SysGame.Config.PREFERENCES_MASTER_CLEAR_REVISION);
		Assert.Equal("device-1", DRGetDeviceCtrl.NowDeviceID);
		Assert.Equal(30, Application.targetFrameRate);
		Assert.Equal("BootScene", Application.loadedLevelName);
		Assert.Contains("start: level loaded: BootScene", output.ToString());
		Directory.Delete(dir, true);
	}
}
