/*
 * Moves between game scenes and keeps a stack of scene names whose top is the current scene. A
 * push fades out, then asks the scene cache to bring in the new scene. Once that scene has loaded,
 * the old scene is finished, background textures are awaited and the screen fades in. Only after
 * that is the stack pushed or popped and the state set back to Idle. Requests made during a
 * transition are dropped, or queued when canPending is set and replayed one at a time after the
 * transition. A push of the magic stone purchase scene first downloads and stores the shop tables
 * and queries the Android store inventory.
 */
using MiniJSON;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using GARVONO;
using UnityEngine;

public class DRSceneTransCtrl : MonoBehaviour
{
	/// <summary>
	/// Transitions start only in Idle. InPush or InPop is set when one starts, and
	/// WaitBackgroundTextureLoad reads it to decide whether the stack is pushed or popped.
	/// </summary>
	public enum SceneTransState
	{
		Idle,
		InPush,
		InPop
	}

	public delegate void OnStartSceneDel(string sceneName);

	/// <summary>
	/// Holds the arguments of a push that was requested during a transition with canPending, so
	/// that TryPushPendingScene can replay it later.
	/// </summary>
	public class PendingSceneData
	{
		public string SceneName;

		public DRFadeManager.FadeType FadeType;

		public bool IsInitialize;

		public PendingSceneData(string sceneName, DRFadeManager.FadeType fadeType, bool isInitialize)
		{
			this.SceneName = sceneName;
			this.FadeType = fadeType;
			this.IsInitialize = isInitialize;
		}
	}

	private static DRSceneTransCtrl Instance;

	/// <summary>
	/// Null until FirstPushScene runs. Until then NowSceneName returns an empty string and Update
	/// skips its check.
	/// </summary>
	private Stack<string> StackScenes;

	private Queue<DRSceneTransCtrl.PendingSceneData> PendingScenes;

	private DRSceneTransCtrl.SceneTransState TransState;

	/// <summary>
	/// True while TryPushPendingScene is running, so that a second queued request does not start a
	/// second replay coroutine.
	/// </summary>
	private bool IsWhilePendingCheck;

	/// <summary>
	/// Set when a push begins and not cleared by this class.
	/// </summary>
	private string nextSceneName;

	private event DRSceneTransCtrl.OnStartSceneDel _onStartScene;

	public static DRSceneTransCtrl Inst
	{
		get
		{
			if(DRSceneTransCtrl.Instance == null)
			{
				// Created lazily as a component on DRSceneManager.SceneRootObj on first access.
				DRSceneTransCtrl.Instance = DRSceneManager.SceneRootObj.AddComponent<DRSceneTransCtrl>();
			}
			return DRSceneTransCtrl.Instance;
		}
	}

	public string NowSceneName
	{
		get
		{
			if(this.StackScenes != null && 0 < this.StackScenes.Count)
			{
				return this.StackScenes.Peek();
			}
			return string.Empty;
		}
	}

	public string NextSceneName
	{
		get
		{
			return this.nextSceneName;
		}
		private set
		{
			this.nextSceneName = value;
		}
	}

	public void TryFirstPushScene(string sceneRootName)
	{
		// Strips every "Root" from the name, so "TitleSceneRoot" becomes "TitleScene".
		// "RootSceneRoot" is special-cased because Replace would leave only "Scene".
		string sceneName = (!(sceneRootName == "RootSceneRoot")) ? sceneRootName.Replace("Root", string.Empty) : "RootScene";
		base.StartCoroutine("CheckAndCallFirstPushScene", sceneName);
	}

	private void Update()
	{
		if(this.StackScenes != null)
		{
			DRDebug.CheckWrongSceneName();
		}
	}

