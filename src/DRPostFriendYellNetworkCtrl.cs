/*
 * Sends a yell to one friend and refreshes local player and yell data from the response. Init
 * stores the friend's user ID and starts the request. Retry resends it, and GetWWW passes IsRetry
 * along with the ID. On an OK response UpdateData runs before the caller's OnSuccess; other
 * results go to OnFailed.
 */
using UnityEngine;
using DRData;

/// <summary>応援石送信結果通信</summary>
public class DRPostFriendYellNetworkCtrl : DRNetworkCtrl
{
	/// <summary>リクエストを送っているフレンド</summary>
	long RequestUserID;
	/// <summary>通信データ</summary>
	WWWTemplete.UserFriendsYells template = new WWWTemplete.UserFriendsYells();

	/// <summary>初期化</summary>
	public void Init(long requestUserId, DRNetworkEventDefault eventData)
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
		return template.GetWWW(RequestUserID, IsRetry);
	}

	/// <summary>デシリアライズ処理</summary>
	protected override WebApi.HttpResponse DeserializeJSON(WWW www)
	{
		return template.DeserializeJSON(www);
	}

	/// <summary>通信成功時処理</summary>
	protected override void Finish()
	{
		if(json != null && json.isOk<WebApi.PostUserFriendsYells>()){
			SuccessEvent += Success;
			OnSuccess(true, true, true);
		}else{
			OnFailed();
		}
	}

	/// <summary>成功時処理</summary>
	private void Success()
	{
		UpdateData();

		(EventData as DRNetworkEventDefault).OnSuccess();
	}
	
	/// <summary>データ更新処理</summary>
	private void UpdateData()
	{
		WebApi.PostUserFriendsYells response = (WebApi.PostUserFriendsYells)json;
		DRDataManager.Instance.UserManager.ReplacePlayerRecord(response.user);
		// The player record and the list of users already sent a yell are both replaced before
		// UpdateYellInformation is called.
		DRDataUserManager.SetAlreadyTransmittedYellUserIDs(response.already_transmitted_yell_user_ids);
		DRDataManager.Instance.UserManager.UpdateYellInformation();
	}
}
