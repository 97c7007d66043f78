/*
 * Shows or hides a GameObject by whether the charged friend points have reached the economy
 * maximum.
 */
using UnityEngine;

public class DRFriendPointChargeActiveSetterFromMaxChargedPoint : DRObserverSyncComponentBase<GameObject>
{
    [SerializeField]
    bool isMaxActive = false;

    void OnModifiedFriendPointChargeData(DRFriendPointChargeObserver.Data data)
    {
        var isMax = data.ChargedPoint >= DRData.DRDataManager.Instance.ParameterManager.EconomyParameters.MaxFriendPoints;

        // isMaxActive picks the sense: true shows the object only when full, and false shows it
        // only while below the maximum.
        refContent.SetActive(isMaxActive ? isMax : !isMax);
    }
}
