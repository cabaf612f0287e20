// Stand-in for the game server: the console program. Usage: GameServer PORT [DATA_DIR]
using System;
using System.IO;
using System.Threading;

namespace StandIns
{
	public static class Program
	{
		public static void Main(string[] args)
		{
			var server = new GameServer(args.Length > 1 ? args[1] : Path.Combine(AppContext.BaseDirectory, "data"));
			int port = server.Start(args.Length > 0 ? int.Parse(args[0]) : 0);
			Console.WriteLine("Game server stand-in on http://127.0.0.1:" + port + "/  (SUPERSTAR_SERVER_URL)");
			var quit = new ManualResetEvent(false);
			Console.CancelKeyPress += (s, e) => { e.Cancel = true; quit.Set(); };
			quit.WaitOne();
			server.Stop();
		}
	}
}
