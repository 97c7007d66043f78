/*
 * Drives one party-slot icon on the support formation screen. SetUpUnitData binds a player unit,
 * the list manager and the slot index, then fills the labels, the cost text, the button messages
 * and the sortie lock. Each frame, Update runs long-press handling, then the base tweens, then the
 * sortie-status sprite check. Drag events from Gesture set IsDragging, which suspends long-press
 * timing. A click hands the slot index back to the manager.
 */
#region Using Directives

using System;

using UnityEngine;

#endregion

public class DRSupportFormationPartyUnitData : DRSelectableUnitIconBase
{
    #region Public Vars

    public UILabel RefCostLabel;
    public UISprite RefSortieStatusIconSprite;
    public GameObject RefSortieLockObj;

    #endregion

    #region Private Vars

    /// <summary>
    /// True between a Gesture drag callback and its end callback; it is read each frame to suspend
    /// long-press timing.
    /// </summary>
    private bool IsDragging;
    private bool IsIgnoreButton;
    /// <summary>
    /// Position of this slot in the party list, handed back to the manager on click.
    /// </summary>
    private int PartyUnitIndex;
    private DRSupportFormationPartyListManager SupportFormationPartyListManager;

    #endregion

    #region Unity Functions

    /// <summary>
    /// Long-press handling runs first and the sortie sprite check runs last, every frame.
    /// </summary>
    private void Update()
    {
        SelectUnitButtonKeepPress();

        UpdateUnitDataTween();
        UpdateUnitOptionDataTween();

        CheckReturnedUnit();
    }

    private void OnEnable()
    {
        // Drag handlers are added here and removed in OnDisable, so a disabled icon stops tracking
        // drags.
        Gesture.onDraggingE += OnDragging;
        Gesture.onDraggingEndE += OnDraggingEnd;

        OnEnableObject();

        // central で更新する場合は skip する。
        if (this.IsEnableHaveUnitCountLabel == true)
        {
            return;
        }

        // OnDisable checks the same IsEnableHaveUnitCountLabel flag before removing these
        // handlers. The add and the remove stay paired only while that flag keeps its value
        // between enable and disable.
        DRGlobalCalculateManager.OnUnitLevelTweenStart += SettingLevelLabel;
        DRGlobalCalculateManager.OnUnitSubDataTweenStart += SettingSubDataLabel;
    }

    private void OnDisable()
    {
        Gesture.onDraggingE -= OnDragging;
        Gesture.onDraggingEndE -= OnDraggingEnd;

        OnDisableObject();

        // central で更新する場合は skip する。
        if (this.IsEnableHaveUnitCountLabel == true)
        {
            return;
        }

        DRGlobalCalculateManager.OnUnitLevelTweenStart -= SettingLevelLabel;
        DRGlobalCalculateManager.OnUnitSubDataTweenStart -= SettingSubDataLabel;
    }

    #endregion

    #region Own Functions

    private void OnDragging(DragInfo di)
    {
        this.IsDragging = true;
    }

    private void OnDraggingEnd(Vector2 pos)
    {
        this.IsDragging = false;
    }

