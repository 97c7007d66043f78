/*
 * Response for a get request that reads data.user_invites as one value converted to string, unlike
 * the array form GetInviteHistoryList reads under the same key.
 */
using System.Collections;
using System.Collections.Generic;
using WebApi;
using WebApi.Common;

namespace WebApi
{
	public class GetInviteRecordRelatedToTheCampaign : HttpResponse
	{
		public const RequestMethod method = RequestMethod.get;

		/*
		 *		user_invites
		 */
		public string user_invites;
	
		public GetInviteRecordRelatedToTheCampaign(IDictionary dic) : base(dic)
		{
			IDictionary data = Helper.Cast<IDictionary>(dic, "data");
			Helper.Parse(data, "user_invites", out user_invites);
		}
	}
}
