/*
 * Response for a get request giving two lists of friend user ids as longs and a list of non-friend
 * users, each with user and leader_unit strings.
 */
using System.Collections;
using System.Collections.Generic;
using WebApi;

namespace WebApi
{
	public class GetUserSearchFollowingUserToBattle : HttpResponse
	{
		public const RequestMethod method = RequestMethod.get;

		/* already_acquired_point_friend_user_ids */
		public long[] already_acquired_point_friend_user_ids;
		/* not_yet_acquired_point_friend_user_ids */
		public long[] not_yet_acquired_point_friend_user_ids;
		/* not_friend_users */
		public User[] not_friend_users;

		public GetUserSearchFollowingUserToBattle(IDictionary dic) : base(dic)
		{
			IDictionary data = Helper.Cast<IDictionary>(dic, "data");
			// Each call reads its own key, so the order of these calls does not matter; a null
			// value for any of the three lists throws.
			not_friend_users = Helper.ParseArray<User>(data, "not_friend_users");
			already_acquired_point_friend_user_ids = Helper.ParseArrayStruct<long>(data, "already_acquired_point_friend_user_ids");
			not_yet_acquired_point_friend_user_ids = Helper.ParseArrayStruct<long>(data, "not_yet_acquired_point_friend_user_ids");
		}

		/// <summary>
		/// Unlike GetUser.Not_Friend_Users, this shape reads only user and leader_unit.
		/// </summary>
		public class User
		{
			/* user */
			public string user;
			/* leader_unit */
			public string leader_unit;

			public User(IDictionary data)
			{
				Helper.Parse(data, "user", out user);
				Helper.Parse(data, "leader_unit", out leader_unit);
			}

		}
	}
}
