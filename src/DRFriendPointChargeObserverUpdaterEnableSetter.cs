/*
 * Keeps the observer updater disabled from the start of the charge request until the charge effect
 * ends.
 */
using UnityEngine;

public class DRFriendPointChargeObserverUpdaterEnableSetter : DRUIMonoBehaviour
{
	[SerializeField]
	private DRFriendPointChargeObserverUpdater refObserverUpdater;

	private void OnStartFriendPointChargeCommunication()
	{
		refObserverUpdater.enabled = false;
	}

	private void OnEndFriendPointChargeEffect()
	{
		refObserverUpdater.enabled = true;
	}
}
