// The start: builds the main scene and runs frames at real time (Awake, Start, Update, coroutines)
// until it is stopped. Usage: Player [serverUrl] [--seconds N]
using System;
using System.Diagnostics;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
	public static int Main(string[] args)
	{
		string serverUrl = "http://127.0.0.1:8080/";
		double seconds = double.MaxValue;
		for (int i = 0; i < args.Length; i++)
		{
			// Any other argument is the server URL; the last one wins.
			if (args[i] == "--seconds") seconds = double.Parse(args[++i]);
			else serverUrl = args[i];
		}

		SceneManager.sceneBuilder = (name, root) => Console.WriteLine(name + " loaded");
		global::Main main = MainScene.build(serverUrl);
		Console.WriteLine("language: " + Localization.language);

		bool stop = false;
		// Cancelling keeps the process alive, so the loop ends and Engine.quit still runs.
		Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop = true; };
		Stopwatch clock = Stopwatch.StartNew();
		double last = 0, lastPrint = -1;
		string firstTime = null;
		while (!stop && !UnityEngine.Application.quitRequested && clock.Elapsed.TotalSeconds < seconds)
		{
			Thread.Sleep(16);
			double now = clock.Elapsed.TotalSeconds;
			// Real time since the last frame, so game time keeps pace with the clock however long
			// Sleep takes.
			Engine.Step((float)(now - last));
			last = now;
			if (firstTime == null && global::Main.serverTime.Length > 0)
			{
				firstTime = global::Main.serverTime;
				Console.WriteLine("server time received: " + firstTime);
				lastPrint = now;
			}
			else if (firstTime != null && now - lastPrint >= 3)
			{
				Console.WriteLine("server time now: " + global::Main.serverTime);
				lastPrint = now;
			}
		}
		Engine.quit();
		if (firstTime == null) Console.WriteLine("no server time");
		return 0;
	}
}
