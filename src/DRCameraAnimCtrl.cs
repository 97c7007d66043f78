/*
 * Waits out a one-off camera animation: records the local transform on Awake, and once Anim stops
 * playing restores that transform and destroys the Animation and itself.
 */
using UnityEngine;

public class DRCameraAnimCtrl : MonoBehaviour
{
	Vector3 DefaultPos;
	Quaternion DefaultRot;
	Vector3 DefaultScl;

	public Animation Anim
	{
		get;
		set;
	}

	void Awake()
	{
		DefaultPos = transform.localPosition;
		DefaultRot = transform.localRotation;
		DefaultScl = transform.localScale;
	}

	void Update () 
	{
		if( Anim == null )
		{
			// With no Anim there is nothing to wait for, so it removes itself without restoring
			// the transform.
			Destroy();
			return;
		}

		if( Anim.isPlaying ) return;

		transform.localPosition = DefaultPos;
		transform.localRotation = DefaultRot;
		transform.localScale = DefaultScl;

		Destroy();
	}

	void Destroy()
	{
		if( Anim != null )
		{
			Destroy( Anim );
		}
		
		Destroy( this );
	}
}