    public void SetUpUnitData(
        DRData.DRDataPlayerUnitInstance unitData,
        DRUIMoveSceneStart slideFadeUIData,
        DRSupportFormationPartyListManager manager,
        int partyUnitIndex)
    {
        this.PlayerUnitData = unitData;
        this.SlideFadeUIData = slideFadeUIData;
        this.SupportFormationPartyListManager = manager;
        this.PartyUnitIndex = partyUnitIndex;

        bool isEmptyUnit = CheckEmptyUnitData();
        // Empty slots show the no-card object instead of the unit texture. The same toggles are
        // applied again after the buttons are set up.
        this.UnitData.UnitIconTexture.gameObject.SetActive(!(isEmptyUnit == true));
        this.UnitData.NoCardDataObj.SetActive(isEmptyUnit);

        // The button data list and messages are reset before re-registering, so repeated setup
        // starts from an empty list.
        this.UnitIconButtonDataList.Clear();
        ResetUnitButtonMessage();

        if (this.RefSortieLockObj != null &&
            this.PlayerUnitData != null)
        {
            // The sortie lock is shown when at least one of the unit's party entries has a
            // SortieStatus value. An empty PartyList hides it, and a null unit leaves it
            // untouched.
            this.RefSortieLockObj.SetActive(
                this.PlayerUnitData.PartyList.Count > 0 &&
                this.PlayerUnitData.PartyList.Find(
                    data =>
                    {
                        return (data.SortieStatus.HasValue == true);
                    }) != null);
        }

        SettingLevelLabel();
        SettingSkillLevelLabel();
        SettingEquipmentIcon();
        SettingLimitBreakIcon(false);

        // Uses TotalCost, and a null unit shows 0 rather than a blank. For example, a TotalCost of
        // 15 yields the Formation_Cost text formatted with "15".
        int cost = this.PlayerUnitData != null ? this.PlayerUnitData.TotalCost : 0;
        this.RefCostLabel.text = string.Format(Localization.Get("Formation_Cost"), cost.ToString());

        // Both the press and the click messages are registered before SettingIconButton consumes
        // the list.
        SettingButtonMessage("OnUnitSelectButtonPress", UIButtonMessage.Trigger.OnPress);
        SettingButtonMessage("OnUnitSelectButtonClick", UIButtonMessage.Trigger.OnClick);

        SettingIconButton(this.UnitIconButtonDataList);

        // This is the only assignment of the flag in this class, so clicks are always forwarded to
        // the manager.
        this.IsIgnoreButton = false;
        if (this.UnitData.NoCardDataObj != null)
        {
            this.UnitData.NoCardDataObj.SetActive(isEmptyUnit);
        }
        this.UnitData.UnitIconTexture.gameObject.SetActive(!isEmptyUnit);

        // アセットバンドルを設定する
        if (isEmptyUnit == false)
        {
            // Only a set unit loads its texture; an empty slot keeps the icon hidden.
            SettingUnitAssetBundle(null);
        }
    }

    public void SwitchSelectFrame(bool isEnable)
    {
        this.UnitData.UnitSelectFrameObj.SetActive(isEnable);
    }

    // アイコン自体を押した時は画面の移動をしない
    public void OnUnitSelectButtonPress()
    {
        UnitSelectButtonPress();
    }

    // サポートユニットを選択画面に飛ばす
    public void OnUnitSelectButtonClick()
    {
        // Forwards the slot index before the base click handling runs.
        if (this.IsIgnoreButton == false)
        {
            // サポートカードを選択する画面に飛ばす
            this.SupportFormationPartyListManager.OnSelectSupportPartyUnit(this.PartyUnitIndex);
        }

        UnitSelectButtonClick();
    }

    private void SelectUnitButtonKeepPress()
    {
        // While dragging, the wait flag, the counter and the scene-change flag are cleared and
        // UnitButtonKeepPress is skipped, so a hold restarts from zero after the drag.
        if (this.IsDragging == true)
        {
            this.IsWaitStartButtonPress = false;
            this.WaitCounter = 0.0f;
            this.IsChangingScene = false;

            return;
        }

        UnitButtonKeepPress("SupportFormationScene");
    }

    private void CheckReturnedUnit()
    {
        // Runs every frame; without both the sprite and the lock references there is nothing to
        // update.
        if (this.RefSortieLockObj == null ||
            this.RefSortieStatusIconSprite == null)
        {
            return;
        }

        // Only units with a party entry carrying a SortieStatus get a status sprite.
        if (this.PlayerUnitData == null ||
            this.PlayerUnitData.PartyList.Count <= 0 ||
            this.PlayerUnitData.PartyList.Find(
                data =>
                {
                    return (data.SortieStatus.HasValue == true);
                }) == null)
        {
            return;
        }

        // The scheduled-time entry is searched separately and may be a different party entry from
        // the one with SortieStatus. If no entry has a time, the sprite is left as it is.
        var inSortieData = this.PlayerUnitData.PartyList.Find(
            data =>
            {
                return (data.FeedbackScheduledTime.HasValue == true);
            });
        if (inSortieData == null)
        {
            return;
        }

        // CheckLimitTime compares the current server time with the scheduled feedback time. A true
        // result selects the returned sprite and a false one selects the returning sprite.
        bool isReturnedGate = DRCommonUIUtility.CheckLimitTime(DRServerTime.Time, inSortieData.FeedbackScheduledTime.Value);
        string spriteName = isReturnedGate ? "Card_Add_GateReturned" : "Card_Add_GateReturning";
        // Assigning and resizing only when the name changes avoids calling MakePixelPerfect every
        // frame.
        if (spriteName != this.RefSortieStatusIconSprite.spriteName)
        {
            this.RefSortieStatusIconSprite.spriteName = spriteName;
            this.RefSortieStatusIconSprite.MakePixelPerfect();
        }
    }

    #endregion
}
