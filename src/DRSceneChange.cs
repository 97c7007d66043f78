/*
 * Moves the game to another scene through DRSceneTransCtrl.Inst.PushScene from public methods that
 * are meant to be hooked to buttons or triggers. Each path first closes any open web view in the
 * current scene and may clear stored scroll positions, and some paths also gate the move behind
 * unit, equipment, date-change or party checks. The shop path is asynchronous: a wait popup opens,
 * a coroutine fetches shop data with a 15-second timeout, and the callback rewrites two enciphered
 * CSV tables and reloads them into the database. It then queries store inventory, and only the
 * inventory event pushes the next scene. The party path may upload the edited party first and
 * change scene in OnSuccess, while NextSceneName, FadeType, SlideFadeUIData and the Is flags are
 * the Inspector state that every path reads.
 */
using MiniJSON;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Text;
using System.IO;

using GARVONO;

using DRData;


/// <summary>
/// シーンチェンジを行うコンポーネントクラス.
/// 次のシーンのパスは、
/// Templeteフォルダに、xxxSceneCachesPrefabフォルダ、xxxSceneFlowフォルダ、
/// xxxSceneUIManagerPrefabフォルダ、xxxSceneRootPrefabフォルダ作成して
/// そのフォルダ名にて、Assets/ArtWorks/Supplement/～/xxxSceneRoot.prefab が読み込まれるように.
/// unity上では、そのprefab上にDRSceneChangeを入れて、Nextのシーンの入力設定を行う.
/// 遷移時には、OnSceneChangeをButtonやHole時に実行する
/// </summary>
public class DRSceneChange : MonoBehaviour
{
    /// <summary>
    /// フェードの種類.
    /// </summary>
    public DRFadeManager.FadeType FadeType;

    /// <summary>
    /// Moveシーン始めから演出を格納しておくデータ.
    /// </summary>
    public DRUIMoveSceneStart SlideFadeUIData;

    /// <summary>
    /// 次に行くシーン名.
    /// </summary>
    public string NextSceneName = string.Empty;


    /// <summary>
    /// シーン行く前に、ユニットオーバーチェックを行うか
    /// </summary>
    public bool IsUnitOverCheck;

    /// <summary>
    /// シーン行く前に、日付更新チェックを行うか
    /// </summary>
    public bool IsDateChangeCheck;

    /// <summary>
    /// シーン行く前に、編成のユニット更新チェックを行うか
    /// </summary>
    public bool IsFormationChangeCheck;

    /// <summary>
    /// シーン行く前に、スクロール位置リセットを行うか
    /// </summary>
    public bool IsScrollReset;
    /// <summary>
    /// Written by the empty-party popup's button handler and read by its close handler. Only
    /// Button1 makes it true, and every click reassigns it, so the last click decides whether
    /// closing the popup continues to the scene change.
    /// </summary>
    private bool IsDecisionDissolution = false;

    /// <summary>
    /// 通信タイムアウト秒数
    /// </summary>
    private const float TIMEOUT = 15f;


	//* MBXコードここから *//
	//////////////////////////////////////////////////////////////////////////
	// MBX固有の機能には常にMBXを付けてください
	/// <summary>
	/// ショップへ移動する
	/// </summary>
	void jalmevioOpenShop()
    {
		// The wait popup opens before the request starts. Each outcome handled later (timeout,
		// error, unparsable JSON, session expiry, success) closes it with OnNowPopUpClose.
		DRCommunicationPopUpUtility.Inst.CreateCommunicationWaitPopUp(Localization.Get("Communication_Wait_Title"));
		
		RequestProductIDFromJALMEVIOPlatform();
	}
	
