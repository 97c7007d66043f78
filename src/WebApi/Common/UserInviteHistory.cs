/*
 * Links an inviter and an invitee user through an invite. It copies the row id, inviter_user_id,
 * invitee_user_id and invite_id as longs from matching keys.
 */
namespace WebApi.Common {
	/// <summary>
	/// UserInviteHistoryクラス
	/// </summary>
	public class UserInviteHistory {
		public long id;
		public long inviter_user_id;
		public long invitee_user_id;
		public long invite_id;
		/// <summary>
		/// </summary>
		/// <param name="data">Data.</param>
		public UserInviteHistory(System.Collections.IDictionary data) {
			Helper.Parse(data, "id", out id);
			Helper.Parse(data, "inviter_user_id", out inviter_user_id);
			Helper.Parse(data, "invitee_user_id", out invitee_user_id);
			Helper.Parse(data, "invite_id", out invite_id);
		}
	}
}
