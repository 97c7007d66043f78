/*
 * Drives the popup menu for a unit: a dark backdrop, a button window that scales in and out, and a
 * summary panel with icon, level, skill level, equipment, limit break and sortie markers.
 * IsTweening is set when the open or close tween starts and cleared by the finish methods passed
 * to the tween by name, and every click handler does nothing while it is set. The detail,
 * equipment and formation buttons each store state in DRTemporaryGameData and then change scene.
 * Update keeps the sortie icon's alpha in step with a shared tween value.
 */
using UnityEngine;
using DRData;

/// <summary>
/// DRUnitMenuButtonsWindowクラス.
/// </summary>
public class DRUnitMenuButtonsWindow : MonoBehaviour
{
    [SerializeField]
    private GameObject RefDarkButtonObj;

    [SerializeField]
    private GameObject RefButtonsWindowObj;

    [SerializeField]
    private TweenScale RefButtonsWindowTweenScale;

    [SerializeField]
    private Transform RefArrowTransform;

    [SerializeField]
    private GameObject RefUnitDataObj;
    
    [SerializeField]
    private UnitData RefUnitData;

    [SerializeField]
    private GameObject RefEquipmentButtonObj;

    [SerializeField]
    private GameObject RefUnitFormationButtonObj;

    [System.Serializable]
    public class UnitData
    {
        public UITexture UnitIcon;
        public UILabel DataLabel;
        public UILabel UnitSkillLevelLabel;
        public UISprite EquipSprite;
        public UISprite LimitBreakSprite;
        public UISprite SortieUnitIconSprite;
    }

    /// <summary>
    /// While this is true, every click handler returns at once, so buttons cannot act during the
    /// open or close animation.
    /// </summary>
    private bool IsTweening;
    private DRDataPlayerUnitInstance SelectUnit;
    private bool IsNowSortie;

    private void Update()
    {
        //アイコン演出の更新.
        UpdateIconTween();
    }

    //シーン開始.
    private void OnStartScene()
    {
        // IsTweening is cleared here in case a tween was still running when the previous scene
        // ended.
        IsTweening = false;
        RefDarkButtonObj.SetActive(false);
        RefButtonsWindowObj.SetActive(false);
        RefUnitDataObj.SetActive(false);
    }

    //シーン終了.
    private void OnFinishScene()
    {
        RefDarkButtonObj.SetActive(false);
        RefButtonsWindowObj.SetActive(false);
        RefUnitDataObj.SetActive(false);
    }

    //ユニットメニューウィンドウ.
    public void OpenUnitMenuWindow(DRDataPlayerUnitInstance selectUnit, Texture unitIcon, Vector3 position, bool isNowSortie, bool isIgnoreEquipment, bool isIgnoreFormation)
    {
        SelectUnit = selectUnit;
        IsTweening = true;
        IsNowSortie = isNowSortie;

        // The icon texture comes from the caller, while SettingUnitData fills the labels from
        // SelectUnit, so SelectUnit must be assigned first.
        RefUnitData.UnitIcon.mainTexture = unitIcon;
        SettingUnitData();
        // The arrow follows the tapped icon's horizontal position, and y is reset to 0 with a
        // fixed depth of -20.
        RefArrowTransform.localPosition = new Vector3(position.x, 0f, -20f);

        RefDarkButtonObj.SetActive(true);
        RefButtonsWindowObj.SetActive(true);
        RefUnitDataObj.SetActive(true);

        //演出開始.
        DRCommonUIUtility.PlayTweenScale(RefButtonsWindowTweenScale, new Vector3(0.1f, 0.1f, 0.1f), Vector3.one, gameObject, "OnFinishedWindowOpenTweenScale");

        //選択したユニットのアイコンの横座標にユニットデータのアイコンを追従させる.
        RefUnitDataObj.transform.localPosition = new Vector3(position.x, RefUnitDataObj.transform.localPosition.y, RefUnitDataObj.transform.localPosition.z);

        //装備ボタン.
        if (RefEquipmentButtonObj != null)
        {
            // The first argument is the ignore flag and the second is its negation, so the
            // button's gray-out follows isIgnoreEquipment.
            DRCommonUIUtility.ChangeButtonGrayOut(isIgnoreEquipment, !isIgnoreEquipment, RefEquipmentButtonObj);
        }

        //編成ボタン.
        if (RefUnitFormationButtonObj != null)
        {
            DRCommonUIUtility.ChangeButtonGrayOut(isIgnoreFormation, !isIgnoreFormation, RefUnitFormationButtonObj);
        }
    }
    
    //ユニット詳細ボタンのクリック.
    public void OnUnitDetailButtonClick()
    {
        if (IsTweening == true)
        {
            return;
        }
        
        if (SelectUnit == null)
        {
            return;
        }

        //画面遷移（UnitDetailScene）.
        DRCommonUIUtility.ChangeUnitDetailScene(DRTemporaryGameData.DRSceneNameHistory.NowSceneName, SelectUnit);
    }

