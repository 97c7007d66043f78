/*
 * Copies a non-friend user's fields from a dictionary; DeleteFriend parses its "not_friend_users"
 * array into these.
 */
namespace WebApi.Common {
	public class NotFriendUser {
		public string user;
		public string leader_unit;
		public string leader_unit_equipment;
		public int already_acquired_point;
		public NotFriendUser(System.Collections.IDictionary data) {
			Helper.Parse(data, "user", out user);
			Helper.Parse(data, "leader_unit", out leader_unit);
			// Filled from the "user_equipment" key, not from a key named after the field.
			Helper.Parse(data, "user_equipment", out leader_unit_equipment);
			Helper.Parse(data, "already_acquired_point", out already_acquired_point);
		}
	}
}
