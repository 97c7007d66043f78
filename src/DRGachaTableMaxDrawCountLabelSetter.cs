/*
 * Labels the summon button by the table's draw count.
 */
using UnityEngine;

public class DRGachaTableMaxDrawCountLabelSetter : DRObserverSyncComponentBase<UILabel>
{
	[SerializeField]
	string localizeKey;
    
	void OnModifiedGachaTableData(DRData.DRDataGachaTable data)
	{
        // A count of 1 or less, including 0, uses the fixed Gacha_Summon text; a count of 10
        // formats the key with 10.
        if (data.MaxDrawCount <= 1)
        {
            refContent.text = Localization.Get("Gacha_Summon");
        }
        else
        {
            refContent.text = Localization.Format(localizeKey, data.MaxDrawCount);
        }
    }
}
