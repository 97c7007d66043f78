/*
 * Queues in-app purchase work for the paid currency shop and runs it one task at a time from
 * Update. Each task holds a phase and its result callbacks. A consume task waits in ForeTask and
 * always starts before the single background task in BackTask, which starts only when
 * CanBackGroundReserve allows. Once a task becomes CurrentTask, StartConsumeProcess builds the
 * platform product list and starts the call for its phase. The payment and receipt callbacks
 * registered in Awake then report to that task's handlers and clear it through CompleteConsume,
 * and no other task starts until it is cleared.
 */
using UnityEngine;

public class DRBGConsumeMagicStoneNetworkCtrl : PaymentController {
    /// <summary>
    /// ConsumeタスクはバックグラウンドでConsumeできない仕様です。
    /// そのため、Consumeタスクの次にバックグランドで走れるタスクを用意しています。
    /// </summary>
    Task CurrentTask = null;  //こっちのタスクが優先的に処理される
    /// <summary>
    /// Holds at most one consume task. ReserveConsume drops a new reservation while this slot is
    /// filled.
    /// </summary>
    Task ForeTask = null;   //バックグランドにできないタスク
    /// <summary>
    /// Holds at most one receipt, restart or inventory task. Each background Reserve method returns
    /// without queuing while this slot is filled.
    /// </summary>
    Task BackTask = null;   

    public OnBackGroundEvent OnBGComplete;
    public OnBackGroundEvent OnBGFailed;

    /// <summary>
    /// Product IDs for the running platform. CreateProductList rebuilds the list each time a task
    /// starts, and SetProductList then passes it to SetProduct.
    /// </summary>
    System.Collections.Generic.List<string> ProductIDorSKU = new System.Collections.Generic.List<string>();

    //-----------------------

    public delegate void FinishEvent (string errorMessage, WebApi.HttpResponse json);
    public delegate void OnBackGroundEvent ();

    private class Task {
        public enum EPhase{
            None,
            Consume,
            Receipt,
            RestartPurchase,
            QueryInventory
        }
        public EPhase Phase;
        /// <summary>
        /// Only ReserveConsume sets Product, so every task made by the other Reserve methods counts
        /// as a background task.
        /// </summary>
        public bool IsBackGroundTask { get { return Product == null; } }
        public FinishEvent OnInitFailedEvent;
        public FinishEvent OnNetworkErrorEvent;
        public FinishEvent OnCancelEvent;
        public FinishEvent OnDeferredEvent;
        public FinishEvent OnCompleteQueryInventory;
        public FinishEvent OnFailedReceiptEvent;
        public FinishEvent OnSuccessEvent;
        public FinishEvent OnFailNotifyEvent;
        public DRData.DRDataShopProduct Product;
    }

    //---------------------------------------------------------
    //public

    public bool Progress
    {
        get
        {
            // True while a task runs. It turns false only when CompleteConsume clears CurrentTask.
            return CurrentTask != null;
        }
    }

    //アウトゲームで使用
    void Awake() {
        Init(false);
        IgnoreCommunincationWaitPopUp = true;
        // The Receipt phase calls this controller, and its two notify events are subscribed just
        // below.
        postReceiptController = gameObject.AddComponent<PostReceiptController>();
        //イベントハンドラの登録
        _OnInitializeSuccess += InitializeSuccess;
        _OnInitializeFailed += InitalizeError;
        _OnNetworkError += NetworkErrorDelegate;
        _OnPurchaseCancel += PurchaseCancelDelegate;
        _OnPurchaseComplete += PurchaseCompleteDelegate;
        _OnPaymentNotifiyComplete += NotifyCompleteDelegate;
        _OnCompleteQueryInvenory += QueryInventoryCompleteDelegate;
        postReceiptController._OnPaymentNotifyComplete += PaymentNotifyCompleteDelegate;
        postReceiptController._OnPaymentNotifyFailed += PaymentNotifyFailedDelegate;

    }

