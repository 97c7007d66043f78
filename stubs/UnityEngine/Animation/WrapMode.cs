// Part of the Unity stand-in: WrapMode, how an animation behaves past its end.
namespace UnityEngine
{
	/// <summary>How an animation behaves past its end.</summary>
	public enum WrapMode
	{
		Default = 0,
		Once = 1,
		Loop = 2
	}
}
