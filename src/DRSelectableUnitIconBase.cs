/*
 * Shared base for a selectable unit icon. It holds the icon's serialized widgets and one of two
 * data sources: a player-owned unit instance, or a bare unit definition when IsBaseUnit is set.
 * Display and navigation methods pick their source by IsBaseUnit, and the setting methods fill the
 * face texture, level or sort-value label, skill level, equipment and limit-break icons. Button
 * handling is a small state machine: a press arms a counter, UnitButtonKeepPress advances it each
 * call until a long press opens a scene, and a click marks a scene change. Button messages are
 * gathered from the select button object and wired by index to entries added through
 * SettingButtonMessage.
 */
using System;
using UnityEngine;
using DRData;

public class DRSelectableUnitIconBase : MonoBehaviour
{
    //------------------------------
    // 内部構造体
    //------------------------------
    [System.Serializable]
    public struct CardUnitData
    {
        public GameObject NoCardDataObj;

        public UITexture UnitIconTexture;

        public UILabel UnitDataLabel;

        public UILabel UnitSkillLevelLabel;

        public GameObject UnitSelectButtonObj;

        public GameObject UnitSelectFrameObj;

        public GameObject QuestionIconObj;

        public UISprite EquipSprite;

        public UISprite LimitBreakIconSprite;
    }

    //------------------------------
    // Serializeメンバ変数
    //------------------------------
    [SerializeField]
    protected bool IsEnableHaveUnitCountLabel = false;

    [SerializeField]
    protected CardUnitData UnitData;

    //------------------------------
    // protectedメンバ変数
    //------------------------------
    protected DRDataPlayerUnitInstance PlayerUnitData;

    protected DRDataPlayerUnitBase PlayerUnitBaseData;

    protected DRSortButtonManager SortButtonManager = null;

    protected DRUIMoveSceneStart SlideFadeUIData;

    /// <summary>
    /// IsWaitStartButtonPress and WaitCounter together track a press that may become a long press;
    /// the counter only grows while the flag is true.
    /// </summary>
    protected bool IsWaitStartButtonPress = false;
    protected float WaitCounter = 0.0f;

    /// <summary>
    /// Blocks ChangeScene from pushing a second scene once a transition has started; it is cleared
    /// only by OnEnableObject.
    /// </summary>
    protected bool IsChangingScene = false;

    /// <summary>
    /// When true, PlayerUnitBaseData is the source of the icon's data; when false, PlayerUnitData
    /// is.
    /// </summary>
    protected bool IsBaseUnit = false;

    // 内部使用
    protected System.Collections.Generic.List<UIButtonMessage> ButtonMessageList
        = new System.Collections.Generic.List<UIButtonMessage>();

    // 内部使用
    protected System.Collections.Generic.List<DRCommonUIUtility.IconButtonData> UnitIconButtonDataList
        = new System.Collections.Generic.List<DRCommonUIUtility.IconButtonData>();

    // 表示内容に渡す用Int32
    protected Int32 SubDataValue = -1;

    // レベルラベルの色指定
    private Color UnitDataLabelColor = Color.white;

    // レベルラベルに表示する文字列
    private string UnitDataLabelText = string.Empty;

    // レベルラベルに表示する文字の大きさ
    private Int32 UnitDataLabelSize = 20;

    // 進化で消えない効果ある？
    protected bool IsIgnoreRarityEffect = false;

    //------------------------------
    // Unity関係処理
    //------------------------------
    // Use this for initialization
    protected void OnEnableObject()
    {
        // Resets the press and transition state so an icon that is enabled again starts idle and
        // can navigate again.
        IsWaitStartButtonPress = false;
        WaitCounter = 0.0f;

        IsChangingScene = false;
    }

    protected void OnDisableObject()
    {
    }

    // アセットバンドルを用いたアイコンの更新時処理
    protected virtual void SettingUnitAssetBundle(System.Action callbackMethod = null)
    {
        // The instance branch loads the face of the instance's own PlayerUnitBase, so both
        // branches load the same kind of texture into the same widget; callbackMethod is passed
        // through to run when the load finishes.
        if (!IsBaseUnit)
        {
            DRUtility.AsyncLoadAssetBundle(
                DRConstant.DetailedAssetBundleType.TexUnitFace,
                PlayerUnitData.PlayerUnitBase,
                UnitData.UnitIconTexture,
                callbackMethod);
        }
        else
        {
            DRUtility.AsyncLoadAssetBundle(
                DRConstant.DetailedAssetBundleType.TexUnitFace,
                PlayerUnitBaseData,
                UnitData.UnitIconTexture,
                callbackMethod);
        }
    }

