/*
 * Reads a battle item reply: the item record as a single required string and the material records
 * as a string array, both from data.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace WebApi
{
	public class PostUserBattleItem : HttpResponse
	{
		public const RequestMethod method = RequestMethod.post;

		public string user_battle_items;
		public string[] user_battle_item_materials;

		public PostUserBattleItem(IDictionary dic) : base(dic)
		{
			const bool must = true;
			IDictionary data = Helper.Cast<IDictionary>(dic, "data");
			
			Helper.Parse(data, "user_battle_items", out user_battle_items, must);
			user_battle_item_materials = Helper.ParseArrayString(data, "user_battle_item_materials");
		}
	}
}
