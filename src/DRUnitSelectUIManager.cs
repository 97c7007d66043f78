/*
 * Drives a unit list screen that shows either the player's owned units or encyclopedia entries,
 * filtered and sorted by the current select type. On scene start it stores the sort settings,
 * builds and sorts the data list, and splits it into rows of five keyed by row index. It then
 * picks one of four scroll lists and lays out a small pool of reusable row objects that the wrap
 * content rebinds as they scroll into view. Selection for material or sale use is kept both in a
 * local ID list and in shared temporary game data, and every change re-binds the visible rows. The
 * scroll position is saved every frame and restored on the next start.
 */
using SpicyPixel.Threading;
using System;
using System.Collections.Generic;
using UnityEngine;

public class DRUnitSelectUIManager : MonoBehaviour {
    /// <summary>
    /// Scene references; the four list roots and four scroll list data objects pair up by index in
    /// SettingNowScrollData, and only one pair is active at a time.
    /// </summary>
    public GameObject RefOptionDarkObj;
    public GameObject RefCostUIObj;
    public GameObject RefFormationButtonsObj;
    public UILabel RefTitleLabel;
    public DRSceneChange RefSceneChange;
    public DRUIMoveSceneStart RefSlideFadeUIData;
    public DRSelectedUnitDataBanner SelectedUnitDataBanner;
    public GameObject RefUnitSalePopUpObj;
    public DRUnitSelectUIManager.SortData RefSortWindowData;
    public DRUnitSelectUIManager.SwitchButtonData RefSwitchButtonData;
    public GameObject RefNormalUnitListObj;
    public GameObject RefSelectUnitListObj;
    public GameObject RefPartyUnitListObj;
    public GameObject RefEquipmentUnitListObj;
    public DRScrollListData RefNormalUnitListData;
    public DRScrollListData RefSelectUnitListData;
    public DRScrollListData RefPartyUnitListData;
    public DRScrollListData RefEquipmentUnitListData;
    public DRUnitIconGroupData RefUnitIconGroupData;
    /// <summary>
    /// Read by OnStartScene before InitializePictorialBook or InitializeUnitSelect reset it to
    /// false, so a true value only skips clearing the unit list selection for that one start.
    /// </summary>
    public bool UnitListDataSave;
    /// <summary>
    /// Number of five-unit rows, set as CeilToInt(count / 5); for example 12 units give 3 rows. Row
    /// activation, grouping and the wrap content size all use it.
    /// </summary>
    private int UnitGroupDataListCount;
    [HideInInspector]
    public Dictionary<long, bool> InstanceUnitFilterDataDictionary = new Dictionary<long, bool>();
    [HideInInspector]
    public Dictionary<long, bool> BaseUnitFilterDataDictionary = new Dictionary<long, bool>();
    private List<DRData.DRDataPlayerUnitInstance> InstanceUnitDataList = new List<DRData.DRDataPlayerUnitInstance>();
    private List<DRData.DRDataEncyclopediaEntry> BaseUnitDataList = new List<DRData.DRDataEncyclopediaEntry>();
    /// <summary>
    /// Row index to the up-to-five units in that row, rebuilt by SettingInstanceUnitGroup after
    /// each sort; keys are always 0 to row count minus 1.
    /// </summary>
    private Dictionary<int, List<DRData.DRDataPlayerUnitInstance>> InstanceUnitGroupDictionary = new Dictionary<int, List<DRData.DRDataPlayerUnitInstance>>();
    private Dictionary<int, List<DRData.DRDataEncyclopediaEntry>> BaseUnitGroupDictionary = new Dictionary<int, List<DRData.DRDataEncyclopediaEntry>>();
    /// <summary>
    /// Unit IDs in the order they were selected; the last entry is the one removed by
    /// OnSelectUnitRemoveButton.
    /// </summary>
    private List<long> SelectedUnitIDList = new List<long>();
    private DRUnitSelectUIManager.SelectUnitData SingleSelectUnitData = new DRUnitSelectUIManager.SelectUnitData();
    /// <summary>
    /// Per-unit icon material; the first material stored for an ID is kept, and the cache is
    /// emptied at scene start and finish.
    /// </summary>
    private Dictionary<long, Material> CacheUnitIconTexture = new Dictionary<long, Material>();
    /// <summary>
    /// Pool of instantiated row objects, created once and reused across ReCreateUnitList calls; it
    /// can hold fewer rows than the data has.
    /// </summary>
    private List<DRUnitIconGroupData> UnitGroupDataList = new List<DRUnitIconGroupData>();
    /// <summary>
    /// Row objects to instantiate when the pool is empty; SettingNowScrollData sets it to 8 before
    /// InitializeListData reads it.
    /// </summary>
    private int StartCreateUnitGroupDataNum = 10;
    public DRUnitSelectUIManager.UnitListData NowUnitListData { get; protected set; }

    public int PossibleSelectUnitNum { get; protected set; }

    /// <summary>
    /// Saves the current list scroll value every frame under the UnitDetail slot, so
    /// OnResetScrollBar can restore it when the scene starts again.
    /// </summary>
    private void Update() {
        if (this.NowUnitListData == null) {
            return;
        }
        DRTemporaryGameData.PreviousScrollData.SettingPreviousScrollValue(this.NowUnitListData.ScrollListData.ListScrollBar.value, DRTemporaryGameData.PreviousScrollData.ScrollType.UnitDetail);
    }

    /// <summary>
    /// Registers ReplaceUnitList to run when sorting starts. The removal in OnDisable works with a
    /// new delegate instance because C# delegates compare equal by target and method.
    /// </summary>
    private void OnEnable() {
        DRSortUtility.AddStartSortingListDelegate(new DRSortUtility.OnStartSortingListDelegate(this.ReplaceUnitList));
        this.RefNormalUnitListData.AddDragNotification();
        this.RefSelectUnitListData.AddDragNotification();
        this.RefPartyUnitListData.AddDragNotification();
        this.RefEquipmentUnitListData.AddDragNotification();
    }

    private void OnDisable() {
        DRSortUtility.RemoveStartSortingListDelegate(new DRSortUtility.OnStartSortingListDelegate(this.ReplaceUnitList));
        this.RefNormalUnitListData.RemoveDragNotification();
        this.RefSelectUnitListData.RemoveDragNotification();
        this.RefPartyUnitListData.RemoveDragNotification();
        this.RefEquipmentUnitListData.RemoveDragNotification();
    }

