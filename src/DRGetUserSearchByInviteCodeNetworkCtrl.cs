/*
 * Looks up another player by invite code. Init converts the code to upper case and validates it.
 * An invalid code shows a localized error popup and stops the communication without sending
 * anything; a valid code is sent. On a successful response, Success stores the found user, leader
 * unit and leader equipment as other-player data. It then reads that player back from UserManager
 * by the ID in the user CSV and passes it to the caller.
 */
using UnityEngine;
using WebApi;

/// <summary>
/// 招待コードを元にしたユーザー検索の通信クラス
/// </summary>
public class DRGetUserSearchByInviteCodeNetworkCtrl : DRNetworkCtrl {
	string InviteCode;

	WWWTemplete.UserSearchBasedOnInviteCode template = new WWWTemplete.UserSearchBasedOnInviteCode();

	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="inviteCode"></param>
	public void Init(
		string inviteCode
		, DRNetworkEvent<DRData.DRDataPlayer> eventData
		) {

		// Converted once here, so the value that is validated is the same value GetWWW sends on
		// every attempt.
		InviteCode = DRUtility.ToUpperCase(inviteCode);
		EventData = eventData;

		// 招待コードガ無効ならPopUpを出して通信エラー
		if (!DRUtility.Communication.ValidationInviteCode(InviteCode))
		{
			// The return below skips StartCommunication, so no request is made for an invalid
			// code.
			StartErrorPopUp(Localization.Get("Communication_Invalidate_InviteCode"));
			DRCommunicationManager.StopCommunication(this);
			return;
		}

		StartCommunication();
	}

	/// <summary>
	/// リトライ
	/// </summary>
	public override void Retry() {
		base.Retry();
		StartCommunication();
	}

	/// <summary>
	/// WWWを取得します
	/// </summary>
	protected override WWW GetWWW() {
		return template.GetWWW(InviteCode);
	}

	/// <summary>
	/// JSONのデシリアライズ
	/// </summary>
	protected override WebApi.HttpResponse DeserializeJSON(WWW www) {
		return template.DeserializeJSON(www);
	}

	/// <summary>
	/// 終了
	/// </summary>
	protected override void Finish() {
		if (json != null && json.isOk<GetUserSearchBasedOnInviteCode>())
		{
			SuccessEvent += Success;
			OnSuccess(true, true, true);
		}
		else
		{
			OnFailed();
		}
	}

	/// <summary>
	/// 成功時の処理
	/// </summary>
	private void Success() {
		var data = json as GetUserSearchBasedOnInviteCode;
		DRNetworkUtility.User.ReplaceOtherPlayerData(data.user, data.leader_unit, data.leader_unit_equipment, false);

		// The ID is taken from the user CSV just stored by ReplaceOtherPlayerData, so
		// GetOtherPlayer can find that record.
		long userId = DRUtility.Data.GetIDFromCsv(data.user);
		var userData = DRData.DRDataManager.Instance.UserManager.GetOtherPlayer(userId);
		(EventData as DRNetworkEvent<DRData.DRDataPlayer>).OnSuccess(userData);
	}
}