    protected void Update()
    {
        // At most one task starts per frame. A waiting consume task wins, and the background task
        // also needs CanBackGroundReserve to pass.
        if (CurrentTask==null)
        {

            if (ForeTask !=null)
            {
                CurrentTask = ForeTask;
                ForeTask = null;
                StartConsumeProcess();

            }
            else
            {
                if (BackTask != null && CanBackGroundReserve())
                {

                    CurrentTask = BackTask;
                    BackTask = null;
                    StartConsumeProcess();
                }
            }

        }


    }

    public override void OnApplicationPause(bool state)
    {
        base.OnApplicationPause(state);
    }

    //---------------------------------------------------------
    //private

    private void InitializeSuccess() {
        // バックグランドタスクのみ
        if(isBackgroundQueryInventory) {
            // StartConsumeProcess sets this flag true for the QueryInventory phase and false for
            // the Consume phase.
            _OnResumeOrOnApplicationlunchFinish(string.Empty);
        }
    }



    private void InitalizeError()
    {
        // Only the handler call is under the if, so CompleteConsume runs whether or not a task or
        // handler exists.
        if (CurrentTask!=null && CurrentTask.OnInitFailedEvent!=null)
            CurrentTask.OnInitFailedEvent(connectionErrorMessage, json);
            CompleteConsume();
    }


    private void NetworkErrorDelegate(string message) {
        if (CurrentTask!=null && CurrentTask.OnNetworkErrorEvent !=null )
            CurrentTask.OnNetworkErrorEvent (connectionErrorMessage, json);
        CompleteConsume ();
    }

    private void PurchaseCancelDelegate (string message) {
        if(CurrentTask!=null && CurrentTask.OnCancelEvent !=null)
            CurrentTask.OnCancelEvent (connectionErrorMessage, json);
        CompleteConsume ();
    }

    private void PurchaseDeferredDelegate() {
        if(CurrentTask!=null && CurrentTask.OnDeferredEvent !=null)
            CurrentTask.OnDeferredEvent (connectionErrorMessage, json);
        CompleteConsume ();
    }

    private void PurchaseCompleteDelegate () {

    }

    private void QueryInventoryCompleteDelegate (string status, int purchasesCount) {
        // A task ends here only when the query succeeds with zero purchases and the current task
        // is in the QueryInventory phase. Other results leave CurrentTask set.
        if ("success".Equals (status) && purchasesCount == 0 ) {
            //購入のリクエストの返却として、{success, 0} がくることがあるようです。その時はNotifyすることがないので、成功終了します。
            if(CurrentTask!=null && CurrentTask.Phase == Task.EPhase.QueryInventory )  // バックグランドタスクのみ
            {
                if(CurrentTask.OnCompleteQueryInventory!=null)
                    CurrentTask.OnCompleteQueryInventory (connectionErrorMessage, json);
                CompleteConsume();
            }

        }
    }

    private void NotifyCompleteDelegate (PaymentStatus status) {
        // Error, cancel and deferred statuses each end the task after calling their handler. Any
        // other status leaves CurrentTask set, so the task stays in progress until another
        // callback clears it.
        switch (status) {
            case PaymentStatus.payment_error:
            if(CurrentTask!=null && CurrentTask.OnFailNotifyEvent !=null  )
                CurrentTask.OnFailNotifyEvent (connectionErrorMessage, json);

            CompleteConsume();
                break;
            case PaymentStatus.payment_cancel:
            if(CurrentTask!=null && CurrentTask.OnCancelEvent !=null  )
                    CurrentTask.OnCancelEvent (connectionErrorMessage, json);

            CompleteConsume();
                break;
            case PaymentStatus.payment_deferred:
            if(CurrentTask!=null && CurrentTask.OnDeferredEvent !=null  )
                CurrentTask.OnDeferredEvent (connectionErrorMessage, json);

            CompleteConsume();
                break;
			default:
				break;
        }
    }

