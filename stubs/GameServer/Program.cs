// Part of the game server stand-in: the command (dotnet run --project stubs/GameServer), port from GAME_SERVER_PORT.
using System;
using System.Threading;

namespace GameServer
{
	/// <summary>Serves on 127.0.0.1:$GAME_SERVER_PORT (default 8085) until stopped.</summary>
	public static class Program
	{
		public static void Main(string[] args)
		{
			int port;
			if (!int.TryParse(Environment.GetEnvironmentVariable("GAME_SERVER_PORT"), out port)) {
				port = 8085;
			}
			using (Server server = Server.Start(port)) {
				Console.WriteLine("Game server stand-in on http://127.0.0.1:" + server.Port + "/ (https on the same port)");
				ManualResetEvent stop = new ManualResetEvent(false);
				Console.CancelKeyPress += (sender, e) => { e.Cancel = true; stop.Set(); };
				AppDomain.CurrentDomain.ProcessExit += (sender, e) => stop.Set();
				stop.WaitOne();
			}
		}
	}
}
