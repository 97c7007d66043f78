// Part of the game server stand-in: quest, battle and battle item calls that Api.cs does not answer.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	/// <summary>
	/// Quest, battle and battle item calls; null when the call is not one of them.
	/// </summary>
	public static class QuestApi
	{
		public static ApiResult Call(GameState s, User u, string key, string path, long id, JsonObject b)
		{
			switch (key) {
			case "post user_battle_items":
				return CraftBattleItem(s, u, b);
			case "post user_battle_items/disposal":
				return DisposeBattleItems(u, b);
			case "post quests/{}/user_quests/user_party_possessions":
				return GateResult(s, u, id, b);
			case "put user_parties/{}/user_party_possessions":
				return ReturnParty(s, u, id, b);
			}
			return null;
		}

		static long Long(JsonNode node)
		{
			return node == null ? 0 : (long)(double)node;
		}

		/// <summary>POST user_battle_items: spends the recipe's materials times the amount and adds the recipe's battle item.</summary>
		static ApiResult CraftBattleItem(GameState s, User u, JsonObject b)
		{
			Dictionary<string, object> owned = u["user_battle_item_recipes"].Find(Long(b["user_battle_item_recipe_id"]));
			Dictionary<string, string> recipe = owned == null ? null : s.Masters.Row("battle_item_recipes", Convert.ToInt64(owned["battle_item_recipe_id"]));
			long amount = Long(b["amount"]);
			if (recipe == null || amount <= 0) {
				return ApiResult.Fail(ErrorCodes.AE_NF_E, "no such recipe");
			}
			List<Dictionary<string, object>> used = new List<Dictionary<string, object>>();
			List<long> needs = new List<long>();
			foreach (Dictionary<string, string> m in s.Masters.Rows("battle_item_recipe_materials").Where(r => r["battle_item_recipe_id"] == recipe["id"])) {
				Dictionary<string, object> material = u["user_battle_item_materials"].FindBy("battle_item_material_id", m["battle_item_material_id"]);
				long need = long.Parse(m["material_amount"]) * amount;
				if (material == null || Convert.ToInt64(material["amount"]) < need) {
					return ApiResult.Fail(ErrorCodes.AE_NE, "not enough materials");
				}
				used.Add(material);
				needs.Add(need);
			}
			for (int i = 0; i < used.Count; i++) {
				used[i]["amount"] = Convert.ToInt64(used[i]["amount"]) - needs[i];
			}
			s.AddAmount(u, "user_battle_items", "battle_item_id", long.Parse(recipe["battle_item_id"]), amount);
			Dictionary<string, object> item = u["user_battle_items"].FindBy("battle_item_id", recipe["battle_item_id"]);
			return ApiResult.Ok(new JsonObject { ["user_battle_items"] = u["user_battle_items"].Csv(item),
				["user_battle_item_materials"] = new JsonArray(used.Select(r => (JsonNode)u["user_battle_item_materials"].Csv(r)).ToArray()) });
		}

		/// <summary>POST user_battle_items/disposal: takes the battle items a quest used off the stock.</summary>
		static ApiResult DisposeBattleItems(User u, JsonObject b)
		{
			foreach (JsonNode used in (b["battle_items"] ?? new JsonArray()).AsArray()) {
				Dictionary<string, object> item = u["user_battle_items"].FindBy("battle_item_id", Long(used["id"]));
				if (item != null) {
					item["amount"] = Math.Max(0, Convert.ToInt64(item["amount"]) - Long(used["amount"]));
				}
			}
			return ApiResult.Ok(new JsonObject { ["user_battle_items"] = u["user_battle_items"].CsvAll() });
		}

		/// <summary>
		/// POST quests/{id}/user_quests/user_party_possessions: a gate quest's party stays out until one hour per stamina
		/// point has passed, holding the units dropped in a clear as its possessions.
		/// </summary>
		static ApiResult GateResult(GameState s, User u, long questId, JsonObject b)
		{
			Dictionary<string, string> q = s.Masters.Row("quests", questId);
			Dictionary<string, object> party = u["user_parties"].Rows.FirstOrDefault(r => Convert.ToInt64(r["sortie_quest_id"] ?? 0L) == questId);
			if (q == null || party == null || !s.Transactions.Remove("quest:" + Long(b["user_quest_history_id"]))) {
				return ApiResult.Fail(ErrorCodes.AE_NF_E, "no quest in progress");
			}
			bool cleared = b["cleared"] != null && (double)b["cleared"] != 0;
			party["sortie_status"] = cleared ? 2L : 1L;
			party["feedback_scheduled_time"] = DateTime.Now.AddHours(long.Parse(q["consumption_stamina"])).ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
			if (cleared) {
				foreach (JsonNode we in (b["dropped_wave_enemy_ids"] ?? new JsonArray()).AsArray()) {
					Dictionary<string, string> enemy = s.Masters.Row("wave_enemies", Long(we));
					if (enemy != null && enemy["drop_unit"] != "0") {
						s.Add(u, "user_party_possessions", "user_party_id", party["id"], "factor_type", 1L, "reward_parent_type", 1002L, "reward_parent_id", long.Parse(enemy["drop_unit"]), "reward_amount", 1L);
					}
				}
			}
			return ApiResult.Ok(new JsonObject {
				["user_parties"] = new JsonArray(u["user_parties"].Csv(party)),
				["user_party_possessions"] = new JsonArray(u["user_party_possessions"].Rows.Where(r => Equals(r["user_party_id"], party["id"])).Select(r => (JsonNode)u["user_party_possessions"].Csv(r)).ToArray()),
				["user_battle_items"] = u["user_battle_items"].CsvAll(),
				["quest_tip_ids"] = new JsonArray(),
			});
		}

		/// <summary>
		/// PUT user_parties/{id}/user_party_possessions: a returned party (or one forced back with gold or return stones,
		/// 100 gold or 1 stone per hour left) hands over its possessions and is free again.
		/// </summary>
		static ApiResult ReturnParty(GameState s, User u, long partyId, JsonObject b)
		{
			Dictionary<string, object> party = u["user_parties"].Find(partyId);
			if (party == null || party["sortie_status"] == null || party["feedback_scheduled_time"] == null) {
				return ApiResult.Fail(ErrorCodes.AE_NF_E, "party is not out");
			}
			double hours = (DateTime.ParseExact((string)party["feedback_scheduled_time"], "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture) - DateTime.Now).TotalHours;
			long force = Long(b["force_feedback"]);
			if (hours > 0) {
				string currency = force == 1 ? "gold_amount" : force == 2 ? "magic_coin_amount" : null;
				long cost = (long)Math.Ceiling(hours) * (force == 1 ? 100 : 1);
				if (currency == null || u.Get(currency) < cost) {
					return ApiResult.Fail(ErrorCodes.AE_NE, "party has not returned");
				}
				u.Set(currency, u.Get(currency) - cost);
			}
			List<Dictionary<string, object>> possessions = u["user_party_possessions"].Rows.Where(r => Equals(r["user_party_id"], party["id"])).ToList();
			foreach (Dictionary<string, object> p in possessions) {
				// Possessions are rewards (1002 a unit), granted as presents are.
				s.Grant(u, Convert.ToInt64(p["reward_parent_type"]), Convert.ToInt64(p["reward_parent_id"]), Convert.ToInt64(p["reward_amount"]));
				u["user_party_possessions"].Rows.Remove(p);
			}
			long questId = Convert.ToInt64(party["sortie_quest_id"]);
			if (u["user_quests"].FindBy("quest_id", questId) == null) {
				s.Add(u, "user_quests", "user_id", u.Id, "quest_id", questId, "clear_count", 0L, "best_record", 0L);
			}
			long history = s.NextId();
			s.Transactions["quest:" + history] = questId;
			ApiResult result = Api.QuestResult(s, u, questId, new JsonObject { ["user_quest_history_id"] = (double)history, ["cleared"] = 0.0 });
			party["feedback_scheduled_time"] = null;
			JsonObject d = result.Data.AsObject();
			d["user_parties"] = u["user_parties"].Csv(party);
			d["user_party_possession_ids"] = new JsonArray(possessions.Select(p => (JsonNode)Convert.ToInt64(p["id"])).ToArray());
			d["user_units"] = u["user_units"].CsvAll();
			return result;
		}
	}
}
