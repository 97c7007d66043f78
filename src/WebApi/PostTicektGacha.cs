using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using BridaFen.Anjin;
using BridaFen.Anjin.Restful;

namespace WebApi
{
	/// <summary>
	/// Ticket gacha reply with the same shape as a free draw.
	/// </summary>
	public class PostTicektGacha : PostGachaFreeResult
	{
		public const RequestMethod method = RequestMethod.POST;
		public PostTicektGacha(IDictionary dic) : base(dic){}
	}
}
