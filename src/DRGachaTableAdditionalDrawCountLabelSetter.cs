/*
 * Sums the extra draws of every specific gacha that applies at the table's maximum draw count and
 * shows the total, fading the label with a tween.
 */
using UnityEngine;
using System.Collections.Generic;
using DRData;

public class DRGachaTableAdditionalDrawCountLabelSetter : DRObserverSyncComponentBase<UILabel>
{
    [SerializeField]
    private string localizeKey;

	[SerializeField]
	TweenAlpha tweenAlpha;

	void OnModifiedGachaTableData(DRDataGachaTable data)
    {
        List<DRDataSpecificGacha> list = data.GetCanApplySpecificList(data.MaxDrawCount);
        int totalAdditionalCount = 0;
        for (int i = 0; i < list.Count; i++)
        {
            totalAdditionalCount += list[i].AdditionalDrawCount;
        }

        // Example: extras of 1 and 2 give 3. A total of 0, including from an empty list, blanks
        // the label.
        refContent.text = totalAdditionalCount > 0 ? Localization.Format(localizeKey, totalAdditionalCount) : string.Empty;
	}

	void Update()
	{
		// This is copied every frame, so tweenAlpha must be assigned.
		refContent.alpha = tweenAlpha.value;
	}
}
