/*
 * Ticket gacha result; all parsing is inherited from the free gacha result, and only the request
 * method is redeclared.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace WebApi
{
	public class PostTicektGacha : PostGachaFreeResult
	{
		public const RequestMethod method = RequestMethod.post;
		public PostTicektGacha(IDictionary dic) : base(dic){}
	}
}