    // ボタンが押された時の処理
    protected void UnitSelectButtonPress()
    {
        // Arms the long-press timer from zero so each new press measures its own hold time.
        IsWaitStartButtonPress = true;

        WaitCounter = 0.0f;
    }

    // ボタンが離れた時の処理
    protected void UnitSelectButtonClick()
    {
        IsWaitStartButtonPress = false;

        IsChangingScene = true;
    }

    // ボタンを長押しした時の処理
    protected bool UnitButtonKeepPress(string backSceneName = DRConstant.SCENE_NAME_UNIT_SELECT)
    {
        // An empty icon, or one not being pressed, keeps the counter at zero and never navigates.
        if (!IsWaitStartButtonPress || CheckEmptyUnitData())
        {
            WaitCounter = 0.0f;
            return false;
        }

        // The counter grows by the frame time, so it measures seconds of holding when this is
        // called once per frame; the transition fires on the first call where it strictly exceeds
        // DRConstant.KeepPressing.
        WaitCounter += Time.deltaTime;

        if (!(WaitCounter > DRConstant.KeepPressing))
        {
            return false;
        }

        // A bare definition opens the picture-book page, while an owned instance opens the unit
        // detail scene; backSceneName tells either scene where to return.
        if (IsBaseUnit)
        {
            DRCommonUIUtility.ChangePictorialBookScene(backSceneName, PlayerUnitBaseData);
        }
        else
        {
            DRCommonUIUtility.ChangeUnitDetailScene(backSceneName, PlayerUnitData, false);
        }

        // Disarming the press makes later calls return false at the first check, so the transition
        // is requested only once; true is returned only on that triggering call.
        IsWaitStartButtonPress = false;

        IsChangingScene = true;

        return true;
    }

    // アイコンボタン処理を設定する
    protected void SettingIconButton(System.Collections.Generic.List<DRCommonUIUtility.IconButtonData> buttonData)
    {
        // Pairs button messages with registered entries by index. Every message up to the entry
        // count gets a target, function and trigger; if there are fewer entries, the first surplus
        // message gets only its target before the loop stops.
        for (var i = 0; i < ButtonMessageList.Count; i++ )
        {
            ButtonMessageList[i].target = this.gameObject;

            if (buttonData.Count <= i)
            {
                break;
            }

            ButtonMessageList[i].functionName = buttonData[i].FunctionName;
            ButtonMessageList[i].trigger = buttonData[i].ButtonTrigger;
        }
    }

    // シーン遷移処理
    protected void ChangeScene(string nextSceneName, DRUIMoveSceneStart slideFadeUIData)
    {
        // A transition already in progress makes further calls no-ops, so repeated taps push only
        // one scene.
        if (IsChangingScene)
        {
            return;
        }

        // The slide-fade target must be set before the push so the fade uses this icon's UI data.
        DRFadeUtility.SetSlideFadeTargetData(slideFadeUIData);

        DRSceneTransCtrl.Inst.PushScene(nextSceneName, DRFadeManager.FadeType.SlideFade);

        IsChangingScene = true;
    }

    // ボタンメッセージを登録する
    protected void SettingButtonMessage(
        string functionName,
        UIButtonMessage.Trigger trigger)
    {
        // Entries accumulate in UnitIconButtonDataList in call order, and that order is the index
        // SettingIconButton uses to match them to button messages.
        UnitIconButtonDataList.Add(DRCommonUIUtility.SettingButtonMessageData(
            functionName,
            trigger));
    }