	/// <summary>
	/// Builds the request headers from static JALMEVIODataObject values plus per-user values, then
	/// starts the download coroutine. It returns at once, and the result arrives later in
	/// RequestProductIDFromJALMEVIOPlatformCallback.
	/// </summary>
	void RequestProductIDFromJALMEVIOPlatform()
    {
		string timestamp = SystemTime.UnixTimeStamp();
        var header = new System.Collections.Generic.Dictionary<string,string>();
    	header["Accept-Encoding"] = "gzip,deflate";
    	header["USER-AGENT"] = JALMEVIODataObject.fullPrinevoUserAgent;
    	header["X-TIMESTAMP"] = timestamp;
    	header["X-SIGNATURE"] = JALMEVIODataObject.fullPrinevoBaseHash;

		// Requires an active scene object named GARVONO that carries a JALMEVIODataObject, because
		// GameObject.Find only searches active objects and returns null otherwise.
		JALMEVIODataObject jalmevioDataObject = GameObject.Find("GARVONO").GetComponent<JALMEVIODataObject>();
        header["jalmevio-lang"] = jalmevioDataObject.JALMEVIOLang;
    	header["jalmevio-session"] = jalmevioDataObject.JALMEVIOSessionKey;
    	header["jalmevio-id"] = jalmevioDataObject.JALMEVIOUserID;
        header["jalmevio-platform"] = jalmevioDataObject.JALMEVIOPlatform;

		string ssid = JALMEVIODataObject.fullPrinevoSSID;
    	// X-SESSION is sent only when the SSID is non-empty; in every other case the header is
    	// left out.
    	if(!string.IsNullOrEmpty(ssid)){
        	header["X-SESSION"] = ssid;
    	}

        string url = WWWTemplete.url + "jalmevio_shop/index";

        // The coroutine runs on this component, so disabling or destroying its GameObject stops
        // the polling and the callback never runs.
        StartCoroutine(Connection(url, header));
	}
	
	/// <summary>
	/// Polls the WWW once per frame until it finishes or TIMEOUT seconds pass. It then reports
	/// exactly one outcome to the callback as a keyword ("timeout", "error" or "success") plus a
	/// message.
	/// </summary>
	private IEnumerator Connection(string url, Dictionary<string, string> header){
		var www = new WWW( url, null, header );
        // The timeout is measured from the point execution resumes after the first yield.
        yield return null;
        
        // Time.time is scaled game time, so while Time.timeScale is 0 the elapsed value stays flat
        // and the timeout cannot trigger.
        float startTime = Time.time;
        bool bTimeout = false;
       
        // For example, with startTime 3.0 an unfinished request is still polled at Time.time 17.9
        // (elapsed 14.9), but at 18.1 (elapsed 15.1, more than 15) it is marked as a timeout.
        while ( !bTimeout )
        {
            if (www.isDone)
                break;
			else if ( TIMEOUT < Time.time - startTime)
			{
				bTimeout = true;
				break;
			}
            yield return 0;
        }
        if (bTimeout)
        {
			// Disposing aborts the unfinished download before the timeout is reported, and the
			// message is left empty.
			www.Dispose();
			RequestProductIDFromJALMEVIOPlatformCallback("timeout", string.Empty);
        }
        else if( www.error != null)
        {
			// A non-null error marks a failed request. Its text is passed along, but the
			// callback's error branch shows a fixed message instead.
			RequestProductIDFromJALMEVIOPlatformCallback("error", www.error);
        }
        else
        {
			RequestProductIDFromJALMEVIOPlatformCallback("success", www.text);
		}
		
	}
	
