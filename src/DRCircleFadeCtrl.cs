/*
 * Drives a circle-style screen fade. StartFade moves this object to the given local position,
 * restarts the ring mask scale tween with the caller's finish callback, and restarts each mask
 * position tween. EndMove waits 0.1 seconds in a coroutine, then sends the stored message name to
 * the stored receiver once and clears the receiver.
 */
using UnityEngine;
using System.Collections;

public class DRCircleFadeCtrl : MonoBehaviour {

	[SerializeField]
	TweenScale refRingMaskTweenScale = null;

	[SerializeField]
	System.Collections.Generic.List<TweenPosition> refMaskTweenPositionList;

	MonoBehaviour EventReceiver;
	string CallWhenFinished;
	
	void EndMove(){
		StartCoroutine(AfterEndMove());
	}
	
	IEnumerator AfterEndMove(){
		yield return new WaitForSeconds(0.1f);
		
		if(EventReceiver != null && !string.IsNullOrEmpty(CallWhenFinished)){
			EventReceiver.SendMessage(CallWhenFinished,this,SendMessageOptions.DontRequireReceiver);
			EventReceiver = null;
		}
	}
	
	public void StartFade(MonoBehaviour eventReceiver,EventDelegate.Callback callback,Vector3 centerPos){

		this.EventReceiver = eventReceiver;
		this.CallWhenFinished = "";
		transform.localPosition = centerPos;
		// The callback replaces the ring tween's finish handler, so only the ring scale tween
		// reports completion; the position tweens get no callback.
		refRingMaskTweenScale.SetOnFinished (callback);
		refRingMaskTweenScale.ResetToBeginning();
		refRingMaskTweenScale.Play (true);

		for (int i = 0, count = refMaskTweenPositionList.Count; i < count; i++) {
			refMaskTweenPositionList [i].ResetToBeginning ();
			refMaskTweenPositionList [i].Play (true);
		}
	}
	
}
