// Part of the game server stand-in: unit, party, equipment, gacha, exchange and shop calls that Api.cs does not answer.
using System.Text.Json.Nodes;

namespace GameServer
{
	/// <summary>
	/// Unit, party, equipment, gacha, exchange and shop calls; null when the call is not one of them.
	/// </summary>
	public static class UnitsApi
	{
		public static ApiResult Call(GameState s, User u, string key, string path, long id, JsonObject b)
		{
			switch (key) {
			}
			return null;
		}
	}
}
