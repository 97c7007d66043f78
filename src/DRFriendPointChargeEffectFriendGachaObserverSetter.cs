/// <summary>
/// Refreshes the friend gacha table once the charge effect ends.
/// </summary>
public class DRFriendPointChargeEffectFriendGachaObserverSetter : DRObserverSyncComponentBase<DRFriendGachaTableObserverSetter>
{
	private void OnEndFriendPointChargeEffect()
	{
		refContent.Set();
	}
}
