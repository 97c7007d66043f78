/*
 * Drives the quest panel inside a mission treasure balloon. It marks and blinks the quest treasure
 * that the mission points to, and locks the select button when the quest can't be played. On
 * selection it runs date, stamina, unit-count and equipment-count checks, then slides the map
 * toward the helper-select scene. DRMissionTreasure feeds it through SetQuestData,
 * SettingMissionData and CheckLockQuest in that order. Most exit paths close the owning balloon
 * through PopUpWindow.
 */
using UnityEngine;
using DRData;
using static DRConstant;

/// <summary>
/// ミッションのクエストポップアップデータ
/// </summary>
public class DRMissionPopUpQuestData : DRQuestDataWindow
{
    /// <summary>
    /// クエストロック表示用のオブジェクト
    /// </summary>
    public GameObject RefLockQuestObj;

    /// <summary>
    /// 期間限定表示
    /// </summary>
    public UILabel RefTermStatusLabel;

    /// <summary>
    /// ミッションポップアップウィンドウ
    /// </summary>
    public DRMissionPopUpTreasure PopUpWindow;

    /// <summary>
    /// クエスト選択
    /// </summary>
    public BoxCollider2D RefQuestSelectButtonCollider;

    /// <summary>
    /// ミッションの報酬データ
    /// </summary>
    private DRDataTreasure MissionTreasureData;

    /// <summary>
    /// 宝箱のアイコンデータ
    /// </summary>
    private DRQuestDataWindow.TreasureIcon ActiveTreasureIcon;

    /// <summary>
    /// 宝箱インデックス
    /// </summary>
    private int MissionTreasureIconIndex;

    /// <summary>
    /// ポップアップ表示設定
    /// </summary>
    private DRCommonPopUpMessageBox.Settings PopUpSetting;

    /// <summary>
    /// 更新
    /// </summary>
    protected override void Update()
    {
        base.Update();

        // 宝箱アイコンの点滅
        if ((MissionTreasureData != null) && (ActiveTreasureIcon != null))
        {
            // MissionTreasureIconIndex is the position SettingMissionData matched. The alpha comes
            // each frame from a shared tween, so the icon pulses in step with others that read the
            // same tween.
            ActiveTreasureIcon.Icon_Eff[MissionTreasureIconIndex].alpha = DRGlobalCalculateManager.Inst.RefMissionQuestTreasureEffectIconSyncTweenAlpha.value;
        }

        // ターム中
        if (RefTermStatusLabel.gameObject.activeSelf) 
        {
            RefTermStatusLabel.alpha = DRGlobalCalculateManager.Inst.RefUnitSetIconSyncTweenAlpha.value;
        }
    }

    /// <summary>
    /// 削除
    /// </summary>
    void OnDestroy()
    {
        if (IsSwitchQuestTypeIcon == true)
        {
            // A static event keeps its handlers after this object is destroyed, so the handler is
            // removed here while IsSwitchQuestTypeIcon is true.
            DRGlobalCalculateManager.OnQuestTypeIconTweenStart -= new DRGlobalCalculateManager.OnQuestTypeIconTween(SwitchQuestTypeIcon);
        }
    }

    /// <summary>
    /// クエスト選択
    /// </summary>
    public override void OnSelectQuest()
    {
        // 日付変更
        if (DRDateChangeCheck.Inst.CheckDateChange() == false)
        {
            // A true result from CheckDateChange stops selection; only an unchanged date continues
            // to SelectNextScene.
            SelectNextScene();
        }
    }

    /// <summary>
    /// スタミナ不足ポップアップを閉じた時の処理
    /// </summary>
    public override void OnCloseStaminaPopUp()
    {
        // スタミナが回復可能か
        if ((PushButtonYesNo != DRQuestDataWindow.EMSPopUpPushButtonYesNo.Yes) || (DRData.DRDataManager.Instance.EconomyManager.MagicStones <= 0))
        {
            // Recovery needs both a Yes answer and at least one magic stone. Any other answer, or
            // a stone count of zero or less, does nothing.
            return;
        }

        // スタミナ回復通信設定
        DRPutUserStaminaRecoverNetworkCtrl setupNetwork = DRCommunicationManager.StartCommunication(ECommunicationType.PutUserStaminaRecover, false, false) as DRPutUserStaminaRecoverNetworkCtrl;
        DRNetworkEventDefault onCallbackEvent = new DRNetworkEventDefault();
        onCallbackEvent.OnSuccess = OnStaminaRecoverSuccess;
        // A fatal error closes the whole mission balloon, not just the error popup.
        onCallbackEvent.OnCloseFatalPopUp = OnCloseFatalErrorPopUp;

        // スタミナ回復通信開始
        setupNetwork.Init(onCallbackEvent);
    }

