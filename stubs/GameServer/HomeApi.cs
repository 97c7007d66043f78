// Part of the game server stand-in: title, registration, tutorial, home, bonuses, presents and missions calls that Api.cs does not answer.
using System;
using System.Collections.Generic;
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
	}
}
