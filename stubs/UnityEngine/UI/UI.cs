// Part of the Unity stand-in: the uGUI controls the scripts use (Text, InputField, CanvasGroup), keeping their state.
namespace UnityEngine
{
	/// <summary>Groups UI elements for alpha and input; its flags are kept.</summary>
	public class CanvasGroup : Behaviour
	{
		public bool interactable { get; set; } = true;
		public bool blocksRaycasts { get; set; } = true;
	}
}

namespace UnityEngine.UI
{
	/// <summary>A text label; its text is kept.</summary>
	public class Text : MonoBehaviour
	{
		public string text { get; set; } = "";
	}

	/// <summary>A text entry field; its text is kept.</summary>
	public class InputField : MonoBehaviour
	{
		public string text { get; set; } = "";
	}
}
