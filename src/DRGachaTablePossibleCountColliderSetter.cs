/*
 * Enables the 2D collider only while the table's PossibleCount is above zero.
 */
using UnityEngine;

public class DRGachaTablePossibleCountColliderSetter : DRObserverSyncComponentBase<Collider2D>
{
	void OnModifiedGachaTableData(DRData.DRDataGachaTable data)
	{
		refContent.enabled = (data.PossibleCount > 0);
	}
}
