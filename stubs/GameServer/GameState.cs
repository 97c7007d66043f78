// Part of the game server stand-in: the in-memory state (platform accounts, game users and their user_* rows).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;

namespace GameServer
{
	/// <summary>
	/// One user_* table of one user: its columns in the CREATE TABLE order and its rows.
	/// Rows go to the client as CSV of SQL literals, in that order (INSERT ... VALUES (csv)).
	/// </summary>
	public class Table
	{
		public readonly string[] Cols;
		public readonly List<Dictionary<string, object>> Rows = new List<Dictionary<string, object>>();

		public Table(string[] cols) { Cols = cols; }

		public Dictionary<string, object> Find(long id)
		{
			return Rows.FirstOrDefault(r => Convert.ToInt64(r["id"]) == id);
		}

		public Dictionary<string, object> FindBy(string col, object value)
		{
			return Rows.FirstOrDefault(r => Equals(Convert.ToString(r[col], CultureInfo.InvariantCulture), Convert.ToString(value, CultureInfo.InvariantCulture)));
		}

		public string Csv(Dictionary<string, object> row)
		{
			return string.Join(",", Cols.Select(c => Literal(row.ContainsKey(c) ? row[c] : null)));
		}

		public JsonArray CsvAll()
		{
			return new JsonArray(Rows.Select(r => (JsonNode)Csv(r)).ToArray());
		}

		static string Literal(object v)
		{
			if (v == null) {
				return "NULL";
			}
			if (v is string) {
				return "'" + ((string)v).Replace("'", "''") + "'";
			}
			return Convert.ToString(v, CultureInfo.InvariantCulture);
		}
	}

	/// <summary>A game user: the users row and every user_* table.</summary>
	public class User
	{
		public long Id;
		public string Uuid;
		public readonly Dictionary<string, Table> Tables = new Dictionary<string, Table>();
		/// <summary>Days logged in (total_login_count) and when the last of them was counted.</summary>
		public long LoginCount = 1;
		public DateTime LastLogin = DateTime.Now;
		/// <summary>Sorties that took this user as helper since its last GET user, by friends and by others.</summary>
		public long AssistedByFriends, AssistedByOthers;

		public Table this[string table] { get { return Tables[table]; } }

		public Dictionary<string, object> Row { get { return Tables["users"].Rows[0]; } }

		public long Get(string col) { return Convert.ToInt64(Row[col]); }

		public void Set(string col, object value) { Row[col] = value; }

		public string Csv { get { return Tables["users"].Csv(Row); } }
	}

	/// <summary>A platform (sign-in service) account.</summary>
	public class Account
	{
		public string UserId;
		public string Username;
		public string Password;
		public string Email;
		public string SessionKey;
		public string FacebookId;
	}