    private void PaymentNotifyFailedDelegate () {
        if(CurrentTask!=null && CurrentTask.OnFailedReceiptEvent !=null )
            CurrentTask.OnFailedReceiptEvent (connectionErrorMessage, json);
        CompleteConsume ();
    }

    private void PaymentNotifyCompleteDelegate (string users, string[] user_presents, string[] user_shop_item_set_bonuses) {
        // The server result is applied to local data before the success handler runs, so the
        // handler sees the updated records.
        DRData.DRDataManager.Instance.UserManager.ReplacePlayerRecord(users);

        // Each entry in user_presents adds one to the count. For example, three presents raise a
        // count of 2 to 5.
        DRTemporaryGameData.Network.PresentCount += user_presents.Length;

        for (int i = 0; i < user_shop_item_set_bonuses.Length; i++)
        {
            DRData.DRDataManager.Instance.EconomyManager.ReplaceData("user_shop_item_set_bonuses", user_shop_item_set_bonuses[i]);
        }

        DRData.DRDataManager.Instance.EconomyManager.ResetCurrencyParameters();

        if (CurrentTask!=null && CurrentTask.OnSuccessEvent !=null)
            CurrentTask.OnSuccessEvent (connectionErrorMessage, json);
        
        CompleteConsume ();
    }


    //-------------------------------------------

    public bool CanBackGroundReserve()
    {
        //非Android版？では２タスク同時に実行できそうだけど、
        //引数指定で１個づつしか処理できないので、Progressで行うようにしておく。
		bool several = true;
		bool goods = ExistShopProductData();

        // Allows a background start only when no task runs, no specific retry is pending and shop
        // product data exists. Comparing goods with the constant true just tests that goods is
        // true.
        return !Progress && !ShoudSpecificRetry() && goods == several;
    }


    public void ReserveConsume(DRData.DRDataShopProduct product , FinishEvent onSuccess , FinishEvent onInitFailed , FinishEvent onNetworkError, FinishEvent onCancel, FinishEvent  onDeferred, FinishEvent onFailReceipt, FinishEvent onFailNotifyComplete)
    {
        // The task is built first but dropped if a consume task is already waiting, so of several
        // calls made before Update runs, only the first is kept.
        Task t = new Task();
        t.OnInitFailedEvent = onInitFailed;
        t.OnNetworkErrorEvent = onNetworkError;
        t.OnCancelEvent = onCancel;
        t.OnDeferredEvent = onDeferred;
        t.OnFailNotifyEvent = onFailNotifyComplete;
        t.OnFailedReceiptEvent = onFailReceipt;
        t.OnSuccessEvent = onSuccess;
        t.Product = product;
        t.Phase = Task.EPhase.Consume;
        //コンシュームは登録できるのは、ひとつだけ
        if (ForeTask != null)
            return;

        ForeTask = t;
    }

    public void ReserveRecepit(FinishEvent onFailed, FinishEvent onSuccess)
    {
        // Unlike the restart and inventory reservations, a receipt task is refused while any task
        // runs, while a specific retry is pending, or when shop data is missing.
        if (CanBackGroundReserve()==false)
            return;

        if (BackTask != null)
            return;

        Task t = new Task();
        t.OnInitFailedEvent = onFailed;
        t.OnFailNotifyEvent = onFailed;
        t.OnNetworkErrorEvent = onFailed;
        t.OnCompleteQueryInventory = onSuccess;
        // A failed receipt post and a zero-purchase inventory result both call onSuccess, so the
        // caller sees those outcomes as success.
        t.OnFailedReceiptEvent = onSuccess;
        t.OnSuccessEvent = onSuccess;
        t.Phase = Task.EPhase.Receipt;

        BackTask = t;
    }

    public void ReserveRestartPurchase(FinishEvent onFailed, FinishEvent onSuccess)
    {
        if (BackTask != null)
            return;

        Task t = new Task();
        t.OnInitFailedEvent = onFailed;
        t.OnFailNotifyEvent = onFailed;
        t.OnNetworkErrorEvent = onFailed;
        t.OnCompleteQueryInventory = onSuccess;
        t.OnFailedReceiptEvent = onSuccess;
        t.OnSuccessEvent = onSuccess;
        t.Phase = Task.EPhase.RestartPurchase;

        BackTask = t;
    }

