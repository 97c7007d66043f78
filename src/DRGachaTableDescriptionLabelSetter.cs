/*
 * Shows the table's own description once the tutorial is finished, and the tutorial table's
 * description before that; literal backslash-n pairs become real line breaks.
 */
using UnityEngine;

public class DRGachaTableDescriptionLabelSetter : DRObserverSyncComponentBase<UILabel>
{
	void OnModifiedGachaTableData(DRData.DRDataGachaTable data)
	{
		refContent.text = DRData.DRDataManager.Instance.MiscManager.Tutorial.IsFinishedTutorial ? data.Description.Replace("\\n", "\n") : DRData.DRDataManager.Instance.EconomyManager.GachaTutorialTable.Description.Replace("\\n", "\n");
	}
}
