/*
 * Response for a get request whose data object holds ip_address; the constructor copies that value
 * into a string field.
 */
using System.Collections;
using System.Collections.Generic;
using WebApi;

namespace WebApi
{
	public class GetGlobalIpAddress : HttpResponse
	{
		public const RequestMethod method = RequestMethod.get;

		/*
		 *		global_ip_address
		 */
		public string ip_address;

		public GetGlobalIpAddress(IDictionary dic) : base(dic)
		{
			IDictionary data = Helper.Cast<IDictionary>(dic, "data");
			Helper.Parse(data, "ip_address", out ip_address);
		}
	}
}
