/*
 * Holds pooled start, loop and end effects assigned from outside, and on destruction returns the
 * start and loop effects to the pool and clears those references.
 */
using UnityEngine;

public class DROptionShotEffectContainer : MonoBehaviour 
{
	public DRRecycleEffect StartEffect;
	public DRRecycleEffect LoopEffect;
	public DRRecycleEffect EndEffect;

	//---------------------------------------------------
	// 削除.
	//---------------------------------------------------
	void OnDestroy()
	{
		if ( StartEffect != null ) { StartEffect.Despawn(); StartEffect = null; }
		if ( LoopEffect  != null ) { LoopEffect .Despawn(); LoopEffect  = null; }
	}
}
