/*
 * Parses the response to a friend removal. The constructor takes the "data" dictionary from the
 * response and fills five arrays from it: users with updated friend counts, the user_friends ids,
 * non-friend users, and the already_acquired_point and not_yet_acquired_point friend user id
 * lists.
 */
using System.Collections.Generic;
using System.Collections;

namespace WebApi {
	public class DeleteFriend : HttpResponse {
		public const RequestMethod method = RequestMethod.delete;

		public long[] user_friends;
		/// <summary>
		/// User here is the nested DeleteFriend.User, which has only id and the two friend counts,
		/// not WebApi.Common.User.
		/// </summary>
		public User[] users;
		public long[] already_acquired_point_friend_user_ids;
		public long[] not_yet_acquired_point_friend_user_ids;
		public WebApi.Common.NotFriendUser[] notfriendUser;

		public DeleteFriend(IDictionary dic) : base(dic) {
			var data = Helper.Cast<IDictionary>(dic, "data");
			users = Helper.ParseArray<User>(data, "users");
			user_friends = Helper.ParseArrayStruct<long>(data, "user_friends");
			notfriendUser = Helper.ParseArray<WebApi.Common.NotFriendUser>(data, "not_friend_users");
			already_acquired_point_friend_user_ids = Helper.ParseArrayStruct<long> (data, "already_acquired_point_friend_user_ids");
			not_yet_acquired_point_friend_user_ids = Helper.ParseArrayStruct<long> (data, "not_yet_acquired_point_friend_user_ids");
		}

		public class User {
			public long id;
			public int friend_amount;
			public int friend_pending_amount;

			public User(IDictionary data) {
				Helper.Parse(data, "id", out id);
				Helper.Parse(data, "friend_amount", out friend_amount);
				Helper.Parse(data, "friend_pending_amount", out friend_pending_amount);
			}
		}
	}
}
