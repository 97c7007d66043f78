/*
 * Creates the user with the name given to Init. The pending-master-data block applies only once
 * the tutorial is finished, and the same tutorial state sets the last two flags passed to
 * OnSuccess. On success only the "name" field of the local users record is updated.
 */
using UnityEngine;

//**********************************************************************
// クラス名：DRPutUserNetworkCtrl                                                  
// 
// 利用方法：
//  ログイン後の、エリア(パーティ編成)シーンで利用する。
//  名前設定で、ユーザーを作成したとき
//
//  1.Init()を実行し、引数へ必要に設定値を設定する
//  2.finishイベントで処理成功を受け取る
//
// 注意事項：
//  特になし
//**********************************************************************
public class DRPutUserNetworkCtrl : DRNetworkCtrl
{
	//*******************************
	// Local member
	//*******************************

	private string UserName;

	// Template
	WWWTemplete.PutUser template = new WWWTemplete.PutUser();

	//*******************************
	// Method.Public
	//*******************************

	// 実行
	public void Init(string userName, DRNetworkEventDefault eventData)
	{
		// Kept so that GetWWW sends it and Success writes it locally.
		UserName = userName;
		EventData = eventData;

		// マスターデータが更新が必要
		if(IsMasterDataUpdate == true &&
		   DRData.DRDataManager.Instance.MiscManager.Tutorial.IsFinishedTutorial == true){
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
		return template.GetWWW( UserName);
	}
	// デシリアライズ
	protected override WebApi.HttpResponse DeserializeJSON(WWW www)
	{
		return template.DeserializeJSON(www);
	}
	// 終了したとき
	protected override void Finish()
	{
		if(json == null || json.isOk<WebApi.PutUser>() == false){
			OnFailed();
			return;
		}

		// After the tutorial, OnSuccess gets true, true; during it, false, false.
		bool isBusy = DRData.DRDataManager.Instance.MiscManager.Tutorial.IsFinishedTutorial;
		SuccessEvent += Success;
		OnSuccess(true, isBusy, isBusy);
	}
	//*******************************
	// Method.Private
	//*******************************
	// 成功したとき
	void Success()
	{
		// ユーザー名更新
		DRData.DRDataDictionary<string, string> Data = new DRData.DRDataDictionary<string, string>();
		// The name comes from Init, not from the reply, and it is the only field written.
		Data.Add("name", UserName);
		// Updates the "users" row whose key is the player ID.
		DRData.DRDataManager.Instance.UserManager.UpdateRecord("users", DRData.DRDataUserManager.PlayerID, Data);

		(EventData as DRNetworkEventDefault).OnSuccess();
	}
}
