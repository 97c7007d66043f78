/*
 * Activates the back button object whenever table data arrives, whatever its content, and on click
 * sends the tab manager to the rare list tab.
 */
using UnityEngine;

public class DRGachaTableRareBackButtonControl : DRObserverSyncComponentBase<GameObject>
{
	[SerializeField]
	DRGachaTopTabManager refTabManager;

	void OnModifiedGachaTableData(DRData.DRDataGachaTable data)
	{
        refContent.SetActive(true);
    }

    public void OnRareGachaBackButtonClick()
    {
        // Clicks do nothing if no tab manager was assigned.
        if (refTabManager != null)
        {
	        refTabManager.ClickFutterButton(DRConstant.GachaFutterButtonType.RareList);
        }
    }
}
