/*
 * Drives the continue prompt shown during a quest battle and the requests its buttons start. On
 * enable it chooses between the free-continue and magic-stone description texts, and resizes the
 * panel depending on whether the hints button is visible. Continue buttons either send a
 * PutQuestContinue request, whose success callback tells RefContinueUIManager which revenge type
 * to use, or start a shop flow. That flow fetches shop items from the jalmevio_shop endpoint with
 * a 15-second timeout, writes two encrypted CSV tables, loads them into the local database and
 * queries billing inventory. Only when products come back does it offer a Yes/No popup leading to
 * the magic stone shop.
 */
using MiniJSON;
using UnityEngine;
using System.Collections;
using System.Collections.Generic ;
using System.Text;
using System.IO ;

using GARVONO;

/// <summary>
/// Every Ref field is dereferenced without a null check, so each must be set before the object is
/// enabled or a button is clicked.
/// </summary>
public class DRContinueTopUIManager : MonoBehaviour
{
    #region Public vars/props

    /// <summary>
    /// The owning continue UI: its IsMoving flag gates the continue buttons, and it receives the
    /// revenge type, the give-up action and the jump to the magic stone shop.
    /// </summary>
    public DRContinueUIManager RefContinueUIManager;
    public UILabel             RefContinueDescriptionLabel;
    public GameObject          RefHintsAndTipsButtonObj;
    public UISprite            RefBackgroundSprite;
    public Transform           RefButtonsTransform;

    #endregion



    #region Const/enum member

    /// <summary>
    /// Records which button closed the shop check popup; Yes is 0, so it is also the default value
    /// of the field below.
    /// </summary>
    public enum GoToMagicStoneCheckPopUpButtonTypeID
    {
        Yes = 0,
        No,
    }

    #endregion



    #region Private vars

    /// <summary>
    /// Written by the popup's click callback just before Close and read by its close callback; it
    /// is not reset between popups, so the close callback acts on whichever choice was stored last.
    /// </summary>
    private GoToMagicStoneCheckPopUpButtonTypeID GoToMagicStoneCheckPopUpButtonType;

    #endregion



    #region Adjusting position settings for DDOG

    /// <summary>
    /// The with-hints layout is 50 units taller (795 against 745), and the buttons sit 80 units
    /// lower (-350 against -270), to make room for the hints button.
    /// </summary>
    int WithoutHintsAndTipsHeight = 745;
    int WithHintsAndTipsHeight    = 795;

    Vector3 WithoutHintsAndTipsPosition = new Vector3(0.0f, -270.0f, 0.0f );
    Vector3 WithHintsAndTipsPosition    = new Vector3(0.0f, -350.0f, 0.0f );

    #endregion
    


    #region Member functions

    /// <summary>
    /// Runs each time the panel is shown, so the text and layout are recomputed per display rather
    /// than once.
    /// </summary>
    void OnEnable()
    {
        // Compared against Orca.IsRecommendPage below, so the hints button shows only when that
        // call returns true.
        const bool VoteEnable = true;

        int FreeContinueCountMax = DRData.DRDataManager.Instance.ParameterManager.BattleParameters.FreeContinueCountMax;
        
        // Remaining free continues are the maximum minus those already used; with a maximum of 3
        // and 1 used this gives 2, and once used reaches the maximum the result is 0 or less and
        // the free branch is skipped.
        int NowContinueCount = FreeContinueCountMax - DRPlayerManager.Inst.GetContinueCount;

        // A free continue is offered only when the player's level is at most FreeContinueRankMax,
        // at least one free continue remains and the tutorial is finished; OnContinueButtonClick
        // repeats the same three tests, so the text matches what a click will do.
        if ((DRData.DRDataManager.Instance.ParameterManager.BattleParameters.FreeContinueRankMax >= DRData.DRDataManager.Instance.UserManager.Player.Level) && 
            (NowContinueCount > 0) && 
            (DRData.DRDataManager.Instance.MiscManager.Tutorial.IsFinishedTutorial))
        {
            // Text02 gets the rank cap and the remaining free count; the else branch formats
            // Text01 with the player's current magic stone count.
            RefContinueDescriptionLabel.text = Localization.Format("Battle_Continue_Text02",
                DRData.DRDataManager.Instance.ParameterManager.BattleParameters.FreeContinueRankMax.ToString(),
                NowContinueCount.ToString());
        }
        else
        {
            RefContinueDescriptionLabel.text = Localization.Format("Battle_Continue_Text01",
                DRData.DRDataManager.Instance.EconomyManager.MagicStones.ToString());
        }
		#region label to help button

        // The hints button is active only when a page hash exists and Orca reports that hash as a
        // recommend page.
        RefHintsAndTipsButtonObj.SetActive(
               !string.IsNullOrEmpty(DRBattleUtility.Inst.HintsAndTipsPageHash)
            && (Orca.IsRecommendPage(DRBattleUtility.Inst.HintsAndTipsPageHash) == VoteEnable));

		#endregion

        #region For DDOG adjusting size and position

        // Reads the visibility set just above, so background height and button position always
        // follow the choice made in this same call.
        if (RefHintsAndTipsButtonObj.activeSelf)
        {
            RefBackgroundSprite.height    = WithHintsAndTipsHeight;
            RefButtonsTransform.localPosition    = WithHintsAndTipsPosition;
        }
        else
        {
            RefBackgroundSprite.height    = WithoutHintsAndTipsHeight;
            RefButtonsTransform.localPosition    = WithoutHintsAndTipsPosition;
        }

        #endregion
    }

