/*
 * Exchanges fragment souls for the reward ID given to Init. A static lock lets only one instance
 * of this class hold the exchange at a time. Init takes the lock, saves a start time under
 * "FragmentSoulExchangeTime" and starts communication, and Retry fails fatally once that saved
 * time has expired. On success the player record, currency, presents and exchange-reward rows are
 * updated, and the caller gets the list of new presents. The lock is held until OnDestroy.
 */
using UnityEngine;
using System.Collections.Generic;

//**********************************************************************
// クラス名：DRPutUserFragmentSoulExchangeNetworkCtrl                                                  
// 
// 利用方法：
//  ログイン後の、エリア(パーティ編成)シーンで利用する
//  欠片交換ボタンを押して、アイテムを交換する
//
//  1.Init()を実行し、引数へ必要に設定値を設定する
//  2.finishイベントで処理成功を受け取る
//
// 注意事項：
//  特になし
//**********************************************************************
public class DRPutUserFragmentSoulExchangeNetworkCtrl : DRNetworkCtrl
{
	//*******************************
	// Local member
	//*******************************

	private long FragmentSoulExchangeRewardsId;

	// Template
	WWWTemplete.UserFragmentSoulAmount template = new WWWTemplete.UserFragmentSoulAmount();

	//*******************************
	// Local static member
	//*******************************
	
	private static DRPutUserFragmentSoulExchangeNetworkCtrl CommunicationLockedObj = null;

	//*******************************
	// Method.Public
	//*******************************

	// 実行
	public void Init(
		long fragmentSoulExchangeRewardsId,
		DRNetworkEvent<List<DRData.DRDataPresent>> eventData)
	{
		// GetLock fails whenever the slot is taken, even by this same object.
		if ( GetLock() == false )
		{
			// If another instance holds the lock, this request is stopped. If this object already
			// holds it, the repeated Init just returns.
			if( HasLock() == false )
			{
				// ゴミクエスト解除
				DRCommunicationManager.StopCommunication(this);
			}
			return;
		}

		FragmentSoulExchangeRewardsId = fragmentSoulExchangeRewardsId;
		EventData = eventData;
		
		// 通信エラー時の振る舞い
		ConnectionErrorBehavior = EConnectionErrorBehavior.Retry;
		
		// マスターデータが更新が必要
		if(IsMasterDataUpdate == true){
			// This early failure still keeps the lock; only OnDestroy releases it.
			OnFailed(NetworkBase.FailMode.MasterUpdate);
			return;
		}
		
		// Records the start time under the key that Retry checks, which sets the retry window.
		DRNetworkUtility.Transaction.SaveCommunicationTime("FragmentSoulExchangeTime");
		StartCommunication();
	}
	// 通信リトライ
	public override void Retry()
	{
		// Once the window from Init has passed, the call fails fatally with a localized message
		// and stops instead of retrying.
		if(DRNetworkUtility.Transaction.IsOverTimeFromBeforeCommunication("FragmentSoulExchangeTime") == true){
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
		// The retry flag is sent together with the reward ID.
		return template.GetWWW(FragmentSoulExchangeRewardsId, IsRetry);
	}
	// デシリアライズ
	protected override WebApi.HttpResponse DeserializeJSON(WWW www)
	{
		return template.DeserializeJSON(www);
	}
	// 終了したとき
	protected override void Finish()
	{
		if(json == null || json.isOk<WebApi.PutUserFragmentSoulAmount>() == false){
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
		
		WebApi.PutUserFragmentSoulAmount json = (WebApi.PutUserFragmentSoulAmount)this.json;
		
		// リクエストで取得したデータをプレイヤーへ設定する
		DRData.DRDataManager.Instance.UserManager.ReplacePlayerRecord(json.user);
		// ユーザー情報の通貨データを再処理
		DRData.DRDataManager.Instance.EconomyManager.ResetCurrencyParameters();
		
		// リクエストで取得した交換をプレゼント情報へ反映する（プレゼントが増える可能性があるので）
		List<DRData.DRDataPresent> presentSet = new List<DRData.DRDataPresent>();
		// Each present row is written to the store, its ID is read with GetIDFromCsv, and the
		// stored present is fetched. presentSet keeps the reply's order, and an empty array gives
		// an empty list.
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
		for(int i = 0; i < json.user_fragment_soul_exchange_rewards.Length; i++)
		{
			// Each returned exchange-reward row replaces its stored copy under
			// "user_fragment_soul_exchange_rewards".
			DRData.DRDataManager.Instance.EconomyManager.ReplaceData( "user_fragment_soul_exchange_rewards", json.user_fragment_soul_exchange_rewards[i]);
		}
		
		(EventData as DRNetworkEvent<List<DRData.DRDataPresent>>).OnSuccess(presentSet);
	}
	
	/// <summary>
	/// Frees the static slot when Unity destroys this component, so a later instance can take it.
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
		
		// The caller now owns the lock until ReleaseLock clears it.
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
		
		// Only the holder can clear the slot; any other instance gets false and the lock stays in
		// place.
		return true;
	}
}
