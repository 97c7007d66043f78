/*
 * Shows the unit picked as the evolution base on the evolution, evolution-synthesis and
 * limit-break screens. It builds that unit's icon, button targets and stat labels from the shared
 * evolution temp data. InitializeEvolutionBaseUnit must run before the click handler and
 * GetUnitData, since both read the PlayerUnitData it assigns. Each frame it advances the inherited
 * long-press handling and label tweens. While enabled, it listens to the global level and sub-data
 * tween events unless the owned-count label mode is on.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 進化・進化合成・限界突破画面での選択中ユニット描画を制御するクラス
/// </summary>
public class DREvolutionBaseUnitDataWindow : DRSelectableUnitIconBase
{
    /// <summary>
    /// Serializable so the stat labels can be wired in the inspector; each field stays null until
    /// then.
    /// </summary>
    [Serializable]
    public class SettingUnitData
    {
        public UILabel LevelLabel = null;       // レベルのラベル.
        public UILabel HpLabel = null;          // HPのラベル.
        public UILabel AttackPowerLabel = null; // 攻撃力のラベル.
        public UILabel RecoveryLabel = null;    // 回復力のラベル.
        public UILabel CostLabel = null;        // コストのラベル.
    }

    /// <summary> ユニット情報 </summary>
    public SettingUnitData UnitParameterData;

    /// <summary>
    /// 毎フレーム処理
    /// </summary>
    private void Update()
    {
        UnitButtonKeepPress("UnitSelectScene");
        UpdateUnitDataTween();
        UpdateUnitOptionDataTween();
    }

    /// <summary>
    ///  有効化
    /// </summary>
    private void OnEnable()
    {
        OnEnableObject();

        if (IsEnableHaveUnitCountLabel == true) return;
        // Subscribed only outside the owned-count label mode. OnDisable checks the same flag, so
        // each add is matched by a remove and no handler outlives the object.
        DRGlobalCalculateManager.OnUnitLevelTweenStart += this.SettingLevelLabel;
        DRGlobalCalculateManager.OnUnitSubDataTweenStart += this.SettingSubDataLabel;
    }

    private void OnDisable()
    {
        OnDisableObject();

        if (IsEnableHaveUnitCountLabel == true) return;
        DRGlobalCalculateManager.OnUnitLevelTweenStart -= this.SettingLevelLabel;
        DRGlobalCalculateManager.OnUnitSubDataTweenStart -= this.SettingSubDataLabel;
    }

    /// <summary>
    /// 進化シーン進化先基本状態ユニットデータの初期化を行う。
    /// </summary>
    public void InitializeEvolutionBaseUnit()
    {
        IsBaseUnit = false;
        PlayerUnitData = DRTemporaryGameData.EvolutionData.SelectEvolutionBaseUnitData;
        UnitData.UnitIconTexture.gameObject.SetActive(true);
        // Both lists are cleared before refilling, so calling this again does not stack duplicate
        // entries.
        UnitIconButtonDataList.Clear();

        ButtonMessageList.Clear();
        // Collects every UIButtonMessage on the select button. The two SettingButtonMessage calls
        // below then give the press trigger an empty target and the click trigger this class's
        // click handler.
        ButtonMessageList.AddRange(UnitData.UnitSelectButtonObj.GetComponents<UIButtonMessage>());

        SettingSkillLevelLabel();
        SettingButtonMessage(string.Empty, UIButtonMessage.Trigger.OnPress);
        SettingButtonMessage("OnUnitSelectButtonClick", UIButtonMessage.Trigger.OnClick);
        SettingIconButton(UnitIconButtonDataList);
        SettingLimitBreakIcon(false);
        base.SettingUnitAssetBundle(null);

        // ユニットパラメータデータの設定
        UnitParameterData.LevelLabel.text = PlayerUnitData.Level.ToString();
        // The labels show the stored stats as plain integers, e.g. Level 30 becomes "30".
        UnitParameterData.HpLabel.text = PlayerUnitData.HP.ToString();
        UnitParameterData.AttackPowerLabel.text = PlayerUnitData.Attack.ToString();
        UnitParameterData.RecoveryLabel.text = PlayerUnitData.Recovery.ToString();
        UnitParameterData.CostLabel.text = PlayerUnitData.Cost.ToString();
    }

    /// <summary>
    /// ユニット選択ボタン押下時の挙動。
    /// </summary>
    /// <remarks>
    /// インスペクタエディタから呼ばれる想定
    /// </remarks>
    public void OnUnitSelectButtonPress()
    {
        UnitSelectButtonPress();
    }

    /// <summary>
    /// ユニット選択ボタン押下時の挙動。
    /// </summary>
    /// <remarks>
    /// インスペクタエディタから呼ばれる想定
    /// </remarks>
    public void OnUnitSelectButtonClick()
    {
        SysGame.Sound.PlaySE("SE_Cmn_Button_Unit", null);
        // Passes the current scene name along with the unit, then lets the base class finish its
        // own click handling.
        DRCommonUIUtility.ChangeUnitDetailScene(DRTemporaryGameData.DRSceneNameHistory.NowSceneName, PlayerUnitData, false);
        UnitSelectButtonClick();
    }

    /// <summary>
    /// ユニットの情報を取得
    /// </summary>
    public DRData.DRDataPlayerUnitInstance GetUnitData()
    {
        return PlayerUnitData;
    }
}
