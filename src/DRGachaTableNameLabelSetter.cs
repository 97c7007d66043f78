/// <summary>
/// Shows the Name of the table's per-draw cost.
/// </summary>
public class DRGachaTableNameLabelSetter : DRObserverSyncComponentBase<UILabel>
{
	void OnModifiedGachaTableData(DRData.DRDataGachaTable data)
	{
        refContent.text = data.CostPerDraw.Name;
	}
}
