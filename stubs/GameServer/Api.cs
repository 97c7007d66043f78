// Part of the game server stand-in: the game API calls (WWWTemplete's endpoints), each answering the fields its parser reads.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;

namespace GameServer
{
	/// <summary>What a call answers: data (and extra top-level keys), an error code, or an empty body.</summary>
	public class ApiResult
	{
		public JsonNode Data;
		public JsonObject Top;
		public string Error;
		public string Message;
		public bool Empty;

		public static ApiResult Ok(JsonNode data, JsonObject top = null) { return new ApiResult { Data = data, Top = top }; }
		public static ApiResult Fail(string code, string message) { return new ApiResult { Error = code, Message = message }; }
		public static ApiResult Nothing() { return new ApiResult { Empty = true }; }
	}

	/// <summary>
	/// The game API. Paths and bodies are those of WWWTemplete; rows go back as CSV of SQL literals
	/// in the CREATE TABLE column order, as the client inserts them.
	/// </summary>
	public static class Api
	{
		public static ApiResult Call(GameState s, User u, string method, string path, JsonObject b, Request req)
		{
			string[] p = path.Split('/');
			string key = method + " " + Regex.Replace(path, @"/[^/]*\d[^/]*(?=/|$)", "/{}");
			string first = p.FirstOrDefault(x => x.Length > 0 && x.All(char.IsDigit));
			long id = first == null ? 0 : long.Parse(first);
			if (method == "put" && path.StartsWith("shop/purchases/magic_stone/") && !path.Contains("/draft")) {
				// No receipt is verified here, so no purchase completes and nothing is granted.
				return ApiResult.Fail(ErrorCodes.AE_BR, "purchase not verified");
			}
			switch (key) {
			// --- Start chain ---
			case "post login": {
				User user;
				string ssid = s.Login((string)b["uuid"] ?? "", out user);
				return ApiResult.Ok(new JsonObject { ["ssid"] = ssid, ["secret_code"] = (string)user.Row["secret_code"] });
			}
			case "get unauthenticateds/endpoint_hosts": {
				string host = req.Header("Host");
				return ApiResult.Ok(new JsonObject { ["endpoint_app_host"] = host, ["endpoint_resource_host"] = host, ["endpoint_masters_host"] = host });
			}
			case "get unauthenticateds/secret_question":
				// The questions the settings hand out, id to text.
				return ApiResult.Ok(new JsonObject { ["secret_question"] = s.Masters.Rows("settings").First(r => r["key"] == "secret_question")["value"] });
			case "get settings":
				return ApiResult.Ok(new JsonObject { ["settings"] = s.Masters.Text("settings") }, new JsonObject { ["displayed_at"] = GameState.Now() });
			case "put user/information": {
				// The client sends its User-Agent: "name/version (platform; os; device; device id)".
				Match agent = Regex.Match(req.Header("User-Agent") ?? "", @"^[^/]*/(\S*) \(.*; ([^;]*)\)$");
				if (agent.Success) {
					u.Set("app_version", agent.Groups[1].Value);
					u.Set("device_id", agent.Groups[2].Value);
				}
				return ApiResult.Nothing();
			}
			case "get user":
				return ApiResult.Ok(UserHome(s, u));
			case "get masters/data_version":
				return ApiResult.Ok(new JsonObject { ["data_version"] = s.Masters.DataVersions() });
			case "get resource/manifest":
				// Save path → download path of every resource.
				return ApiResult.Ok(s.Resources.Manifest());
			case "get advertisements/banners":
				// The images are served under custom_assets/ (Server.cs).
				return ApiResult.Ok(new JsonObject { ["banner_data"] = new JsonArray(s.Masters.Rows("banners").Select(r => (JsonNode)new JsonObject { ["url"] = r["url"], ["resource_path"] = r["resource_path"] }).ToArray()),
					["show_ad"] = false });

			// --- Tutorial ---
			case "put tutorial/progress": {
				Dictionary<string, object> t = u["user_tutorials"].Rows[0];
				t["progress"] = (long)(double)b["progress"];
				if (b["initial_unit_group"] != null) {
					// The tutorial player's units and party 1 as the bundled rows (TutorialDatas/1) give them: the starter
					// alone, under the id those rows use (the type's thousand and one), the trademark its type.
					long group = (long)(double)b["initial_unit_group"];
					u["user_units"].Rows.Clear();
					u["user_party_units"].Rows.Clear();
					u.Set("trademark", group);
					foreach (Dictionary<string, string> r in s.Masters.Rows("initial_units").Where(r => r["trademark"] == group.ToString(CultureInfo.InvariantCulture))) {
						u["user_units"].Find(s.AddUnit(u, long.Parse(r["unit_id"])))["id"] = group * 1000 + 1;
						s.Add(u, "user_party_units", "user_party_id", 1L, "user_unit_id", group * 1000 + 1, "order_number", 1L);
					}
				}
				if (b["gold_amount"] != null) {
					u.Set("gold_amount", (long)(double)b["gold_amount"]);
				}
				if (Convert.ToInt64(t["progress"]) >= 5 && u.Row["tutorial_ended_at"] == null) {
					u.Set("tutorial_ended_at", GameState.Now());
				}
				return ApiResult.Ok(new JsonObject { ["progress"] = Convert.ToInt64(t["progress"]), ["gold_amount"] = u.Get("gold_amount").ToString(CultureInfo.InvariantCulture), ["tutorial_ended_at"] = (string)u.Row["tutorial_ended_at"] });
			}
			case "post tutorial/gachas/{}/user_units": {
				// The tutorial's last step: the draw keeps the gold the client sends and ends the tutorial, as the client takes its success.
				ApiResult r = Gacha(s, u, id, 1, true);
				if (r.Error == null) {
					u.Set("gold_amount", (long)(double)b["gold_amount"]);
					u["user_tutorials"].Rows[0]["progress"] = 5L;
					u.Set("tutorial_ended_at", GameState.Now());
					r.Data["users"] = u.Csv;
				}
				return r;
			}

			// --- User ---
			case "put user":
				// Names and greetings come percent-encoded, as the profile and name screens send them.
				u.Set("name", Uri.UnescapeDataString((string)b["name"]));
				return ApiResult.Ok(new JsonObject { ["users"] = u.Csv });
			case "put user/comment":
				u.Set("comment", Uri.UnescapeDataString((string)b["comment"]));
				return ApiResult.Ok(new JsonObject());
			case "put user/user_review_version":
				u.Set("user_review_version", u.Get("user_review_version") + 1);
				return ApiResult.Ok(new JsonObject { ["user"] = u.Csv });
			case "put user/stamina_recovered": {
				if (!Pay(u, "magic_stone_amount", SocialApi.Setting(s, "economy_stamina_recover_cost"))) {
					return ApiResult.Fail(ErrorCodes.AE_NE, "not enough magic stones");
				}
				u.Set("stamina", u.Get("max_stamina"));
				return ApiResult.Ok(new JsonObject { ["user"] = u.Csv });
			}
			case "put user_options/{}": {
				// The client sends the value as text.
				long value = long.Parse(b["value"].ToString(), CultureInfo.InvariantCulture);
				Dictionary<string, object> o = u["user_options"].FindBy("option_id", id);
				if (o == null) {
					s.Add(u, "user_options", "user_id", u.Id, "option_id", id, "value", value);
				} else {
					o["value"] = value;
				}
				return ApiResult.Nothing();
			}
			case "post videos/uploaded_information":
			case "post videos/viewed_information":
				return ApiResult.Nothing();

			// --- Presents and missions ---
			case "get user_presents":
				return ApiResult.Ok(new JsonObject { ["user_presents"] = u["user_presents"].CsvAll(), ["yell_items"] = u["yell_items"].CsvAll(), ["user_collabo_serial_codes"] = new JsonArray() });
			case "put user_presents/received":
				return ReceivePresents(s, u, b);
			case "get user_missions":
				return ApiResult.Ok(new JsonObject { ["user_missions"] = u["user_missions"].CsvAll() });

			// --- Units, equipment, parties ---
			case "put user_units/{}/favorite": {
				Dictionary<string, object> unit = u["user_units"].Find(id);
				if (unit == null) {
					return ApiResult.Fail(ErrorCodes.AE_NF_E, "no such unit");
				}
				unit["favorite"] = (long)(double)b["favorite"];
				return ApiResult.Ok(new JsonObject { ["id"] = id, ["favorite"] = (long)unit["favorite"] });
			}
			case "delete user_units":
				return SellUnits(s, u, Ids(b["user_unit_ids"]));
			case "delete user_equipments": {
				// Equipment a unit wears is not for sale (the sale list shows unequipped equipment only).
				List<long> ids = Ids(b["user_equipment_ids"]);
				foreach (long e in ids) {
					bool worn = u["user_units"].FindBy("user_equipment_id", e) != null;
					if (worn || u["user_equipments"].Find(e) == null) {
						return ApiResult.Fail(worn ? ErrorCodes.AE_ND : ErrorCodes.AE_NF_E, "equipment cannot be sold");
					}
				}
				foreach (long e in ids) {
					Dictionary<string, object> row = u["user_equipments"].Find(e);
					Dictionary<string, string> m = s.Masters.Row("equipments", Convert.ToInt64(row["equipment_id"]));
					u.Set("gold_amount", u.Get("gold_amount") + (m == null ? 0 : long.Parse(m["price"])));
					u["user_equipments"].Rows.Remove(row);
				}
				return ApiResult.Ok(new JsonObject { ["user_equipment_ids"] = LongArray(ids), ["user"] = u.Csv });
			}
			case "put user_units/{}/equipment": {
				// The equipment taken off is thrown away, as the client deletes it; the new one must be the player's.
				Dictionary<string, object> unit = u["user_units"].Find(id);
				Dictionary<string, object> eq = b["user_equipment_id"] == null ? null : u["user_equipments"].Find((long)(double)b["user_equipment_id"]);
				if (unit == null || (eq == null && b["user_equipment_id"] != null)) {
					return ApiResult.Fail(ErrorCodes.AE_NF_E, "no such unit or equipment");
				}
				object before = unit["user_equipment_id"];
				u["user_equipments"].Rows.RemoveAll(r => Equals(r["id"], before));
				unit["user_equipment_id"] = eq == null ? null : eq["id"];
				if (eq != null) {
					eq["equipment_state"] = 1L;
				}
				return ApiResult.Ok(new JsonObject { ["user_unit"] = u["user_units"].Csv(unit), ["user_equipment"] = eq == null ? null : u["user_equipments"].Csv(eq),
					["user"] = u.Csv, ["before_user_equipment_id"] = before == null ? null : JsonValue.Create(Convert.ToInt64(before)) });
			}
			case "put user_party_units":
				return SetParties(s, u, b);
			case "post user_parties/feedback_scheduled_time": {
				Dictionary<string, object> party = u["user_parties"].Find((long)(double)b["user_party_id"]);
				if (party == null) {
					return ApiResult.Fail(ErrorCodes.AE_NF_E, "no such party");
				}
				Dictionary<string, string> sortie = s.Masters.Row("quests", Convert.ToInt64(party["sortie_quest_id"] ?? 0L));
				party["feedback_scheduled_time"] = DateTime.Now.AddHours(sortie == null ? 0 : long.Parse(sortie["consumption_stamina"])).ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
				return ApiResult.Ok(new JsonObject { ["user_parties"] = u["user_parties"].Csv(party) });
			}
			// --- Gacha ---
			case "post gachas/{}/user_units":
				return Gacha(s, u, id, b["draw_count"] == null ? 1 : (int)(double)b["draw_count"], false);

			// --- Quests ---
			case "post quests/{}/user_quests":
				return QuestPrepare(s, u, id, b);
			case "put quests/{}/user_quests":
				return QuestResult(s, u, id, b);
			case "put quests/{}/user_quests/continued": {
				long cost = b["consume_magic_stone_amount"] == null ? 5 : (long)(double)b["consume_magic_stone_amount"];
				if (!Pay(u, "magic_stone_amount", cost)) {
					return ApiResult.Fail(ErrorCodes.AE_NE, "not enough magic stones");
				}
				return ApiResult.Ok(new JsonObject { ["user"] = new JsonObject { ["magic_stone_amount"] = u.Get("magic_stone_amount") } });
			}

			// --- Shop ---
			case "post shop/exchanges/{}": {
				Dictionary<string, string> item = s.Masters.Row("shop_items", id);
				if (item == null) {
					return ApiResult.Fail(ErrorCodes.AE_NF_E, "no such shop item");
				}
				long tid = s.NextId();
				s.Transactions[tid.ToString(CultureInfo.InvariantCulture)] = id;
				return ApiResult.Ok(new JsonObject { ["transaction_id"] = tid });
			}
			case "put shop/exchanges/{}": {
				// Exchanges are paid with magic stones the user already holds; the id is the transaction's.
				long itemId;
				Dictionary<string, string> item = s.Transactions.TryGetValue(id.ToString(CultureInfo.InvariantCulture), out itemId) ? s.Masters.Row("shop_items", itemId) : null;
				if (item == null || item["consume_type"] != "2") {
					return ApiResult.Fail(ErrorCodes.AE_NF_E, "no such exchange");
				}
				if (!Pay(u, "magic_stone_amount", long.Parse(item["consume_amount"]))) {
					return ApiResult.Fail(ErrorCodes.AE_NE, "not enough magic stones");
				}
				foreach (Dictionary<string, string> set in s.Masters.Rows("shop_item_sets").Where(r => r["shop_item_id"] == item["id"])) {
					string max = set["item_id"] == "8" ? "max_friend_amount" : set["item_id"] == "9" ? "max_unit_amount" : set["item_id"] == "16" ? "max_equipment_amount" : null;
					if (max != null) {
						u.Set(max, u.Get(max) + long.Parse(set["amount"]));
					} else {
						s.AddAmount(u, "user_items", "item_id", long.Parse(set["item_id"]), long.Parse(set["amount"]));
					}
				}
				s.Transactions.Remove(id.ToString(CultureInfo.InvariantCulture));
				return ApiResult.Ok(new JsonObject { ["shop_item_id"] = itemId, ["user"] = u.Csv });
			}
			case "post shop/purchases/magic_stone/draft":
			case "put shop/purchases/magic_stone/draft/{}": {
				long tid = p.Length > 4 ? long.Parse(p[4]) : s.NextId();
				return ApiResult.Ok(new JsonObject { ["transaction_id"] = tid, ["next_status_candidates"] = new JsonArray(1, 2, 3) });
			}
			}
			return Friends.Call(s, u, key, path, id, b) ?? HomeApi.Call(s, u, key, path, id, b) ?? QuestApi.Call(s, u, key, path, id, b)
				?? UnitsApi.Call(s, u, key, path, id, b) ?? SocialApi.Call(s, u, key, path, id, b);
		}

