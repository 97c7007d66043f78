/*
 * Tints the widget with the inspector disable colour while the table has no possible draws.
 */
using UnityEngine;

public class DRGachaTablePossibleCountColorSetter : DRObserverSyncComponentBase<UIWidget>
{
	[SerializeField]
	Color disableColor;
	
	Color defaultColor;

	void Awake()
	{
		// Saved in Awake so the original colour can be restored once draws become possible again.
		defaultColor = refContent.color;
	}

	void OnModifiedGachaTableData(DRData.DRDataGachaTable data)
	{
		refContent.color = (data.PossibleCount > 0) ? this.defaultColor : this.disableColor;
	}
}
