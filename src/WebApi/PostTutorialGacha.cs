using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using BridaFen.Anjin;
using BridaFen.Anjin.Restful;

namespace WebApi
{
	/// <summary>
	/// Tutorial gacha reply with the same shape as a free draw.
	/// </summary>
	public class PostTutorialGacha : PostGachaFreeResult
	{
		public const RequestMethod method = RequestMethod.POST;
		public PostTutorialGacha(IDictionary dic) : base(dic){}
	}
	
}
