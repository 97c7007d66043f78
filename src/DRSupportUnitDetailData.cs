/*
 * Shows the detail panel of one support slot under a party unit. The slot holds either a set unit,
 * with its cost and its level and skill-level bonuses, or is empty, tinted gray and labelled with
 * its unlock rank while locked. SetUpUnitData binds the unit, the manager, the party and support
 * indices and the lock state, fills the labels, runs InitializeDetailData for the state-dependent
 * visuals, then sets the replace and remove buttons. Replace records the slot in
 * DRTemporaryGameData and moves to the unit select scene. Remove clears the slot in that shared
 * data and asks the manager to refresh. The skill button opens a description popup.
 */
#region Using Directives

using System;

using UnityEngine;

#endregion

public class DRSupportUnitDetailData : DRSelectableUnitIconBase
{
    #region Public Vars

    public UILabel RefCostLabel;
    public UILabel RefUnlockRankLabel;

    // Data
    public UISprite RefBackgroundSprite;
    public UISprite RefBackgroundIconSprite; 
    public GameObject RefUnitDataObj;
    public GameObject RefButtonsObj;

    // Button
    public GameObject RefSupportSkillCheckButtonObj;

    // Support Skill
    public UISprite RefSupportBackgroundSprite;
    public UISprite RefSupportNumberSprite;
    public UISprite RefSupportTitleSprite;

    public GameObject RefReplaceButtonObj;
    public GameObject RefRemoveButtonObj;

    public GameObject RefSupportSkillCheckPopUpObj;

    public CorrectionData RefCorrectionData;

    #endregion

    #region Private Vars

    private bool IsDragging;
    /// <summary>
    /// Set to the empty-slot result in InitializeDetailData, so clicking an empty slot opens no
    /// detail scene.
    /// </summary>
    private bool IsIgnoreButton;
    /// <summary>
    /// Index of the party unit this support slot belongs to. It is used to reach that unit's entry
    /// in the shared support list and for the manager refreshes.
    /// </summary>
    private int PartyUnitIndex;
    /// <summary>
    /// Position within that party unit's SupportUnitList. It is written to temporary data on
    /// replace and nulled on remove.
    /// </summary>
    private int SupportUnitIndex;
    private DRSupportFormationPartyListManager SupportFormationPartyListManager;

    private int UnlockRank;

    /// <summary>
    /// Drives the gray tint, the sprite choice, the unlock label, the button row and the visibility
    /// of the correction panel.
    /// </summary>
    private bool IsUnlock;
    
    #endregion

    #region Unity Functions

    /// <summary>
    /// Only the base tweens advance each frame.
    /// </summary>
    private void Update()
    {
        UpdateUnitDataTween();
        UpdateUnitOptionDataTween();
    }

    private void OnEnable()
    {
        Gesture.onDraggingE += OnDragging;
        Gesture.onDraggingEndE += OnDraggingEnd;
        
        OnEnableObject();

        // central で更新する場合は skip する。
        if (this.IsEnableHaveUnitCountLabel == true)
        {
            return;
        }
        
        // OnDisable removes these handlers behind the same flag check, so the two stay paired
        // while the flag does not change.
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
        int supportUnitIndex,
        int unlockRank,
        bool isUnlock,
        bool isUnsetPartyUnit)
    {
        this.PlayerUnitData = unitData;
        this.SlideFadeUIData = slideFadeUIData;
        this.SupportFormationPartyListManager = manager;
        this.PartyUnitIndex = partyUnitIndex;
        this.SupportUnitIndex = supportUnitIndex;

        this.UnlockRank = unlockRank;

        this.IsUnlock = isUnlock;

        // Shown first; InitializeDetailData hides it for an empty slot.
        this.UnitData.UnitIconTexture.gameObject.SetActive(true);

        this.UnitIconButtonDataList.Clear();
        ResetUnitButtonMessage();

        SettingLevelLabel();
        SettingSkillLevelLabel();

        bool isUnsetUnitInfo = (isUnsetPartyUnit == true);
        
        // Emptiness here is a plain null check, and it drives the cost text and the remove button.
        // InitializeDetailData uses CheckEmptyUnitData instead.
        bool isEmptyUnit = (this.PlayerUnitData == null);

        // Uses Cost with the small-cost format; no unit leaves the label blank.
        int cost = (this.PlayerUnitData != null ? this.PlayerUnitData.Cost : 0);
        // サポートユニットのコスト表記を変更する
        this.RefCostLabel.text = (this.PlayerUnitData != null ? string.Format(Localization.Get("Formation_Support_Small_Cost"), cost.ToString()) : string.Empty);

        // Only a click message is registered; this icon has no press handler.
        SettingButtonMessage("OnUnitSelectButtonClick", UIButtonMessage.Trigger.OnClick);

        SettingIconButton(this.UnitIconButtonDataList);

        SettingLimitBreakIcon(false);

        // Runs after the labels and buttons, so the state-dependent visuals are applied last.
        InitializeDetailData();

        // The replace button state follows isUnsetPartyUnit, passed as the condition and its
        // negation. The remove button likewise follows whether this slot has a unit.
        if (this.RefReplaceButtonObj != null)
        {
            DRCommonUIUtility.ChangeButtonGrayOut(isUnsetUnitInfo, !isUnsetUnitInfo, this.RefReplaceButtonObj);
        }

        if (this.RefRemoveButtonObj != null)
        {
            DRCommonUIUtility.ChangeButtonGrayOut(isEmptyUnit, !isEmptyUnit, this.RefRemoveButtonObj);
        }
    }

