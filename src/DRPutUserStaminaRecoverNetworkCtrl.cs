/*
 * Recovers stamina by spending magic stones. A static lock lets only one instance of this class
 * run the recovery. Init takes the lock, saves a start time under "StaminaRecoverTime" and starts
 * communication, and Retry fails fatally once that window has expired. On success the player
 * record and currency values are replaced, and OnDestroy frees the lock.
 */
using UnityEngine;

//**********************************************************************
// クラス名：DRPutUserStaminaRecoverNetworkCtrl                                                  
// 
// 利用方法：
//  ログイン後の、エリア(パーティ編成)シーンで利用する
//  スタミナをマジックストーンで回復する
//
//  1.Init()を実行し、引数へ必要に設定値を設定する
//  2.finishイベントで処理成功を受け取る
//
// 注意事項：
//  特になし
//**********************************************************************
public class DRPutUserStaminaRecoverNetworkCtrl : DRNetworkCtrl
{
	// Template
	WWWTemplete.UserStaminaRecover template = new WWWTemplete.UserStaminaRecover();
	
	//*******************************
	// Local static member
	//*******************************
	
	private static DRPutUserStaminaRecoverNetworkCtrl CommunicationLockedObj = null;
	
	//*******************************
	// Method.Public
	//*******************************
	public void Init(DRNetworkEventDefault eventData)
	{
		// Fails whenever the slot is taken, including by this same object.
		if ( GetLock() == false )
		{
			// A different holder means this request is stopped. If this object holds the lock, the
			// repeated Init returns without doing anything.
			if( HasLock() == false )
			{
				// ゴミクエスト解除
				DRCommunicationManager.StopCommunication(this);
			}
			return;
		}

		EventData = eventData;

		// 通信エラー時の振る舞い
		ConnectionErrorBehavior = EConnectionErrorBehavior.Retry;

		// マスターデータが更新が必要
		if(IsMasterDataUpdate == true){
			// The lock stays held after this early failure until OnDestroy.
			OnFailed(NetworkBase.FailMode.MasterUpdate);
			return;
		}

		// DRPutUserFriendPointChargeNetworkCtrl saves the same key, and Retry measures its window
		// from the most recent save.
		DRNetworkUtility.Transaction.SaveCommunicationTime("StaminaRecoverTime");
		StartCommunication();
	}
	// 通信リトライ
	public override void Retry()
	{
		// Once the window has passed, the call fails fatally with a localized message and the
		// request is stopped.
		if(DRNetworkUtility.Transaction.IsOverTimeFromBeforeCommunication("StaminaRecoverTime") == true){
			OnFailedFatal(Localization.Get("Communication_Retry_Expire"));		// リトライ可能時間超えました。
			DRCommunicationManager.StopCommunication(this);
			return;
		}

		// 基底クラスの処理
		base.Retry();

		StartCommunication();
	}

	//*******************************
	// Method.Protected
	//*******************************
	// WWWデータ取得
	protected override WWW GetWWW()
	{
		// The flag is true when the request is a retry.
		return template.GetWWW(IsRetry);
	}
	// デシリアライズ
	protected override WebApi.HttpResponse DeserializeJSON(WWW www)
	{
		return template.DeserializeJSON(www);
	}
	// 終了したとき
	protected override void Finish()
	{
		// A missing or not-OK reply fails the call, and Success is not subscribed.
		if(json == null || json.isOk<WebApi.PutStaminaRecover>() == false){
			OnFailed();
			return;
		}
		
		SuccessEvent += Success;
		OnSuccess(true, true, true);			// スタミナ回復完了の余計な暗転用にリセットを入れる
	}
	//*******************************
	// Method.Private
	//*******************************
	// 成功したとき
	void Success()
	{
		// Finish has already checked this cast with isOk for the same type.
		WebApi.PutStaminaRecover json = (WebApi.PutStaminaRecover)this.json;
		
		// リクエストで取得したデータをプレイヤーへ設定する
		DRData.DRDataManager.Instance.UserManager.ReplacePlayerRecord(json.user);
		// ユーザー情報の通貨データを再処理
		DRData.DRDataManager.Instance.EconomyManager.ResetCurrencyParameters();
		
		(EventData as DRNetworkEventDefault).OnSuccess();
	}

	/// <summary>
	/// Frees the lock when the component is destroyed; it does nothing unless this object holds it.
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
		
		// This object now holds the lock until ReleaseLock runs.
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
		
		// Only the holder can clear the slot; any other instance gets false.
		return true;
	}
}
