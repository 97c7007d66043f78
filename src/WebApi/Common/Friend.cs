/*
 * Turns a decoded dictionary into friend data. The constructor reads the "user_friends" and
 * "pending_user_friend_requests" arrays, and Helper.ParseArray hands each element to the matching
 * nested class's dictionary constructor. The nested classes only copy strings, plus a string array
 * of leader units for friends, so nothing is computed here.
 */
namespace WebApi.Common {
	/// <summary>
	/// フレンドクラス
	/// </summary>
	public class Friend {
		public User_friends[] user_friends;
		public Pending_user_friend_requests[] pending_user_friend_requests;

		/// <summary>
		/// </summary>
		/// <param name="data">Data.</param>
		public Friend(System.Collections.IDictionary data) {
			user_friends = Helper.ParseArray<User_friends>(data, "user_friends");
			pending_user_friend_requests = Helper.ParseArray<Pending_user_friend_requests>(data, "pending_user_friend_requests");
		}

		public class User_friends {
			public string user;
			public string user_friend;
			public string[] leader_units;

			public User_friends(System.Collections.IDictionary data) {
				Helper.Parse(data, "user", out user);
				Helper.Parse(data, "user_friend", out user_friend);
				leader_units = Helper.ParseArrayString(data, "leader_units");
			}
		}

		public class Pending_user_friend_requests {
			public string user_friend_request;
			public string user;
			public string leader_unit;
			public string leader_unit_equipment;

			public Pending_user_friend_requests(System.Collections.IDictionary data) {
				Helper.Parse(data, "user_friend_request", out user_friend_request);
				Helper.Parse(data, "user", out user);
				Helper.Parse(data, "leader_unit", out leader_unit);
				// The leader_unit_equipment field is filled from the "user_equipment" key, so the
				// field name and the key differ.
				Helper.Parse(data, "user_equipment", out leader_unit_equipment);
			}
		}
	}
}