	/// <summary>
	/// Finishes a transition once the new scene's objects exist. CacheScene runs after SetNowScene
	/// and still finds the old scene, because the stack top keeps the old name until
	/// WaitBackgroundTextureLoad updates it.
	/// </summary>
	public void OnLoadedScene(string loadedSceneName)
	{
		// Until the tutorial has ended, screen names are logged with a "TUTORIAL : " prefix.
		if(JALMEVIODataObject.fullPrinevoIsTutorialEnd)
			JALMEVIOAnalytic.LogScreen(loadedSceneName);
		else
			JALMEVIOAnalytic.LogScreen(string.Concat("TUTORIAL : ", loadedSceneName));
		DRTemporaryGameData.DRSceneNameHistory.PrevSceneName = DRTemporaryGameData.DRSceneNameHistory.NowSceneName;
		DRTemporaryGameData.DRSceneNameHistory.NowSceneName = loadedSceneName;
		DRPopUpUtility.CloseAll();
		Handheld.StopActivityIndicator();
		// The root object is looked up by scene name plus "Root". It may be null, and SetNowScene
		// allows for that.
		GameObject sceneRootObj = GameObject.Find(loadedSceneName + "Root");
		this.SetNowScene(loadedSceneName, sceneRootObj);
		this.CacheScene();
		if(sceneRootObj != null)
		{
			DRSceneRootComp sceneRootComp = sceneRootObj.GetComponent<DRSceneRootComp>();
			// When the new scene asks for it, every cached scene is cleared, including the old
			// scene that CacheScene has just cached.
			if(sceneRootComp != null && sceneRootComp.IsAllCacheDestroy)
			{
				DRSceneCachesCtrl.Inst.Clear();
			}
		}
		// Resumes the garbage collection that dorvanixPushScene paused when the push began.
		DRGlobalCalculateManager.Inst.PauseGarbageCollection(false);
		base.StartCoroutine(this.WaitBackgroundTextureLoad(loadedSceneName));
	}
	private void jalmevioGotoMagicstoneShop()
	{
		DRCommunicationPopUpUtility.Inst.CreateCommunicationWaitPopUp(Localization.Get("Communication_Wait_Title"));
		this.RequestProductIDFromJALMEVIOPlatform();
	}

	private void RequestProductIDFromJALMEVIOPlatform()
	{
		// Builds the request headers from the current timestamp, the stored signature and the
		// session fields on the GARVONO object. X-SESSION is added only when the session id is
		// non-empty.
		string timestamp = SystemTime.UnixTimeStamp();
		Dictionary<string, string> headers = new Dictionary<string, string>();
		headers["Accept-Encoding"] = "gzip,deflate";
		headers["USER-AGENT"] = JALMEVIODataObject.fullPrinevoUserAgent;
		headers["X-TIMESTAMP"] = timestamp;
		headers["X-SIGNATURE"] = JALMEVIODataObject.fullPrinevoBaseHash;

		JALMEVIODataObject jalmevioData = GameObject.Find("GARVONO").GetComponent<JALMEVIODataObject>();
		headers["jalmevio-lang"] = jalmevioData.JALMEVIOLang;
		headers["jalmevio-session"] = jalmevioData.JALMEVIOSessionKey;
		headers["jalmevio-id"] = jalmevioData.JALMEVIOUserID;
		headers["jalmevio-platform"] = jalmevioData.JALMEVIOPlatform;
		
		string sid = JALMEVIODataObject.fullPrinevoSSID;
		if(!string.IsNullOrEmpty(sid))
		{
			headers["X-SESSION"] = sid;
		}
		
		string uri = WWWTemplete.url + "jalmevio_shop/index";

		StartCoroutine(this.Connection(uri, headers));
	}

	private IEnumerator Connection(string url, Dictionary<string, string> header)
	{
		// Passing null post data with headers makes WWW send a GET request.
		WWW www = new WWW(url, null, header);

		yield return null;

		float startTime = Time.time;
		bool bTimeout = false;

		while(bTimeout == false)
		{
			if(www.isDone == true)
				break;
			// Gives up after 15 seconds of Time.time since polling began. The loop checks once per
			// frame.
			if(15.0f < Time.time - startTime)
			{
				bTimeout = true;
				break;
			}
			yield return 0;
		}
		
		if(bTimeout)
		{
			www.Dispose();
			RequestProductIDFromJALMEVIOPlatformCallback("timeout", string.Empty);
			yield break;
		}

		if(www.error != null)
		{
			RequestProductIDFromJALMEVIOPlatformCallback("error", www.error);
			yield break;
		}
		
		// Any exception thrown inside the callback, such as a missing key or a failed cast in the
		// parsed JSON, produces the request error popup.
		try
		{
			RequestProductIDFromJALMEVIOPlatformCallback("success", www.text);
		}
		catch(System.Exception)
		{
			DRCommunicationPopUpUtility.Inst.OnNowPopUpClose();
			DRCommunicationPopUpUtility.Inst.CreateCommonErrorPopUp("Request Product list error\nPlease try again.");
		}
		yield break;
	}

