/*
 * Writes the charged friend-point count into the label through the serialized localization key
 * each time the charge data changes.
 */
using UnityEngine;

public class DRFriendPointChargeChargedPointLabelSetter : DRObserverSyncComponentBase<UILabel>
{
	[SerializeField]
	string localizeKey;

	private void OnModifiedFriendPointChargeData(DRFriendPointChargeObserver.Data data)
	{
		refContent.text = Localization.Format(localizeKey, data.ChargedPoint);
	}
}
