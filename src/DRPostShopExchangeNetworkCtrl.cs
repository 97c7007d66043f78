/// <summary>
/// Exchanges a shop item in two server steps: a begin request that returns a transaction ID, then a
/// complete request that uses it. A static lock lets only one instance run at a time, and OnDestroy
/// releases it. Init waits for any pending item purchase to complete before starting. IsStarted is
/// derived from TransactionID and chooses which template GetWWW and DeserializeJSON use, so
/// SuccessBegin only has to store the ID and start communication again. On completion, player,
/// unit, equipment and currency data are reloaded and the stored transaction ID is deleted.
/// </summary>
public class DRPostShopExchangeNetworkCtrl : DRNetworkCtrl
{
	public DRPostShopExchangeNetworkCtrl() {}

	/** Http通信をロックするオブジェクト. */
    private static DRPostShopExchangeNetworkCtrl CommunicationLockedObj = null;

	// -- Fields ---------------------------------------

	long ItemID;
	int Amount;

	long? TransactionID;

	// WWW用テンプレート
    private WWWTemplete.ShopBegin BeginTemplate = new WWWTemplete.ShopBegin();
    private WWWTemplete.ShopComplete CompleteTemplate = new WWWTemplete.ShopComplete();

	// -- Properties -----------------------------------

	private bool IsStarted { get { return this.TransactionID.HasValue; } }

	// -- Public Methods -------------------------------

	/** 初期化 */
	public void Init( long itemID, int amount, DRNetworkEventDefault eventData )
	{
		// A second instance that finds the lock taken stops itself. An instance that already holds
		// the lock returns without re-initializing.
		if ( !this.GetLock() )
		{
			if (!this.HasLock() )
			{
				DRCommunicationManager.StopCommunication( this );
			}
			return;
		}

		this.ItemID = itemID;
		this.Amount = amount;
        this.EventData = eventData as DRNetworkEventDefault;

		if ( this.IsMasterDataUpdate )
		{
			this.OnFailed( NetworkBase.FailMode.MasterUpdate );
			return;
		}

		// 課金中なら課金が終わるまで待つ
		if ( DRBGCommunicationManager.Instance.PurchaseNetworkCtrl.HasItemPurchaseTransaction )
		{
			// The exchange is queued behind the purchase: StartCommunication is registered to run
			// after the purchase completes, and then the purchase controller is started.
			DRBGCommunicationManager.Instance.PurchaseNetworkCtrl
				.AddAfterCompletePurchase( this.StartCommunication );
			DRBGCommunicationManager.Instance.PurchaseNetworkCtrl.StartCommunication();
			return;
		}

		this.StartCommunication();
	}

	/** リトライ. */
	public override void Retry()
	{
        base.Retry();
		this.StartCommunication();
	}

	// -- Protected Methods ----------------------------

	/** Http通信を処理する. */
	protected override UnityEngine.WWW GetWWW()
	{
		if ( !this.IsStarted )
		{
			return this.BeginTemplate.GetWWW( this.ItemID, this.Amount );
		}
		// IsStarted guarantees that TransactionID has a value here, so the -1 fallback is not
		// reached.
		return this.CompleteTemplate.GetWWW( this.TransactionID ?? -1 );
	}

	/** 通信結果を解析する. */
	protected override WebApi.HttpResponse DeserializeJSON( UnityEngine.WWW www )
	{
		if ( !this.IsStarted )
		{
			return this.BeginTemplate.DeserializeJSON( www );
		}
		return this.CompleteTemplate.DeserializeJSON( www );
	}

	/// <summary>
	/// A null json fails. An OK begin response starts the complete step without calling OnSuccess.
	/// An OK complete response subscribes SuccessComplete. Anything else fails.
	/// </summary>
	protected override void Finish()
	{
		// 通信に成功した場合
        if ( this.json != null )
            if ( this.json.isOk< WebApi.PostShopExchangeBegin >() )
		{
			// 成功時に実行する処理
			this.SuccessBegin();
		}
        else if( this.json.isOk<WebApi.PutShopExchangeComplete>() )
        {
			// 成功時に実行する処理
			this.SuccessEvent += this.SuccessComplete;
			this.OnSuccess(true,true,true);
		}
        else
        {
			this.OnFailed();
		}
        else
        {
			// 失敗時に実行する処理
			this.OnFailed();
		}
	}

	// -- Private Methods ------------------------------

	private void SuccessBegin()
	{
		var result = ( WebApi.PostShopExchangeBegin )this.json;
		this.TransactionID = result.transaction_id;
		// Because TransactionID is now set, this second StartCommunication sends the complete
		// request; the ID is also saved through DRBGPurchaseNetworkCtrl.
		this.StartCommunication();
		DRBGPurchaseNetworkCtrl.SaveFailedTransactionID( this.TransactionID );
	}

	private void SuccessComplete()
	{
		var result = ( WebApi.PutShopExchangeComplete )this.json;
		DRData.DRDataManager.Instance.UserManager.ReplacePlayerRecord( result.users );
		DRData.DRDataManager.Instance.UserManager.ResetFriendMyMax();
        DRData.DRDataManager.Instance.UnitManager.InitializeFromDBUser();
		DRData.DRDataManager.Instance.EquipmentManager.ResetEquipMentMyMax();
		DRData.DRDataManager.Instance.EconomyManager.ResetCurrencyParameters();

		// The saved transaction ID is deleted only after local data has been refreshed from the
		// complete response.
		DRBGPurchaseNetworkCtrl.DeleteItemPurchaseTransactionID();

        ( this.EventData as DRNetworkEventDefault ).OnSuccess.Invoke();
	}

	protected void OnDestroy()
	{
		this.ReleaseLock();
	}

	/** Http通信をロンしているか. */
	private bool HasLock()
	{
		return CommunicationLockedObj == this;
	}

	/** Http通信をロックする. */
	private bool GetLock()
	{
		// GetLock succeeds only when no instance holds the lock, including this one, so a second
		// call from the owner returns false; Init handles that case through HasLock.
		if ( CommunicationLockedObj != null )
		{
			return false;
		}

		CommunicationLockedObj = this;

		return true;
	}

	/** Http通信ロックを解除する. */
	private bool ReleaseLock()
	{
		// Only the owner can clear the lock, so OnDestroy on any other instance leaves it in
		// place.
		if ( CommunicationLockedObj != this )
		{
			return false;
		}

		CommunicationLockedObj = null;

		return true;
	}
}
