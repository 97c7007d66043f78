/*
 * Popup shown when a friend request fails because the friend list is full; it offers the friend
 * list, a back action and a paid friend-capacity expansion. Awake resolves the platform used to
 * look up the expansion product, then sets the texts and the expand button's gray-out state from
 * the player's current maximum. Purchasing chains popups: a yes/no confirm records the pressed
 * button in PushButtonYesNo, and its close callback then acts on that choice. That callback either
 * shows a magic-stone shortage popup when stones are zero or below, or starts a shop exchange
 * request whose success shows a confirmation popup. Navigation and fatal errors close this popup
 * through the inherited Settings.
 */
using UnityEngine;

/// <summary>
/// DRPopUpRequestFriendUserManager instantiates this popup and assigns its Settings before adding
/// it.
/// </summary>
public class DRPopUpFriendRequestLimitManager : DRPopUpWindowBase
{
    public UILabel TitleLabel;
    public UILabel MessageLabel;
    public GameObject ExtensionFriendButtonObj;
    //プラットフォームのタイプ
    private DRData.EPlatformType TempPlatformType;
    //各ポップアップボタンの押したボタン関連
    protected EMSPopUpPushButtonYesNo PushButtonYesNo = EMSPopUpPushButtonYesNo.None;
    //各ポップアップSettings
    private DRCommonPopUpMessageBox.Settings SuccessPopUpSetting;
    /// <summary>
    /// Kept so the yes/no click handler can close the popup it belongs to.
    /// </summary>
    private DRCommonPopUpMessageBox.Settings YesNoPopUpSetting;
    //魔法石不足確認ポップアップ
    private DRCommonPopUpMessageBox.Settings MagicStoneShortPopupSettings;

    /////////////////////////////////////////////////////

    public enum EMSPopUpPushButtonYesNo
    {
        /// <summary>
        /// Value before any button in the confirm popup has been pressed.
        /// </summary>
        None = 0,

        Yes = 1,

        No = 2,
    }

    /////////////////////////////////////////////////////

    private void Awake()
    {
        //プラットフォームのタイプを先読みしておく
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            this.TempPlatformType = DRData.EPlatformType.iOS;
        }
        //Androidのとき
        else if (Application.platform == RuntimePlatform.Android)
        {
            this.TempPlatformType = DRData.EPlatformType.Android;
        }
        //エディタのとき
        else
        {
            // Editor and every other non-iOS platform use the Android product entry.
            this.TempPlatformType = DRData.EPlatformType.Android;
        }