    /// <summary>
    /// The order matters here. Sort settings are stored before the list is built because the
    /// Initialize methods sort with SortButtonManager's current type and order. Initialize runs
    /// last because it needs the row count and row groups those methods produce.
    /// </summary>
    private void OnStartScene() {
        this.SelectedUnitDataBanner.DisableAllOptionData();
        this.RefCostUIObj.SetActive(false);
        this.CacheUnitIconTexture.Clear();
        this.RefSceneChange.NextSceneName = DRUnitSelectUIUtility.PreviousSceneName;
        this.RefTitleLabel.text = Localization.Get(DRUnitSelectUIUtility.PageTitleName);
        DRTemporaryGameData.SelectPartyUnitData.ResetSelectedUnitInPartyList();
        this.InstanceUnitFilterDataDictionary.Clear();
        this.BaseUnitFilterDataDictionary.Clear();
        if (!this.UnitListDataSave) {
            DRTemporaryGameData.SelectPartyUnitData.ResetSelectedUnitInUnitList();
        }
        if (DRUnitSelectUIUtility.UIType == DRUnitSelectUIUtility.UITypeID.PictorialBook) {
            // Picture book mode uses the saved sort for the picture book list and shows
            // encyclopedia entries; every other mode uses the saved unit list sort and shows owned
            // units.
            this.SettingSortData(this.RefSortWindowData.DefaultPictorialBookUnitListType, DRSortUtility.GetSaveSortType(DRSortUtility.ListTypeID.PictorialBookList), DRSortUtility.GetSaveSortOrderType(DRSortUtility.ListTypeID.PictorialBookList), this.RefSortWindowData.PictorialBookUnitSortTypeList);
            this.InitializePictorialBook();
        } else {
            this.SettingSortData(this.RefSortWindowData.DefaultPosessionUnitListType, DRSortUtility.GetSaveSortType(DRSortUtility.ListTypeID.UnitDataList), DRSortUtility.GetSaveSortOrderType(DRSortUtility.ListTypeID.UnitDataList), this.RefSortWindowData.PosessionUnitSortTypeList);
            this.InitializeUnitSelect();
        }
        this.RefOptionDarkObj.SetActive(false);
        this.Initialize();
    }

    private void OnFinishScene() {
        // Comparing with true just picks units still marked new; all of them are cleared
        // when the scene ends.
        List<DRData.DRDataPlayerUnitInstance> newUnitList = this.InstanceUnitDataList.FindAll((DRData.DRDataPlayerUnitInstance unit) => {
            return unit.IsNew == true;
        });
        // FindAll returns an empty list rather than null when nothing matches, so the loop simply
        // runs zero times in that case.
        if (newUnitList != null) {
            for (int i = 0; i < newUnitList.Count; i++) {
                DRData.DRDataManager.Instance.UnitManager.SetPlayerUnitOwnedIsNew(newUnitList[i], false);
            }
        }
        this.CacheUnitIconTexture.Clear();
    }

    /// <summary>
    /// Records the ID locally, then adds the unit to the shared material or sale selection and
    /// redraws the banner. Returns the new size of that shared list, or 0 for any other select
    /// type.
    /// </summary>
    public int AddSelectedUnit(DRSelectUnitData data) {
        this.SelectedUnitIDList.Add(data.GetUnitData().ID);
        int selectedCount = 0;
        if (DRUnitSelectUIUtility.SelectType == DRUnitSelectUIUtility.SelectTypeID.ReinforcedSyntheticMaterial) {
            DRTemporaryGameData.ReinforcedSyntheticData.AddSelectUnitData(data.GetUnitData());
            this.SelectedUnitDataBanner.SettingSyntheticMaterialUnitDataBanner();
            selectedCount = DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticMaterialUnitDataList.Count;
        } else
        if (DRUnitSelectUIUtility.SelectType == DRUnitSelectUIUtility.SelectTypeID.Sale) {
            DRTemporaryGameData.SaleUnitData.AddSelectSaleUnitData(data.GetUnitData());
            this.SelectedUnitDataBanner.SettingSaleUnitDataBanner();
            selectedCount = DRTemporaryGameData.SaleUnitData.SaleUnitDataList.Count;
        }
        return selectedCount;
    }

    /// <summary>
    /// Removes the ID and the shared selection entry, then re-binds all visible rows so their
    /// selected numbers and frames match the shortened selection.
    /// </summary>
    public void RemoveSelectedUnit(DRSelectUnitData data) {
        this.SelectedUnitIDList.Remove(data.GetUnitData().ID);
        if (DRUnitSelectUIUtility.UIType == DRUnitSelectUIUtility.UITypeID.MaterialUnitSelect) {
            DRTemporaryGameData.ReinforcedSyntheticData.RemoveSelectSyntheticUnitData(data.GetUnitData());
            this.SelectedUnitDataBanner.SettingSyntheticMaterialUnitDataBanner();
        } else
        if (DRUnitSelectUIUtility.UIType == DRUnitSelectUIUtility.UITypeID.SaleUnitSelect) {
            DRTemporaryGameData.SaleUnitData.RemoveSelectSaleUnitData(data.GetUnitData());
            this.SelectedUnitDataBanner.SettingSaleUnitDataBanner();
        }
        this.RefreshUnitGroupListData();
    }

    /// <summary>
    /// Material and sale screens report the shared list size; every other screen falls back to the
    /// local ID list.
    /// </summary>
    public int GetSelectedUnitListCount() {
        if (DRUnitSelectUIUtility.UIType == DRUnitSelectUIUtility.UITypeID.MaterialUnitSelect) {
            return DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticMaterialUnitDataList.Count;
        }
        if (DRUnitSelectUIUtility.UIType == DRUnitSelectUIUtility.UITypeID.SaleUnitSelect) {
            return DRTemporaryGameData.SaleUnitData.SaleUnitDataList.Count;
        }
        return this.SelectedUnitIDList.Count;
    }