    // レベルラベルの更新時処理
    protected virtual void SettingLevelLabel()
    {
        if (UnitData.UnitDataLabel == null)
        {
            return;
        }

        // The defaults are white text that keeps the label's current alpha, empty text and size
        // 20; the branches below only override them.
        UnitDataLabelColor = new Color(1.0f, 1.0f, 1.0f, UnitData.UnitDataLabel.alpha);

        UnitDataLabelText = string.Empty;

        UnitDataLabelSize = 20;

        // In picture-book selection on the unit select screen the label shows the definition's
        // sort number at size 17; everywhere else it shows the instance level.
        if (DRUnitSelectUIUtility.SelectType == DRUnitSelectUIUtility.SelectTypeID.PictorialBook &&
            DRTemporaryGameData.DRSceneNameHistory.NowSceneName == DRConstant.SCENE_NAME_UNIT_SELECT)
        {
          
            if (PlayerUnitBaseData != null)
            {
                UnitDataLabelText = string.Format(Localization.Get("Formation_Pictorial_No"), PlayerUnitBaseData.SortOrder.ToString());
                UnitDataLabelSize = 17;
            }
        }
        else
        {
            if (PlayerUnitData != null)
            {
                // A level at or above LevelMax shows the max-level text in pale yellow (RGB 1, 1,
                // 0.6); for example level 40 with LevelMax 40 takes this branch, level 39 shows
                // the formatted level in white.
                if (PlayerUnitData.Level >= PlayerUnitData.LevelMax)
                {
                    UnitDataLabelText = Localization.Get("Common_Max_Level");
                    UnitDataLabelColor = new Color(1.0f, 1.0f, 0.6f, UnitData.UnitDataLabel.alpha);
                }
                else
                {
                UnitDataLabelText = string.Format(Localization.Get("Common_Now_Level"), PlayerUnitData.Level.ToString());
                }
            }
        }

        // Each property is written only when it differs, so an unchanged label is left untouched.
        if (UnitData.UnitDataLabel.text != UnitDataLabelText)
        {
            UnitData.UnitDataLabel.text = UnitDataLabelText;
        }

        if (UnitData.UnitDataLabel.color != UnitDataLabelColor)
        {
            UnitData.UnitDataLabel.color = UnitDataLabelColor;
        }

        if (UnitData.UnitDataLabel.fontSize != UnitDataLabelSize)
        {
            UnitData.UnitDataLabel.fontSize = UnitDataLabelSize;
        }
    }

    // レベルラベルを更新する　（ソート結果からDataValueを拾ってくる）
    protected virtual void SettingSubDataLabel()
    {
        if (SortButtonManager == null)
        {
            return;
        }

        // The same mode test as SettingLevelLabel chooses which data source must exist; a missing
        // source forces SubDataValue to -1 so the method stops below.
        if (DRUnitSelectUIUtility.SelectType == DRUnitSelectUIUtility.SelectTypeID.PictorialBook &&
            DRTemporaryGameData.DRSceneNameHistory.NowSceneName == DRConstant.SCENE_NAME_UNIT_SELECT)
        {
            if( PlayerUnitBaseData == null)
            {
                SubDataValue = -1;
            }
        }
        else
        {
            if (PlayerUnitData == null)
            {
                SubDataValue = -1;
            }
        }

        // A negative value leaves the label exactly as it was.
        if (SubDataValue < 0)
        {
            return;
        }

        UILabel labelDest = UnitData.UnitDataLabel;

        // 希少度でのソートの場合は、非表示
        if(DRSortUtility.SortTypeID.Rarity == SortButtonManager.NowSortType)
        {
            labelDest.gameObject.SetActive(false);

            labelDest.text = string.Empty; 
            return;
        }

        // Any other sort shows the raw value in green at size 20, keeping the label's current
        // alpha.
        labelDest.text = SubDataValue.ToString();

        labelDest.color = new Color(0.25490198f, 1.0f, 0.0f, labelDest.alpha);

        labelDest.fontSize = 20;
    }

    // 当社比テキスト表示ラベルの更新時処理
    protected virtual void UpdateUnitDataTween()
    {
        // Icons that show the owned-unit count skip the alpha sync entirely, as do icons with no
        // global calculate manager or no sort manager.
        if (IsEnableHaveUnitCountLabel)
        {
            return;
        }

        if (DRGlobalCalculateManager.Inst == null)
        {
            return;
        }

        if (SortButtonManager == null)
        {
            return;
        }

        // 演算値を拾っているならソートのアルファを合わせる
        if (SubDataValue >= 0)
        {
            UnitData.UnitDataLabel.alpha = DRGlobalCalculateManager.Inst.RefUnitDataSyncTweenAlpha.value;
        }
        else
        {
            UnitData.UnitDataLabel.alpha = 1.0f;
        }
    }

