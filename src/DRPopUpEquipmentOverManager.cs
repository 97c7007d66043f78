/*
 * Handles the buttons of the equipment-over-limit popup: expanding the equipment cap with magic
 * stones, going to attach equipment, or going to sell equipment. The expansion button has three
 * outcomes: it reports that the server maximum is reached, offers the paid expansion when enough
 * stones are held, or offers to go and buy stones. Each of the two-button message boxes records
 * the pressed button in ButtonClickType from its click handler, and its close handler then acts on
 * that field. A confirmed purchase posts a shop exchange, while a confirmed stone shortage closes
 * this popup and pushes the stone purchase scene. After a successful exchange an alert shows the
 * cap; closing it moves on to the scene saved in UnitOverNextSceneName unless the count still
 * meets the cap.
 */
using UnityEngine;
using DRData;
using GARVONO;

/// <summary>
/// 装備所持超過ポップアップの管理枠
/// </summary>
public class DRPopUpEquipmentOverManager : MonoBehaviour
{
    /// <summary>
    /// かけら石追加ポップアップのインスタンス化
    /// </summary>
    public GameObject PurchaseMagicStonePopUpObj;

    /// <summary>
    /// ボタンクリック
    /// </summary>
    private DRPopUpUtility.ButtonClickType ButtonClickType;

    /// <summary>
    /// 購入画面ポップアップの設定
    /// </summary>
    private DRCommonPopUpMessageBox.Settings PurchasePopUpSetting;

    /// <summary>
    /// かけら石不足ポップアップの設定
    /// </summary>
    private DRCommonPopUpMessageBox.Settings InsufficientPopUpSetting;

    /// <summary>
    /// 装備取得に使用するプラットフォーム管理変数
    /// </summary>
    private EPlatformType TempPlatformType;
    
    /// <summary>
    /// 設定
    /// </summary>
    public DRCommonPopUpUIBase.Settings Settings
    {
        get;
        set;
    }

    /// <summary>
    /// 装備所持数の超過管理枠
    /// </summary>
    public DREquipmentOverManager EquipmentOverManager
    {
        get;
        set;
    }

