/*
 * Opens the friend point exchange popup and, when the popup closes, refreshes the shown friend
 * point total and both gacha guarantee tables. The click handler pauses swipe checking,
 * instantiates the popup under this object and fills a default popup settings object. It gives the
 * filled settings to the popup component and then registers them with DRPopUpUtility.
 */
using UnityEngine;

//===================================================================================
//===================================================================================
public class DRFriendPointExchange : MonoBehaviour
{
    //===========================================================================================================
    //===========================================================================================================
    // パブリック.
    //===========================================================================================================
    //===========================================================================================================
    public GameObject RefFriendPointExchangePopUpObj;
    public DRGachaTopSceneBroadcastMessageSender RefBroadcastMessageSender;

    // ハイガチャ保障回数.
    public DRFriendGachaTableObserverSetter RefFriendGachaTableSetter;

    // ハイスペシャルガチャ保障回数.
    public DRHighFriendGachaTableObserverSetter RefHighFriendGachaTableSetter;

    /// <summary>
    /// 保有フレンドポイント.
    /// </summary>
    /// Public Value****************************************************************************************
    public UILabel RefFriendPointLabel;

    //===========================================================================================================
    //===========================================================================================================
    //===========================================================================================================
    //===========================================================================================================
    public void OnFriendPointExchangeButtonClick()
    {
        // Swipe checking is stopped before the popup is built.
        this.RefBroadcastMessageSender._OnStopSwipeCheck(this.gameObject);

        // The popup prefab is instantiated as a child of this object's transform.
        GameObject panel = DRUtility.Instantiate(RefFriendPointExchangePopUpObj, this.gameObject.transform);
        DRPopUpOriginalBox.Settings setting = DRPopUpUtility.GetDefaultOriginalPopupSettings();
        DRCommonPopUpUIBase.OnCloseDelegateType onClose = new DRCommonPopUpUIBase.OnCloseDelegateType(() =>
        {
            // Runs only when the popup closes. The label is rewritten from the current friend
            // point balance after CheckValueCountStop, so an exchange made inside the popup shows
            // up here.
            RefFriendPointLabel.text = DRCommonUIUtility.CheckValueCountStop(DRCommonUIUtility.CountStopCheckType.FriendPoint, DRData.DRDataManager.Instance.EconomyManager.FriendPoints).ToString();

            // Both guarantee tables are set again after the balance, so their displays follow the
            // state after the exchange.
            this.RefFriendGachaTableSetter.Set();
            this.RefHighFriendGachaTableSetter.Set();
        });

        setting.Panel = panel.GetComponent<UIPanel>();
        // Not centered; the popup is placed at the fixed offset (0, 5) instead.
        setting.CenterPanel = false;
        setting.Location = new Vector2(0f, 5f);
        setting.OnCloseDelegate = onClose;

        // The popup component receives the filled settings, including the close callback, before
        // they are registered with Add.
        panel.GetComponent<DRFriendPointExchangePopUp>().Settings = setting;

        DRPopUpUtility.Add(setting);
    }
}