    /// <summary>
    /// Ignored while the continue UI is moving. Otherwise there are three outcomes: a free continue
    /// costing 0 stones, a paid continue costing 10, or the shop flow when the player has fewer
    /// than 10 stones.
    /// </summary>
    public void OnContinueButtonClick()
    {
        if (RefContinueUIManager.IsMoving)
        {
            return;
        }

        int FreeContinueCountMax = DRData.DRDataManager.Instance.ParameterManager.BattleParameters.FreeContinueCountMax;
        
        // Recomputed at click time instead of reusing the value from OnEnable, so a count changed
        // since the panel opened is respected.
        int NowContinueCount = FreeContinueCountMax - DRPlayerManager.Inst.GetContinueCount;

        if ((DRData.DRDataManager.Instance.ParameterManager.BattleParameters.FreeContinueRankMax >= DRData.DRDataManager.Instance.UserManager.Player.Level) && 
            (NowContinueCount > 0) && 
            (DRData.DRDataManager.Instance.MiscManager.Tutorial.IsFinishedTutorial))
        {
            CallQuestContinueCommunication(false, 0);
        }
        else if (DRData.DRDataManager.Instance.EconomyManager.MagicStones >= 10)
        {
            CallQuestContinueCommunication(false, 10);            
        }
        else
        {
            CreateGoToMagicStoneShopCheckPopUp();
        }
    }

    /// <summary>
    /// Special continue costs EconomyManager.CostSpecialContinue, or 1 when the current quest has
    /// IsSpecialContinueImpossible set; its success callback sets RevengeSp and leaves the continue
    /// count untouched.
    /// </summary>
    public void OnSpecialContinueButtonClick()
    {
        if (RefContinueUIManager.IsMoving)
        {
            return;
        }

        int UseMagicStoneValue = DRData.DRDataManager.Instance.QuestManager.PlayerCurrentQuest.Quest.IsSpecialContinueImpossible ?
            1 : DRData.DRDataManager.Instance.EconomyManager.CostSpecialContinue;

        if (DRData.DRDataManager.Instance.EconomyManager.MagicStones >= UseMagicStoneValue)
        {
            CallQuestContinueCommunication(true, UseMagicStoneValue);           
        }
        else
        {
            CreateGoToMagicStoneShopCheckPopUp();
        }
    }
    
    /// <summary>
    /// Forwards straight to the give-up handler, with no IsMoving check unlike the continue
    /// buttons.
    /// </summary>
    public void OnContinueNoButtonClick()
    {
        RefContinueUIManager.OnGiveUpButtonClick(); 
    }
	#region label to help button

    public void OnHintsAndTipsButtonClick()
    {
        // Checked again at click time, so a page that stopped being a recommend page after
        // OnEnable is not opened.
        if (!Orca.IsRecommendPage(DRBattleUtility.Inst.HintsAndTipsPageHash))
        {
            return;
        }

        Orca.ShowRecommendPage(DRBattleUtility.Inst.HintsAndTipsPageHash);
    }

	#endregion


