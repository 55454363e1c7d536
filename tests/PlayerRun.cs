using System;
using System.Diagnostics;
using System.IO;

/// <summary>
/// The start (Player.exe) run as the README runs it: typed commands in, what it prints out. Each run has its
/// own home folder, so the player's data (PlayerPrefs, the downloaded DB) starts empty unless reused, hosts
/// the server stand-in on a free port and runs game time at the tests' speed.
/// </summary>
sealed class PlayerRun : IDisposable
{
	/// <summary>
	/// A new folder per run, so no run sees another run's prefs.
	/// </summary>
	public readonly string Home = Path.Combine(Path.GetTempPath(), "player-" + Guid.NewGuid().ToString("N"));

	public PlayerRun()
	{
		Directory.CreateDirectory(Home);
	}

	public string Run(string commands, string args = "", int timeoutSeconds = 120)
	{
		var dir = AppDomain.CurrentDomain.BaseDirectory;
		// Each run gets a port of its own unless a server is named.
		if (!args.Contains("--server")) args += " --port " + FreePort();
		if (!args.Contains("--speed")) args += " --speed " + Scene.Speed;
		var start = new ProcessStartInfo("mono", "\"" + Path.Combine(dir, "Player.exe") + "\" " + args)
		{
			UseShellExecute = false,
			RedirectStandardInput = true,
			RedirectStandardOutput = true,
			RedirectStandardError = true,
			WorkingDirectory = dir,
		};
		// The player's prefs and data land under Home.
		start.EnvironmentVariables["HOME"] = Home;
		using (var process = Process.Start(start))
		{
			// Stderr is drained from the start, so a full error pipe cannot stall the player while
			// input is written.
			var error = process.StandardError.ReadToEndAsync();
			process.StandardInput.Write(commands.Replace("\r", ""));
			// Closing input marks its end after the last command.
			process.StandardInput.Close();
			var output = process.StandardOutput.ReadToEndAsync();
			if (!process.WaitForExit(timeoutSeconds * 1000))
			{
				process.Kill();
				throw new TimeoutException("the player did not end:\n" + output.Result);
			}
			// Errors come after all the output rather than interleaved with it.
			return output.Result + error.Result;
		}
	}

	static int FreePort()
	{
		var listener = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
		listener.Start();
		var port = ((System.Net.IPEndPoint)listener.LocalEndpoint).Port;
		// The port is released again so the player can bind it.
		listener.Stop();
		return port;
	}

	public void Dispose()
	{
		Directory.Delete(Home, true);
	}
}