		// --- Helpers ---------------------------------------------------------------------------

		static List<long> Ids(JsonNode node)
		{
			return node == null ? new List<long>() : node.AsArray().Select(n => n.GetValueKind() == System.Text.Json.JsonValueKind.String ? long.Parse((string)n) : (long)(double)n).ToList();
		}

		static JsonArray LongArray(IEnumerable<long> ids)
		{
			return new JsonArray(ids.Select(i => (JsonNode)i).ToArray());
		}

		static bool Pay(User u, string col, long amount)
		{
			if (u.Get(col) < amount) {
				return false;
			}
			u.Set(col, u.Get(col) - amount);
			return true;
		}

		static JsonArray Csv(Table t, IEnumerable<long> ids)
		{
			return new JsonArray(ids.Select(i => t.Find(i)).Where(r => r != null).Select(r => (JsonNode)t.Csv(r)).ToArray());
		}

		/// <summary>GET user: the day's login bonuses, every user_* table of the user, and the friends around it.</summary>
		static JsonObject UserHome(GameState s, User u)
		{
			JsonObject daily = HomeApi.DailyLogin(s, u);
			JsonObject d = new JsonObject {
				["user"] = u.Csv,
				["sub_quest_request_remain_times"] = 0,
				["leader_unit"] = s.LeaderUnit(u),
				["user_friend_requests"] = new JsonObject { ["requesting"] = new JsonArray() },
				["user_tutorial"] = u["user_tutorials"].Csv(u["user_tutorials"].Rows[0]),
				["user_quest_events"] = new JsonArray(),
				["invited_flag"] = false,
				["last_drew_free_gacha_at"] = null,
				["quest_sub_schedules"] = new JsonArray(),
				["special_sally_menus"] = new JsonArray(),
				["user_group"] = 0,
				["not_cleared_daily_quest_ids"] = new JsonArray(),
				["cleared_daily_quest_ids"] = new JsonArray(),
				["already_acquired_point_friend_user_ids"] = new JsonArray(),
				["not_yet_acquired_point_friend_user_ids"] = s.FriendIds(u),
				["not_friend_users"] = s.NotFriendUsers(u),
				["already_transmitted_yell_user_ids"] = Friends.YelledToday(u),
				["yell_items_count"] = u["yell_items"].Rows.Count,
				["user_presents_count"] = u["user_presents"].Rows.Count,
				["user_collabo_serial_codes_count"] = 0,
			};
			foreach (string t in new[] { "user_units", "user_equipments", "user_unit_records", "user_equipment_records", "user_parties", "user_party_possessions",
				"user_party_units", "user_tickets", "user_quests", "user_treasures", "user_options", "user_login_board_bonuses", "user_login_total_bonuses",
				"user_items", "user_quest_reward_conditions", "user_gachas", "user_quest_groups", "user_invites", "user_treasure_groups",
				"user_quest_group_special_points", "user_support_slot_units", "user_battle_items", "user_battle_item_materials", "user_battle_item_recipes",
				"user_fragment_soul_exchange_rewards", "user_ring_exchange_rewards", "user_shop_item_set_bonuses" }) {
				d[t] = u[t].CsvAll();
			}
			foreach (KeyValuePair<string, JsonNode> field in daily) {
				d[field.Key] = field.Value.DeepClone();
			}
			return d;
		}

