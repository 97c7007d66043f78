/*
 * Reads one friend's details. The "user" dictionary inside "data" feeds a Detail. Detail builds a
 * Common.User from that same dictionary, a UserUnit from its nested "leader_unit" dictionary, and
 * a UserUnit array from "user_units".
 */
using WebApi.Common;
using System.Collections;
using System.Collections.Generic;

namespace WebApi {
	/// <summary>
	/// get /friend_status_detail/friend_user/[:friend_user_id]
	/// </summary>
	public class GetFriendDetail : HttpResponse {
		public const RequestMethod method = RequestMethod.get;
		public long id;
		public Detail detail;
		public GetFriendDetail(IDictionary dic) : base(dic) {
			var data = Helper.Cast<IDictionary>(dic, "data");
			Helper.Parse(dic, "id", out id);
			detail = new Detail(Helper.Cast<IDictionary>(data, "user"));
		}

		public class Detail {
			public User user;
			public UserUnit leader_unit;
			public UserUnit[] user_units;
			public Detail(IDictionary data) {
				user = new User(data);
				leader_unit = new UserUnit(Helper.Cast<IDictionary>(data, "leader_unit"));
				user_units = Helper.ParseArray<UserUnit>(data, "user_units");
			}
		}
	}
}
