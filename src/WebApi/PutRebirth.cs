/*
 * Parses the response to a rebirth request. From the "data" dictionary it builds the updated unit,
 * reads a status code and collects the ids of the consumed units.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace WebApi
{
	public class PutRebirth : HttpResponse
	{
		public const RequestMethod method = RequestMethod.post;
		public WebApi.Common.UserUnit user_unit;
		public int status;
		public long[] consumed_unit_id;

		public PutRebirth(IDictionary dic) : base(dic)
		{
			IDictionary data = Helper.Cast<IDictionary>(dic, "data");

			user_unit = new WebApi.Common.UserUnit(Helper.Cast<IDictionary>(data, "user_unit"));
			Helper.Parse<int>(data, "status", out status, true);
			consumed_unit_id = Helper.ParseArrayStruct<long>(data, "consumed_unit_id");
		}
	}
}