	/// <summary>
	/// Everything the stand-in keeps, in memory only: accounts, users, sessions and id counters.
	/// </summary>
	public class GameState
	{
		static readonly string[] TableColumns = {
			"users:id,accessed_at,app_version,blacklist,comment,current_user_party_id,device_id,exp,fragment_soul_amount,friend_amount,friend_pending_amount,friend_point,friend_point_complete_at,gold_amount,invite_code,level,level_limit,lobi_rec_enc_iv,lobi_rec_id,magic_coin_amount,magic_coin_feedback_count,magic_stone_amount,max_equipment_amount,max_friend_amount,max_sortie_number,max_stamina,max_unit_amount,max_yell_transmission_number,name,party_cost,platform_type,ring_amount,secret_code,secret_type,sortie_number_parts_amount,stamina,stamina_recovered_at,trademark,tutorial_ended_at,unit_amount,user_review_version,uuid,yell_addition_current_day",
			"user_battle_item_materials:id,user_id,battle_item_material_id,amount",
			"user_battle_item_recipes:id,user_id,battle_item_recipe_id,status",
			"user_battle_items:id,user_id,battle_item_id,amount",
			"user_equipment_records:id,user_id,equipment_id",
			"user_equipments:id,user_id,equipment_id,equipment_state,created_at",
			"user_fragment_soul_exchange_rewards:id,user_id,fragment_soul_exchange_reward_id,exchange_count,total_consume_fragment_soul",
			"user_friend_requests:id,user_id,requested_user_id,status,requested_at",
			"user_friends:id,user_id,friend_user_id,favorite,created_at",
			"user_gachas:id,user_id,gacha_id,params",
			"user_invites:id,user_id,invite_id,invite_count",
			"user_items:id,user_id,item_id,amount",
			"user_login_board_bonuses:id,user_id,login_board_id,current_number,received_at",
			"user_login_total_bonuses:id,user_id,login_total_bonus_id",
			"user_missions:id,user_id,mission_id,value,achieved_at",
			"user_options:id,user_id,option_id,value",
			"user_parties:id,user_id,order_number,sortie_quest_id,sortie_status,feedback_scheduled_time",
			"user_party_possessions:id,user_party_id,factor_type,reward_parent_type,reward_parent_id,reward_amount",
			"user_party_units:id,user_party_id,user_unit_id,order_number",
			"user_presents:id,user_id,parent_type,parent_id,amount,message,expired_at,created_at",
			"user_quest_group_special_points:id,quest_group_id,point,rewarded_point",
			"user_quest_groups:id,user_id,quest_group_id,clear,special_quest_point,entried_ranking_quest_id",
			"user_quest_reward_conditions:id,user_id,quest_id,quest_reward_condition_id,count",
			"user_quests:id,user_id,quest_id,clear_count,best_record",
			"user_ring_exchange_rewards:id,user_id,ring_exchange_reward_id,exchange_count,total_consume_ring",
			"user_shop_item_set_bonuses:id,shop_item_set_bonus_id,buy_count",
			"user_support_slot_units:id,user_party_id,user_unit_id,slot_row_number,slot_column_number",
			"user_tickets:id,user_id,ticket_id,amount",
			"user_treasure_groups:id,user_id,treasure_group_id,reward_obtained",
			"user_treasures:id,user_id,treasure_id,amount",
			"user_tutorials:id,user_id,progress",
			"user_unit_records:id,user_id,base_unit_id,status",
			"user_units:id,user_id,unit_id,level,exp,hp,attack,recovery_capacity,hp_plus,attack_plus,recovery_plus,skill_level,composition_exp,price,favorite,user_equipment_id,created_at",
			// Cheers received: presents of item 19 (a cheer), listed apart from the other presents.
			"yell_items:id,user_id,parent_type,parent_id,amount,message,expired_at,created_at",
		};

		public readonly Masters Masters;
		/// <summary>The resource server's files (a test may point it at another folder).</summary>
		public readonly ResourceFiles Resources = new ResourceFiles(System.IO.Path.Combine(AppContext.BaseDirectory, "CustomAssets"));
		public readonly List<Account> Accounts = new List<Account>();
		public readonly List<User> Users = new List<User>();
		readonly Dictionary<string, User> _sessions = new Dictionary<string, User>();
		/// <summary>Open transactions (shop exchanges, stone purchases) by id: what they are for.</summary>
		public readonly Dictionary<string, long> Transactions = new Dictionary<string, long>();
		/// <summary>Ids start above those of the client's bundled tutorial rows (the starters 1001, 2001, 3001 the server keeps too).</summary>
		long _nextId = 10000;

		public GameState(Masters masters)
		{
			Masters = masters;
			// Someone for the friend and helper jobs: a user that has finished the tutorial.
			User other = CreateUser("npc-helper", "Helper");
			other["user_tutorials"].Rows[0]["progress"] = 5;
			other.Set("tutorial_ended_at", Now());
		}

		public static string Now()
		{
			return DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
		}

		public long NextId() { return _nextId++; }

		public static string RandomHex(int bytes)
		{
			return Convert.ToHexString(RandomNumberGenerator.GetBytes(bytes)).ToLowerInvariant();
		}