	/// <summary>
	/// Dispatches on the keyword from Connection. Timeout and error show a retryable error popup.
	/// On success the JSON must parse to an object: a top-level code key means session expiry, and
	/// otherwise both shop tables are rebuilt and the store inventory query begins.
	/// </summary>
	private void RequestProductIDFromJALMEVIOPlatformCallback(string result, string message)
	{
		if(result == "timeout"){
			DRCommunicationPopUpUtility.Inst.OnNowPopUpClose();
			DRCommunicationPopUpUtility.Inst.CreateCommonErrorPopUp("Connection Timeout!\nPlease try again.");
		}else if(result == "error"){
			DRCommunicationPopUpUtility.Inst.OnNowPopUpClose();
			DRCommunicationPopUpUtility.Inst.CreateCommonErrorPopUp("Request Product list error\nPlease try again.");
		}else{
			// The as cast yields null when the top-level JSON value is not an object, and the next
			// check turns that into the error popup.
			var responseData = Json.Deserialize(message) as Dictionary<string, object>;

			if(responseData == null){
				DRCommunicationPopUpUtility.Inst.OnNowPopUpClose();
				DRCommunicationPopUpUtility.Inst.CreateCommonErrorPopUp("Request Product list error\nPlease try again.");
			}else{
				// The presence of a code key, whatever its value, takes the session-expired path.
				if(responseData.ContainsKey("code")){
					//Session expire
					DRCommunicationPopUpUtility.Inst.OnNowPopUpClose();
					// The second delegate re-enables the background and shared system UI, then
					// pushes BootTitleScene with a dark fade.
					DRCommunicationPopUpUtility.Inst.CreateFatalErrorPopUp("Session has expired\nPlease relogin again.", () => { }, 
						() =>{
							DRIntegrationUISystemUtility.SetActiveCommonSystemUI(DRIntegrationUISystemUtility.CommonSystemUIType.BackgroundUI, true);
							DRIntegrationUISystemUtility.SetActiveCommonSystemUI(DRIntegrationUISystemUtility.CommonSystemUIType.SharedUI, true);
							DRSceneTransCtrl.Inst.PushScene("BootTitleScene", DRFadeManager.FadeType.DarkFade, true, false);
						});
				}else{
					DRCommunicationPopUpUtility.Inst.OnNowPopUpClose();
					
					// Expects result to hold both the shop_items and shop_item_sets arrays. A
					// missing key makes the Dictionary indexer throw KeyNotFoundException after
					// the wait popup is already closed.
					var resultData = responseData["result"] as Dictionary<string, object>;
					var dataArray = resultData["shop_items"] as List<object>;
					// A product_id that appears twice keeps its last entry.
					var result__ = new Dictionary<string, object>();

					// The file name is put through SimpleCipher before the path is built, while
					// the table load below still uses the plain name.
					string outputFileName = "shop_items";
					string body = "id,shop_id,platform_type,name,consume_type,consume_amount,product_id\n";
					
					// Each row becomes one CSV line: integer fields go through int.Parse, which
					// throws FormatException on non-integers, and text fields are wrapped in
					// double quotes. For example, id 5, shop_id 1, platform_type x, name Pack,
					// consume_type 2, consume_amount 100 and product_id p1 give
					// 5,1,"x","Pack",2,100,"p1".
					foreach(var item in dataArray){
						var row = item as Dictionary<string, object>;
						var product_id = row["product_id"].ToString();
						result__[product_id] = row;

						{
							var id = int.Parse(row["id"].ToString());
							var shop_id = int.Parse(row["shop_id"].ToString());
							var platform_type = row["platform_type"].ToString();
							var name = row["name"].ToString();
							var consume_type = int.Parse(row["consume_type"].ToString());
							var consume_amount = int.Parse(row["consume_amount"].ToString());
							var product_id__ = row["product_id"].ToString();

							body += id + "," + shop_id + ",\"" + platform_type + "\",\"" + name + "\"," + consume_type + "," + consume_amount + ",\"" + product_id__ + "\"\n";
						}
						
					}

					DRDatabaseManager dbInstance = DRDatabaseManager.Instance;
					// SimpleCipher and Encrypt rewrite their arguments in place through ref, so
					// the path built next uses the changed name and the written text is the
					// encrypted body.
					DRUtility.Data.SimpleCipher(ref outputFileName);
					DRUtility.Data.Encrypt(ref body);
					var path = new StringBuilder();
					path.Append(JALMEVIODataObject.fullPrinevoDBPath);
	                path.Append("/"); 
					path.Append(outputFileName);
					// Any earlier file at this path is removed before the new body is written.
					if (File.Exists(path.ToString())) {
	                    File.Delete(path.ToString());
		            }
                    File.WriteAllText(path.ToString(), body);
					// The table is loaded by its plain name, after the enciphered file has been
					// replaced.
					dbInstance.FileLoadTableToDB("shop_items");
					
					// Builds the second table the same way, with all four columns parsed as
					// integers. The locals reuse the names shop_id, platform_type and name, but
					// they hold shop_item_id, item_id and amount. For example, id 7, shop_item_id
					// 5, item_id 300 and amount 10 give 7,5,300,10.
					var dataArray__ = resultData["shop_item_sets"] as List<object>;

					string outputFileName__ = "shop_item_sets";
					string body__ = "id,shop_item_id,item_id,amount\n";

					foreach(var item in dataArray__){
						var row = item as Dictionary<string, object>;

						{
							var id = int.Parse(row["id"].ToString());
							var shop_id = int.Parse(row["shop_item_id"].ToString());
							var platform_type = int.Parse(row["item_id"].ToString());
							var name = int.Parse(row["amount"].ToString());
							
							body__ += id + "," + shop_id + "," + platform_type + "," + name + "\n";
						}
					}
					DRUtility.Data.SimpleCipher(ref outputFileName__);
					DRUtility.Data.Encrypt(ref body__);
					var path__ = new StringBuilder();
					path__.Append(JALMEVIODataObject.fullPrinevoDBPath); 
					path__.Append("/");
					path__.Append(outputFileName__);
					if (File.Exists(path__.ToString())) {
	                    File.Delete(path__.ToString());
		            }
                    File.WriteAllText(path__.ToString(), body__);
					dbInstance.FileLoadTableToDB("shop_item_sets");

					// These two calls run only after both tables are loaded. They rebuild the shop
					// data that ReqeustProductIDFromAppStore reads through ShopPaidCurrency.
					DRData.DRDataManager.Instance.EconomyManager.InitializeShopDBForJALMEVIO();
					DRData.DRDataManager.Instance.EconomyManager.LinkDataReferences();
			
					ReqeustProductIDFromAppStore();

				}
			}
		}
	}
	
