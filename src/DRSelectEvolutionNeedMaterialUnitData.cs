/*
 * Shows one unit that evolution needs as material, together with how many of it the player owns.
 * SetUpUnitData stores the slot's base unit, index, owned count and class flag, then refreshes the
 * texture, count label, colour filter and button handlers. ResetUnitData returns the slot to its
 * empty look. A click leads to the material unit-select scene when the unit is normal-class and
 * the current scene is EvolutionSyntheticScene; otherwise it opens the picture book for the unit.
 * Update polls long presses, advances tweens and keeps the plus icon's alpha in step with a shared
 * tween.
 */
using UnityEngine;
using DRData;

public class DRSelectEvolutionNeedMaterialUnitData : DRSelectableUnitIconBase
{
    public UISprite RefPlusIconSprite;

    /// <summary>
    /// The index is stored at setup and written to EvolutionData on click, so the selection scene
    /// knows which material slot it is filling.
    /// </summary>
    private int Index;      // スクリプトの呼ばれる箇所でまちまちなので作成
    private int HaveUnitCount;
    private bool IsUndiscovered;
    /// <summary>
    /// Decides both whether the plus icon shows and whether long press and material selection are
    /// enabled.
    /// </summary>
    private bool IsNormalClassUnit; //通常のクラスのユニットかどうか


    void Update()
    {
        // Long-press polling is given the current scene name, which becomes the scene to return
        // to.
        this.UnitButtonKeepPress(DRTemporaryGameData.DRSceneNameHistory.NowSceneName);

        UpdateUnitDataTween();
		UpdateUnitOptionDataTween();

        if (RefPlusIconSprite != null && RefPlusIconSprite.gameObject.activeSelf)
        {
            // The alpha is copied from the global tween every frame, so every visible plus icon
            // fades in step.
            RefPlusIconSprite.alpha = DRGlobalCalculateManager.Inst.RefUnitSetIconSyncTweenAlpha.value;
        }
    }

    void OnEnable()
    {
        OnEnableObject();

        // 常にユニット所持数を表示する時はイベントの追加をしない
		if (IsEnableHaveUnitCountLabel) { return; }

        // Each += on these static events must be undone in OnDisable under the same flag check.
        DRGlobalCalculateManager.OnUnitLevelTweenStart += this.SettingLevelLabel;
        DRGlobalCalculateManager.OnUnitSubDataTweenStart += this.SettingSubDataLabel;
    }

	void OnDisable()
	{
        OnDisableObject();

        // 常にユニット所持数を表示する時はイベントの解除をしない
        if (IsEnableHaveUnitCountLabel) { return; }
        
        DRGlobalCalculateManager.OnUnitLevelTweenStart -= this.SettingLevelLabel;
        DRGlobalCalculateManager.OnUnitSubDataTweenStart -= this.SettingSubDataLabel;
	}

    public void SetUpUnitData(DRDataPlayerUnitBase unitData, int index, int haveUnitCount, bool isUseUnit, bool isNormalClassUnit, bool isSetUnitData)
    {
        // IsBaseUnit is set together with PlayerUnitBaseData and cleared with it in ResetUnitData.
        // This slot describes a unit type rather than an owned instance.
        IsBaseUnit = true;
        PlayerUnitBaseData = unitData;
        IsUndiscovered = false;
        Index = index;
        // The owned count is only stored here. SettingUnitDataLabel below renders it.
        HaveUnitCount = haveUnitCount;
        IsNormalClassUnit = isNormalClassUnit;

        // 未発見
        UnitData.NoCardDataObj.SetActive(false);

        // ユニット情報
        UnitData.UnitIconTexture.gameObject.SetActive(!IsUndiscovered);

        if (!IsUndiscovered)
        {
            this.SettingUnitAssetBundle(null);

            if (RefPlusIconSprite != null)
            {
                // The plus icon appears only for normal-class units, which are the same units that
                // open material selection on click.
                RefPlusIconSprite.gameObject.SetActive(IsNormalClassUnit);
            }
        }

        // ユニットの所持数
        this.SettingUnitDataLabel();

        // テクスチャ色フィルター
        DRCommonUIUtility.SwitchTextureColor(UnitData.UnitIconTexture, (!isUseUnit && !IsUndiscovered) || !isSetUnitData);

        // ユニットのクエッションマーク
        UnitData.QuestionIconObj.SetActive(IsUndiscovered);

        // クエッションマークをタッチした時にできる
        UnitData.UnitSelectButtonObj.GetComponent<BoxCollider2D>().enabled = IsUndiscovered ? false : true;

        // This must run after IsNormalClassUnit is assigned, because the handler choice branches
        // on it.
        this.SettingIconButton();
    }

