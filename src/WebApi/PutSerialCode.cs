/*
 * Parses the response to a serial code post, reading from the "data" dictionary the user record as
 * one string and the granted presents as an array of strings.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace WebApi
{
	public class PutSerialCode : HttpResponse
	{
		public const RequestMethod method = RequestMethod.post;
		public string[] user_presents;
		public string user;

		public PutSerialCode(IDictionary dic) : base(dic)
		{
			IDictionary data = Helper.Cast<IDictionary>(dic, "data");

			Helper.Parse<string>(data, "user", out user, true);
			user_presents = Helper.ParseArrayString(data, "user_presents");
		}
	}
}
