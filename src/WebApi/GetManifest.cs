/*
 * Response for a get request that keeps the data object whole, cast to a string-keyed dictionary.
 */
using System.Collections;
using System.Collections.Generic;
using WebApi;

namespace WebApi
{
	public class GetManifest : HttpResponse
	{
		public const RequestMethod method = RequestMethod.get;

		public Dictionary<string, object> manifests;
	
		public GetManifest(IDictionary dic) : base(dic)
		{
			manifests = Helper.Cast<Dictionary<string, object>>(dic, "data");
		}
	}
}
