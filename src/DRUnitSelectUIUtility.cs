/*
 * Holds the current unit-select screen setup in static properties. SetUpUnitSelectUI stores the UI
 * type, selection purpose, previous scene name and page title key together. Every reader sees the
 * values from the last call until it runs again.
 */
using UnityEngine;

public class DRUnitSelectUIUtility
{
    public enum UITypeID {
        PartyUnitSelect,
        BaseUnitSelect,
        MaterialUnitSelect,
        SaleUnitSelect,
        PossessionUnitList,
        PictorialBook
    }

    public enum SelectTypeID {
        SoloParty,
        ReinforcedSyntheticBase,
        ReinforcedSyntheticMaterial,
        EvolutionBase,
        Sale,
        Posession,
        PictorialBook,
        AttachEquipmentBase,
        SupportUnit,
        EvolutionMaterial
    }

    public static void SetUpUnitSelectUI(UITypeID uiType, SelectTypeID selectType, string previousSceneName, string pageTitleNameKey) {
        UIType =            uiType;
        SelectType =        selectType;
        PreviousSceneName = previousSceneName;
        PageTitleName =     pageTitleNameKey;
    }

    public static UITypeID UIType { get; protected set; }

    public static SelectTypeID SelectType { get; protected set; }

    public static string PreviousSceneName { get; protected set; }

    public static string PageTitleName { get; protected set; }
}
