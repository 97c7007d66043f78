/*
 * Cancels one friend request and removes its local record. Init stores the request ID; if master
 * data needs updating it fails at once, otherwise it sends the request. An OK response deletes the
 * record whose ID the server returns. The CAE_UF_RNF and CAE_UF_AF errors are shown as notices,
 * still delete the local record by the stored ID and report success. Other results go to OnFailed.
 */
using UnityEngine;
using DRData;

public class DRPutFriendRequestCancelNetworkCtrl : DRNetworkCtrl {
	long RequestID;
	WWWTemplete.UserFriendsRequestCancel template = new WWWTemplete.UserFriendsRequestCancel();

	/// <summary>初期化</summary>
	public void Init(long requestId, DRNetworkEventDefault eventData)
	{
		RequestID = requestId;
		EventData = eventData;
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
		return template.GetWWW(RequestID);
	}

	/// <summary>デシリアライズ処理</summary>
	protected override WebApi.HttpResponse DeserializeJSON(WWW www)
	{
		return template.DeserializeJSON(www);
	}

	/// <summary>通信成功時処理</summary>
	protected override void Finish()
	{
		if(json != null && json.isOk<WebApi.PutFriendRequestCancel>() == true){
			SuccessEvent += Success;
			OnSuccess(true, true, true);
		}else if(ErrorEquals(WebApi.ErrorCode.CAE_UF_RNF) == true){
			FailedEvent += FailedByRequestNotFound;
			OnFailed(FailMode.Notice);
		}else if(ErrorEquals(WebApi.ErrorCode.CAE_UF_AF) == true){
			FailedEvent += FailedByAlreadyFriend;
			OnFailed(FailMode.Notice);
		}else{
			OnFailed();
		}
	}

	/// <summary>レコードをアップデートするタイミング</summary>
	private void Success()
	{
		WebApi.PutFriendRequestCancel resp = (WebApi.PutFriendRequestCancel)json;
		// Uses the request ID from the response, while the error handlers below use the ID passed
		// to Init.
		DRDataManager.Instance.UserManager.DeleteRecord("user_friend_requests", resp.user_friend_request);
		(EventData as DRNetworkEventDefault).OnSuccess();
	}
	private void FailedByRequestNotFound()
	{
		// This handler runs through FailedEvent, yet the caller still receives OnSuccess once the
		// local request record is removed.
		DRDataManager.Instance.UserManager.DeleteRecord("user_friend_requests", RequestID);
		(EventData as DRNetworkEventDefault).OnSuccess();
	}
	private void FailedByAlreadyFriend()
	{
		DRDataManager.Instance.UserManager.DeleteRecord("user_friend_requests", RequestID);
		(EventData as DRNetworkEventDefault).OnSuccess();
	}
}
