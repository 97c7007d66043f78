/*
 * Sends the friend point charge request. On success it broadcasts a success message and then,
 * after a short wait, the start-effect message carrying the observer's data.
 */
using System.Collections;
using UnityEngine;

public class DRFriendPointChargeCommunicationController : DRUIMonoBehaviour
{
	private const float EffectWait = 0.3f;

	[SerializeField]
	private DRFriendPointChargeObserver refObserver;

	private void OnStartFriendPointChargeCommunication()
	{
		DRPutUserFriendPointChargeNetworkCtrl networkCtrl = DRCommunicationManager.StartCommunication(DRConstant.ECommunicationType.PutUserFriendPointCharge) as DRPutUserFriendPointChargeNetworkCtrl;
		DRNetworkEventDefault networkEvent = new DRNetworkEventDefault();
		networkEvent.OnSuccess = OnSuccess;
		// Records the friend point total before the request, so effect labels can count up from
		// the pre-charge value.
		refObserver.Content.PreCommunication(DRData.DRDataManager.Instance.EconomyManager.FriendPoints);
		networkCtrl.Init(networkEvent);
		Log("StartCommunication FP = " + DRData.DRDataManager.Instance.EconomyManager.FriendPoints);
	}

	private void OnSuccess()
	{
		Log("OnSuccess FP = " + DRData.DRDataManager.Instance.EconomyManager.FriendPoints);
		BroadcastMessage(base.gameObject, DRGachaSceneConstants.SuccessFriendPointChargeCommunicationMessage, SendMessageOptions.DontRequireReceiver);
		StartCoroutine(StartEffectCoroutine());
	}

	private IEnumerator StartEffectCoroutine()
	{
		// Receivers of the success message run first; the effect message follows after EffectWait
		// seconds.
		yield return new WaitForSeconds(EffectWait);
		BroadcastMessage(base.gameObject, DRGachaSceneConstants.StartFriendPointChargeEffectMessage, refObserver.Content, SendMessageOptions.DontRequireReceiver);
	}
}
