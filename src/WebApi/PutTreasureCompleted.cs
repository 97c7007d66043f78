/*
 * Parses the response to a completed treasure. From the "data" dictionary it reads the granted
 * presents as strings and the updated user record as one string.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace WebApi
{
	public class PutTreasureCompleted : HttpResponse
	{
		public const RequestMethod method = RequestMethod.post;
		public string[] user_presents;
		public string user;

		public PutTreasureCompleted(IDictionary dic) : base(dic)
		{
			IDictionary data = Helper.Cast<IDictionary>(dic, "data");

			user_presents = Helper.ParseArrayString(data, "user_presents");
			Helper.Parse<string>(data, "user", out user, true);
		}
	}
}
