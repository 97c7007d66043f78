/*
 * Holds the units, equipment and presents from a gacha result. The constructor starts each list
 * empty, so callers can add to them without creating the lists first.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// （蘇生以外の）ガチャ結果報告APIリクエスト(より、詳細な結果報告)
/// </summary>
public class DRPostGachaResultNetworkData
{
    #region Desinger
    public DRPostGachaResultNetworkData()
    {
        Units = new List<DRData.DRDataPlayerUnitInstance>();
        Equipments = new List<DRData.DRDataUserEquipment>();
        Presents = new List<DRData.DRDataPresent>();
    }
    #endregion

    #region Property(Before)

    public List<DRData.DRDataPlayerUnitInstance> Units
    {
        get;
        set;
    }

    public List<DRData.DRDataUserEquipment> Equipments
    {
        get;
        set;
    }

    public List<DRData.DRDataPresent> Presents
    {
        get;
        set;
    }

    #endregion
}