    // 当社比テキスト表示ラベルの更新時処理
    protected virtual void UpdateUnitOptionDataTween()
    {
    }

    // 該当カードの情報が空かどうか
    protected bool CheckEmptyUnitData()
    {
        bool isEmpty = false;

        // Emptiness is judged only on the source selected by IsBaseUnit, so an instance icon with
        // a definition set still counts as empty.
        if (IsBaseUnit)
        {
            isEmpty = (PlayerUnitBaseData == null);
        }
        else
        {
            isEmpty = (PlayerUnitData == null);
        }

        return isEmpty;
    }

    // 基盤クラスのUnitSelectButtonを検索して共通処理で扱えるように
    protected void ResetUnitButtonMessage()
    {
        // The list is rebuilt from scratch, so calling this again does not duplicate messages.
        ButtonMessageList.Clear();

        // All UIButtonMessage components on the select button object are collected; with no button
        // object the list stays empty.
        UIButtonMessage[] referenceObj = (UnitData.UnitSelectButtonObj != null) ?
            UnitData.UnitSelectButtonObj.GetComponents<UIButtonMessage>() : null;

        if (referenceObj != null)
        {
            ButtonMessageList.AddRange(referenceObj);
        }
    }

    // スキルレベルのラベルの更新時処理
    protected void SettingSkillLevelLabel()
    {
        // ラベルの設定がない場合はスルーする
        if (UnitData.UnitSkillLevelLabel == null)
        {
            return;
        }

        // スキルを持っていない場合は空で表示しておく
        if (PlayerUnitData == null ||
            PlayerUnitData.ActiveSkill == null)
        {
            // A unit with no active skill, or no unit, shows a blank skill label rather than a
            // level.
            UnitData.UnitSkillLevelLabel.text = string.Empty;
            return;
        }

        UnitData.UnitSkillLevelLabel.text = string.Format(Localization.Get("Common_Now_Skill_Level"), PlayerUnitData.SkillLevel.ToString());

        // 最大なら黄色にしておく
        if (PlayerUnitData.SkillLevel >= PlayerUnitData.SkillLevelMax)
        {
            UnitData.UnitSkillLevelLabel.color = new Color(1.0f, 1.0f, 0.6f, UnitData.UnitSkillLevelLabel.alpha);
        }
        else
        {
            UnitData.UnitSkillLevelLabel.color = new Color(1.0f, 1.0f, 1.0f, UnitData.UnitSkillLevelLabel.alpha);
        }
    }

    protected void SettingEquipmentIcon()
    {
        // アイコンがセットされていない場合は何もしない
        if (UnitData.EquipSprite == null)
        {
            return;
        }

        var isOn = false;
        // The equipment marker is shown only outside the picture-book UI type and only for an
        // owned instance that has equipment; every other case hides it.
        if (DRUnitSelectUIUtility.UIType != DRUnitSelectUIUtility.UITypeID.PictorialBook &&
            PlayerUnitData != null &&
            PlayerUnitData.UserEquipment != null)
        {
            isOn = true;
        }

        UnitData.EquipSprite.gameObject.SetActive(isOn);
    }

    protected void SettingLimitBreakIcon(bool isForceDisable = false)
    {
        // アイコンがセットされていない場合は何もしない
        if (UnitData.LimitBreakIconSprite == null)
        {
            return;
        }

        var isOn = false;
        var number = 0;

        if (IsBaseUnit)
        {
            // The icon is on when the unit's OverRank is above zero, and that rank is the number
            // shown; for example OverRank 2 gives on with 2, and OverRank 0 or no data gives off
            // with 0.
            isOn = (PlayerUnitBaseData != null && PlayerUnitBaseData.OverRank > 0);
            number = (PlayerUnitBaseData != null ? PlayerUnitBaseData.OverRank : 0);
        }
        else
        {
            isOn = (PlayerUnitData != null && PlayerUnitData.PlayerUnitBase.OverRank > 0);
            number = (PlayerUnitData != null ? PlayerUnitData.PlayerUnitBase.OverRank : 0);
        }

        // isForceDisable only hides the icon; the rank number is still passed along.
        if (isOn && isForceDisable)
        {
            isOn = false;
        }

        DRCommonUIUtility.LimitBreakIcon(
            UnitData.LimitBreakIconSprite,
            isOn,
            number);
    }
}
