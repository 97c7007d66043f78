/*
 * Sends a review-version update built entirely by the template. It has no master-data check, lock
 * or retry window. A valid reply replaces the player record, then the caller's OnSuccess runs if
 * it is set.
 */
using UnityEngine;

public class DRPutUserReviewVersionNetworkCtrl : DRNetworkCtrl
{
	// Template
	WWWTemplete.PutUserReview userReviewTemplate = new WWWTemplete.PutUserReview();

	// 実行
	public void Init(DRNetworkEventDefault eventData)
	{
		// Starts at once; Retry calls StartCommunication again after the base class's retry
		// handling.
		EventData = eventData;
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
		// The request takes no arguments and no retry flag.
		return userReviewTemplate.GetWWW();
	}
	// デシリアライズ
	protected override WebApi.HttpResponse DeserializeJSON(WWW www)
	{
		return userReviewTemplate.DeserializeJSON(www);
	}
	// 終了したとき
	protected override void Finish()
	{
		// A missing or not-OK reply fails the call, and Success is not subscribed.
		if(json == null || json.isOk<WebApi.PutUserReview>() == false){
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
		WebApi.PutUserReview json = this.json as WebApi.PutUserReview;

		// ユーザー情報の更新
		DRData.DRDataManager.Instance.UserManager.ReplacePlayerRecord(json.user);

		// Guards against a null callback, so a caller may pass an event without OnSuccess.
		if((EventData as DRNetworkEventDefault).OnSuccess != null){
			(EventData as DRNetworkEventDefault).OnSuccess();
		}
	}
}
