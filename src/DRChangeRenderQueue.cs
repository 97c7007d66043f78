/*
 * Each time it is enabled, sets the material render queue of every listed object's renderer to
 * TargetRenderQueue, which is 3000 by default.
 */
using System.Collections.Generic;
using UnityEngine;

public class DRChangeRenderQueue : MonoBehaviour
{
	public int TargetRenderQueue = 3000;

	public List<GameObject> RefTargetObjectList = new List<GameObject>();

	void OnEnable()
	{
		for( int i = 0; i < this.RefTargetObjectList.Count; ++i )
		{
			// Each list entry must be a non-null object with a renderer.
			this.RefTargetObjectList[ i ].renderer.material.renderQueue = TargetRenderQueue;
		}
	}
}
