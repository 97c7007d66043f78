/*
 * Shows the expiry of the ticket used as the draw cost as month/day and hours:minutes, and hides
 * the label when the ticket has no expiry.
 */
using System;

public class DRGachaTableTicketLimitTimeLabelSetter : DRObserverSyncComponentBase<UILabel>
{
	void OnModifiedGachaTableData(DRData.DRDataGachaTable data)
	{
        // Only ticket and equipment tables are handled; other types log an exception without
        // throwing and keep the old label.
        if (data.Type != DRData.EGachaType.Ticket && data.Type != DRData.EGachaType.Equipment)
        {
            UnityEngine.Debug.LogException(new ArgumentException("チケットガチャ以外のデータが入りました."), this.gameObject);
            return;
        }

        var rewardTicket = data.CostPerDrawAsRewardTicket;
        var endDateTime = rewardTicket.Ticket.Expiry;
        if (endDateTime != null)
        {
            refContent.gameObject.SetActive(true);
            DateTime limitTime = (DateTime)endDateTime;
            // The value returned by LocalOffsetTimeAppend, not the raw expiry, is what gets
            // formatted.
            limitTime = GARVONO.JALMEVIOUtilities.LocalOffsetTimeAppend(limitTime);
            refContent.text = Localization.Format("Gacha_Ticket_Limit", limitTime.ToString("MM/dd HH:mm"));
        }
        else
        {
            refContent.gameObject.SetActive(false);
        }
	}
}