	/// <summary>
	/// Collects the product IDs of the paid-currency shop for the running platform. Android uses
	/// the Android list, and every other platform, including the editor, uses the iOS list. It then
	/// asks GoogleIAB for their inventory.
	/// </summary>
	private void ReqeustProductIDFromAppStore(){
		var productID = new List<string>();
		
		DRDataShop shopPaid = DRData.DRDataManager.Instance.EconomyManager.ShopPaidCurrency;
		
		//プラットフォーム情報
		if(Application.platform == RuntimePlatform.Android){
			// The dictionary indexer throws if no product list was built for this platform key.
			foreach(var data in shopPaid.ProductListDict[EPlatformType.Android])
			{
				productID.Add(data.ProductID);
			}
		}else{
			foreach(var data in shopPaid.ProductListDict[EPlatformType.iOS])
			{
				productID.Add(data.ProductID);
			}
		}
		
		// The handler is attached before the query so that it is in place when the succeeded event
		// fires. The handler detaches itself on its first call.
		GoogleIABManager.jalmevioQueryInventorySucceededEvent += CanOpenShopForAndroid;
		GoogleIAB.queryInventory(productID.ToArray());
	}
	
	/// <summary>
	/// Receives the store's product details. Any returned product lets the scene change go ahead,
	/// and an empty list shows an error popup instead.
	/// </summary>
	private void CanOpenShopForAndroid(List<GooglePurchase> purchase, List<GoogleSkuInfo> allProducts)
	{
		DRCommunicationPopUpUtility.Inst.OnNowPopUpClose();
		// Detaching here means each query is handled once, and repeated shop opens do not stack
		// handlers.
		GoogleIABManager.jalmevioQueryInventorySucceededEvent -= CanOpenShopForAndroid;
		
		if(allProducts.Count > 0){
			// Stores the product details on the JALMEVIOPaymentController of the
			// DRBGCommunicationManager object, which must exist in the scene.
			GameObject.Find("DRBGCommunicationManager").GetComponent<JALMEVIOPaymentController>().ProductListAndroid = allProducts;
			
			// Uses the same steps as OnSceneChange, but without its check for an empty or current
			// scene name.
			CheckCloseWebViewBrowser();
			ResetScrollValueData();
			if (FadeType == DRFadeManager.FadeType.SlideFade)
			{
				DRFadeUtility.SetSlideFadeTargetData(SlideFadeUIData);
			}
			
			//商品が取得できているのでゲーム内通貨ショップに移動が可能
			DRSceneTransCtrl.Inst.PushScene(NextSceneName, FadeType, true);
		}else{
			CannotOpenShop();
		}
	}
	
	/// <summary>
	/// No popup needs closing here, because CanOpenShopForAndroid already closed the wait popup
	/// before calling this.
	/// </summary>
	private void CannotOpenShop()
	{
		//商品が取得できていないので移動しない
		DRCommunicationPopUpUtility.Inst.CreateCommonErrorPopUp("Cannot request product data from Store\nplease try again.");
	}
	
	//////////////////////////////////////////////////////////////////////////
	//* MBXコードここまで *//
	
   /// <summary>
	/// シーンをロードして、移管する
	/// </summary>
	public void OnSceneChange()
    {
        // Does nothing when no target is set or the target is already the current scene, so
        // tapping a link to the scene the player is in pushes nothing.
        if (NextSceneName == string.Empty || NextSceneName == DRTemporaryGameData.DRSceneNameHistory.NowSceneName)
        {
            return;
        }
        // The web view close and the scroll reset both happen before the push. SlideFadeUIData is
        // handed over only for SlideFade, and always before PushScene.
        CheckCloseWebViewBrowser();
        ResetScrollValueData();
        if (FadeType == DRFadeManager.FadeType.SlideFade)
        {
            DRFadeUtility.SetSlideFadeTargetData(SlideFadeUIData);
        }
        DRSceneTransCtrl.Inst.PushScene(NextSceneName, FadeType, true);
    }

