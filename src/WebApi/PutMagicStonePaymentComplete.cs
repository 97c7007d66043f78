/*
 * Reads a completed payment reply from data: the user record and transaction ID, both flagged
 * required, plus present and set bonus records as string arrays.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace WebApi
{
	public class PutMagicStonePaymentComplete : HttpResponse
	{
		public const RequestMethod method = RequestMethod.put;
		public string user;
		public string[] user_presents;
		public string[] user_shop_item_set_bonuses;
		public int transaction_id;

		public PutMagicStonePaymentComplete(IDictionary dic) : base(dic)
		{
			const bool must = true;
			IDictionary data = Helper.Cast<IDictionary>(dic, "data");

			Helper.Parse(data, "user", out user, must);
			user_presents = Helper.ParseArrayString(data, "user_presents");
			user_shop_item_set_bonuses = Helper.ParseArrayString(data, "user_shop_item_set_bonuses");
			Helper.Parse(data, "transaction_id", out transaction_id, must);
		}
	}
}