    /// <summary>
    /// Deselects the most recently selected unit by finding its icon among the active icons and
    /// running the icon's own multi-select click. An icon that is not among the active rows is not
    /// toggled, but the cancel sound still plays.
    /// </summary>
    public void OnSelectUnitRemoveButton() {
        if (DRUnitSelectUIUtility.UIType != DRUnitSelectUIUtility.UITypeID.MaterialUnitSelect) {
            return;
        }
        if (this.SelectedUnitIDList.Count <= 0) {
            return;
        }
        List<DRSelectUnitData> nowCreatedUnitDataList = this.GetNowCreatedUnitDataList();
        for (int i = 0; i < nowCreatedUnitDataList.Count; i++) {
            if (nowCreatedUnitDataList[i].GetUnitData().ID == this.SelectedUnitIDList[this.SelectedUnitIDList.Count - 1]) {
                nowCreatedUnitDataList[i].OnMultiUnitSelectButtonClick();
                break;
            }
        }
        SysGame.Sound.PlaySE("SE_Cmn_Button_Cancel", null);
    }

    public void OnUnitSelectOkButton() {
        DRCommonUIUtility.ChangeScene("ReinforcedSyntheticScene", this.RefSlideFadeUIData);
    }

    public void OnUnitSaleButton() {
        this.CreateUnitSalePopup();
    }

    /// <summary>
    /// Clears the shared selection first, then resets every visible icon's frame and number, then
    /// clears the local IDs and re-binds rows so nothing still shows as selected.
    /// </summary>
    public void OnSelectedUnitResetButton() {
        if (DRUnitSelectUIUtility.SelectType == DRUnitSelectUIUtility.SelectTypeID.ReinforcedSyntheticMaterial) {
            DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticMaterialUnitDataList.Clear();
            this.SelectedUnitDataBanner.SettingSyntheticMaterialUnitDataBanner();
        } else
        if (DRUnitSelectUIUtility.SelectType == DRUnitSelectUIUtility.SelectTypeID.Sale) {
            DRTemporaryGameData.SaleUnitData.SaleUnitDataList.Clear();
            this.SelectedUnitDataBanner.SettingSaleUnitDataBanner();
        }
        this.RefreshUnitDataIsSelectFrame();
        this.SelectedUnitIDList.Clear();
        this.RefreshUnitGroupListData();
    }

    /// <summary>
    /// Rebuilds the data and row groups from the unit manager and then re-lays out the existing
    /// pooled rows without creating new ones.
    /// </summary>
    public void ReCreateUnitList() {
        if (DRUnitSelectUIUtility.UIType == DRUnitSelectUIUtility.UITypeID.PictorialBook) {
            this.InitializePictorialBook();
        } else {
            this.InitializeUnitSelect();
        }
        this.InitializeListData();
    }

    /// <summary>
    /// Called when a sort starts. It re-sorts the current data in place and regroups it with the
    /// existing row count, which stays correct because sorting does not change the list length.
    /// Local selection IDs are dropped.
    /// </summary>
    public void ReplaceUnitList() {
        this.SelectedUnitIDList.Clear();
        if (DRUnitSelectUIUtility.UIType == DRUnitSelectUIUtility.UITypeID.PictorialBook) {
            this.BaseUnitDataList = DRSortUtility.SortPlayerUnitListData(this.RefSortWindowData.SortButtonManager.NowSortType, this.RefSortWindowData.SortButtonManager.NowSortOrderType, this.BaseUnitDataList, out this.BaseUnitFilterDataDictionary);
            this.SettingBaseUnitGroup();
        } else {
            this.InstanceUnitDataList = DRSortUtility.SortPlayerUnitListData(this.RefSortWindowData.SortButtonManager.NowSortType, this.RefSortWindowData.SortButtonManager.NowSortOrderType, this.InstanceUnitDataList, out this.InstanceUnitFilterDataDictionary, false);
            this.SettingInstanceUnitGroup();
        }
        this.RefreshUnitGroupListData();
    }

    /// <summary>
    /// Returns early when the same party object is passed again, unless forced. Otherwise it stores
    /// the party, clears both the party-slot and list-unit highlights, and refreshes both views.
    /// </summary>
    public void ChangeSelectPartyData(DRData.DRDataParty partyData, bool isForceChange = false) {
        if (partyData == DRTemporaryGameData.SelectPartyUnitData.FocusPartyData && !isForceChange) {
            return;
        }
        DRTemporaryGameData.SelectPartyUnitData.FocusPartyData = partyData;
        if (DRTemporaryGameData.SelectPartyUnitData.SelectedUnitInPartyList != null) {
            DRTemporaryGameData.SelectPartyUnitData.SelectedUnitInPartyList.GetComponent<DRSelectPartyUnitData>().SwitchUnitSelectFrame(false);
            DRTemporaryGameData.SelectPartyUnitData.ResetSelectedUnitInPartyList();
        }
        if (DRTemporaryGameData.SelectPartyUnitData.SelectedUnitInUnitList != null) {
            this.RefreshUnitDataIsSelectFrame();
            DRTemporaryGameData.SelectPartyUnitData.ResetSelectedUnitInUnitList();
        }
        this.RefreshListUnit();
        this.RefreshPartyUnit();
    }

    public void RefreshListUnit() {
        List<DRSelectUnitData> nowCreatedUnitDataList = this.GetNowCreatedUnitDataList();
        for (int i = 0; i < nowCreatedUnitDataList.Count; i++) {
            nowCreatedUnitDataList[i].RefreshUnitOptionData();
        }
    }

    public void RefreshPartyUnit() {
        this.SelectedUnitDataBanner.SoloPartyBanner.SelectPartyListManager.RefreshPartyListData();
    }

    /// <summary>
    /// Does nothing while the sort window is open. With the support unit menu open it returns
    /// within that menu; otherwise it leaves the scene with a white fade when heading to the quest
    /// sortie confirmation scene and a dark fade for any other target.
    /// </summary>
    public void OnBackButtonClick() {
        if (this.RefSortWindowData.SortButtonManager.IsOpenSortWindow()) {
            return;
        }
        if (this.SelectedUnitDataBanner.SelectSupportUnitMenu.SelectUnitMenuObj.activeSelf) {
            this.SelectedUnitDataBanner.SelectSupportUnitMenu.UnitMenuManager.OnReturnButton();
        } else {
            this.RefSceneChange.FadeType = ((!(this.RefSceneChange.NextSceneName == "QuestSortieConfirmationScene")) ? DRFadeManager.FadeType.DarkFade : DRFadeManager.FadeType.WhiteFade);
            this.RefSceneChange.OnFlagCheckSceneChange();
        }
    }

