/*
 * Shared flow for draws that return units. StartCommunication records which units the player
 * lacks, opens a request of the subclass's communication type and attaches the success handler.
 * The subclass then fills in the request through InheritanceStartCommunication. On success the
 * units and presents are stored before the caller's callback runs.
 */
using UnityEngine;
using DRData;

/// <summary>
/// ユニットを引くガチャ通信の基礎クラス
/// </summary>
public abstract class DRUnitGachaCommunicationBase : DRGachaCommunicationBase {

	public DRUnitGachaCommunicationBase(DRConstant.ECommunicationType communicationType) : base(communicationType) {
	}

	protected abstract void InheritanceStartCommunication(NetworkBase network, DRNetworkEvent<DRPostGachaResultNetworkData> eventData);

	protected override void StartCommunication() {
		// The not-owned list is built before the request, so it still reflects the holdings from
		// before this draw.
		InitNotHaveUnitIdList();
		
		NetworkBase network = DRCommunicationManager.StartCommunication(communicationType, false, false);
		var eventData = new DRNetworkEvent<DRPostGachaResultNetworkData>();
		// The handler is attached before the subclass's Init call, so every subclass gets it even
		// if it returns early.
		eventData.OnSuccess = SuccessCommunication;

		InheritanceStartCommunication(network, eventData);
	}

	private void SuccessCommunication(DRPostGachaResultNetworkData resultData) {
		
		DRTemporaryGameData.GachaResultData.SetUnitGacha(resultData.Units);
		DRTemporaryGameData.GachaResultData.SetPresents(resultData.Presents);

		// This calls the parameterless base overload, which runs the callback given to
		// StartCommunication(Action) after the results have been stored.
		SuccessCommunication();
	}

	/// <summary>
	/// 通信前にもともと未所持のユニットからなるリストを生成する.
	/// </summary>
	private void InitNotHaveUnitIdList() {
		DRTemporaryGameData.GachaResultData.SetNotHaveUnitIdList();
	}
}
