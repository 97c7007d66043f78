/*
 * Response for a get request that copies data.user_treasure_group, which must be a list, into a
 * string array.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using WebApi;

namespace WebApi
{
	public class GetTreasureGroup : HttpResponse
	{
		public const RequestMethod method = RequestMethod.get;

		/* user_treasure_group */
		public String[] user_treasure_group;
	
		public GetTreasureGroup(IDictionary dic) : base(dic)
		{
			IDictionary data = Helper.Cast<IDictionary>(dic, "data");
			user_treasure_group = Helper.ParseArrayString(data, "user_treasure_group");
		}
	}
}
