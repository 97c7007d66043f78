/*
 * Reads the pending request list straight from the "data" array into Record objects, each holding
 * three strings: user_friend_requests, user and leader_unit. GetFriendRequestingList derives from
 * this class.
 */
using WebApi.Common;
using System.Collections;
using System.Collections.Generic;

namespace WebApi {
	/// <summary>
	/// get /user_friend_requests/requested
	/// </summary>
	public class GetFriendPendingList : HttpResponse {
		public const RequestMethod method = RequestMethod.get;
		public Record[] records;
		public GetFriendPendingList(IDictionary dic) : base(dic) {
			records = Helper.ParseArray<Record>(dic, "data");
		}

		public class Record {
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
