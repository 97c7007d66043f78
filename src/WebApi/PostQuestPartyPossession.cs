/*
 * Parses party holdings for a quest. Party, possession and battle item records come as string
 * arrays, and active quest tip IDs come as longs, all from the data object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using WebApi.Common;

namespace WebApi
{
	public class PostQuestPartyPossession : HttpResponse
	{
		public string[] user_parties;					//!<　ルートで指定したパーティ
		public string[] user_party_possessions;			//!<　ルートで指定したパーティに所属するユーザーパーティオーナーズ
		public string[] user_battle_items;				//!<　ルートで指定したパーティに所属するユーザーインベントリアイテム
		public long[] quest_tip_ids;					//!<　現在有効なクエストTIPSのID選

		public PostQuestPartyPossession(IDictionary dic) : base(dic)
		{
			// No field here is flagged required; every entry is an array read from data.
			IDictionary data = Helper.Cast<IDictionary>(dic, "data");
			user_parties = Helper.ParseArrayString(data, "user_parties");
			user_party_possessions = Helper.ParseArrayString(data, "user_party_possessions");
			user_battle_items = Helper.ParseArrayString(data, "user_battle_items");
			quest_tip_ids = Helper.ParseArrayStruct<long>(data, "quest_tip_ids");
		}
	}
}
