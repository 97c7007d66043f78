/*
 * Forwards an OnNextTimeLine message to the referenced talk controller, advancing its conversation
 * by one tap; the method is private and is reached by name through Unity messaging.
 */
using UnityEngine;

public class DRTalkTimeLineNextTimeLineReceiver : MonoBehaviour {
	
	private void OnNextTimeLine() {
		this.refController.NextTimeLine();
	}
	
	//==========================================================================
	// [SerializeField] 参照.
	//==========================================================================
	[SerializeField] DRTalkSystemController refController;
}
