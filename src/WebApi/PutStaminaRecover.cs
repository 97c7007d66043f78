/*
 * Parses the response to a stamina recovery post, whose only payload is the user record, read as a
 * string from the "data" dictionary.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace WebApi
{
	public class PutStaminaRecover : HttpResponse
	{
		public const RequestMethod method = RequestMethod.post;
		public string user;

		public PutStaminaRecover(IDictionary dic) : base(dic)
		{
			IDictionary data = Helper.Cast<IDictionary>(dic, "data");

			Helper.Parse<string>(data, "user", out user, true);
		}
	}
}
