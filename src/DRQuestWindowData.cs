/*
 * Fills the quest detail window from the globally selected quest
 * (DRTemporaryGameData.DRQuestSelectData.SelectQuestData), the party and the selected helper, and
 * reacts to its buttons. Initialize first tries the chain of first-time caution popups, then sets
 * up the three condition buttons. The buttons must be set up before the quest name is positioned,
 * because that position depends on whether two of them are active. RefreshPartyWindowData writes
 * the skill texts and the total cost, then starts horizontal scrolling for descriptions wider than
 * their panel. The scrolling alternates slow and fast tween passes: each pass names the other as
 * its finish callback. IsLeaderSkillAllTextWindowTween blocks clicks on the full-text window while
 * its open or close tween runs.
 */
using System;
using UnityEngine;
using DRData;

/// <summary>
/// DRQuestWindowData.
/// </summary>
public class DRQuestWindowData : MonoBehaviour
{
    /// <summary>
    /// Groups the main window labels that Initialize and RefreshPartyWindowData write to; it is
    /// Serializable so Unity can assign the references in the Inspector.
    /// </summary>
    [Serializable]
    /// <summary>
    /// パーティーデータクラス.
    /// </summary>
    public class PartyWindowData
    {
        /// <summary>
        /// クエスト名ラベル.
        /// </summary>
        public UILabel QuestNameLabel;

        /// <summary>
        /// クエストクリア回数ラベル.
        /// </summary>
        public UILabel QuestClearNumLabel;

        /// <summary>
        /// パーティーのコストラベル.
        /// </summary>
        public UILabel PartyCostLabel;

        /// <summary>
        /// リーダースキル名ラベル.
        /// </summary>
        public UILabel LeaderSkillNameLabel;

        /// <summary>
        /// リーダースキル説明文ラベル.
        /// </summary>
        public UILabel LeaderSkillDescriptionLabel;

        /// <summary>
        /// ヘルパーのスキル名ラベル.
        /// </summary>
        public UILabel HelperSkillNameLabel;

        /// <summary>
        /// ヘルパーのスキル説明文ラベル.
        /// </summary>
        public UILabel HelperSkillDescriptionLabel;
    }

    /// <summary>
    /// Describes one scrolling description: the tween moves the label, and the panel's clip width
    /// (baseClipRegion.z) decides whether scrolling is needed at all. Two instances are used, one
    /// for the party leader and one for the helper.
    /// </summary>
    [Serializable]
    /// <summary>
    /// リーダースキルスクロールデータクラス.
    /// </summary>
    public class LeaderSkillScrollData
    {
        /// <summary>
        /// スクロールさせるリーダースキル説明文ラベル.
        /// </summary>
        public UILabel DescriptionLabel;

        /// <summary>
        /// スクロール使用tween.
        /// </summary>
        public TweenPosition ScrollTweenPosition;

        /// <summary>
        /// リーダースキルの説明文の表示範囲.
        /// </summary>
        public UIPanel Panel;
    }

    /// <summary>
    /// Holds the full-text skill window. The dark button and the window are shown and hidden
    /// together, and the scale tween grows or shrinks the window between zero and one.
    /// </summary>
    [Serializable]
    /// <summary>
    /// リーダースキル全文表示ウィンドウクラス.
    /// </summary>
    public class AllTextWindowData
    {
        /// <summary>
        /// ダークボタン.
        /// </summary>
        public GameObject DarkButtonObj;

        /// <summary>
        /// 全文表示ウィンドウ.
        /// </summary>
        public GameObject WindowObj;

        /// <summary>
        /// ウィンドウ開閉アニメ.
        /// </summary>
        public TweenScale WindowTweenScale;

        /// <summary>
        /// リーダースキル名ラベル.
        /// </summary>
        public UILabel LeaderSkillNameLabel;

        /// <summary>
        /// リーダースキル説明文ラベル.
        /// </summary>
        public UILabel LeaderSkillDescriptionLabel;

        /// <summary>
        /// ヘルパースキル名ラベル.
        /// </summary>
        public UILabel HelperSkillNameLabel;

        /// <summary>
        /// ヘルパースキル説明文ラベル.
        /// </summary>
        public UILabel HelperSkillDescriptionLabel;
    }

    /// <summary>
    /// Holds one condition button and the popup prefab it opens. The sprite and the check icon
    /// switch between a done look and a not-done look.
    /// </summary>
    [Serializable]
    /// <summary>
    /// ボタンデータ.
    /// </summary>
    public class ButtonData
    {
        /// <summary>
        /// PopUpオブジェクト.
        /// </summary>
        public GameObject PopUpObj;

        /// <summary>
        /// ボタンオブジェクト.
        /// </summary>
        public GameObject ButtonObj;

