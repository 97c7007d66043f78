/*
 * Reads an enhance reply from data. The unit records, gold amount, status and unit amount are
 * flagged required, and the consumed unit IDs and equipment records come as arrays.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace WebApi
{
	/// <summary>
	/// 強化
	/// </summary>
	public class PutEnhance : HttpResponse
	{
		public const RequestMethod method = RequestMethod.put;

		public string user_units;
		public int gold_amount;
		public int status;
		public long[] consumed_user_unit_id;
		public long unit_amount;
		public string[] user_equipments;

		public PutEnhance(IDictionary dic) : base(dic)
		{
			const bool must = true;
			
			// Everything below comes from data; the base constructor has already consumed the
			// top-level fields.
			IDictionary data = Helper.Cast<IDictionary>(dic, "data");
			
			Helper.Parse(data, "user_units", out user_units, must);
			Helper.Parse(data, "gold_amount", out gold_amount, must);
			Helper.Parse(data, "status", out status, must);
			consumed_user_unit_id = Helper.ParseArrayStruct<long>(data, "consumed_user_unit_id");
			Helper.Parse(data, "unit_amount", out unit_amount, must);
			user_equipments = Helper.ParseArrayString(data, "user_equipments");
		}
	}
}
