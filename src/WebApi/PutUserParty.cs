/*
 * Parses the party update response. It reads the parties, their unit slots and the support slot
 * units as string arrays, plus the id of the party that was set.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace WebApi
{
	public class PutUserParty : HttpResponse
	{
		public const RequestMethod method = RequestMethod.post;
		public string[] user_party_units;
		public string[] user_parties;
		public string[] user_support_slot_units;
		public long set_party_id;

		public PutUserParty(IDictionary dic) : base(dic)
		{
			IDictionary data = Helper.Cast<IDictionary>(dic, "data");

			user_parties = Helper.ParseArrayString(data, "user_parties");
			user_party_units = Helper.ParseArrayString(data, "user_party_units");
			user_support_slot_units = Helper.ParseArrayString(data, "user_support_slot_units");
			Helper.Parse<long>(data, "set_party_id", out set_party_id, true);
		}
	}
}
