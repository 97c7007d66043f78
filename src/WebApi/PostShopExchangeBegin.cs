/*
 * Reads the transaction ID that starts a shop exchange from the reply's data object and flags it
 * as required.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace WebApi
{
	public class PostShopExchangeBegin : HttpResponse
	{
		public const RequestMethod method = RequestMethod.post;
		public int transaction_id;

		public PostShopExchangeBegin(IDictionary dic) : base(dic)
		{
			const bool must = true;
			IDictionary data = Helper.Cast<IDictionary>(dic, "data");

			Helper.Parse(data, "transaction_id", out transaction_id, must);
		}
	}
}