		static ApiResult ReceivePresents(GameState s, User u, JsonObject b)
		{
			List<long> ids = Ids(b["ids"]);
			List<long> received = new List<long>();
			List<long> units = new List<long>();
			foreach (long pid in ids) {
				Table box = u["yell_items"].Find(pid) != null ? u["yell_items"] : u["user_presents"];
				Dictionary<string, object> present = box.Find(pid);
				if (present == null) {
					continue;
				}
				long type = Convert.ToInt64(present["parent_type"]), parent = Convert.ToInt64(present["parent_id"]), amount = Convert.ToInt64(present["amount"]);
				int before = u["user_units"].Rows.Count;
				if (box == u["yell_items"]) {
					// A cheer recovers receiver_stamina_recovery_value stamina for each one.
					u.Set("stamina", u.Get("stamina") + SocialApi.Setting(s, "receiver_stamina_recovery_value") * amount);
				} else {
					s.Grant(u, type, parent, amount);
				}
				units.AddRange(u["user_units"].Rows.Skip(before).Select(r => Convert.ToInt64(r["id"])));
				box.Rows.Remove(present);
				received.Add(pid);
			}
			return ApiResult.Ok(new JsonObject {
				["received_user_present_ids"] = LongArray(received),
				["unrecognized_user_presents"] = u["user_presents"].CsvAll(),
				["unrecognized_yell_items"] = u["yell_items"].CsvAll(),
				["user"] = u.Csv,
				["user_items"] = u["user_items"].CsvAll(),
				["user_tickets"] = u["user_tickets"].CsvAll(),
				["user_units"] = Csv(u["user_units"], units),
				["user_unit_records"] = u["user_unit_records"].CsvAll(),
				["user_equipments"] = new JsonArray(),
				["user_equipment_records"] = new JsonArray(),
				["user_battle_items"] = u["user_battle_items"].CsvAll(),
				["user_battle_item_materials"] = u["user_battle_item_materials"].CsvAll(),
				["user_battle_item_recipes"] = u["user_battle_item_recipes"].CsvAll(),
				["notice"] = "",
			});
		}