	/// <summary>
	/// The result argument is "timeout", "error" or "success". The message is the error text or the
	/// response body.
	/// </summary>
	private void RequestProductIDFromJALMEVIOPlatformCallback(string result, string message)
	{
		if(result == "timeout")
		{
			DRCommunicationPopUpUtility.Inst.OnNowPopUpClose();
			DRCommunicationPopUpUtility.Inst.CreateCommonErrorPopUp("Connection Timeout!\nPlease try again.");
			return;
		}
		else if(result == "error")
		{
			DRCommunicationPopUpUtility.Inst.OnNowPopUpClose();
			DRCommunicationPopUpUtility.Inst.CreateCommonErrorPopUp("Request Product list error\nPlease try again.");
			return;
		}
		
		Dictionary<string, object> root = Json.Deserialize(message) as Dictionary<string, object>;
		if(root == null)
		{
			DRCommunicationPopUpUtility.Inst.OnNowPopUpClose();
			DRCommunicationPopUpUtility.Inst.CreateCommonErrorPopUp("Request Product list error\nPlease try again.");
			return;
		}
		
		// Any response that has a "code" key is treated as an expired session. Confirming the
		// fatal popup turns both common UIs back on and pushes BootTitleScene.
		if(root.ContainsKey("code"))
		{
			DRCommunicationPopUpUtility.Inst.OnNowPopUpClose();
			DRCommunicationPopUpUtility.Inst.CreateFatalErrorPopUp("Session has expired\nPlease relogin again.",
			 delegate
			 {
			 },
			 delegate
			 {
				DRIntegrationUISystemUtility.SetActiveCommonSystemUI(DRIntegrationUISystemUtility.CommonSystemUIType.BackgroundUI, true);
				DRIntegrationUISystemUtility.SetActiveCommonSystemUI(DRIntegrationUISystemUtility.CommonSystemUIType.SharedUI, true);
			 	DRSceneTransCtrl.Inst.PushScene("BootTitleScene", DRFadeManager.FadeType.DarkFade);
			 });
			return;
		}
		
		// The response must contain a "result" object that holds the "shop_items" and
		// "shop_item_sets" lists.
		Dictionary<string, object> resultData = root["result"] as Dictionary<string, object>;
		
		List<object> shopItems = resultData["shop_items"] as List<object>;
		Dictionary<string, object> localShopItems = new Dictionary<string, object>();
		
		string shopItemName = "shop_items";
		// The header row fixes the column order used in each line below. Text fields are written
		// in quotes, numbers are not. A value that fails int.Parse ends the callback with the
		// request error popup.
		string shopItemData = "id,shop_id,platform_type,name,consume_type,consume_amount,product_id\n";
		foreach(var data in shopItems)
		{
			Dictionary<string, object> childData = data as Dictionary<string, object>;
			// A product_id that appears twice keeps its last entry.
			localShopItems[childData["product_id"].ToString()] = childData;
			
			int id = int.Parse(childData["id"].ToString());
			int shopID = int.Parse(childData["shop_id"].ToString());
			string platformType = childData["platform_type"].ToString();
			string name = childData["name"].ToString();
			int consumeType = int.Parse(childData["consume_type"].ToString());
			int consumeAmount = int.Parse(childData["consume_amount"].ToString());
			string productID = childData["product_id"].ToString();
			
			shopItemData = shopItemData + id + "," + shopID + ",\"" + platformType + "\",\"" + name + "\"," + consumeType + "," + consumeAmount + ",\"" + productID + "\"\n";
		}
		
		DRDatabaseManager db = DRDatabaseManager.Instance;
		// Both calls change their strings in place through ref. That means the file path built
		// below uses the ciphered name, and the file holds the encrypted text.
		DRUtility.Data.SimpleCipher(ref shopItemName);
		DRUtility.Data.Encrypt(ref shopItemData);
		
		StringBuilder idPath = new StringBuilder();
		idPath.Append(JALMEVIODataObject.fullPrinevoDBPath);
		idPath.Append("/");
		idPath.Append(shopItemName);
		if(System.IO.File.Exists(idPath.ToString()))
			System.IO.File.Delete(idPath.ToString());
		
		System.IO.File.WriteAllText(idPath.ToString(), shopItemData);
		// Reloads the table from the file just written, referring to it by its plain table name.
		db.FileLoadTableToDB("shop_items", null);


		List<object> shopItemSet = resultData["shop_item_sets"] as List<object>;
		string shopItemSetName = "shop_item_sets";
		// All four columns are integers, so nothing in these rows is quoted.
		string shopItemSetData = "id,shop_item_id,item_id,amount\n";
		foreach(var data in shopItemSet)
		{
			Dictionary<string, object> childData = data as Dictionary<string, object>;

			int id = int.Parse(childData["id"].ToString());
			int shopItemId = int.Parse(childData["shop_item_id"].ToString());
			int itemID = int.Parse(childData["item_id"].ToString());
			int amount = int.Parse(childData["amount"].ToString());
			shopItemSetData = shopItemSetData + id + "," + shopItemId + "," + itemID + "," + amount + "\n";
		}
		
		DRUtility.Data.SimpleCipher(ref shopItemSetName);
		DRUtility.Data.Encrypt(ref shopItemSetData);
		
		idPath = new StringBuilder();
		idPath.Append(JALMEVIODataObject.fullPrinevoDBPath);
		idPath.Append("/");
		idPath.Append(shopItemSetName);
		if(System.IO.File.Exists(idPath.ToString()))
			System.IO.File.Delete(idPath.ToString());
		
		System.IO.File.WriteAllText(idPath.ToString(), shopItemSetData);
		db.FileLoadTableToDB("shop_item_sets", null);
		
		// The economy shop data is rebuilt from both reloaded tables before
		// ReqeustProductIDFromAppStore reads ShopPaidCurrency.
		DRData.DRDataManager.Instance.EconomyManager.InitializeShopDBForJALMEVIO();
		DRData.DRDataManager.Instance.EconomyManager.LinkDataReferences();
		
		this.ReqeustProductIDFromAppStore();
	}

