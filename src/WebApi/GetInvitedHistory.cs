/*
 * Response holding at most one UserInviteHistory read from data.
 */
using System.Collections;
using System.Collections.Generic;
using WebApi;
using WebApi.Common;

namespace WebApi
{
	public class GetInvitedHistory : HttpResponse
	{
		public const RequestMethod method = RequestMethod.get;

		/*
		 *		invited_history
		 */
		public UserInviteHistory invited_history;

		public GetInvitedHistory(IDictionary dic) : base(dic)
		{
			// An empty list under data means there is no record, which gives null; any other value
			// must be a dictionary or the cast throws.
			if (dic["data"] is IList && ((IList)dic["data"]).Count == 0)
			{
				invited_history = null;
			}
			else
			{
				invited_history = new UserInviteHistory(Helper.Cast<IDictionary>(dic, "data"));
			}
		}
	}
}