        /// <summary>
        /// ボタンスプライト.
        /// </summary>
        public UISprite ButtonSprite;

        /// <summary>
        /// チェックアイコンスプライト.
        /// </summary>
        public UISprite CheckIconSprite;
    }

    /// <summary>
    /// パーティーウィンドウデータ.
    /// </summary>
    public PartyWindowData RefPartyWindowData;

    /// <summary>
    /// 特殊クリア条件データ.
    /// </summary>
    public ButtonData RefSpecialClearConditionData;

    /// <summary>
    /// ステージクリア報酬条件データ.
    /// </summary>
    public ButtonData RefClearCountRewardConditionData;

    /// <summary>
    /// 出撃条件データ.
    /// </summary>
    public ButtonData RefSortieConditionData;

    /// <summary>
    /// リーダースキルスクロールデータ.
    /// </summary>
    public LeaderSkillScrollData RefLeaderSkillScrollData;

    /// <summary>
    /// ヘルパースキルスクロールデータ.
    /// </summary>
    public LeaderSkillScrollData RefHelperLeaderSkillScrollData;

    /// <summary>
    /// リーダースキル全文表示ウィンドウ.
    /// </summary>
    public AllTextWindowData RefAllTextWindowData;

    /// <summary>
    /// リーダースキルウィンドウ開閉ON.
    /// </summary>
    private bool IsLeaderSkillAllTextWindowTween = false;

    /// <summary>
    /// 開始シーンしたときに呼び出されます.
    /// </summary>
    private void OnStartScene()
    {
        // 開始シーン時にウィンドウウェイト解除.
        this.IsLeaderSkillAllTextWindowTween = false;

        // Clearing the flag and hiding both objects together keeps them in step, so the open
        // button works again and no leftover window is shown.
        this.RefAllTextWindowData.DarkButtonObj.SetActive(false);
        this.RefAllTextWindowData.WindowObj.SetActive(false);
    }

    /// <summary>
    /// 終了シーンしたときに呼び出されます.
    /// </summary>
    private void OnFinishScene()
    {
        // Hides the full-text window at once, without its tween; the flag is not reset here, since
        // OnStartScene does that.
        this.RefAllTextWindowData.DarkButtonObj.SetActive(false);
        this.RefAllTextWindowData.WindowObj.SetActive(false);
    }

    /// <summary>
    /// 初期化.
    /// </summary>
    /// <param name="spriteName">背景スプライト名.</param>
    public void Initialize(string spriteName)
    {
        // At most one first-time caution popup is created here; the next kind is queued from the
        // close callback of the one shown. For example, for a Technical quest that also raises
        // enemy levels, the technical caution appears, and closing it tries the fierce-battle
        // caution.
        bool isCreate;

        // 技巧戦フラグON
        isCreate = CreateFirstTechnicalQuestPopUp();
        // Each later kind is tried only when the previous kind does not apply or was already
        // shown, that is, when CreateCautionPopUp or its check returned false.
        if (isCreate == false) {
            // 血戦フラグON
            isCreate = CreateFirstFierceBattleQuestPopUp();
        }
        if (isCreate == false) {
            // スペシャルポイントフラグON
            isCreate = CreateFirstSpecialPointQuestPopUp();
        }
        if (isCreate == false) {
            // 継続不可フラグON
            CreateFirstImpossibleContinueQuestPopUp();
        }

        // 特殊クリア条件の設定.
        this.SetUpSpecialClearCondition();

        // ステージクリア回数.
        this.SetUpClearNum();

        // 出撃条件の設定.
        this.SetUpSortieConditionsData();

        // クエスト名.
        this.RefPartyWindowData.QuestNameLabel.text = DRTemporaryGameData.DRQuestSelectData.SelectQuestData.Name;

        // クエスト名の高さ.
        this.RefPartyWindowData.QuestNameLabel.transform.localPosition =
            (this.RefSpecialClearConditionData.ButtonObj.activeSelf == false &&
            this.RefClearCountRewardConditionData.ButtonObj.activeSelf == false) ? new Vector3(-122f, 0f, -50f) : new Vector3(-122f, 14f, -50f);

        // クエストクリア回数.
        this.RefPartyWindowData.QuestClearNumLabel.text = DRTemporaryGameData.DRQuestSelectData.SelectQuestData.ClearCount.ToString();
    }

