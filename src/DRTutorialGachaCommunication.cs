/*
 * Sends the tutorial draw as PostTutorialGachaResult. It takes no arguments, and the request is
 * given the player's gold as read at send time.
 */
using UnityEngine;
using DRData;

public class DRTutorialGachaCommunication : DRUnitGachaCommunicationBase {

	public DRTutorialGachaCommunication() : base(DRConstant.ECommunicationType.PostTutorialGachaResult) {
	}

	protected override void InheritanceStartCommunication(NetworkBase network, DRNetworkEvent<DRPostGachaResultNetworkData> eventData) {
		(network as DRPostTutorialGachaResultNetworkCtrl).Init(DRDataManager.Instance.EconomyManager.Gold, eventData);
	}
}
