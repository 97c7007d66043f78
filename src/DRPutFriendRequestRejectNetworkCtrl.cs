/*
 * Rejects one friend request and updates local friend data, with the same master-data guard and
 * retry flow as the other friend requests. An OK response updates the player's friend counts,
 * removes the leader unit kept for the matching outgoing request and deletes the request record.
 * CAE_UF_RNF is shown as a notice, deletes the local record by the stored ID and reports success.
 * Other results go to OnFailed.
 */
using UnityEngine;
using DRData;

public class DRPutFriendRequestRejectNetworkCtrl : DRNetworkCtrl {
	long RequestID;
	WWWTemplete.UserFriendsRequestReject template = new WWWTemplete.UserFriendsRequestReject();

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
		if(json != null && json.isOk<WebApi.PutFriendRequestReject>()){
			SuccessEvent += Success;
			OnSuccess(true, true, true);
		}else if(ErrorEquals(WebApi.ErrorCode.CAE_UF_RNF)){
			FailedEvent += FailedByRequestNotFound;
			OnFailed(FailMode.Notice);
		}else{
			OnFailed();
		}
	}

	/// <summary>レコードをアップデートするタイミング</summary>
	private void Success()
	{
		WebApi.PutFriendRequestReject resp = (WebApi.PutFriendRequestReject)json;
		DRDataUserManager dataUser = DRDataManager.Instance.UserManager;
		DRDataUnitManager dataUnit = DRDataManager.Instance.UnitManager;

		foreach(WebApi.PutFriendRequestReject.User user in resp.users) {
			// Friend counts are written only for the player's own row; other returned users are
			// skipped.
			if(user.id == dataUser.Player.ID) {
				DRDataDictionary<string, string> columns = new DRDataDictionary<string, string>();
				columns.Add("friend_amount", user.friend_amount.ToString());
				columns.Add("friend_pending_amount", user.friend_pending_amount.ToString());
				dataUser.UpdateRecord("users", user.id, columns);
			}
		}
		
		// Finds the outgoing request with the returned ID. When one is found, its leader unit is
		// dropped from other players' units; otherwise that step is skipped.
		DRDataFriendRequest request = dataUser.FriendRequestOutgoingList.Find((item) => item.ID == resp.user_friend_request);
        if(request != null) {
            dataUnit.DeleteOtherPlayerUnits(request.LeaderUnit.ID);
        }

		// The record is deleted by the ID the server returns, after the lookup above has used it.
		dataUser.DeleteRecord("user_friend_requests", resp.user_friend_request);
		(EventData as DRNetworkEventDefault).OnSuccess();
	}
	private void FailedByRequestNotFound()
	{
		// Runs as a FailedEvent handler, but the caller still gets OnSuccess after the local
		// record is removed.
		DRDataManager.Instance.UserManager.DeleteRecord("user_friend_requests", RequestID);
		(EventData as DRNetworkEventDefault).OnSuccess();
	}
}
