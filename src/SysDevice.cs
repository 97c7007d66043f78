/*
 * Display traits: IsTallDisplay is always false, and ScreenRate is height divided by width, so a
 * 1080x1920 portrait screen gives about 1.78.
 */
using UnityEngine;

public class SysDevice {
	public static bool IsTallDisplay {
		get {
			return false;
		}
	}

	public static float ScreenRate {
		get {
			return (float)Screen.height / (float)Screen.width;
		}
	}
}