    /// <summary>
    /// シーンをロードして、移管する(前のシーンに移行したい場合に使用する)
    /// </summary>
    public void OnPrevSceneChange()
    {
        // Has no guard, so the web view close and scroll reset happen even when neither name below
        // is set and no scene is pushed.
        CheckCloseWebViewBrowser();
        ResetScrollValueData();
        if(FadeType == DRFadeManager.FadeType.SlideFade){
            DRFadeUtility.SetSlideFadeTargetData(SlideFadeUIData);
        }

        // Prefers the previous scene from history and falls back to NextSceneName only when that
        // history entry is empty.
        if(DRTemporaryGameData.DRSceneNameHistory.PrevSceneName != string.Empty)
        {
            DRSceneTransCtrl.Inst.PushScene(DRTemporaryGameData.DRSceneNameHistory.PrevSceneName, FadeType, true);
        }
        else if(NextSceneName != string.Empty)
        {
            DRSceneTransCtrl.Inst.PushScene(NextSceneName, FadeType, true);
        }
    }

    /// <summary>
    /// シーンをロードして、移管する(ユニットオーバーチェックつき)
    /// </summary>
    public void OnUnitCheckSceneChange()
    {
        if (NextSceneName == string.Empty || NextSceneName == DRTemporaryGameData.DRSceneNameHistory.NowSceneName)
        {
            return;
        }
        CheckCloseWebViewBrowser();
        ResetScrollValueData();
        // A true result from either check ends the method without a push. The equipment check runs
        // only when the unit check returned false.
        if (DRCommonUIUtility.ChangeSceneWithUnitOverCheck(NextSceneName) == true)
        {
            return;
        }
        if(DRCommonUIUtility.ChangeSceneWithEquipmentOverCheck(NextSceneName) == true)
        {
            return;
        }
        if (FadeType == DRFadeManager.FadeType.SlideFade)
        {
            DRFadeUtility.SetSlideFadeTargetData(SlideFadeUIData);
        }
        DRSceneTransCtrl.Inst.PushScene(NextSceneName, FadeType, true);
    }

    /// <summary>
    /// シーンをロードして、移管する(日付更新チェックつき)
    /// </summary>
    public void OnDateChangeCheckSceneChange()
    {
        if (NextSceneName == string.Empty || NextSceneName == DRTemporaryGameData.DRSceneNameHistory.NowSceneName)
        {
            return;
        }
        CheckCloseWebViewBrowser();
        ResetScrollValueData();
        // The scene is pushed only when CheckDateChange reports false; a true result leaves the
        // current scene in place.
        if (DRDateChangeCheck.Inst.CheckDateChange() == false)
        {
            if (FadeType == DRFadeManager.FadeType.SlideFade)
            {
                DRFadeUtility.SetSlideFadeTargetData(SlideFadeUIData);
            }
            DRSceneTransCtrl.Inst.PushScene(NextSceneName, FadeType, true);
        }
    }

    /// <summary>
    /// シーンをロードして、移管する(ユニットオーバーチェック、日付更新チェックつき)
    /// </summary>
    public void OnAllCheckSceneChange()
    {
        if (NextSceneName == string.Empty || NextSceneName == DRTemporaryGameData.DRSceneNameHistory.NowSceneName)
        {
            return;
        }
        CheckCloseWebViewBrowser();
        ResetScrollValueData();
        // Runs the unit, equipment and date checks in that order. The first one to return true
        // stops the method, and later checks do not run.
        if (DRCommonUIUtility.ChangeSceneWithUnitOverCheck(NextSceneName) == true)
        {
            return;
        }
        if (DRCommonUIUtility.ChangeSceneWithEquipmentOverCheck(NextSceneName) == true)
        {
            return;
        }
        if (DRDateChangeCheck.Inst.CheckDateChange() == true)
        {
            return;
        }
        if (FadeType == DRFadeManager.FadeType.SlideFade)
        {
            DRFadeUtility.SetSlideFadeTargetData(SlideFadeUIData);
        }
        DRSceneTransCtrl.Inst.PushScene(NextSceneName, FadeType, true);
    }