	private void ForceReturnToTitleMain()
	{
		DRCommunicationPopUpUtility.Inst.OnNowPopUpClose();
		DRCommunicationPopUpUtility.Inst.CreateFatalErrorPopUp("Unexpected error\nRequest product failure",
		 delegate
		 {
		 },
		 delegate
		 {
			DRIntegrationUISystemUtility.SetActiveCommonSystemUI(DRIntegrationUISystemUtility.CommonSystemUIType.BackgroundUI, true);
			DRIntegrationUISystemUtility.SetActiveCommonSystemUI(DRIntegrationUISystemUtility.CommonSystemUIType.SharedUI, true);
		 	DRSceneTransCtrl.Inst.PushScene("BootTitleScene", DRFadeManager.FadeType.DarkFade);
		 });
	}

	private void ReqeustProductIDFromAppStore()
	{
		List<string> productIDs = new List<string>();
		
		DRData.DRDataShop currency = DRData.DRDataManager.Instance.EconomyManager.ShopPaidCurrency;
		// When this flag is false, the billing-not-supported popup is shown and the shop flow
		// stops.
		if(PaymentController.isJALMEVIOBillingNotSupportedEvent == false)
		{
			DRCommunicationPopUpUtility.Inst.OnNowPopUpClose();
			DRCommunicationPopUpUtility.Inst.CreateCommonErrorPopUp(Localization.Get("shop_billingNotSupported"));
			return;
		}
		
		// If a product list is already stored on the payment controller, the store query is
		// skipped and the shop scene is pushed at once.
		if(GameObject.Find("DRBGCommunicationManager").GetComponent<JALMEVIOPaymentController>().ProductListAndroid != null && GameObject.Find("DRBGCommunicationManager").GetComponent<JALMEVIOPaymentController>().ProductListAndroid.Count > 0)
		{
			canCallPushScene();
			return;
		}
		
		// Product IDs are collected only on Android. On any other platform the query receives an
		// empty array.
		if(Application.platform == RuntimePlatform.Android)
		{
			foreach(DRData.DRDataShopProduct product in currency.ProductListDict[DRData.EPlatformType.Android])
			{
				productIDs.Add(product.ProductID);
			}
		}
		// The handler is subscribed before the query and removes itself when it runs, so each
		// query is handled once.
		GoogleIABManager.jalmevioQueryInventorySucceededEvent += CanOpenShopForAndroid;
		GoogleIAB.queryInventory(productIDs.ToArray());
	}

