/*
 * Runs an equipment ticket draw. StartCommunication first records the pre-draw equipment list,
 * then opens a PostGachaTicketResult request with the stored ticket id and count. On success it
 * stores the returned equipment and then runs the caller's callback through the base class.
 */
using UnityEngine;
using DRData;

/// <summary>
/// 装備品チケットガチャ通信
/// </summary>
public class DREquipmentTicketGachaCommunication : DRGachaCommunicationBase {

	private long ticketId;
	private int count;

	public DREquipmentTicketGachaCommunication(long ticketId, int count) : base(DRConstant.ECommunicationType.PostGachaTicketResult) {
		this.ticketId = ticketId;
		this.count = count;
	}

	protected override void StartCommunication() {
		DRTemporaryGameData.GachaResultData.SetPreCommunicationEquipmentRecordsList();
		NetworkBase network = DRCommunicationManager.StartCommunication(communicationType, false, false);
		var eventData = new DRNetworkEvent<DRPostGachaResultNetworkData>();
		(network as DRPostGachaTicketResultNetworkCtrl).Init(ticketId, count, eventData);
		eventData.OnSuccess = SuccessCommunication;
	}

	private void SuccessCommunication(DRPostGachaResultNetworkData resultData) {
		// The equipment is stored before the base success call, so the callback already finds this
		// draw's result in DRTemporaryGameData.
		DRTemporaryGameData.GachaResultData.SetEquipmentGacha(resultData.Equipments);
		SuccessCommunication();
	}
}
