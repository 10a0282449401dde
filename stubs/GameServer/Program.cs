// Start of the game's server stand-in: dotnet run -- [port] [--coupon CODE]... (port 8080 by default).
using System;
using System.Collections.Generic;
using System.Threading;

public static class GameServerProgram {
	public static int Main(string[] args) {
		int port = 8080;
		var coupons = new List<string>();
		for (int i = 0; i < args.Length; i++) {
			if (args[i] == "--coupon" && i + 1 < args.Length) {
				coupons.Add(args[++i]);
			} else if (!int.TryParse(args[i], out port)) {
				Console.Error.WriteLine("usage: GameServer [port] [--coupon CODE]...");
				return 2;
			}
		}
		var server = new GameServer();
		server.start(port, coupons);
		Console.WriteLine("GameServer on http://127.0.0.1:" + port + "/ with " + coupons.Count + " coupon(s); Ctrl+C stops it.");
		var quit = new ManualResetEvent(false);
		Console.CancelKeyPress += (s, e) => { e.Cancel = true; quit.Set(); };
		quit.WaitOne();
		server.stop();
		return 0;
	}
}
