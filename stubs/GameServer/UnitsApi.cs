// Part of the game server stand-in: unit, party, equipment, gacha, exchange and shop calls that Api.cs does not answer.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	/// <summary>
	/// Unit, party, equipment, gacha, exchange and shop calls; null when the call is not one of them.
	/// </summary>
	public static class UnitsApi
	{
		/// <summary>Friend points one charge adds.</summary>
		const long FriendPointCharge = 100;

		public static ApiResult Call(GameState s, User u, string key, string path, long id, JsonObject b)
		{
			switch (key) {
			case "put user_units/{}/grown":
				return Grow(s, u, id, Ids(b["element_user_unit_id"]));
			case "put user_units/{}/evolved":
				return Evolve(s, u, id, (long)(double)b["evolution_pattern_id"], Ids(b["element_user_unit_id"]));
			case "put user/fragment_soul_amount":
				return Exchange(s, u, "fragment_soul_exchange_rewards", (long)(double)b["fragment_soul_exchange_reward_id"], "fragment_soul");
			case "put user/ring_amount":
				return Exchange(s, u, "ring_exchange_rewards", (long)(double)b["ring_exchange_reward_id"], "ring");
			case "put user/charged_friend_point":
				u.Set("friend_point", u.Get("friend_point") + FriendPointCharge);
				u.Set("friend_point_complete_at", GameState.Now());
				return ApiResult.Ok(new JsonObject { ["users"] = u.Csv });
			}
			return null;
		}

		static List<long> Ids(JsonNode node)
		{
			return node == null ? new List<long>() : node.AsArray().Select(n => (long)(double)n).ToList();
		}

		static JsonArray LongArray(IEnumerable<long> ids)
		{
			return new JsonArray(ids.Select(i => (JsonNode)i).ToArray());
		}

		/// <summary>Material units: owned, not the base, not in a party, not favourite; null when one is not.</summary>
		static List<Dictionary<string, object>> Materials(User u, long baseId, List<long> ids)
		{
			List<Dictionary<string, object>> rows = ids.Select(i => u["user_units"].Find(i)).ToList();
			if (ids.Count == 0 || ids.Contains(baseId) || rows.Any(r => r == null || Convert.ToInt64(r["favorite"]) != 0
				|| u["user_party_units"].FindBy("user_unit_id", r["id"]) != null || u["user_support_slot_units"].FindBy("user_unit_id", r["id"]) != null)) {
				return null;
			}
			return rows;
		}

		static void Consume(User u, List<Dictionary<string, object>> materials)
		{
			foreach (Dictionary<string, object> m in materials) {
				u["user_units"].Rows.Remove(m);
			}
			u.Set("unit_amount", (long)u["user_units"].Rows.Count);
		}

		/// <summary>PUT user_units/{id}/grown: the materials' composition exp goes to the base unit for the level's gold per material.</summary>
		static ApiResult Grow(GameState s, User u, long id, List<long> ids)
		{
			Dictionary<string, object> unit = u["user_units"].Find(id);
			List<Dictionary<string, object>> materials = unit == null ? null : Materials(u, id, ids);
			if (materials == null) {
				return ApiResult.Fail(ErrorCodes.AE_NF_E, "no such unit");
			}
			Dictionary<string, string> m = s.Masters.Row("units", Convert.ToInt64(unit["unit_id"]));
			Dictionary<string, string> gold = s.Masters.Rows("growth_up_composition_golds").FirstOrDefault(r => r["growth_up_composition_gold_type"] == m["growth_up_composition_gold_type"]
				&& r["level"] == Convert.ToString(unit["level"], CultureInfo.InvariantCulture));
			long cost = (gold == null ? 0 : long.Parse(gold["value"])) * materials.Count;
			if (u.Get("gold_amount") < cost) {
				return ApiResult.Fail(ErrorCodes.AE_NE, "not enough gold");
			}
			u.Set("gold_amount", u.Get("gold_amount") - cost);
			unit["exp"] = Convert.ToInt64(unit["exp"]) + materials.Sum(r => Convert.ToInt64(r["composition_exp"]));
			Consume(u, materials);
			return ApiResult.Ok(new JsonObject { ["user_units"] = u["user_units"].Csv(unit), ["gold_amount"] = u.Get("gold_amount"), ["status"] = 1,
				["consumed_user_unit_id"] = LongArray(ids), ["unit_amount"] = u.Get("unit_amount"), ["user_equipments"] = new JsonArray() });
		}

		/// <summary>PUT user_units/{id}/evolved: the base unit becomes the pattern's unit when every material of the pattern is given.</summary>
		static ApiResult Evolve(GameState s, User u, long id, long patternId, List<long> ids)
		{
			Dictionary<string, object> unit = u["user_units"].Find(id);
			Dictionary<string, string> pattern = s.Masters.Row("evolution_patterns", patternId);
			List<Dictionary<string, object>> materials = unit == null ? null : Materials(u, id, ids);
			if (pattern == null || materials == null || pattern["unit_id"] != Convert.ToString(unit["unit_id"], CultureInfo.InvariantCulture)) {
				return ApiResult.Fail(ErrorCodes.AE_NF_E, "no such unit or pattern");
			}
			List<string> need = s.Masters.Rows("unit_evolution_patterns").Where(r => r["evolution_pattern_id"] == pattern["id"]).Select(r => r["element_unit_id"]).OrderBy(x => x).ToList();
			if (!need.SequenceEqual(materials.Select(r => Convert.ToString(r["unit_id"], CultureInfo.InvariantCulture)).OrderBy(x => x))) {
				return ApiResult.Fail(ErrorCodes.AE_BR, "materials do not match the pattern");
			}
			Consume(u, materials);
			Dictionary<string, object> evolved = u["user_units"].Find(s.AddUnit(u, long.Parse(pattern["evolution_unit_id"])));
			u["user_units"].Rows.Remove(evolved);
			foreach (string col in new[] { "unit_id", "level", "exp", "hp", "attack", "recovery_capacity", "composition_exp", "price" }) {
				unit[col] = evolved[col];
			}
			u.Set("unit_amount", (long)u["user_units"].Rows.Count);
			return ApiResult.Ok(new JsonObject { ["user_units"] = u["user_units"].Csv(unit), ["gold_amount"] = u.Get("gold_amount"), ["consumed_user_unit_id"] = LongArray(ids),
				["user_unit_records"] = u["user_unit_records"].CsvAll(), ["unit_amount"] = u.Get("unit_amount"), ["user_party_units"] = u["user_party_units"].CsvAll(),
				["user_support_slot_units"] = u["user_support_slot_units"].CsvAll(), ["user_equipments"] = new JsonArray() });
		}

		/// <summary>PUT user/fragment_soul_amount and user/ring_amount: pays the reward's price in that currency, sends its reward set to the present box.</summary>
		static ApiResult Exchange(GameState s, User u, string table, long rewardId, string currency)
		{
			Dictionary<string, string> reward = s.Masters.Row(table, rewardId);
			if (reward == null) {
				return ApiResult.Fail(ErrorCodes.AE_NF_E, "no such exchange");
			}
			string userTable = "user_" + table, idCol = table.TrimEnd('s') + "_id", totalCol = "total_consume_" + currency;
			long price = long.Parse(reward["consume_" + currency]);
			// An empty max_exchange_count is no limit, as the client's exchange lists read it.
			long? max = reward["max_exchange_count"] == "NULL" ? (long?)null : long.Parse(reward["max_exchange_count"]);
			Dictionary<string, object> done = u[userTable].FindBy(idCol, rewardId);
			if (u.Get(currency + "_amount") < price || (max.HasValue && (done == null ? 0 : Convert.ToInt64(done["exchange_count"])) >= max)) {
				return ApiResult.Fail(ErrorCodes.AE_NE, "not enough " + currency);
			}
			u.Set(currency + "_amount", u.Get(currency + "_amount") - price);
			if (done == null) {
				done = u[userTable].Find(s.Add(u, userTable, "user_id", u.Id, idCol, rewardId, "exchange_count", 0L, totalCol, 0L));
			}
			done["exchange_count"] = Convert.ToInt64(done["exchange_count"]) + 1;
			done[totalCol] = Convert.ToInt64(done[totalCol]) + price;
			JsonArray presents = new JsonArray();
			foreach (Dictionary<string, string> r in s.Masters.Rows("rewards").Where(r => r["reward_set_id"] == reward["reward_set_id"])) {
				long pid = s.AddPresent(u, long.Parse(r["parent_type"]), long.Parse(r["parent_id"]), long.Parse(r["amount"]), reward["id"]);
				presents.Add(u["user_presents"].Csv(u["user_presents"].Find(pid)));
			}
			return ApiResult.Ok(new JsonObject { ["user"] = u.Csv, ["user_presents"] = presents, [userTable] = new JsonArray(u[userTable].Csv(done)) });
		}
	}
}
