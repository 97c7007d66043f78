/*
 * Runs the stamina recovery dialogs opened from a window button.
 * OnStaminaRecoverysWindowButtonClick chooses between three popups: a recovery-item prompt, a
 * magic-stone prompt and a stamina-full notice. Each two-button popup's click handler stores the
 * choice in PushButtonYesNo and closes the popup through the settings object it was built with.
 * The matching close handler then reads that choice, so click has to come before close. A Yes in
 * the item prompt fetches presents and moves to the present box scene. Any other answer there
 * chains to the magic-stone prompt, whose Yes sends a stamina recovery request or, with no stones,
 * offers the stone purchase scene.
 */
using System;
using UnityEngine;
using DRDataDefine;
using DRData;

//--- Using Directives ----------------------------

/// <summary>
/// スタミナ回復ポップアップボタン
/// </summary>
public class DRStaminaRecoveryPopUpButton : MonoBehaviour
{
    /// <summary>
    /// スタミナ回復の有無
    /// </summary>
    public enum EMSPopUpPushButtonYesNo
    {
        /// <summary>
        /// 決定無し
        /// </summary>
        None,
        /// <summary>
        /// スタミナ回復する
        /// </summary>
        Yes,
        /// <summary>
        /// スタミナ回復しない
        /// </summary>
        No,
    }

    /// <summary>
    /// スタミナ回復ポップアップテキストセッティング
    /// </summary>
    DRCommonPopUpMessageBox.Settings StaminaShortPopupSettings;//Settings

    /// <summary>
    /// スタミナ回復ポップアップテキストセッティング(スタミナ回復アイテム)
    /// </summary>
    DRCommonPopUpMessageBox.Settings StaminaRecoveryItemPopupSettings;//Settings

    /// <summary>
    /// マジックストーン足りないポップアップテキストセッティング
    /// </summary>
    DRCommonPopUpMessageBox.Settings MagicStoneShortPopupSettings;//Settings


    /// <summary>
    /// スタミナ回復の有無
    /// </summary>
    EMSPopUpPushButtonYesNo PushButtonYesNo;

    /// <summary>
    /// スタミナ回復ポップアップを表示
    /// </summary>
    /// <param name="popupFrame"></param>
    /// <param name="buttonType"></param>
    public void OnClickStaminaRecoveryPopUp(DRCommonPopUpFrameBase popupFrame, DRCommonPopUpUIBase.EButtonType buttonType)
    {
        // Only Button1 and Button2 are mapped; any other button type leaves the previous choice in
        // place.
        switch (buttonType)
        {
            case DRCommonPopUpUIBase.EButtonType.Button1:   // スタミナ回復する
                PushButtonYesNo = EMSPopUpPushButtonYesNo.Yes;
                break;

            case DRCommonPopUpUIBase.EButtonType.Button2:   // スタミナ回復しない
                PushButtonYesNo = EMSPopUpPushButtonYesNo.No;
                break;
        }
        // The choice is already stored when this popup is closed, and OnCloseStaminaRecoveryPopUp
        // depends on it.
        DRPopUpUtility.Close(StaminaRecoveryItemPopupSettings);
    }

    /// <summary>
    /// スタミナ回復ポップアップを閉じる(スタミナ回復アイテム)
    /// </summary>
    public void OnCloseStaminaRecoveryPopUp()
    {
        //ギフトボックス移動
        if (PushButtonYesNo == EMSPopUpPushButtonYesNo.Yes)
        {
            // OnSuccess is assigned before Init so the callback is in place when the request
            // starts. A successful fetch leads to OnSuccessGiftBox.
            DRGetUserPresentsNetworkCtrl ctrl = DRCommunicationManager.StartCommunication(DRConstant.ECommunicationType.GetUserPresents, false, false) as DRGetUserPresentsNetworkCtrl;
            DRNetworkEventDefault netDefault = new DRNetworkEventDefault();
            netDefault.OnSuccess = OnSuccessGiftBox;
            ctrl.Init(netDefault);
        }
        //マジックストーンで回復へ移行
        else
        {
            // Any value other than Yes, including No from Button2 or the back key, moves on to the
            // magic-stone recovery prompt.
            CreateUseMagicStoneRecoveryStaminaPopUp();
        }
    }