    public void ReserveQueryInventory(FinishEvent onFailed, FinishEvent onSuccess)
    {
        if (BackTask != null)
            return;

        Task t = new Task();
        t.OnInitFailedEvent = onFailed;
        t.OnFailNotifyEvent = onFailed;
        t.OnNetworkErrorEvent = onFailed;
        t.OnCompleteQueryInventory = onSuccess;
        t.OnFailedReceiptEvent = onSuccess;
        t.OnSuccessEvent = onSuccess;
        t.Phase = Task.EPhase.QueryInventory;

        BackTask = t;
    }

    void SetProductList()
    {

        CreateProductList();  //ここはモノがある前提
        SetProduct(ProductIDorSKU);

    }

    void StartConsumeProcess()
    {

        // With communication disabled, the task reports success at once and is cleared without any
        // store or server call.
        if (SysGame.CommunicationEnabled)
        {

            SetProductList();
            switch (CurrentTask.Phase)
            {

                case Task.EPhase.Consume:
                    isBackgroundQueryInventory = false;

                    // An ended purchase is retried from the purchase step first. Failing that, a
                    // pending specific retry runs, and only otherwise does a new purchase start
                    // for the task's product.
                    if (isEndPurchase())
                    {
                        RetryFromPurchase();
                    }
                    else if (ShoudSpecificRetry())
                    {
                        SpecificRetry();
                    }
                    else
                    {
                        Purchase((int)CurrentTask.Product.ID, CurrentTask.Product.ProductID);
                    }
                    break;

                case Task.EPhase.Receipt:

                    postReceiptController.RequestRemainRecepit();

                    break;

                case Task.EPhase.RestartPurchase:

                    RetryFromPurchase();

                    break;

                case Task.EPhase.QueryInventory:

                    // Setting this flag makes InitializeSuccess, if it fires after the
                    // re-initialisation below, take the query-inventory path.
                    isBackgroundQueryInventory = true;

                    Init(true);
                    InitAPI();

                    break;
            }

        }
        else
        {

            if (CurrentTask!=null && CurrentTask.OnSuccessEvent !=null)
                CurrentTask.OnSuccessEvent (connectionErrorMessage, json);

            CompleteConsume ();

        }

    }

    void CreateProductList()
    {
        // A fresh list is made on every call, so a call with no shop data leaves the list empty.
        ProductIDorSKU = new System.Collections.Generic.List<string>();

		if (!ExistShopProductData()) {
			return;
		}

        DRData.DRDataShop paid = DRData.DRDataManager.Instance.EconomyManager.ShopPaidCurrency;
        // Any platform other than Android uses the iOS list. The dictionary must hold an entry for
        // the chosen key.
        if(Application.platform == RuntimePlatform.Android)
        {
            foreach (DRData.DRDataShopProduct product in paid.ProductListDict[DRData.EPlatformType.Android])
            {
                ProductIDorSKU.Add(product.ProductID);
            }
        }
        else
        {
            foreach (DRData.DRDataShopProduct product in paid.ProductListDict[DRData.EPlatformType.iOS])
            {
                ProductIDorSKU.Add(product.ProductID);
            }
        }


    }

	/// <summary>
	/// True when the data manager, its economy manager and its paid currency shop all exist.
	/// </summary>
	bool ExistShopProductData() {
		if (DRData.DRDataManager.Instance == null || DRData.DRDataManager.Instance.EconomyManager == null)
			return false;

		DRData.DRDataShop paid = DRData.DRDataManager.Instance.EconomyManager.ShopPaidCurrency;
		if (paid == null)
			return false;

		return true;
	}

    void CompleteConsume()
    {
        // Clearing the current task lets the next Update start a waiting task.
        CurrentTask = null;
    }



    }