        //フレンド最大人数UPしてなかったら
        if (DRData.DRDataManager.Instance.UserManager.FriendCountMyMax < DRData.DRDataManager.Instance.ParameterManager.UserParameters.FriendCountServerMax)
        {
            // Reached when the player's maximum is still below the server maximum, so expansion is
            // possible.
            this.TitleLabel.text = Localization.Get("Friend_RequestLimit_PopUpTitle");
            this.MessageLabel.text = Localization.Get("Friend_RequestLimit_PopUpMessage");
            // The two branches pass opposite flags, so the expand button's gray-out state differs
            // between "can expand" and "already expanded".
            DRCommonUIUtility.ChangeButtonGrayOut(false, true, this.ExtensionFriendButtonObj);
        }
        //フレンド最大人数UPしてたら
        else
        {
            // Release texts are shown once the player's maximum has reached the server maximum.
            this.TitleLabel.text = Localization.Get("Friend_RequestLimit_PopUpTitle_Release");
            this.MessageLabel.text = Localization.Get("Friend_RequestLimit_PopUpMessage_Release");
            DRCommonUIUtility.ChangeButtonGrayOut(true, false, this.ExtensionFriendButtonObj);
        }
    }

    /// <summary>
    /// 更新処理
    /// </summary>
    private void Update()
    {
        //Androidバックキーが押されたら
        if (IsPushingAndroidBackButton())
        {
            //戻るボタンの処理に移行
            OnBackButtonClick();
        }
    }

    /// <summary>
    /// フレンドリストボタン押下
    /// </summary>
    public void OnFriendListButtonClick()
    {
        //直前のシーン名記憶
        DRTemporaryGameData.FriendMenuPropearty.FriendListPreviousSceneName = DRTemporaryGameData.DRSceneNameHistory.NowSceneName;

        //フレンド一覧へ遷移
        DRSceneTransCtrl.Inst.PushScene("FriendListScene", DRFadeManager.FadeType.DarkFade, true);

        //このポップアップは閉じる
        DRPopUpUtility.Close(this.Settings);
    }

    /// <summary>
    /// マーケット誘導ボタン押下時
    /// </summary>
    public void OnClickPurchaseButton()
    {
        //フレンド最大人数まで拡張済みなら
        if (DRData.DRDataManager.Instance.UserManager.FriendCountMyMax >= DRData.DRDataManager.Instance.UserManager.FriendCountServerMax)
        {
            // Already at the maximum: show a one-button notice and skip the purchase flow.
            this.CreateConfirmPopUp(Localization.Get("MagicStoneShop_FriendExpansionOver"), Localization.Get("Common_Close"));
            return;
        }

        //通知内容
        string NoticeContents = string.Format(Localization.Get("MagicStoneShop_PopUpFriend"), DRData.DRDataManager.Instance.EconomyManager.ProductExpansionFriendsDict[this.TempPlatformType].Item.Amount, DRData.DRDataManager.Instance.UserManager.FriendCountMyMax);

        string BtnYes = Localization.Get("MagicStoneShop_PopUpFriend_Btn_Yes");

        string BtnNo = Localization.Get("MagicStoneShop_PopUpFriend_Btn_No");

        //マーケット誘導確認ポップアップ表示
        this.CreateSelectPopUp(NoticeContents, BtnYes, BtnNo, DRCommonPopUpUIBase.EBackKeyButtonType.Button2, this.OnPurchasePopUpButtonClick, this.OnPurchasePopUpClose);
    }

    /// <summary>
    /// 戻るボタン押下ボタン
    /// </summary>
    public void OnBackButtonClick()
    {
        //画面遷移
        DRSceneTransCtrl.Inst.PushScene(DRTemporaryGameData.FriendMenuPropearty.PreviousSceneName, DRFadeManager.FadeType.DarkFade, true);

        //このポップアップは閉じる
        DRPopUpUtility.Close(this.Settings);
    }

    /// <summary>
    /// マーケット誘導ポップアップボタン押下処理
    /// </summary>
    public void OnPurchasePopUpButtonClick(DRCommonPopUpFrameBase popupBox, DRCommonPopUpUIBase.EButtonType buttonType)
    {
        // Button1 is yes and Button2 is no; each closes the confirm popup and records the choice.
        // OnPurchasePopUpClose, registered as the close delegate, then acts on that choice. Other
        // button types leave the stored value unchanged.
        switch (buttonType)
        {
            //「はい」
            case DRCommonPopUpUIBase.EButtonType.Button1:
                DRPopUpUtility.Close(this.YesNoPopUpSetting);

                this.PushButtonYesNo = EMSPopUpPushButtonYesNo.Yes;
                break;

            //「いいえ」
            case DRCommonPopUpUIBase.EButtonType.Button2:
                DRPopUpUtility.Close(this.YesNoPopUpSetting);

                this.PushButtonYesNo = EMSPopUpPushButtonYesNo.No;
                break;
        }
    }

    /// <summary>
    /// マーケット誘導ポップアップが閉じる直前
    /// </summary>
    public void OnPurchasePopUpClose()
    {
        // A choice of No, or None, does nothing beyond the popup having closed.
        switch (this.PushButtonYesNo)
        {
            case EMSPopUpPushButtonYesNo.Yes:
                //魔法石不足していたら
                if (DRData.DRDataManager.Instance.EconomyManager.MagicStones <= 0)
                {
                    //魔法石確認ポップアップ表示
                    this.MagicStoneShortPopupSettings = DRPopUpUtility.GetDefaultPopupMessageBoxSettings();
                    // Two-button shortage prompt; the back key maps to Button2 (No).
                    this.MagicStoneShortPopupSettings.NumberOfButtons = DRCommonPopUpUIBase.EButtonNumber.Two;
                    this.MagicStoneShortPopupSettings.Title = Localization.Get("Quest_MagicStoneShortTitle");
                    this.MagicStoneShortPopupSettings.Message = Localization.Get("Quest_MagicStoneShortText");
                    this.MagicStoneShortPopupSettings.Button1Text = Localization.Get("Common_Yes");
                    this.MagicStoneShortPopupSettings.Button2Text = Localization.Get("Common_No");
                    this.MagicStoneShortPopupSettings.BackButtonType = DRCommonPopUpUIBase.EBackKeyButtonType.Button2;
                    // System priority, matching the other popups this class creates.
                    this.MagicStoneShortPopupSettings.PriorityLevel = DRCommonPopUpUIBase.EPriorityLevel.System;
                    // Routes the answer to OnClickMagicStonePopUp, which also closes this prompt.
                    this.MagicStoneShortPopupSettings.OnClickDelegate = this.OnClickMagicStonePopUp;
                    DRPopUpUtility.Add(this.MagicStoneShortPopupSettings);
                }
                else
                {
                    //魔法石足りていたらマーケットへ
                    var con = DRCommunicationManager.StartCommunication(DRConstant.ECommunicationType.PostShopExchange, false) as DRPostShopExchangeNetworkCtrl;
                    // Success shows the expansion confirmation; a fatal error closes this whole
                    // popup.
                    DRNetworkEventDefault ev = new DRNetworkEventDefault();
                    ev.OnSuccess = this.OnSuccessPutShopExchangeComplete;
                    ev.OnCloseFatalPopUp = this.OnCloseFatalErrorPopUp;
                    // The product ID comes from the platform-specific expansion entry chosen in
                    // Awake.
                    con.Init((int)DRData.DRDataManager.Instance.EconomyManager.ProductExpansionFriendsDict[this.TempPlatformType].ID, GARVONO.JALMEVIODataObject.fullPrinevoPurchaseRate, ev);
                }
                break;

            case EMSPopUpPushButtonYesNo.No:
                break;
        }
    }

    /// <summary>
    /// 魔法石不足確認ポップアップボタン押下処理
    /// </summary>
    public void OnClickMagicStonePopUp(DRCommonPopUpFrameBase popupFrame, DRCommonPopUpUIBase.EButtonType buttonType)
    {
        // Yes moves to the magic stone shop and also closes this limit popup. In both cases the
        // shortage prompt itself is closed afterwards.
        if (buttonType == DRCommonPopUpUIBase.EButtonType.Button1)
        {
            //ショップへ
            DRSceneTransCtrl.Inst.PushScene("PurchaseMagicStoneScene", DRFadeManager.FadeType.DarkFade, true);

            //このポップアップは閉じる
            DRPopUpUtility.Close(this.Settings);
        }
        // Runs for every button, so the shortage prompt never stays open after an answer.
        DRPopUpUtility.Close(this.MagicStoneShortPopupSettings);
    }

    /// <summary>
    /// マーケット作成処理（戻る遷移あり）
    /// </summary>
    /// <param name="Message">内容</param>
    /// <param name="Button1Text">確認ボタン_テキスト</param>
    protected void CreateConfirmPopUp(string Message, string Button1Text)
    {
        //ポップアップ作成処理
        this.SuccessPopUpSetting = DRPopUpUtility.GetDefaultPopupMessageBoxSettings();
        // One green button; the back key maps to it. Used both for the "already at maximum" notice
        // and for the purchase success message.
        this.SuccessPopUpSetting.NumberOfButtons = DRCommonPopUpUIBase.EButtonNumber.One;
        this.SuccessPopUpSetting.Message = Message;
        this.SuccessPopUpSetting.Button1Text = Button1Text;
        this.SuccessPopUpSetting.Button1Style = DRCommonPopUpFrameBase.EButtonStyle.Green;
        this.SuccessPopUpSetting.BackButtonType = DRCommonPopUpUIBase.EBackKeyButtonType.Button1;
        this.SuccessPopUpSetting.PriorityLevel = DRCommonPopUpUIBase.EPriorityLevel.System;
        DRPopUpUtility.Add(this.SuccessPopUpSetting);
    }

    /// <summary>
    /// マーケット選択ポップアップ作成処理（ポップアップを積む）
    /// </summary>
    /// <param name="Message">内容</param>
    /// <param name="Button1Text">はい_テキスト</param>
    /// <param name="Button2text">いいえ_テキスト</param>
    /// <param name="backButtonType">戻るボタン時挙動</param>
    /// <param name="ClickDelg">クリックデリゲード</param>
    /// <param name="CloseDelg">クローズデリゲード</param>
    protected void CreateSelectPopUp(string Message, string Button1Text, string Button2text, DRCommonPopUpUIBase.EBackKeyButtonType backButtonType, DRCommonPopUpFrameBase.OnClickDelegateType ClickDelg, DRCommonPopUpUIBase.OnCloseDelegateType CloseDelg)
    {
        //ポップアップ作成
        DRCommonPopUpMessageBox.Settings setting = DRPopUpUtility.GetDefaultPopupMessageBoxSettings();
        // Yes is green and No is blue. The settings are stored in YesNoPopUpSetting so the click
        // handler can close this exact popup.
        setting.NumberOfButtons = DRCommonPopUpUIBase.EButtonNumber.Two;
        setting.Message = Message;
        setting.Button1Text = Button1Text;
        setting.Button1Style = DRCommonPopUpFrameBase.EButtonStyle.Green;
        setting.Button2Text = Button2text;
        setting.Button2Style = DRCommonPopUpFrameBase.EButtonStyle.Blue;
        setting.BackButtonType = backButtonType;
        setting.OnClickDelegate = ClickDelg;
        setting.OnCloseDelegate = CloseDelg;
        setting.PriorityLevel = DRCommonPopUpUIBase.EPriorityLevel.System;
        // Overwrites any earlier yes/no settings, so only the most recent confirm popup can be
        // closed by the click handler.
        this.YesNoPopUpSetting = setting;
        DRPopUpUtility.Add(setting);
    }

    /// <summary>
    /// ショップで買う（成功時）
    /// </summary>
    private void OnSuccessPutShopExchangeComplete()
    {
        string RealFriendMessage = string.Empty;
        string RealFriendButtonMessage = string.Empty;
        // Formatted with FriendCountMyMax as read at success time, so it shows whatever the user
        // manager holds after the exchange.
        RealFriendMessage = string.Format(Localization.Get("MagicStoneShop_PopUpFriendSuccess"), DRData.DRDataManager.Instance.UserManager.FriendCountMyMax);
        RealFriendButtonMessage = Localization.Get("MagicStoneShop_PopUpFriendSuccess_OK");
        this.CreateConfirmPopUp(RealFriendMessage, RealFriendButtonMessage);
    }

    /// <summary>
    /// フェイタル発生時の閉じるイベント
    /// </summary>
    private void OnCloseFatalErrorPopUp()
    {
        //このポップアップは閉じる
        DRPopUpUtility.Close(this.Settings);
    }
}
