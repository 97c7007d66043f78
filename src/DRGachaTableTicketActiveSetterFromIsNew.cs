/*
 * Shows the object while the table is new if isNewOnActive is set, and otherwise only while it is
 * not new.
 */
using UnityEngine;

public class DRGachaTableTicketActiveSetterFromIsNew : DRObserverSyncComponentBase<GameObject>
{
    [SerializeField]
    bool isNewOnActive = false;

    void OnModifiedGachaTableData(DRData.DRDataGachaTable data)
    {
        refContent.SetActive(isNewOnActive ? data.IsNew : !data.IsNew);
    }
}
