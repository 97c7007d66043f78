/*
 * Reads the friend list, where "data" is the array itself rather than a dictionary wrapping it.
 */
using WebApi.Common;
using System.Collections;
using System.Collections.Generic;

namespace WebApi {
	/// <summary>
	/// get /user_friends
	/// </summary>
	public class GetFriendList : HttpResponse {
		public const RequestMethod method = RequestMethod.get;
		public UserFriend[] user_friends;
		public GetFriendList(IDictionary dic) : base(dic) {
			user_friends = Helper.ParseArray<UserFriend>(dic, "data");
		}

		/// <summary>
		/// This nested UserFriend hides WebApi.Common.UserFriend inside the class.
		/// ParseArray&lt;UserFriend&gt; therefore builds these string-based records, not the
		/// id-based common type.
		/// </summary>
		public class UserFriend {
			public string user_friend;
			public long[] cleared_sub_quest_ids;
			public string user;
			public string leader_unit;
			public UserFriend(IDictionary data) {
				Helper.Parse(data, "user_friend", out user_friend);
				cleared_sub_quest_ids = Helper.ParseArrayStruct<long>(data, "cleared_sub_quest_ids");
				Helper.Parse(data, "user", out user);
				Helper.Parse(data, "leader_unit", out leader_unit);
			}
		}
	}
}