    /// <summary>
    /// Only stores the ID and flag in SingleSelectUnitData; it does not update any icon.
    /// </summary>
    public void SetUnitDataIsSelectFrame(long unitID, bool isSelectFrame) {
        this.SingleSelectUnitData.IsSelected = isSelectFrame;
        this.SingleSelectUnitData.UnitID = unitID;
    }

    /// <summary>
    /// Clears the selected number, frame and select state on every icon in the active rows.
    /// </summary>
    public void RefreshUnitDataIsSelectFrame() {
        List<DRSelectUnitData> nowCreatedUnitDataList = this.GetNowCreatedUnitDataList();
        for (int i = 0; i < nowCreatedUnitDataList.Count; i++) {
            nowCreatedUnitDataList[i].RefreshSelectedNumber(false, 1);
            nowCreatedUnitDataList[i].SwitchUnitSelectFrame(false, false);
            nowCreatedUnitDataList[i].SetUpUnitSelect(false);
        }
    }

    /// <summary>
    /// Sale and possession screens set up the matching equipment list before switching; the scene
    /// change runs for every select type.
    /// </summary>
    public void OnSwitchButtonClick() {
        switch (DRUnitSelectUIUtility.SelectType) {
            case DRUnitSelectUIUtility.SelectTypeID.Sale: {
                    DREquipmentSelectUIUtility.SetUpEquipmentSelectUI(DREquipmentSelectUIUtility.ListTypeID.EquipmentSale, "FormationTopScene", "Formation_EquipmentSelect_Sale");
                    break;
                }
            case DRUnitSelectUIUtility.SelectTypeID.Posession: {
                    DREquipmentSelectUIUtility.SetUpEquipmentSelectUI(DREquipmentSelectUIUtility.ListTypeID.PossessionEquipment, "FormationTopScene", "Formation_EquipmentSelect_Posession");
                    break;
                }
        }
        DRCommonUIUtility.ChangeScene("EquipmentSelectScene", this.RefSlideFadeUIData);
    }

    /// <summary>
    /// Returns the icon object at unitIndex within the pooled row bound to groupIndex. It returns
    /// null when unitIndex is not below the total owned-unit count or when no pooled row currently
    /// holds that group index.
    /// </summary>
    public GameObject GetUnitData(int groupIndex, int unitIndex) {
        if (this.InstanceUnitDataList.Count <= unitIndex) {
            return null;
        }
        DRUnitIconGroupData groupData = this.UnitGroupDataList.Find((DRUnitIconGroupData data) => {
            return data.GetGroupIndex() == groupIndex;
        });
        GameObject result = null;
        if (groupData != null) {
            result = groupData.RefUnitIconList[unitIndex].gameObject;
        }
        return result;
    }

    public void AddSelectedUnitID(long unitID) {
        if (!this.SelectedUnitIDList.Contains(unitID)) {
            this.SelectedUnitIDList.Add(unitID);
        }
    }

    /// <summary>
    /// Adds only when the ID is absent, so an existing material is never replaced; call
    /// GetCacheUnitIconMaterial to read it.
    /// </summary>
    public void CacheLoadedUnitIconMaterial(long unitID, Material material) {
        Material cachedMaterial = null;
        if (!this.CacheUnitIconTexture.TryGetValue(unitID, out cachedMaterial)) {
            this.CacheUnitIconTexture.Add(unitID, material);
        }
    }

    public Material GetCacheUnitIconMaterial(long unitID) {
        Material result = null;
        if (!this.CacheUnitIconTexture.TryGetValue(unitID, out result)) {
            return null;
        }
        return result;
    }

    /// <summary>
    /// Re-binds each pooled row to the data of the group index it currently shows. Rows whose index
    /// has no group are skipped, which works because group keys run contiguously from 0.
    /// </summary>
    public void RefreshUnitGroupListData() {
        for (int i = 0; i < this.UnitGroupDataList.Count; i++) {
            int groupIndex = this.UnitGroupDataList[i].GetGroupIndex();
            if (DRUnitSelectUIUtility.UIType == DRUnitSelectUIUtility.UITypeID.PictorialBook) {
                if (groupIndex <= this.BaseUnitGroupDictionary.Count - 1) {
                    this.UnitGroupDataList[i].SettingUnitIconData(groupIndex, this, this.BaseUnitGroupDictionary[groupIndex], this.RefSlideFadeUIData, this.RefSortWindowData);
                }
            } else
            if (groupIndex <= this.InstanceUnitGroupDictionary.Count - 1) {
                this.UnitGroupDataList[i].SettingUnitIconData(groupIndex, this, this.InstanceUnitGroupDictionary[groupIndex], this.RefSlideFadeUIData, this.RefSortWindowData);
            }
        }
    }

    /// <summary>
    /// Forces the panel to update, then moves the scroll bar value and sets it back to the saved
    /// value, so the list position ends where it started.
    /// </summary>
    public void FinishMoveUnitList() {
        if (this.NowUnitListData == null) {
            return;
        }
        this.NowUnitListData.ScrollListData.ListScrollView.panel.Update();
        float value = this.NowUnitListData.ScrollListData.ListScrollBar.value;
        this.NowUnitListData.ScrollListData.ListScrollBar.value += 0.001f;
        this.NowUnitListData.ScrollListData.ListScrollBar.value = value;
    }