    /// <summary>
    /// パーティーウィンドウデータのリフレッシュ.
    /// </summary>
    /// <param name="party">編成されてるパーティー.</param>
    public void RefreshPartyWindowData(DRDataParty party)
    {
        // パーティ情報が無い
        if (party == null) {
            // Returns before touching anything, so every label keeps the text from the last party
            // that was shown.
            return;
        }

        // リーダースキル名.
        this.RefPartyWindowData.LeaderSkillNameLabel.text =
            (party.PlayerUnitList[0] != null && party.PlayerUnitList[0].LeaderSkill != null) ?
            party.PlayerUnitList[0].LeaderSkill.Name : Localization.Get("Common_None");

        // リーダースキル説明文.
        this.RefPartyWindowData.LeaderSkillDescriptionLabel.text =
            (party.PlayerUnitList[0] != null && party.PlayerUnitList[0].LeaderSkill != null) ?
            party.PlayerUnitList[0].LeaderSkill.Description.Replace("\\n", " ") : string.Empty;

        // リーダースキル全文ウィンドウ.
        // リーダースキル名ラベル.
        this.RefAllTextWindowData.LeaderSkillNameLabel.text = (party.PlayerUnitList[0] != null && party.PlayerUnitList[0].LeaderSkill != null) ?
            party.PlayerUnitList[0].LeaderSkill.Name : Localization.Get("Common_None");

        // リーダースキル説明文ラベル.
        this.RefAllTextWindowData.LeaderSkillDescriptionLabel.text = (party.PlayerUnitList[0] != null && party.PlayerUnitList[0].LeaderSkill != null) ?
            party.PlayerUnitList[0].LeaderSkill.Description.Replace("\\n", "\n") : string.Empty;

        // 説明文の初期化.
        this.RefLeaderSkillScrollData.DescriptionLabel.gameObject.transform.localPosition = new Vector3(0f, 0f, -50f);
        // The tween is stopped and the label is put back at x 0 before it is measured, so a scroll
        // left over from the previous party does not keep running with its old values.
        this.RefLeaderSkillScrollData.ScrollTweenPosition.enabled = false;

        // Scrolling starts only when the label is at least as wide as the clip region. For
        // example, with a clip width of 500, a label 700 wide scrolls and a label 400 wide stays
        // still.
        if (this.RefLeaderSkillScrollData.DescriptionLabel.width >= this.RefLeaderSkillScrollData.Panel.baseClipRegion.z) {
            // Starts with the slow pass. Its finish callback starts the fast pass, whose own
            // callback starts the slow pass again.
            this.SlowTweenMoveLeaderSkillDescriptionLable();
        }

        // The helper labels are written only when a helper is selected; with no helper they keep
        // their previous text.
        if (DRTemporaryGameData.DRHelperSelectData.SelectPlayerUnitData != null) {
            // ヘルパーのスキル名.
            this.RefPartyWindowData.HelperSkillNameLabel.text =
                (DRTemporaryGameData.DRHelperSelectData.SelectPlayerUnitData.LeaderSkill != null) ?
                DRTemporaryGameData.DRHelperSelectData.SelectPlayerUnitData.LeaderSkill.Name : Localization.Get("Common_None");
            // ヘルパーのスキル説明文.
            this.RefPartyWindowData.HelperSkillDescriptionLabel.text =
                (DRTemporaryGameData.DRHelperSelectData.SelectPlayerUnitData.LeaderSkill != null) ?
                DRTemporaryGameData.DRHelperSelectData.SelectPlayerUnitData.LeaderSkill.Description.Replace("\\n", " ") : string.Empty;

            // リーダースキル全文ウィンドウ.
            // リーダースキル名ラベル.
            this.RefAllTextWindowData.HelperSkillNameLabel.text = (DRTemporaryGameData.DRHelperSelectData.SelectPlayerUnitData.LeaderSkill != null) ?
                DRTemporaryGameData.DRHelperSelectData.SelectPlayerUnitData.LeaderSkill.Name : Localization.Get("Common_None");

            // リーダースキル説明文ラベル.
            this.RefAllTextWindowData.HelperSkillDescriptionLabel.text = (DRTemporaryGameData.DRHelperSelectData.SelectPlayerUnitData.LeaderSkill != null) ?
                DRTemporaryGameData.DRHelperSelectData.SelectPlayerUnitData.LeaderSkill.Description.Replace("\\n", "\n") : string.Empty;

            // 説明文の初期化.
            this.RefHelperLeaderSkillScrollData.DescriptionLabel.gameObject.transform.localPosition = new Vector3(0f, 0f, -50f);
            // The helper scroll is reset the same way as the leader scroll, so an old helper's
            // tween does not keep running.
            this.RefHelperLeaderSkillScrollData.ScrollTweenPosition.enabled = false;

            // Uses the same width test as the leader description, against the helper's own panel.
            if (this.RefHelperLeaderSkillScrollData.DescriptionLabel.width >= this.RefHelperLeaderSkillScrollData.Panel.baseClipRegion.z) {
                this.SlowTweenMoveHelperLeaderSkillDescriptionLable();
            }
        }

        // パーティーコスト.
        int cost = 0;

        // SupportSlots is indexed with the same i as PlayerUnitList, so it needs at least as many
        // entries. For example, units costing 10 and 12, one released support costing 3 and a
        // helper costing 8 give 10 + 12 + 3 + 8 = 33.
        for (int i = 0; i < party.PlayerUnitList.Count; i++) {
            // An empty unit slot adds 0 but its support slots are still counted.
            cost += (party.PlayerUnitList[i] != null) ? party.PlayerUnitList[i].TotalCost : 0;

            for (int j = 0; j < party.SupportSlots[i].Count; j++) {
                // Locked support slots and released slots with no unit add nothing; a support unit
                // contributes its Cost, not a TotalCost.
                cost += ((party.SupportSlots[i][j].IsReleased == true) && (party.SupportSlots[i][j].DBData.PlayerUnit != null)) ?
                    party.SupportSlots[i][j].DBData.PlayerUnit.Cost : 0;
            }
        }

        // ヘルパーのコスト加算.
        if (DRTemporaryGameData.DRHelperSelectData.SelectPlayerUnitData != null) {
            // The helper is counted with TotalCost, the same field used for party units.
            cost += DRTemporaryGameData.DRHelperSelectData.SelectPlayerUnitData.TotalCost;
        }

        // The total is passed as the only argument to the localized format pattern.
        this.RefPartyWindowData.PartyCostLabel.text = string.Format(Localization.Get("Formation_TotalCost_Value"), cost.ToString());
    }

