/*
 * Sends a paid rare draw as PostGachaPaidResult. The table ID and consume type come from the
 * current rare selection in DRTemporaryGameData, and the draw count comes from the constructor.
 */
using UnityEngine;
using DRData;

public class DRRareGachaCommunication : DRUnitGachaCommunicationBase {

	int count;

	public DRRareGachaCommunication(int count) : base(DRConstant.ECommunicationType.PostGachaPaidResult) {
		this.count = count;
	}

	protected override void InheritanceStartCommunication(NetworkBase network, DRNetworkEvent<DRPostGachaResultNetworkData> eventData) {
		// With no table selected, the method returns without calling Init, so the request is never
		// filled in.
		if(DRTemporaryGameData.GachaTopData.NowSelectActiveRareGachaTableData == null) {
			//nullはないっぽいので、ここではNGと表示せずそのままreturnとしました (17/11/29)
			return;
		}

		long id = DRTemporaryGameData.GachaTopData.NowSelectActiveRareGachaTableData.ID;
		// The consume type is read at send time, so the request uses whichever value was set just
		// before StartCommunication.
		DRData.EGachaConsumptionAmountConsumeType consumeType = DRTemporaryGameData.GachaTopData.NowSelectActiveRareGachaConsumeType;

		(network as DRPostGachaPaidResultNetworkCtrl).Init(id, consumeType, count, eventData);
	}
}
