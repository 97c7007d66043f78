/*
 * Reads a payment state update from data: the transaction ID, flagged required, and the
 * next_status_candidates int array, in the same shape as the payment begin reply.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace WebApi
{
	public class PutMagicStonePaymentStateUpdate : HttpResponse
	{
		public const RequestMethod method = RequestMethod.put;
		public int transaction_id;
		public int[] next_status_candidates;

		public PutMagicStonePaymentStateUpdate(IDictionary dic) : base(dic)
		{
			const bool must = true;

			IDictionary data = Helper.Cast<IDictionary>(dic, "data");

			Helper.Parse(data, "transaction_id", out transaction_id, must);
			next_status_candidates = Helper.ParseArrayStruct<int>(data, "next_status_candidates");
		}
	}
}
