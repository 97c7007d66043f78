/*
 * Shows a shop popup that lists the return-stone products and runs their purchase. Start waits
 * 0.17 s, then CreateReturnStoneList spawns one pooled list item per product for the current
 * platform and hands each item its product and this popup. A purchase request goes one of two
 * ways. With enough magic stones it sends a shop-exchange request, whose success callback shows a
 * completion alert. Otherwise it opens a yes/no popup, where the first button sets
 * IsCreatePurchaseMagicStone, and that popup's close callback then closes this window too.
 */
using UnityEngine;
using PathologicalGames;

public class DRPurchaseReturnStonePopUp : DRPopUpWindowBase
{
	/// <summary>
	/// Set true by the shortage popup's first button and reset to false by the close button.
	/// OnShortageReturnStonePopUpClose closes this window only while it is true.
	/// </summary>
	public bool IsCreatePurchaseMagicStone { get; private set; }	// 魔石確認ポップアップを作成したかどうか

	[SerializeField]
	private float ListStartHeight = 132.0f;		// 回収メダルリストの開始位置
	[SerializeField]
	private float ListHeight = 122.0f;		// 回収メダルリストの要素の高さ

	[SerializeField]
	private Transform RefListTransform;	// リスト関連の親Transform
	[SerializeField]
	private UIScrollView RefScrollView;	// スクロールビューの参照
	[SerializeField]
	private UIScrollBar RefScrollBar;	// スクロールバーの参照
	[SerializeField]
	private GameObject RefReturnStoneItemDataObj;	// 回収メダルアイテムの参照

	private int PurchaseReturnStoneNum;		// 購入した回収メダルの数
	/// <summary>
	/// Must name a SpawnPool registered with PoolManager, because CreateReturnStoneList looks the
	/// pool up by this name.
	/// </summary>
	private string PoolName = "ReturnStonePopUpShopPool";	// プール名
	private System.Collections.Generic.List<DRPurchaseReturnStoneData> ReturnStoneDataList =	// 情報保持リスト
		new System.Collections.Generic.List<DRPurchaseReturnStoneData>();

	// Use this for initialization
	void Start()
	{
		Invoke("CreateReturnStoneList", 0.17f);		// 一定時間をおいて作成(アニメーションの終わる時間を考慮)
	}

	// Update is called once per frame
	void Update () 
	{
		// アンドロイドのバックボタンで閉じる
		if(IsPushingAndroidBackButton() == true)
		{
			// Uses the same path as the close button, so the flag is cleared before the window
			// closes.
			OnPushCloseButton();
		}
	}

	/// <summary>
	/// 終了ボタンを押した時の処理
	/// </summary>
	public void OnPushCloseButton()
	{
		IsCreatePurchaseMagicStone = false;
		ClosePopUpWindow();		// 通常終了
	}

	/// <summary>
	/// 購入処理の開始
	/// </summary>
	public void StartPurchaseReturnStone(DRData.DRDataShopProduct purchaseShopProduct)
	{
		// 所持数に達していなかったら、魔石不足PopUpを表示
		if(DRData.DRDataManager.Instance.EconomyManager.MagicStones < purchaseShopProduct.Cost)
		{
			// Stops here only when the cost is above the balance; a balance equal to the cost goes
			// on to the purchase. The popup's callbacks decide whether this window closes as well.
			DRCommonPopUpMessageBox.Settings shortageMagicStonePopUpSettings = DRPopUpUtility.CreateYesNoPopupNotAdd(string.Empty, Localization.Get("ReturnStoneShop_Shortage_MagicStone"), OnShortageReturnStonePopUpButtonClick, OnShortageReturnStonePopUpClose, DRCommonPopUpUIBase.EBackKeyButtonType.Button2);
			shortageMagicStonePopUpSettings.PriorityLevel = DRCommonPopUpUIBase.EPriorityLevel.Communication;
			DRPopUpUtility.Add(shortageMagicStonePopUpSettings);
			return;
		}

		// Kept in a field because the success callback runs later without the product, and
		// OnSuccessPurchaseReturnStone formats this amount into its message.
		PurchaseReturnStoneNum = purchaseShopProduct.Item.Amount;	// 購入した数を保持しておく

		DRPostShopExchangeNetworkCtrl postPointGachaNetworkCtrl = DRCommunicationManager.StartCommunication(DRConstant.ECommunicationType.PostShopExchange, false, false) as DRPostShopExchangeNetworkCtrl;
		DRNetworkEventDefault onSuccessReturnStonePurchase = new DRNetworkEventDefault();
		onSuccessReturnStonePurchase.OnSuccess = OnSuccessPurchaseReturnStone;
		// Sends the product ID with a count of 1; only OnSuccess is set on the event object.
		postPointGachaNetworkCtrl.Init(purchaseShopProduct.ID, 1, onSuccessReturnStonePurchase);
	}

