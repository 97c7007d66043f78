/*
 * Sets or clears the favorite flag on one friend and stores the new flag locally. Init stores the
 * friend's user ID and the flag. If master data needs updating it fails at once; otherwise it
 * sends the request. An OK response writes the flag into the "user_friends" record. Any of four
 * error codes deletes the local friend record and shows a notice, and other results go to
 * OnFailed.
 */
using UnityEngine;
using DRData;

public class DRPutFriendFavoriteNetworkCtrl : DRNetworkCtrl {
	/// <summary>
	/// Values are written as the "favorite" column: UnFavorite as "0", Favorite as "1".
	/// </summary>
	public enum EState{
		UnFavorite = 0,
		Favorite,
	}

	long ID;
	EState FavState;
	WWWTemplete.UserFriendsFavorite template = new WWWTemplete.UserFriendsFavorite();

	/// <summary>初期化</summary>
	public void Init(long friendUserId, EState favState, DRNetworkEventDefault eventData)
	{
		EventData = eventData;
		ID = friendUserId;
		FavState = favState;
		if(IsMasterDataUpdate){
			OnFailed(FailMode.MasterUpdate);
		}else{
			StartCommunication();
		}
	}

	/// <summary>リトライ</summary>
	public override void Retry()
	{
		base.Retry();
		StartCommunication();
	}

	/// <summary>通信データ送信</summary>
	protected override WWW GetWWW()
	{
		return template.GetWWW(ID, FavState == EState.Favorite);
	}

	/// <summary>デシリアライズ処理</summary>
	protected override WebApi.HttpResponse DeserializeJSON(WWW www)
	{
		return template.DeserializeJSON(www);
	}

	/// <summary>通信成功時処理</summary>
	protected override void Finish()
	{
		if(json != null && json.isOk<WebApi.PutFriendsFavorite>() == true){
			SuccessEvent += Success;
			OnSuccess(true, true, true);

		}else if(ErrorEquals(WebApi.ErrorCode.AE_RNF) == true || ErrorEquals(WebApi.ErrorCode.CAE_RNF) == true
			|| ErrorEquals(WebApi.ErrorCode.AE_UF_NF) == true || ErrorEquals(WebApi.ErrorCode.CAE_UF_NF) == true){
			// For these four codes the local friend record for ID is deleted, and the failure is
			// shown as a notice.
			FailedEvent += FailedByNotFound;
			OnFailed(FailMode.Notice);

		}else{
			OnFailed();
		}
	}

	/// <summary>レコードをアップデートするタイミング</summary>
	private void Success()
	{
		WebApi.PutFriendsFavorite response = json as WebApi.PutFriendsFavorite;
		DRDataDictionary<string, string> columns = new DRDataDictionary<string, string>();
		columns.Add("favorite", ((int)FavState).ToString());
		// The record ID comes from the response, not from the friend user ID stored in Init.
		DRDataManager.Instance.UserManager.UpdateRecord("user_friends", response.id, columns);

		(EventData as DRNetworkEventDefault).OnSuccess();
	}

	private void FailedByNotFound()
	{
		DRDataManager.Instance.UserManager.DeleteFriendRecord(ID);
	}
}
