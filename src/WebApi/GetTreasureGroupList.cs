/*
 * Response for a get request that turns the data.user_treasure_groups list into a string array,
 * one string per element.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using WebApi;

namespace WebApi
{
	public class GetTreasureGroupList : HttpResponse
	{
		public const RequestMethod method = RequestMethod.get;

		/* user_treasure_groups */
		public String[] user_treasure_groups;
	
		public GetTreasureGroupList(IDictionary dic) : base(dic)
		{
			IDictionary data = Helper.Cast<IDictionary>(dic, "data");
			user_treasure_groups = Helper.ParseArrayString(data, "user_treasure_groups");
		}
	}
}
