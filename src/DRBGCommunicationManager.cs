/*
 * Runs a background loop that, while communication is enabled and the player is logged in, calls
 * StartProgress once every UpdateInterval seconds. Each call starts at most one job, checked in
 * this order: report an unreported purchase transaction, reserve a purchase restart, query the
 * store inventory, or resend leftover receipts. The job callbacks reset the interval to 10 s, or
 * double it up to 300 s when a leftover receipt fails to send. When nothing is left, the loop
 * sends a finish log, closes pending transactions and stops itself until a Reset re-arms it.
 */
using UnityEngine;


public class DRBGCommunicationManager : MonoBehaviour
{
	/// <summary>
	/// Intervals are in seconds. Each failed resend of a leftover receipt multiplies the interval
	/// by 2, so it goes 10, 20, 40, 80, 160, then 300 because of the cap.
	/// </summary>
	private  const   float   UPDATE_INTERVAL_DEFAULT = 10.0f;
	private  const   float   UPDATE_INTERVAL_MAX     = 300.0f;
	private  const   float   UPDATE_INTERVAL_RATE    = 2.0f;

	private float LocalTime;		// 経過時間(sec)
	/// <summary>
	/// Only StartProgress sets this to false, and only once every job is done; any reset sets it
	/// back to true.
	/// </summary>
	private bool  Run = true;		// 起動
	
	private float UpdateInterval = UPDATE_INTERVAL_DEFAULT;			// 更新間隔
	/// <summary>
	/// Set after every reset so one inventory query is reserved. It becomes true again if that
	/// query fails.
	/// </summary>
	private bool  NeedCheckQueryInventory;

	//********************
	// static
	//********************
	public static DRBGCommunicationManager Instance { get; private set; }
	
	// 購入ネットワーク制御
	public DRBGPurchaseNetworkCtrl PurchaseNetworkCtrl { get; private set; }
	
	//*******************************
	// Method.Public
	//*******************************
	// 起動
	void Awake()
	{
		// Resets before the communication check, so the timer, the run flag and the inventory flag
		// start armed even if the controllers are never created.
		Reset();
		
		// 通信が有効か
		if( SysGame.CommunicationEnabled )
		{
			// Instance and both controllers are assigned only when communication is enabled.
			// Update checks the same flag, so StartProgress never runs without them.
			Instance = this;
			PurchaseNetworkCtrl = gameObject.AddComponent<DRBGPurchaseNetworkCtrl>();
			ConsumeMagicStoneCtrl = gameObject.AddComponent<DRBGConsumeMagicStoneNetworkCtrl>();
		}
	}
	// アプリケーションが非アクティブ化した場合に呼び出される
	void OnApplicationPause( bool state )
	{
		// The pause state is ignored: both pausing and resuming re-arm the loop and request a new
		// inventory query.
		Reset();
	}
	// 初期化
	void Start()
	{
	}
	// 更新
	void Update()
	{
		// 通信が有効か
		if( SysGame.CommunicationEnabled )
		{
			if( Run == false )
				return;
			
			if( NetworkBase.IsLogin() )	// ログインしている
			{
				// The timer only advances while the player is logged in.
				LocalTime += Time.deltaTime;
				// 更新時間になった
				if( LocalTime >= UpdateInterval )
				{
					// 進捗開始
					StartProgress();
					// Cleared after every tick, even one that started nothing, so the next check
					// comes a full interval later.
					LocalTime = 0;
				}
			}
		}
	}

	#region アイテム課金
	/// <summary>
	/// Re-arms the loop without asking for a new inventory query.
	/// </summary>
	public void ResetForItemPurchase()
	{
		Run = true;
		LocalTime = 0;
	}
	#endregion

	public DRBGConsumeMagicStoneNetworkCtrl ConsumeMagicStoneCtrl { get; private set; }

	/// <summary>
	/// Re-arms the loop and also forces an inventory query on the next tick that can reserve one.
	/// </summary>
	public void ResetForConsumeMagicStone()
	{
		Run = true;
		LocalTime = 0;
		NeedCheckQueryInventory = true;
	}