    /// <summary>
    /// スタミナ回復ポップアップを表示
    /// </summary>
    /// <param name="popupFrame"></param>
    /// <param name="buttonType"></param>
    public void OnClickStaminaPopUp(DRCommonPopUpFrameBase popupFrame, DRCommonPopUpUIBase.EButtonType buttonType)
    {
        // Only Button1 counts as Yes; every other button type records No.
        if (buttonType == DRCommonPopUpUIBase.EButtonType.Button1)
        {
            PushButtonYesNo = EMSPopUpPushButtonYesNo.Yes;

            // マジックストーン残数確認
            if (DRDataManager.Instance.EconomyManager.MagicStones < 1)
            {
                // The shortage popup is skipped on the stone purchase scene, so the purchase scene
                // is not offered from inside itself.
                if (!DRTemporaryGameData.DRSceneNameHistory.NowSceneName.Equals("PurchaseMagicStoneScene"))
                {
                    MagicStoneShortPopupSettings = DRPopUpUtility.GetDefaultPopupMessageBoxSettings();
                    // Button2 and the back key both mean No, so only Button1 leads to the purchase
                    // scene.
                    MagicStoneShortPopupSettings.NumberOfButtons = DRCommonPopUpUIBase.EButtonNumber.Two;
                    MagicStoneShortPopupSettings.Title = Localization.Get("Quest_MagicStoneShortTitle");
                    MagicStoneShortPopupSettings.Message = Localization.Get("Quest_MagicStoneShortText");
                    MagicStoneShortPopupSettings.Button1Text = Localization.Get("Common_Yes");
                    MagicStoneShortPopupSettings.Button2Text = Localization.Get("Common_No");
                    MagicStoneShortPopupSettings.BackButtonType = DRCommonPopUpUIBase.EBackKeyButtonType.Button2;
                    MagicStoneShortPopupSettings.PriorityLevel = DRCommonPopUpUIBase.EPriorityLevel.System;
                    MagicStoneShortPopupSettings.OnClickDelegate = this.OnClickMagicStonePopUp;
                    // The shortage popup is added while the stamina popup is still open; the close
                    // below then removes only the stamina popup.
                    DRPopUpUtility.Add(MagicStoneShortPopupSettings);
                }
            }
        }
        else
        {
            PushButtonYesNo = EMSPopUpPushButtonYesNo.No;
        }
        // Closed on every path. With no stones, OnCloseStaminaPopUp then sees Yes but fails its
        // stone check and sends no request.
        DRPopUpUtility.Close(StaminaShortPopupSettings);
    }

    /// <summary>
    /// スタミナ回復ポップアップを閉じる
    /// </summary>
    public void OnCloseStaminaPopUp()
    {
        // スタミナ回復
        if (PushButtonYesNo == EMSPopUpPushButtonYesNo.Yes)
        {
            // 所持マジックストーンが1個以上あれば
            if (1 <= DRData.DRDataManager.Instance.EconomyManager.MagicStones)
            {
                // The stone count is read again at close time, and the request is sent only for
                // Yes with at least one stone. Success leads to OnStaminaRecoverSuccess.
                DRPutUserStaminaRecoverNetworkCtrl ctrl = DRCommunicationManager.StartCommunication(DRConstant.ECommunicationType.PutUserStaminaRecover, false, false) as DRPutUserStaminaRecoverNetworkCtrl;

                DRNetworkEventDefault netDefault = new DRNetworkEventDefault();
                netDefault.OnSuccess = OnStaminaRecoverSuccess;

                ctrl.Init(netDefault);
            }
        }
    }

