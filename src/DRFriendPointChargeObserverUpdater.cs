/*
 * Rebuilds the charge data from the economy manager and server time, then assigns it to the
 * observer whenever the server clock's seconds field differs from the last one seen, giving about
 * one refresh per second.
 */
using System;
using UnityEngine;

public class DRFriendPointChargeObserverUpdater : MonoBehaviour
{
	[SerializeField]
	DRFriendPointChargeObserver refObserver;

	DateTime oldTime = DateTime.Now;

	void Update()
	{
		// 1秒ごとにオブザーバー更新
		if (oldTime.Second != DRServerTime.Time.Second)
		{
			oldTime = DRServerTime.Time;
			UpdateObserver();
		}
	}

	void UpdateObserver()
	{
		var data = new DRFriendPointChargeObserver.Data(DRData.DRDataManager.Instance.EconomyManager.NowChargeFriendPoints,
            DRData.DRDataManager.Instance.EconomyManager.FriendPointCompleteChargeTime, DRServerTime.Time);

		refObserver.Content = data;
	}
}
