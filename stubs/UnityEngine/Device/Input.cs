// Part of the Unity stand-in: Input, KeyCode and TouchScreenKeyboard; no input device is attached, so nothing is ever pressed.
namespace UnityEngine
{
	/// <summary>Keyboard and mouse state. With no device attached no key or button is down.</summary>
	public static class Input
	{
		public static Vector3 mousePosition { get { return Vector3.zero; } }

		public static bool GetKey(KeyCode key) { return false; }
		public static bool GetKeyDown(KeyCode key) { return false; }
		public static bool GetKeyUp(KeyCode key) { return false; }
		public static bool GetMouseButton(int button) { return false; }
	}

	/// <summary>Keys, by Unity's numbers.</summary>
	public enum KeyCode
	{
		None = 0,
		Escape = 27,
		V = 118,
		RightShift = 303,
		LeftShift = 304
	}

	/// <summary>The on-screen keyboard. With no device attached it is never shown.</summary>
	public class TouchScreenKeyboard
	{
		public static bool visible { get { return false; } }
	}
}
