/*
 * Charges friend points for the user. Init sets retry-on-error and checks for pending master data,
 * then saves a start time under "StaminaRecoverTime" and starts communication. Retry fails fatally
 * once that window has passed. On a valid reply the player record and currency values are replaced
 * and the caller's callback runs.
 */
using UnityEngine;

//**********************************************************************
// クラス名：DRPutUserFriendPointChargeNetworkCtrl                                                  
// 
// 利用方法：
//  ログイン後の、エリア(パーティ編成)シーンで利用する
//  フレンドポイントをチャージする
//
// 注意事項：
//  特になし
//**********************************************************************
public class DRPutUserFriendPointChargeNetworkCtrl : DRNetworkCtrl
{
	// Template
	WWWTemplete.UserFriendPointCharge template = new WWWTemplete.UserFriendPointCharge();

	
	//*******************************
	// Method.Public
	//*******************************
	public void Init(DRNetworkEventDefault eventData)
	{
		// Unlike the exchange controllers, this one takes no lock, so several instances can run at
		// once.
		EventData = eventData;

		// 通信エラー時の振る舞い
		ConnectionErrorBehavior = EConnectionErrorBehavior.Retry;
		
		// マスターデータが更新が必要
		if(IsMasterDataUpdate == true){
			OnFailed(NetworkBase.FailMode.MasterUpdate);
			return;
		}
		
		// This key is the same one DRPutUserStaminaRecoverNetworkCtrl saves, and Retry measures
		// its window from the last save under it.
		DRNetworkUtility.Transaction.SaveCommunicationTime("StaminaRecoverTime");
		StartCommunication();
	}
	// 通信リトライ
	public override void Retry()
	{
		// Checks the same key that Init saved. Past the window, the call fails fatally and stops.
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
		// The request takes no arguments and no retry flag.
		return template.GetWWW();
	}
	// デシリアライズ
	protected override WebApi.HttpResponse DeserializeJSON(WWW www)
	{
		return template.DeserializeJSON(www);
	}
	// 終了したとき
	protected override void Finish()
	{
		// A missing reply, or one that is not OK for this type, fails the call before Success is
		// subscribed.
		if(json == null || json.isOk<WebApi.PutUserFriendPointCharge>() == false){
			OnFailed();
			return;
		}
		
		SuccessEvent += Success;
		OnSuccess(true, true, true);
	}
	//*******************************
	// Method.Private
	//*******************************
	// 成功したとき
	void Success()
	{
		// Finish has already checked this cast with isOk for the same type.
		WebApi.PutUserFriendPointCharge json = (WebApi.PutUserFriendPointCharge)this.json;

		// リクエストで取得したデータをプレイヤーへ設定する
		DRData.DRDataManager.Instance.UserManager.ReplacePlayerRecord(json.user);
		
		// ユーザー情報の通貨データを再処理
		DRData.DRDataManager.Instance.EconomyManager.ResetCurrencyParameters();

		(EventData as DRNetworkEventDefault).OnSuccess();
	}
}