	private void CanOpenShopForAndroid(List<GooglePurchase> purchase, List<GoogleSkuInfo> allProducts)
	{
		DRCommunicationPopUpUtility.Inst.OnNowPopUpClose();
		GoogleIABManager.jalmevioQueryInventorySucceededEvent -= CanOpenShopForAndroid;
		// A non-empty list is stored on the payment controller, which lets later shop visits take
		// the shortcut above.
		if(allProducts.Count > 0)
		{
			GameObject.Find("DRBGCommunicationManager").GetComponent<JALMEVIOPaymentController>().ProductListAndroid = allProducts;
			
			canCallPushScene();
		}
		else
		{
			DRCommunicationPopUpUtility.Inst.OnNowPopUpClose();
			DRCommunicationPopUpUtility.Inst.CreateCommonErrorPopUp("Request Product list error\nPlease try again.");
		}
	}

	private IEnumerator CheckAndCallFirstPushScene(string sceneName)
	{
		// Checks once per frame until the common UI has loaded.
		while(DRSceneManager.IsLoadedCommonUI == false)
		{
			yield return 0;
		}
		FirstPushScene(sceneName);
	}

	/// <summary>
	/// Sets up the stack and the queue for a scene that is already present, without a fade or a
	/// cache load. Unlike SetNowScene, it calls the start delegates only when communication is
	/// enabled.
	/// </summary>
	protected void FirstPushScene(string newSceneName)
	{
		this.StackScenes = new Stack<string>();
		this.PendingScenes = new Queue<DRSceneTransCtrl.PendingSceneData>();
		this.IsWhilePendingCheck = false;
		this.StackScenes.Push(newSceneName);
		GameObject sceneRootObj = GameObject.Find(newSceneName + "Root");
		DRDebug.SceneNameError = (newSceneName == null);
		if(SysGame.CommunicationEnabled && this._onStartScene != null)
		{
			this._onStartScene(newSceneName);
		}
		if(sceneRootObj != null)
		{
			sceneRootObj.BroadcastMessage("OnStartScene", SendMessageOptions.DontRequireReceiver);
			DRBackgroundUIUtility.ChangeBackgroundUI();
		}
	}

	public void PushScene(string newSceneName, DRFadeManager.FadeType type = DRFadeManager.FadeType.DarkFade, bool isInitialize = true, bool canPending = false)
	{
		// This scene name is diverted: the shop catalogue is fetched and the store inventory is
		// checked first. Only after both succeed does canCallPushScene call dorvanixPushScene with
		// the default fade. The type, isInitialize and canPending passed here are ignored for this
		// scene.
		if(newSceneName == "PurchaseMagicStoneScene")
		{
			this.jalmevioGotoMagicstoneShop();
		}
		else
		{
			dorvanixPushScene(newSceneName, type, isInitialize, canPending);
		}
	}

