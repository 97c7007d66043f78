/*
 * Reads the updated party records from the data object of a party feedback reply as one string
 * flagged required.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace WebApi
{
	public class PostUserPartyFeedback : HttpResponse
	{
		public const RequestMethod method = RequestMethod.post;
		public string user_parties;
		public PostUserPartyFeedback(IDictionary dic) : base(dic)
		{
			const bool must = true;
			IDictionary data = Helper.Cast<IDictionary>(dic, "data");
			Helper.Parse(data, "user_parties", out user_parties, must);
		}
	}
}
