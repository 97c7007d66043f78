// Part of the Unity stand-in: Light, which keeps its settings; nothing is lit.
namespace UnityEngine
{
	/// <summary>A light source; its settings are kept.</summary>
	public class Light : Behaviour
	{
		public float intensity { get; set; } = 1f;
	}
}
