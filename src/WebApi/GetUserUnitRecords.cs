using System.Collections;
using System.Collections.Generic;
using WebApi;
using WebApi.Common;

namespace WebApi
{
	public class GetUserUnitRecords : HttpResponse
	{
		public const RequestMethod method = RequestMethod.get;

		/*
		 *		User Chose User Unit Records, This class parse array type of the Data
		 */
		public UserUnitRecord[] user_unit_records;

		public GetUserUnitRecords(IDictionary dic) : base(dic)
		{
			user_unit_records = Helper.ParseArray<UserUnitRecord>(dic, "data");
		}
	}
}
