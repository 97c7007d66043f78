using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using BridaFen.Anjin;
using BridaFen.Anjin.Restful;

namespace WebApi
{
	/// <summary>
	/// Starts a shop exchange and returns its transaction id.
	/// </summary>
	public class PostShopExchangeBegin : HttpResponse
	{
		public const RequestMethod method = RequestMethod.POST;
		public int transaction_id;

		public PostShopExchangeBegin(IDictionary dic) : base(dic)
		{
			const bool must = true;
			IDictionary data = Helper.Cast<IDictionary>(dic, "data");

			Helper.Parse(data, "transaction_id", out transaction_id, must);
		}
	}
}
