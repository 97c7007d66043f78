/*
 * Shows one owned unit as a reinforcement-synthesis material slot. SetUpUnitData fills the level,
 * skill, equipment and limit-break displays and wires press and click handlers. ResetUnitData
 * empties the slot but keeps the click handler, so an empty slot still opens selection. A click
 * configures the material-select UI and moves to UnitSelectScene. A hold longer than
 * DRConstant.KeepPressing, polled in Update, opens the unit detail scene instead.
 */
using UnityEngine;
using DRData;

public class DRSelectSyntheticMaterialUnitData : DRSelectableUnitIconBase
{
    public GameObject RefPlusIconObj;


    void Update()
    {
        // Long-press polling runs before the tweens each frame, so a threshold crossed this frame
        // triggers immediately.
        SelectUnitButtonKeepPress();

        UpdateUnitDataTween();
		UpdateUnitOptionDataTween();
    }

    void OnEnable()
    {
        OnEnableObject();
        
        // 常にユニット所持数を表示する時はイベントの追加をしない
		if (IsEnableHaveUnitCountLabel) { return; }

        // Each += on these static events is undone in OnStartScene under the same flag check.
        DRGlobalCalculateManager.OnUnitLevelTweenStart += this.SettingLevelLabel;
        DRGlobalCalculateManager.OnUnitSubDataTweenStart += this.SettingSubDataLabel;
    }

	void OnStartScene()
	{
        // Mirrors OnEnable by running the base disable step and removing both handlers unless the
        // count label is always shown.
        OnDisableObject();

        // 常にユニット所持数を表示する時はイベントの解除をしない
        if (IsEnableHaveUnitCountLabel) { return; }
        
        DRGlobalCalculateManager.OnUnitLevelTweenStart -= this.SettingLevelLabel;
        DRGlobalCalculateManager.OnUnitSubDataTweenStart -= this.SettingSubDataLabel;
	}
	
	public void SetUpUnitData(DRData.DRDataPlayerUnitInstance unitData)
	{
		PlayerUnitData = unitData;

        // DRDataPlayerUnitInstanceから情報をセットする
        // (アイコン、レベル)
        UnitData.UnitIconTexture.gameObject.SetActive(true);

        // ボタンデータ
        UnitIconButtonDataList.Clear();
        ButtonMessageList.Clear();
        // The handler components must be in the list before the SettingButtonMessage calls below
        // assign their targets.
        ButtonMessageList.AddRange(UnitData.UnitSelectButtonObj.GetComponents<UIButtonMessage>());

        // ユニット情報
        SettingLevelLabel();
        SettingSkillLevelLabel();
        SettingEquipmentIcon();
        SettingLimitBreakIcon(false);

        // ボタン
        this.SettingButtonMessage("OnUnitSelectButtonPress", UIButtonMessage.Trigger.OnPress);
        this.SettingButtonMessage("OnUnitSelectButtonClick", UIButtonMessage.Trigger.OnClick);

        // アイコンセット
        this.SettingIconButton(UnitIconButtonDataList);

        // テクスチャ
        this.SettingUnitAssetBundle(null);

        // The plus icon is hidden once a unit fills the slot.
        if (RefPlusIconObj != null && PlayerUnitData != null)
        {
            RefPlusIconObj.SetActive(false);
        }
	}

    public void ResetUnitData(DRUIMoveSceneStart slideFadeUIData)
    {
        // ボタン
        this.IsWaitStartButtonPress = false;
        this.WaitCounter = 0.0f;
        this.IsChangingScene = false;

        // ユニット情報
        PlayerUnitData = null;

        // シーンフェード
        this.SlideFadeUIData = slideFadeUIData;

        // ユニット情報
        UnitData.UnitIconTexture.gameObject.SetActive(false);
        UnitData.UnitDataLabel.text = string.Empty;
        UnitIconButtonDataList.Clear();
        ButtonMessageList.Clear();
        ButtonMessageList.AddRange(UnitData.UnitSelectButtonObj.GetComponents<UIButtonMessage>());

        // The setters run after PlayerUnitData is nulled, so they refresh from the emptied state.
        SettingLevelLabel();
        SettingSkillLevelLabel();
        SettingEquipmentIcon();
        SettingLimitBreakIcon(false);

        // ボタンデータ
        this.SettingButtonMessage(string.Empty, UIButtonMessage.Trigger.OnPress);
        // Only the press handler is blanked, so an empty slot can still be clicked to choose a
        // material.
        this.SettingButtonMessage("OnUnitSelectButtonClick", UIButtonMessage.Trigger.OnClick);

        // アイコンセット
        this.SettingIconButton(UnitIconButtonDataList);
    }
    
    public void OnUnitSelectButtonPress()
    {
        UnitSelectButtonPress();
    }

    public void OnUnitSelectButtonClick()
    {
        DRUnitSelectUIUtility.SetUpUnitSelectUI(
				DRUnitSelectUIUtility.UITypeID.MaterialUnitSelect,
				DRUnitSelectUIUtility.SelectTypeID.ReinforcedSyntheticMaterial,
				"ReinforcedSyntheticScene",
				"Formation_UnitSelect_Material");
		ChangeScene("UnitSelectScene", SlideFadeUIData);

        UnitSelectButtonClick();
        // Here the sound plays after the scene change is requested, and there is no
        // IsChangingScene check.
        SysGame.Sound.PlaySE("SE_Cmn_Button_Unit", null);

        // ユニット選択画面の縦スクロールバーポジションを強制リセット
        DRTemporaryGameData.PreviousScrollData.SettingScrollValueChange(true, DRTemporaryGameData.PreviousScrollData.ScrollType.UnitDetail);
    }

    public DRDataPlayerUnitInstance GetUnitData()
    {
        return PlayerUnitData;
    }

    // -------------------------------------------
    private void SelectUnitButtonKeepPress()
    {
        // Releasing resets the timer, so only an unbroken hold accumulates time.
        if (!this.IsWaitStartButtonPress) { this.WaitCounter = 0.0f; return; }
            
        this.WaitCounter += Time.deltaTime;
        // The counter must strictly exceed DRConstant.KeepPressing. At 60 fps each frame adds
        // about 0.0167 s.
        if (this.WaitCounter <= DRConstant.KeepPressing) { return; }

		DRCommonUIUtility.ChangeUnitDetailScene("ReinforcedSyntheticScene", this.PlayerUnitData, false);

        // Clearing the wait flag makes the next frames reset the timer and return early, so the
        // detail scene is requested once per hold.
        this.IsWaitStartButtonPress = false;
        this.IsChangingScene = true;
    }
}
