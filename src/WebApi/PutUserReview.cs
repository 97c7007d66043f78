/*
 * Parses the user review response, whose only content is the user record, read as a string from
 * the "user" key of the "data" dictionary.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace WebApi
{
	public class PutUserReview : HttpResponse
	{
		public const RequestMethod method = RequestMethod.post;
		public string user;

		public PutUserReview(IDictionary dic) : base(dic)
		{
			IDictionary data = Helper.Cast<IDictionary>(dic, "data");

			Helper.Parse<string>(data, "user", out user, true);
		}
	}
}