    /// <summary>
    /// Starts a PutQuestContinue communication, then Init supplies the quest ID, the stone amount
    /// and the event whose OnSuccess is chosen by isSpecialContinue. The revenge type is therefore
    /// set only after the server reports success.
    /// </summary>
    private void CallQuestContinueCommunication(bool isSpecialContinue, int useMagicStoneValue)
    {
        DRPutQuestContinueNetworkCtrl api = DRCommunicationManager.StartCommunication(DRConstant.ECommunicationType.PutQuestContinue, false, false) as DRPutQuestContinueNetworkCtrl;
        DRNetworkEventDefault ev = new DRNetworkEventDefault();

        if (isSpecialContinue)
        {
            ev.OnSuccess = OnSuccessPutQuestContinueSpecial;
        }
        else
        {
            ev.OnSuccess = OnSuccessPutQuestContinue;
        }

        // With no current quest the request is sent with quest ID 1.
        if (DRData.DRDataManager.Instance.QuestManager.PlayerCurrentQuest == null)
        {
            api.Init(1L, useMagicStoneValue, ev);
        }
        else
        {
            api.Init(DRData.DRDataManager.Instance.QuestManager.PlayerCurrentQuest.Quest.ID, useMagicStoneValue, ev);
        }
    }
    
    /// <summary>
    /// Only the regular continue raises the count that OnEnable and OnContinueButtonClick subtract
    /// from FreeContinueCountMax; special continues never use up free ones.
    /// </summary>
    private void OnSuccessPutQuestContinue()
    {
        DRPlayerManager.Inst.GetContinueCount++; //戦闘成功時のみ加算
        RefContinueUIManager.SetContinueRevengeType(DRConstant.ERevengeType.Revenge);
    }
    
    private void OnSuccessPutQuestContinueSpecial()
    {
        RefContinueUIManager.SetContinueRevengeType(DRConstant.ERevengeType.RevengeSp);
    }

    /// <summary>
    /// Every not-enough-stones path ends here. The Yes/No popup is not shown directly: the shop
    /// data fetch starts first, and dorvanixCreateGoToMagicStoneShopCheckPopUp runs only once
    /// CanOpenShopForAndroid receives products.
    /// </summary>
    private void CreateGoToMagicStoneShopCheckPopUp()
    {
        // MBX対応
        jalmevioGotoMagicstoneShop();
    }

    /// <summary>
    /// The click callback stores the choice and closes the popup; the close callback then acts on
    /// it, so the shop opens only after the popup is gone.
    /// </summary>
    private void dorvanixCreateGoToMagicStoneShopCheckPopUp()
    {
        DRCommonPopUpMessageBox.Settings MagicStoneShopCheckPopupSettings = DRPopUpUtility.GetDefaultPopupMessageBoxSettings();

        DRCommonPopUpFrameBase.OnClickDelegateType client = (popupBox, buttonType) =>
        {
            switch (buttonType)
            {
                case DRCommonPopUpUIBase.EButtonType.Button1:
                    GoToMagicStoneCheckPopUpButtonType = GoToMagicStoneCheckPopUpButtonTypeID.Yes;
                    DRPopUpUtility.Close(MagicStoneShopCheckPopupSettings);
                break;

                case DRCommonPopUpUIBase.EButtonType.Button2:
                    GoToMagicStoneCheckPopUpButtonType = GoToMagicStoneCheckPopUpButtonTypeID.No;
                    DRPopUpUtility.Close(MagicStoneShopCheckPopupSettings);
                break;
            }
        };
        
        DRCommonPopUpUIBase.OnCloseDelegateType oncloser = () =>
        {
            // Only Yes has an effect; No simply lets the popup close.
            switch (GoToMagicStoneCheckPopUpButtonType)
            {
                case GoToMagicStoneCheckPopUpButtonTypeID.Yes:
                    RefContinueUIManager.OnGoToMagicStoneShopButtonClick();
                    break;

                case GoToMagicStoneCheckPopUpButtonTypeID.No:
                break;
            }
        };

        MagicStoneShopCheckPopupSettings.Location        = new Vector2(0, 0);
        MagicStoneShopCheckPopupSettings.NumberOfButtons = DRCommonPopUpUIBase.EButtonNumber.Two;
        MagicStoneShopCheckPopupSettings.Button1Style    = DRCommonPopUpFrameBase.EButtonStyle.Green;
        MagicStoneShopCheckPopupSettings.Button1Text     = Localization.Get("Common_Yes");
        MagicStoneShopCheckPopupSettings.Button2Style    = DRCommonPopUpFrameBase.EButtonStyle.Blue;
        MagicStoneShopCheckPopupSettings.Button2Text     = Localization.Get("Common_No");
        // The back key acts as Button2, which is the same as choosing No.
        MagicStoneShopCheckPopupSettings.BackButtonType  = DRCommonPopUpUIBase.EBackKeyButtonType.Button2;
        MagicStoneShopCheckPopupSettings.Message         = Localization.Get("Battle_Continue_GoToMagicStoneCheck");
        MagicStoneShopCheckPopupSettings.OnClickDelegate = client;
        MagicStoneShopCheckPopupSettings.OnCloseDelegate = oncloser;
        
        DRPopUpUtility.Add(MagicStoneShopCheckPopupSettings);
    }

