// Part of the game server stand-in: friends, friend requests, yells and user search.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	/// <summary>
	/// Friend calls. A request is one row kept in both users' user_friend_requests (status 1 = sent);
	/// a friendship is a user_friends row on each side.
	/// </summary>
	public static class Friends
	{
		public static ApiResult Call(GameState s, User u, string key, string path, long id, JsonObject b)
		{
			switch (key) {
			case "get user_searches/{}/by_invite_code": {
				User found = s.Users.FirstOrDefault(o => (string)o.Row["invite_code"] == path.Split('/')[1]);
				return found == null ? ApiResult.Fail(ErrorCodes.AE_U_NF, "no such user") : Search(s, found);
			}
			case "post user_friend_requests": {
				User to = s.FindUser((long)(double)b["id"]);
				if (to == null || to == u) {
					return ApiResult.Fail(to == null ? ErrorCodes.AE_U_NF : ErrorCodes.AE_UF_SR, "no such user");
				}
				long rid = s.Add(u, "user_friend_requests", "user_id", u.Id, "requested_user_id", to.Id, "status", 1L, "requested_at", GameState.Now());
				Dictionary<string, object> row = u["user_friend_requests"].Find(rid);
				to["user_friend_requests"].Rows.Add(new Dictionary<string, object>(row));
				Count(u, to);
				return ApiResult.Ok(new JsonObject { ["users"] = Users(u, to), ["user_friend_request"] = u["user_friend_requests"].Csv(row) });
			}
			case "put user_friend_requests/{}/accept":
			case "put user_friend_requests/{}/reject":
			case "put user_friend_requests/{}/cancel": {
				Dictionary<string, object> row = u["user_friend_requests"].Find(id);
				if (row == null) {
					return ApiResult.Fail(ErrorCodes.CAE_UF_RNF, "no such request");
				}
				User from = s.FindUser(Convert.ToInt64(row["user_id"])), to = s.FindUser(Convert.ToInt64(row["requested_user_id"]));
				from["user_friend_requests"].Rows.RemoveAll(r => Convert.ToInt64(r["id"]) == id);
				to["user_friend_requests"].Rows.RemoveAll(r => Convert.ToInt64(r["id"]) == id);
				string friend = null;
				if (key.EndsWith("accept")) {
					s.Add(from, "user_friends", "user_id", from.Id, "friend_user_id", to.Id, "favorite", 0L, "created_at", GameState.Now());
					long fid = s.Add(to, "user_friends", "user_id", to.Id, "friend_user_id", from.Id, "favorite", 0L, "created_at", GameState.Now());
					friend = to["user_friends"].Csv(to["user_friends"].Find(fid));
				}
				Count(from, to);
				JsonObject d = new JsonObject { ["users"] = Users(from, to), ["user_friend_request"] = id, ["user_friend"] = friend };
				if (key.EndsWith("accept")) {
					d["not_friend_users"] = s.NotFriendUsers(u);
					d["already_acquired_point_friend_user_ids"] = new JsonArray();
					d["not_yet_acquired_point_friend_user_ids"] = s.FriendIds(u);
				}
				return ApiResult.Ok(d, FriendsTop(s, u));
			}
			case "delete user_friends/{}": {
				User other = s.FindUser(id);
				if (other == null || u["user_friends"].FindBy("friend_user_id", id) == null) {
					return ApiResult.Fail(ErrorCodes.AE_UF_NF, "not a friend");
				}
				u["user_friends"].Rows.RemoveAll(r => Convert.ToInt64(r["friend_user_id"]) == id);
				other["user_friends"].Rows.RemoveAll(r => Convert.ToInt64(r["friend_user_id"]) == u.Id);
				Count(u, other);
				return ApiResult.Ok(new JsonObject { ["users"] = Users(u, other), ["user_friends"] = s.FriendIds(u), ["not_friend_users"] = s.NotFriendUsers(u),
					["already_acquired_point_friend_user_ids"] = new JsonArray(), ["not_yet_acquired_point_friend_user_ids"] = s.FriendIds(u) });
			}
			case "put user_friends/{}/favorite": {
				Dictionary<string, object> row = u["user_friends"].FindBy("friend_user_id", id) ?? u["user_friends"].Find(id);
				if (row == null) {
					return ApiResult.Fail(ErrorCodes.AE_UF_NF, "not a friend");
				}
				row["favorite"] = (bool)b["favorite"] ? 1L : 0L;
				return ApiResult.Ok(new JsonObject { ["id"] = Convert.ToInt64(row["id"]), ["favorite"] = (bool)b["favorite"] });
			}
			case "post user_friends/{}/yell": {
				// One cheer a friend a day, max_yell_transmission_number plus yell_addition_current_day a day.
				User other = s.FindUser(id);
				List<long> today = Yelled(u);
				if (other == null || u["user_friends"].FindBy("friend_user_id", id) == null) {
					return ApiResult.Fail(ErrorCodes.AE_UF_NF, "not a friend");
				}
				if (today.Contains(id)) {
					return ApiResult.Fail(ErrorCodes.CAE_ADT, "already cheered today");
				}
				if (today.Count >= u.Get("max_yell_transmission_number") + u.Get("yell_addition_current_day")) {
					return ApiResult.Fail(ErrorCodes.AE_L, "no cheers left today");
				}
				// The sender recovers the settings' stamina; the receiver gets a cheer in the present box.
				today.Add(id);
				u.Set("stamina", u.Get("stamina") + SocialApi.Setting(s, "sender_stamina_recovery_value"));
				s.AddPresent(other, 1001, 19, 1, (string)u.Row["name"], "yell_items");
				return ApiResult.Ok(new JsonObject { ["user"] = u.Csv, ["already_transmitted_yell_user_ids"] = YelledToday(u) });
			}
			}
			return null;
		}

		/// <summary>The friends each user cheered, by user and day.</summary>
		static readonly Dictionary<string, List<long>> s_yells = new Dictionary<string, List<long>>();

		static List<long> Yelled(User u)
		{
			string key = u.Id + " " + DateTime.Now.ToString("yyyy-MM-dd");
			if (!s_yells.ContainsKey(key)) {
				s_yells[key] = new List<long>();
			}
			return s_yells[key];
		}

		/// <summary>already_transmitted_yell_user_ids: every friend the user cheered today.</summary>
		public static JsonArray YelledToday(User u)
		{
			return new JsonArray(Yelled(u).Select(i => (JsonNode)i).ToArray());
		}

		/// <summary>The friends object the client syncs its friend list and its received requests from.</summary>
		static JsonObject FriendsTop(GameState s, User u)
		{
			JsonArray friends = new JsonArray(u["user_friends"].Rows.Select(r => {
				User f = s.FindUser(Convert.ToInt64(r["friend_user_id"]));
				return (JsonNode)new JsonObject { ["user"] = f.Csv, ["user_friend"] = u["user_friends"].Csv(r), ["leader_units"] = new JsonArray(s.LeaderUnit(f)) };
			}).ToArray());
			JsonArray pending = new JsonArray(u["user_friend_requests"].Rows.Where(r => Convert.ToInt64(r["requested_user_id"]) == u.Id).Select(r => {
				User f = s.FindUser(Convert.ToInt64(r["user_id"]));
				return (JsonNode)new JsonObject { ["user_friend_request"] = u["user_friend_requests"].Csv(r), ["user"] = f.Csv, ["leader_unit"] = s.LeaderUnit(f), ["user_equipment"] = s.LeaderEquipment(f) };
			}).ToArray());
			return new JsonObject { ["friends"] = new JsonObject { ["user_friends"] = friends, ["pending_user_friend_requests"] = pending } };
		}

		static ApiResult Search(GameState s, User found)
		{
			return ApiResult.Ok(new JsonObject { ["user"] = found.Csv, ["leader_unit"] = s.LeaderUnit(found), ["user_equipment"] = s.LeaderEquipment(found) });
		}

		/// <summary>friend_amount and friend_pending_amount kept on the users rows.</summary>
		static void Count(params User[] users)
		{
			foreach (User x in users) {
				x.Set("friend_amount", (long)x["user_friends"].Rows.Count);
				x.Set("friend_pending_amount", (long)x["user_friend_requests"].Rows.Count(r => Convert.ToInt64(r["requested_user_id"]) == x.Id));
			}
		}

		static JsonArray Users(params User[] users)
		{
			return new JsonArray(users.Select(x => (JsonNode)new JsonObject { ["id"] = x.Id, ["friend_amount"] = x.Get("friend_amount"), ["friend_pending_amount"] = x.Get("friend_pending_amount") }).ToArray());
		}
	}
}
