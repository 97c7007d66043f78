/*
 * Shows the draws made so far, from GetGachaDrewCount with the table's ID and MaxDrawCount, only
 * for tables with bonus steps; others get an empty label.
 */
using UnityEngine;

public class DRGachaTableSummonDrawCountLabelSetter : DRObserverSyncComponentBase<UILabel>
{
	void OnModifiedGachaTableData(DRData.DRDataGachaTable data)
	{
        if (data == null || data.GachaBonusStepList.Count <= 0)
        {
            refContent.text = string.Empty;
            return;
        }

        refContent.text = Localization.Format("Gacha_Summon_Count", DRData.DRDataManager.Instance.EconomyManager.GetGachaDrewCount(data.ID, data.MaxDrawCount).ToString());
    }
}