		/// <summary>DELETE user_units: sells units (not in a party, not favourite) for their price.</summary>
		static ApiResult SellUnits(GameState s, User u, List<long> ids)
		{
			List<long> equipment = new List<long>();
			long fragments = 0;
			foreach (long uid in ids) {
				Dictionary<string, object> unit = u["user_units"].Find(uid);
				if (unit == null || u["user_party_units"].FindBy("user_unit_id", uid) != null) {
					return ApiResult.Fail(ErrorCodes.AE_NF_E, "unit cannot be sold");
				}
				if (Convert.ToInt64(unit["favorite"]) != 0) {
					return ApiResult.Fail(ErrorCodes.AE_UU_NDFU, "a favourite unit cannot be sold");
				}
			}
			foreach (long uid in ids) {
				Dictionary<string, object> unit = u["user_units"].Find(uid);
				Dictionary<string, string> m = s.Masters.Row("units", Convert.ToInt64(unit["unit_id"]));
				u.Set("gold_amount", u.Get("gold_amount") + Convert.ToInt64(unit["price"]));
				fragments += m == null ? 0 : long.Parse(m["fragment_soul_value"]);
				if (unit["user_equipment_id"] != null) {
					equipment.Add(Convert.ToInt64(unit["user_equipment_id"]));
					u["user_equipments"].Rows.Remove(u["user_equipments"].Find(Convert.ToInt64(unit["user_equipment_id"])));
				}
				u["user_units"].Rows.Remove(unit);
			}
			u.Set("fragment_soul_amount", u.Get("fragment_soul_amount") + fragments);
			u.Set("unit_amount", (long)u["user_units"].Rows.Count);
			return ApiResult.Ok(new JsonObject { ["gold_amount"] = u.Get("gold_amount"), ["user_unit_ids"] = LongArray(ids), ["user_equipment_ids"] = LongArray(equipment),
				["unit_amount"] = u.Get("unit_amount"), ["fragment_soul_amount"] = u.Get("fragment_soul_amount") });
		}