    public void ResetUnitData(DRUIMoveSceneStart slideFadeUIData)
    {
        // 基本ユニット情報
        IsBaseUnit = false;
        PlayerUnitBaseData = null;

        // 所持ユニット情報
        PlayerUnitData = null;
        // Base data and owned data are both cleared, so GetPlayerUnitData returns null after a
        // reset.
        HaveUnitCount = 0;

        // ボタン
        this.IsWaitStartButtonPress = false;
        // Clearing the press state stops a hold begun on the previous unit from firing after the
        // reset.
        this.WaitCounter = 0.0f;
        this.IsChangingScene = false;

        // シーンフェード
        this.SlideFadeUIData = slideFadeUIData;

        // 未発見
        UnitData.NoCardDataObj.gameObject.SetActive(true);

        // ユニット情報
        DRCommonUIUtility.SwitchTextureColor(UnitData.UnitIconTexture, false);
        // The texture is hidden and the label blanked, so NoCardDataObj is the only visible
        // content.
        UnitData.UnitIconTexture.gameObject.SetActive(false);
        UnitData.UnitDataLabel.text = string.Empty;

        // ユニットのクエッションマーク
        UnitData.QuestionIconObj.SetActive(false);        

        // ボタン ボタンデータのクリア
        ResetIconButton();

        if (RefPlusIconSprite != null)
        {
            RefPlusIconSprite.gameObject.SetActive(false);
        }
    }
    
    public void OnUnitSelectButtonPress()
    {
        UnitSelectButtonPress();
    }

    public void OnUnitSelectButtonClick()
    {
    
        SysGame.Sound.PlaySE("SE_Cmn_Button_Unit", null);
        // The sound plays before this check, so a click during a scene change still sounds but
        // does nothing else.
        if (IsChangingScene) { return; }

         // --- 進化素材ユニット選択 起動
        if (IsNormalClassUnit && DRTemporaryGameData.DRSceneNameHistory.NowSceneName == "EvolutionSyntheticScene")
        {
            // ユニット選択シーンの設定 前のシーンに戻るための情報を調整
            DRTemporaryGameData.EvolutionData.SelectEvolutionMaterialUnitTargetIndex = this.Index;
            // The slot index and base ID go into the shared DRTemporaryGameData before the scene
            // change. This is how the slot's identity reaches UnitSelectScene.
            DRTemporaryGameData.EvolutionData.SelectEvolutionMaterialUnitBaseID = this.PlayerUnitBaseData.ID;
            DRUnitSelectUIUtility.SetUpUnitSelectUI(
                DRUnitSelectUIUtility.UITypeID.BaseUnitSelect,
                DRUnitSelectUIUtility.SelectTypeID.EvolutionMaterial,
                "EvolutionSyntheticScene",
                "Formation_UnitSelect_Evolution_Material");

            DRCommonUIUtility.ChangeScene("UnitSelectScene", SlideFadeUIData);
        }
        // ユニット図鑑画面に遷移
        else
        {
            DRCommonUIUtility.ChangePictorialBookScene(DRTemporaryGameData.DRSceneNameHistory.NowSceneName, PlayerUnitBaseData);
        }

        // The base click step runs after either transition has been requested.
        UnitSelectButtonClick();
    }

    public DRDataPlayerUnitInstance GetPlayerUnitData()
    {
        return PlayerUnitData;
    }

    private void SettingIconButton()
    {
        // ボタンデータ
        UnitIconButtonDataList.Clear();
        // Both lists are rebuilt from scratch on each setup, so handlers from a previous unit do
        // not accumulate.
        ButtonMessageList.Clear();

        // ユニットアイコンボタンの追加
        if (IsUndiscovered) // 未発見
        {
            return;
        }

        // The button's UIButtonMessage components are collected before SettingButtonMessage
        // assigns their targets.
        ButtonMessageList.AddRange(UnitData.UnitSelectButtonObj.GetComponents<UIButtonMessage>());
        // 通常クラスのユニットじゃない時はボタン長押しを禁止する
        if (IsNormalClassUnit)
        {
            SettingButtonMessage("OnUnitSelectButtonPress", UIButtonMessage.Trigger.OnPress);
        }
        else
        {
            SettingButtonMessage(string.Empty, UIButtonMessage.Trigger.OnPress);
        }
        // The click handler is wired for every discovered unit. Only the press handler depends on
        // the class.
        SettingButtonMessage("OnUnitSelectButtonClick", UIButtonMessage.Trigger.OnClick);

        this.SettingIconButton(UnitIconButtonDataList);
    }

    private void ResetIconButton()
    {
        UnitIconButtonDataList.Clear();
        ButtonMessageList.Clear();

        // ユニットアイコンボタンの追加
        ButtonMessageList.AddRange(UnitData.UnitSelectButtonObj.GetComponents<UIButtonMessage>());
        // Both triggers are pointed at an empty method name, so the empty slot reacts to neither
        // press nor click.
        SettingButtonMessage(string.Empty, UIButtonMessage.Trigger.OnPress);
        SettingButtonMessage(string.Empty, UIButtonMessage.Trigger.OnClick);

        this.SettingIconButton(UnitIconButtonDataList);

        // The lists are emptied again after the empty handlers are applied, leaving no button data
        // until SetUpUnitData runs.
        UnitIconButtonDataList.Clear();
        ButtonMessageList.Clear();
    }

    private void SettingUnitDataLabel()
    {
        if (!IsUndiscovered)
        {
            // The owned count is passed as text into the localized format string.
            UnitData.UnitDataLabel.text = string.Format(Localization.Get("Formation_Evolution_NeedUnitHaveCount"), HaveUnitCount.ToString());
        }
        else
        {
            UnitData.UnitDataLabel.text = string.Empty;
        }
    }
}