		// --- Users ---------------------------------------------------------------------------

		public User FindUser(long id) { return Users.FirstOrDefault(u => u.Id == id); }

		/// <summary>The user that POST login gave this ssid, or null.</summary>
		public User BySession(string ssid)
		{
			User u;
			return ssid != null && _sessions.TryGetValue(ssid, out u) ? u : null;
		}

		/// <summary>POST login: the user of this uuid (made on its first login), and a new ssid for it.</summary>
		public string Login(string uuid, out User user)
		{
			user = Users.FirstOrDefault(u => u.Uuid == uuid) ?? CreateUser(uuid, "Player");
			user.Set("accessed_at", Now());
			user.Set("secret_code", RandomHex(4));
			string ssid = RandomHex(16);
			_sessions[ssid] = user;
			return ssid;
		}

		/// <summary>A new user: currency, two units (one in party 1), one equipment, tutorial not started.</summary>
		public User CreateUser(string uuid, string name)
		{
			User u = new User { Id = NextId(), Uuid = uuid };
			foreach (string spec in TableColumns) {
				int c = spec.IndexOf(':');
				u.Tables[spec.Substring(0, c)] = new Table(spec.Substring(c + 1).Split(','));
			}
			string now = Now();
			Dictionary<string, object> row = new Dictionary<string, object>();
			foreach (string col in u["users"].Cols) {
				row[col] = 0L;
			}
			row["id"] = u.Id;
			row["uuid"] = uuid;
			row["name"] = name;
			row["comment"] = "";
			row["device_id"] = "";
			row["app_version"] = "1.0.0";
			row["invite_code"] = "INV" + u.Id.ToString("D6", CultureInfo.InvariantCulture);
			row["level"] = 1L;
			row["level_limit"] = 100L;
			row["gold_amount"] = 10000L;
			row["magic_stone_amount"] = 30L;
			row["friend_point"] = 1000L;
			row["stamina"] = 50L;
			row["max_stamina"] = 50L;
			row["max_unit_amount"] = 100L;
			row["max_equipment_amount"] = 100L;
			row["max_friend_amount"] = 30L;
			row["max_sortie_number"] = 1L;
			row["max_yell_transmission_number"] = 5L;
			row["party_cost"] = 50L;
			row["platform_type"] = "android";
			row["secret_code"] = RandomHex(4);
			row["lobi_rec_enc_iv"] = null;
			row["lobi_rec_id"] = null;
			row["friend_point_complete_at"] = null;
			row["tutorial_ended_at"] = null;
			row["stamina_recovered_at"] = now;
			row["accessed_at"] = now;
			u["users"].Rows.Add(row);
			Users.Add(u);

			// A user's first party is id 1, as the tutorial's bundled party (TutorialDatas/1/user_parties) takes its place.
			long party = 1;
			u["user_parties"].Rows.Add(new Dictionary<string, object> { ["id"] = party, ["user_id"] = u.Id, ["order_number"] = 1L, ["sortie_quest_id"] = null, ["sortie_status"] = null, ["feedback_scheduled_time"] = null });
			u.Set("current_user_party_id", party);
			long equipment = AddEquipment(u, 1);
			long first = AddUnit(u, 1001);
			AddUnit(u, 1002);
			u["user_units"].Find(first)["user_equipment_id"] = equipment;
			u["user_equipments"].Find(equipment)["equipment_state"] = 1L;
			Add(u, "user_party_units", "user_party_id", party, "user_unit_id", first, "order_number", 1L);
			Add(u, "user_tutorials", "user_id", u.Id, "progress", 0L);
			foreach (Dictionary<string, string> option in Masters.Rows("options")) {
				Add(u, "user_options", "user_id", u.Id, "option_id", long.Parse(option["id"]), "value", 1L);
			}
			Add(u, "user_login_board_bonuses", "user_id", u.Id, "login_board_id", 1L, "current_number", 1L, "received_at", now);
			Add(u, "user_login_total_bonuses", "user_id", u.Id, "login_total_bonus_id", 1L);
			AddPresent(u, 1001, 5, 1000, "Welcome gift");
			// Quests with no previous quest are open from the start (a user_quests row, not cleared).
			foreach (Dictionary<string, string> q in Masters.Rows("quests").Where(r => r["previous_quest_id"] == "NULL")) {
				Add(u, "user_quests", "user_id", u.Id, "quest_id", long.Parse(q["id"]), "clear_count", 0L, "best_record", 0L);
				if (u["user_quest_groups"].FindBy("quest_group_id", q["quest_group_id"]) == null) {
					Add(u, "user_quest_groups", "user_id", u.Id, "quest_group_id", long.Parse(q["quest_group_id"]), "clear", 0L, "special_quest_point", 0L, "entried_ranking_quest_id", null);
				}
			}
			return u;
		}

