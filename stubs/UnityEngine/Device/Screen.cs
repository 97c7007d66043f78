// Part of the Unity stand-in: Screen, a fixed 640x960 display.
namespace UnityEngine
{
	/// <summary>The display: a fixed 640x960 portrait screen.</summary>
	public static class Screen
	{
		public static int width { get { return 640; } }
		public static int height { get { return 960; } }

		/// <summary>Seconds before the device dims, or a SleepTimeout constant.</summary>
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
	}

	/// <summary>Special values of Screen.sleepTimeout.</summary>
	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}
}
