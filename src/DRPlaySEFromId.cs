/*
 * Plays or stops a sound effect picked by index from an inspector-set label list, passing the
 * label to SysGame.Sound.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[SerializeField]
public class DRPlaySEFromId : MonoBehaviour {

	[SerializeField]
	private List<string> labelList;

	public void Play( int id, GameObject obj = null ) {
		if (Check (id)) {
			return;
		}
		SysGame.Sound.PlaySE (labelList [id], obj);
	}

	public void Stop( int id, SysSound.FadeTimeType type = SysSound.FadeTimeType.None ) {
		if (Check (id)) {
			return;
		}
		SysGame.Sound.StopSE (labelList [id], type);
	}

	/// <summary>
	/// True means the id is out of range: the exception is logged against this object and the
	/// caller skips the sound.
	/// </summary>
	private bool Check( int id ) {
		if (id < 0 || id >= labelList.Count) {
			Debug.LogException (new System.IndexOutOfRangeException ("配列外参照です."), gameObject);
			return true;
		}
		return false;
	}
}