		/// <summary>Adds a row (column, value pairs) to a user table and returns its new id.</summary>
		public long Add(User u, string table, params object[] pairs)
		{
			long id = NextId();
			Dictionary<string, object> row = new Dictionary<string, object> { ["id"] = id };
			for (int i = 0; i < pairs.Length; i += 2) {
				row[(string)pairs[i]] = pairs[i + 1];
			}
			u[table].Rows.Add(row);
			return id;
		}

		/// <summary>A unit of the master units row at level 1, and its encyclopedia record.</summary>
		public long AddUnit(User u, long unitId)
		{
			Dictionary<string, string> m = Masters.Row("units", unitId);
			long id = Add(u, "user_units", "user_id", u.Id, "unit_id", unitId, "level", 1L, "exp", 0L,
				"hp", long.Parse(m["hp"]), "attack", long.Parse(m["attack"]), "recovery_capacity", long.Parse(m["recovery_capacity"]),
				"hp_plus", 0L, "attack_plus", 0L, "recovery_plus", 0L, "skill_level", 1L, "composition_exp", long.Parse(m["composition_exp"]),
				"price", long.Parse(m["price"]), "favorite", 0L, "user_equipment_id", null, "created_at", Now());
			long baseUnit = long.Parse(m["base_unit_id"]);
			if (u["user_unit_records"].FindBy("base_unit_id", baseUnit) == null) {
				Add(u, "user_unit_records", "user_id", u.Id, "base_unit_id", baseUnit, "status", 2L);
			}
			u.Set("unit_amount", (long)u["user_units"].Rows.Count);
			return id;
		}

		public long AddEquipment(User u, long equipmentId)
		{
			if (u["user_equipment_records"].FindBy("equipment_id", equipmentId) == null) {
				Add(u, "user_equipment_records", "user_id", u.Id, "equipment_id", equipmentId);
			}
			return Add(u, "user_equipments", "user_id", u.Id, "equipment_id", equipmentId, "equipment_state", 0L, "created_at", Now());
		}

		/// <summary>A present in the box (or, given yell_items, a cheer); parent_type as the client's ERewardType (1001 item, 1002 unit, 1003 ticket, 1006 equipment).</summary>
		public long AddPresent(User u, long parentType, long parentId, long amount, string message, string table = "user_presents")
		{
			return Add(u, table, "user_id", u.Id, "parent_type", parentType, "parent_id", parentId, "amount", amount,
				"message", message, "expired_at", "2099-12-31 23:59:59", "created_at", Now());
		}

		/// <summary>Adds to the amount row of an item/ticket/battle item table, making it when missing.</summary>
		public void AddAmount(User u, string table, string keyCol, long key, long amount)
		{
			Dictionary<string, object> row = u[table].FindBy(keyCol, key);
			if (row == null) {
				Add(u, table, "user_id", u.Id, keyCol, key, "amount", amount);
			} else {
				row["amount"] = Convert.ToInt64(row["amount"]) + amount;
			}
		}

