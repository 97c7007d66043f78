/*
 * Exchanges rings for the reward ID given to Init. A static lock limits the exchange to one
 * instance of this class at a time. Init takes the lock, saves a start time under
 * "RingExchangeTime" and starts communication, and Retry gives up fatally once that window has
 * expired. On success the player record, currency, presents and ring-exchange-reward rows are
 * updated, and the caller gets the list of new presents. OnDestroy frees the lock.
 */
using UnityEngine;
using System.Collections.Generic;

//**********************************************************************
// クラス名：DRPutUserRingExchangeNetworkCtrl                                                  
// 
// 利用方法：
//  ログイン後の、エリア(パーティ編成)シーンで利用する
//  リング交換ボタンを押して、リングを交換する
//
//  1.Init()を実行し、引数へ必要に設定値を設定する
//  2.finishイベントで処理成功を受け取る
//
// 注意事項：
//  特になし
//**********************************************************************
public class DRPutUserRingExchangeNetworkCtrl : DRNetworkCtrl
{
	//*******************************
	// Local member
	//*******************************

	private long RingExchangeRewardsId;

	// Template
	WWWTemplete.UserRingAmount template = new WWWTemplete.UserRingAmount();

	//*******************************
	// Local static member
	//*******************************
	
	private static DRPutUserRingExchangeNetworkCtrl CommunicationLockedObj = null;

	//*******************************
	// Method.Public
	//*******************************

	// 実行
	public void Init(
		long ringExchangeRewardsId,
		DRNetworkEvent<List<DRData.DRDataPresent>> eventData)
	{
		// GetLock also fails if this object already holds the lock.
		if ( GetLock() == false )
		{
			// A competing instance has its request stopped. A repeated Init on the holder is
			// ignored.
			if( HasLock() == false )
			{
				// ゴミクエスト解除
				DRCommunicationManager.StopCommunication(this);
			}
			return;
		}

		RingExchangeRewardsId = ringExchangeRewardsId;
		EventData = eventData;
		
		// 通信エラー時の振る舞い
		ConnectionErrorBehavior = EConnectionErrorBehavior.Retry;
		
		// マスターデータが更新が必要
		if(IsMasterDataUpdate == true){
			// The lock taken above stays held after this failure until OnDestroy.
			OnFailed(NetworkBase.FailMode.MasterUpdate);
			return;
		}
		
		// Saves the start of the retry window that Retry checks.
		DRNetworkUtility.Transaction.SaveCommunicationTime("RingExchangeTime");
		StartCommunication();
	}
	// 通信リトライ
	public override void Retry()
	{
		// Reads the time Init saved. Once the window has passed, the call fails fatally and is
		// stopped.
		if(DRNetworkUtility.Transaction.IsOverTimeFromBeforeCommunication("RingExchangeTime") == true){
			OnFailedFatal(Localization.Get("Communication_Retry_Expire"));		// リトライ可能時間超えました。
			DRCommunicationManager.StopCommunication(this);
			return;
		}

		// 基底クラスの処理
		base.Retry();

		StartCommunication();
	}
	//*******************************
	// Method.Protected(Event)
	//*******************************

	// WWWデータ取得
	protected override WWW GetWWW()
	{
		// Sends the reward ID with the retry flag.
		return template.GetWWW(RingExchangeRewardsId, IsRetry);
	}
	// デシリアライズ
	protected override WebApi.HttpResponse DeserializeJSON(WWW www)
	{
		return template.DeserializeJSON(www);
	}
	// 終了したとき
	protected override void Finish()
	{
		if(json == null || json.isOk<WebApi.PutUserRingAmount>() == false){
			OnFailed();
			return;
		}

		SuccessEvent += Success;
		OnSuccess(true, true, true);	// 処理中にリセットとユーザー無効にする
	}

	//*******************************
	// Method.Private
	//*******************************
	// 成功したとき
	void Success()
	{
		
		WebApi.PutUserRingAmount json = (WebApi.PutUserRingAmount)this.json;
		
		// リクエストで取得したデータをプレイヤーへ設定する
		DRData.DRDataManager.Instance.UserManager.ReplacePlayerRecord(json.user);
		// ユーザー情報の通貨データを再処理
		DRData.DRDataManager.Instance.EconomyManager.ResetCurrencyParameters();
		
		// リクエストで取得した交換をプレゼント情報へ反映する（プレゼントが増える可能性があるので）
		List<DRData.DRDataPresent> presentSet = new List<DRData.DRDataPresent>();
		// Stores each present row, reads its ID with GetIDFromCsv and adds the stored present to
		// presentSet, keeping the reply's order. An empty array leaves the list empty.
		for(int i = 0; i < json.user_presents.Length; i++)
		{
			// プレゼントをマスターと置き換え
			DRData.DRDataManager.Instance.EconomyManager.ReplaceData( "user_presents", json.user_presents[i]);
			
			// 交換報酬で獲得した物をセットへ追加する
			long id = DRUtility.Data.GetIDFromCsv(json.user_presents[i]);
			presentSet.Add(DRData.DRDataManager.Instance.EconomyManager.GetPresent(id, true));
		}
		// プレゼント数を加算する
		DRTemporaryGameData.Network.PresentCount += json.user_presents.Length;
			
		// リクエストで取得した交換を交換報酬情報全体へ反映する
		for(int i = 0; i < json.user_ring_exchange_rewards.Length; i++)
		{
			// Replaces each stored ring-exchange-reward row with the one returned.
			DRData.DRDataManager.Instance.EconomyManager.ReplaceData( "user_ring_exchange_rewards", json.user_ring_exchange_rewards[i]);
		}
		
		(EventData as DRNetworkEvent<List<DRData.DRDataPresent>>).OnSuccess(presentSet);
	}
	
	/// <summary>
	/// Frees the shared slot when the component is destroyed.
	/// </summary>
	protected void OnDestroy()
	{
		// ロック解除
		ReleaseLock();
	}
	
	//*******************************
	// Method.Private
	//*******************************
	// 自分がロックしているか
	private bool HasLock()
	{
		return (CommunicationLockedObj ==  this);
	}
	// ロックを取る
	private bool GetLock()
	{
		// 既にロック取られている
		if (CommunicationLockedObj != null)
			return false;
		
		// ロック取得
		CommunicationLockedObj = this;
		
		// The lock stays with this object until ReleaseLock runs.
		return true;
	}
	// ロックを解除する
	private bool ReleaseLock()
	{
		// オブジェクトがロックしていない
		if (CommunicationLockedObj !=  this)
			return false;
		
		// ロック解除
		CommunicationLockedObj = null;
		
		// Only the holder clears the slot; calls from other instances return false.
		return true;
	}
}
