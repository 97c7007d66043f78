/*
 * Static store for the materials a synthesis demo shows: a full picture of the base unit and a
 * face icon for each material unit, loaded through asset bundles. LoadUnitMaterials resets the
 * load state and, by LoadType, reads either the reinforce or the evolution selection from
 * DRTemporaryGameData. It records how many loads to expect, one for the base plus one per
 * material, and starts them all. Each finished load calls OnLoaded, which raises
 * IsLoadedUnitMaterials once the count matches, so readers of the materials should wait for that
 * flag.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DRData;

public class DRSyntheticDirectionMaterialData
{

    public enum LoadType
    {
      Reinforce, //強化合成
      Evolution  //進化合成
    }

    public static bool IsLoadedUnitMaterials { get; private set; }

    public static Material BaseUnitFullTex { get; private set; }

    public static List<Material> MaterialUnitIcons { get; private set; }

    /// <summary>
    /// LoadUnitMaterialNum is the expected number of completed loads and
    /// FinishedLoadUnitMaterialNum the number done so far.
    /// </summary>
    private static int LoadUnitMaterialNum = 0;
    private static int FinishedLoadUnitMaterialNum = 0;

    public static void LoadUnitMaterials(LoadType Type)
    {
        // The flag is cleared first so a second load is not reported as finished until its own
        // callbacks arrive.
        IsLoadedUnitMaterials = false;
        FinishedLoadUnitMaterialNum = 0;

        if (MaterialUnitIcons == null)
        {
            MaterialUnitIcons = new List<Material>();
        }

        switch (Type)
        {
            case LoadType.Reinforce:
                LoadReinforcedSyntheticUnitMaterial();
                break;
            case LoadType.Evolution:
                LoadEvolutionSyntheticUnitMaterial();
                break;
        }
    }

    private static void LoadReinforcedSyntheticUnitMaterial()
    {
        // One base picture plus one face per material; for example three materials means four
        // expected completions.
        LoadUnitMaterialNum = 1 + DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticMaterialUnitDataList.Count;

        {
            BaseUnitFullTex = LoadAssetBundle(
                DRConstant.DetailedAssetBundleType.TexUnitFull,
                DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitData.PlayerUnitBase);
        }

        // Clearing before adding makes the list hold only this selection's faces, in selection
        // order, matching the slot index that the demo initializer uses.
        MaterialUnitIcons.Clear();
        foreach (var data in DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticMaterialUnitDataList)
        {
            {
                MaterialUnitIcons.Add(LoadAssetBundle(
                    DRConstant.DetailedAssetBundleType.TexUnitFace,
                    data.PlayerUnitBase));
            }
        }
    }

    private static void LoadEvolutionSyntheticUnitMaterial()
    {
        LoadUnitMaterialNum = 1 + DRTemporaryGameData.EvolutionData.NeedEvolutionMaterialUnitList.Count;

        {
            BaseUnitFullTex = LoadAssetBundle(
                DRConstant.DetailedAssetBundleType.TexUnitFull,
                DRTemporaryGameData.EvolutionData.SelectEvolutionBaseUnitData.PlayerUnitBase);
        }

        MaterialUnitIcons.Clear();
        foreach (var data in DRTemporaryGameData.EvolutionData.NeedEvolutionMaterialUnitList)
        {
            {
                // Evolution material entries are passed directly as unit definitions, where the
                // reinforce path reads each entry's PlayerUnitBase.
                MaterialUnitIcons.Add(LoadAssetBundle(
                    DRConstant.DetailedAssetBundleType.TexUnitFace,
                    data));
            }
        }
    }

    private static Material LoadAssetBundle(DRConstant.DetailedAssetBundleType Type, DRDataPlayerUnitBase Unit)
    {
        Material Data = null;
        // Returns whatever the asset bundle load returns and registers OnLoaded as its completion
        // callback.
        return DRUtility.AsyncLoadAssetBundle(Type, Unit, Data, OnLoaded);
    }

    private static void OnLoaded()
    {
        // FinishedLoadUnitMaterialNum resets when the expected count is reached and when a new load starts.
        FinishedLoadUnitMaterialNum++;
        if (FinishedLoadUnitMaterialNum == LoadUnitMaterialNum)
        {
            IsLoadedUnitMaterials = true;
            FinishedLoadUnitMaterialNum = 0;
        }
    }

}
