/*
 * Copies an invite row from a dictionary: three long ids and the int invite_count, each read from
 * the key with the field's name.
 */
namespace WebApi.Common {
	/// <summary>
	/// UserInviteクラス
	/// </summary>
	public class UserInvite {
		public long id;
		public long user_id;
		public long invite_id;
		public int invite_count;
		/// <summary>
		/// </summary>
		/// <param name="data">Data.</param>
		public UserInvite(System.Collections.IDictionary data) {
			Helper.Parse(data, "id", out id);
			Helper.Parse(data, "user_id", out user_id);
			Helper.Parse(data, "invite_id", out invite_id);
			Helper.Parse(data, "invite_count", out invite_count);
		}
	}
}
