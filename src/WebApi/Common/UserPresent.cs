/*
 * Reads one present row from a dictionary. The ids, message, parent_type, parent_id and amount use
 * Helper.Parse. The nullable presenter_user_id, expired_at and received_at use
 * Helper.ParseNullable. Each read fills only its own field, so the read order, which differs from
 * the field order, does not matter.
 */
namespace WebApi.Common {
	/// <summary>
	/// UserPresentクラス
	/// </summary>
	public class UserPresent {
		public long id;
		public long user_id;
		public long? presenter_user_id;
		public string message;
		public System.DateTime? expired_at;
		public long parent_type;
		public long parent_id;
		public int amount;
		public System.DateTime? received_at;

		/// <summary>
		/// </summary>
		/// <param name="data">Data.</param>
		public UserPresent(System.Collections.IDictionary data) {
			Helper.Parse(data, "id", out id);
			Helper.Parse(data, "user_id", out user_id);
			Helper.Parse(data, "message", out message);
			Helper.Parse(data, "parent_type", out parent_type);
			Helper.Parse(data, "parent_id", out parent_id);
			Helper.ParseNullable(data, "presenter_user_id", out presenter_user_id);
			Helper.ParseNullable(data, "expired_at", out expired_at);
			Helper.Parse(data, "amount", out amount);
			Helper.ParseNullable(data, "received_at", out received_at);
		}
	}
}