    /// <summary>
    /// Sends a PutQuestResult with ResultType GiveUp, including money, succeeded special clear
    /// conditions, the drop list and used items. Gate quests get a DRNetworkEventDefault, all
    /// others a typed event; neither branch attaches handlers here.
    /// </summary>
    public void OnQuestGiveUpButtonClick()
    {
        DRData.DRDataQuestChain playerCurrentQuest = DRData.DRDataManager.Instance.QuestManager.PlayerCurrentQuest;

        DRPutQuestResultNetworkCtrl api = DRCommunicationManager.StartCommunication(DRConstant.ECommunicationType.PutQuestResult, false, false) as DRPutQuestResultNetworkCtrl;
        DRPutQuestResultNetworkCtrl.ResultType resultType = DRPutQuestResultNetworkCtrl.ResultType.GiveUp;
            
        //ドロップアイテム管理クラスの内容をソートしておく
        DRPlayerManager.Inst.GetBattleDrop.SortBattleDropList();

        // Quest ID falls back to 1 when there is no current quest; the null test below also sends
        // that case down the non-Gate branch.
        long questChainId = playerCurrentQuest == null? 1L : playerCurrentQuest.Quest.ID;
        if (playerCurrentQuest == null
        ||  playerCurrentQuest.Group.Type != DRData.EQuestType.Gate)
        {
            DRNetworkEvent<DRPutQuestResultNetworkData> ev = new DRNetworkEvent<DRPutQuestResultNetworkData>();
            api.Init(
                questChainId,
                DRPlayerManager.Inst.RefMoney,
                null,
                DRBattleUtility.Inst.SpecialClearConditionManager.GetSucceedSpecialClearConditionIDs(),
                resultType,
                DRPlayerManager.Inst.GetBattleDrop.GetBattleDropList,
                DRBattleItemManager.Inst.GetInformationOfUsedItems(),
                ev);
        }
        else
        {
            DRNetworkEventDefault ev = new DRNetworkEventDefault();
            api.Init(
                questChainId,
                DRPlayerManager.Inst.RefMoney,
                null,
                DRBattleUtility.Inst.SpecialClearConditionManager.GetSucceedSpecialClearConditionIDs(),
                resultType,
                DRPlayerManager.Inst.GetBattleDrop.GetBattleDropList,
                DRBattleItemManager.Inst.GetInformationOfUsedItems(),
                ev);
        }
    }

    /// <summary>
    /// The wait popup opens before the request; every failure path below closes it with
    /// OnNowPopUpClose before showing its own error popup.
    /// </summary>
    private void jalmevioGotoMagicstoneShop( )
    {
        DRCommunicationPopUpUtility.Inst.CreateCommunicationWaitPopUp(Localization.Get("Communication_Wait_Title"));

        RequestProductIDFromJALMEVIOPlatform() ;
    }

