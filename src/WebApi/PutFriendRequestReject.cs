/*
 * Parses a rejected friend request: the request as a required long and one User per entry of
 * users.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace WebApi
{
	public class PutFriendRequestReject : HttpResponse
	{
		public const RequestMethod method = RequestMethod.put;
		public long user_friend_request; //!<　更新されたUserFriendRequestのリソース
		public User[] users;		//!<　拒否対象ユーザー

		public PutFriendRequestReject(IDictionary dic) : base(dic)
		{
			const bool must = true;
			IDictionary data = Helper.Cast<IDictionary>(dic, "data");
			users = Helper.ParseArray<User>(data, "users");
			Helper.Parse(data, "user_friend_request", out user_friend_request, must);
		}

		/// <summary>
		/// Built from one element of users, with id and both friend counts flagged required; this
		/// nested type is separate from the other User classes of the same shape.
		/// </summary>
		public class User
		{
			public long id;
			public int friend_amount;
			public int friend_pending_amount;
			public User(IDictionary data)
			{
				const bool must = true;
				Helper.Parse(data, "id", out id, must);
				Helper.Parse(data, "friend_amount", out friend_amount, must);
				Helper.Parse(data, "friend_pending_amount", out friend_pending_amount, must);
			}
		}
	}
}
