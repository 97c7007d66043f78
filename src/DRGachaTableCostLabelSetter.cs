/*
 * Shows the amount of the table's per-draw cost through the serialized localization key.
 */
using UnityEngine;

public class DRGachaTableCostLabelSetter : DRObserverSyncComponentBase<UILabel>
{
	[SerializeField]
	string localizeKey;

	void OnModifiedGachaTableData(DRData.DRDataGachaTable data)
	{
		refContent.text = Localization.Format(localizeKey, data.CostPerDraw.Amount);
	}
}
