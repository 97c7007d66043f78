/*
 * Reads the user_battle_items string array from the data object of a disposal reply; nothing here
 * is flagged required.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace WebApi
{
	public class PostUserBattleItemDisposal : HttpResponse
	{
		public const RequestMethod method = RequestMethod.post;
		public string[] user_battle_items;

		public PostUserBattleItemDisposal(IDictionary dic) : base(dic)
		{
			IDictionary data = Helper.Cast<IDictionary>(dic, "data");
			user_battle_items = Helper.ParseArrayString(data, "user_battle_items");
		}
	}
}
