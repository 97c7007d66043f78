/*
 * Response whose data is itself a list; each element dictionary becomes a UserInviteHistory
 * through that type's dictionary constructor.
 */
using System.Collections;
using System.Collections.Generic;
using WebApi;
using WebApi.Common;

namespace WebApi
{
	public class GetInviteSuccessHistory : HttpResponse
	{
		public const RequestMethod method = RequestMethod.get;

		/*
		 *		invite_histories
		 */
		public UserInviteHistory[] invite_histories;

		public GetInviteSuccessHistory(IDictionary dic) : base(dic)
		{
			invite_histories = Helper.ParseArray<UserInviteHistory>(dic, "data");
		}
	}
}
