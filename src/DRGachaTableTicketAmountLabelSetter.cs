/*
 * Shows how many of the table's cost ticket the player owns.
 */
using System;

public class DRGachaTableTicketAmountLabelSetter : DRObserverSyncComponentBase<UILabel>
{
	void OnModifiedGachaTableData(DRData.DRDataGachaTable data)
	{
        // Other gacha types log an exception without throwing and leave the label unchanged.
        if (data.Type != DRData.EGachaType.Ticket && data.Type != DRData.EGachaType.Equipment)
        {
            UnityEngine.Debug.LogException(new ArgumentException("チケットガチャ以外のデータが入りました."), this.gameObject);
            return;
        }

        var ticketType = data.CostPerDrawAsRewardTicket.Ticket.Type;
        // The count passes through CheckValueCountStop, then D3 pads it to at least three digits:
        // 7 shows as 007, and 1234 stays 1234.
        refContent.text = Localization.Format("Gacha_Ticket_PossessionCount", DRCommonUIUtility.CheckValueCountStop(DRCommonUIUtility.CountStopCheckType.Ticket, DRData.DRDataManager.Instance.EconomyManager.GetTicketOwned((int)ticketType, false).Amount).ToString("D3"));
    }
}
