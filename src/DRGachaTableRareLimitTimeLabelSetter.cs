/*
 * Shows the rare gacha end time as month/day and hours:minutes, and hides the label for tables
 * with no end date.
 */
using System;
using UnityEngine;

public class DRGachaTableRareLimitTimeLabelSetter : DRObserverSyncComponentBase<UILabel>
{
	void OnModifiedGachaTableData(DRData.DRDataGachaTable data)
	{
        // Non-paid tables only log a warning and leave the label as it was.
        if (data.Type != DRData.EGachaType.Paid)
        {
            Debug.LogWarning("レアガチャ以外のデータが入りました.", this.gameObject);
            return;
        }

        var endDateTime = data.DateEnd;
        if (endDateTime != null)
        {
			refContent.gameObject.SetActive(true);
			DateTime limitTime = (DateTime)endDateTime;
			// The value returned by LocalOffsetTimeAppend, not the raw DateEnd, is what gets
			// formatted.
			limitTime = GARVONO.JALMEVIOUtilities.LocalOffsetTimeAppend(limitTime);
            refContent.text = Localization.Format("Gacha_RareGacha_Limit", limitTime.ToString("MM/dd HH:mm"));
        }
        else
        {
            refContent.gameObject.SetActive(false);
        }
	}
}
