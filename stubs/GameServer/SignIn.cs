// Part of the game server stand-in: the platform sign-in service (/api/account/..., /system/status, payments refused).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	/// <summary>
	/// The sign-in service the GARVONO SDK posts forms to. Replies are plain JSON: {"data": ...} on
	/// success, {"error": {"code", "message"}} otherwise. Payments are never verified, so they fail.
	/// </summary>
	public static class SignIn
	{
		public static Reply Handle(GameState s, Request req)
		{
			Dictionary<string, string> f = req.Form();
			lock (s) {
				switch (req.Path) {
				case "/system/status":
					return Reply.Text("\"OK\"");
				case "/api/account/login": {
					Account a = s.Accounts.FirstOrDefault(x => x.Username == Field(f, "username") && x.Password == Field(f, "password"));
					return a == null ? Error("101", "wrong username or password") : Session(a);
				}
				case "/api/account/requestGuestAccount": {
					Account a = Create(s, "guest" + GameState.RandomHex(4), GameState.RandomHex(8), "");
					return Data(new JsonObject { ["username"] = a.Username, ["password"] = a.Password });
				}
				case "/api/account/register_v2": {
					if (Field(f, "username") == "" || s.Accounts.Any(x => x.Username == Field(f, "username"))) {
						return Error("102", "username not available");
					}
					Create(s, Field(f, "username"), Field(f, "password"), Field(f, "email"));
					return Data(new JsonObject(), "registered");
				}
				case "/api/account/fb_connect": {
					Account a = s.Accounts.FirstOrDefault(x => x.FacebookId != null && x.FacebookId == Field(f, "fb_id"));
					if (a == null) {
						a = Create(s, "fb" + GameState.RandomHex(4), GameState.RandomHex(8), "");
						a.FacebookId = Field(f, "fb_id");
					}
					return Session(a);
				}
				case "/api/account/logout":
				case "/api/account":
				case "/api/account/requestTieAccount": {
					Account a = s.Accounts.FirstOrDefault(x => x.UserId == Field(f, "user_id") && x.SessionKey == Field(f, "session_key"));
					if (a == null) {
						return Error("101", "not signed in");
					}
					if (req.Path == "/api/account/logout") {
						a.SessionKey = null;
						return Data(new JsonObject());
					}
					if (req.Path == "/api/account") {
						return Data(new JsonObject { ["user_id"] = a.UserId, ["username"] = a.Username, ["email"] = a.Email });
					}
					return Data(new JsonObject { ["tie_code"] = a.UserId + "-" + GameState.RandomHex(3) });
				}
				case "/api/account/tieAccount": {
					Account a = s.Accounts.FirstOrDefault(x => x.UserId == Field(f, "user_id") && x.SessionKey == Field(f, "session_key")
						&& Field(f, "tie_code").StartsWith(x.UserId + "-"));
					if (a == null || Field(f, "username") == "") {
						return Error("103", "cannot bind this account");
					}
					a.Username = Field(f, "username");
					a.Email = Field(f, "email");
					return Data(new JsonObject { ["username"] = a.Username, ["password"] = a.Password });
				}
				case "/api/packages":
					return Data(new JsonArray());
				case "/api/payment/transaction":
					return Data(new JsonObject());
				}
				if (req.Path.StartsWith("/api/payment/")) {
					return Error("201", "payment not verified");
				}
				return Reply.NotFound();
			}
		}

		static string Field(Dictionary<string, string> f, string name)
		{
			string v;
			return f.TryGetValue(name, out v) ? v : "";
		}

		static Account Create(GameState s, string username, string password, string email)
		{
			Account a = new Account { UserId = (100000 + s.Accounts.Count + 1).ToString(), Username = username, Password = password, Email = email };
			s.Accounts.Add(a);
			return a;
		}

		static Reply Session(Account a)
		{
			a.SessionKey = GameState.RandomHex(16);
			return Data(new JsonObject { ["user_id"] = a.UserId, ["session_key"] = a.SessionKey });
		}

		static Reply Data(JsonNode data, string message = "")
		{
			return Reply.Json(new JsonObject { ["data"] = data, ["message"] = message }.ToJsonString(Server.JsonOptions));
		}

		static Reply Error(string code, string message)
		{
			return Reply.Json(new JsonObject { ["error"] = new JsonObject { ["code"] = code, ["message"] = message } }.ToJsonString(Server.JsonOptions));
		}
	}
}