		/// <summary>PUT user_party_units: replaces the units of each party sent and sets the current party.</summary>
		static ApiResult SetParties(GameState s, User u, JsonObject b)
		{
			foreach (JsonNode party in b["user_parties"].AsArray()) {
				long partyId = (long)(double)party["user_party_id"];
				if (u["user_parties"].Find(partyId) == null) {
					return ApiResult.Fail(ErrorCodes.AE_NF_E, "no such party");
				}
				u["user_party_units"].Rows.RemoveAll(r => Convert.ToInt64(r["user_party_id"]) == partyId);
				long order = 1;
				foreach (long uid in Ids(party["user_unit_ids"])) {
					if (u["user_units"].Find(uid) == null) {
						return ApiResult.Fail(ErrorCodes.AE_NF_E, "no such unit");
					}
					s.Add(u, "user_party_units", "user_party_id", partyId, "user_unit_id", uid, "order_number", order++);
				}
				u["user_support_slot_units"].Rows.RemoveAll(r => Convert.ToInt64(r["user_party_id"]) == partyId);
				foreach (JsonNode slot in (party["user_support_slot_units"] ?? new JsonArray()).AsArray()) {
					if (slot["user_unit_id"] != null) {
						s.Add(u, "user_support_slot_units", "user_party_id", partyId, "user_unit_id", Ids(new JsonArray(slot["user_unit_id"].DeepClone()))[0],
							"slot_row_number", (long)(double)slot["slot_row_number"], "slot_column_number", (long)(double)slot["slot_column_number"]);
					}
				}
			}
			if (b["set_party_id"] != null) {
				u.Set("current_user_party_id", (long)(double)b["set_party_id"]);
			}
			return ApiResult.Ok(new JsonObject { ["user_parties"] = u["user_parties"].CsvAll(), ["user_party_units"] = u["user_party_units"].CsvAll(),
				["user_support_slot_units"] = u["user_support_slot_units"].CsvAll(), ["set_party_id"] = u.Get("current_user_party_id") });
		}

