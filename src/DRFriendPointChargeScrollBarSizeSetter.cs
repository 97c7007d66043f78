/*
 * Each frame, eases the scroll bar's size toward one minus the charged share of the maximum friend
 * points, by a fraction set by velocity.
 */
using UnityEngine;

public class DRFriendPointChargeScrollBarSizeSetter : DRObserverSyncComponentBase<UIScrollBar>
{
	[SerializeField, Range(0.01f, 1.0f)]
	float velocity;

	float target = 0;

	void Update()
	{
		var chargedRatio = target / DRData.DRDataManager.Instance.ParameterManager.EconomyParameters.MaxFriendPoints;
		// Example: max 100, target 25, barSize 0.5, velocity 0.2 and a frame factor of 1 give a
		// goal of 0.75 and a new size of 0.55.
		refContent.barSize += (1.0f - chargedRatio - refContent.barSize) * velocity * (Time.deltaTime * Application.targetFrameRate);
	}

	void OnModifiedFriendPointChargeData(DRFriendPointChargeObserver.Data data)
	{
		target = data.ChargedPoint;
	}
}