    /// <summary>
    /// 特殊クリア条件ボタンクリック時に呼ばれるメソッド.
    /// </summary>
    public void OnSpecialClearConditionButtonClick()
    {
        // The popup prefab is instantiated under this object, and the popup system is given its
        // own UIPanel.
        var popup = DRUtility.Instantiate(this.RefSpecialClearConditionData.PopUpObj, this.gameObject.transform);
        var settings = DRPopUpUtility.GetDefaultOriginalPopupSettings();
        settings.Panel = popup.GetComponent<UIPanel>();
        settings.CenterPanel = false;
        settings.Location = new Vector2(0f, 0f);
        settings.UseDarkFade = true;
        // Uses System priority with a dark fade, while the clear-count popup uses Game priority
        // and sets no fade.
        settings.PriorityLevel = DRCommonPopUpUIBase.EPriorityLevel.System;

        DRSpecialClearConditionListPopUp specialPopUp = popup.GetComponent<DRSpecialClearConditionListPopUp>();

        // The popup holds the same settings instance that is then passed to DRPopUpUtility.Add.
        specialPopUp.Settings = settings;
        // 特殊クリアのデータを入れる.
        specialPopUp.SettingQuestData(DRTemporaryGameData.DRQuestSelectData.SelectQuestData);

        // Adding the settings after the quest data is set means the popup is registered already
        // filled.
        DRPopUpUtility.Add(settings);
    }

    /// <summary>
    /// ステージクリア報酬条件ボタンクリック時に呼ばれるメソッド.
    /// </summary>
    public void OnClearNumButtonClick()
    {
        var popup = DRUtility.Instantiate(this.RefClearCountRewardConditionData.PopUpObj, this.gameObject.transform);
        var settings = DRPopUpUtility.GetDefaultOriginalPopupSettings();
        settings.Panel = popup.GetComponent<UIPanel>();
        settings.CenterPanel = false;
        // Placed 36 units above the origin on y instead of at 0.
        settings.Location = new Vector2(0f, 0f + 36f);
        settings.PriorityLevel = DRCommonPopUpUIBase.EPriorityLevel.Game;

        DRClearCountRewardConditionPopUp clearCountPopUp = popup.GetComponent<DRClearCountRewardConditionPopUp>();

        clearCountPopUp.Settings = settings;
        clearCountPopUp.SettingClearCountRewardCondition(DRTemporaryGameData.DRQuestSelectData.SelectQuestData, false);
        // The popup's layer follows the Game priority chosen above.
        clearCountPopUp.SettingPopUpLayer(settings.PriorityLevel);

        DRPopUpUtility.Add(settings);
    }

    /// <summary>
    /// 出撃条件ボタンクリック時に呼ばれるメソッド.
    /// </summary>
    public void OnSortieConditionButtonClick()
    {
        // Builds the alert without adding it, so the message size and pivot can be changed before
        // Add. Literal "\n" sequences in the description become real line breaks. The button only
        // shows when SortieConditionSet exists.
        var settings = DRPopUpUtility.CreateAlertPopupNotAdd(Localization.Get("QuestData_SortieCondition"), DRTemporaryGameData.DRQuestSelectData.SelectQuestData.SortieConditionSet.Description.Replace("\\n", "\n"),
                                                                    Localization.Get("Common_Close"), DRCommonPopUpFrameBase.EButtonStyle.Blue, DRCommonPopUpUIBase.EPriorityLevel.System, null);
        // A size of 23 is used here, slightly larger than the 22 used by the caution popups.
        settings.MessageSize = 23f;
        settings.MessagePivotType = DRCommonPopUpMessageBox.EPivotType.Left;

        DRPopUpUtility.Add(settings);
    }