		/// <summary>A gacha draw: pays consume_amount_per_draw per draw in the gacha's currency, adds random units.</summary>
		static ApiResult Gacha(GameState s, User u, long gachaId, int count, bool tutorial)
		{
			Dictionary<string, string> g = s.Masters.Row("gachas", gachaId);
			if (g == null) {
				return ApiResult.Fail(ErrorCodes.AE_NF_E, "no such gacha");
			}
			// The period the client shows (DRDataGachaTable.DateStart and DateEnd): a beginner gacha also ends
			// hour_limit_from_finish_tutorial hours after the player's tutorial ended.
			DateTime now = DateTime.Now, end = g["end_at"] == "NULL" ? DateTime.MaxValue : Date(g["end_at"]);
			if (g["hour_limit_from_finish_tutorial"] != "NULL") {
				DateTime tutorialEnd = u.Row["tutorial_ended_at"] == null ? DateTime.MinValue : Date((string)u.Row["tutorial_ended_at"]);
				end = new[] { end, tutorialEnd.AddHours(long.Parse(g["hour_limit_from_finish_tutorial"])) }.Min();
			}
			if ((g["start_at"] != "NULL" && now < Date(g["start_at"])) || now >= end) {
				return ApiResult.Fail(ErrorCodes.AE_NF_OOP, "gacha out of its period");
			}
			if (!tutorial) {
				string currency = g["consume_type"] == "2" ? "magic_stone_amount" : g["consume_type"] == "6" ? "gold_amount" : "friend_point";
				Dictionary<string, object> ticket = u["user_tickets"].FindBy("ticket_id", g["ticket_id"]);
				if (g["type"] == "3" ? ticket == null || Convert.ToInt64(ticket["amount"]) < count : !Pay(u, currency, long.Parse(g["consume_amount_per_draw"]) * count)) {
					return ApiResult.Fail(ErrorCodes.AE_NE, "not enough currency");
				}
			}
			if (g["type"] == "3") {
				u["user_tickets"].FindBy("ticket_id", g["ticket_id"])["amount"] = Convert.ToInt64(u["user_tickets"].FindBy("ticket_id", g["ticket_id"])["amount"]) - count;
			}
			List<Dictionary<string, string>> units = s.Masters.Rows("units");
			List<long> drawn = new List<long>();
			Random random = new Random();
			for (int i = 0; i < count; i++) {
				drawn.Add(s.AddUnit(u, long.Parse(units[random.Next(units.Count)]["id"])));
			}
			Dictionary<string, object> ug = u["user_gachas"].FindBy("gacha_id", gachaId);
			if (ug == null) {
				s.Add(u, "user_gachas", "user_id", u.Id, "gacha_id", gachaId, "params", "{\"draw_count\":" + count + "}");
				ug = u["user_gachas"].FindBy("gacha_id", gachaId);
			} else {
				ug["params"] = "{\"draw_count\":" + (long.Parse(Regex.Match((string)ug["params"], @"\d+").Value) + count) + "}";
			}
			return ApiResult.Ok(new JsonObject {
				["users"] = u.Csv,
				["user_units"] = Csv(u["user_units"], drawn),
				["user_equipments"] = new JsonArray(),
				["user_tickets"] = g["type"] == "3" ? u["user_tickets"].Csv(u["user_tickets"].FindBy("ticket_id", g["ticket_id"])) : null,
				["user_unit_records"] = u["user_unit_records"].CsvAll(),
				["user_equipment_records"] = new JsonArray(),
				["user_presents"] = new JsonArray(),
				["last_drew_free_gacha_at"] = GameState.Now(),
				["user_gachas"] = u["user_gachas"].Csv(ug),
			});
		}

