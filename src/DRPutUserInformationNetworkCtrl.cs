/*
 * Sends the user's personal information; the template alone builds the request. It has no
 * master-data check, lock or retry window. A reply counts as success only when it is empty, and
 * success only calls the caller's callback.
 */
using UnityEngine;


//**********************************************************************
// クラス名：DRPutUserInformationNetworkCtrl                                                  
// 
// 利用方法：
//  ログイン後の、エリア(パーティ編成)シーンで利用する。
//  個人情報を設定するシーンで、OKのボタンを押して、サーバーへ情報を送信するとき
//
//  1.Init()を実行し、引数へ必要な設定値を設定する
//  2.finishイベントで処理成功を受け取る
//
// 注意事項：
//  特になし
//**********************************************************************
public class DRPutUserInformationNetworkCtrl : DRNetworkCtrl
{
	//*******************************
	// Local member
	//*******************************
	// Template
	WWWTemplete.PutUserInformation template = new WWWTemplete.PutUserInformation();

	//*******************************
	// Method.Public
	//*******************************

	// 実行
	public void Init(DRNetworkEventDefault eventData)
	{
		// Starts right away, with no master-data check.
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
		// Success needs a reply that exists and is empty; any content in the reply makes the call
		// fail.
		if(json == null || json.isEmpty() == false){
			OnFailed();
			return;
		}
		SuccessEvent += Success;
		// Passes false for the last two flags, where the exchange controllers pass true.
		OnSuccess(true, false, false);
	}
	//*******************************
	// Method.Private
	//*******************************
	// 成功したとき
	void Success()
	{
		// ネットワーク時単独の処理
		if(EventData != null){
			// Null EventData, an event of another type, or a missing OnSuccess are all skipped
			// quietly. No local data is changed.
			DRNetworkEventDefault DefaultEventData = EventData as DRNetworkEventDefault;
			if(DefaultEventData != null && DefaultEventData.OnSuccess != null){
				DefaultEventData.OnSuccess();
			}
		}
	}
}