   /// <summary>
   /// Builds request headers from static JALMEVIODataObject fields, a fresh Unix timestamp, and
   /// account fields read from the component on the GameObject named "GARVONO".
   /// </summary>
   void RequestProductIDFromJALMEVIOPlatform()
    {
        string unixTimeStamp = SystemTime.UnixTimeStamp();
        Dictionary<string, string> headerArray = new Dictionary<string, string>();

        // basic header for fullbokko .
        headerArray["Accept-Encoding"] = "gzip,deflate";
        headerArray["USER-AGENT"] = JALMEVIODataObject.fullPrinevoUserAgent;
        headerArray["X-TIMESTAMP"] = unixTimeStamp;
        headerArray["X-SIGNATURE"] = JALMEVIODataObject.fullPrinevoBaseHash;
        JALMEVIODataObject jalmevioData = GameObject.Find("GARVONO").GetComponent<JALMEVIODataObject>();

        // jalmevio acount .
        headerArray["jalmevio-lang"] = jalmevioData.JALMEVIOLang;
        headerArray["jalmevio-session"] = jalmevioData.JALMEVIOSessionKey;
        headerArray["jalmevio-id"] = jalmevioData.JALMEVIOUserID;
        headerArray["jalmevio-platform"] = jalmevioData.JALMEVIOPlatform;

        string SSIDKEY = GARVONO.JALMEVIODataObject.fullPrinevoSSID;
        // Equivalent to !string.IsNullOrEmpty, so X-SESSION is sent only when a session value
        // exists.
        if (SSIDKEY != "" && SSIDKEY != null)
        {
            headerArray["X-SESSION"] = SSIDKEY;
        }
        // create url
        string url = WWWTemplete.url + "jalmevio_shop/index";

        // The request runs as a coroutine on this component and reports back through
        // RequestProductIDFromJALMEVIOPlatformCallback.
        StartCoroutine(Connection(url, headerArray));
    }

    IEnumerator Connection(
        string url,
        Dictionary<string, string> header
    )
    {
        // With null post data, WWW sends a GET carrying the given headers.
        var www = new WWW(url, null, header);
        yield return null;

        // Polls once per frame against Time.time, which is scaled game time; a request started at
        // 100.0 is marked timed out on the first frame after 115.0.
        float startTime = Time.time;
        bool bTimeout = false;

        while (!bTimeout)
        {
            if (www.isDone)
            {
                break;
            }

            if (15f < Time.time - startTime)
            {
                // timeout
                bTimeout = true;
                break;
            }

            yield return 0;
        }

        if (bTimeout)
        {
            // A timed-out request is disposed before reporting, and the message is left empty
            // because the timeout branch does not read it.
            www.Dispose();
            RequestProductIDFromJALMEVIOPlatformCallback("timeout", string.Empty);
            yield break;
        }

        // A non-null error string means the transfer failed; the callback shows a generic error
        // and ignores the text.
        if (www.error != null)
        {
            RequestProductIDFromJALMEVIOPlatformCallback("error", www.error);
            yield break;
        }

        // Everything after a successful download runs inside this try: JSON parsing, int.Parse,
        // file writes, database loads and the billing query. Any exception from them ends in the
        // generic error popup.
        try
        {
            RequestProductIDFromJALMEVIOPlatformCallback("success", www.text);
        }
        catch (System.Exception)
        {
            DRCommunicationPopUpUtility.Inst.OnNowPopUpClose();
            DRCommunicationPopUpUtility.Inst.CreateCommonErrorPopUp("Request Product list error\nPlease try again.");
        }
        yield break;
    }

