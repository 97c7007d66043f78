/*
 * Reads the magic stone amount after a quest continue; the value sits one level deeper than usual,
 * under data and then user.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using WebApi.Common;

namespace WebApi
{
	public class PutQuestContinue : HttpResponse
	{
		public const RequestMethod method = RequestMethod.put;
		public int magic_stone_amount;		//!<　変更後、ユーザーが所持しているクリスタル数

		public PutQuestContinue(IDictionary dic) : base(dic)
		{
			const bool must = true;
			IDictionary data = Helper.Cast<IDictionary>(dic, "data");
			IDictionary user = Helper.Cast<IDictionary>(data, "user");
			Helper.Parse(user, "magic_stone_amount", out magic_stone_amount, must);
		}
	}
}
