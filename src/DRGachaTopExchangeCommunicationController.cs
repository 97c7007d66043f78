/*
 * Keeps the exchange entry delivered by the OnClickExchangeButton message. When StartCommunication
 * is called, it sends either a fragment soul exchange or a ring exchange, depending on which data
 * field the entry holds. On success it broadcasts the matching message down this object's
 * hierarchy, carrying the returned presents.
 */
using UnityEngine;
using System.Collections.Generic;
using DRData;

public class DRGachaTopExchangeCommunicationController : DRUIMonoBehaviour {

	private DRGachaTopExchangeDataListCreator.ExchangeData reward;

	private void OnClickExchangeButton(DRGachaTopExchangeDataListCreator.ExchangeData data) {
		// The entry is only stored here; no request is sent until StartCommunication runs.
		reward = data;
	}

	/// <summary>
	/// 交換通信の始まり
	/// </summary>
	public void StartCommunication() {
		// Exactly one of FragmentSoulData and RingData must be set. If both or neither are set,
		// both branches are skipped and no request is sent.
		if(reward.FragmentSoulData != null && reward.RingData == null) {
			var network = DRCommunicationManager.StartCommunication(DRConstant.ECommunicationType.PutUserFragmentSoulExchange, false, false) as DRPutUserFragmentSoulExchangeNetworkCtrl;

			var eventData = new DRNetworkEvent<List<DRData.DRDataPresent>>();
			eventData.OnSuccess = OnSuccessFragmentSoulExchange;
			network.Init(reward.FragmentSoulData.ID, eventData);
			return;
		}

		if(reward.FragmentSoulData == null && reward.RingData != null) {
			var network = DRCommunicationManager.StartCommunication(DRConstant.ECommunicationType.PutUserRingExchange, false, false) as DRPutUserRingExchangeNetworkCtrl;

			var eventData = new DRNetworkEvent<List<DRData.DRDataPresent>>();
			eventData.OnSuccess = OnSuccessRingExchange;
			network.Init(reward.RingData.ID, eventData);
			return;
		}
	}

	void OnSuccessFragmentSoulExchange(List<DRData.DRDataPresent> list) {
		// DontRequireReceiver means nothing is reported when no object in the hierarchy declares
		// the receiving method.
		BroadcastMessage(gameObject, DRGachaSceneConstants.SuccessFragmentSoulExchangeCommunicationMessage, list, SendMessageOptions.DontRequireReceiver);
	}

	void OnSuccessRingExchange(List<DRData.DRDataPresent> list) {
		BroadcastMessage(gameObject, DRGachaSceneConstants.SuccessRingExchangeCommunicationMessage, list, SendMessageOptions.DontRequireReceiver);
	}
}