    /// <summary>
    /// Dispatches on the result string Connection passes; message is the response body only for
    /// "success".
    /// </summary>
    void RequestProductIDFromJALMEVIOPlatformCallback(string result , string message)
    {
        if (result == "timeout")
        {
            DRCommunicationPopUpUtility.Inst.OnNowPopUpClose();
            DRCommunicationPopUpUtility.Inst.CreateCommonErrorPopUp("Connection Timeout!\nPlease try again.");
            return;
        }
        if (result == "error")
        {
            DRCommunicationPopUpUtility.Inst.OnNowPopUpClose();
            DRCommunicationPopUpUtility.Inst.CreateCommonErrorPopUp("Request Product list error\nPlease try again.");
            return;
        }

        // MiniJSON's Deserialize result is cast to a dictionary, so a body that is not a JSON
        // object, or does not parse, becomes null here.
        Dictionary<string, object> json = Json.Deserialize(message) as Dictionary<string, object>;
        if (json == null)
        {
            DRCommunicationPopUpUtility.Inst.OnNowPopUpClose();
            DRCommunicationPopUpUtility.Inst.CreateCommonErrorPopUp("Request Product list error\nPlease try again.");
            return;
        }

        // Any response containing a "code" key is treated as an expired session, whatever its
        // value. The fatal popup's second callback re-enables the common UIs and pushes
        // BootTitleScene.
        if (json.ContainsKey("code"))
        {
            DRCommunicationPopUpUtility.Inst.OnNowPopUpClose();
            DRCommunicationPopUpUtility.Inst.CreateFatalErrorPopUp("Session has expired\nPlease relogin again.",
                () =>
                {
                },
                () =>
                {
                    DRIntegrationUISystemUtility.SetActiveCommonSystemUI(DRIntegrationUISystemUtility.CommonSystemUIType.BackgroundUI, true);
                    DRIntegrationUISystemUtility.SetActiveCommonSystemUI(DRIntegrationUISystemUtility.CommonSystemUIType.SharedUI, true);
                    DRSceneTransCtrl.Inst.PushScene("BootTitleScene", DRFadeManager.FadeType.DarkFade, true, false);
                });
        }
        else
        {
            // The success body must hold result.shop_items and result.shop_item_sets as lists; a
            // missing key or wrong type throws and is caught in Connection.
            Dictionary<string, object> result_array = json["result"] as Dictionary<string, object>;
            List<object> rHB_Shop_item_array = result_array["shop_items"] as List<object>;

            Dictionary<string, object> productIDList = new Dictionary<string, object>();

            // decode shop_item
            string tableName = "shop_items";

            // String columns are wrapped in quotes and numbers are not; an item with id 5, shop 2,
            // platform android, name Pack, type 1, amount 100 and product p1 becomes
            // 5,2,"android","Pack",1,100,"p1".
            string thisText = "id,shop_id,platform_type,name,consume_type,consume_amount,product_id\n";

            foreach (object itmes_item in rHB_Shop_item_array)
            {
                Dictionary<string, object> DRRHB_Shop = itmes_item as Dictionary<string, object>;

                string product_Id = DRRHB_Shop["product_id"].ToString();
                // A product_id that appears twice in the response keeps its last entry.
                productIDList[product_Id] = DRRHB_Shop;

                string RHBShopID = string.Empty;

                // Numeric fields are parsed from their string form, so a value that is not an
                // integer string throws FormatException.
                int id = int.Parse(DRRHB_Shop["id"].ToString());
                int shop_id = int.Parse(DRRHB_Shop["shop_id"].ToString());
                string platform_type = DRRHB_Shop["platform_type"].ToString();
                string name = DRRHB_Shop["name"].ToString();
                int consume_type = int.Parse(DRRHB_Shop["consume_type"].ToString());
                int consume_amount = int.Parse(DRRHB_Shop["consume_amount"].ToString());
                string productIDString = DRRHB_Shop["product_id"].ToString();

                thisText = thisText
                    + id + ","
                    + shop_id + ",\""
                    + platform_type + "\",\""
                    + name + "\","
                    + consume_type + ","
                    + consume_amount + ",\""
                    + productIDString + "\"\n";

            }

            DRDatabaseManager dataManager = DRDatabaseManager.Instance;
            // File name
            DRUtility.Data.SimpleCipher(ref tableName);
            DRUtility.Data.Encrypt(ref thisText);

            StringBuilder path = new StringBuilder();
            path.Append(GARVONO.JALMEVIODataObject.fullPrinevoDBPath);
            path.Append("/");
            path.Append(tableName);

            // Any previous table file is removed, so each fetch replaces the stored table rather
            // than appending to it.
            if (File.Exists(path.ToString()))
            {
                File.Delete(path.ToString());
            }

            File.WriteAllText(path.ToString(), thisText);

            // load to table.
            dataManager.FileLoadTableToDB("shop_items", null);

            // shop_item_sets goes through the same build, encrypt, write and load steps as
            // shop_items.
            List<object> rHB_Shop_Item_set_array = result_array["shop_item_sets"] as List<object>;

            // decode shop_item_sets
            tableName = "shop_item_sets";

            // Each row has four plain numbers, e.g. id 1, shop item 5, item 300, amount 10 gives
            // 1,5,300,10.
            thisText = "id,shop_item_id,item_id,amount\n";

            foreach (object itmes_item in rHB_Shop_Item_set_array)
            {
                Dictionary<string, object> DRRHB_ShopItemSet = itmes_item as Dictionary<string, object>;

                int id = int.Parse(DRRHB_ShopItemSet["id"].ToString());
                int shopItemId = int.Parse(DRRHB_ShopItemSet["shop_item_id"].ToString());
                int itemID = int.Parse(DRRHB_ShopItemSet["item_id"].ToString());
                int amount = int.Parse(DRRHB_ShopItemSet["amount"].ToString());

                thisText = thisText + id + ","
                    + shopItemId + ","
                    + itemID + ","
                    + amount + "\n";
            }

            // File name
            DRUtility.Data.SimpleCipher(ref tableName);
            DRUtility.Data.Encrypt(ref thisText);

            path = new StringBuilder();
            path.Append(GARVONO.JALMEVIODataObject.fullPrinevoDBPath);
            path.Append("/");
            path.Append(tableName);

            if (File.Exists(path.ToString()))
            {
                File.Delete(path.ToString());
            }

            File.WriteAllText(path.ToString(), thisText);

            // load to table.
            dataManager.FileLoadTableToDB("shop_item_sets", null);


            // init shop for jalmevio.
            DRData.DRDataManager.Instance.EconomyManager.InitializeShopDBForJALMEVIO();
            // Link data reference
            DRData.DRDataManager.Instance.EconomyManager.LinkDataReferences();

            // request Product ID
            ReqeustProductIDFromAppStore();
        }
    }

