/*
 * Shows the time left until the friend-point charge completes as zero-padded hours, minutes and
 * seconds.
 */
using System;
using UnityEngine;

public class DRFriendPointChargeRemainderTimeLabelSetter : DRObserverSyncComponentBase<UILabel>
{
	[SerializeField]
	string localizeKey;

	void OnModifiedFriendPointChargeData(DRFriendPointChargeObserver.Data data)
	{
		var time = data.CompleteDateTime - data.CurrentDateTime;

		var render = new DateTime(0);

        // Zero or negative time keeps the zero DateTime, so 00:00:00 shows. Only the hour of the
        // day is read, so 25 hours left shows 01.
        if (time.Ticks > 0)
		{
			render = render.Add(time);
		}

		refContent.text = Localization.Format(localizeKey, render.Hour.ToString("00"), render.Minute.ToString("00"), render.Second.ToString("00"));
	}
}
