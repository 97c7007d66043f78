/*
 * Extracts ssid and secret_code from a login reply's data object; both are flagged required and
 * are read as plain strings.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace WebApi
{
	public class PostLogin : HttpResponse
	{
		public const RequestMethod method = RequestMethod.post;
		
		public string ssid;
		public string secret_code;		//!<　実行するたびにサーバーで値が更新されます
		
		public PostLogin(IDictionary dic) : base(dic)
		{
			const bool must = true;
			IDictionary data = Helper.Cast<IDictionary>(dic, "data");
			Helper.Parse<string>(data, "ssid", out ssid, must);
			Helper.Parse<string>(data, "secret_code", out secret_code, must);
		}
	}
}