	private void canCallPushScene()
	{
		DRCommunicationPopUpUtility.Inst.OnNowPopUpClose();
		this.dorvanixPushScene("PurchaseMagicStoneScene");
	}

	public void dorvanixPushScene(string newSceneName, DRFadeManager.FadeType type = DRFadeManager.FadeType.DarkFade, bool isInitialize = true, bool canPending = false)
	{
		// Outside Idle the request is dropped, unless canPending is set, in which case it is
		// queued.
		if(this.TransState != DRSceneTransCtrl.SceneTransState.Idle)
		{
			if(canPending)
			{
				this.PendingScenes.Enqueue(new DRSceneTransCtrl.PendingSceneData(newSceneName, type, isInitialize));
				if (!this.IsWhilePendingCheck)
				{
					base.StartCoroutine("TryPushPendingScene");
				}
			}
		}
		else if(this.StackScenes == null || this.StackScenes.Count == 0 || !(this.StackScenes.Peek() == newSceneName))
		{
			// A push of the scene already on top is ignored. A null or empty stack accepts any
			// push.
			this.NextSceneName = newSceneName;
			DRGlobalCalculateManager.Inst.PauseGarbageCollection(true);
			Handheld.SetActivityIndicatorStyle(AndroidActivityIndicatorStyle.Large);
			Handheld.StartActivityIndicator();
			// The state stays InPush until WaitBackgroundTextureLoad sets it back to Idle after
			// the fade-in starts.
			this.TransState = DRSceneTransCtrl.SceneTransState.InPush;
			DRFadeUtility.StartFadeOut(type);
			base.StartCoroutine(this.WaitingFadeOut(newSceneName, isInitialize));
		}
	}

	public void PopScene()
	{
		// Needs Idle and at least two scenes. Stack.ToArray lists the top first, so after pushes
		// of A then B it gives [B, A] and A is loaded.
		if(this.TransState != DRSceneTransCtrl.SceneTransState.Idle || this.StackScenes.Count < 2)
		{
			return;
		}
		this.TransState = DRSceneTransCtrl.SceneTransState.InPop;
		DRSceneCachesCtrl.Inst.Use(this.StackScenes.ToArray()[1]);
	}

	/// <summary>
	/// Delegates accumulate. Each registered one is called on every scene start handled here.
	/// </summary>
	public void StartDelegateRegistration(DRSceneTransCtrl.OnStartSceneDel del)
	{
		this._onStartScene += del;
	}

	protected void SetNowScene(string loadedSceneName, GameObject newSceneObj)
	{
		DRDebug.SceneNameError = (newSceneObj == null);
		// A missing root object is skipped here, as it is in ClearAssetData.
		if(newSceneObj != null)
		{
			// The new root is put under NowSceneObj next to the old root, which GetNowSceneRootObj
			// then finds by name.
			newSceneObj.transform.parent = DRSceneManager.Inst.NowSceneObj.transform;
		}
		// The new scene's DRSceneRootComp flags decide which assets are released.
		this.ClearAssetData(newSceneObj);
		DRBottomScrollMessageUI.Inst.ChangeScrollMessage();
		if(this._onStartScene != null)
		{
			this._onStartScene(loadedSceneName);
		}
		if(newSceneObj != null)
		{
			newSceneObj.BroadcastMessage("OnStartScene", SendMessageOptions.DontRequireReceiver);
		}
	}

	/// <summary>
	/// The old root must be found and must carry a DRSceneRootComp. GetNowSceneRootObj returns null
	/// when no child matches.
	/// </summary>
	protected void CacheScene()
	{
		GameObject nowSceneRootObj = this.GetNowSceneRootObj();
		// OnFinishScene is broadcast before OnFinishSceneAfter, and both run before the root is
		// cached or destroyed.
		nowSceneRootObj.BroadcastMessage("OnFinishScene", SendMessageOptions.DontRequireReceiver);
		nowSceneRootObj.BroadcastMessage("OnFinishSceneAfter", SendMessageOptions.DontRequireReceiver);
		DRSceneRootComp sceneRootComp = nowSceneRootObj.GetComponent<DRSceneRootComp>();
		if(sceneRootComp.IsSceneCache)
		{
			// The cached root is stored under the old scene's name, which is the name form
			// PopScene later passes to Use.
			DRSceneCachesCtrl.Inst.Cache(this.StackScenes.Peek(), nowSceneRootObj);
		}
		else
		{
			UnityEngine.Object.Destroy(nowSceneRootObj);
		}
	}

