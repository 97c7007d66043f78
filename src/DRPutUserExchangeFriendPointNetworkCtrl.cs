/*
 * Sends a friend-point exchange for the amount given to Init. Init and Retry start communication;
 * GetWWW builds the request from the template and DeserializeJSON parses the reply. Finish checks
 * the reply, and on success the player record and currency values are replaced before the caller's
 * callback runs.
 */
using UnityEngine;

//**********************************************************************
// クラス名：DRPutUserExchangeFriendPointNetworkCtrl                                                  
// 
// 利用方法：
//  ログイン後の、エリア(パーティ編成)シーンで利用する。
//  マジックショップで、フレンドポイント交換のとき、利用する
//
//  1.Init()を実行し、引数へ必要に設定値を設定する
//  2.finishイベントで処理成功を受け取る
//
// 注意事項：
//  特になし
//**********************************************************************
public class DRPutUserExchangeFriendPointNetworkCtrl : DRNetworkCtrl
{
	//*******************************
	// Local member
	//*******************************

	private int FriendPoint;

	// Template
	WWWTemplete.UserExchangeFriendPoint template = new WWWTemplete.UserExchangeFriendPoint();

	//*******************************
	// Method.Public
	//*******************************

	// 実行
	public void Init(int friendPoint, DRNetworkEventDefault eventData)
	{
		// Kept in a field because GetWWW reads it on the first send and on every retry.
		FriendPoint = friendPoint;
		EventData = eventData;

		// If a master-data update is pending, the call fails with MasterUpdate and no request is
		// sent.
		if(IsMasterDataUpdate == true){
			OnFailed(NetworkBase.FailMode.MasterUpdate);
			return;
		}
		StartCommunication();
	}
	// 通信リトライ
	public override void Retry()
	{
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
		// The retry flag is passed along with the point amount.
		return template.GetWWW(FriendPoint, IsRetry);
	}
	// デシリアライズ
	protected override WebApi.HttpResponse DeserializeJSON(WWW www)
	{
		return template.DeserializeJSON(www);
	}
	// 終了したとき
	protected override void Finish()
	{
		// A missing reply, or one that is not OK for this response type, fails the call and
		// Success is not subscribed.
		if(json == null || json.isOk<WebApi.PutUserExchangeFriendPoint>() == false){
			OnFailed();
			return;
		}
		// Success is subscribed right before OnSuccess, only on this path.
		SuccessEvent += Success;
		OnSuccess(true, true, true);
	}
	//*******************************
	// Method.Private
	//*******************************
	// 成功したとき
	void Success()
	{
		// Finish has already checked the reply as this response type.
		WebApi.PutUserExchangeFriendPoint json = this.json as WebApi.PutUserExchangeFriendPoint;

		// リクエストで取得したデータをプレイヤーへ設定する
		DRData.DRDataManager.Instance.UserManager.ReplacePlayerRecord(json.user);

		// ユーザー情報の通貨データを再処理
		DRData.DRDataManager.Instance.EconomyManager.ResetCurrencyParameters();

		(EventData as DRNetworkEventDefault).OnSuccess();
	}
}
