using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using BridaFen.Anjin;
using BridaFen.Anjin.Restful;

namespace WebApi
{
	/// <summary>
	/// Same payload as a free draw. Only the endpoint differs.
	/// </summary>
	public class PostGachaPaidResult : PostGachaFreeResult
	{
		public const RequestMethod method = RequestMethod.POST;
		public PostGachaPaidResult(IDictionary dic) : base(dic){}
	}
	
}
