/*
 * The base GetFriendPendingList constructor first parses "data" into the base records field. This
 * constructor then parses the same array again into its own hiding records field of the nested
 * Record type. Code that holds the object as GetFriendPendingList sees the base array.
 */
using WebApi.Common;
using System.Collections;
using System.Collections.Generic;

namespace WebApi {
	/// <summary>
	/// get /user_friend_requests
	/// </summary>
	public class GetFriendRequestingList : GetFriendPendingList {
		public new const RequestMethod method = RequestMethod.get;
		public new Record[] records;
		public GetFriendRequestingList(IDictionary dic) : base(dic) {
			records = Helper.ParseArray<Record>(dic, "data");
		}

		new public class Record {
			public string user_friend_requests;
			public string user;
			public string leader_unit;
			public Record(IDictionary data) {
				Helper.Parse(data, "user_friend_requests", out user_friend_requests);
				Helper.Parse(data, "user", out user);
				Helper.Parse(data, "leader_unit", out leader_unit);
			}
		}
	}
}
