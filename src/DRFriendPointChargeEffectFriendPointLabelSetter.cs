/// <summary>
/// While the charge effect runs, the label shows PreCommunicationFriendPoint plus how far
/// ChargedPoint has dropped since the start: 100 + (50 − 20) = 130. When the effect ends, it shows
/// the real friend point total.
/// </summary>
public class DRFriendPointChargeEffectFriendPointLabelSetter : DRObserverSyncComponentBase<UILabel>
{
	private bool isUpdate;

	private int currentChargedFriendPoint;

	private void OnModifiedFriendPointChargeData(DRFriendPointChargeObserver.Data data)
	{
		if (!isUpdate)
		{
			return;
		}
		int shownFriendPoint = data.PreCommunicationFriendPoint + (currentChargedFriendPoint - data.ChargedPoint);
		refContent.text = shownFriendPoint.ToString();
	}

	private void OnStartFriendPointChargeEffect(DRFriendPointChargeObserver.Data data)
	{
		isUpdate = true;
		currentChargedFriendPoint = data.ChargedPoint;
	}

	private void OnEndFriendPointChargeEffect()
	{
		isUpdate = false;
		refContent.text = DRData.DRDataManager.Instance.EconomyManager.FriendPoints.ToString();
	}
}
