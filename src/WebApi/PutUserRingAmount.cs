/*
 * Parses the response to a ring amount update: the user record, the granted presents and the ring
 * exchange rewards, all kept as strings from the "data" dictionary.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace WebApi
{
	public class PutUserRingAmount : HttpResponse
	{
		public const RequestMethod method = RequestMethod.post;
		public string user;
		public string[] user_presents;
		public string[] user_ring_exchange_rewards;

		public PutUserRingAmount(IDictionary dic) : base(dic)
		{
			IDictionary data = Helper.Cast<IDictionary>(dic, "data");

			Helper.Parse<string>(data, "user", out user, true);
			user_presents = Helper.ParseArrayString(data, "user_presents");
			user_ring_exchange_rewards = Helper.ParseArrayString(data, "user_ring_exchange_rewards");
		}
	}
}
