/*
 * Init stores the code and the event and starts the request; Retry sends the same code again. On
 * an isOk reply, Finish attaches Success and calls OnSuccess with all three flags true. Success
 * replaces the player's record, inserts each user_invites row, replaces each present and raises
 * the present count. It then saves the inviter as another player's data and reads that player back
 * to pass to the caller.
 */
using UnityEngine;
using WebApi;

/// <summary>
/// Registers the invite code of another player as this player's inviter, and hands back the
/// inviter.
/// </summary>
public class DRPostUserInviteRegistNetworkCtrl : DRNetworkCtrl {
	string InviteCode;

	WWWTemplete.InviteRegistration template = new WWWTemplete.InviteRegistration();

	/// <summary>
	/// 初期化
	/// </summary>
	public void Init(
		string inviteCode
		, DRNetworkEvent<DRData.DRDataPlayer> eventData
		) {
		InviteCode = inviteCode;
		EventData = eventData;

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
		if (json != null && json.isOk<PostInviteRegistration>())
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
		var data = json as PostInviteRegistration;
		// The player's own record is replaced before the invite and present rows are written.
		DRData.DRDataManager.Instance.UserManager.ReplacePlayerRecord(data.user);

		DRDatabaseManager dbMng = DRDatabaseManager.Instance;
		for (int i = 0; i < data.user_invites.Length; i++) {
			dbMng.InsertRecord("user_invites", data.user_invites[i], true);
		}

		var economyManager = DRData.DRDataManager.Instance.EconomyManager;
		for (int i = 0; i < data.user_presents.Length; i++) {
			economyManager.ReplaceData("user_presents", data.user_presents[i]);
		}
		// Example: a reply carrying 2 presents raises the count by 2, and an empty array leaves it
		// unchanged.
		DRTemporaryGameData.Network.PresentCount += data.user_presents.Length;

		// 招待者は他プレイヤーのデータとして保存し、ユーザー行のIDで読み出す
		DRNetworkUtility.User.ReplaceOtherPlayerData(data.inviter_user, data.leader_unit, data.leader_unit_equipment, false);

		// This id must be the one under which the line above stored the inviter, because
		// GetOtherPlayer looks the player up by it.
		long userId = DRUtility.Data.GetIDFromCsv(data.inviter_user);
		var inviter = DRData.DRDataManager.Instance.UserManager.GetOtherPlayer(userId);
		var eventData = EventData as DRNetworkEvent<DRData.DRDataPlayer>;
		eventData.OnSuccess(inviter);
	}
}