    /// <summary>
    /// シーンをロードして、移管する(フラグ付き)
    /// </summary>
    public void OnFlagCheckSceneChange()
    {
        // Runs only the checks enabled by flags: the date check for IsDateChangeCheck, the party
        // checks for IsFormationChangeCheck, and then ChangeSceneWithOverCheck, which honours
        // IsUnitOverCheck.
        if (NextSceneName == string.Empty || NextSceneName == DRTemporaryGameData.DRSceneNameHistory.NowSceneName)
        {
            return;
        }
        CheckCloseWebViewBrowser();
        ResetScrollValueData();

        //日付チェック
        if (IsDateChangeCheck == true)
        {
            if (DRDateChangeCheck.Inst.CheckDateChange() == true)
            {
                return;
            }
        }

        //フォーメーションの編成更新
        if (IsFormationChangeCheck == true)
        {
            List<int> emptySlot = new List<int>();
            if (DRTemporaryGameData.SelectPartyUnitData.CheckEmptyPartySlot(out emptySlot) == true)
            {
                // Shows a yes/no popup, with the back key mapped to Button2, and returns straight
                // away. The scene change can only resume from EmptyPartyAlertPopUpClose after the
                // player's choice.
                var popupInfo = DRPopUpUtility.CreateYesNoPopupNotAdd("",
                    Localization.Get("Formation_Party_Force_Dissolve_Description"),
                    EmptyPartyAlertPopUpButtonClick,
                    EmptyPartyAlertPopUpClose,
                    DRCommonPopUpUIBase.EBackKeyButtonType.Button2);
                popupInfo.MessageSize = 23;
                DRPopUpUtility.Add(popupInfo);
                return;
            }

            // A true result means a party upload has started, and OnSuccess performs the scene
            // change when it completes.
            if (CheckPartyUnitDifference() == true)
            {
                return;
            }
        }

        ChangeSceneWithOverCheck();
    }

    /// <summary>
    /// The unit and equipment over checks when IsUnitOverCheck is set, then the scene change.
    /// </summary>
    private void ChangeSceneWithOverCheck()
    {
        //ユニットオーバーチェック
        if (IsUnitOverCheck == true)
        {
            if (DRCommonUIUtility.ChangeSceneWithUnitOverCheck(NextSceneName) == true)
            {
                return;
            }

            if (DRCommonUIUtility.ChangeSceneWithEquipmentOverCheck(NextSceneName) == true)
            {
                return;
            }
        }

        if (FadeType == DRFadeManager.FadeType.SlideFade)
        {
            DRFadeUtility.SetSlideFadeTargetData(SlideFadeUIData);
        }
        DRSceneTransCtrl.Inst.PushScene(NextSceneName, FadeType, true);
    }

    #region Support
    /// <summary>
    /// サポート画面へ移行
    /// </summary>
    public void OnSupportSceneChange()
    {
        // Overwrites any stored return target with OtherTopScene, so the next
        // OnSupportPreviousSceneChange goes back there.
        DRTemporaryGameData.SupportData.PreviousSceneName = "OtherTopScene";

        CheckCloseWebViewBrowser();
        ResetScrollValueData();
        if (FadeType == DRFadeManager.FadeType.SlideFade)
        {
            DRFadeUtility.SetSlideFadeTargetData(SlideFadeUIData);
        }
        DRSceneTransCtrl.Inst.PushScene("SupportScene", FadeType, true);
    }

    /// <summary>
    /// 前の画面情報を参照して遷移
    /// </summary>
    public void OnSupportPreviousSceneChange()
    {
        // Reads the stored return target and clears it, so it is used only once; an empty value
        // falls back to OtherTopScene. For example, a stored QuestTopScene pushes QuestTopScene
        // and leaves the entry empty.
        string previousSceneName = DRTemporaryGameData.SupportData.PreviousSceneName != string.Empty ? DRTemporaryGameData.SupportData.PreviousSceneName : "OtherTopScene";
        DRTemporaryGameData.SupportData.PreviousSceneName = string.Empty;

        CheckCloseWebViewBrowser();
        ResetScrollValueData();
        if (FadeType == DRFadeManager.FadeType.SlideFade)
        {
            DRFadeUtility.SetSlideFadeTargetData(SlideFadeUIData);
        }
        DRSceneTransCtrl.Inst.PushScene(previousSceneName, FadeType, true);
    }
    #endregion

    /// <summary>
    /// グローバル計算の登録デリゲートをリセットしてから、シーンをロードして、移管する
    /// </summary>
    public void OnSceneChangeAndResetGolbalCalculate()
    {
        // The delegates are reset even when OnSceneChange's guard then stops the move, for example
        // when NextSceneName is the current scene.
        DRGlobalCalculateManager.Inst.ResetRegistrationDelegate();
        OnSceneChange();
    }

