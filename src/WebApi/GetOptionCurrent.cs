/*
 * Response declared as post whose data is a list of UserOption objects, each built from one
 * element dictionary.
 */
using System.Collections;
using System.Collections.Generic;
using WebApi.Common;
using Boomlagoon.JSON;

namespace WebApi
{
	public class GetOptionCurrent : HttpResponse
	{
		public const RequestMethod method = RequestMethod.post;

		public UserOption[] user_options;
	
		public GetOptionCurrent(IDictionary dic) : base(dic)
		{
			user_options = Helper.ParseArray<UserOption>(dic, "data");
		}
	}
}
