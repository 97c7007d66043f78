// Part of the Unity stand-in: immediate-mode GUI (GUI, GUILayout, GUISkin, GUIStyle); nothing is drawn; a control is pressed only when a test names it.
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
	/// Immediate-mode controls. There is no screen: the state set here (colour, matrix, skin, depth)
	/// is kept; the pointer presses only the control whose text a test put in Pressed (once, on the
	/// next control drawn with that text), and every other control hands back the value it got.
	/// </summary>
	public static class GUI
	{
		public static Color color { get; set; } = Color.white;
		public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;
		public static GUISkin skin { get; set; }
		public static int depth { get; set; }
		/// <summary>The text of the control the pointer presses next; set only by tests.</summary>
		public static string Pressed;

		internal static bool Press(string text)
		{
			if (Pressed == null || Pressed != text) {
				return false;
			}
			Pressed = null;
			return true;
		}

		public static bool Button(Rect position, string text) { return Press(text); }
		public static void Label(Rect position, string text) { }
		public static void Box(Rect position, string text) { }
		public static void DrawTexture(Rect position, Texture image) { }
		public static bool Toggle(Rect position, bool value, string text) { return Press(text) ? !value : value; }
		public static int Toolbar(Rect position, int selected, string[] texts)
		{
			int pressed = System.Array.IndexOf(texts, Pressed);
			return pressed >= 0 && Press(Pressed) ? pressed : selected;
		}
		public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue) { return value; }
	}

	/// <summary>Automatically laid-out controls; as with GUI, nothing is drawn and only GUI.Pressed is pressed.</summary>
	public static class GUILayout
	{
		public static GUILayoutOption MinWidth(float minWidth) { return new GUILayoutOption(); }

		public static void BeginHorizontal(params GUILayoutOption[] options) { }
		public static void EndHorizontal() { }
		public static void BeginVertical(params GUILayoutOption[] options) { }
		public static void EndVertical() { }

		public static bool Button(string text, params GUILayoutOption[] options) { return GUI.Press(text); }
		public static void Label(string text, params GUILayoutOption[] options) { }
		public static string TextField(string text, params GUILayoutOption[] options) { return text; }
		public static bool Toggle(bool value, string text, params GUILayoutOption[] options) { return GUI.Press(text) ? !value : value; }
	}
}