    /// <summary>
    /// Sets row size and visible count, title layout and the active scroll list from the select and
    /// UI types. It then builds the rows between the slide UI's initialize and start calls and
    /// restores the scroll position last, once the list exists.
    /// </summary>
    private void Initialize() {
        this.SettingSwitchButtonData();
        this.SelectedUnitDataBanner.Initialize(this);
        // Support unit rows are taller: 140 units high with 4 fitting in view, against 120 and 5
        // for every other type.
        if (DRUnitSelectUIUtility.SelectType == DRUnitSelectUIUtility.SelectTypeID.SupportUnit) {
            this.RefNormalUnitListData.WrapContent.itemSize = 140;
            this.RefNormalUnitListData.FitElementNum = 4;
        } else {
            this.RefNormalUnitListData.WrapContent.itemSize = 120;
            this.RefNormalUnitListData.FitElementNum = 5;
        }
        if (DRUnitSelectUIUtility.SelectType == DRUnitSelectUIUtility.SelectTypeID.SoloParty) {
            this.RefTitleLabel.gameObject.transform.localPosition = new Vector3(-122f, 10f, -10f);
            this.RefTitleLabel.fontSize = 26;
            this.RefFormationButtonsObj.SetActive(true);
        } else {
            this.RefTitleLabel.gameObject.transform.localPosition = new Vector3(-122f, 0f, -10f);
            this.RefTitleLabel.fontSize = 28;
            this.RefFormationButtonsObj.SetActive(false);
        }
        switch (DRUnitSelectUIUtility.UIType) {
            case DRUnitSelectUIUtility.UITypeID.PartyUnitSelect: {
                    this.RefCostUIObj.SetActive(true);
                    this.SettingNowScrollData(DRUnitSelectUIManager.UseScrollListType.Party);
                    this.SwitchUnitListScroll(false, false, true, false);
                    break;
                }
            case DRUnitSelectUIUtility.UITypeID.BaseUnitSelect: {
                    if (DRUnitSelectUIUtility.SelectType == DRUnitSelectUIUtility.SelectTypeID.AttachEquipmentBase) {
                        this.SettingNowScrollData(DRUnitSelectUIManager.UseScrollListType.Equipment);
                        this.SwitchUnitListScroll(false, false, false, true);
                    } else {
                        this.SettingNowScrollData(DRUnitSelectUIManager.UseScrollListType.Normal);
                        this.SwitchUnitListScroll(true, false, false, false);
                    }
                    break;
                }
            case DRUnitSelectUIUtility.UITypeID.MaterialUnitSelect: {
                    // The maximum selectable count is 5 for material selection and 20 for sale
                    // selection; the other screens leave PossibleSelectUnitNum unchanged.
                    this.PossibleSelectUnitNum = 5;
                    this.SelectedUnitDataBanner.SettingSyntheticMaterialUnitDataBanner();
                    this.SettingNowScrollData(DRUnitSelectUIManager.UseScrollListType.Select);
                    this.SwitchUnitListScroll(false, true, false, false);
                    break;
                }
            case DRUnitSelectUIUtility.UITypeID.SaleUnitSelect: {
                    this.PossibleSelectUnitNum = 20;
                    this.SelectedUnitDataBanner.SettingSaleUnitDataBanner();
                    this.SettingNowScrollData(DRUnitSelectUIManager.UseScrollListType.Select);
                    this.SwitchUnitListScroll(false, true, false, false);
                    break;
                }
            case DRUnitSelectUIUtility.UITypeID.PossessionUnitList:
            case DRUnitSelectUIUtility.UITypeID.PictorialBook: {
                    this.SettingNowScrollData(DRUnitSelectUIManager.UseScrollListType.Normal);
                    this.SwitchUnitListScroll(true, false, false, false);
                    break;
                }
        }
        this.RefSlideFadeUIData.InitializeMoveUI();
        this.InitializeListData();
        this.RefSlideFadeUIData.StartMoveUI();
        this.OnResetScrollBar();
    }

    /// <summary>
    /// Collects owned units that pass the current select type's filter, gives each a Diffuse
    /// material with no texture in the icon cache, sorts them, shows a hint window when none pass,
    /// and groups them into rows.
    /// </summary>
    private void InitializeUnitSelect() {
        this.UnitListDataSave = false;
        this.InstanceUnitDataList.Clear();
        List<DRData.DRDataPlayerUnitInstance> ownedUnitList = new List<DRData.DRDataPlayerUnitInstance>(DRData.DRDataManager.Instance.UnitManager.PlayerUnitOwnedDict.Values);
        for (int i = 0; i < ownedUnitList.Count; i++) {
            // Each nested test passes automatically when the select type differs. Material
            // selection drops the chosen base unit. Solo party needs a nonzero cost and a
            // non-support unit. Support selection needs a nonzero cost. Evolution material needs a
            // different unit with the required base ID.
            if (DRUnitSelectUIUtility.SelectType != DRUnitSelectUIUtility.SelectTypeID.ReinforcedSyntheticMaterial || DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitData.ID != ownedUnitList[i].ID) {
                if (DRUnitSelectUIUtility.SelectType != DRUnitSelectUIUtility.SelectTypeID.SoloParty || (ownedUnitList[i].Cost > 0 && ownedUnitList[i].PlayerUnitBase.PartyUnitType != global::DRData.EPartyUnitType.Support)) {
                    if (DRUnitSelectUIUtility.SelectType != DRUnitSelectUIUtility.SelectTypeID.SupportUnit || ownedUnitList[i].Cost > 0) {
                        if (DRUnitSelectUIUtility.SelectType != DRUnitSelectUIUtility.SelectTypeID.EvolutionMaterial || (ownedUnitList[i].ID != DRTemporaryGameData.EvolutionData.SelectEvolutionBaseUnitData.ID && ownedUnitList[i].UnitBase.ID == DRTemporaryGameData.EvolutionData.SelectEvolutionMaterialUnitBaseID)) {
                            // Because && binds tighter than ||, the equipment base test needs all
                            // three conditions: no chosen equipment or equipment that can equip
                            // the unit, a nonzero cost, and a non-support unit.
                            if (DRUnitSelectUIUtility.SelectType != DRUnitSelectUIUtility.SelectTypeID.AttachEquipmentBase || (DRTemporaryGameData.FormationEquipmentData.SelectEquipmentData == null || DRTemporaryGameData.FormationEquipmentData.SelectEquipmentData.MasterEquipMent.isCanEquip(ownedUnitList[i].PlayerUnitBase)) && ownedUnitList[i].Cost > 0 && ownedUnitList[i].PlayerUnitBase.PartyUnitType != global::DRData.EPartyUnitType.Support) {
                                Material material = new Material(Shader.Find("Diffuse"));
                                material.mainTexture = null;
                                this.CacheLoadedUnitIconMaterial(ownedUnitList[i].ID, material);
                                this.InstanceUnitDataList.Add(ownedUnitList[i]);
                            }
                        }
                    }
                }
            }
        }
        this.InstanceUnitDataList = DRSortUtility.SortPlayerUnitListData(this.RefSortWindowData.SortButtonManager.NowSortType, this.RefSortWindowData.SortButtonManager.NowSortOrderType, this.InstanceUnitDataList, out this.InstanceUnitFilterDataDictionary, false);
        // When no unit passes, the hint window opens with a type-specific message for evolution
        // material and equipment base; other types keep the label's current text.
        if (this.InstanceUnitDataList.Count <= 0) {
            this.SelectedUnitDataBanner.NaviWindow.NaviWindowDataObj.SetActive(true);
            switch (DRUnitSelectUIUtility.SelectType) {
                case DRUnitSelectUIUtility.SelectTypeID.EvolutionMaterial: {
                        this.SelectedUnitDataBanner.NaviWindow.NaviTalkLabel.text = Localization.Get("Formation_Evolution_No_Material_Unit");
                        break;
                    }
                case DRUnitSelectUIUtility.SelectTypeID.AttachEquipmentBase: {
                        this.SelectedUnitDataBanner.NaviWindow.NaviTalkLabel.text = Localization.Get("Formation_Evolution_No_Equipable_Unit");
                        break;
                    }
            }
            this.SelectedUnitDataBanner.NaviWindow.NaviWindowTween.Play(true);
        }
        this.UnitGroupDataListCount = Mathf.CeilToInt((float)this.InstanceUnitDataList.Count / 5f);
        this.SettingInstanceUnitGroup();
    }

