/*
 * Extends the quest result response. The base constructor parses the quest result fields first,
 * then this one adds the parties string and the possession ids from the same "data" dictionary.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace WebApi
{
	public class PutUserPartyPossession : PutQuestResult
	{
		public string user_parties;
		public long[] user_party_possession_ids;

		public PutUserPartyPossession(IDictionary dic) : base(dic)
		{
			IDictionary data = Helper.Cast<IDictionary>(dic, "data");

			Helper.Parse<string>(data, "user_parties", out user_parties, true);
			user_party_possession_ids = Helper.ParseArrayStruct<long>(data, "user_party_possession_ids");
		}
	}
}
