// Part of the Unity stand-in: Font, a dynamic font asset; every glyph is taken as present.
namespace UnityEngine
{
	/// <summary>A dynamic font. Nothing is rasterised, so every character counts as present.</summary>
	public class Font : Object
	{
		public bool HasCharacter(char c) { return true; }
	}
}
