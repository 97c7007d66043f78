/*
 * Runs the formation screen's horizontally scrolling list of party panels and keeps the shared
 * focus party in DRTemporaryGameData in step with the panel the list is centered on. OnStartScene
 * loads the party data, lays out the panels, resets the scroll clip and sets up the support
 * formation button and its caution label. Only after that does Update run each frame, refreshing
 * the page, hiding panels and handling focus changes. The dissolve, support-dissolve and
 * auto-support buttons each send a PutUserParty request. On success the cached party list is
 * reloaded and the list is rebuilt around LastFocusPartyListID, the index that all of these
 * actions use into PartyOrderedList.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DRPartyListManager : DRSelectPartyListManagerBase
{
  /// <summary>
  /// Panel components placed side by side by InitializeListData. A panel's position in this list is
  /// not its party index: the arrow buttons step by list position, while focus lookups match on
  /// GetPartyIndex.
  /// </summary>
  [SerializeField]
  private List<DRPartyListData> RefPartyList = new List<DRPartyListData>();
  [SerializeField]
  private DRFormationTopPartyWindowData RefFormationTopPartyWindowData;
  [SerializeField]
  private DRUnitMenuButtonsWindow RefUnitMenuButtonsWindow;
  [SerializeField]
  private GameObject RefPartyDissolveButtonObj;
  [SerializeField]
  private GameObject RefSupportDissolveButtonObj;
  [SerializeField]
  private GameObject RefAutoSupportFormationButtonObj;
  [SerializeField]
  private GameObject RefSupportFormationButtonObj;
  [SerializeField]
  private UILabel RefSupportFormationButtonCautionLabel;
  /// <summary>
  /// Gates Update. It becomes true only as the last step of OnStartScene and false in
  /// OnFinishScene, so per-frame work never touches lists that have not been built yet.
  /// </summary>
  private bool IsInitialized;

  private void Start()
  {
    // Leaves a panel assigned before Start alone and only looks up the UIPanel on RefPartyListObj
    // when none is set.
    if (!(this.PartyListPanel == null))
      return;
    this.PartyListPanel = this.RefPartyListObj.GetComponent<UIPanel>();
  }

  private void Update()
  {
    if (!this.IsInitialized)
      return;
    // Order matters: page UI and panel visibility are updated before UpdatePartyData reacts to a
    // change in NowFocusPartyListID.
    this.RefreshPageUI();
    this.CheckDisplayableParty();
    this.UpdatePartyData();
  }

  private void OnStartScene()
  {
    // A value of -1 makes the next UpdatePartyData treat the current focus as a change, unless
    // NowFocusPartyListID is also -1.
    this.LastFocusPartyListID = -1;
    // The index returned by SettingPartyData picks the starting focus party and is also where
    // RepositionPartyList scrolls to.
    int focus = this.SettingPartyData(DRSelectPartyListManagerBase.PartyListTypeID.Formation, this);
    this.InitializeListData();
    // Scrolling is reset to the left edge by zeroing the clip offset and the x of the base clip
    // region, keeping its y, width and height. RepositionPartyList then moves the list to the
    // focus from this known start.
    this.RefScrollListData.ListScrollView.panel.clipOffset = Vector2.zero;
    this.RefScrollListData.ListScrollView.panel.baseClipRegion = new Vector4(0.0f, this.RefScrollListData.ListScrollView.panel.baseClipRegion.y, this.RefScrollListData.ListScrollView.panel.baseClipRegion.z, this.RefScrollListData.ListScrollView.panel.baseClipRegion.w);
    DRTemporaryGameData.SelectPartyUnitData.FocusPartyData = this.PartyOrderedList[focus];
    if (this.PartyOrderedList[focus] != null)
      this.RefFormationTopPartyWindowData.RefreshPartyWindowData(this.PartyOrderedList[focus], DRData.DRDataManager.Instance.UserManager.Player.PartyCostMax);
    this.RepositionPartyList(focus);
    // True when any support slot in any category of the player's main party is released. The check
    // reads PlayerMainParty, not the focused party.
    bool isSpComplete = DRData.DRDataManager.Instance.UnitManager.PlayerMainParty.SupportSlots.Find(data => data.Find(slot => slot.IsReleased == true) != null) != null;
    DRCommonUIUtility.ChangeButtonGrayOut(!isSpComplete, isSpComplete, this.RefSupportFormationButtonObj);
    this.RefSupportFormationButtonCautionLabel.gameObject.SetActive(!isSpComplete);
    // Starts as a sentinel for the minimum. With release levels 5, 10 and 20 the loops leave 5;
    // with no slots at all it stays 1000000.
    int lowestReleaseLevel = 1000000;
    for (int slotCtgryType = 0; slotCtgryType < DRData.DRDataManager.Instance.UnitManager.PlayerMainParty.SupportSlots.Count; ++slotCtgryType)
    {
      for (int unitIndex = 0; unitIndex < DRData.DRDataManager.Instance.UnitManager.PlayerMainParty.SupportSlots[slotCtgryType].Count; ++unitIndex)
      {
        if (lowestReleaseLevel > DRData.DRDataManager.Instance.UnitManager.PlayerMainParty.SupportSlots[slotCtgryType][unitIndex].ReleaseLevel)
          lowestReleaseLevel = DRData.DRDataManager.Instance.UnitManager.PlayerMainParty.SupportSlots[slotCtgryType][unitIndex].ReleaseLevel;
      }
    }
    // The caution text, with the lowest release level filled in, appears only while no slot is
    // released. Otherwise the label is hidden and its text is empty.
    this.RefSupportFormationButtonCautionLabel.text = !isSpComplete ? Localization.Format("Formation_Support_Release", lowestReleaseLevel.ToString()) : string.Empty;
    // Set last, so Update starts only once focus data and the list are in place.
    this.IsInitialized = true;
  }

  private void OnFinishScene()
  {
    this.IsInitialized = false;
  }

  public void OnPartyDissolveButtonClick()
  {
    // Only builds a Yes/No popup, with the back key mapped to Button2. The dissolve request is
    // sent from OnPartyDissolvePopUpButtonClick and only for Button1.
    DRCommonPopUpMessageBox.Settings settings = DRPopUpUtility.CreateYesNoPopupNotAdd(Localization.Get("Formation_Party_Dissolve_Title"), Localization.Get("Formation_Party_Dissolve_Description"), new DRCommonPopUpFrameBase.OnClickDelegateType(this.OnPartyDissolvePopUpButtonClick), null, DRCommonPopUpUIBase.EBackKeyButtonType.Button2);
    settings.MessageSize = 24f;
    DRPopUpUtility.Add(settings);
  }

  public void OnSupportDissolveButtonClick()
  {
    DRCommonPopUpMessageBox.Settings settings = DRPopUpUtility.CreateYesNoPopupNotAdd(Localization.Get("Formation_Party_Support_Dissolve_Title"), Localization.Get("Formation_Party_Support_Dissolve_Description"), new DRCommonPopUpFrameBase.OnClickDelegateType(this.OnSupportDissolvePopUpButtonClick), null, DRCommonPopUpUIBase.EBackKeyButtonType.Button2);
    settings.MessageSize = 24f;
    DRPopUpUtility.Add(settings);
  }

  public void OnAutoSupportFormationButtonClick()
  {
    // After StartAutoFormation on the focused party, null member slots are skipped. The others add
    // their TotalCost to the running cost and their IDs to the member list sent with the request.
    DRSupportUnitUtility.StartAutoFormation(this.PartyOrderedList[this.LastFocusPartyListID]);
    int totalCost = 0;
    List<long> memberIDs = new List<long>();
    for (int index = 0; index < this.PartyOrderedList[this.LastFocusPartyListID].PlayerUnitList.Count; ++index)
    {
      if (this.PartyOrderedList[this.LastFocusPartyListID].PlayerUnitList[index] != null)
      {
        totalCost += this.PartyOrderedList[this.LastFocusPartyListID].PlayerUnitList[index].TotalCost;
        memberIDs.Add(this.PartyOrderedList[this.LastFocusPartyListID].PlayerUnitList[index].ID);
      }
    }
    // Runs over the three slot categories 0, 1 and 2. In each support entry where that category is
    // released, GetAutoSelectUnitData picks a unit given the entry index and the running cost. The
    // pick's Cost is then added, so later picks see earlier ones: members costing 30 and a first
    // pick costing 5 pass 35 to the next call. Unreleased slots keep their current unit.
    int slotCtgryType = 0;
    do
    {
      for (int unitIndex = 0; unitIndex < DRTemporaryGameData.SelectPartyUnitData.SupportUnitDataList[this.LastFocusPartyListID].Count; ++unitIndex)
      {
        if (DRTemporaryGameData.SelectPartyUnitData.SupportUnitDataList[this.LastFocusPartyListID][unitIndex].IsReleaseSlotList[slotCtgryType])
        {
          DRTemporaryGameData.SelectPartyUnitData.SupportUnitDataList[this.LastFocusPartyListID][unitIndex].SupportUnitList[slotCtgryType] = DRSupportUnitUtility.GetAutoSelectUnitData(unitIndex, totalCost);
          totalCost += DRTemporaryGameData.SelectPartyUnitData.SupportUnitDataList[this.LastFocusPartyListID][unitIndex].SupportUnitList[slotCtgryType] != null ? DRTemporaryGameData.SelectPartyUnitData.SupportUnitDataList[this.LastFocusPartyListID][unitIndex].SupportUnitList[slotCtgryType].Cost : 0;
        }
      }
      ++slotCtgryType;
    }
    while (slotCtgryType < 3);
    // Flattens every slot of every support entry, released or not and including nulls, into
    // SupportSlot records. The row is the slot index and the column is the entry index, unlike the
    // dissolve handlers, which take both from DBData.
    List<DRConstant.SupportSlot> slotInfoList = new List<DRConstant.SupportSlot>();
    int rowNumber = 0;
    int columnNumber = 0;
    for (int unitIndex = 0; unitIndex < DRTemporaryGameData.SelectPartyUnitData.SupportUnitDataList[this.LastFocusPartyListID].Count; ++unitIndex)
    {
      for (int slotIndex = 0; slotIndex < DRTemporaryGameData.SelectPartyUnitData.SupportUnitDataList[this.LastFocusPartyListID][unitIndex].SupportUnitList.Count; ++slotIndex)
      {
        rowNumber = slotIndex;
        columnNumber = unitIndex;
        slotInfoList.Add(new DRConstant.SupportSlot(DRData.DRDataManager.Instance.UnitManager.PlayerPartyOrderedList[this.LastFocusPartyListID].ID, DRTemporaryGameData.SelectPartyUnitData.SupportUnitDataList[this.LastFocusPartyListID][unitIndex].SupportUnitList[slotIndex], rowNumber, columnNumber));
      }
    }
    // The party and slot info must be set before Init starts the request, and Init is keyed by
    // FocusPartyData.ID. On success, OnSuccessSupportFormationCommunication reloads and rebuilds
    // the list.
    DRPutUserPartyNetworkCtrl partyNetworkCtrl = DRCommunicationManager.StartCommunication(DRConstant.ECommunicationType.PutUserParty, false, false) as DRPutUserPartyNetworkCtrl;
    DRNetworkEventDefault networkEventDefault = new DRNetworkEventDefault();
    networkEventDefault.OnSuccess = new DRNetworkEventDefault.SuccessEvent(this.OnSuccessSupportFormationCommunication);
    partyNetworkCtrl.SetPartyInfo(DRTemporaryGameData.SelectPartyUnitData.FocusPartyData.ID, memberIDs);
    partyNetworkCtrl.SetSupportSlotInfo(slotInfoList);
    partyNetworkCtrl.Init(DRTemporaryGameData.SelectPartyUnitData.FocusPartyData.ID, networkEventDefault);
  }

  public void OpenUnitMenuWindow(DRData.DRDataPlayerUnitInstance selectUnit, Texture unitIcon, Vector3 position)
  {
    if (selectUnit == null)
      return;
    // A unit counts as in the current party when at least one of its parties has a SortieStatus
    // value. isRelease also holds for units with a cost of zero or less and for support-type
    // units.
    bool isCurrentParty = selectUnit.PartyList.Count > 0 && selectUnit.PartyList.Find(data => data.SortieStatus.HasValue == true) != null;
    bool isRelease = isCurrentParty || selectUnit.Cost <= 0 || selectUnit.PlayerUnitBase.PartyUnitType == DRData.EPartyUnitType.Support;
    this.RefUnitMenuButtonsWindow.OpenUnitMenuWindow(selectUnit, unitIcon, position, isCurrentParty, isRelease, false);
  }

  public void ChangeFormationButtonState()
  {
    bool isDissolveGrayOut;
    // Party 0 and any party with a sortie status always keep dissolve grayed out; other parties
    // gray it out only when every member slot is null. A null focus party keeps it grayed out as
    // well.
    if (this.LastFocusPartyListID != 0 && (DRTemporaryGameData.SelectPartyUnitData.FocusPartyData != null && !DRTemporaryGameData.SelectPartyUnitData.FocusPartyData.SortieStatus.HasValue))
      isDissolveGrayOut = DRTemporaryGameData.SelectPartyUnitData.FocusPartyData.PlayerUnitList.TrueForAll(data => data == null) == true;
    else
      isDissolveGrayOut = true;
    DRCommonUIUtility.ChangeButtonGrayOut(isDissolveGrayOut, !isDissolveGrayOut, this.RefPartyDissolveButtonObj);
    // Unlike the dissolve button, these two ignore party index 0 and sortie status. They are
    // grayed out only when there is no focus party or every member slot is null.
    bool isPartyEmpty = DRTemporaryGameData.SelectPartyUnitData.FocusPartyData == null || DRTemporaryGameData.SelectPartyUnitData.FocusPartyData.PlayerUnitList.TrueForAll(data => data == null);
    DRCommonUIUtility.ChangeButtonGrayOut(isPartyEmpty, !isPartyEmpty, this.RefSupportDissolveButtonObj);
    DRCommonUIUtility.ChangeButtonGrayOut(isPartyEmpty, !isPartyEmpty, this.RefAutoSupportFormationButtonObj);
  }

  public void RefreshAllPartyData()
  {
    // Takes the manager's current list, then rebinds each panel to the party at that panel's own
    // index. Every GetPartyIndex value must therefore be a valid index into PartyOrderedList.
    this.PartyOrderedList = DRData.DRDataManager.Instance.UnitManager.PlayerPartyOrderedList;
    for (int index = 0; index < this.RefPartyList.Count; ++index)
    {
      int partyIndex = this.RefPartyList[index].GetPartyIndex();
      this.RefPartyList[index].SettingFormationPartyData(this.PartyOrderedList[partyIndex], this.SlideFadeUIData, this, partyIndex);
    }
  }

  public override void OnLeftButtonClick()
  {
    // Arrow clicks are ignored while the list is being dragged, so they don't fight the drag.
    if (this.RefScrollListData.ListScrollView.isDragging)
      return;
    // Steps back one panel with wraparound: with 4 panels, index 0 gives -1, which becomes 3. If
    // the centered object is not in RefPartyList, IndexOf gives -1, then -2, which also wraps to
    // the last panel.
    int index = this.RefPartyList.IndexOf(this.RefUICenterOfChild.centeredObject.GetComponent<DRPartyListData>()) - 1;
    if (index < 0)
      index = this.RefPartyList.Count - 1;
    this.RefUICenterOfChild.CenterOn(this.RefPartyList[index].transform);
  }

  public override void OnRightButtonClick()
  {
    if (this.RefScrollListData.ListScrollView.isDragging)
      return;
    // Steps forward with wraparound: with 4 panels, index 3 gives 4, which becomes 0. A centered
    // object missing from the list gives -1 + 1 = 0.
    int index = this.RefPartyList.IndexOf(this.RefUICenterOfChild.centeredObject.GetComponent<DRPartyListData>()) + 1;
    if (index >= this.RefPartyList.Count)
      index = 0;
    this.RefUICenterOfChild.CenterOn(this.RefPartyList[index].transform);
  }

  protected override void InitializeListData()
  {
    // Panels are laid out at itemSize spacing (itemSize 600 gives x of 0, 600, 1200...). Panels
    // past PartyOrderedList.Count are deactivated, and with no parties the wrap content is never
    // refreshed.
    float positionX = 0.0f;
    for (int index = 0; index < this.RefPartyList.Count; ++index)
    {
      bool isPartyShown = index <= this.PartyOrderedList.Count - 1;
      this.RefPartyList[index].gameObject.transform.localPosition = new Vector3(positionX, 0.0f, 0.0f);
      this.RefPartyList[index].gameObject.SetActive(isPartyShown);
      positionX += this.RefScrollListData.WrapContent.itemSize;
    }
    if (this.PartyOrderedList.Count <= 0)
      return;
    // Sizes the horizontal wrap list to the party count and binds OnPartyElementVisible to fill
    // each panel as it scrolls into view.
    this.RefScrollListData.RefreshList(DRScrollListData.ListType.Horizontal, this.PartyOrderedList.Count, new UIWrapContent.OnInitializeItem(this.OnPartyElementVisible), true);
  }

  protected override void OnPartyElementVisible(GameObject elementObject, int wrapIndex, int realIndex)
  {
    // The wrap content can report negative real indices, so -2 is treated as party 2. An index
    // past the last party, or an element with no DRPartyListData, is ignored.
    realIndex = Mathf.Abs(realIndex);
    DRPartyListData partyListData = elementObject.GetComponent<DRPartyListData>();
    if (partyListData == null || realIndex > this.PartyOrderedList.Count - 1)
      return;
    partyListData.SettingFormationPartyData(this.PartyOrderedList[realIndex], this.SlideFadeUIData, this, realIndex);
  }

  private void UpdatePartyData()
  {
    // Runs only when the focus index changed and both lists are non-empty.
    if (this.NowFocusPartyListID == this.LastFocusPartyListID || this.RefPartyList.Count <= 0 || this.PartyOrderedList.Count <= 0)
      return;
    this.LastFocusPartyListID = this.NowFocusPartyListID;
    // LastFocusPartyListID is updated before this lookup. If no panel carries that party index,
    // the method returns and is not retried until the focus changes again.
    DRPartyListData partyListData = this.RefPartyList.Find(data => data.GetPartyIndex() == this.LastFocusPartyListID);
    if (partyListData == null)
      return;
    DRTemporaryGameData.SelectPartyUnitData.FocusPartyData = partyListData.GetPartyData();
    // The party window is refreshed only when the ordered-list entry is non-null, but it shows the
    // panel's party data. Button states and arrow movement follow every successful focus change.
    if (this.PartyOrderedList[this.LastFocusPartyListID] != null)
      this.RefFormationTopPartyWindowData.RefreshPartyWindowData(DRTemporaryGameData.SelectPartyUnitData.FocusPartyData, DRData.DRDataManager.Instance.UserManager.Player.PartyCostMax);
    this.ChangeFormationButtonState();
    this.SetArrowButtonMove();
  }

  protected override void CheckDisplayableParty()
  {
    base.CheckDisplayableParty();
    // True when there is no parent slide tween, or when that tween is disabled and the parent sits
    // at x 0. arriveState is the same test for this object's own tween.
    bool parentArriveState = !(this.RefParentSlideMoveTweenPosition != null) || !this.RefParentSlideMoveTweenPosition.enabled && this.ParentSlideMoveObjTransform.localPosition.x == 0.0;
    bool arriveState = !this.RefSlideMoveTweenPosition.enabled && this.SlideMoveObjTransform.localPosition.x == 0.0;
    for (int index = 0; index < this.RefPartyList.Count; ++index)
    {
      // && binds tighter than ||. So a panel stays active if it is centered, or if both slides
      // have finished; while a slide is moving, only the centered panel shows.
      bool state = this.RefUICenterOfChild.centeredObject == this.RefPartyList[index].gameObject || parentArriveState && arriveState == true;
      // Calls SetActive only when the state actually changes.
      if (this.RefPartyList[index].gameObject.activeSelf != state)
        this.RefPartyList[index].gameObject.SetActive(state);
    }
  }

  private void OnPartyDissolvePopUpButtonClick(DRCommonPopUpFrameBase popupFrame, DRCommonPopUpUIBase.EButtonType buttonType)
  {
    // For confirm (Button1), every released support slot of the focused party is sent with a null
    // unit array at its DB row and column. The member list is sent as null.
    if (buttonType == DRCommonPopUpUIBase.EButtonType.Button1)
    {
      List<DRConstant.SupportSlot> slotInfoList = new List<DRConstant.SupportSlot>();
      int rowNumber = 0;
      int columnNumber = 0;
      for (int slotCtgryType = 0; slotCtgryType < DRData.DRDataManager.Instance.UnitManager.PlayerPartyOrderedList[this.LastFocusPartyListID].SupportSlots.Count; ++slotCtgryType)
      {
        for (int unitIndex = 0; unitIndex < DRData.DRDataManager.Instance.UnitManager.PlayerPartyOrderedList[this.LastFocusPartyListID].SupportSlots[slotCtgryType].Count; ++unitIndex)
        {
          if (DRData.DRDataManager.Instance.UnitManager.PlayerPartyOrderedList[this.LastFocusPartyListID].SupportSlots[slotCtgryType][unitIndex].IsReleased)
          {
            rowNumber = DRData.DRDataManager.Instance.UnitManager.PlayerPartyOrderedList[this.LastFocusPartyListID].SupportSlots[slotCtgryType][unitIndex].DBData.SlotRowNumber;
            columnNumber = DRData.DRDataManager.Instance.UnitManager.PlayerPartyOrderedList[this.LastFocusPartyListID].SupportSlots[slotCtgryType][unitIndex].DBData.SlotColumnNumber;
            slotInfoList.Add(new DRConstant.SupportSlot(DRData.DRDataManager.Instance.UnitManager.PlayerPartyOrderedList[this.LastFocusPartyListID].ID, (long[]) null, rowNumber, columnNumber));
          }
        }
      }
      DRPutUserPartyNetworkCtrl partyNetworkCtrl = DRCommunicationManager.StartCommunication(DRConstant.ECommunicationType.PutUserParty, false, false) as DRPutUserPartyNetworkCtrl;
      DRNetworkEventDefault networkEventDefault = new DRNetworkEventDefault();
      networkEventDefault.OnSuccess = new DRNetworkEventDefault.SuccessEvent(this.OnSuccessPartyDissolve);
      partyNetworkCtrl.SetPartyInfo(DRData.DRDataManager.Instance.UnitManager.PlayerPartyOrderedList[this.LastFocusPartyListID].ID, null);
      partyNetworkCtrl.SetSupportSlotInfo(slotInfoList);
      partyNetworkCtrl.Init(DRTemporaryGameData.SelectPartyUnitData.FocusPartyData.ID, networkEventDefault);
    }
    // The popup closes whichever button was pressed.
    popupFrame.Close();
  }

  private void OnSuccessPartyDissolve()
  {
    // Reloads the cached parties and rebuilds the list but keeps LastFocusPartyListID, so the view
    // returns to the same party index.
    DRTemporaryGameData.SelectPartyUnitData.CachePartyListData();
    this.SettingPartyData(DRSelectPartyListManagerBase.PartyListTypeID.Formation, this);
    this.InitializeListData();
    this.RefScrollListData.ListScrollView.panel.clipOffset = Vector2.zero;
    this.RefScrollListData.ListScrollView.panel.baseClipRegion = new Vector4(0.0f, this.RefScrollListData.ListScrollView.panel.baseClipRegion.y, this.RefScrollListData.ListScrollView.panel.baseClipRegion.z, this.RefScrollListData.ListScrollView.panel.baseClipRegion.w);
    if (this.PartyOrderedList[this.LastFocusPartyListID] != null)
      this.RefFormationTopPartyWindowData.RefreshPartyWindowData(this.PartyOrderedList[this.LastFocusPartyListID], DRData.DRDataManager.Instance.UserManager.Player.PartyCostMax);
    this.RepositionPartyList(this.LastFocusPartyListID);
    // The focus party is refilled from the panel at the last focus index only when it is null. The
    // party window is then refreshed a second time, now from FocusPartyData rather than the
    // ordered list.
    if (DRTemporaryGameData.SelectPartyUnitData.FocusPartyData == null)
      DRTemporaryGameData.SelectPartyUnitData.FocusPartyData = this.RefPartyList.Find(data => data.GetPartyIndex() == this.LastFocusPartyListID).GetPartyData();
    if (this.PartyOrderedList[this.LastFocusPartyListID] != null)
      this.RefFormationTopPartyWindowData.RefreshPartyWindowData(DRTemporaryGameData.SelectPartyUnitData.FocusPartyData, DRData.DRDataManager.Instance.UserManager.Player.PartyCostMax);
    this.ChangeFormationButtonState();
  }

  private void OnSupportDissolvePopUpButtonClick(DRCommonPopUpFrameBase popupFrame, DRCommonPopUpUIBase.EButtonType buttonType)
  {
    if (buttonType == DRCommonPopUpUIBase.EButtonType.Button1)
    {
      // Keeps the IDs of the non-null current members in order, so only the released support slots
      // are cleared. The slot records match those built for a party dissolve.
      List<long> memberIDs = new List<long>();
      for (int index = 0; index < DRData.DRDataManager.Instance.UnitManager.PlayerPartyOrderedList[this.LastFocusPartyListID].PlayerUnitList.Count; ++index)
      {
        if (DRData.DRDataManager.Instance.UnitManager.PlayerPartyOrderedList[this.LastFocusPartyListID].PlayerUnitList[index] != null)
          memberIDs.Add(DRData.DRDataManager.Instance.UnitManager.PlayerPartyOrderedList[this.LastFocusPartyListID].PlayerUnitList[index].ID);
      }
      List<DRConstant.SupportSlot> slotInfoList = new List<DRConstant.SupportSlot>();
      int rowNumber = 0;
      int columnNumber = 0;
      for (int slotCtgryType = 0; slotCtgryType < DRData.DRDataManager.Instance.UnitManager.PlayerPartyOrderedList[this.LastFocusPartyListID].SupportSlots.Count; ++slotCtgryType)
      {
        for (int unitIndex = 0; unitIndex < DRData.DRDataManager.Instance.UnitManager.PlayerPartyOrderedList[this.LastFocusPartyListID].SupportSlots[slotCtgryType].Count; ++unitIndex)
        {
          if (DRData.DRDataManager.Instance.UnitManager.PlayerPartyOrderedList[this.LastFocusPartyListID].SupportSlots[slotCtgryType][unitIndex].IsReleased)
          {
            rowNumber = DRData.DRDataManager.Instance.UnitManager.PlayerPartyOrderedList[this.LastFocusPartyListID].SupportSlots[slotCtgryType][unitIndex].DBData.SlotRowNumber;
            columnNumber = DRData.DRDataManager.Instance.UnitManager.PlayerPartyOrderedList[this.LastFocusPartyListID].SupportSlots[slotCtgryType][unitIndex].DBData.SlotColumnNumber;
            slotInfoList.Add(new DRConstant.SupportSlot(DRData.DRDataManager.Instance.UnitManager.PlayerPartyOrderedList[this.LastFocusPartyListID].ID, (long[]) null, rowNumber, columnNumber));
          }
        }
      }
      DRPutUserPartyNetworkCtrl partyNetworkCtrl = DRCommunicationManager.StartCommunication(DRConstant.ECommunicationType.PutUserParty, false, false) as DRPutUserPartyNetworkCtrl;
      DRNetworkEventDefault networkEventDefault = new DRNetworkEventDefault();
      networkEventDefault.OnSuccess = new DRNetworkEventDefault.SuccessEvent(this.OnSuccessSupportFormationCommunication);
      partyNetworkCtrl.SetPartyInfo(DRData.DRDataManager.Instance.UnitManager.PlayerPartyOrderedList[this.LastFocusPartyListID].ID, memberIDs);
      partyNetworkCtrl.SetSupportSlotInfo(slotInfoList);
      partyNetworkCtrl.Init(DRTemporaryGameData.SelectPartyUnitData.FocusPartyData.ID, networkEventDefault);
    }
    popupFrame.Close();
  }

  private void OnSuccessSupportFormationCommunication()
  {
    // Shared success path for auto support formation and support dissolve. It repeats the
    // party-dissolve rebuild around the unchanged LastFocusPartyListID.
    DRTemporaryGameData.SelectPartyUnitData.CachePartyListData();
    this.SettingPartyData(DRSelectPartyListManagerBase.PartyListTypeID.Formation, this);
    this.InitializeListData();
    this.RefScrollListData.ListScrollView.panel.clipOffset = Vector2.zero;
    this.RefScrollListData.ListScrollView.panel.baseClipRegion = new Vector4(0.0f, this.RefScrollListData.ListScrollView.panel.baseClipRegion.y, this.RefScrollListData.ListScrollView.panel.baseClipRegion.z, this.RefScrollListData.ListScrollView.panel.baseClipRegion.w);
    if (this.PartyOrderedList[this.LastFocusPartyListID] != null)
      this.RefFormationTopPartyWindowData.RefreshPartyWindowData(this.PartyOrderedList[this.LastFocusPartyListID], DRData.DRDataManager.Instance.UserManager.Player.PartyCostMax);
    this.RepositionPartyList(this.LastFocusPartyListID);
    if (DRTemporaryGameData.SelectPartyUnitData.FocusPartyData == null)
      DRTemporaryGameData.SelectPartyUnitData.FocusPartyData = this.RefPartyList.Find(data => data.GetPartyIndex() == this.LastFocusPartyListID).GetPartyData();
    if (this.PartyOrderedList[this.LastFocusPartyListID] != null)
      this.RefFormationTopPartyWindowData.RefreshPartyWindowData(DRTemporaryGameData.SelectPartyUnitData.FocusPartyData, DRData.DRDataManager.Instance.UserManager.Player.PartyCostMax);
    this.ChangeFormationButtonState();
  }
}
