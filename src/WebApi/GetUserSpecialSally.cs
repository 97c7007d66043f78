/*
 * Response for a get request that reads data.last_made_time, which stays null when the server
 * sends null and otherwise becomes a DateTime.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using WebApi;

namespace WebApi
{
	public class GetUserSpecialSally : HttpResponse
	{
		public const RequestMethod method = RequestMethod.get;

		/*
		 *		last_made_time
		 */
		public DateTime? last_made_time;

		public GetUserSpecialSally(IDictionary dic) : base(dic)
		{
			IDictionary data = Helper.Cast<IDictionary>(dic, "data");
			Helper.ParseNullable(data, "last_made_time", out last_made_time);
		}
	}
}
