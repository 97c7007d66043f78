/*
 * Sends a friend-point draw as a PostGachaFreeResult request. DRUnitGachaCommunicationBase owns
 * setup and result storage, so this class only fills the request with the table's ID, the count
 * and the time-service flag, and attaches the optional notice popup handler.
 */
using UnityEngine;
using DRData;

/// <summary>
/// フレンドガチャ通信
/// </summary>
public class DRFriendGachaCommunication : DRUnitGachaCommunicationBase {
	
	private int count;
	private bool isTimeService;
	private DRData.DRDataGachaTable gachaTable;
	private DRNetworkEventBase.OnClickEvent clickNoticePopUpFunc;

	public DRFriendGachaCommunication(int count, bool isTimeService, DRData.DRDataGachaTable gachaTable, DRNetworkEventBase.OnClickEvent clickNoticePopUpFunc = null) : base(DRConstant.ECommunicationType.PostGachaFreeResult) {

		this.count = count;
		this.isTimeService = isTimeService;
		this.gachaTable = gachaTable;
		this.clickNoticePopUpFunc = clickNoticePopUpFunc;

		Debug.Log("count = " + count + " isTimeService = " + isTimeService + " clickNoticePopUpFunc = " + clickNoticePopUpFunc);
	}

	protected override void InheritanceStartCommunication(NetworkBase network, DRNetworkEvent<DRPostGachaResultNetworkData> eventData) {
		(network as DRPostGachaFreeResultNetworkCtrl).Init(gachaTable.ID, count, isTimeService, eventData);
		// The handler defaults to null when the constructor is given none.
		eventData.OnClickNoticePopUpButton = clickNoticePopUpFunc;
	}
}