    /// <summary>
    /// ウィンドウを閉じるときの処理
    /// </summary>
    public void OnCloseFatalErrorPopUp()
    {
        // ミッションポップアップを閉じる
        PopUpWindow.OnPushCloseButton();
    }

    /// <summary>
    /// 石消費確認ポップアップボタンを押したときの処理
    /// </summary>
    public override void OnClickMagicStonePopUp(DRCommonPopUpFrameBase popupFrame, DRCommonPopUpUIBase.EButtonType buttonType)
    {
        // 石購入シーンへ
        if (buttonType == DRCommonPopUpUIBase.EButtonType.Button1)
        {
            // Button1 also closes the mission balloon. Every button, Button1 or not, then closes
            // the stone-shortage popup.
            DRSceneTransCtrl.Inst.PushScene("PurchaseMagicStoneScene", DRFadeManager.FadeType.DarkFade, true, false);

            // ポップアップを閉じる
            PopUpWindow.OnPushCloseButton();
        }

        // ポップアップを閉じる
        DRPopUpUtility.Close(MagicStoneShortPopupSettings);
    }

    /// <summary>
    /// ポップアップ閉じるボタンを押したときの処理
    /// </summary>
    public void OnMessagePopUpCloseButtonClick(DRCommonPopUpFrameBase popupBox, DRCommonPopUpUIBase.EButtonType buttonType)
    {
        // ポップアップを閉じる
        // ポップアップが重複しないと考えての処理
        DRPopUpUtility.Close(PopUpSetting);
    }

    /// <summary>
    /// ポップアップを閉じるときの処理
    /// </summary>
    public void OnMessagePopUpClose()
    {

    }

    /// <summary>
    /// クエスト選択をブロックするかの判定
    /// </summary>
    public void CheckLockQuest()
    {
        // Without quest data, neither the lock object nor the collider is changed, so both keep
        // their earlier state.
        if (QuestData == null)
        {
            return;
        }

        // The quest is locked if any one of these holds: status Unavailable, group or quest not
        // open at the server time, or today's status Cleared or Finished.
        bool isLock = (QuestData.Status == EQuestStatus.Unavailable) ||
                      !QuestData.QuestGroup.IsAvailable(DRServerTime.Time) ||
                      !QuestData.IsAvailable(DRServerTime.Time) ||
                      (QuestData.DailyStatus == EQuestDailyStatus.Cleared) ||
                      (QuestData.DailyStatus == EQuestDailyStatus.Finished);

        // 選択できない場合があるもの
        if (RefLockQuestObj != null)
        {
            RefLockQuestObj.SetActive(isLock);
        }

        // クエスト選択
       RefQuestSelectButtonCollider.enabled = !isLock;
    }

    /// <summary>
    /// ミッションデータの設定
    /// </summary>
    public void SettingMissionData(DRData.DRDataTreasure treasureData)
    {
        MissionTreasureData = treasureData;

        // QuestData must already be set. A treasure count of 1, 2 or 3 picks RefTreasures1, 2 or
        // 3. Any other count leaves ActiveTreasureIcon unchanged, which is null on a fresh object,
        // and skips the marking loop.
        if (QuestData.TreasureList != null)
        {
            if (QuestData.TreasureList.Count == 1)
            {
                ActiveTreasureIcon = RefTreasures1;
            }

            else if (QuestData.TreasureList.Count == 2)
            {
                ActiveTreasureIcon = RefTreasures2;
            }

            else if (QuestData.TreasureList.Count == 3)
            {
                ActiveTreasureIcon = RefTreasures3;
            }

            if (ActiveTreasureIcon != null)
            {
                for (int i = 0; i < QuestData.TreasureList.Count; ++i)
                {
                    // Example: three treasures with a match at index 1 turn on Icon_Eff[1], turn
                    // off 0 and 2, and Update then blinks index 1.
                    if (QuestData.TreasureList[i] == MissionTreasureData)
                    {
                        ActiveTreasureIcon.Icon_Eff[i].gameObject.SetActive(true);
                        MissionTreasureIconIndex = i;
                    }

                    else
                    {
                        ActiveTreasureIcon.Icon_Eff[i].gameObject.SetActive(false);
                    }
                }
            }
        }
        DRGlobalCalculateManager.Inst.StartMissionQuestTreasureEffectIconTweenAlpha();
    }