    // スタミナ回復成功時
    public void OnStaminaRecoverSuccess()
    {
        // SE再生(回復_体力)
        SysGame.Sound.PlaySE("SE_Cmn_Recover_Stamina", null);

        //パラメータが満タンになるまで回復が行われた場合
        DRCommonPopUpMessageBox.Settings setting = DRPopUpUtility.GetDefaultPopupMessageBoxSettings();
        // A one-button notice with no click delegate; Button1 or the back key just dismisses it.
        setting.NumberOfButtons = DRCommonPopUpUIBase.EButtonNumber.One;
        setting.Title = Localization.Get("Quest_StaminaFullTitle");
        setting.Message = Localization.Get("Quest_StaminaFullText");
        setting.PriorityLevel = DRCommonPopUpUIBase.EPriorityLevel.System;
        setting.Button1Style = DRCommonPopUpFrameBase.EButtonStyle.Green;
        setting.Button1Text = Localization.Get("Common_Ok");
        setting.BackButtonType = DRCommonPopUpUIBase.EBackKeyButtonType.Button1;
        DRPopUpUtility.Add(setting);

        // ローカル通知を登録
        DRCommonUIUtility.RegisterLocalNotification();           
    }

    /// <summary>
    /// マジックストーンが足りない時のポップアップを表示
    /// </summary>
    /// <param name="popupFrame"></param>
    /// <param name="buttonType"></param>
    public void OnClickMagicStonePopUp(DRCommonPopUpFrameBase popupFrame, DRCommonPopUpUIBase.EButtonType buttonType)
    {
        //yesの場合は
        //DRSceneTransCtrlに、sceneMoveのscene名（next　scene）
        if (buttonType == DRCommonPopUpUIBase.EButtonType.Button1)
        {
            // Button1 pushes the purchase scene with a dark fade. The popup is closed for any
            // button.
            DRSceneTransCtrl.Inst.PushScene("PurchaseMagicStoneScene", DRFadeManager.FadeType.DarkFade);
        }

        DRPopUpUtility.Close(MagicStoneShortPopupSettings);

    }

