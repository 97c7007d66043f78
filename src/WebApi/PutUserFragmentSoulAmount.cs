/*
 * Parses the response to a fragment soul amount update: the user record, the granted presents and
 * the exchange rewards. Each is kept in the server's string form and read from the "data"
 * dictionary.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace WebApi
{
	public class PutUserFragmentSoulAmount : HttpResponse
	{
		public const RequestMethod method = RequestMethod.post;
		public string user;
		public string[] user_presents;
		public string[] user_fragment_soul_exchange_rewards;

		public PutUserFragmentSoulAmount(IDictionary dic) : base(dic)
		{
			IDictionary data = Helper.Cast<IDictionary>(dic, "data");

			Helper.Parse<string>(data, "user", out user, true);
			user_presents = Helper.ParseArrayString(data, "user_presents");
			user_fragment_soul_exchange_rewards = Helper.ParseArrayString(data, "user_fragment_soul_exchange_rewards");
		}
	}
}
