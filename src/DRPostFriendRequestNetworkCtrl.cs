/*
 * Sends a friend request to one user and stores the returned request record locally. Init stores
 * the target user ID and starts the request, and Retry resends it. An OK response replaces the
 * "user_friend_requests" record. The CAE_UF_FMS error runs through the success path to
 * OnFailedOwnFriendMax, and any other result goes to OnFailed.
 */
using UnityEngine;
using DRData;

public class DRPostFriendRequestNetworkCtrl : DRNetworkCtrl {
	long RequestUserID;
	WWWTemplete.UserFriendsRequests template = new WWWTemplete.UserFriendsRequests();

	/// <summary>初期化</summary>
	public void Init(long requestUserId, DRNetworkEventFriend eventData)
	{
		RequestUserID = requestUserId;
		EventData = eventData;
		StartCommunication();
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
		return template.GetWWW(RequestUserID);
	}

	/// <summary>デシリアライズ処理</summary>
	protected override WebApi.HttpResponse DeserializeJSON(WWW www)
	{
		return template.DeserializeJSON(www);
	}
	
	/// <summary>通信成功時処理</summary>
	protected override void Finish()
	{
		if(json != null && json.isOk<WebApi.PostUserFriendsRequests>() == true){
			SuccessEvent += Success;
			OnSuccess(true, true, true);
		}else if(ErrorEquals(WebApi.ErrorCode.CAE_UF_FMS) == true){
			SuccessEvent += FailByFriendCountOver;
			OnSuccess(true, true, true);
		}else{
			OnFailed();
		}
	}

	/// <summary>レコードをアップデートするタイミング</summary>
	private void Success()
	{
		WebApi.PostUserFriendsRequests response = (WebApi.PostUserFriendsRequests)json;
		DRDataManager.Instance.UserManager.ReplaceRecord("user_friend_requests", response.user_friend_request);

		(EventData as DRNetworkEventFriend).OnSuccess();
	}
	private void FailByFriendCountOver()
	{
		(EventData as DRNetworkEventFriend).OnFailedOwnFriendMax();
	}
}