    // サポートユニットをを選択画面に飛ばす
    public void OnReplaceButtonClick()
    {
        // The slot index and the current unit, which is null for an empty slot, are stored in
        // DRTemporaryGameData before the select UI is set up and the scene changes.
        DRTemporaryGameData.SupportUnitData.NowSelectSupportUnitListIndex = this.SupportUnitIndex;
        DRTemporaryGameData.SupportUnitData.SelectReplaceSupportUnitData = this.PlayerUnitData;

        // Configures the select UI for the support-unit selection type, passing
        // SupportFormationScene as a scene name along with a localization key.
        DRUnitSelectUIUtility.SetUpUnitSelectUI(
            DRUnitSelectUIUtility.UITypeID.BaseUnitSelect,
            DRUnitSelectUIUtility.SelectTypeID.SupportUnit,
            "SupportFormationScene",
            "Formation_UnitSelect_SupportUnit");

        DRCommonUIUtility.ChangeScene("UnitSelectScene", this.SlideFadeUIData);
    }

    // サポートユニットをリリースする
    public void OnRemoveButtonClick()
    {
        // Clears the slot in the shared list, indexed by the selected party list, this party unit
        // and this support slot. The three refreshes run after the slot is cleared: this party
        // unit's detail, the set-unit count and the party cost.
        DRTemporaryGameData.SelectPartyUnitData.SupportUnitDataList[DRTemporaryGameData.SupportUnitData.NowSelectPartyListIndex][this.PartyUnitIndex].SupportUnitList[this.SupportUnitIndex] = null;

        this.SupportFormationPartyListManager.RefreshSupportUnitDetailData(this.PartyUnitIndex);
        this.SupportFormationPartyListManager.RefreshSetSupportUnitNumData();
        this.SupportFormationPartyListManager.RefreshPartyCost();
    }

    // サポートスキルの説明ポップアップを出す
    public void OnSupportSkillCheckButtonClick()
    {
        // No support skill means no popup. PlayerUnitData itself is dereferenced here, so it must
        // be set.
        if (this.PlayerUnitData.SupportSkill == null)
        {
            return;
        }

        // The popup prefab is instantiated as a child of this object, and its UIPanel feeds the
        // popup settings.
        GameObject obj = DRUtility.Instantiate(this.RefSupportSkillCheckPopUpObj, gameObject.transform);

        // ポップアップの初期化処理
        DRPopUpOriginalBox.Settings popUpOriginalSettings = DRPopUpUtility.GetDefaultOriginalPopupSettings();
        // Starts from the default settings, then fixes the position at the origin without
        // centering, adds a dark fade and uses System priority.
        popUpOriginalSettings.Panel = obj.GetComponent<UIPanel>();
        popUpOriginalSettings.CenterPanel = false;
        popUpOriginalSettings.Location = new Vector2(0, 0);
        popUpOriginalSettings.UseDarkFade = true;
        popUpOriginalSettings.PriorityLevel = DRCommonPopUpUIBase.EPriorityLevel.System;

        // ポップアップでスキルの説明を表示する
        DRSupportSkillCheckPopUp skillCheckPopUp = obj.GetComponent<DRSupportSkillCheckPopUp>();
        // The settings are assigned and the text is set before DRPopUpUtility.Add registers the
        // popup.
        skillCheckPopUp.Settings = popUpOriginalSettings;
        skillCheckPopUp.Initialize(this.PlayerUnitData.SupportSkill.Description);

        DRPopUpUtility.Add(popUpOriginalSettings);
    }

