// Part of the game server stand-in: title, registration, tutorial, home, bonuses, presents and missions calls that Api.cs does not answer.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	/// <summary>
	/// Title, registration, tutorial, home, bonuses, presents and missions calls; null when the call is not one of them.
	/// </summary>
	public static class HomeApi
	{
		public static ApiResult Call(GameState s, User u, string key, string path, long id, JsonObject b)
		{
			switch (key) {
			case "put user_treasure_groups/{}/completed": {
				// A group whose treasures the user all holds gives its reward set once, as presents.
				Dictionary<string, string> group = s.Masters.Row("treasure_groups", id);
				Dictionary<string, object> done = u["user_treasure_groups"].FindBy("treasure_group_id", id);
				if (group == null || (done != null && Convert.ToInt64(done["reward_obtained"]) != 0)
					|| s.Masters.Rows("treasures").Any(t => t["treasure_group_id"] == group["id"] && u["user_treasures"].FindBy("treasure_id", t["id"]) == null)) {
					return ApiResult.Fail(ErrorCodes.AE_NF_E, "treasure group not complete");
				}
				if (done == null) {
					done = u["user_treasure_groups"].Find(s.Add(u, "user_treasure_groups", "user_id", u.Id, "treasure_group_id", id, "reward_obtained", 0L));
				}
				done["reward_obtained"] = 1L;
				JsonArray presents = new JsonArray();
				foreach (Dictionary<string, string> r in s.Masters.Rows("rewards").Where(r => r["reward_set_id"] == group["reward_set_id"])) {
					long pid = s.AddPresent(u, long.Parse(r["parent_type"]), long.Parse(r["parent_id"]), long.Parse(r["amount"]), group["name"]);
					presents.Add(u["user_presents"].Csv(u["user_presents"].Find(pid)));
				}
				return ApiResult.Ok(new JsonObject { ["user_presents"] = presents, ["user"] = u.Csv });
			}
			}
			return null;
		}

		/// <summary>
		/// The first GET user of a game day (days turn at the start hour of the active login board, the hour the client's
		/// date change check uses): the board moves on a day and grants that day's reward set, the total login count goes
		/// up and grants the total bonus whose play_day_count it reaches. The reply's fields say which, and how often the
		/// user was taken as helper since the last GET user (the friend points for it are granted).
		/// </summary>
		public static JsonObject DailyLogin(GameState s, User u)
		{
			DateTime now = DateTime.Now;
			Dictionary<string, string> board = s.Masters.Rows("login_boards").FirstOrDefault(r => Api.Date(r["start_at"]) <= now && now < Api.Date(r["end_at"]));
			int hour = board == null ? 0 : Api.Date(board["start_at"]).Hour;
			bool boardBonus = false, totalBonus = false;
			if (board != null) {
				Dictionary<string, object> row = u["user_login_board_bonuses"].FindBy("login_board_id", board["id"]);
				long next = row == null ? 1 : Convert.ToInt64(row["current_number"]) + 1;
				Dictionary<string, string> bonus = s.Masters.Rows("login_board_bonuses").FirstOrDefault(r => r["login_board_id"] == board["id"] && r["number"] == next.ToString(CultureInfo.InvariantCulture));
				if (bonus != null && (row == null || Day(Api.Date((string)row["received_at"]), hour) < Day(now, hour))) {
					if (row == null) {
						row = u["user_login_board_bonuses"].Find(s.Add(u, "user_login_board_bonuses", "user_id", u.Id, "login_board_id", long.Parse(board["id"]), "current_number", 0L, "received_at", null));
					}
					row["current_number"] = next;
					row["received_at"] = GameState.Now();
					GrantSet(s, u, bonus["reward_set_id"]);
					boardBonus = true;
				}
			}
			if (Day(u.LastLogin, hour) < Day(now, hour)) {
				u.LastLogin = now;
				u.LoginCount++;
				Dictionary<string, string> total = s.Masters.Rows("login_total_bonuses").FirstOrDefault(r => r["play_day_count"] == u.LoginCount.ToString(CultureInfo.InvariantCulture));
				if (total != null && u["user_login_total_bonuses"].FindBy("login_total_bonus_id", total["id"]) == null) {
					s.Add(u, "user_login_total_bonuses", "user_id", u.Id, "login_total_bonus_id", long.Parse(total["id"]));
					GrantSet(s, u, total["reward_set_id"]);
					totalBonus = true;
				}
			}
			// The helper bonus: friend points for each sortie that took the user as helper, as the helper history shows them.
			u.Set("friend_point", u.Get("friend_point") + u.AssistedByFriends * SocialApi.Setting(s, "friend_point_by_assisted_friend")
				+ u.AssistedByOthers * SocialApi.Setting(s, "friend_point_by_assisted_without_friend"));
			JsonObject d = new JsonObject { ["login_board_bonus_receive"] = boardBonus, ["login_total_bonus_receive"] = totalBonus, ["total_login_count"] = u.LoginCount,
				["assist_count_friend_only"] = u.AssistedByFriends, ["assist_count_without_friend"] = u.AssistedByOthers };
			u.AssistedByFriends = u.AssistedByOthers = 0;
			return d;
		}

		/// <summary>The game day of a time: its date once the change hour is taken off.</summary>
		static DateTime Day(DateTime time, int hour)
		{
			return time.AddHours(-hour).Date;
		}

		static void GrantSet(GameState s, User u, string rewardSetId)
		{
			foreach (Dictionary<string, string> r in s.Masters.Rows("rewards").Where(r => r["reward_set_id"] == rewardSetId)) {
				s.Grant(u, long.Parse(r["parent_type"]), long.Parse(r["parent_id"]), long.Parse(r["amount"]));
			}
		}
	}
}
