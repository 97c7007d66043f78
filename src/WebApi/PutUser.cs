/*
 * Parses the user update response, whose user record is read as a string from the "users" key of
 * the "data" dictionary.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace WebApi
{
	public class PutUser : HttpResponse
	{
		public const RequestMethod method = RequestMethod.post;
		public string user;

		public PutUser(IDictionary dic) : base(dic)
		{
			IDictionary data = Helper.Cast<IDictionary>(dic, "data");

			Helper.Parse<string>(data, "users", out user, true);
		}
	}
}