    /// <summary>
    /// リーダー全文表示ウィンドウの開封ボタンクリック時に呼ばれるメソッド
    /// </summary>
    public void OnAllLeaderSkillTextButtonClick()
    {
        // A second open or close is ignored while any open or close tween is still running; the
        // finish callbacks clear the flag.
        if (this.IsLeaderSkillAllTextWindowTween == true) {
            return;
        }
        this.IsLeaderSkillAllTextWindowTween = true;

        // Both objects are activated before the scale tween starts, so the window is visible while
        // it grows from zero to one.
        this.RefAllTextWindowData.DarkButtonObj.SetActive(true);
        this.RefAllTextWindowData.WindowObj.SetActive(true);

        // ウィンドウオープン用のアニメーションを起動.
        DRCommonUIUtility.PlayTweenScale(this.RefAllTextWindowData.WindowTweenScale, Vector3.zero, Vector3.one, this.gameObject, "OnFinishedWindowOpenTweenScale");
    }

    /// <summary>
    /// リーダー全文表示ウィンドウの閉封ボタンクリック時に呼ばれるメソッド
    /// </summary>
    public void OnAllLeaderSkillTextWindowCloseButtonClick()
    {
        // Shares the flag with opening; the objects are hidden only after the shrink tween ends,
        // in OnFinishedWindowCloseTweenScale.
        if (this.IsLeaderSkillAllTextWindowTween == true) {
            return;
        }
        this.IsLeaderSkillAllTextWindowTween = true;

        // ウィンドウクローズ用のアニメーションを起動.
        DRCommonUIUtility.PlayTweenScale(this.RefAllTextWindowData.WindowTweenScale, Vector3.one, Vector3.zero, this.gameObject, "OnFinishedWindowCloseTweenScale");
    }

    /// <summary>
    /// 特殊クリア条件の設定.
    /// </summary>
    private void SetUpSpecialClearCondition()
    {
        if (this.RefSpecialClearConditionData.ButtonObj == null) {
            return;
        }

        // The status is used only to choose between the cleared look and the not-cleared look
        // below.
        EQuestStatus questStatus = DRTemporaryGameData.DRQuestSelectData.SelectQuestData.Status;

        // 特殊クリア条件ボタンの表示有無.
        if (DRTemporaryGameData.DRQuestSelectData.SelectQuestData.SortieConditionSet != null ||
            DRTemporaryGameData.DRQuestSelectData.SelectQuestData.SpecialClearConditionStatus == DRDataQuest.ESpecialClearConditionStatus.Unavailable ||
            DRTemporaryGameData.DRQuestSelectData.SelectQuestData.SpecialClearConditionRewardList == null ||
            DRTemporaryGameData.DRQuestSelectData.SelectQuestData.SpecialClearConditionRewardList.Count == 0) {
            // The button is hidden when the quest has a sortie condition, when special clear
            // conditions are unavailable, or when the reward list is null or empty. As a result,
            // the special-clear button and the sortie button never show together.
            this.RefSpecialClearConditionData.ButtonObj.SetActive(false);
        }
        else {
            // SpecialCleared gives the Mini02 sprite with the check icon; any other status gives
            // Mini01 without it.
            if (questStatus == EQuestStatus.SpecialCleared) {
                this.RefSpecialClearConditionData.ButtonSprite.spriteName = "Cmn_Button_Mini02";
                this.RefSpecialClearConditionData.CheckIconSprite.gameObject.SetActive(true);
            }
            else {
                this.RefSpecialClearConditionData.ButtonSprite.spriteName = "Cmn_Button_Mini01";
                this.RefSpecialClearConditionData.CheckIconSprite.gameObject.SetActive(false);
            }

            this.RefSpecialClearConditionData.ButtonObj.SetActive(true);
        }
    }

