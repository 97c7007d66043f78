/*
 * Parses the response to a completed shop exchange: the exchanged shop item id, and the user
 * record, which is read from the "user" key into the field named users.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace WebApi
{
	public class PutShopExchangeComplete : HttpResponse
	{
		public const RequestMethod method = RequestMethod.post;
		public long shop_item_id;
		public string users;

		public PutShopExchangeComplete(IDictionary dic) : base(dic)
		{
			IDictionary data = Helper.Cast<IDictionary>(dic, "data");

			Helper.Parse<long>(data, "shop_item_id", out shop_item_id, true);
			Helper.Parse<string>(data, "user", out users, true);
		}
	}
}