    #region _WebView
    /// <summary>
    /// WebView用シーン遷移. ヘルプページを表示するWebView用
    /// </summary>
    public void OnHelpWebViewSceneChange()
    {
		// Opens the help page in a web view over the current scene, without pushing a scene.
		DRWebViewSceneController.OpenWebViewScene(DRCommonUIUtility.HelpPageUrl, Localization.Get("Other_Help"), true);
    }

	/// <summary>
	/// 提供割合のWebView
	/// </summary>
	public void OnProvideRateSceneChange()
	{
		DRWebViewSceneController.OpenWebViewScene(DRCommonUIUtility.ProvideRatePageUrl, Localization.Get("Gacha_Provide_Rate"), true);
	}
	
	/// <summary>
	/// おすすめ魂・欠片一覧のWebView
	/// </summary>
	public void OnFragmentSoulListRecommendSceneChange()
	{
		DRWebViewSceneController.OpenWebViewScene(DRCommonUIUtility.FragmentSoulListRecommendPageUrl, Localization.Get("Gacha_Recommend"), true);
	}
	
	/// <summary>
	/// レアガシャからガシャ情報っぽいヘルプへのWebView
	/// </summary>
	public void OnRareGachaWebViewSceneChange()
	{
		// Without a selected rare gacha there is no URL, so nothing opens.
		if(DRTemporaryGameData.GachaTopData.NowSelectActiveRareGachaTableData == null){
			return;
		}
		DRWebViewSceneController.OpenWebViewScene(DRTemporaryGameData.GachaTopData.NowSelectActiveRareGachaTableData.Url, Localization.Get("Gacha_GoTo_GachaInfo"), true);
	}
    #endregion

    #region Reset Scroll
    /// <summary>
    /// Scroll Data Reset.
    /// </summary>
    private void ResetScrollValueData()
    {
        // When IsScrollReset is false, every stored scroll position is kept; when it is true, all
        // four kinds below are cleared.
        if (IsScrollReset == false)
        {
            return;
        }
        DRTemporaryGameData.PreviousScrollData.ResetPreviousScrollData
                            (DRTemporaryGameData.PreviousScrollData.ScrollType.UnitDetail);
        DRTemporaryGameData.PreviousScrollData.ResetPreviousScrollData
                            (DRTemporaryGameData.PreviousScrollData.ScrollType.QuestGroup);
        DRTemporaryGameData.PreviousScrollData.ResetPreviousScrollData
                            (DRTemporaryGameData.PreviousScrollData.ScrollType.QuestSelect);
        DRTemporaryGameData.PreviousScrollData.ResetPreviousScrollData
                            (DRTemporaryGameData.PreviousScrollData.ScrollType.Mission);
    }
    #endregion

    #region CheckCloseWebViewBrowser
    /// <summary>
    /// CheckCloseWebViewBrowser.
    /// </summary>
    private void CheckCloseWebViewBrowser()
    {
        //WebViewのポップアップがある場合は閉じる
        GameObject webViewRoot = null;
        // DRSceneManager.Inst creates the manager if none exists. The loop looks only at the
        // direct children of NowSceneObj and stops at the first child named WebViewSceneRoot.
        DRSceneManager sceneManager = DRSceneManager.Inst;
        for (int index = 0; index < sceneManager.NowSceneObj.transform.childCount; index++)
        {
            var child = sceneManager.NowSceneObj.transform.GetChild(index).gameObject;
            if (child.name == "WebViewSceneRoot")
            {
                webViewRoot = child;
                break;
            }
        }

        if (webViewRoot != null)
        {
            // The found root must carry DRWebViewSceneEventFlow, because GetComponent returns null
            // otherwise and Close is called without a check.
            var eventFlow = webViewRoot.GetComponent<DRWebViewSceneEventFlow>();
            eventFlow.Close();
        }
    }
    #endregion

    #region PopUp Process
    private void EmptyPartyAlertPopUpButtonClick(DRCommonPopUpFrameBase popupFrame, DRCommonPopUpUIBase.EButtonType buttonType)
    {
        IsDecisionDissolution = buttonType == DRCommonPopUpUIBase.EButtonType.Button1;
        // The choice is stored before Close, so it is already set when the close callback reads
        // it.
        popupFrame.Close();
    }

