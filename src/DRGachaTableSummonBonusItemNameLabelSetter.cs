/*
 * Shows the name of the table's next bonus reward from the economy manager; a null table or one
 * with no bonus steps gets an empty label.
 */
using UnityEngine;

public class DRGachaTableSummonBonusItemNameLabelSetter : DRObserverSyncComponentBase<UILabel>
{
    void OnModifiedGachaTableData(DRData.DRDataGachaTable data)
	{
        if (data == null || data.GachaBonusStepList.Count <= 0)
        {
            refContent.text = string.Empty;
            return;
        }

        var itemName = DRData.DRDataManager.Instance.EconomyManager.GetNextGachaBonusName(data.ID);
        // 複数行入力の場合、"\n"をシステム上は"\\n"の表記になっているため、置換
        refContent.text = itemName.Replace("\\n", "\n");
    }
}
