/*
 * Reads the nullable remain count from the reply's data object; it is the only field and carries
 * no required flag.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace WebApi
{
	public class PutQuestSubFriendsExcutable : HttpResponse
	{
		public const RequestMethod method = RequestMethod.put;
		public int? remain;
		public PutQuestSubFriendsExcutable(IDictionary dic) : base(dic)
		{
			IDictionary data = Helper.Cast<IDictionary>(dic, "data");
			Helper.ParseNullable(data, "remain", out remain);
		}
		
	}
}
