/*
 * Shows the remaining possible draws, capped at maxCount.
 */
using UnityEngine;

public class DRGachaTableRemainderLabelSetter : DRObserverSyncComponentBase<UILabel>
{
	[SerializeField]
	string summonLocalizeKey;

	[SerializeField]
	string continuationSummonLocalizeKey;

	[SerializeField]
	int maxCount = 999;

	void OnModifiedGachaTableData(DRData.DRDataGachaTable data)
	{
        int count = data.PossibleCount;
        count = count > maxCount ? maxCount : count;
        // Example with a cap of 999: a count of 1500 shows 999 through the continuation key, while
        // a count of 1 or 0 uses the plain summon key.
        refContent.text = count > 1 ? Localization.Format(continuationSummonLocalizeKey, count) : Localization.Get(summonLocalizeKey);
    }
}
