using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using BridaFen.Anjin;
using BridaFen.Anjin.Restful;

namespace WebApi
{
	/// <summary>
	/// Disposal reply. Only the remaining battle items are returned.
	/// </summary>
	public class PostUserBattleItemDisposal : HttpResponse
	{
		public const RequestMethod method = RequestMethod.POST;
		public string[] user_battle_items;

		public PostUserBattleItemDisposal(IDictionary dic) : base(dic)
		{
			IDictionary data = Helper.Cast<IDictionary>(dic, "data");
			user_battle_items = Helper.ParseArrayString(data, "user_battle_items");
		}
	}
}
