/*
 * Response for a get request that copies data.user_treasures, which must be a list, into a string
 * array.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using WebApi;

namespace WebApi
{
	public class GetTreasureUserList : HttpResponse
	{
		public const RequestMethod method = RequestMethod.get;

		/* user_treasures */
		public String[] user_treasures;
	
		public GetTreasureUserList(IDictionary dic) : base(dic)
		{
			IDictionary data = Helper.Cast<IDictionary>(dic, "data");
			user_treasures = Helper.ParseArrayString(data, "user_treasures");
		}
	}
}
