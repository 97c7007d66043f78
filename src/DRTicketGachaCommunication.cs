/*
 * Sends a unit ticket draw as PostGachaTicketResult with the ticket gacha id and count.
 * DRUnitGachaCommunicationBase handles the unowned-unit snapshot and stores the units and presents
 * on success.
 */
using UnityEngine;
using DRData;

/// <summary>
/// チケットガチャ通信
/// </summary>
public class DRTicketGachaCommunication : DRUnitGachaCommunicationBase {

	private long ticketGachaId;
	private int count;

	public DRTicketGachaCommunication(long ticketGachaId, int count) : base(DRConstant.ECommunicationType.PostGachaTicketResult) {
		this.ticketGachaId = ticketGachaId;
		this.count = count;
	}

	protected override void InheritanceStartCommunication(NetworkBase network, DRNetworkEvent<DRPostGachaResultNetworkData> eventData) {
		(network as DRPostGachaTicketResultNetworkCtrl).Init(ticketGachaId, count, eventData);
	}
}
