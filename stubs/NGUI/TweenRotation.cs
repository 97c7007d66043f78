// Part of the NGUI stand-in: tweens the local rotation of the object between two sets of Euler angles.
using UnityEngine;

/// <summary>
/// Tweens the object's local rotation, from and to given as Euler angles.
/// </summary>
public class TweenRotation : UITweener
{
	public Vector3 from;
	public Vector3 to;

	protected override void OnUpdate (float factor, bool isFinished)
	{
		transform.localRotation = Quaternion.Euler(from * (1f - factor) + to * factor);
	}
}