    // アイコン自体を押したときは画面の移動をしない
    public void OnUnitSelectButtonClick()
    {
        // Empty slots skip the detail scene but still run the base click handling.
        if (this.IsIgnoreButton == false)
        {
            DRCommonUIUtility.ChangeUnitDetailScene("SupportFormationScene", this.PlayerUnitData, false);
        }

        UnitSelectButtonClick();
    }

    private void InitializeDetailData()
    {
        // IsIgnoreButton and the texture visibility come from CheckEmptyUnitData, not from the
        // null check in SetUpUnitData.
        bool isEmptyUnit = CheckEmptyUnitData();
        this.IsIgnoreButton = isEmptyUnit;
        this.UnitData.UnitIconTexture.gameObject.SetActive(!(isEmptyUnit == true));
        
        bool isEmptyData = (isEmptyUnit == true);
        this.RefBackgroundIconSprite.gameObject.SetActive(isEmptyData);

        // An empty unlocked slot uses a white tint and the Card_Icon_Unknown sprite with no rank
        // text. An empty locked slot uses gray, Card_Icon_Blank and
        // Formation_Support_Unlock_Rank_Title with UnlockRank, for example 40. The skill check
        // button is grayed out either way, and the button row is shown only when unlocked.
        if (isEmptyData == true)
        {
            this.RefBackgroundSprite.color = (this.IsUnlock == true) ? Color.white : Color.gray;
            this.RefBackgroundIconSprite.color = (this.IsUnlock == true) ? Color.white : Color.gray;
            this.RefBackgroundIconSprite.spriteName = (this.IsUnlock == true) ? "Card_Icon_Unknown" : "Card_Icon_Blank";
            this.RefUnlockRankLabel.text = (this.IsUnlock == false ? string.Format(Localization.Get("Formation_Support_Unlock_Rank_Title"), this.UnlockRank.ToString()) : string.Empty);

            DRCommonUIUtility.ChangeButtonGrayOut(true, false, this.RefSupportSkillCheckButtonObj);

            this.RefSupportBackgroundSprite.color = (this.IsUnlock == true) ? Color.white : Color.gray;
            this.RefSupportNumberSprite.color = (this.IsUnlock == true) ? Color.white : Color.gray;
            this.RefSupportTitleSprite.color = (this.IsUnlock == true) ? Color.white : Color.gray;

            if (this.RefButtonsObj != null)
            {
                this.RefButtonsObj.SetActive(this.IsUnlock);
            }
        }
        else
        {
            this.RefUnlockRankLabel.text = string.Empty;
            this.RefBackgroundSprite.color = Color.white;
            this.RefBackgroundIconSprite.color = Color.white;
            // A set unit is always tinted white. The skill check button state follows whether
            // SupportSkill exists, passed as the condition and its negation.
            DRCommonUIUtility.ChangeButtonGrayOut(
                this.PlayerUnitData.SupportSkill == null,
                this.PlayerUnitData.SupportSkill != null,
                this.RefSupportSkillCheckButtonObj);

            this.RefSupportBackgroundSprite.color = Color.white;
            this.RefSupportNumberSprite.color = Color.white;
            this.RefSupportTitleSprite.color = Color.white;

            if (this.RefButtonsObj != null)
            {
                this.RefButtonsObj.SetActive(true);
            }
        }

        // The correction panel depends only on IsUnlock, so an empty unlocked slot still shows it
        // with dash values.
        this.RefCorrectionData.CorrectionDataObj.SetActive(this.IsUnlock);

        // Both label setters take the empty flag, so empty slots get dash placeholders and a 0.0
        // percent.
        SettingLevelCorrectionData(isEmptyUnit);
        SettingSkillLevelCorrectionData(isEmptyUnit);


        // アセットバンドルを設定する
        if (isEmptyUnit == false)
        {
            SettingUnitAssetBundle(null);
        }
    }