    //装備ボタンのクリック.
    public void OnEquipmentButtonClick()
    {
        if (IsTweening == true)
        {
            return;
        }
        
        if (SelectUnit == null)
        {
            return;
        }
        // The target unit is stored first, because the next two calls read it back through
        // FormationEquipmentData.
        DRTemporaryGameData.FormationEquipmentData.SelectAttachEquipTargetUnitData = SelectUnit;
        DRTemporaryGameData.FormationEquipmentData.ResetSelectEquipmentData();
        DRDataManager.Instance.EquipmentManager.CheckedUserEquipments(DRTemporaryGameData.FormationEquipmentData.SelectAttachEquipTargetUnitData.PlayerUnitBase);
        // The equipment list is prepared with FormationTopScene given as a scene name before the
        // scene changes.
        DREquipmentSelectUIUtility.SetUpEquipmentSelectUI(DREquipmentSelectUIUtility.ListTypeID.SelectAttachEquipment, "FormationTopScene", "Formation_EquipmentSelect_Select");
        DRCommonUIUtility.ChangeScene("EquipmentSelectScene");
    }

    //編成ボタンのクリック.
    public void OnFormationButtonClick()
    {
        if (IsTweening == true)
        {
            return;
        }
        
        if (SelectUnit == null)
        {
            return;
        }
        // The unit select screen is set up for a solo party using the current scene name. The
        // synthesis, evolution, reincarnation and sale data are then reset, the unit detail scroll
        // position is reset and the party list is cached, all before the scene change.
        DRUnitSelectUIUtility.SetUpUnitSelectUI(DRUnitSelectUIUtility.UITypeID.PartyUnitSelect, DRUnitSelectUIUtility.SelectTypeID.SoloParty, DRTemporaryGameData.DRSceneNameHistory.NowSceneName, "Formation_UnitSelect_Deck");
        DRTemporaryGameData.ReinforcedSyntheticData.ResetReinforcedSyntheticData();
        DRTemporaryGameData.EvolutionData.ResetEvolutionData();
        DRTemporaryGameData.ReincarnationData.ResetReincarnationData();
        DRTemporaryGameData.SaleUnitData.ResetSaleUnitData();
        DRTemporaryGameData.PreviousScrollData.ResetPreviousScrollData(DRTemporaryGameData.PreviousScrollData.ScrollType.UnitDetail);
        DRTemporaryGameData.SelectPartyUnitData.CachePartyListData();
        DRCommonUIUtility.ChangeScene("UnitSelectScene");
    }

    //ウィンドウクローズボタンのクリック.
    public void OnCloseButtonClick()
    {
        if (IsTweening == true)
        {
            return;
        }
        // The flag is set before the shrink tween starts, so repeated taps on close are ignored
        // until OnFinishedWindowCloseTweenScale runs.
        IsTweening = true;

        //演出終了.
        DRCommonUIUtility.PlayTweenScale(RefButtonsWindowTweenScale, Vector3.one, new Vector3(0.1f, 0.1f, 0.1f), gameObject, "OnFinishedWindowCloseTweenScale");
    }

    //ウィンドウの拡大演出終了.
    private void OnFinishedWindowOpenTweenScale()
    {
        IsTweening = false;
    }

    //ウィンドウの縮小演出終了.
    private void OnFinishedWindowCloseTweenScale()
    {
        // The objects are hidden here and not in OnCloseButtonClick, so the window stays visible
        // while it shrinks.
        IsTweening = false;

        RefDarkButtonObj.SetActive(false);
        RefButtonsWindowObj.SetActive(false);
        RefUnitDataObj.SetActive(false);
    }

    //ユニットデータの設定.
    private void SettingUnitData()
    {
        if (SelectUnit == null)
        {
            return;
        }

        //ユニットレベル.
        if (SelectUnit.Level >= SelectUnit.LevelMax)
        {
            RefUnitData.DataLabel.text = Localization.Get("Common_Max_Level");
            RefUnitData.DataLabel.color = new Color(1f, 1f, 0.6f, 1f);
        }
        else
        {
            RefUnitData.DataLabel.text = string.Format(Localization.Get("Common_Now_Level"), SelectUnit.Level.ToString());
            RefUnitData.DataLabel.color = Color.white;
        }

        //ユニットスキルレベル.
        RefUnitData.UnitSkillLevelLabel.text = string.Format(Localization.Get("Common_Now_Skill_Level"), SelectUnit.SkillLevel.ToString());
        if (SelectUnit.SkillLevel >= SelectUnit.SkillLevelMax)
        {
            RefUnitData.UnitSkillLevelLabel.color = new Color(1f, 1f, 0.6f, 1f);
        }
        else
        {
            RefUnitData.UnitSkillLevelLabel.color = Color.white;
        }

        //装備フラグ
        RefUnitData.EquipSprite.gameObject.SetActive(SelectUnit.UserEquipment != null);

        //限界突破フラグ
        bool isLimitbreak = (SelectUnit.PlayerUnitBase.OverRank > 0) ? true : false;
        DRCommonUIUtility.LimitBreakIcon(RefUnitData.LimitBreakSprite, isLimitbreak, SelectUnit.PlayerUnitBase.OverRank, 10);

        //出撃中のユニットなら、出撃アイコンをアクティブにする
        RefUnitData.SortieUnitIconSprite.gameObject.SetActive(IsNowSortie);
    }

    //アイコン演出の更新.
    protected void UpdateIconTween()
    {
        // The alpha is copied only while the sortie icon is active, so it pulses in step with the
        // shared tween on DRGlobalCalculateManager.
        if (RefUnitData.SortieUnitIconSprite.gameObject.activeSelf)
        {
            RefUnitData.SortieUnitIconSprite.alpha = DRGlobalCalculateManager.Inst.RefUnitDataSyncTweenAlpha.value;
        }
    }
}
