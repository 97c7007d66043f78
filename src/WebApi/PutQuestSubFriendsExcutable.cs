using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using BridaFen.Anjin;
using BridaFen.Anjin.Restful;

namespace WebApi
{
	/// <summary>
	/// Reply to running a sub quest with friends.
	/// </summary>
	public class PutQuestSubFriendsExcutable : HttpResponse
	{
		public const RequestMethod method = RequestMethod.PUT;
		/// <summary>
		/// Remaining count. Null when absent.
		/// </summary>
		public int? remain;
		public PutQuestSubFriendsExcutable(IDictionary dic) : base(dic)
		{
			IDictionary data = Helper.Cast<IDictionary>(dic, "data");
			Helper.ParseNullable(data, "remain", out remain);
		}
		
	}
}
