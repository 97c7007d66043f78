// Part of the game server stand-in: friend list, invite, option, profile, migration and debug tool calls that Api.cs does not answer.
using System.Text.Json.Nodes;

namespace GameServer
{
	/// <summary>
	/// Friend list, invite, option, profile, migration and debug tool calls; null when the call is not one of them.
	/// </summary>
	public static class SocialApi
	{
		public static ApiResult Call(GameState s, User u, string key, string path, long id, JsonObject b)
		{
			switch (key) {
			}
			return null;
		}
	}
}
