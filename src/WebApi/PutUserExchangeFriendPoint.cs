/*
 * Parses the friend point exchange response by reading the user record string from the "users" key
 * of the "data" dictionary.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace WebApi
{
	public class PutUserExchangeFriendPoint : HttpResponse
	{
		public string user;

		public PutUserExchangeFriendPoint(IDictionary dic) : base(dic)
		{
			IDictionary data = Helper.Cast<IDictionary>(dic, "data");

			Helper.Parse<string>(data, "users", out user, true);
		}
	}
}
