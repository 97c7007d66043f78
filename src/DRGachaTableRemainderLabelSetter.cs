using UnityEngine;

/// <summary>
/// Caps the count at maxCount, so 1500 shows as 999; one or fewer shows the summon text.
/// </summary>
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
        int c = data.PossibleCount;
        c = c > maxCount ? maxCount : c;
        refContent.text = c > 1 ? Localization.Format(continuationSummonLocalizeKey, c) : Localization.Get(summonLocalizeKey);
    }
}