    /// <summary>
    /// Loads every encyclopedia entry without filtering, sorts it, computes the row count, caches a
    /// textureless material per entry, and groups the entries into rows.
    /// </summary>
    private void InitializePictorialBook() {
        this.UnitListDataSave = false;
        this.BaseUnitDataList.Clear();
        this.BaseUnitDataList = new List<DRData.DRDataEncyclopediaEntry>(DRData.DRDataManager.Instance.UnitManager.EncyclopediaEntryDict.Values);
        this.BaseUnitDataList = DRSortUtility.SortPlayerUnitListData(this.RefSortWindowData.SortButtonManager.NowSortType, this.RefSortWindowData.SortButtonManager.NowSortOrderType, this.BaseUnitDataList, out this.BaseUnitFilterDataDictionary);
        this.UnitGroupDataListCount = Mathf.CeilToInt((float)this.BaseUnitDataList.Count / 5f);
        for (int i = 0; i < this.BaseUnitDataList.Count; i++) {
            Material material = new Material(Shader.Find("Diffuse"));
            material.mainTexture = null;
            this.CacheLoadedUnitIconMaterial(this.BaseUnitDataList[i].ID, material);
        }
        this.SettingBaseUnitGroup();
    }

    /// <summary>
    /// The first call instantiates StartCreateUnitGroupDataNum rows under the current wrap content,
    /// each one itemSize lower than the last; for example, with 120 they sit at 0, -120 and -240.
    /// Later calls reparent and re-space the same rows. Rows past the data row count are disabled.
    /// </summary>
    private void InitializeListData() {
        float rowPosY = 0f;
        if (this.UnitGroupDataList.Count <= 0) {
            for (int i = 0; i < this.StartCreateUnitGroupDataNum; i++) {
                GameObject groupObj = DRUtility.Instantiate(this.RefUnitIconGroupData.gameObject, this.NowUnitListData.ScrollListData.WrapContent.transform);
                bool active = i <= this.UnitGroupDataListCount - 1;
                groupObj.transform.localPosition = new Vector3(0f, rowPosY, 0f);
                groupObj.SetActive(active);
                this.UnitGroupDataList.Add(groupObj.GetComponent<DRUnitIconGroupData>());
                rowPosY -= (float)this.NowUnitListData.ScrollListData.WrapContent.itemSize;
            }
        } else {
            for (int j = 0; j < this.UnitGroupDataList.Count; j++) {
                bool active = j <= this.UnitGroupDataListCount - 1;
                this.UnitGroupDataList[j].gameObject.SetActive(active);
                this.UnitGroupDataList[j].transform.parent = this.NowUnitListData.ScrollListData.WrapContent.transform;
                this.UnitGroupDataList[j].gameObject.transform.localPosition = new Vector3(0f, rowPosY, 0f);
                rowPosY -= (float)this.NowUnitListData.ScrollListData.WrapContent.itemSize;
            }
        }
        // With zero rows the scroll bar is hidden and RefreshList is not called, so no element
        // callback runs.
        this.NowUnitListData.ScrollListData.ListScrollView.verticalScrollBar.gameObject.SetActive(this.UnitGroupDataListCount > 0);
        this.NowUnitListData.ScrollListData.DammyElementWidget.height = 1;
        if (DRUnitSelectUIUtility.UIType == DRUnitSelectUIUtility.UITypeID.PictorialBook) {
            if (this.UnitGroupDataListCount > 0) {
                this.NowUnitListData.ScrollListData.RefreshList(DRScrollListData.ListType.Vertical, this.UnitGroupDataListCount, new UIWrapContent.OnInitializeItem(this.OnBaseUnitIconGroupElementVisible), true);
            }
        } else if (this.UnitGroupDataListCount > 0) {
            this.NowUnitListData.ScrollListData.RefreshList(DRScrollListData.ListType.Vertical, this.UnitGroupDataListCount, new UIWrapContent.OnInitializeItem(this.OnInstanceUnitIconGroupElementVisible), true);
        }
    }

    /// <summary>
    /// Wrap content callback that binds a pooled row to the owned-unit group for its index. The
    /// absolute value of realIndex is used, so -3 and 3 both map to group 3, and indexes with no
    /// group are ignored.
    /// </summary>
    private void OnInstanceUnitIconGroupElementVisible(GameObject elementObject, int wrapIndex, int realIndex) {
        realIndex = ((realIndex >= 0) ? realIndex : (-realIndex));
        DRUnitIconGroupData groupData = elementObject.GetComponent<DRUnitIconGroupData>();
        if (groupData == null) {
            return;
        }
        if (realIndex >= this.InstanceUnitGroupDictionary.Count) {
            return;
        }
        if (groupData == null) {
            return;
        }
        groupData.SettingUnitIconData(realIndex, this, this.InstanceUnitGroupDictionary[realIndex], this.RefSlideFadeUIData, this.RefSortWindowData);
    }

