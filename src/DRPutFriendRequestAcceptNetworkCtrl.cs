/*
 * Accepts one friend request and updates local friend data. Init stores the request ID; if master
 * data needs updating it fails at once, otherwise it sends the request. An OK response updates the
 * player's friend counts, removes the request record and the leader unit kept for it, and
 * refreshes assist users. CAE_UF_FMR reports through OnFailedOwnFriendMax, CAE_UF_RNF is reported
 * as success without local changes, and other results go to OnFailed.
 */
using UnityEngine;
using DRData;

public class DRPutFriendRequestAcceptNetworkCtrl : DRNetworkCtrl {
	long RequestID;
	WWWTemplete.UserFriendsRequestAccept template = new WWWTemplete.UserFriendsRequestAccept();

	/// <summary>初期化</summary>
	public void Init(long requestId, DRNetworkEventFriend eventData)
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
		if(json != null && json.isOk<WebApi.PutFriendRequestAccept>() == true){
			SuccessEvent += Success;
			OnSuccess(true, true, true);
		}else if(ErrorEquals(WebApi.ErrorCode.CAE_UF_FMR) == true){
			SuccessEvent += FailedByFriendCountOver;
			OnSuccess(true, true, true);
		}else if(ErrorEquals(WebApi.ErrorCode.CAE_UF_RNF) == true){
			SuccessEvent += FailedByRequestNotFound;
			OnSuccess(true, true, true);
		}else{
			OnFailed();
		}
	}

	/// <summary>レコードをアップデートするタイミング</summary>
	private void Success()
	{
		WebApi.PutFriendRequestAccept resp = (WebApi.PutFriendRequestAccept)json;
		DRDataUserManager dataUser = DRDataManager.Instance.UserManager;
		DRDataUnitManager dataUnit = DRDataManager.Instance.UnitManager;

		foreach(WebApi.PutFriendRequestAccept.User user in resp.users) {
			// Only the player's own row is updated; other users in the response are ignored.
			if(dataUser.Player.ID == user.id) {
				DRDataDictionary<string, string> columns = new DRDataDictionary<string, string>();
				columns.Add("friend_amount", user.friend_amount.ToString());
				columns.Add("friend_pending_amount", user.friend_pending_amount.ToString());
				dataUser.UpdateRecord("users", user.id, columns);
			}
		}

		// Looks for the outgoing request with the returned ID. When one is found, its leader unit
		// is removed from other players' units; otherwise that step is skipped.
		DRDataFriendRequest request = dataUser.FriendRequestOutgoingList.Find((item) => item.ID == resp.user_friend_request);
        if(request != null) {
            dataUnit.DeleteOtherPlayerUnits(request.LeaderUnit.ID);
        }

		// The record is deleted by the ID the server returns, after the lookup above has used it.
		dataUser.DeleteRecord("user_friend_requests", resp.user_friend_request);
		DRNetworkUtility.User.UpdateAssistUsers(
			resp.already_acquired_point_friend_user_ids,
			resp.not_yet_acquired_point_friend_user_ids,
			resp.notfriendUser
		);
		(EventData as DRNetworkEventFriend).OnSuccess();
	}
	private void FailedByFriendCountOver()
	{
		(EventData as DRNetworkEventFriend).OnFailedOwnFriendMax();
	}
	/// <summary>
	/// This error code is reported to the caller as success, with no local data changed.
	/// </summary>
	private void FailedByRequestNotFound()
	{
		(EventData as DRNetworkEventFriend).OnSuccess();
	}
}
