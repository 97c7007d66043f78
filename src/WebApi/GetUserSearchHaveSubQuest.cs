/*
 * Response whose data is a list of users; each record holds user, leader_unit and
 * leader_unit_equipment strings.
 */
using System.Collections;
using System.Collections.Generic;
using WebApi;

namespace WebApi
{
	public class GetUserSearchHaveSubQuest : HttpResponse
	{
		public Record[] records;
	
		public GetUserSearchHaveSubQuest(IDictionary dic) : base(dic)
		{
			records = Helper.ParseArray<Record>(dic, "data");
		}

		public class Record
		{
			public string user;
			public string leader_unit;
			public string leader_unit_equipment;

			public Record(IDictionary data)
			{
				Helper.Parse(data, "user", out user);
				Helper.Parse(data, "leader_unit", out leader_unit);
				// leader_unit_equipment is filled from the user_equipment key.
				Helper.Parse(data, "user_equipment", out leader_unit_equipment);

			}
		}
	}
}
