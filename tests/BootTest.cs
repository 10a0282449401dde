/*
 * Boots the main scene against a GameServer started on a free local port, or against a free port
 * with nothing listening, and checks the server clock, the language chosen from
 * CultureInfo.CurrentCulture and the scene that loads. The first test saves the culture and stops
 * the server in finally, so a failed assertion leaves neither behind for later tests.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The start builds the main scene; Main fetches the server time, picks the language and loads scene_intro.
public class BootTest : GameTest
{
	[Fact]
	public void boot_takes_server_time_chooses_language_and_loads_intro()
	{
		GameServer server = new GameServer();
		int port = GameServer.freePort();
		server.start(port, new string[0]);
		CultureInfo culture = CultureInfo.CurrentCulture;
		try
		{
			List<string> loaded = new List<string>();
			// The builder only records names, so the later assert shows exactly one scene load
			// over the whole run.
			SceneManager.sceneBuilder = (name, root) => loaded.Add(name);
			CultureInfo.CurrentCulture = new CultureInfo("zh-CN");
			MainScene.build("http://127.0.0.1:" + port + "/");
			Assert.Equal("CH", Localization.language);
			Assert.EndsWith("[CH]", Localization.Get("HEART_WANT_LINES"));

			waitFor(() => Main.serverTime.Length > 0);
			frames(1);
			DateTime first = DateTime.Parse(Main.serverTime);
			Assert.InRange((DateTime.Now - first).TotalSeconds, -2, 5);
			run(3f);
			// Exact equality means serverTime moved by run's three seconds and not by real time.
			Assert.Equal(first.AddSeconds(3), DateTime.Parse(Main.serverTime));
			Assert.Equal(new[] { "scene_intro" }, loaded);
			Assert.Equal("scene_intro", GameObject.FindGameObjectWithTag("SCENE").name);
			Assert.True(Day7ADLib.Instance.initialized);

			Engine.Reset();
			CultureInfo.CurrentCulture = new CultureInfo("ko-KR");
			MainScene.build("http://127.0.0.1:" + port + "/");
			// A Korean culture selects the TW table.
			Assert.Equal("TW", Localization.language);
			Assert.Equal("Saebom", Localization.Get("SAEBOM"));
		}
		finally
		{
			CultureInfo.CurrentCulture = culture;
			server.stop();
		}
	}

	[Fact]
	public void boot_without_server_starts_with_no_server_time()
	{
		// No server is started on this port, so serverTime stays empty while the intro still
		// loads.
		MainScene.build("http://127.0.0.1:" + GameServer.freePort() + "/");
		waitFor(() => GameObject.FindGameObjectWithTag("SCENE") != null);
		run(1f);
		Assert.Equal("", Main.serverTime);
		Assert.Equal("scene_intro", GameObject.FindGameObjectWithTag("SCENE").name);
	}
}
