/*
 * Fills a fixed set of unit icon slots from either owned units or encyclopedia entries. The first
 * N slots are shown and set up, the remaining slots are hidden, and the shown slots are collected
 * in ActiveUnitDataList. For owned units, selection marks mirror the reinforced synthetic material
 * list or the sale list in DRTemporaryGameData, but only while the matching select type is active.
 * Encyclopedia icons always have their marks cleared. SwitchSelectedUnitNumber turns a unit's
 * position in the selection list into a 1-based number and reports it to the DRUnitSelectUIManager
 * stored during setup.
 */
using UnityEngine;
using System.Collections.Generic;
using DRData;

/// <summary>
/// UnitIconGroupDataクラス.
/// </summary>
public class DRUnitIconGroupData : MonoBehaviour
{
    private int GroupIndex;
    private DRUnitSelectUIManager UnitSelectUIManager;
    public List<DRSelectUnitData> RefUnitIconList = new List<DRSelectUnitData>();
    /// <summary>
    /// The list is cleared and rebuilt by each SettingUnitIconData call, and GetActiveUnitDataList
    /// returns this same list object.
    /// </summary>
    private List<DRSelectUnitData> ActiveUnitDataList = new List<DRSelectUnitData>();

    /// <summary>
    /// UnitIconGroupDataの設定.
    /// </summary>
    public void SettingUnitIconData(int groupIndex, DRUnitSelectUIManager manager, List<DRDataPlayerUnitInstance> unitDataList, DRUIMoveSceneStart slideFadeUIData, DRUnitSelectUIManager.SortData sortData)
    {
        GroupIndex = groupIndex;
        UnitSelectUIManager = manager;

        //アクティブユニットデータの初期化.
        ActiveUnitDataList.Clear();

        // The number of slots is set by RefUnitIconList, and any units past that count are not
        // shown. With 5 slots and 3 units, slots 0–2 are shown and slots 3 and 4 are hidden. With
        // an empty list, every slot is hidden.
        for (int i = 0; i < RefUnitIconList.Count; i++)
        {
            //総ユニットデータの中にデータが無い場合、ユニットデータ欄のActive状態はfalseに.
            if (i > unitDataList.Count - 1)
            {
                //GameObjectがアクティブの場合、非アクティブに.
                if (RefUnitIconList[i].gameObject.activeSelf == true)
                {
                    RefUnitIconList[i].gameObject.SetActive(false);
                }
            }
            else
            {
                //GameObjectが非アクティブの場合、アクティブに.
                if (RefUnitIconList[i].gameObject.activeSelf == false)
                {
                    RefUnitIconList[i].gameObject.SetActive(true);
                }

                //アイコンデータのセットアップ.
                RefUnitIconList[i].SetUpUnitData(unitDataList[i], slideFadeUIData, manager, DRCommonUIUtility.GetSubDataValue(unitDataList[i], sortData.SortButtonManager.NowSortType));

                //選択済みのユニットを取得.
                if (DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticMaterialUnitDataList.Count <= 0 && DRTemporaryGameData.SaleUnitData.SaleUnitDataList.Count <= 0)
                {
                    RefUnitIconList[i].SetUpUnitSelect(false);
                    RefUnitIconList[i].RefreshSelectedNumber(false, 1);
                    RefUnitIconList[i].SwitchUnitSelectFrame(false);
                }
                else
                {
                    // Selection lists may still hold entries while another select mode is active.
                    // In that case the marks are cleared rather than shown.
                    if (DRUnitSelectUIUtility.SelectType != DRUnitSelectUIUtility.SelectTypeID.ReinforcedSyntheticMaterial && DRUnitSelectUIUtility.SelectType != DRUnitSelectUIUtility.SelectTypeID.Sale)
                    {
                        RefUnitIconList[i].SetUpUnitSelect(false);
                        RefUnitIconList[i].RefreshSelectedNumber(false, 1);
                        RefUnitIconList[i].SwitchUnitSelectFrame(false);
                    }
                    else
                    {
                        // Both checks are called, but each one returns unless its own select type
                        // is active, so at most one of them changes the icon.
                        CheckSelectedReinforcedSyntheticMaterial(RefUnitIconList[i]);
                        CheckSelectedSaleUnit(RefUnitIconList[i]);
                    }
                }

                //アクティブユニットデータの追加.
                ActiveUnitDataList.Add(RefUnitIconList[i]);
            }
        }
    }

