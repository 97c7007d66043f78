/*
 * Paid gacha result; it parses exactly like the free gacha result and only redeclares its request
 * method.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace WebApi
{
	public class PostGachaPaidResult : PostGachaFreeResult
	{
		public const RequestMethod method = RequestMethod.post;
		public PostGachaPaidResult(IDictionary dic) : base(dic){}
	}
	
}
