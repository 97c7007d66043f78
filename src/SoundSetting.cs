/*
 * Asset holding the BGM and SE audio clip arrays assigned in the editor.
 */
using UnityEngine;

public class SoundSetting : ScriptableObject
{
	public AudioClip[] BGM;
	public AudioClip[] SE;
}
