// Part of the game server stand-in: title, registration, tutorial, home, bonuses, presents and missions calls that Api.cs does not answer.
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
			}
			return null;
		}
	}
}