	/// <summary>
	/// 回収メダルデータの作成
	/// </summary>
	private void CreateReturnStoneList()
	{
		Transform spawnObjTransform = null;
		SpawnPool spawnPool = PoolManager.Pools[PoolName];

		int settingIndex = 0;
		float settingListStartHeight = this.ListStartHeight;

		// プラットフォームごとの回収メダル一覧を取得
		System.Collections.Generic.List<DRData.DRDataShopProduct> returnStoneShopProductList = new System.Collections.Generic.List<DRData.DRDataShopProduct>();
		// Android uses its own list, while iOS and every other platform, the editor included, use
		// the iOS list.
		if(Application.platform == RuntimePlatform.IPhonePlayer)
		{
			returnStoneShopProductList = DRData.DRDataManager.Instance.EconomyManager.ShopFeedbackStone.ProductListDict[DRData.EPlatformType.iOS];
		}
		else if(Application.platform == RuntimePlatform.Android)
		{
			returnStoneShopProductList = DRData.DRDataManager.Instance.EconomyManager.ShopFeedbackStone.ProductListDict[DRData.EPlatformType.Android];
		}
		else
		{
			returnStoneShopProductList = DRData.DRDataManager.Instance.EconomyManager.ShopFeedbackStone.ProductListDict[DRData.EPlatformType.iOS];
		}

		for(int shopDataIndex = 0; shopDataIndex < returnStoneShopProductList.Count; shopDataIndex++)
		{
			spawnObjTransform = spawnPool.Spawn(RefReturnStoneItemDataObj.transform);
			spawnObjTransform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
			// Each item steps down by ListHeight, so with the defaults item 0 sits at y 132, item
			// 1 at 10 and item 2 at -112.
			spawnObjTransform.localPosition = new Vector3(0.0f, settingListStartHeight - this.ListHeight * settingIndex, 0.0f);

			DRPurchaseReturnStoneData settingReturnStoneDataScript = spawnObjTransform.gameObject.GetComponent<DRPurchaseReturnStoneData>();
			settingReturnStoneDataScript.SettingReturnStoneData(returnStoneShopProductList[shopDataIndex], this);
			this.ReturnStoneDataList.Add(settingReturnStoneDataScript);

			settingIndex++;
		}
	}

	/// <summary>
	/// 購入完了時の処理
	/// </summary>
	private void OnSuccessPurchaseReturnStone()
	{
		// 購入完了メッセージを表示
		DRPopUpUtility.CreateAlertPopup(string.Empty,
									 	Localization.Format("ReturnStoneShop_Complete_Purchase", PurchaseReturnStoneNum.ToString()),
										Localization.Get("Common_Close"), DRCommonPopUpFrameBase.EButtonStyle.Blue,
										DRCommonPopUpUIBase.EPriorityLevel.Communication, null);
	}

	/// <summary>
	/// 魔石不足PopUpのボタンクリック時の処理
	/// </summary>
	private void OnShortageReturnStonePopUpButtonClick(DRCommonPopUpFrameBase popupBox, DRCommonPopUpUIBase.EButtonType buttonType)
	{
		// 魔石購入画面へ移動
		if(buttonType == DRCommonPopUpUIBase.EButtonType.Button1)
		{
			// Only the first button sets the flag; any other button just closes the shortage popup
			// and leaves the flag as it was.
			IsCreatePurchaseMagicStone = true;
		}

		popupBox.Close();
	}

	/// <summary>
	/// 魔石不足PopUpがCloseされた時の処理
	/// <para>魔石購入タブが選択されていたら、このPopUpも終了する</para>
	/// </summary>
	private void OnShortageReturnStonePopUpClose()
	{
		// Runs whenever the shortage popup closes, so without this check every button would also
		// close the shop window.
		if(IsCreatePurchaseMagicStone == false)
		{
			return;
		}
		ClosePopUpWindow();
	}
}