		/// <summary>A date as the masters and the users rows write it.</summary>
		internal static DateTime Date(string text)
		{
			return DateTime.ParseExact(text, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
		}

		/// <summary>POST quests/{id}/user_quests: spends stamina, picks the quest's first route and sends its wave enemies.</summary>
		static ApiResult QuestPrepare(GameState s, User u, long questId, JsonObject b)
		{
			Dictionary<string, string> q = s.Masters.Row("quests", questId);
			Dictionary<string, string> route = s.Masters.Rows("quest_routes").FirstOrDefault(r => r["quest_id"] == questId.ToString(CultureInfo.InvariantCulture));
			if (q == null || route == null) {
				return ApiResult.Fail(ErrorCodes.AE_NF_E, "no such quest");
			}
			if (!Pay(u, "stamina", long.Parse(q["consumption_stamina"]))) {
				return ApiResult.Fail(ErrorCodes.AE_NE, "not enough stamina");
			}
			List<string> waves = s.Masters.Rows("quest_routes_waves").Where(r => r["quest_route_id"] == route["id"]).Select(r => r["wave_id"]).ToList();
			string[] lines = s.Masters.Text("wave_enemies").Split('\n');
			List<Dictionary<string, string>> enemies = s.Masters.Rows("wave_enemies").Where(r => waves.Contains(r["wave_id"])).ToList();
			string waveText = lines[0] + "\n" + string.Join("\n", lines.Skip(1).Where((l, i) => waves.Contains(s.Masters.Rows("wave_enemies")[i]["wave_id"])));
			Dictionary<string, object> uq = u["user_quests"].FindBy("quest_id", questId);
			if (uq == null) {
				s.Add(u, "user_quests", "user_id", u.Id, "quest_id", questId, "clear_count", 0L, "best_record", 0L);
				uq = u["user_quests"].FindBy("quest_id", questId);
			}
			User helper = b["assist_user_id"] == null ? null : s.FindUser((long)(double)b["assist_user_id"]);
			if (helper != null && helper != u) {
				if (helper["user_friends"].FindBy("friend_user_id", u.Id) != null) {
					helper.AssistedByFriends++;
				} else {
					helper.AssistedByOthers++;
				}
			}
			long partyId = b["user_party_id"] == null ? u.Get("current_user_party_id") : (long)(double)b["user_party_id"];
			Dictionary<string, object> party = u["user_parties"].Find(partyId) ?? u["user_parties"].Rows[0];
			party["sortie_quest_id"] = questId;
			party["sortie_status"] = 0L;
			long history = s.NextId();
			s.Transactions["quest:" + history] = questId;
			JsonArray grid = new JsonArray();
			foreach (string w in waves) {
				grid.Add(new JsonObject { ["wave_id"] = long.Parse(w),
					["drop_enemies"] = new JsonArray(enemies.Where(e => e["wave_id"] == w).Select(e => (JsonNode)new JsonObject { ["drop"] = e["drop_unit"] != "0", ["wave_enemy_id"] = long.Parse(e["id"]), ["doping"] = "" }).ToArray()),
					["drop_equipments"] = new JsonArray(), ["drop_items"] = new JsonArray() });
			}
			Dictionary<string, object> record = u["user_unit_records"].Rows.FirstOrDefault();
			return ApiResult.Ok(new JsonObject {
				["user"] = u.Csv,
				["user_last_made_special_sally_at"] = null,
				["user_quest"] = u["user_quests"].Csv(uq),
				["user_unit_record"] = record == null ? null : u["user_unit_records"].Csv(record),
				["quest_route_id"] = long.Parse(route["id"]),
				["special_sally_type"] = null,
				["drop_enemy_grid"] = grid,
				["remain_sub_quest_amount"] = 0,
				["not_friend_users"] = s.NotFriendUsers(u),
				["user_quest_group"] = null,
				["already_acquired_point_friend_user_ids"] = new JsonArray(),
				["not_yet_acquired_point_friend_user_ids"] = s.FriendIds(u),
				["wave_enemies"] = waveText,
				["user_parties"] = u["user_parties"].Csv(party),
				["user_quest_history_id"] = history,
			});
		}

		/// <summary>
		/// PUT quests/{id}/user_quests: a cleared quest adds gold, experience to the party's units, the dropped units and the
		/// quest's first treasure the user lacks, answered with its group's row (made with the group's first treasure).
		/// </summary>
		internal static ApiResult QuestResult(GameState s, User u, long questId, JsonObject b)
		{
			long history = b["user_quest_history_id"] == null ? 0 : (long)(double)b["user_quest_history_id"];
			if (!s.Transactions.Remove("quest:" + history)) {
				return ApiResult.Fail(ErrorCodes.AE_NF_E, "no quest in progress");
			}
			bool cleared = b["cleared"] != null && (double)b["cleared"] != 0;
			Dictionary<string, object> uq = u["user_quests"].FindBy("quest_id", questId);
			List<long> changedUnits = new List<long>();
			List<long> dropped = new List<long>();
			Dictionary<string, object> treasure = null, group = null;
			foreach (Dictionary<string, object> party in u["user_parties"].Rows.Where(r => Convert.ToInt64(r["sortie_quest_id"]) == questId)) {
				party["sortie_status"] = null;
				party["sortie_quest_id"] = null;
				if (!cleared) {
					continue;
				}
				long exp = s.Masters.Rows("quest_routes_waves").Where(r => s.Masters.Row("quest_routes", long.Parse(r["quest_route_id"]))["quest_id"] == questId.ToString(CultureInfo.InvariantCulture))
					.Sum(r => long.Parse(s.Masters.Row("waves", long.Parse(r["wave_id"]))["exp"]));
				foreach (Dictionary<string, object> pu in u["user_party_units"].Rows.Where(r => Equals(r["user_party_id"], party["id"]))) {
					Dictionary<string, object> unit = u["user_units"].Find(Convert.ToInt64(pu["user_unit_id"]));
					unit["exp"] = Convert.ToInt64(unit["exp"]) + exp;
					changedUnits.Add(Convert.ToInt64(unit["id"]));
				}
				u.Set("exp", u.Get("exp") + exp);
			}
			if (cleared) {
				uq["clear_count"] = Convert.ToInt64(uq["clear_count"]) + 1;
				// A clear opens the quests that follow it.
				foreach (Dictionary<string, string> next in s.Masters.Rows("quests").Where(r => r["previous_quest_id"] == questId.ToString(CultureInfo.InvariantCulture))) {
					if (u["user_quests"].FindBy("quest_id", next["id"]) == null) {
						s.Add(u, "user_quests", "user_id", u.Id, "quest_id", long.Parse(next["id"]), "clear_count", 0L, "best_record", 0L);
					}
				}
				u.Set("gold_amount", u.Get("gold_amount") + (b["gold_amount"] == null ? 0 : (long)(double)b["gold_amount"]));
				foreach (long weId in Ids(b["dropped_wave_enemy_ids"])) {
					Dictionary<string, string> we = s.Masters.Row("wave_enemies", weId);
					if (we != null && we["drop_unit"] != "0") {
						dropped.Add(s.AddUnit(u, long.Parse(we["drop_unit"])));
					}
				}
				Dictionary<string, string> qt = s.Masters.Rows("quest_treasures").FirstOrDefault(r => r["quest_id"] == questId.ToString(CultureInfo.InvariantCulture) && u["user_treasures"].FindBy("treasure_id", r["treasure_id"]) == null);
				if (qt != null) {
					treasure = u["user_treasures"].Find(s.Add(u, "user_treasures", "user_id", u.Id, "treasure_id", long.Parse(qt["treasure_id"]), "amount", 1L));
					string groupId = s.Masters.Row("treasures", long.Parse(qt["treasure_id"]))["treasure_group_id"];
					group = u["user_treasure_groups"].FindBy("treasure_group_id", groupId)
						?? u["user_treasure_groups"].Find(s.Add(u, "user_treasure_groups", "user_id", u.Id, "treasure_group_id", long.Parse(groupId), "reward_obtained", 0L));
				}
			}
			JsonObject d = new JsonObject {
				["user"] = u.Csv,
				["user_quest_group_special_point"] = null,
				["user_quests"] = u["user_quests"].CsvAll(),
				["user_units"] = Csv(u["user_units"], changedUnits.Concat(dropped)),
				["user_unit_records"] = u["user_unit_records"].CsvAll(),
				["user_equipments"] = new JsonArray(),
				["user_equipment_records"] = new JsonArray(),
				["user_treasure"] = treasure == null ? null : u["user_treasures"].Csv(treasure),
				["user_quest_reward_conditions"] = new JsonArray(),
				["new_user_parties"] = new JsonArray(),
				["new_user_party_units"] = new JsonArray(),
				["user_treasure_group"] = group == null ? null : u["user_treasure_groups"].Csv(group),
				["user_quest_groups"] = u["user_quest_groups"].CsvAll(),
				["new_user_support_slot_units"] = new JsonArray(),
				["not_cleared_daily_quest_ids"] = new JsonArray(),
				["cleared_daily_quest_ids"] = new JsonArray(),
				["drop_user_unit_ids"] = LongArray(dropped),
				["drop_user_equipment_ids"] = new JsonArray(),
				["drop_items"] = new JsonArray(),
				["user_battle_items"] = u["user_battle_items"].CsvAll(),
				["user_battle_item_materials"] = u["user_battle_item_materials"].CsvAll(),
				["user_battle_item_recipes"] = u["user_battle_item_recipes"].CsvAll(),
				["user_tickets"] = u["user_tickets"].CsvAll(),
				["quest_tip_ids"] = new JsonArray(),
				["yell_items_count"] = u["yell_items"].Rows.Count,
				["user_presents_count"] = u["user_presents"].Rows.Count,
				["user_collabo_serial_codes_count"] = 0,
			};
			return ApiResult.Ok(d);
		}
	}
}
