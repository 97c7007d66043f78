using System;
using UnityEngine;

/// <summary>
/// Only paid tables are handled; a missing end date hides the label.
/// </summary>
public class DRGachaTableRareLimitTimeLabelSetter : DRObserverSyncComponentBase<UILabel>
{
	void OnModifiedGachaTableData(DRData.DRDataGachaTable data)
	{
        if (data.Type != DRData.EGachaType.Paid)
        {
            Debug.LogWarning("レアガチャ以外のデータが入りました.", this.gameObject);
            return;
        }

        var endDateTime = data.DateEnd;
        if (endDateTime != null)
        {
			refContent.gameObject.SetActive(true);
			DateTime tmp = (DateTime)endDateTime;
			// Adds the local offset to the end date before formatting it.
			tmp = GARVONO.JALMEVIOUtilities.LocalOffsetTimeAppend(tmp);
            refContent.text = Localization.Format("Gacha_RareGacha_Limit", tmp.ToString("MM/dd HH:mm"));
        }
        else
        {
            refContent.gameObject.SetActive(false);
        }
	}
}
