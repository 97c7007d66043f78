// Part of the NGUI stand-in: plays the sprites of a sprite widget one after another.
using UnityEngine;

/// <summary>
/// Cycles the sprite of the widget on the same object through frames at a frame rate. With no
/// atlas there are no frames to walk, so only the playing state is kept.
/// </summary>
public class UISpriteAnimation : MonoBehaviour
{
	bool mActive = true;

	public bool isPlaying { get { return enabled && mActive; } }

	/// <summary>
	/// Starts again from the first frame.
	/// </summary>
	public void ResetToBeginning ()
	{
		mActive = true;
	}
}
