/*
 * Parses the initial-unit tutorial response. It reads four string arrays (parties, party units,
 * units and unit records) and a unit amount, all from the "data" dictionary.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace WebApi
{
	public class PutTutorialInitialUnit : HttpResponse
	{
		public const RequestMethod method = RequestMethod.post;
		public string[] user_parties;
		public string[] user_party_units;
		public string[] user_units;
		public string[] user_unit_records;
		public int unit_amount;

		public PutTutorialInitialUnit(IDictionary dic) : base(dic)
		{
			IDictionary data = Helper.Cast<IDictionary>(dic, "data");

			user_parties = Helper.ParseArrayString(data, "user_parties");
			user_party_units = Helper.ParseArrayString(data, "user_party_units");
			user_units = Helper.ParseArrayString(data, "user_units");
			user_unit_records = Helper.ParseArrayString(data, "user_unit_records");
			Helper.Parse<int>(data, "unit_amount", out unit_amount, true);
		}
	}
}