    /// <summary>
    /// Picks the platform key used to look up the expansion product in
    /// ProductExpansionEquipmentsDict; it is set again each time the object is enabled.
    /// </summary>
    private void OnEnable()
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            TempPlatformType = EPlatformType.iOS;
        }
        else if (Application.platform == RuntimePlatform.Android)
        {
            TempPlatformType = EPlatformType.Android;
        }
        else
        {
            // Unity emulator用
            TempPlatformType = EPlatformType.Android;
        }
    }

	/// <summary>
	/// 拡張ボタンクリック
	/// </summary>
	public void OnExtensionButtonClick()
	{
        // 上限に達しているかどうか判定
        var equipmentCountMyMax = DRDataManager.Instance.EquipmentManager.EquipmentCountMyMax;
        // A null EquipmentCountMyMax skips this block and goes on to the purchase offer. Only a
        // known cap at or above EquipmentCountServerMax blocks expansion.
        if (equipmentCountMyMax != null && equipmentCountMyMax >= DRDataManager.Instance.EquipmentManager.EquipmentCountServerMax)
        {
            // 上限に達しているので拡張できない旨を通知
            var message = Localization.Get("MagicStoneShop_EquipmentExpansionOver"); //現在、装備所持数を拡張することができません。
            var button1Title = Localization.Get("Common_Close");   //閉じる
            DRPopUpUtility.CreateAlertPopup(string.Empty, message, button1Title, DRCommonPopUpFrameBase.EButtonStyle.Blue, DRCommonPopUpUIBase.EPriorityLevel.System, null);
            return;
        }

        // Cost of the expansion product for the current platform; the same entry's Item.Amount
        // appears in the offer text.
        var magicStonePrice = DRDataManager.Instance.EconomyManager.ProductExpansionEquipmentsDict[TempPlatformType].Cost;
        // かけら石所持数に応じてポップアップのメッセージを制御
        if (DRDataManager.Instance.EconomyManager.MagicStones >= magicStonePrice)
        {
            // Fills the localized template with the amount added and the current
            // EquipmentCountMyMax.
            var message = string.Format(Localization.Get("MagicStoneShop_PopUpEquipment"), DRDataManager.Instance.EconomyManager.ProductExpansionEquipmentsDict[TempPlatformType].Item.Amount.ToString(), DRDataManager.Instance.EquipmentManager.EquipmentCountMyMax.ToString()); //装備をかけら石800個で、最大20個拡張することができます
            var button1Title = Localization.Get("MagicStoneShop_PopUpEquipment_Btn_Yes"); //はい
            var button2Title = Localization.Get("MagicStoneShop_PopUpEquipment_Btn_No"); //いいえ
            // The back key maps to Button2, so it counts as declining. OnPurchasePopUpButtonClick
            // records the choice, and OnPurchasePopUpClose acts on it.
            PurchasePopUpSetting = DRPopUpUtility.CreateTowButtonMessageBoxPopup(
                "",
                message,
                button1Title,
                button2Title,
                DRCommonPopUpUIBase.EBackKeyButtonType.Button2,
                DRCommonPopUpUIBase.EPriorityLevel.System,
                OnPurchasePopUpButtonClick,
                OnPurchasePopUpClose);
            DRPopUpUtility.Add(PurchasePopUpSetting);
        }
        else
        {
            var title = Localization.Get("UnitCheck_PurchaseMagicStone_PopUpTitle"); //プレミアムストーン不足
            var message = Localization.Get("UnitCheck_PurchaseMagicStone_PopUpMessage"); //プレミアムストーンが足りません。プレミアムストーンを購入しますか？
            var button1Title = Localization.Get("Common_Yes"); //はい
            var button2Title = Localization.Get("Common_No"); //いいえ
            // Same two-button pattern as the purchase offer, wired to the shortage handlers
            // instead.
            InsufficientPopUpSetting = DRPopUpUtility.CreateTowButtonMessageBoxPopup(
                 title,
                message,
                button1Title,
                button2Title,
                DRCommonPopUpUIBase.EBackKeyButtonType.Button2,
                DRCommonPopUpUIBase.EPriorityLevel.System,
                OnInsufficientPopUpButtonClick,
                OnInsufficientPopUpClose);
            DRPopUpUtility.Add(InsufficientPopUpSetting);
        }		
	}

    /// <summary>
    /// 装備付加するボタンクリック
    /// </summary>
    public void OnAttachEquipButtonClick()
    {
        //ガチャ結果データを削除(装備だけでなく、ユニットやかけら石もできるだけ長く保持したい場合は、この処理の追加が必要）
        DRTemporaryGameData.GachaResultData.RemovePresents();

        //装備選択シーンへ移行
        DRTemporaryGameData.FormationEquipmentData.SelectEquipmentData = null;
        // Clears both formation selections so the selection scene starts with nothing chosen.
        DRTemporaryGameData.FormationEquipmentData.SelectAttachEquipTargetUnitData = null;
        // The SelectAttachEquipment list type makes DRSelectedEquipmentDataBanner keep its sale
        // options hidden.
        DREquipmentSelectUIUtility.SetUpEquipmentSelectUI(DREquipmentSelectUIUtility.ListTypeID.SelectAttachEquipment, "FormationTopScene", "Formation_EquipmentSelect_Select");
        DRCommonUIUtility.ChangeScene("EquipmentSelectScene");
        // The scene change is requested before this popup is closed.
        DRPopUpUtility.Close(this.Settings);
    }

    /// <summary>
    /// 売却するボタンクリック
    /// </summary>
    public void OnSaleButtonClick()
    {
        //ガチャ結果データを削除(装備だけでなく、ユニットやかけら石もできるだけ長く保持したい場合は、この処理の追加が必要）
        DRTemporaryGameData.GachaResultData.RemovePresents();

        //装備選択シーンへ移行
        DRTemporaryGameData.FormationEquipmentData.ResetPreviousScrollData(); //一覧表示スクロール値をリセット
        DREquipmentSelectUIUtility.SetUpEquipmentSelectUI(DREquipmentSelectUIUtility.ListTypeID.EquipmentSale, "FormationTopScene", "Formation_EquipmentSelect_Sale");
        // Emptied so the sale banner in the selection scene starts at zero items, price 0 and
        // fragment value 0.
        DRTemporaryGameData.FormationEquipmentData.SaleEquipmentDataList.Clear();
        DRCommonUIUtility.ChangeScene("EquipmentSelectScene");
        DRPopUpUtility.Close(this.Settings);
    }

    /// <summary>
    /// 購入画面ポップアップボタンクリック
    /// </summary>
    /// <param name="popupBox">ポップアップボックス</param>
    /// <param name="buttonType">ボタンの種類</param>
    private void OnPurchasePopUpButtonClick(DRCommonPopUpFrameBase popupBox, DRCommonPopUpUIBase.EButtonType buttonType)
    {
        switch (buttonType)
        {
            case DRCommonPopUpUIBase.EButtonType.Button1:
                DRPopUpUtility.Close(PurchasePopUpSetting);
                ButtonClickType = DRPopUpUtility.ButtonClickType.Button1Click;
                break;
            case DRCommonPopUpUIBase.EButtonType.Button2:
                DRPopUpUtility.Close(PurchasePopUpSetting);
                ButtonClickType = DRPopUpUtility.ButtonClickType.Button2Click;
                break;
        }
    }

    /// <summary>
    /// 購入画面ポップアップクローズ
    /// </summary>
    private void OnPurchasePopUpClose()
    {
        // ButtonClickType is shared by the purchase and shortage popups, so it holds whatever the
        // most recent click handler wrote.
        switch (ButtonClickType)
        {
            case DRPopUpUtility.ButtonClickType.Button1Click:
                // The returned controller is cast to DRPostShopExchangeNetworkCtrl. Init receives
                // the product ID, a rate value and the handler; success leads to the cap alert,
                // and a fatal error closes this popup.
                var repo = DRCommunicationManager.StartCommunication(DRConstant.ECommunicationType.PostShopExchange, false, false) as DRPostShopExchangeNetworkCtrl;
                var handler = new DRNetworkEventDefault();
                handler.OnSuccess = OnSuccessPutShopExchangeComplete;
                handler.OnCloseFatalPopUp = OnCloseFatalErrorPopUp;
                repo.Init(DRDataManager.Instance.EconomyManager.ProductExpansionEquipmentsDict.DRGetValue(TempPlatformType, true).ID, JALMEVIODataObject.fullPrinevoPurchaseRate, handler);
                break;
            case DRPopUpUtility.ButtonClickType.Button2Click:
                //無し
                break;
        }
    }

    /// <summary>
    /// かけら石不足ポップアップボタンクリック
    /// </summary>
    /// <param name="popupBox">ポップアップボックス</param>
    /// <param name="buttonType">ボタンの種類</param>
    private void OnInsufficientPopUpButtonClick(DRCommonPopUpFrameBase popupBox, DRCommonPopUpUIBase.EButtonType buttonType)
    {
        switch (buttonType)
        {
            case DRCommonPopUpUIBase.EButtonType.Button1:
                DRPopUpUtility.Close(InsufficientPopUpSetting);
                ButtonClickType = DRPopUpUtility.ButtonClickType.Button1Click;
                break;
            case DRCommonPopUpUIBase.EButtonType.Button2:
                DRPopUpUtility.Close(InsufficientPopUpSetting);
                ButtonClickType = DRPopUpUtility.ButtonClickType.Button2Click;
                break;
        }
    }

    /// <summary>
    /// かけら石不足ポップアップクローズ
    /// </summary>
    private void OnInsufficientPopUpClose()
    {
        switch (ButtonClickType)
        {
            case DRPopUpUtility.ButtonClickType.Button1Click:
                // Closes this over-limit popup before pushing the purchase scene.
                DRPopUpUtility.Close(this.Settings);
                CreatePurchaseMagicStonePopup();
                break;
            case DRPopUpUtility.ButtonClickType.Button2Click:
                //無し
                break;
        }
    }

    /// <summary>
    /// 送信成功（かけら石同期お知らせ）
    /// </summary>
    private void OnSuccessPutShopExchangeComplete()
    {
        string message = string.Empty;
        string successButtonTitle = string.Empty;
        // Shows EquipmentCountMyMax as it is held when the success handler runs.
        message = string.Format(Localization.Get("MagicStoneShop_PopUpEquipmentSuccess"), DRDataManager.Instance.EquipmentManager.EquipmentCountMyMax);         //装備所持数は、最大{0}個になりました。
        successButtonTitle = Localization.Get("MagicStoneShop_PopUpEquipmentSuccess_OK");
        DRPopUpUtility.CreateAlertPopup(
            string.Empty
            , message
            , successButtonTitle
            , DRCommonPopUpFrameBase.EButtonStyle.Green
            , DRCommonPopUpUIBase.EPriorityLevel.System
            , OnPurchaseCheckPopUpClose);
    }

    /// <summary>
    /// 致命的エラー
    /// </summary>
    private void OnCloseFatalErrorPopUp()
    {
        DRPopUpUtility.Close(this.Settings);
    }

    /// <summary>
    /// 購入後チェック
    /// </summary>
    private void OnPurchaseCheckPopUpClose()
    {
        // 所持数の上限を超過したままの場合は何もしない
        var equipmentCountMyMax = DRDataManager.Instance.EquipmentManager.EquipmentCountMyMax;
        // When the cap is known and the count for EEquipmentState.OFF still meets or exceeds it,
        // the method returns with this popup left open. A cap with no value skips this check.
        if (equipmentCountMyMax.HasValue && DRDataManager.Instance.EquipmentManager.GetEquipedUnitCount(EEquipmentState.OFF) >= equipmentCountMyMax.Value)
        {
            return;
        }

        // 購入が完了してシーン移行時に所持数の上限を超えていた場合、
        // UnitOverSceneに足止めするだけの処理を行う
        var nextSceneName = DRTemporaryGameData.UnitCheckData.UnitOverNextSceneName;
        // A true result closes the popup and returns without pushing nextSceneName.
        if (DRCommonUIUtility.ChangeSceneWithUnitOverCheck(nextSceneName))
        {
            DRPopUpUtility.Close(Settings);
            return;
        }

        // 次のシーンへ
        DRSceneTransCtrl.Inst.PushScene(nextSceneName, DRFadeManager.FadeType.DarkFade, true, false);

        // The popup is closed after the push is requested.
        DRPopUpUtility.Close(Settings);
    }

    /// <summary>
    /// プレミアムストーン購入画面への遷移
    /// </summary>
    private void CreatePurchaseMagicStonePopup()
    {
        //プレミアムストーン購入画面へ
        DRSceneTransCtrl.Inst.PushScene("PurchaseMagicStoneScene", DRFadeManager.FadeType.DarkFade, true, false);
    }
}
