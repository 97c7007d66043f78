// Part of the Unity stand-in: immediate-mode GUI (GUI, GUILayout, GUISkin, GUIStyle); nothing is drawn and nothing is clicked.
namespace UnityEngine
{
	/// <summary>Look of GUI controls; kept only as an asset.</summary>
	public class GUIStyle
	{
	}

	/// <summary>A set of GUI styles; kept only as an asset.</summary>
	public class GUISkin : Object
	{
	}

	/// <summary>A layout hint for a GUILayout control.</summary>
	public class GUILayoutOption
	{
	}

	/// <summary>
	/// Immediate-mode controls. There is no screen or pointer: the state set here (colour, matrix,
	/// skin, depth) is kept, buttons are never clicked and every control hands back the value it got.
	/// </summary>
	public static class GUI
	{
		public static Color color { get; set; } = Color.white;
		public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;
		public static GUISkin skin { get; set; }
		public static int depth { get; set; }

		public static bool Button(Rect position, string text) { return false; }
		public static void Label(Rect position, string text) { }
		public static void Box(Rect position, string text) { }
		public static void DrawTexture(Rect position, Texture image) { }
		public static bool Toggle(Rect position, bool value, string text) { return value; }
		public static int Toolbar(Rect position, int selected, string[] texts) { return selected; }
		public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue) { return value; }
	}

	/// <summary>Automatically laid-out controls; as with GUI, nothing is drawn or clicked.</summary>
	public static class GUILayout
	{
		public static GUILayoutOption MinWidth(float minWidth) { return new GUILayoutOption(); }

		public static void BeginHorizontal(params GUILayoutOption[] options) { }
		public static void EndHorizontal() { }
		public static void BeginVertical(params GUILayoutOption[] options) { }
		public static void EndVertical() { }

		public static bool Button(string text, params GUILayoutOption[] options) { return false; }
		public static void Label(string text, params GUILayoutOption[] options) { }
		public static string TextField(string text, params GUILayoutOption[] options) { return text; }
		public static bool Toggle(bool value, string text, params GUILayoutOption[] options) { return value; }
	}
}