    private void EmptyPartyAlertPopUpClose()
    {
        // Continues the flow of OnFlagCheckSceneChange after its empty-slot branch. The date check
        // is not repeated here.
        if (IsDecisionDissolution == false)
        {
            return;
        }
        if (CheckPartyUnitDifference() == true)
        {
            return;
        }
        ChangeSceneWithOverCheck();
    }

    /// <summary>
    /// Returns false, with no network call, when the edited party matches. Otherwise it builds a
    /// PutUserParty request holding every party's unit IDs and any empty support slots, starts it
    /// for the focused party and returns true, and OnSuccess continues from there.
    /// </summary>
    private bool CheckPartyUnitDifference()
    {
        List<DRConstant.SupportSlot> emptySupportSlot = new List<DRConstant.SupportSlot>();
        bool isEmptySupportSlot = false;
        if (DRTemporaryGameData.SelectPartyUnitData.CheckPartyAndSupportUnitDifference(out emptySupportSlot, ref isEmptySupportSlot) == false)
        {
            return false;
        }

        // The as cast gives null if the communication object is not a DRPutUserPartyNetworkCtrl.
        var partyNetworkCtrl = DRCommunicationManager.StartCommunication(DRConstant.ECommunicationType.PutUserParty, false) as DRPutUserPartyNetworkCtrl;
        var eventObject = new DRNetworkEventDefault();
        // Only OnSuccess is wired, so the scene change happens only after a successful upload.
        eventObject.OnSuccess = OnSuccess;

        //パーティ編成を送る
        for (int listIndex = 0; listIndex < DRTemporaryGameData.SelectPartyUnitData.PartyUnitList.Count; listIndex++)
        {
            List<long> unitIDsList = new List<long>();
            // A party with any null slot is sent with an empty ID list. For example, [A, B, null]
            // sends [] and [A, B, C] sends [A.ID, B.ID, C.ID].
            if (DRTemporaryGameData.SelectPartyUnitData.PartyUnitList[listIndex].TrueForAll(data => data != null) == true)
            {
                for (int unitIndex = 0; unitIndex < DRTemporaryGameData.SelectPartyUnitData.PartyUnitList[listIndex].Count; unitIndex++)
                {
                    unitIDsList.Add(DRTemporaryGameData.SelectPartyUnitData.PartyUnitList[listIndex][unitIndex].ID);
                }
            }

            // Pairs the edited party at listIndex with PlayerPartyOrderedList[listIndex]. Both
            // lists must share their order, and the ordered list must be at least as long as the
            // edited list.
            partyNetworkCtrl.SetPartyInfo(DRDataManager.Instance.UnitManager.PlayerPartyOrderedList[listIndex].ID,
                                   unitIDsList);
        }

        //サポートスロット
        if (isEmptySupportSlot == true)
        {
            partyNetworkCtrl.SetSupportSlotInfo(emptySupportSlot);
        }

        partyNetworkCtrl.Init(DRTemporaryGameData.SelectPartyUnitData.FocusPartyData.ID, eventObject);
        return true;
    }

    /// <summary>
    /// Repeats the checks and push of ChangeSceneWithOverCheck, then refreshes the selected party
    /// data. If an over check stops the push, the party data reset below does not run.
    /// </summary>
    private void OnSuccess()
    {
        if (IsUnitOverCheck == true)
        {
            if (DRCommonUIUtility.ChangeSceneWithUnitOverCheck(NextSceneName) == true)
            {
                return;
            }

            if (DRCommonUIUtility.ChangeSceneWithEquipmentOverCheck(NextSceneName) == true)
            {
                return;
            }
        }

        if (FadeType == DRFadeManager.FadeType.SlideFade)
        {
            DRFadeUtility.SetSlideFadeTargetData(SlideFadeUIData);
        }
        DRSceneTransCtrl.Inst.PushScene(NextSceneName, FadeType, true);

        // Runs after the push: it clears the edited party, re-caches the party list and focuses
        // the main party.
        DRTemporaryGameData.SelectPartyUnitData.ResetPartyUnitData();
        DRTemporaryGameData.SelectPartyUnitData.CachePartyListData();
        DRTemporaryGameData.SelectPartyUnitData.FocusPartyData = DRDataManager.Instance.UnitManager.PlayerMainParty;
    }

    private void OnFailed()
    {

    }

    private void OnRetry()
    {

    }

    private void OnProgress(float progress)
    {

    }
    #endregion
}
