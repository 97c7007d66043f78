/*
 * Parses the reply to a friend request. It reads the updated request record, flagged required, and
 * one User per entry of the users array.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace WebApi
{
	public class PostUserFriendsRequests : HttpResponse
	{
		public const RequestMethod method = RequestMethod.put;
		public string user_friend_request;		//!<　更新されたUserFriendRequestのリソース ※お友達のリストは含まず
		public User[] users;
		
		public PostUserFriendsRequests(IDictionary dic) : base(dic)
		{
			const bool must = true;
			IDictionary data = Helper.Cast<IDictionary>(dic, "data");
			users = Helper.ParseArray<User>(data, "users");
			Helper.Parse(data, "user_friend_request", out user_friend_request, must);
		}
		
		/// <summary>
		/// お友達申請が成功した対象のUser
		/// </summary>
		public class User
		{
			/// <summary>
			/// Each User is built from one element of users; id and both friend counts are flagged
			/// required.
			/// </summary>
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
