/*
 * Reads the start of a magic stone payment from data: the transaction ID, flagged required, and
 * the next_status_candidates int array.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace WebApi
{
	public class PostMagicStonePaymentBegin : HttpResponse
	{
		public const RequestMethod method = RequestMethod.post;
		public int transaction_id;
		public int[] next_status_candidates;

		public PostMagicStonePaymentBegin(IDictionary dic) : base(dic)
		{
			const bool must = true;
			IDictionary data = Helper.Cast<IDictionary>(dic, "data");

			Helper.Parse(data, "transaction_id", out transaction_id, must);
			next_status_candidates = Helper.ParseArrayStruct<int>(data, "next_status_candidates");
		}
	}
}
