// The game server stand-in: the console program. Port from args[0] (default 8790), data folder beside
// the program; runs until stdin closes or Ctrl-C. Stdin is read as a plain stream: Mono's Console.In
// and Console.CancelKeyPress would take over (and clear) the terminal.
using System;
using System.IO;
using System.Threading;

namespace Server
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			int port = args.Length > 0 ? int.Parse(args[0]) : 8790;
			string dataFolder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data");
			var stop = new ManualResetEvent(false);
			using (var server = new GameServer(port, dataFolder))
			{
				server.Log = Console.WriteLine;
				try
				{
					server.Start();
				}
				catch (Exception e)
				{
					Console.Error.WriteLine("server stand-in: cannot start on " + server.Url + ": " + e.Message);
					return 1;
				}
				Console.WriteLine("server stand-in: " + server.Url);
				var input = new Thread(() =>
				{
					using (var stdin = new StreamReader(Console.OpenStandardInput()))
					{
						while (stdin.ReadLine() != null)
						{
						}
					}
					stop.Set();
				});
				input.IsBackground = true;
				input.Start();
				stop.WaitOne();
			}
			return 0;
		}
	}
}
