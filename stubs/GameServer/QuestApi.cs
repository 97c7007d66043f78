// Part of the game server stand-in: quest, battle and battle item calls that Api.cs does not answer.
using System.Text.Json.Nodes;

namespace GameServer
{
	/// <summary>
	/// Quest, battle and battle item calls; null when the call is not one of them.
	/// </summary>
	public static class QuestApi
	{
		public static ApiResult Call(GameState s, User u, string key, string path, long id, JsonObject b)
		{
			switch (key) {
			}
			return null;
		}
	}
}