    /// <summary>
    /// 次のシーンへの遷移
    /// </summary>
    private void SelectNextScene()
    {
        // The current scene is recorded as the previous one before any check, so it is stored even
        // when a check below stops the move.
        DRTemporaryGameData.DRHelperSelectData.UpdatePrevSceneName(DRTemporaryGameData.DRSceneNameHistory.NowSceneName, true);

        // スタミナチェック
        if (StaminaCheck() == false)
        {
            // StaminaCheck has already set up the shortage popup, so this path stops and leaves
            // the balloon open.
            return;
        }

        // ユニット所持数オーバーチェック
        if (DRCommonUIUtility.ChangeSceneWithUnitOverCheck(DRTemporaryGameData.DRSceneNameHistory.NowSceneName) == true)
        {
            // A true result from either count check closes the balloon and ends the path. The
            // equipment check runs only after the unit check returns false.
            PopUpWindow.OnPushCloseButton();
            return;
        }

        // 装備所持数オーバーチェック
        if (DRCommonUIUtility.ChangeSceneWithEquipmentOverCheck(DRTemporaryGameData.DRSceneNameHistory.NowSceneName) == true)
        {
            PopUpWindow.OnPushCloseButton();
            return;
        }

        // ヘルパー選択シーンへ
        RefSceneChanger.NextSceneName = "QuestHelperSelectScene";
        StartMapMoveAnimation();
    }

    /// <summary>
    /// マップ移動アニメーションの開始
    /// </summary>
    private void StartMapMoveAnimation()
    {
        Vector3 destPosition = Vector3.zero;
        DRBackgroundUIUtility.MapMover.MoveMapAnimation(
            RefSceneChanger, RefSceneChanger.SlideFadeUIData,
            destPosition, true
        );
        // The balloon closes right after the map animation starts, without waiting for it to
        // finish.
        PopUpWindow.OnPushCloseButton();
    }

    /// <summary>
    /// ポップアップ作成
    /// </summary>
    private void CreateMessagePopUp(string Title, string Message,
                                    string Button1Text,
                                    DRCommonPopUpFrameBase.OnClickDelegateType ClickDelg, DRCommonPopUpUIBase.OnCloseDelegateType CloseDelg)
    {
        DRCommonPopUpMessageBox.Settings settings = DRPopUpUtility.GetDefaultPopupMessageBoxSettings();
        settings.NumberOfButtons = DRCommonPopUpUIBase.EButtonNumber.One;
        settings.Title = Title;
        settings.Message = Message;
        settings.Button1Text = Button1Text;
        settings.Button1Style = DRCommonPopUpFrameBase.EButtonStyle.Blue;
        settings.BackButtonType = DRCommonPopUpUIBase.EBackKeyButtonType.Button1;
        settings.OnClickDelegate = ClickDelg;
        settings.OnCloseDelegate = CloseDelg;
        settings.PriorityLevel = DRCommonPopUpUIBase.EPriorityLevel.System;

        // The settings are kept so that OnMessagePopUpCloseButtonClick can close this box later.
        PopUpSetting = settings;
        DRPopUpUtility.Add(settings);
    }

    /// <summary>
    /// スタミナが足りているかのチェック
    /// </summary>
    /// <returns>スタミナの判定情報</returns>
    private bool StaminaCheck()
    {
        bool isCheckStamina = true;
        int requiredStamina = 0;

        // 開催中のクエストグループのイベント処理
        DRData.DRDataQuestEvent availableQuestEvent = QuestData.QuestGroup.GetActiveEvent(DRServerTime.Time);
        // An event lowers the cost only when its Type is Stamina. Other event types, or no event,
        // charge StaminaRequired in full.
        if (availableQuestEvent != null)
        {
            // クエストイベント：スタミナ計算
            float staminaSub = QuestData.StaminaRequired * (1 - availableQuestEvent.Factor);
            // Factor is the fraction taken off, and the result is rounded down: StaminaRequired 15
            // with Factor 0.5 gives 7.5, which floors to 7.
            requiredStamina = (availableQuestEvent.Type == DRData.EQuestEventType.Stamina) ?
                             Mathf.FloorToInt(staminaSub) :
                             QuestData.StaminaRequired;
        }
        else
        {
            requiredStamina = QuestData.StaminaRequired;
        }

        // スタミナが足りているか
        if (DRSharedUIUtility.GetNowUserStamina() >= requiredStamina)
        {
            // Having exactly the required stamina passes, because the test is greater-or-equal.
            isCheckStamina = true;
        }
        else
        {
            // スタミナ不足ポップアップの設定
            CheckQuestUseStamina(requiredStamina);
            // CheckQuestUseStamina is passed the event-adjusted cost, not the base
            // StaminaRequired.
            isCheckStamina = false;
        }

        return isCheckStamina;
    }
}
