/*
 * Forwards a charge button press as the start-communication message from that button, but only
 * when the observer reports more than zero charged points.
 */
using UnityEngine;

public class DRFriendPointChargeButtonReceiver : DRUIMonoBehaviour
{
	[SerializeField]
	private DRFriendPointChargeObserver refObserver;

	public void _OnStartFriendPointChargeEffect(GameObject button)
	{
		if (refObserver.Content.ChargedPoint > 0)
		{
			BroadcastMessage(button, DRGachaSceneConstants.StartFriendPointChargeCommunicationMessage, SendMessageOptions.DontRequireReceiver);
		}
	}
}