    /// <summary>
    /// Same binding as the owned-unit callback, but it reads encyclopedia groups for picture book
    /// mode.
    /// </summary>
    private void OnBaseUnitIconGroupElementVisible(GameObject elementObject, int wrapIndex, int realIndex) {
        realIndex = ((realIndex >= 0) ? realIndex : (-realIndex));
        DRUnitIconGroupData groupData = elementObject.GetComponent<DRUnitIconGroupData>();
        if (groupData == null) {
            return;
        }
        if (realIndex >= this.BaseUnitGroupDictionary.Count) {
            return;
        }
        if (groupData == null) {
            return;
        }
        groupData.SettingUnitIconData(realIndex, this, this.BaseUnitGroupDictionary[realIndex], this.RefSlideFadeUIData, this.RefSortWindowData);
    }

    /// <summary>
    /// The switch button is hidden unless the type is sale or possession, which also sets the
    /// matching equipment label.
    /// </summary>
    private void SettingSwitchButtonData() {
        this.RefSwitchButtonData.ButtonObj.SetActive(false);
        switch (DRUnitSelectUIUtility.SelectType) {
            case DRUnitSelectUIUtility.SelectTypeID.Sale: {
                    this.RefSwitchButtonData.ButtonObj.SetActive(true);
                    this.RefSwitchButtonData.TitleLabel.text = Localization.Get("Formation_SwitchButton_EquipmentSale");
                    break;
                }
            case DRUnitSelectUIUtility.SelectTypeID.Posession: {
                    this.RefSwitchButtonData.ButtonObj.SetActive(true);
                    this.RefSwitchButtonData.TitleLabel.text = Localization.Get("Formation_SwitchButton_PossessionEquipment");
                    break;
                }
        }
    }

    /// <summary>
    /// Acts only on the material screen while the shared material list has entries: it drops the
    /// local IDs and re-binds rows.
    /// </summary>
    private void ReplaceSelectedReinforcedSyntheticMaterial() {
        if (DRUnitSelectUIUtility.SelectType != DRUnitSelectUIUtility.SelectTypeID.ReinforcedSyntheticMaterial) {
            return;
        }
        if (DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticMaterialUnitDataList.Count <= 0) {
            return;
        }
        this.SelectedUnitIDList.Clear();
        this.RefreshUnitGroupListData();
    }

    /// <summary>
    /// Acts only on the sale screen with a nonempty sale list; it re-binds rows and keeps the local
    /// IDs.
    /// </summary>
    private void ReplaceSelectedSaleUnit() {
        if (DRUnitSelectUIUtility.SelectType != DRUnitSelectUIUtility.SelectTypeID.Sale) {
            return;
        }
        if (DRTemporaryGameData.SaleUnitData.SaleUnitDataList.Count <= 0) {
            return;
        }
        this.RefreshUnitGroupListData();
    }

    /// <summary>
    /// Creates the sale popup under this object with default settings at a fixed offset, gives it a
    /// reference to this manager, and registers it with the popup utility.
    /// </summary>
    private void CreateUnitSalePopup() {
        GameObject popUpObj = DRUtility.Instantiate(this.RefUnitSalePopUpObj, base.gameObject.transform);
        DRPopUpOriginalBox.Settings defaultOriginalPopupSettings = DRPopUpUtility.GetDefaultOriginalPopupSettings();
        defaultOriginalPopupSettings.Panel = popUpObj.GetComponent<UIPanel>();
        defaultOriginalPopupSettings.CenterPanel = false;
        defaultOriginalPopupSettings.Location = new Vector2(0f, 5f);
        DRPopUpUnitSaleManager unitSaleManager = popUpObj.GetComponent<DRPopUpUnitSaleManager>();
        unitSaleManager.Settings = defaultOriginalPopupSettings;
        unitSaleManager.UnitSelectUIManager = this;
        DRPopUpUtility.Add(defaultOriginalPopupSettings);
    }

    /// <summary>
    /// Uses the saved UnitDetail value once, clamping a saved value of 1 or more to 0.9999999f,
    /// then clears the change flag. Without a saved change the list starts at the top.
    /// </summary>
    private void OnResetScrollBar() {
        DRTemporaryGameData.PreviousScrollData.ScrollType unitDetail = DRTemporaryGameData.PreviousScrollData.ScrollType.UnitDetail;
        if (DRTemporaryGameData.PreviousScrollData.GetScrollValueChange(unitDetail)) {
            float previousScrollValue = DRTemporaryGameData.PreviousScrollData.GetPreviousScrollValue(unitDetail);
            this.NowUnitListData.ScrollListData.ListScrollView.verticalScrollBar.value = ((previousScrollValue >= 1f) ? 0.9999999f : previousScrollValue);
            DRTemporaryGameData.PreviousScrollData.SettingScrollValueChange(false, unitDetail);
        } else {
            this.NowUnitListData.ScrollListData.ListScrollBar.value = 0f;
        }
    }

    /// <summary>
    /// Gathers icon data only from the currently active icons in the pooled rows, not from every
    /// unit in the data list.
    /// </summary>
    private List<DRSelectUnitData> GetNowCreatedUnitDataList() {
        List<DRSelectUnitData> unitDataList = new List<DRSelectUnitData>();
        for (int i = 0; i < this.UnitGroupDataList.Count; i++) {
            unitDataList.AddRange(this.UnitGroupDataList[i].GetActiveUnitDataList());
        }
        return unitDataList;
    }

    /// <summary>
    /// Shows only the scroll bar of the chosen list; the flags come in the order normal, select,
    /// party, equipment.
    /// </summary>
    private void SwitchUnitListScroll(bool isNormal, bool isSelect, bool isParty, bool isSelectEquip) {
        this.RefNormalUnitListData.ListScrollBar.gameObject.SetActive(isNormal);
        this.RefSelectUnitListData.ListScrollBar.gameObject.SetActive(isSelect);
        this.RefPartyUnitListData.ListScrollBar.gameObject.SetActive(isParty);
        this.RefEquipmentUnitListData.ListScrollBar.gameObject.SetActive(isSelectEquip);
    }

