// Part of the game server stand-in: friend list, invite, option, profile, migration and debug tool calls that Api.cs does not answer.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	/// <summary>
	/// Friend list, invite, option, profile, migration and debug tool calls; null when the call is not one of them.
	/// The data-transfer registration (mail address, password, secret question and answer) is kept per user.
	/// </summary>
	public static class SocialApi
	{
		class Transfer
		{
			public string Mail, Password, Answer;
			public long Question;
		}

		static readonly Dictionary<User, Transfer> s_transfers = new Dictionary<User, Transfer>();

		public static ApiResult Call(GameState s, User u, string key, string path, long id, JsonObject b)
		{
			switch (key) {
			case "put user/exchanged_friend_point": {
				// Friend points bought with gold: friend_point_exchange_gold_rate gold per friend_point_exchange_rate points.
				long points = (long)(double)b["friend_point"];
				long gold = points / Setting(s, "friend_point_exchange_rate") * Setting(s, "friend_point_exchange_gold_rate");
				if (points <= 0 || u.Get("gold_amount") < gold) {
					return ApiResult.Fail(ErrorCodes.AE_NE, "not enough gold");
				}
				u.Set("gold_amount", u.Get("gold_amount") - gold);
				u.Set("friend_point", u.Get("friend_point") + points);
				return ApiResult.Ok(new JsonObject { ["users"] = u.Csv });
			}
			case "post user_invites": {
				// The inviter is the player with this invite code; a player registers one inviter, never themself.
				User inviter = s.Users.FirstOrDefault(o => (string)o.Row["invite_code"] == (string)b["invite_code"]);
				string refusal = inviter == null ? ErrorCodes.AE_UI_IUNF : inviter == u ? ErrorCodes.AE_UI_SI : u["user_invites"].Rows.Count > 0 ? ErrorCodes.AE_UI_AI : null;
				if (refusal != null) {
					return ApiResult.Fail(refusal, "inviter refused");
				}
				s.Add(u, "user_invites", "user_id", u.Id, "invite_id", inviter.Id, "invite_count", 1L);
				return ApiResult.Ok(new JsonObject { ["user"] = u.Csv, ["inviter_user"] = inviter.Csv, ["leader_unit"] = s.LeaderUnit(inviter),
					["user_equipment"] = s.LeaderEquipment(inviter), ["user_invites"] = u["user_invites"].CsvAll(), ["user_presents"] = new JsonArray() });
			}
			case "get user_transfer": {
				Transfer t;
				s_transfers.TryGetValue(u, out t);
				return ApiResult.Ok(new JsonObject { ["mail_address"] = t == null ? null : t.Mail, ["secret_question"] = t == null ? null : JsonValue.Create(t.Question) });
			}
			case "put user_transfer":
				s_transfers[u] = new Transfer { Mail = (string)b["mail_address"], Password = (string)b["password"], Question = (long)(double)b["secret_question"],
					Answer = (string)b["secret_question_value"] };
				return ApiResult.Nothing();
			case "put user/shifted": {
				// The registered account moves to the device that sent the uuid.
				KeyValuePair<User, Transfer> from = s_transfers.FirstOrDefault(p => p.Value.Mail == (string)b["mail_address"] && p.Value.Password == (string)b["password"]);
				if (from.Key == null) {
					return ApiResult.Fail(ErrorCodes.AE_U, "mail address or password does not match");
				}
				from.Key.Uuid = (string)b["uuid"];
				from.Key.Set("uuid", from.Key.Uuid);
				s_transfers.Remove(from.Key);
				return ApiResult.Nothing();
			}
			}
			return null;
		}

		internal static long Setting(GameState s, string name)
		{
			return long.Parse(s.Masters.Rows("settings").First(r => r["key"] == name)["value"]);
		}
	}
}
