/*
 * Response for a get request that reads data.user_invites as a list and copies each element into a
 * string array, so the list must be present.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using WebApi;
using WebApi.Common;

namespace WebApi
{
	public class GetInviteHistoryList : HttpResponse
	{
		public const RequestMethod method = RequestMethod.get;

		/*
		 *		user_invites
		 */
		public String[] user_invites;
	
		public GetInviteHistoryList(IDictionary dic) : base(dic)
		{
			IDictionary data = Helper.Cast<IDictionary>(dic, "data");
			user_invites = Helper.ParseArrayString(data, "user_invites");
		}
	}
}
