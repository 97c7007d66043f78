/*
 * Asks the server to remove one friend and mirrors the removal in local user data. Init stores the
 * friend's user ID and starts the request with no master-data check, and Retry resends it. Finish
 * treats an OK response and two error codes as success, so UpdateData must handle a response that
 * carries no friend data.
 */
using UnityEngine;
using DRData;

public class DRDeleteFriendNetworkCtrl : DRNetworkCtrl {
	long FriendUserId;
	WWWTemplete.UserFriendsDelete template = new WWWTemplete.UserFriendsDelete();

	/// <summary>コンストラクタ</summary>
	public DRDeleteFriendNetworkCtrl()
	{
	}

	/// <summary>初期化</summary>
	public void Init(long friendUserId, DRNetworkEventDefault eventData)
	{
		EventData = eventData;
		FriendUserId = friendUserId;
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
		return template.GetWWW(FriendUserId);
	}

	/// <summary>デシリアライズ処理</summary>
	protected override WebApi.HttpResponse DeserializeJSON(WWW www)
	{
		return template.DeserializeJSON(www);
	}

	/// <summary>通信成功時処理</summary>
	protected override void Finish()
	{
		if(json != null && json.isOk<WebApi.DeleteFriend>() == true){
			SuccessEvent += Success;
			OnSuccess(true, true, true);

		}else if(ErrorEquals(WebApi.ErrorCode.AE_UF_NF) == true || ErrorEquals(WebApi.ErrorCode.CAE_UF_NF) == true){
			SuccessEvent += Success;
			OnSuccess(true, true, true);
		}else{
			OnFailed();
		}
	}

	/// <summary>レコードをアップデートするタイミング</summary>
	private void Success()
	{
		UpdateData();
		(EventData as DRNetworkEventDefault).OnSuccess();
	}

	/// <summary>データ更新処理</summary>
	private void UpdateData()
	{
		if(json != null && json.isOk<WebApi.DeleteFriend>() == true){
			WebApi.DeleteFriend response = (WebApi.DeleteFriend)json;

			DRDataUserManager userManager = DRDataManager.Instance.UserManager;
			foreach(long id in response.user_friends){
				userManager.DeleteRecord("user_friends", id);
			}
			foreach(WebApi.DeleteFriend.User user in response.users){
				// Only the friend counts in the player's own row are updated; every other returned
				// user has its friend record deleted.
				if(user.id == DRDataUserManager.PlayerID){
					DRDataDictionary<string, string> columns = new DRDataDictionary<string, string>();
					columns.Add("friend_amount", user.friend_amount.ToString());
					columns.Add("friend_pending_amount", user.friend_pending_amount.ToString());
					userManager.UpdateRecord("users", user.id, columns);
				}else{
					userManager.DeleteFriendRecord(user.id);
				}
			}
			DRNetworkUtility.User.UpdateAssistUsers(
				response.already_acquired_point_friend_user_ids,
				response.not_yet_acquired_point_friend_user_ids,
				response.notfriendUser
			);
		}else{
			// Reached for the two error codes: only the local friend record for the ID given to
			// Init is deleted.
			DRDataManager.Instance.UserManager.DeleteFriendRecord(FriendUserId);
		}
	}
}