		/// <summary>Grants one reward (ERewardType; items 5 gold, 6 friend points, 7 magic stones are currencies) to the user directly.</summary>
		public void Grant(User u, long parentType, long parentId, long amount)
		{
			string currency = parentId == 5 ? "gold_amount" : parentId == 6 ? "friend_point" : parentId == 7 ? "magic_stone_amount" : null;
			switch (parentType) {
			case 1001: if (currency != null) { u.Set(currency, u.Get(currency) + amount); } else { AddAmount(u, "user_items", "item_id", parentId, amount); } break;
			case 1002: for (int i = 0; i < amount; i++) { AddUnit(u, parentId); } break;
			case 1003: AddAmount(u, "user_tickets", "ticket_id", parentId, amount); break;
			case 1006: for (int i = 0; i < amount; i++) { AddEquipment(u, parentId); } break;
			}
		}

		// --- Replies shared by several calls ------------------------------------------------------

		/// <summary>The user's leader unit row (first unit of the current party).</summary>
		public string LeaderUnit(User u)
		{
			Dictionary<string, object> pu = u["user_party_units"].Rows.FirstOrDefault(r => Convert.ToInt64(r["user_party_id"]) == u.Get("current_user_party_id"));
			Dictionary<string, object> unit = pu != null ? u["user_units"].Find(Convert.ToInt64(pu["user_unit_id"])) : u["user_units"].Rows.FirstOrDefault();
			return unit == null ? null : u["user_units"].Csv(unit);
		}

		public string LeaderEquipment(User u)
		{
			Dictionary<string, object> pu = u["user_party_units"].Rows.FirstOrDefault();
			Dictionary<string, object> unit = pu != null ? u["user_units"].Find(Convert.ToInt64(pu["user_unit_id"])) : null;
			object eq = unit != null ? unit["user_equipment_id"] : null;
			Dictionary<string, object> row = eq != null ? u["user_equipments"].Find(Convert.ToInt64(eq)) : null;
			return row == null ? null : u["user_equipments"].Csv(row);
		}

		/// <summary>Users who are not friends of u, as not_friend_users[] lists them.</summary>
		public JsonArray NotFriendUsers(User u)
		{
			JsonArray list = new JsonArray();
			foreach (User o in Users.Where(o => o != u && u["user_friends"].FindBy("friend_user_id", o.Id) == null)) {
				list.Add(new JsonObject { ["user"] = o.Csv, ["leader_unit"] = LeaderUnit(o), ["user_equipment"] = LeaderEquipment(o), ["already_acquired_point"] = 0 });
			}
			return list;
		}

		public JsonArray FriendIds(User u)
		{
			return new JsonArray(u["user_friends"].Rows.Select(r => (JsonNode)Convert.ToInt64(r["friend_user_id"])).ToArray());
		}

		/// <summary>The plain JSON of jalmevio_shop/index: result.shop_items[] and result.shop_item_sets[].</summary>
		public JsonObject ShopIndex()
		{
			JsonArray items = new JsonArray();
			foreach (Dictionary<string, string> r in Masters.Rows("shop_items")) {
				items.Add(new JsonObject { ["id"] = long.Parse(r["id"]), ["shop_id"] = long.Parse(r["shop_id"]), ["platform_type"] = r["platform_type"],
					["name"] = r["name"], ["consume_type"] = long.Parse(r["consume_type"]), ["consume_amount"] = long.Parse(r["consume_amount"]), ["product_id"] = r["product_id"] });
			}
			JsonArray sets = new JsonArray();
			foreach (Dictionary<string, string> r in Masters.Rows("shop_item_sets")) {
				sets.Add(new JsonObject { ["id"] = long.Parse(r["id"]), ["shop_item_id"] = long.Parse(r["shop_item_id"]), ["item_id"] = long.Parse(r["item_id"]), ["amount"] = long.Parse(r["amount"]) });
			}
			return new JsonObject { ["result"] = new JsonObject { ["shop_items"] = items, ["shop_item_sets"] = sets } };
		}
	}
}
