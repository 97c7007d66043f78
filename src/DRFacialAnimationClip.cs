/*
 * Asset describing one facial clip: an ordered list of sheet cells, each shown for its time, with
 * optional looping.
 */
using UnityEngine;


public class DRFacialAnimationClip : ScriptableObject {

	public bool isLoop;


	[System.Serializable]
	public class Vector2i
	{
		public int x;
		public int y;
	}


	[System.Serializable]
	public class FacialAnimationSplit {
		public float time = 0.5f;
		public Vector2i id = new Vector2i();
	}
	public FacialAnimationSplit[] faceAnimArray;


}
