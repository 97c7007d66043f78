using UnityEngine;

/// <summary>
/// Asset that lists animation clips, as an asset bundle hands it to FileAnimation.
/// </summary>
public class AnimationSetting : ScriptableObject
{
	public AnimationClip[] clips;
}
