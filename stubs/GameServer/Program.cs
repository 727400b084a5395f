// Stands in for the game's server: the program's start. Reads the command line, loads the state (the state file
// when it exists, else the seed) and serves on 127.0.0.1 until stopped.
//   dotnet run --project stubs/GameServer -- --port 5080 [--seed file] [--state file]
using System;
using System.IO;

namespace GameServer
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			int port = 5080;
			string seed = null;
			string state = null;
			for (int i = 0; i < args.Length; i++)
			{
				string value = i + 1 < args.Length ? args[i + 1] : null;
				switch (args[i])
				{
				case "--port":
					if (value == null || !int.TryParse(value, out port) || port <= 0 || port > 65535)
					{
						return Program.Usage("--port needs a port number");
					}
					i++;
					break;
				case "--seed":
					if (value == null)
					{
						return Program.Usage("--seed needs a file");
					}
					seed = value;
					i++;
					break;
				case "--state":
					if (value == null)
					{
						return Program.Usage("--state needs a file");
					}
					state = value;
					i++;
					break;
				default:
					return Program.Usage("unknown argument " + args[i]);
				}
			}
			if (seed == null)
			{
				seed = Path.Combine(AppContext.BaseDirectory, "seed.json");
			}

			GameState gameState;
			try
			{
				gameState = GameState.Load(seed, state);
			}
			catch (Exception e)
			{
				Console.Error.WriteLine("game server: cannot load the state: " + e.Message);
				return 1;
			}

			Server server = new Server(gameState, port);
			try
			{
				server.Start();
			}
			catch (Exception e)
			{
				Console.Error.WriteLine("game server: cannot listen on 127.0.0.1:" + port + ": " + e.Message);
				return 1;
			}
			Console.WriteLine("game server: listening on http://127.0.0.1:" + port + "/ (" + gameState.Source + ")");
			Console.CancelKeyPress += (object sender, ConsoleCancelEventArgs e) =>
			{
				e.Cancel = true;
				server.Stop();
			};
			server.Run();
			return 0;
		}

		private static int Usage(string problem)
		{
			Console.Error.WriteLine("game server: " + problem);
			Console.Error.WriteLine("usage: GameServer --port <port> [--seed <file>] [--state <file>]");
			return 2;
		}
	}
}