    /// <summary>
    /// UnitIconGroupDataの設定.
    /// </summary>
    public void SettingUnitIconData(int groupIndex, DRUnitSelectUIManager manager, List<DRDataEncyclopediaEntry> encyclopediaList, DRUIMoveSceneStart slideFadeUIData, DRUnitSelectUIManager.SortData sortData)
    {
        GroupIndex = groupIndex;
        UnitSelectUIManager = manager;

        //アクティブユニットデータの初期化.
        ActiveUnitDataList.Clear();

        for (int i = 0; i < RefUnitIconList.Count; i++)
        {
            //総ユニットデータの中にデータが無い場合、ユニットデータ欄のActive状態はfalseに.
            if (i > encyclopediaList.Count - 1)
            {
                //GameObjectがアクティブの場合、非アクティブに.
                if (RefUnitIconList[i].gameObject.activeSelf == true)
                {
                    RefUnitIconList[i].gameObject.SetActive(false);
                }
            }
            else
            {
                //GameObjectが非アクティブの場合、アクティブに.
                if (RefUnitIconList[i].gameObject.activeSelf == false)
                {
                    RefUnitIconList[i].gameObject.SetActive(true);
                }

                //アイコンデータのセットアップ.
                RefUnitIconList[i].SetUpUnitData(encyclopediaList[i].PlayerUnit, slideFadeUIData, manager, DRCommonUIUtility.GetSubDataValue(encyclopediaList[i].PlayerUnit, sortData.SortButtonManager.NowSortType), encyclopediaList[i].CollectionStatus);

                //選択済みボタンを非表示に設定.
                RefUnitIconList[i].SetUpUnitSelect(false);
                // The number 1 is passed even though the icon is shown as not selected.
                RefUnitIconList[i].RefreshSelectedNumber(false, 1);
                RefUnitIconList[i].SwitchUnitSelectFrame(false);

                //アクティブユニットデータの追加.
                ActiveUnitDataList.Add(RefUnitIconList[i]);
            }
        }
    }

    //グループインデックスを取得.
    public int GetGroupIndex()
    {
        // This returns the index stored by the most recent SettingUnitIconData call.
        return GroupIndex;
    }

    //現在アクティブになっているユニットデータを取得する.
    public List<DRSelectUnitData> GetActiveUnitDataList()
    {
        return ActiveUnitDataList;
    }

    //強化合成の素材ユニットをチェック.
    private void CheckSelectedReinforcedSyntheticMaterial(DRSelectUnitData selectUnitData)
    {
        if (DRUnitSelectUIUtility.SelectType != DRUnitSelectUIUtility.SelectTypeID.ReinforcedSyntheticMaterial)
        {
            return;
        }

        if (DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticMaterialUnitDataList.Count <= 0)
        {
            return;
        }

        SwitchSelectedUnitNumber(selectUnitData, DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticMaterialUnitDataList);
    }

    //売却ユニットをチェック.
    private void CheckSelectedSaleUnit(DRSelectUnitData selectUnitData)
    {
        if (DRUnitSelectUIUtility.SelectType != DRUnitSelectUIUtility.SelectTypeID.Sale)
        {
            return;
        }

        if (DRTemporaryGameData.SaleUnitData.SaleUnitDataList.Count <= 0)
        {
            return;
        }

        SwitchSelectedUnitNumber(selectUnitData, DRTemporaryGameData.SaleUnitData.SaleUnitDataList);
    }

    /// <summary>
    /// This needs UnitSelectUIManager, which SettingUnitIconData assigns before it reaches this
    /// method through the Check methods.
    /// </summary>
    private void SwitchSelectedUnitNumber(DRSelectUnitData selectUnitData, List<DRDataPlayerUnitInstance> unitList)
    {
        DRDataPlayerUnitInstance TempUnitData = selectUnitData.GetUnitData();
        bool isSelected = false;
        int selectedNumber = 0;

        // ユニットデータを取得
        int index = unitList.FindIndex(unit => unit.ID == TempUnitData.ID);

        if (0 <= index)
        {
            // A favorite unit that appears in the list is removed from the manager's selection and
            // shown as unselected.
            if (TempUnitData.Favorite)
            {
                UnitSelectUIManager.RemoveSelectedUnit(selectUnitData);
            }
            else
            {
                isSelected = true;
                // The selection number is 1-based: a unit at index 2 shows the number 3. An
                // unselected icon gets 0.
                selectedNumber = index + 1;
                UnitSelectUIManager.AddSelectedUnitID(TempUnitData.ID);
            }
        }
        else
        {
            isSelected = false;
        }

        selectUnitData.RefreshSelectedNumber(isSelected, selectedNumber);
        selectUnitData.SetUpUnitSelect(isSelected);
    }
}
