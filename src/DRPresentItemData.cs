/*
 * Backs one row of the gift box list, which shows either a present or a serial code.
 * SetPresentItemData or SetSerialData fills the matching sub-view, hides the other, and keeps the
 * list manager. For a present, the receive button checks unit, equipment and stamina limits before
 * OnCommunicationGetPresent sends the request, and OnSuccess shows a result popup whose closing
 * rebuilds the list. For a serial code, the button asks for confirmation first.
 * OnSerialPopUpButtonClick records the choice, and OnSerialPopUpClose copies the code and opens an
 * app or web link.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using DRData;

/// <summary>
/// プレゼント情報のデータ制御
/// </summary>
public class DRPresentItemData : MonoBehaviour
{
    /// <summary>
    /// プレゼントの中身
    /// </summary>
    [Serializable]
    public class PresentData
    {
        /// <summary>
        /// オブジェクト
        /// </summary>
        public GameObject DataObj;

        /// <summary>
        /// アイテム名
        /// </summary>
        public UILabel PresentLabel;

        /// <summary>
        /// 説明文
        /// </summary>
        public UILabel DescriptionLabel;

        /// <summary>
        /// 保存期限
        /// </summary>
        public UILabel RetentionPeriodLabel;

        /// <summary>
        /// アイテム画像
        /// </summary>
        public UITexture ItemTexture;
    }

    /// <summary>
    /// シリアルコードの中身
    /// </summary>
    [Serializable]
    public class SerialData
    {
        /// <summary>
        /// オブジェクト
        /// </summary>
        public GameObject DataObj;
        
        /// <summary>
        /// ボタンコライダー
        /// </summary>
        public BoxCollider2D ButtonCollider;

        /// <summary>
        /// タイトル
        /// </summary>
        public UILabel TitleLabel;

        /// <summary>
        /// シリアルコードのラベル
        /// </summary>
        public UILabel SerialIDLabel;

        /// <summary>
        /// 期限
        /// </summary>
        public UILabel LimitTimeLabel;

        /// <summary>
        /// 説明ラベル
        /// </summary>
        public UILabel DescriptionLabel;
    }

    /// <summary>
    /// プレゼントのデータ
    /// </summary>
    public PresentData RefPresentData;

    /// <summary>
    /// シリアルコードのデータ
    /// </summary>
    public SerialData RefSerialData;

    /// <summary>
    /// パスボタンやスロットを作る時の位置を調整するTransform
    /// </summary>
    public Transform RefTweenParentTransform;

	/// <summary>
	/// プレゼントのデータ
	/// </summary>
	private DRDataPresent PresentItemData;

	/// <summary>
	/// シリアルコードのデータ
	/// </summary>
	private DRSerialCode SerialCodeData;

    /// <summary>
    /// プレゼントリストの管理クラス
    /// </summary>
    private DRPresentListManager PresentListManager;

	/// <summary>
	/// リストへの追加が終了したか
	/// </summary>
	private bool IsFinishedAdd = false;
	/// <summary>
	/// Reports whether FinishAddSlideData has been called; the flag starts false.
	/// </summary>
	public bool IsFinishedAddSlideData
	{	
		get{return IsFinishedAdd;}
	}
	
	/// <summary>
	/// アイテム受け取りのポップアップ設定
	/// </summary>
	private DRCommonPopUpMessageBox.Settings ItemReceivePopUpSetting;

	/// <summary>
	/// シリアルコードポップアップでリンクに飛ぶのか
	/// </summary>
	private bool IsJumpLink = false;

	/// <summary>
	/// シリアルコード確認のポップアップ設定
	/// </summary>
	private DRCommonPopUpMessageBox.Settings SerialCheckPopUpSettings;

    #region 初期化, データ作成 - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -

    /// <summary>
    /// プレゼントアイテムのデータの作成
    /// </summary>
    /// <param name="presentItemData">プレゼントのデータ</param>
	/// <param name="presentListManager">プレゼントリストの管理クラス</param>
	public void SetPresentItemData(DRDataPresent presentItemData, DRPresentListManager presentListManager)
	{
        // Only one sub-view is active per row, so the same row object can show either a present or
        // a serial code.
        RefPresentData.DataObj.SetActive(true);
        RefSerialData.DataObj.SetActive(false);
        PresentItemData = presentItemData;
        PresentListManager = presentListManager;
        
        // お知らせのアイテム名
        RefPresentData.PresentLabel.text = DRCommonUIUtility.GetRewardDataName(PresentItemData.Reward);

        // お知らせの文面
        RefPresentData.DescriptionLabel.text = PresentItemData.Message;

        // The item texture loads asynchronously into ItemTexture, chosen by the present's reward.
        DRUtility.AsyncLoadAssetBundle(DRConstant.DetailedAssetBundleType.TexItem, PresentItemData.Reward, RefPresentData.ItemTexture);

        // お知らせの保存期間
        if (PresentItemData.TimeExpires != null)
        {
            DateTime expiryTime = new DateTime();
            // TimeExpires may be null, so the cast runs only inside the null check. A null expiry
            // shows the none text instead.
            expiryTime = (DateTime)PresentItemData.TimeExpires;

            // The expiry is adjusted by LocalOffsetTimeAppend before it is formatted as month/day
            // hour:minute.
            expiryTime = GARVONO.JALMEVIOUtilities.LocalOffsetTimeAppend(expiryTime);

            RefPresentData.RetentionPeriodLabel.text = string.Format(Localization.Get("Common_Period"), expiryTime.ToString("MM/dd HH:mm"));
        }
        else
        {
            RefPresentData.RetentionPeriodLabel.text = Localization.Get("Common_None");
        }
    }

	/// <summary>
	/// シリアルコードの作成
	/// </summary>
	/// <param name="serialCode">シリアルコードのデータ</param>
	/// <param name="presentListManager">プレゼントリストの管理クラス</param>
	public void SetSerialData(DRSerialCode serialCode, DRPresentListManager presentListManager)
    {
        RefPresentData.DataObj.SetActive(false);
        RefSerialData.DataObj.SetActive(true);
        SerialCodeData = serialCode;
        PresentListManager = presentListManager;

        // Serial fields are shown as given, with two adjustments. Content has literal backslash-n
        // sequences turned into line breaks, and the expiry is shown as the date over the time on
        // two lines.
        RefSerialData.TitleLabel.text = SerialCodeData.Title;

        // シリアルコードの文面        
        RefSerialData.DescriptionLabel.text = SerialCodeData.Content.Replace("\\n", "\n");

        // コード番号
        RefSerialData.SerialIDLabel.text = SerialCodeData.Code;

        // 有効期限
        RefSerialData.LimitTimeLabel.text = SerialCodeData.ExpiredAt.ToString("yyyy/MM/dd\nHH:mm:ss");  

        // コード番号のフォントサイズ
        RefSerialData.SerialIDLabel.fontSize = SerialCodeData.FontSize;
    }

	/// <summary>
	/// リスト追加終了
	/// </summary>
	public void FinishAddSlideData()
    {
		// Sets the flag read through IsFinishedAddSlideData; nothing here clears it again.
		IsFinishedAdd = true;
    }
    #endregion 初期化, データ作成 - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -

	#region ボタンハンドリング - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -
    /// <summary>
    /// アイテムの獲得ボタンを押す
    /// </summary>
	public void OnItemRecieveButtonClick()
	{
		// キャラクター数がいっぱいか
		bool isUnitMax = (DRData.DRDataManager.Instance.UnitManager.PlayerUnitOwnedDict.Count >= DRData.DRDataManager.Instance.UnitManager.UnitCountMyMax);
		// 装備数がいっぱいか
		bool isEquipmentMax = false;
		// The receive checks run in order. First, a unit or equipment reward that would overflow
		// storage is either refused outright (storage already full) or held for a confirmation
		// popup. Next, a yell entry is checked against stamina. Only when nothing stops it is the
		// request sent directly. A null equipment limit leaves isEquipmentMax false.
		int? equipmentCountMax = DRData.DRDataManager.Instance.EquipmentManager.EquipmentCountMyMax;
		if (equipmentCountMax != null)
		{
			// Full means the count GetEquipedUnitCount returns for the OFF state has reached the
			// limit.
			isEquipmentMax = (DRData.DRDataManager.Instance.EquipmentManager.GetEquipedUnitCount(DRData.EEquipmentState.OFF) >= (int)equipmentCountMax);
		}
		
		// キャラクター取得オーバーチェック
		if (PresentItemData.Reward.Type == ERewardType.Unit)
        {
            // When CheckGetUnitNumOver is true for the reward amount, the request is never sent
            // from this method. A player already at the unit maximum gets a refusal popup; anyone
            // else gets a confirmation popup.
            if(DRCommonUIUtility.CheckGetUnitNumOver(PresentItemData.Reward.Amount))
            {
                if(isUnitMax)
                {
                    // キャパシティオーバーで、プレゼントからもらえない
                    DRPopUpUtility.CreateAlertPopup( string.Empty, Localization.Get("GiftBox_Already_UnitOver"), Localization.Get("Common_Yes"), DRCommonPopUpFrameBase.EButtonStyle.Green, DRCommonPopUpUIBase.EPriorityLevel.System, null);
                    return;
                }

                // キャパシティオーバー確認
                DRCommonPopUpUIBase.OnCloseDelegateType closeDelegate = delegate()
                {
                    // The request is sent on close only if the list manager's IsStartGetPresent
                    // flag is set at that moment.
                    if(PresentListManager.IsStartGetPresent)
                    {
                        OnCommunicationGetPresent();
                    }
                };

                PresentListManager.CreateAlertPopUp(Localization.Get("GiftBox_AlertMessage"), closeDelegate);

                // Returning here leaves the request to the close delegate.
                return;
            }

            // 	装備取得キャパオーバーチェック
		}
		else if (PresentItemData.Reward.Type == ERewardType.Equipment)
		{
			// Uses the same two-step handling as units, with the equipment check and messages.
			if(DRCommonUIUtility.CheckGetEquipmentNumOver(PresentItemData.Reward.Amount))
            {
                if(isEquipmentMax)
                {
                    // キャパシティオーバーで、プレゼントからもらえない
                    DRPopUpUtility.CreateAlertPopup( string.Empty, Localization.Get("GiftBox_Already_EquipmentOver"), Localization.Get("Common_Yes"), DRCommonPopUpFrameBase.EButtonStyle.Green, DRCommonPopUpUIBase.EPriorityLevel.System, null);
                    return;
                }

                // キャパシティオーバー確認
                DRCommonPopUpUIBase.OnCloseDelegateType closeDelegate = delegate()
                {
                    if(PresentListManager.IsStartGetPresent)
                    {
                        OnCommunicationGetPresent();
                    }
                };

                PresentListManager.CreateAlertPopUp(Localization.Get("GiftBox_AlertMessage_Equipment"), closeDelegate);

                return;
            }

		}

        // 応援メッセージなら受け取り上限チェックを行う
        if (PresentListManager.GetNowListTypeID() == DRPresentListManager.ListTypeID.Yell)
        {
            bool isStaminaMaxOver;    //スタミナMax超過
            {
                // A refusal needs both conditions: stamina already at or above the maximum, and
                // the gain pushing it past. At 100 of 100, with a recovery value of 10 and an
                // amount of 1, next is 110 and the yell is refused. At 95 of 100 it is received,
                // even though 105 exceeds the maximum.
                isStaminaMaxOver = DRData.DRDataManager.Instance.UserManager.Player.Stamina >= DRData.DRDataManager.Instance.UserManager.Player.StaminaMax;
                int nextStamina = DRData.DRDataManager.Instance.UserManager.Player.Stamina + (DRData.DRDataManager.Instance.ParameterManager.YellParameters.ReceiverStaminaRecoveryValue * PresentItemData.Reward.Amount);
                if (nextStamina > DRData.DRDataManager.Instance.UserManager.Player.StaminaMax && isStaminaMaxOver)
                {
                    // スタミナ上限に達しているユーザーが応援メッセージ受取のアイテムを受け取る場合は、いったん受け取りを拒否
                    DRPopUpUtility.CreateAlertPopup(string.Empty, Localization.Get("GiftBox_Yell_Not_Receive_Message"), Localization.Get("Common_Close"), DRCommonPopUpFrameBase.EButtonStyle.Blue, DRCommonPopUpUIBase.EPriorityLevel.Game, null);
                    return;
                }
            }
        }

		// Rewards that need no check, or that pass every check, are requested at once.
		OnCommunicationGetPresent();
	}

    /// <summary>
    /// 通信を開始する
    /// </summary>
    public void OnCommunicationGetPresent()
    {
		DRPutUserPresentReceiveNetworkCtrl networkObj = DRCommunicationManager.StartCommunication( DRConstant.ECommunicationType.PutUserPresentsReceive, false) as DRPutUserPresentReceiveNetworkCtrl;
        
        // The request covers only this present: its ID is the single list entry, and OnSuccess is
        // attached to the event before Init receives it.
        List<long> ids = new List<long>();
        ids.Add(PresentItemData.ID);

        DRNetworkEvent<DRPutUserPresentReceiveNetworkCtrl.Result> networkEvent = new DRNetworkEvent<DRPutUserPresentReceiveNetworkCtrl.Result>();
        networkEvent.OnSuccess = this.OnSuccess;

        networkObj.Init(ids, networkEvent);
    }

	/// <summary>
	/// シリアルコードボタンを押したときの処理
	/// </summary>
	public void OnSerialButtonClick()
	{
		// リンク先がない場合は何もしない
		if (string.IsNullOrEmpty(SerialCodeData.UrlScheme) && string.IsNullOrEmpty(SerialCodeData.StoreUrl))
		{
			return;
		}

		// With no URL scheme the popup warns of a web jump. With one, it warns of an app jump,
		// even when a store URL also exists.
		string message = string.IsNullOrEmpty(SerialCodeData.UrlScheme) ? Localization.Get("GiftBox_Serial_JumpWebPopUp") : Localization.Get("GiftBox_Serial_JumpAppPopUp") ;

		// ポップアップの作成
		SerialCheckPopUpSettings = DRPopUpUtility.CreateYesNoPopupNotAdd(string.Empty, message, OnSerialPopUpButtonClick, OnSerialPopUpClose, DRCommonPopUpUIBase.EBackKeyButtonType.Button2);

		// ポップアップのフォントサイズを小さくする
		SerialCheckPopUpSettings.MessageSize = 23f;

		// ポップアップの追加
        DRPopUpUtility.Add(SerialCheckPopUpSettings);
	}

    #endregion ボタンハンドリング - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -
	
	#region 送信完了後の処理 - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -

	/// <summary>
	/// 受け取りをして成功した時の処理
	/// </summary>
	/// <param name="result">レスポンスデータ</param>
    private void OnSuccess(DRPutUserPresentReceiveNetworkCtrl.Result result)
    {
        string message = string.Empty;
        // The message depends on the active list tab. A non-empty Alert in the response replaces
        // the localized text in every case.
        switch (PresentListManager.GetNowListTypeID())
        {
            case DRPresentListManager.ListTypeID.Present:
                // Item rewards show only the item name; other reward types show the name and the
                // amount.
                if (PresentItemData.Reward.Type == ERewardType.Item)
                {
                    DRRewardItem rewardItem = PresentItemData.Reward as DRRewardItem;
                    message = string.IsNullOrEmpty(result.Alert)
                        ? string.Format(Localization.Get("GiftBox_ItemRecieve_Message_Item"),  rewardItem.Name)
                        : result.Alert;
                }
                else
                {
                    message =  string.IsNullOrEmpty(result.Alert)
                        ? string.Format(Localization.Get("GiftBox_ItemRecieve_Message"), PresentItemData.Reward.Name, PresentItemData.Reward.Amount.ToString())
                        : result.Alert;
                }
                
                //  チケットならば、reward_flagを更新
                if (PresentItemData.Reward.Type == ERewardType.Ticket)
                {
                    // Receiving a ticket resets the saved value under TicketGetCheckSaveKey to 0.
                    DRPlayerPrefs.SetInt(DRCommonUIUtility.TicketGetCheckSaveKey, 0);
                }
                break;
            case DRPresentListManager.ListTypeID.Yell:
                // On the yell tab, only item rewards set a message; for any other type it stays
                // empty. The message includes the stamina gained, which is the recovery value
                // times the amount, for example 10 × 3 = 30.
                if (PresentItemData.Reward.Type == ERewardType.Item)
                {
                    DRRewardItem rewardItem = PresentItemData.Reward as DRRewardItem;
                    message = string.IsNullOrEmpty(result.Alert)
                        ? string.Format(Localization.Get("GiftBox_YellRecieve_Message"),  rewardItem.Name, PresentItemData.Reward.Amount.ToString(), (DRData.DRDataManager.Instance.ParameterManager.YellParameters.ReceiverStaminaRecoveryValue * PresentItemData.Reward.Amount).ToString() )
                        : result.Alert;
                }
                break;
        }
        // The result popup has one green button, maps the back key to that button and uses System
        // priority. It rebuilds the present list through ReCreatePresentList when it closes.
        ItemReceivePopUpSetting = DRPopUpUtility.GetDefaultPopupMessageBoxSettings();

        ItemReceivePopUpSetting.NumberOfButtons = DRCommonPopUpUIBase.EButtonNumber.One;
        ItemReceivePopUpSetting.Message = message;
        ItemReceivePopUpSetting.Button1Text = Localization.Get("GiftBox_RecievePopUp_Btn");
        ItemReceivePopUpSetting.Button1Style = DRCommonPopUpFrameBase.EButtonStyle.Green;
        ItemReceivePopUpSetting.BackButtonType = DRCommonPopUpUIBase.EBackKeyButtonType.Button1;
        ItemReceivePopUpSetting.PriorityLevel = DRCommonPopUpUIBase.EPriorityLevel.System;
        ItemReceivePopUpSetting.OnCloseDelegate = PresentListManager.ReCreatePresentList;
        DRPopUpUtility.Add(ItemReceivePopUpSetting);

        // The home and gacha badges and the local notifications are refreshed after the popup is
        // queued.
        DRSharedUIUtility.ChangeHomeBadge();
        DRSharedUIUtility.ChangeGachaBadge();

        // ローカルプッシュ更新処理
        DRCommonUIUtility.RegisterLocalNotification();
    }

	/// <summary>
	/// シリアルコードの確認のポップアップでボタンを押したときの処理
	/// </summary>
	/// <param name="buttonType">押された種類</param>
	private void OnSerialPopUpButtonClick( DRCommonPopUpFrameBase popupFrame, DRCommonPopUpUIBase.EButtonType buttonType )
	{
		// リンク先に行く用に
		IsJumpLink = (buttonType == DRCommonPopUpUIBase.EButtonType.Button1) ? true : false;

		// 閉じる
		DRPopUpUtility.Close(SerialCheckPopUpSettings);
	}

	/// <summary>
	/// 確認ポップアップが消えた時の処理
	/// </summary>
	private void OnSerialPopUpClose()
	{
        // OnSerialPopUpButtonClick sets IsJumpLink only for Button1, so any other button closes
        // without copying or jumping.
        if (IsJumpLink == false)
		{
			return;
		}

		// クリップボードにコピー
		DRClipboard.CopyString(SerialCodeData.Code);

		// 飛ぶURL
		string jumpUrl = string.Empty;

        bool canOpenApp = false;
        // The app scheme is used only when UrlScheme and PackageName are both set and the Android
        // install check finds the package; otherwise StoreUrl is used. So an app-only code whose
        // app is missing opens nothing, though the code is still copied.
        canOpenApp = (!string.IsNullOrEmpty(SerialCodeData.UrlScheme) && !string.IsNullOrEmpty(SerialCodeData.PackageName)) && DRAppInstalledChecker.IsAppInstalled_Android(SerialCodeData.PackageName);

        if (canOpenApp)
        {
            // アプリへのリンクジャンプ処理
            jumpUrl = SerialCodeData.UrlScheme;
        }
        else
        {
            // WEBへのリンクジャンプ処理
            jumpUrl = SerialCodeData.StoreUrl;
        }
        
		if (!string.IsNullOrEmpty(jumpUrl))
		{
			// リンクに飛ぶ
			Application.OpenURL(jumpUrl);
		}
	}
	#endregion 送信完了後の処理 - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -
}
