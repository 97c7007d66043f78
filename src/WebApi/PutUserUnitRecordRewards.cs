/*
 * Reuses the unit records response unchanged: the base constructor does all the parsing, and this
 * class adds only a post request method.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace WebApi
{
	public class PutUserUnitRecordRewards : GetUserUnitRecords
	{
		public const RequestMethod method = RequestMethod.post;

		public PutUserUnitRecordRewards(IDictionary dic) : base(dic)
		{
		}
	}
}
