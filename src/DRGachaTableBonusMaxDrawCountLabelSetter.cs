/*
 * Shows the maximum draw count through the localization key, only for tables with bonus steps; a
 * null table or an empty step list blanks the label.
 */
using DRData;
using UnityEngine;

public class DRGachaTableBonusMaxDrawCountLabelSetter : DRObserverSyncComponentBase<UILabel>
{
	[SerializeField]
	string localizeKey;
    
	void OnModifiedGachaTableData(DRDataGachaTable data)
	{
        if (data == null || data.GachaBonusStepList.Count <= 0)
        {
            refContent.text = string.Empty;
            return;
        }

        refContent.text = Localization.Format(localizeKey, data.MaxDrawCount);
	}
}
