/*
 * Shows one support-unit slot on the formation screen in one of three states: a set unit, an empty
 * unlocked slot with the add icon, or a locked slot labelled with its unlock rank. SetUpUnitData
 * binds the unit, the list manager, the slot index and the lock state, then sets the labels,
 * buttons and visible sprites. Update runs long-press handling and the base tweens each frame, and
 * Gesture drag events pause the press timer. A click passes the slot index to the manager.
 */
#region Using Directives


using UnityEngine;

#endregion

public class DRSupportUnitData : DRSelectableUnitIconBase
{
    #region Public Vars

    public UILabel RefCostLabel;
    public UILabel RefUnlockRankLabel;
    public UISprite RefBackgroundIconSprite;
    public UISprite RefAddIconSprite;

    #endregion

    #region Private Vars

    /// <summary>
    /// True between a drag callback and its end callback; while set, it stops long-press timing.
    /// </summary>
    private bool IsDragging;
    private bool IsIgnoreButton;
    private int PartyUnitIndex;
    private DRSupportFormationPartyListManager SupportFormationPartyListManager;

    /// <summary>
    /// Rank shown in the unlock label when the slot is locked.
    /// </summary>
    private int UnlockRank;

    private bool IsUnlock;

    #endregion

    #region Unity Functions

    private void Update()
    {
        // Long-press handling runs before the tweens each frame.
        SelectUnitButtonKeepPress();

        UpdateUnitDataTween();
        UpdateUnitOptionDataTween();
    }

    private void OnEnable()
    {
        // Added here and removed in OnDisable, so drag state only updates while the icon is
        // active.
        Gesture.onDraggingE += OnDragging;
        Gesture.onDraggingEndE += OnDraggingEnd;

        OnEnableObject();

        // central で更新する場合は skip する。
        if (this.IsEnableHaveUnitCountLabel == true)
        {
            return;
        }

        // OnDisable checks the same flag before removing these handlers, so the pair stays
        // balanced if the flag is unchanged while enabled.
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
        int partyUnitIndex,
        int unlockRank,
        bool isUnlock)
    {
        this.PlayerUnitData = unitData;
        this.SlideFadeUIData = slideFadeUIData;
        this.SupportFormationPartyListManager = manager;
        this.PartyUnitIndex = partyUnitIndex;

        this.UnlockRank = unlockRank;

        this.IsUnlock = isUnlock;

        // Shown first; the empty check further down hides it again.
        this.UnitData.UnitIconTexture.gameObject.SetActive(true);

        this.UnitIconButtonDataList.Clear();
        ResetUnitButtonMessage();

        SettingLevelLabel();
        SettingSkillLevelLabel();
        SettingLimitBreakIcon(false);

        // Uses Cost, and with no unit the label is blank. For example, a Cost of 8 gives
        // Formation_Cost formatted with "8".
        int cost = (this.PlayerUnitData != null ? this.PlayerUnitData.Cost : 0);
        // サポートユニットのコスト表記を変更する
        this.RefCostLabel.text = (this.PlayerUnitData != null ? string.Format(Localization.Get("Formation_Cost"), cost.ToString()) : string.Empty);

        SettingButtonMessage("OnUnitSelectButtonPress", UIButtonMessage.Trigger.OnPress);
        SettingButtonMessage("OnUnitSelectButtonClick", UIButtonMessage.Trigger.OnClick);

        SettingIconButton(this.UnitIconButtonDataList);

        // This is the only assignment of the flag, so clicks are always forwarded to the manager.
        this.IsIgnoreButton = false;

        bool isEmptyUnit = CheckEmptyUnitData();
        // Empty slots hide the level label, the skill label and the unit texture, and show the
        // no-card object when it is assigned.
        this.UnitData.UnitDataLabel.gameObject.SetActive(!(isEmptyUnit == true));
        this.UnitData.UnitSkillLevelLabel.gameObject.SetActive(!(isEmptyUnit == true));
        if (this.UnitData.NoCardDataObj != null)
        {
            this.UnitData.NoCardDataObj.SetActive(isEmptyUnit);
        }
        this.UnitData.UnitIconTexture.gameObject.SetActive(!(isEmptyUnit == true));

        // The background icon appears only for empty slots.
        this.RefBackgroundIconSprite.gameObject.SetActive((isEmptyUnit == true));
        // Empty and unlocked shows the add icon and hides the rank label. Empty and locked hides
        // the add icon and shows UnlockRank, for example 20 formatted into
        // Formation_Support_Unlock_Rank. A set unit hides both.
        if (isEmptyUnit == true)
        {
            this.RefAddIconSprite.gameObject.SetActive(this.IsUnlock);
            if (this.IsUnlock == false)
            {
                this.RefUnlockRankLabel.gameObject.SetActive(true);
                this.RefUnlockRankLabel.text = string.Format(Localization.Get("Formation_Support_Unlock_Rank"), this.UnlockRank.ToString());
            }
            else
            {
                this.RefUnlockRankLabel.gameObject.SetActive(false);
            }
        }
        else
        {
            this.RefAddIconSprite.gameObject.SetActive(false);
            this.RefUnlockRankLabel.gameObject.SetActive(false);
        }

        // アセットバンドルを設定する
        if (isEmptyUnit == false)
        {
            // Only a set unit loads its texture.
            SettingUnitAssetBundle(null);
        }
    }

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
        // While dragging, the wait flag, the counter and the scene-change flag are reset and
        // UnitButtonKeepPress is skipped, so a hold has to restart after the drag.
        if (this.IsDragging == true)
        {
            this.IsWaitStartButtonPress = false;
            this.WaitCounter = 0.0f;
            this.IsChangingScene = false;

            return;
        }

        UnitButtonKeepPress("SupportFormationScene");
    }

    #endregion
}
