/*
 * Reads the app, resource and masters endpoint host strings from the "data" dictionary of the
 * available server response.
 */
using System.Collections;
using System.Collections.Generic;

namespace WebApi {
	/// <summary>
	/// get /available_server
	/// </summary>
	public class GetAvailableServer : HttpResponse {
		public const RequestMethod method = RequestMethod.get;
		/// <summary>
		/// Hosts are copied as plain strings; nothing here checks them or builds addresses from
		/// them.
		/// </summary>
		public string endpoint_app_host;
		public string endpoint_resource_host;
		public string endpoint_masters_host;
		public GetAvailableServer(IDictionary dic) : base(dic) {
			var data = Helper.Cast<IDictionary>(dic, "data");
			Helper.Parse(data, "endpoint_app_host", out endpoint_app_host);
			Helper.Parse(data, "endpoint_resource_host", out endpoint_resource_host);
			Helper.Parse(data, "endpoint_masters_host", out endpoint_masters_host);
		}
	}
}