	private void Reset()
	{
		ResetForItemPurchase();
		ResetForConsumeMagicStone();
	}

	//*******************************
	// Method.Private
	//*******************************
	// 進捗開始
	private void StartProgress()
	{
		// Both flags start true, so a skipped branch keeps the loop alive. This covers a purchase
		// still in progress and a controller that can't reserve in the background.
		bool exist_purchase_transaction = true;
		bool exist_receipt              = true;

		// 処理中でない
		if( !PurchaseNetworkCtrl.Progress )
		{
			// 未報告のトランザクションが存在しているか
			exist_purchase_transaction = PurchaseNetworkCtrl.HasItemPurchaseTransaction; 
			// 未報告の購入があれば
			if( exist_purchase_transaction )
			{
				// 完了後のイベント登録
				PurchaseNetworkCtrl.AddAfterCompletePurchase( CompletePurchase );
				// Returns after starting the report, so the other checks wait for a later tick.
				PurchaseNetworkCtrl.StartCommunication();
				return;
			}
		}

		if(ConsumeMagicStoneCtrl.CanBackGroundReserve())
		{
			// 購入処理中ではない(Androidの場合は再開処理が通るようにする)
			if(ConsumeMagicStoneCtrl.isEndPurchase())
			{
				// The same handler is given for both outcomes, so success and failure both restore
				// the default interval.
				ConsumeMagicStoneCtrl.ReserveRestartPurchase(CompleteRestartPurchase, CompleteRestartPurchase);
				return;
			}
			else
			{
				// 未報告のレシートが存在している可能性
				if(NeedCheckQueryInventory)
				{
					ConsumeMagicStoneCtrl.ReserveQueryInventory(FailedQueryInventory, CompleteQueryInventory);
					// Cleared right after reserving; FailedQueryInventory sets it back so the
					// query is retried.
					NeedCheckQueryInventory = false;
					return;
				}
				
				// 未送信のレシートが存在していたら
				exist_receipt = ConsumeMagicStoneCtrl.postReceiptController.HasRecepit();
				if(exist_receipt)
				{
					ConsumeMagicStoneCtrl.ReserveRecepit(FailedRemainReceipt, CompleteRemainReceipt);
					return;
				}
			}
		}
		
		// ストア接続終了可能チェック
		if(!NeedCheckQueryInventory&&
		   !exist_purchase_transaction &&
		   !exist_receipt)
		{
			// ログ送信
			GetComponent<JALMEVIOPaymentController>().SendPaymentLogFinish();

			// 未完了のトランザクションが存在したら終了させる
			ConsumeMagicStoneCtrl.FinishPendingTransactions();

			// この終了はFinishPendingTransactionsの後に行う
			Run = false;
		}
	}


	// 購入完了
	private void CompletePurchase()
	{
		UpdateInterval = UPDATE_INTERVAL_DEFAULT;
	}

	// 再開処理完了
	private void CompleteRestartPurchase(string errorMessage, WebApi.HttpResponse json)
	{
		UpdateInterval = UPDATE_INTERVAL_DEFAULT;
	}
	
	private void FailedQueryInventory(string errorMessage, WebApi.HttpResponse json)
	{
		NeedCheckQueryInventory = true;
	}
	
	private void CompleteQueryInventory(string errorMessage, WebApi.HttpResponse json)
	{
		NeedCheckQueryInventory = false;
	}
	
	
	// 未送信のレシート送信失敗時
	private void FailedRemainReceipt( string errorMessage, WebApi.HttpResponse json )
	{
		// 更新間隔を伸ばす
		UpdateInterval *= UPDATE_INTERVAL_RATE;
		// Caps the growth at 300 s so the resend never waits longer than that.
		if( UPDATE_INTERVAL_MAX < UpdateInterval )
			UpdateInterval = UPDATE_INTERVAL_MAX;
	}
	// 未送信のレシート送信成功時
	private void CompleteRemainReceipt( string errorMessage, WebApi.HttpResponse json )
	{
		// 更新間隔を戻す
		UpdateInterval = UPDATE_INTERVAL_DEFAULT;
	}
}
