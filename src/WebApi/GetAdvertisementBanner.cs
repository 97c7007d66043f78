/*
 * Reads the response's "data" dictionary into a show_ad flag and a Banner array from the
 * "banner_data" key. Each Banner holds a url and a resource_path string, and the class declares no
 * method constant.
 */
using System.Collections;
using System.Collections.Generic;

namespace WebApi {
	public class GetAdvertisementBanner : HttpResponse {
		public bool show_ad;
		public Banner[] banners;
		public GetAdvertisementBanner(IDictionary dic) : base(dic) {
			var data = Helper.Cast<IDictionary>(dic, "data");
			banners = Helper.ParseArray<Banner>(data, "banner_data");
			Helper.Parse(data, "show_ad", out show_ad);
		}

		public class Banner {
			public string url;
			public string resource_path;
			public Banner(IDictionary data) {
				Helper.Parse(data, "url", out url);
				Helper.Parse(data, "resource_path", out resource_path);
			}
		}
	}
}