    /// <summary>
    /// ステージクリア回数の設定.
    /// </summary>
    private void SetUpClearNum()
    {
        // ステージクリア回数報酬ボタンの表示有無.
        if (DRTemporaryGameData.DRQuestSelectData.SelectQuestData.QuestClearCountRewardList.Count <= 0) {
            // An empty reward list hides the button, and the sprite and icon are left as they
            // were.
            this.RefClearCountRewardConditionData.ButtonObj.SetActive(false);
            return;
        }

        this.RefClearCountRewardConditionData.ButtonObj.SetActive(true);

        // The last entry is taken as the final threshold. For example, with thresholds 1, 5 and
        // 10, ClearCount 10 gives the done look and ClearCount 9 does not.
        int maxIndex = DRTemporaryGameData.DRQuestSelectData.SelectQuestData.QuestClearCountRewardList.Count - 1;
        int maxClearNum = DRTemporaryGameData.DRQuestSelectData.SelectQuestData.QuestClearCountRewardList[maxIndex].ClearCount;

        if (DRTemporaryGameData.DRQuestSelectData.SelectQuestData.ClearCount >= maxClearNum) {
            this.RefClearCountRewardConditionData.ButtonSprite.spriteName = "Cmn_Button_Mini02";
            this.RefClearCountRewardConditionData.CheckIconSprite.gameObject.SetActive(true);
        }
        else {
            this.RefClearCountRewardConditionData.ButtonSprite.spriteName = "Cmn_Button_Mini01";
            this.RefClearCountRewardConditionData.CheckIconSprite.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 出撃条件の設定をセット.
    /// </summary>
    private void SetUpSortieConditionsData()
    {
        if (this.RefSortieConditionData.ButtonObj == null) {
            return;
        }

        // 出撃条件ボタンの表示有無.
        if (DRTemporaryGameData.DRQuestSelectData.SelectQuestData.SortieConditionSet == null) {
            // The sortie button shows exactly when SortieConditionSet exists, and always in the
            // not-done look, because there is no cleared state for it.
            this.RefSortieConditionData.ButtonObj.SetActive(false);
        }
        else {
            this.RefSortieConditionData.ButtonSprite.spriteName = "Cmn_Button_Mini01";
            this.RefSortieConditionData.CheckIconSprite.gameObject.SetActive(false);

            this.RefSortieConditionData.ButtonObj.SetActive(true);
        }
    }

    /// <summary>
    /// 初回の技巧戦.
    /// </summary>
    private bool CreateFirstTechnicalQuestPopUp()
    {
        // Only Technical quests get this caution; any other routine type returns false, so the
        // caller tries the next kind.
        if (DRTemporaryGameData.DRQuestSelectData.SelectQuestData.RoutineType != EQuestRoutineType.Technical) {
            return false;
        }

        // Runs when this caution closes and tries the remaining kinds in the same order Initialize
        // uses, so the cautions appear one after another rather than stacked.
        DRCommonPopUpUIBase.OnCloseDelegateType popupClose = () => {
            // 血戦フラグON
            bool isCreate = CreateFirstFierceBattleQuestPopUp();
            if (isCreate == false) {
                // スペシャルポイントフラグON
                isCreate = CreateFirstSpecialPointQuestPopUp();
            }
            if (isCreate == false) {
                // 継続不可フラグON
                CreateFirstImpossibleContinueQuestPopUp();
            }
        };

        // Returns true only if the caution was actually queued; when it returns false, the close
        // callback never runs and the caller continues the chain itself.
        return CreateCautionPopUp(DRCommonUIUtility.FirstTechnicalQuestCautionSaveKey, Localization.Get("Quest_Technical_Caution_PopUp_Title"), Localization.Get("Quest_Technical_Caution_PopUp_Message"), DRCommonPopUpMessageBox.EPivotType.Left, popupClose);
    }

    /// <summary>
    /// 初回の血戦.
    /// </summary>
    private bool CreateFirstFierceBattleQuestPopUp()
    {
        // Applies only to quests that raise enemy levels; other quests fall through to the
        // special-point check.
        if (DRTemporaryGameData.DRQuestSelectData.SelectQuestData.IsEnemyLevelUp == false) {
            return false;
        }

        DRCommonPopUpUIBase.OnCloseDelegateType popupClose = () => {
            // スペシャルポイントフラグON
            bool isCreate = CreateFirstSpecialPointQuestPopUp();
            if (isCreate == false) {
                // 継続不可フラグON
                CreateFirstImpossibleContinueQuestPopUp();
            }
        };

        // Uses a centered message, unlike the left-aligned technical caution.
        return CreateCautionPopUp(DRCommonUIUtility.FirstFierceBattleQuestCautionSaveKey, Localization.Get("Quest_FierceBattle_Caution_PopUp_Title"), Localization.Get("Quest_FierceBattle_Caution_PopUp_Message"), DRCommonPopUpMessageBox.EPivotType.Center, popupClose);
    }

    /// <summary>
    /// 初回のスペシャルポイント.
    /// </summary>
    private bool CreateFirstSpecialPointQuestPopUp()
    {
        // A quest group without a special point table skips this caution.
        if (DRTemporaryGameData.DRQuestSelectData.SelectQuestData.QuestGroup.SpecialPointTable == null) {
            return false;
        }

        DRCommonPopUpUIBase.OnCloseDelegateType popupClose = () => {
            // 継続不可フラグON
            CreateFirstImpossibleContinueQuestPopUp();
        };

        return CreateCautionPopUp(DRCommonUIUtility.FirstSpecialPointQuestCautionSaveKey, Localization.Get("Quest_SpecialPoint_Caution_PopUp_Title"), Localization.Get("Quest_SpecialPoint_Caution_PopUp_Message"), DRCommonPopUpMessageBox.EPivotType.Center, popupClose);
    }

    /// <summary>
    /// 初回の継続不可.
    /// </summary>
    private void CreateFirstImpossibleContinueQuestPopUp()
    {
        if (DRTemporaryGameData.DRQuestSelectData.SelectQuestData.IsContinueImpossible == false) {
            return;
        }

        // Last in the chain, so it passes no close callback and its result is ignored.
        CreateCautionPopUp(DRCommonUIUtility.FirstImpossibleContinueQuestCautionSaveKey, Localization.Get("Quest_ImpossibleContinue_Caution_PopUp_Title"), Localization.Get("Quest_ImpossibleContinue_Caution_PopUp_Message"), DRCommonPopUpMessageBox.EPivotType.Center, null);
    }

    /// <summary>
    /// 初回の注意ポップアップ.
    /// </summary>
    private bool CreateCautionPopUp(string checkSaveKey, string title, string message, DRCommonPopUpMessageBox.EPivotType messagePivotType, DRCommonPopUpUIBase.OnCloseDelegateType popupClose)
    {
        // チュートリアルが完了してない or フラグが存在する（ポップアップ表示済み）
        if (DRDataManager.Instance.MiscManager.Tutorial.IsFinishedTutorial == false ||
            DRPlayerPrefs.HasKey(checkSaveKey) == true) {
            // Shows nothing and saves nothing until the tutorial is finished, so the caution can
            // still appear later. Once the key exists, whatever its value, the caution is treated
            // as already shown.
            return false;
        }

        var settings = DRPopUpUtility.GetDefaultPopupMessageBoxSettings();

        // A single blue Close button; mapping the back key to Button1 makes back behave like
        // pressing it.
        settings.NumberOfButtons = DRCommonPopUpUIBase.EButtonNumber.One;
        settings.Title = title;
        settings.Message = message;
        settings.MessageSize = 22f;
        settings.MessagePivotType = messagePivotType;
        settings.Button1Style = DRCommonPopUpFrameBase.EButtonStyle.Blue;
        settings.Button1Text = Localization.Get("Common_Close");
        settings.BackButtonType = DRCommonPopUpUIBase.EBackKeyButtonType.Button1;
        // The close callback continues the caution chain, or is null for the last kind.
        settings.OnCloseDelegate = popupClose;

        DRPopUpUtility.Add(settings);

        // チェック用の保存作成.
        DRPlayerPrefs.SetString(checkSaveKey, Boolean.TrueString);

        // Tells the caller that this caution now owns the rest of the chain through its close
        // callback.
        return true;
    }

    /// <summary>
    /// リーダースキル説明文ラベルを横に動かす(高速).
    /// </summary>
    private void FastTweenMoveLeaderSkillDescriptionLabel()
    {
        // The width comes from the party window label, while the caller's start test used the
        // scroll data label.
        float width = this.RefPartyWindowData.LeaderSkillDescriptionLabel.width;
        // The fast pass names the slow pass as its finish callback.
        this.SettingLabelFastTweenData(this.RefLeaderSkillScrollData.ScrollTweenPosition, width, this.RefLeaderSkillScrollData.Panel, "SlowTweenMoveLeaderSkillDescriptionLable");

        // Resetting before Play makes each pass start again from its from position instead of
        // continuing from where the last one stopped.
        this.RefLeaderSkillScrollData.ScrollTweenPosition.ResetToBeginning();
        this.RefLeaderSkillScrollData.ScrollTweenPosition.Play(true);
    }

    /// <summary>
    /// ヘルパーのリーダースキル説明文ラベルを横に動かす(高速).
    /// </summary>
    private void FastTweenMoveHelperLeaderSkillDescriptionLabel()
    {
        float width = this.RefPartyWindowData.HelperSkillDescriptionLabel.width;
        this.SettingLabelFastTweenData(this.RefHelperLeaderSkillScrollData.ScrollTweenPosition, width, this.RefHelperLeaderSkillScrollData.Panel, "SlowTweenMoveHelperLeaderSkillDescriptionLable");

        // Restarts the helper tween from its beginning with the fast values just set.
        this.RefHelperLeaderSkillScrollData.ScrollTweenPosition.ResetToBeginning();
        this.RefHelperLeaderSkillScrollData.ScrollTweenPosition.Play(true);
    }

    /// <summary>
    /// リーダースキル説明文ラベルを横に動かす(低速).
    /// </summary>
    private void SlowTweenMoveLeaderSkillDescriptionLable()
    {
        float width = this.RefPartyWindowData.LeaderSkillDescriptionLabel.width;
        // The slow pass names the fast pass as its finish callback, which closes the loop.
        this.SettingLabelSlowTweenData(this.RefLeaderSkillScrollData.ScrollTweenPosition, width, this.RefLeaderSkillScrollData.Panel, "FastTweenMoveLeaderSkillDescriptionLabel");

        // Restarts the leader tween from its beginning with the slow values just set.
        this.RefLeaderSkillScrollData.ScrollTweenPosition.ResetToBeginning();
        this.RefLeaderSkillScrollData.ScrollTweenPosition.Play(true);
    }

    /// <summary>
    /// ヘルパーのリーダースキル説明文ラベルを横に動かす(低速).
    /// </summary>
    private void SlowTweenMoveHelperLeaderSkillDescriptionLable()
    {
        float width = this.RefPartyWindowData.HelperSkillDescriptionLabel.width;
        this.SettingLabelSlowTweenData(this.RefHelperLeaderSkillScrollData.ScrollTweenPosition, width, this.RefHelperLeaderSkillScrollData.Panel, "FastTweenMoveHelperLeaderSkillDescriptionLabel");

        // Restarts the helper tween from its beginning with the slow values just set.
        this.RefHelperLeaderSkillScrollData.ScrollTweenPosition.ResetToBeginning();
        this.RefHelperLeaderSkillScrollData.ScrollTweenPosition.Play(true);
    }

    /// <summary>
    /// 説明文tweenデータ(速度:速)
    /// </summary>
    /// <param name="tween">説明文スクロールのtween.</param>
    /// <param name="width">文字長さ.</param>
    /// <param name="callWhenFinished">Tween終了時に呼ばれるイベント名.</param>
    private void SettingLabelFastTweenData(TweenPosition tween, float width, UIPanel panel, string callWhenFinished)
    {
        // Fast pass: eases in and out over 0.8 seconds after a 0.5 second delay.
        tween.method = UITweener.Method.EaseInOut;
        tween.style = UITweener.Style.Once;
        tween.delay = 0.5f;
        tween.duration = 0.8f;
        // The text slides back from x 590 to 0, keeping z at -50, the same as the reset position.
        tween.from = new Vector3(590, 0, -50);
        tween.to = new Vector3(0, 0, -50);
        tween.eventReceiver = this.gameObject;
        // The callback is set only while the text is at least as wide as the clip, so short text
        // stops after this pass. With an empty name, no finish message is sent.
        tween.callWhenFinished = (width >= panel.baseClipRegion.z) ? callWhenFinished : string.Empty;
    }

    /// <summary>
    /// 説明文tweenデータ(速度:遅)
    /// </summary>
    /// <param name="tween">説明文スクロールのtween.</param>
    /// <param name="width">文字長さ.</param>
    /// <param name="callWhenFinished">Tween終了時に呼ばれるイベント名.</param>
    private void SettingLabelSlowTweenData(TweenPosition tween, float width, UIPanel panel, string callWhenFinished)
    {
        // Slow pass: linear movement after a 3-second pause, so the start of the text can be read
        // first.
        tween.method = UITweener.Method.Linear;
        tween.style = UITweener.Style.Once;
        tween.delay = 3;
        // The duration grows with the text: a width of 800 gives 9 + 800 / 80 = 19 seconds.
        tween.duration = 9 + width / 80.0f;
        tween.from = new Vector3(0, 0, -50);
        // Moves the label to x -(width + 20), so the whole text plus a 20-unit gap leaves on the
        // left; a width of 800 ends at -820.
        tween.to = new Vector3(-width - 20, 0, -50);
        tween.eventReceiver = this.gameObject;
        // The same width test as the fast pass decides whether the loop continues.
        tween.callWhenFinished = (width >= panel.baseClipRegion.z) ? callWhenFinished : string.Empty;
    }

    /// <summary>
    /// ウィンドウオープンアニメスケール終了時に呼び出されます.
    /// </summary>
    private void OnFinishedWindowOpenTweenScale()
    {
        // Opening ends here, which allows the close button to work.
        this.IsLeaderSkillAllTextWindowTween = false;
    }

    /// <summary>
    /// ウィンドウクローズアニメスケール終了時に呼び出されます.
    /// </summary>
    private void OnFinishedWindowCloseTweenScale()
    {
        // Clearing the flag allows the window to be opened again.
        this.IsLeaderSkillAllTextWindowTween = false;

        // The objects are hidden only now, after the shrink reaches zero, so the closing animation
        // stays visible.
        this.RefAllTextWindowData.DarkButtonObj.SetActive(false);
        this.RefAllTextWindowData.WindowObj.SetActive(false);
    }
}
