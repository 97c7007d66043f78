/*
 * Shows one parent unit icon on the support formation screen with its short cost, and opens the
 * unit detail scene on click unless the slot is empty. SetUpUnitData binds the unit and fills the
 * labels and buttons. InitializeDetailData then uses the empty check to decide whether the icon
 * and the click are live. CalculateUnitCorrection is called separately with a multiplier and a
 * percent; it scales the unit's HP and recovery and writes both the totals and the gains into the
 * CorrectionData labels.
 */
#region Using Directives

using System;

using UnityEngine;

#endregion

public class DRSupportParentUnitData : DRSelectableUnitIconBase
{
    #region Public Vars

    public UILabel RefCostLabel;
    public CorrectionData RefCorrectionData;

    #endregion

    #region Private Vars

    private bool IsDragging;
    /// <summary>
    /// Set by InitializeDetailData to the empty-slot result, so an empty icon ignores clicks.
    /// </summary>
    private bool IsIgnoreButton;
    
    #endregion

    #region Unity Functions

    private void Update()
    {
        UpdateUnitDataTween();
        UpdateUnitOptionDataTween();
    }

    private void OnEnable()
    {
        OnEnableObject();

        // central で更新する場合は skip する。
        if (this.IsEnableHaveUnitCountLabel == true)
        {
            return;
        }

        // Removal in OnDisable uses the same flag check, which keeps the add and the remove paired
        // while the flag does not change.
        DRGlobalCalculateManager.OnUnitLevelTweenStart += SettingLevelLabel;
        DRGlobalCalculateManager.OnUnitSubDataTweenStart += SettingSubDataLabel;
    }

    private void OnDisable()
    {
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

    public void SetUpUnitData(
        DRData.DRDataPlayerUnitInstance unitData,
        DRUIMoveSceneStart slideFadeUIData)
    {
        this.PlayerUnitData = unitData;
        this.SlideFadeUIData = slideFadeUIData;

        // Turned on first; InitializeDetailData hides it again when the slot is empty.
        this.UnitData.UnitIconTexture.gameObject.SetActive(true);

        this.UnitIconButtonDataList.Clear();
        ResetUnitButtonMessage();

        SettingLevelLabel();
        SettingSkillLevelLabel();
        SettingEquipmentIcon();
        SettingLimitBreakIcon(false);
        
        bool isEmptyUnit = (this.PlayerUnitData == null);

        // Uses the base Cost, not TotalCost. A null unit leaves the label blank rather than
        // showing 0.
        int cost = (!isEmptyUnit ? this.PlayerUnitData.Cost : 0);
        this.RefCostLabel.text = (!isEmptyUnit ? string.Format(Localization.Get("Formation_Cost_Short"), cost.ToString()) : string.Empty);

        // Only a click message is registered; this icon has no press handler.
        SettingButtonMessage("OnUnitSelectButtonClick", UIButtonMessage.Trigger.OnClick);

        SettingIconButton(this.UnitIconButtonDataList);

        // Runs last, so its visibility and IsIgnoreButton choices override the earlier setup.
        InitializeDetailData();
    }

    // サポートユニットを選択画面に飛ばす
    public void OnUnitSelectButtonClick()
    {
        if (this.IsIgnoreButton == false)
        {
            DRCommonUIUtility.ChangeUnitDetailScene("SupportFormationScene", this.PlayerUnitData, false);
        }

        UnitSelectButtonClick();
    }

    /// <summary>
    /// パーティ補正を計算する
    /// </summary>
    public void CalculateUnitCorrection(decimal correctionValue, float percentValue)
    {
        int correctionHp = 0;
        int correctionRecovery = 0;

        // Multiplying int by decimal is exact, and the int cast truncates toward zero. For
        // example, HP 1000 at 1.15 gives 1150, and recovery 333 gives 382 (from 382.95). A result
        // outside the int range throws OverflowException. PlayerUnitData must not be null here.
        correctionHp = (int)(this.PlayerUnitData.HP * correctionValue);
        correctionRecovery = (int)(this.PlayerUnitData.Recovery * correctionValue);

        // Gains are the totals minus the base values, for example 1150 - 1000 = 150 and 382 - 333
        // = 49. A multiplier below 1 gives negative gains.
        int addHp = correctionHp - this.PlayerUnitData.HP;
        int addRecovery = correctionRecovery - this.PlayerUnitData.Recovery;

        SettingCorrectionData(correctionHp, addHp, correctionRecovery, addRecovery, percentValue);
    }

    private void InitializeDetailData()
    {
        bool isEmptyUnit = CheckEmptyUnitData();
        this.IsIgnoreButton = isEmptyUnit;
        this.UnitData.UnitIconTexture.gameObject.SetActive(!(isEmptyUnit == true));

        // アセットバンドルを設定する
        if (isEmptyUnit == false)
        {
            SettingUnitAssetBundle(null);
        }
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
    
    private void SettingCorrectionData(int correctionHp, int addHp, int correctionRecovery, int addRecovery, float percent)
    {
        // Totals are written as plain numbers. Gains go through the Common_Correction format, and
        // the percent goes through Formation_Support_Correction_Percent using the float's default
        // ToString.
        this.RefCorrectionData.HpValueLabel.text = correctionHp.ToString();
        this.RefCorrectionData.HpCorrectionValueLabel.text = string.Format(Localization.Get("Common_Correction"), addHp.ToString());

        this.RefCorrectionData.RecoveryValueLabel.text = correctionRecovery.ToString();
        this.RefCorrectionData.RecoveryCorrectionValueLabel.text = string.Format(Localization.Get("Common_Correction"), addRecovery.ToString());
        
        this.RefCorrectionData.PercentValueLabel.text = string.Format(Localization.Get("Formation_Support_Correction_Percent"), percent.ToString());
    }

    /// <summary>
    /// Serializable so the five labels can be assigned as one group on the component.
    /// </summary>
    [Serializable]
    public class CorrectionData
    {
        public UILabel HpValueLabel;
        public UILabel HpCorrectionValueLabel;

        public UILabel RecoveryValueLabel;
        public UILabel RecoveryCorrectionValueLabel;

        public UILabel PercentValueLabel;
    }

    #endregion
}
