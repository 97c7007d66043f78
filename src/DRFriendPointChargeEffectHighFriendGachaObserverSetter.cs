/// <summary>
/// Refreshes the high friend gacha table once the charge effect ends.
/// </summary>
public class DRFriendPointChargeEffectHighFriendGachaObserverSetter : DRObserverSyncComponentBase<DRHighFriendGachaTableObserverSetter>
{
	private void OnEndFriendPointChargeEffect()
	{
		refContent.Set();
	}
}
