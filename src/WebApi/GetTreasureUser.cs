using System.Collections;
using System.Collections.Generic;
using WebApi;

namespace WebApi
{
	public class GetTreasureUser : HttpResponse
	{
		public const RequestMethod method = RequestMethod.get;

		/*
		 * 		Data In Data List
		 * 
		 *		User Chose User Treasure, This class parse a Data Detail Information
		 */
		public string user_treasure;

		public GetTreasureUser(IDictionary dic) : base(dic)
		{
			IDictionary data = Helper.Cast<IDictionary>(dic, "data");
			Helper.Parse(data, "user_treasure", out user_treasure);
		}
	}
}
