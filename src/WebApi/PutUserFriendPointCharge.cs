/*
 * Parses the friend point charge response, keeping only the user record string taken from the
 * "users" key of the "data" dictionary.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace WebApi
{
	public class PutUserFriendPointCharge : HttpResponse
	{
		public const RequestMethod method = RequestMethod.post;
		public string user;

		public PutUserFriendPointCharge(IDictionary dic) : base(dic)
		{
			IDictionary data = Helper.Cast<IDictionary>(dic, "data");

			Helper.Parse<string>(data, "users", out user, true);
		}
	}
}
