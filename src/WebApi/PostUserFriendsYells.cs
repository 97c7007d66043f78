/*
 * Reads a yell reply from data: the updated user record, flagged required, and the long IDs under
 * already_transmitted_yell_user_ids.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace WebApi
{
	public class PostUserFriendsYells : HttpResponse
	{
		public const RequestMethod method = RequestMethod.post;
		public string user;
		public long[] already_transmitted_yell_user_ids;	//!<　処理全体で送信済みのぬし一覧

		public PostUserFriendsYells(IDictionary dic) : base(dic)
		{
			const bool must = true;
			IDictionary data = Helper.Cast<IDictionary>(dic, "data");
			Helper.Parse(data, "user", out user, must);
			already_transmitted_yell_user_ids = Helper.ParseArrayStruct<long>(data, "already_transmitted_yell_user_ids");
		}
	}
}
