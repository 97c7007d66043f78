/*
 * Loads the asset bundle of the inspector-chosen type for the changed gacha table, passing the
 * table and its ID to the base Load.
 */
using UnityEngine;
using DRData;
using static DRConstant;

public class DRGachaTableBackgroundAssetBundleSetter : DRAssetBundleLoadSyncComponentBase
{
    [SerializeField]
    DetailedAssetBundleType type;

    void OnModifiedGachaTableData(DRDataGachaTable data)
    {
        Load(type, data, data.ID);
    }
}
