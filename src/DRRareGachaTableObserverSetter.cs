/*
 * Feeds the currently selected rare gacha table into the observer when the scene starts, and again
 * each time the tab manager's current tab index changes.
 */
using DRData;
using UnityEngine;

public class DRRareGachaTableObserverSetter : MonoBehaviour
{
	[SerializeField]
	DRGachaTableObserver refObserver;

	[SerializeField]
    DRGachaTopTabManager refTabManager;

    private int cacheLastSelectTab;

    void Update()
    {
        // The cached index starts at 0, so tab 0 triggers no assignment until the index changes;
        // OnStartScene covers the first assignment.
        if(this.refTabManager.CurrentTabIndex == this.cacheLastSelectTab)
        {
            return;
        }
        this.cacheLastSelectTab = this.refTabManager.CurrentTabIndex;
        // A null selection leaves the observer's previous content in place.
        if(DRTemporaryGameData.GachaTopData.NowSelectActiveRareGachaTableData != null)
        {
            refObserver.Content = DRTemporaryGameData.GachaTopData.NowSelectActiveRareGachaTableData;
        }
    }

    void OnStartScene()
	{
        if(DRTemporaryGameData.GachaTopData.NowSelectActiveRareGachaTableData == null)
        {
            return;
        }

        refObserver.Content = DRTemporaryGameData.GachaTopData.NowSelectActiveRareGachaTableData;
    }
}