    /// <summary>
    /// スタミナ回復ポップアップを表示
    /// </summary>
    public void OnStaminaRecoverysWindowButtonClick()
    {
        // スタミナが現在のスタミナ上限値以下の場合
        if (DRSharedUIUtility.GetNowUserStamina() <= DRData.DRDataManager.Instance.UserManager.Player.StaminaMax)
        {
            //スタミナ回復アイテム所持していて、最大じゃないなら
            if (0 < DRTemporaryGameData.Network.YellCount &&　DRSharedUIUtility.GetNowUserStamina() < DRData.DRDataManager.Instance.UserManager.Player.StaminaMax)
            {
                //スタミナ回復アイテム使用のポップアップの表示

                StaminaRecoveryItemPopupSettings = DRPopUpUtility.GetDefaultPopupMessageBoxSettings();
                // Chosen only when YellCount is positive and stamina is below max. Example with
                // max 50: stamina 48 and YellCount 2 opens this prompt. YellCount 0, or stamina
                // exactly 50, takes the else branch to the magic-stone prompt. The full notice
                // further down is reached only when GetNowUserStamina exceeds the maximum. That
                // helper clamps only recovered values, so this happens only when the stored
                // stamina is already above it.
                StaminaRecoveryItemPopupSettings.NumberOfButtons = DRCommonPopUpUIBase.EButtonNumber.Two;
                StaminaRecoveryItemPopupSettings.Title = Localization.Get("Quest_StaminaFullTitle");
                StaminaRecoveryItemPopupSettings.Message = Localization.Get("Quest_StaminaRecoveryItem");
                StaminaRecoveryItemPopupSettings.MessageSize = 24;
                StaminaRecoveryItemPopupSettings.Button1Text = Localization.Get("Common_Yes");
                StaminaRecoveryItemPopupSettings.Button2Text = Localization.Get("Common_No");
                StaminaRecoveryItemPopupSettings.BackButtonType = DRCommonPopUpUIBase.EBackKeyButtonType.Button2;
                StaminaRecoveryItemPopupSettings.PriorityLevel = DRCommonPopUpUIBase.EPriorityLevel.System;
                StaminaRecoveryItemPopupSettings.OnClickDelegate = this.OnClickStaminaRecoveryPopUp;
                // Both delegates point at this component, so the choice stored by the click
                // handler is the one the close handler reads.
                StaminaRecoveryItemPopupSettings.OnCloseDelegate = this.OnCloseStaminaRecoveryPopUp;
                DRPopUpUtility.Add(StaminaRecoveryItemPopupSettings);
            }
            //スタミナ回復アイテム不足、またはスタミナが最大なら
            else
            {
                //マジックストーンで回復

                //回復させるか聴くポップアップの表示
                CreateUseMagicStoneRecoveryStaminaPopUp();
            }

        }
        //既にスタミナは最大
        else
        {
            //スタミナ最大ポップアップの表示
            DRCommonPopUpMessageBox.Settings setting = DRPopUpUtility.GetDefaultPopupMessageBoxSettings();
            setting.NumberOfButtons = DRCommonPopUpUIBase.EButtonNumber.One;
            setting.Title = Localization.Get("Quest_StaminaFullTitle");
            setting.Message = Localization.Get("Quest_StaminaFull_RecoveryText");
            setting.PriorityLevel = DRCommonPopUpUIBase.EPriorityLevel.System;
            setting.Button1Style = DRCommonPopUpFrameBase.EButtonStyle.Blue;
            setting.Button1Text = Localization.Get("Common_Close");;
            setting.BackButtonType = DRCommonPopUpUIBase.EBackKeyButtonType.Button1;
            DRPopUpUtility.Add(setting);
        }
    }

    /// <summary>
    /// Builds the two-button magic-stone prompt with the recovery cost in its message. It is
    /// reached from the window button or after the item prompt closes without Yes.
    /// </summary>
    void CreateUseMagicStoneRecoveryStaminaPopUp()
    {
        //スタミナ回復マジックストーンで回復させるか聴くポップアップの表示
        int staminaRecoverCost = DRData.DRDataManager.Instance.EconomyManager.CostStaminaRecover;
        // A new settings object replaces the field each time, so OnClickStaminaPopUp closes the
        // most recently shown prompt.
        StaminaShortPopupSettings = DRPopUpUtility.GetDefaultPopupMessageBoxSettings();
        StaminaShortPopupSettings.NumberOfButtons = DRCommonPopUpUIBase.EButtonNumber.Two;
        StaminaShortPopupSettings.Title = Localization.Get("Quest_StaminaFullTitle");
        StaminaShortPopupSettings.Message = string.Format(Localization.Get("Quest_StaminaShortText"), staminaRecoverCost.ToString());
        StaminaShortPopupSettings.Button1Text = Localization.Get("Quest_StaminaShortYes");
        StaminaShortPopupSettings.Button2Text = Localization.Get("Common_No");
        StaminaShortPopupSettings.BackButtonType = DRCommonPopUpUIBase.EBackKeyButtonType.Button2;
        StaminaShortPopupSettings.PriorityLevel = DRCommonPopUpUIBase.EPriorityLevel.System;
        StaminaShortPopupSettings.OnClickDelegate = this.OnClickStaminaPopUp;
        StaminaShortPopupSettings.OnCloseDelegate = this.OnCloseStaminaPopUp;
        DRPopUpUtility.Add(StaminaShortPopupSettings);
    }

    /// <summary>
    /// ギフトボックスシーン移動
    /// </summary>
    private void OnSuccessGiftBox()
    {
        // Runs only after the present list request succeeds.
        DRCommonUIUtility.ChangeScene("PresentBoxScene");
    }
}
