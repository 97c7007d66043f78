/*
 * Reads one friendship row: the row id, both user ids as longs, and favorite, which Helper.Parse
 * reads into a bool.
 */
namespace WebApi.Common {
	/// <summary>
	/// UserFriendクラス
	/// </summary>
	public class UserFriend {
		public long id;
		public long user_id;
		public long friend_user_id;
		public bool favorite;
		/// <summary>
		/// </summary>
		/// <param name="data">Data.</param>
		public UserFriend(System.Collections.IDictionary data) {
			Helper.Parse(data, "id", out id);
			Helper.Parse(data, "user_id", out user_id);
			Helper.Parse(data, "friend_user_id", out friend_user_id);
			Helper.Parse(data, "favorite", out favorite);
		}
	}
}