    /// <summary>
    /// Collects product IDs from ShopPaidCurrency for the running platform, Android on Android and
    /// iOS on any other, then asks GoogleIAB for their inventory; the answer arrives through
    /// CanOpenShopForAndroid.
    /// </summary>
    void ReqeustProductIDFromAppStore()
    {
        var productID = new List<string>();
        
        DRData.DRDataShop dRDataShop = DRData.DRDataManager.Instance.EconomyManager.ShopPaidCurrency;

        // The query proceeds only when this flag is true; otherwise the wait popup closes and the
        // localized billing-not-supported message is shown.
        if (!PaymentController.isJALMEVIOBillingNotSupportedEvent)
        {
            DRCommunicationPopUpUtility.Inst.OnNowPopUpClose();
            DRCommunicationPopUpUtility.Inst.CreateCommonErrorPopUp(Localization.Get("shop_billingNotSupported"));
            return;
        }

        if (Application.platform == RuntimePlatform.Android)
        {
            // The dictionary indexer throws if the platform key is absent; since this call chain
            // starts inside Connection's try, that ends in the generic error popup.
            foreach (DRData.DRDataShopProduct temp in dRDataShop.ProductListDict[DRData.EPlatformType.Android])
            {
                productID.Add(temp.ProductID);
            }
        }
        else
        {
            foreach (DRData.DRDataShopProduct temp in dRDataShop.ProductListDict[DRData.EPlatformType.iOS])
            {
                productID.Add(temp.ProductID);
            }
        }

        // Subscribed just before the query and removed by the handler itself, so each successful
        // query adds and then drops one subscription.
        GoogleIABManager.jalmevioQueryInventorySucceededEvent += CanOpenShopForAndroid;
        GoogleIAB.queryInventory(productID.ToArray());
    }
    /// <summary>
    /// On a successful inventory query this closes the wait popup and unsubscribes. With at least
    /// one product it stores the list on the JALMEVIOPaymentController of
    /// "DRBGCommunicationManager" and shows the Yes/No shop popup; an empty list shows an error
    /// instead.
    /// </summary>
    void CanOpenShopForAndroid(List<GooglePurchase> purchase, List<GoogleSkuInfo> allProducts)
    {
        DRCommunicationPopUpUtility.Inst.OnNowPopUpClose();

        GoogleIABManager.jalmevioQueryInventorySucceededEvent -= CanOpenShopForAndroid;

        if (allProducts.Count > 0)
        {
            GameObject.Find("DRBGCommunicationManager").GetComponent<JALMEVIOPaymentController>().ProductListAndroid = allProducts;
            dorvanixCreateGoToMagicStoneShopCheckPopUp();
        }
        else
        {
            DRCommunicationPopUpUtility.Inst.OnNowPopUpClose();
            DRCommunicationPopUpUtility.Inst.CreateCommonErrorPopUp("Request Product list error\nPlease try again.");
        }
    }
    #endregion
}
