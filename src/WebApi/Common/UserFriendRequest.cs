/*
 * Reads a friend request row of three longs: the row id, user_id and requested_user_id, each read
 * from the key of the same name.
 */
namespace WebApi.Common {
	/// <summary>
	/// UserFriendRequestクラス
	/// </summary>
	public class UserFriendRequest {
		public long id;
		public long user_id;
		public long requested_user_id;
		/// <summary>
		/// </summary>
		/// <param name="data">Data.</param>
		public UserFriendRequest(System.Collections.IDictionary data) {
			Helper.Parse(data, "id", out id);
			Helper.Parse(data, "user_id", out user_id);
			Helper.Parse(data, "requested_user_id", out requested_user_id);
		}
	}
}