	/// <summary>
	/// Searches NowSceneObj's children in order and returns the first one named after the stack top
	/// plus "Root", or null if none matches.
	/// </summary>
	private GameObject GetNowSceneRootObj()
	{
		GameObject result = null;
		DRSceneManager sceneManager = DRSceneManager.Inst;
		Transform nowSceneTransform = sceneManager.NowSceneObj.transform;
		for(int i = 0; i < nowSceneTransform.childCount; i++)
		{
			GameObject child = sceneManager.NowSceneObj.transform.GetChild(i).gameObject;
			if(child.name == this.StackScenes.Peek() + "Root")
			{
				result = child;
				break;
			}
		}
		return result;
	}

	private IEnumerator WaitingFadeOut(string newSceneName, bool isInitialize)
	{
		// Checks at the end of each frame until the fade-out is no longer running.
		while(DRFadeUtility.CheckFadeOutStarted())
		{
			yield return new WaitForEndOfFrame();
		}
		// Set before Use so that the flag applies to the scene being loaded.
		DRSceneManager.IsSceneInitialize = isInitialize;
		DRSceneCachesCtrl.Inst.Use(newSceneName);
	}

	private IEnumerator TryPushPendingScene()
	{
		this.IsWhilePendingCheck = true;
		while(this.PendingScenes.Count != 0)
		{
			// Each entry waits for Idle and then goes through PushScene. A queued
			// PurchaseMagicStoneScene is therefore still sent through the shop download first.
			while(this.TransState != DRSceneTransCtrl.SceneTransState.Idle)
			{
				yield return 0;
			}
			DRSceneTransCtrl.PendingSceneData pendingData = this.PendingScenes.Dequeue();
			this.PushScene(pendingData.SceneName, pendingData.FadeType, pendingData.IsInitialize, false);
		}
		this.IsWhilePendingCheck = false;
		yield break;
	}

	private void ClearAssetData(GameObject rootObj)
	{
		if(rootObj == null)
		{
			return;
		}
		DRSceneRootComp sceneRootComp = rootObj.GetComponent<DRSceneRootComp>();
		// Releases in this order: bundle textures, then bundle prefabs, then unused assets. Each
		// step depends on its own flag.
		if(sceneRootComp.IsDisposeAssetBundleTexture)
		{
			DRUtility.DisposeAllTexture(null);
		}
		if(sceneRootComp.IsDisposeAssetBundlePrefab)
		{
			DRUtility.DisposeAllPrefab(null);
		}
		if(sceneRootComp.IsUnloadAssets)
		{
			DRUtility.UnloadUnusedAssets();
		}
	}

	private IEnumerator WaitBackgroundTextureLoad(string loadedSceneName)
	{
		// Waits until the end of the frame before the background is changed.
		yield return new WaitForEndOfFrame();
		DRBackgroundUIUtility.ChangeBackgroundUI();
		while(DRBackgroundUIUtility.CheckTextureLoading())
		{
			yield return new WaitForEndOfFrame();
		}
		// The fade-in starts while the state is still InPush or InPop. Requests made while the
		// textures load are therefore dropped or queued.
		DRFadeUtility.StartFadeIn();
		switch(this.TransState)
		{
		case DRSceneTransCtrl.SceneTransState.InPush:
			// A push adds the loaded name. A pop removes the top, leaving the scene that was
			// loaded on top. In Idle the stack is left unchanged.
			this.StackScenes.Push(loadedSceneName);
			break;
		case DRSceneTransCtrl.SceneTransState.InPop:
			this.StackScenes.Pop();
			break;
		}
		this.TransState = DRSceneTransCtrl.SceneTransState.Idle;
	}
}
