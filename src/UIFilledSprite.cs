using UnityEngine;

/// <summary>
/// Filled Sprite is a usable sprite type that's quad-based, and as such doesn't support inner and outer UVs.
/// </summary>

[ExecuteInEditMode]
public class UIFilledSprite : UISprite
{
	/// <summary>
	/// Fixes the sprite type to Filled.
	/// </summary>
	public override Type type { get { return Type.Filled; } }
}
