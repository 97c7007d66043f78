// Part of the NGUI stand-in: the button sound component, keeping the name of the sound it plays.
using UnityEngine;

/// <summary>
/// Names the sound a button plays when clicked; no audio is played.
/// </summary>
public class UIPlaySound : MonoBehaviour
{
	public string SoundLabel = "";
}