    /// <summary>
    /// Slices the sorted list into rows of five. For 12 units and 3 rows, row 2 starts at index 10
    /// and takes Min(12 - 10, 5) = 2 units. This needs UnitGroupDataListCount computed from the
    /// same list first, or GetRange goes out of range.
    /// </summary>
    private void SettingInstanceUnitGroup() {
        this.InstanceUnitGroupDictionary.Clear();
        int index = 0;
        for (int i = 0; i < this.UnitGroupDataListCount; i++) {
            index = i * 5;
            this.InstanceUnitGroupDictionary.Add(i, new List<DRData.DRDataPlayerUnitInstance>(this.InstanceUnitDataList.GetRange(index, Mathf.Min(this.InstanceUnitDataList.Count - index, 5))));
        }
    }

    private void SettingBaseUnitGroup() {
        this.BaseUnitGroupDictionary.Clear();
        int index = 0;
        for (int i = 0; i < this.UnitGroupDataListCount; i++) {
            index = i * 5;
            this.BaseUnitGroupDictionary.Add(i, new List<DRData.DRDataEncyclopediaEntry>(this.BaseUnitDataList.GetRange(index, Mathf.Min(this.BaseUnitDataList.Count - index, 5))));
        }
    }

    /// <summary>
    /// Stores the list type, the current sort and order, and which sort buttons are available on
    /// the sort manager. Later sorting reads these values.
    /// </summary>
    private void SettingSortData(DRSortUtility.ListTypeID defaultListType, DRSortUtility.SortTypeID nowSortType, DRSortUtility.ListOrderTypeID orderType, List<DRSortUtility.SortTypeID> sortTypeList) {
        this.RefSortWindowData.SortButtonManager.ListType = defaultListType;
        this.RefSortWindowData.SortButtonManager.NowSortType = nowSortType;
        this.RefSortWindowData.SortButtonManager.NowSortOrderType = orderType;
        this.RefSortWindowData.SortButtonManager.SortActiveButtonList = sortTypeList;
    }

    /// <summary>
    /// Replaces NowUnitListData with the chosen list pair, restarts the repeating wrap refresh
    /// every 0.1 seconds (cancelling any running one first so only one runs), and activates only
    /// the chosen list root.
    /// </summary>
    private void SettingNowScrollData(DRUnitSelectUIManager.UseScrollListType type) {
        this.NowUnitListData = new DRUnitSelectUIManager.UnitListData();
        bool isNormalActive = false;
        bool isPartyActive = false;
        bool isSelectActive = false;
        bool isEquipmentActive = false;
        this.StartCreateUnitGroupDataNum = 8;
        if (base.IsInvoking("RefreshWrapContent")) {
            base.CancelInvoke("RefreshWrapContent");
        }
        switch (type) {
            case DRUnitSelectUIManager.UseScrollListType.Normal: {
                    this.NowUnitListData.ListObj = this.RefNormalUnitListObj;
                    this.NowUnitListData.ScrollListData = this.RefNormalUnitListData;
                    isNormalActive = true;
                    break;
                }
            case DRUnitSelectUIManager.UseScrollListType.Party: {
                    this.NowUnitListData.ListObj = this.RefPartyUnitListObj;
                    this.NowUnitListData.ScrollListData = this.RefPartyUnitListData;
                    isPartyActive = true;
                    break;
                }
            case DRUnitSelectUIManager.UseScrollListType.Select: {
                    this.NowUnitListData.ListObj = this.RefSelectUnitListObj;
                    this.NowUnitListData.ScrollListData = this.RefSelectUnitListData;
                    isSelectActive = true;
                    break;
                }
            case DRUnitSelectUIManager.UseScrollListType.Equipment: {
                    this.NowUnitListData.ListObj = this.RefEquipmentUnitListObj;
                    this.NowUnitListData.ScrollListData = this.RefEquipmentUnitListData;
                    isEquipmentActive = true;
                    break;
                }
        }
        base.InvokeRepeating("RefreshWrapContent", 0.1f, 0.1f);
        this.RefNormalUnitListObj.SetActive(isNormalActive);
        this.RefPartyUnitListObj.SetActive(isPartyActive);
        this.RefSelectUnitListObj.SetActive(isSelectActive);
        this.RefEquipmentUnitListObj.SetActive(isEquipmentActive);
    }

    /// <summary>
    /// Skipped during a drag. Otherwise it re-wraps the content and moves the scroll bar value away
    /// and back. At the end of the range it subtracts first, so the in-between value stays below 1
    /// and the value ends unchanged.
    /// </summary>
    private void RefreshWrapContent() {
        if (this.NowUnitListData.ScrollListData.IsDraggingScroll()) {
            return;
        }
        this.NowUnitListData.ScrollListData.WrapContent.WrapContent();
        if (this.NowUnitListData.ScrollListData.ListScrollBar.value >= 1f) {
            this.NowUnitListData.ScrollListData.ListScrollBar.value -= 0.001f;
            this.NowUnitListData.ScrollListData.ListScrollBar.value += 0.001f;
        } else {
            this.NowUnitListData.ScrollListData.ListScrollBar.value += 0.001f;
            this.NowUnitListData.ScrollListData.ListScrollBar.value -= 0.001f;
        }
    }

    /// <summary>
    /// Selects which of the four list and scroll data pairs SettingNowScrollData makes current.
    /// </summary>
    public enum UseScrollListType {
        Normal,
        Party,
        Select,
        Equipment
    }

    /// <summary>
    /// The list root object and scroll data currently in use; null until SettingNowScrollData runs,
    /// which Update and FinishMoveUnitList check for.
    /// </summary>
    public class UnitListData {
        public GameObject ListObj;
        public DRScrollListData ScrollListData;
    }

    /// <summary>
    /// Holds the unit ID and flag passed to SetUnitDataIsSelectFrame.
    /// </summary>
    public class SelectUnitData {
        public long UnitID;
        public bool IsSelected;
    }

    [Serializable]
    public class SortData {
        public DRSortButtonManager SortButtonManager;
        public DRSortUtility.ListTypeID DefaultPosessionUnitListType;
        public List<DRSortUtility.SortTypeID> PosessionUnitSortTypeList = new List<DRSortUtility.SortTypeID>();
        public DRSortUtility.ListTypeID DefaultPictorialBookUnitListType = DRSortUtility.ListTypeID.PictorialBookList;
        public List<DRSortUtility.SortTypeID> PictorialBookUnitSortTypeList = new List<DRSortUtility.SortTypeID>();
    }

    [Serializable]
    public class SwitchButtonData {
        public GameObject ButtonObj;
        public UILabel TitleLabel;
    }
}
