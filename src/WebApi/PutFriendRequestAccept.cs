/*
 * Parses an accepted friend request. It reads the request and friend records, one User per target
 * with its friend counts, and the users who are not friends. Two lists of friend IDs are split by
 * whether friend points were already received.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using WebApi.Common;

namespace WebApi
{
	public class PutFriendRequestAccept : HttpResponse
	{
		public const RequestMethod method = RequestMethod.put;
		public int user_friend_request;			//!<　更新されたUserFriendRequestのリソース
		public string user_friend;				//!<　更新されたUserFriendのリソース
		public User[] users;					//!<　承認対象ユーザー
		public long[] already_acquired_point_friend_user_ids;		//!< フレンドポイントを受け取ったフレンドID
		public long[] not_yet_acquired_point_friend_user_ids;		//!< フレンドポイントをまだ受け取ってないフレンドID
		/// <summary>
		/// Filled from the not_friend_users key; NotFriendUser comes from WebApi.Common.
		/// </summary>
		public NotFriendUser[] notfriendUser;

		public PutFriendRequestAccept(IDictionary dic) : base(dic)
		{
			const bool must = true;
			IDictionary data = Helper.Cast<IDictionary>(dic, "data");
			// Only user_friend_request and user_friend are flagged required; the users, the
			// not-friend entries and both ID lists are read without that flag.
			users = Helper.ParseArray<User>(data, "users");
			Helper.Parse(data, "user_friend_request", out user_friend_request, must);
			Helper.Parse(data, "user_friend", out user_friend, must);
			notfriendUser = Helper.ParseArray<NotFriendUser>(data, "not_friend_users");
			already_acquired_point_friend_user_ids = Helper.ParseArrayStruct<long>(data, "already_acquired_point_friend_user_ids");
			not_yet_acquired_point_friend_user_ids = Helper.ParseArrayStruct<long>(data, "not_yet_acquired_point_friend_user_ids");
		}

		/// <summary>
		/// A distinct nested type with the same shape as the User classes of the cancel, reject and
		/// request replies, so instances are not interchangeable between them.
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
