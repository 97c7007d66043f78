/*
 * ScriptableObject asset that holds only an array of animation name strings.
 */
using UnityEngine;

public class DRAnimationNameSetting : ScriptableObject
{
	public string[]		AnimationNames;
}
