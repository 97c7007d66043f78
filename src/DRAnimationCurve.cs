/*
 * Rescales a serialized AnimationCurve's output linearly onto the min..max range set in the
 * inspector.
 */
using UnityEngine;

[System.Serializable]
public class DRAnimationCurve
{
	[SerializeField] private AnimationCurve	curve;
	[SerializeField] private float					min;
	[SerializeField] private float					max;
	
	public float Min { get { return min; } }
	public float Max { get { return max; } }
	
	public float Evalute( float time )
	{
		float valueRange = max - min ;
		
		// Curve value 0 gives min and 1 gives max; for example, min 10, max 30 and curve value 0.5
		// give 0.5 * 20 + 10 = 20.
		return curve.Evaluate( time ) * valueRange + min;
	}
	
	public int EvaluteToFloor( float time )
	{
		return Mathf.FloorToInt( Evalute ( time ) ) ;
	}
}