    private void SettingLevelCorrectionData(bool isEmptyUnit)
    {
        // Defaults for an empty slot are the level format filled with "-" and a correction of 0.
        string levelStr = string.Format(Localization.Get("Common_Now_Level"), "-");
        float correctionValue = 0;

        if (isEmptyUnit == false)
        {
            // A level at or above LevelMax shows the max-level text, for example 80 of 80;
            // otherwise the current level is shown, for example 45.
            levelStr = (this.PlayerUnitData.Level >= this.PlayerUnitData.LevelMax) ? Localization.Get("Common_Max_Level") : string.Format(Localization.Get("Common_Now_Level"), this.PlayerUnitData.Level.ToString());
            correctionValue = this.PlayerUnitData.SupportUnitLevelCorrectionPercent;
        }

        this.RefCorrectionData.LevelLabel.text = levelStr;
        // F1 keeps one decimal, so 2.5 shows "2.5" and 0 shows "0.0". A positive value switches
        // the label to a fixed tint built from hex channel bytes divided by 255; zero or less
        // keeps white.
        this.RefCorrectionData.LevelCorrectionLabel.text = string.Format(Localization.Get("Formation_Support_Correction_Percent"), correctionValue.ToString("F1"));
        this.RefCorrectionData.LevelCorrectionLabel.color = (correctionValue > 0.0f ? new Color(0xF7 / 255.0f, 0xAC / 255.0f, 0.0f, 0xFF / 255.0f) : Color.white);
    }

    private void SettingSkillLevelCorrectionData(bool isEmptyUnit)
    {
        // Defaults to the skill-level format with "-" and a correction of 0.
        string skillLevelStr = string.Format(Localization.Get("Formation_Support_Skill_Level_New_Line"), "-");
        float correctionValue = 0;

        if (isEmptyUnit == false)
        {
            // Without an active skill, the dash text remains even for a set unit, but its
            // skill-level correction is still read and shown.
            if (this.PlayerUnitData.ActiveSkill != null)
            {
                // A skill level at or above SkillLevelMax shows the max text instead of the
                // number.
                skillLevelStr = (this.PlayerUnitData.SkillLevel >= this.PlayerUnitData.SkillLevelMax) ? Localization.Get("Formation_Support_Skill_Level_Max_New_Line") : string.Format(Localization.Get("Formation_Support_Skill_Level_New_Line"), this.PlayerUnitData.SkillLevel.ToString());
            }

            correctionValue = this.PlayerUnitData.SupportUnitSkillLevelCorrectionPercent;
        }
        
        this.RefCorrectionData.SkillLevelLabel.text = skillLevelStr;
        this.RefCorrectionData.SkillLevelCorrectionLabel.text = string.Format(Localization.Get("Formation_Support_Correction_Percent"), correctionValue.ToString("F1"));
        // A positive correction uses a second fixed tint, distinct from the level one; otherwise
        // the label stays white.
        this.RefCorrectionData.SkillLevelCorrectionLabel.color = (correctionValue > 0.0f ? new Color(0x06 / 255.0f, 0xE9 / 255.0f, 0xFF / 255.0f, 0xFF / 255.0f) : Color.white);
    }

    private void SelectUnitButtonKeepPress()
    {
        if (this.IsDragging == true)
        {
            this.IsWaitStartButtonPress = false;
            this.WaitCounter = 0.0f;
            this.IsChangingScene = false;

            return;
        }

        UnitButtonKeepPress("SupportFormationScene");
    }

    /// <summary>
    /// Serializable so the correction panel and its four labels are assigned together on the
    /// component.
    /// </summary>
    [Serializable]
    public class CorrectionData
    {
        // Correction
        public GameObject CorrectionDataObj;

        public UILabel LevelLabel;
        public UILabel LevelCorrectionLabel;

        public UILabel SkillLevelLabel;
        public UILabel SkillLevelCorrectionLabel;
    }
    #endregion
}
