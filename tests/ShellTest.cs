/*
 * Builds the main scene as the game starts it and drives its shell: scene changes and the back
 * stack, the popup stack and its callbacks, and click forwarding to screens. It also covers the
 * title bar's social payouts, purchase and offerwall rewards, and sound and art lookups. boot()
 * gives a started Main, and notice() and dialog() attach popup dialogs whose buttons are routed to
 * the popup object. Hearts are read both through PlayerPrefsManager and through the title bar
 * label, and the tests expect the two to agree after each payout.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// The game's shell on the main scene the start builds: scenes, popups, clicks, title bar, purchases, sound and art.
public class ShellTest : GameTest
{
	static PlayerPrefsManager prefs { get { return MonoSingleton<PlayerPrefsManager>.Instance; } }

	static Main boot()
	{
		// The URL is a free local port on which this test starts no server.
		Main main = MainScene.build("http://127.0.0.1:" + GameServer.freePort() + "/");
		// One frame lets the scene's start code run.
		frames(1);
		return main;
	}

	/// <summary>
	/// Names of all objects tagged SCENE, joined with commas, so a single name means only that
	/// scene is loaded.
	/// </summary>
	static string scene() { return string.Join(",", GameObject.FindGameObjectsWithTag("SCENE").Select(g => g.name)); }

	/// <summary>The notice dialog with its one-button and two-button groups.</summary>
	protected static GameObject notice(Popup popup)
	{
		GameObject d = dialog(popup, "notice", "comment");
		button(d, "boxGroup/btnGroup/one/yes", popup.gameObject);
		button(d, "boxGroup/btnGroup/two/yes", popup.gameObject);
		button(d, "boxGroup/btnGroup/two/close", popup.gameObject);
		return d;
	}

	/// <summary>
	/// new hides the GameTest member of the same name. The path is read under boxGroup.
	/// </summary>
	static new string text(GameObject d, string path) { return d.transform.Find("boxGroup/" + path).GetComponent<UILabel>().text; }

	[Fact]
	public void scenes_load_later_stack_up_and_go_back()
	{
		Main main = boot();
		run(1f);
		GameObject note = notice(main.popup);
		Assert.Equal("scene_intro", scene());

		main.onNextScene(Main.SCENELIST.scene_home, true);
		frames(2);
		// The change is delayed behind the black cover: two frames in, the intro is still shown.
		Assert.True(main.gObjBlack.activeSelf);
		Assert.Equal("scene_intro", scene());
		run(1.5f);
		Assert.Equal("scene_home", scene());
		Assert.False(main.gObjBlack.activeSelf);
		Assert.True(main.titleBar.activeSelf);

		main.onNextScene(Main.SCENELIST.scene_diary, true);
		run(1.5f);
		Assert.Equal("scene_diary", scene());
		Assert.True(main.titleBar.activeSelf);

		// back closes the open popup only; the next back (Escape) returns home
		main.popup.OpenPopUP("notice", "x");
		main.onClickBackBtn();
		run(1.5f);
		Assert.False(note.activeSelf);
		Assert.Equal("scene_diary", scene());
		// Escape acts like the back button.
		Input.pressKey(KeyCode.Escape);
		run(1.5f);
		Assert.Equal("scene_home", scene());
		// scene_intro was never stacked: back stays home
		main.onClickBackBtn();
		run(1.5f);
		Assert.Equal("scene_home", scene());

		main.onNextScene(Main.SCENELIST.scene_story_map, true);
		run(1.5f);
		Assert.False(main.titleBar.activeSelf);
		main.onNextScene(Main.SCENELIST.scene_story, true);
		run(1.5f);
		// onFindScene goes straight to home and drops everything stacked above it.
		main.onFindScene(Main.SCENELIST.scene_home, true);
		run(1.5f);
		Assert.Equal("scene_home", scene());
		Assert.True(main.titleBar.activeSelf);
		// the stack above home was dropped: back stays home
		main.onClickBackBtn();
		run(1.5f);
		Assert.Equal("scene_home", scene());
		// Every load in order, including each return home.
		Assert.Equal(new[] { "scene_intro", "scene_home", "scene_diary", "scene_home", "scene_story_map", "scene_story", "scene_home" },
			UnityEngine.SceneManagement.SceneManager.loaded);
	}

	[Fact]
	public void popups_stack_and_answer_their_callbacks()
	{
		prefs.setPrefsGold(1200);
		Main main = boot();
		Popup popup = main.popup;
		GameObject note = notice(popup);
		GameObject heart = dialog(popup, "heart", "heart/txt");
		button(heart, "boxGroup/close", popup.gameObject);
		GameObject charm = dialog(popup, "charm", "charm/txt");
		GameObject card = dialog(popup, "card");
		child(card, "boxGroup/card");
		popup.gObjCards = new[] { new GameObject("card_1"), new GameObject("card_2") };
		GameObject time = dialog(popup, "timeEvent", "comment", "reward/Label");
		List<string> answers = new List<string>();

		// The trailing true picks the two-button group. The callback receives the answer and the
		// caller value, me.
		popup.OpenPopUP("notice", "Sure?", (ok, caller) => answers.Add("notice " + ok + " " + caller), "me", true);
		Assert.True(note.activeSelf);
		Assert.Equal("Sure?", text(note, "comment"));
		Assert.False(note.transform.Find("boxGroup/btnGroup/one").gameObject.activeSelf);
		Assert.True(note.transform.Find("boxGroup/btnGroup/two").gameObject.activeSelf);
		popup.OpenPopUP("heart", null, (ok, caller) => answers.Add("heart " + ok));
		Assert.Equal("1200", text(heart, "heart/txt"));

		// Closing the top dialog answers its callback with False and uncovers the notice below it.
		click(heart.transform.Find("boxGroup/close").gameObject);
		Assert.False(heart.activeSelf);
		Assert.True(note.activeSelf);
		click(note.transform.Find("boxGroup/btnGroup/two/yes").gameObject);
		Assert.False(note.activeSelf);
		Assert.Equal(new[] { "heart False", "notice True me" }, answers);

		// Opened with no text, the notice keeps its last comment and shows the one-button group.
		popup.OpenPopUP("notice");
		Assert.True(note.transform.Find("boxGroup/btnGroup/one").gameObject.activeSelf);
		Assert.Equal("Sure?", text(note, "comment"));
		popup.OpenPopUP("charm", null, null, 5);
		Assert.Equal("Charm +5", text(charm, "charm/txt"));
		popup.OpenPopUP("timeEvent", "100 hearts");
		Assert.Equal("100 hearts", text(time, "reward/Label"));
		Assert.Equal("You received 100 hearts from the time event.", text(time, "comment"));
		popup.OpenPopUP("card", null, null, 1);
		// Example: index 2 clones gObjCards[1] (card_2), and the earlier card_1 clone is removed,
		// leaving one child.
		popup.OpenPopUP("card", null, null, 2);
		frames(1);
		Transform cards = card.transform.Find("boxGroup/card");
		Assert.Equal(1, cards.childCount);
		Assert.Equal("card_2(Clone)", cards.GetChild(0).name);

		// An unknown name shows nothing and leaves checkGameobject null.
		popup.OpenPopUP("nothing");
		Assert.Equal(5, popup.popupStack.Count);
		Assert.Null(popup.checkGameobject);
	}

	class Screen : EventManager
	{
		/// <summary>
		/// Records each callback in order, so the test can compare whole sequences.
		/// </summary>
		public List<string> got = new List<string>();
		public override void OnCreate(GameObject gui) { got.Add("create " + gui.name); }
		public override void OnClick(GameObject gui) { got.Add("click " + gui.name); }
		public override void OnPress(GameObject gui) { got.Add("press " + gui.name); }
		public override void OnRelease(GameObject gui) { got.Add("release " + gui.name); }
	}

	[Fact]
	public void click_receiver_passes_clicks_to_its_screen()
	{
		Screen screen = new GameObject("screen").AddComponent<Screen>();
		GameObject b = button(screen.gameObject, "ok", screen.gameObject);
		frames(1);
		click(b);
		b.SendMessage("OnPress", true);
		b.SendMessage("OnPress", false);
		// With the receiver disabled, the last press is not passed on, so no second press is
		// recorded.
		b.GetComponent<ClickEventReceiver>().enabled = false;
		b.SendMessage("OnPress", true);
		Assert.Equal(new[] { "create ok", "click ok", "press ok", "release ok" }, screen.got);

		// without a Reciver it waits for the "GUI@" screen, then announces itself
		GameObject loose = new GameObject("loose");
		loose.AddComponent<ClickEventReceiver>();
		frames(3);
		// This click comes before any GUI@ object exists, so it is only logged.
		click(loose);
		Assert.Contains(UnityEngine.Debug.lines, l => l.Contains("Not Find Reciver:loose"));
		Screen gui = new GameObject("GUI@").AddComponent<Screen>();
		// Once GUI@ exists, the receiver announces itself with create and then passes the click
		// on.
		run(0.1f);
		click(loose);
		Assert.Equal(new[] { "create loose", "click loose" }, gui.got);

		// a tap (mouse button 0 released) shows the click particle at the camera's world point, unless clicks are off
		boot();
		// Example: the point is h/4 right of the centre and h/4 below it. The particle lands at
		// (0.5, -0.5, 0), so a quarter of the screen height maps to half a world unit.
		Vector3 point = new Vector3(UnityEngine.Screen.width / 2 + UnityEngine.Screen.height / 4, UnityEngine.Screen.height / 4, 0);
		// mBtnClickOff is static, so it is set back to false before the second tap.
		Main.mBtnClickOff = true;
		Input.releaseMouse(0, point);
		frames(1);
		Assert.Null(GameObject.Find("ClickParticle(Clone)"));
		Main.mBtnClickOff = false;
		Input.releaseMouse(0, point);
		frames(1);
		GameObject particle = GameObject.Find("ClickParticle(Clone)");
		Assert.True(particle != null && particle.activeSelf);
		Assert.Equal(new Vector3(0.5f, -0.5f, 0), particle.transform.position);
	}

	[Fact]
	public void title_bar_shows_hearts_and_pays_social_pages_once()
	{
		prefs.setPrefsGold(500);
		Main main = boot();
		GameObject bar = main.titleBar;
		TitleView title = bar.GetComponent<TitleView>();
		GameObject note = notice(main.popup);
		GameObject heart = dialog(main.popup, "heart", "heart/txt");
		// With language CH the event buttons stay hidden; with TW all of them show.
		Localization.language = "CH";
		bar.SetActive(true);
		Assert.Equal("500", title.goldTxt.text);
		Assert.All(title.mEventBtns, b => Assert.False(b.activeSelf));
		bar.SetActive(false);
		Localization.language = "TW";
		bar.SetActive(true);
		Assert.All(title.mEventBtns, b => Assert.True(b.activeSelf));
		Assert.True(title.gObjBack.activeSelf);

		click(button(bar, "facebook", bar));
		Assert.Equal(Localization.Get("TEXT1"), text(note, "comment"));
		click(note.transform.Find("boxGroup/btnGroup/two/yes").gameObject);
		// yes opens the page, and the heart payout waits for the return to the app.
		Assert.Equal("https://www.facebook.com/ExampleGameTW/", Assert.Single(UnityEngine.Application.openedUrls));
		click(button(bar, "youtube", bar));
		// Declining with close records gold_event_2, hides the second event button and pays
		// nothing.
		click(note.transform.Find("boxGroup/btnGroup/two/close").gameObject);
		Assert.True(prefs.getPrefsBoolean("gold_event_2"));
		Assert.False(title.mEventBtns[1].activeSelf);
		Assert.Equal(500, prefs.getPrefsGold());

		// Two pause-resume cycles: the first pays 300 (500 to 800), the second pays nothing.
		for (int i = 0; i < 2; i++)
		{
			Engine.pause(true);
			Engine.pause(false);
			run(0.5f);
			Assert.Equal(800, prefs.getPrefsGold());
			Assert.Equal("800", title.goldTxt.text);
		}
		Assert.True(note.activeSelf);
		Assert.Equal("[1a2e45]You got 300 hearts![-]", text(note, "comment"));
		Assert.False(title.mEventBtns[0].activeSelf);
		// After the payout only the accepted page's button 0 hides, and button 2 stays.
		Assert.True(title.mEventBtns[2].activeSelf);
		main.popup.ClosPopUP();

		click(button(bar, "heart", bar));
		Assert.True(heart.activeSelf);
		// back closes the heart dialog within a frame.
		click(button(bar, "back", bar));
		frames(1);
		Assert.False(heart.activeSelf);

		// mMagicTestFlag is static. With it set, re-enabling the bar hides its back button.
		MagicTest_Event.mMagicTestFlag = true;
		bar.SetActive(false);
		bar.SetActive(true);
		Assert.False(title.gObjBack.activeSelf);
	}

	static void buy(string id)
	{
		// Reports a completed purchase of the product directly, then lets one frame run.
		Day7InappManager.reportPurchaseForTest(Day7InappManager.getProduct(id));
		frames(1);
	}

	[Fact]
	public void purchases_and_offerwall_give_hearts()
	{
		Main main = boot();
		GameObject note = notice(main.popup);
		TitleView title = main.titleBar.GetComponent<TitleView>();
		int pack1 = 0, pack2 = 0, goldChanged = 0;
		main.OnBuyPakage = () => pack1++;
		main.OnBuyPakage2 = () => pack2++;
		main.OnGoldTextChange = () => goldChanged++;

		// Only starting a purchase gives nothing; hearts come once a purchase is reported.
		Singleton<Day7InappManager>.Instance.InappPurchase("g_heart_3000");
		frames(2);
		Assert.Equal(0, prefs.getPrefsGold());

		buy("g_heart_3000");
		Assert.Equal(3000, prefs.getPrefsGold());
		Assert.Equal("3000", title.goldTxt.text);
		Assert.False(prefs.getPrefsBoolean(prefs.AD_NOT_SHOW));
		// Example: g_heart_9900 adds 10000 (3000 to 13000) and turns ads off, which g_heart_3000
		// did not.
		buy("g_heart_9900");
		Assert.Equal(13000, prefs.getPrefsGold());
		Assert.True(prefs.getPrefsBoolean(prefs.AD_NOT_SHOW));
		Assert.True(Day7ADLib.Instance.adFree);
		// OnGoldTextChange fired once per heart purchase. The packages below call their own
		// callbacks and pay no hearts.
		Assert.Equal(2, goldChanged);

		buy("g_magic_package_9900");
		Assert.Equal((1, 0), (pack1, pack2));
		buy("g_magic_package_5500");
		Assert.Equal((1, 1), (pack1, pack2));
		Assert.Equal(2, goldChanged);
		Assert.Equal(13000, prefs.getPrefsGold());

		// Offerwall points pay one heart each: 70 points add 70 and show a notice.
		Day7OfferwallAds.reportOfferwallPointsForTest(70);
		Assert.Equal(13070, prefs.getPrefsGold());
		Assert.Equal("13070", title.goldTxt.text);
		Assert.True(note.activeSelf);
		Assert.Equal("[1a2e45]You got 70 hearts![-]", text(note, "comment"));
	}

	[Fact]
	public void sound_art_and_volumes()
	{
		Main main = boot();
		// Before any bundle is loaded, lookups return null.
		Assert.Null(main.findBackground("bg_room"));
		bundle(main, "sound", "assets/sound/bgm_myroom.mp3", "assets/sound/e_a.mp3", "assets/sound/e_b.mp3");
		bundle(main, "illust", "assets/illust/illust_date_1.png");
		bundle(main, "background", "assets/bg/bg_room.png");
		bundle(main, "minicut", "assets/minicut/minicut_3.png");
		bundle(main, "share", "assets/share/share_item_1.png");

		main.playBgm("bgm_myroom");
		AudioObject music = AudioController.GetCurrentMusic();
		Assert.Equal("bgm_myroom", music.audioID);
		AudioItem bgm = Assert.Single(AudioController.GetCategory("Bgm").AudioItems);
		Assert.Equal(AudioItem.LoopMode.LoopSubitem, bgm.Loop);
		// Playing the current track again keeps the same AudioObject playing.
		main.playBgm("bgm_myroom");
		Assert.Same(music, AudioController.GetCurrentMusic());
		Assert.True(music.IsPlaying());

		main.playEffect("e_a");
		main.playEffect("e_b");
		Assert.False(AudioController.IsPlaying("e_a"));
		Assert.True(AudioController.IsPlaying("e_b"));
		main.playSingleffect("e_a");
		main.playEffect("e_a");
		Assert.True(AudioController.IsPlaying("e_a"));
		Assert.False(AudioController.IsPlaying("e_b"));
		// Each effect is registered once, in the order first played, however often it is played.
		Assert.Equal(new[] { "e_a", "e_b" }, AudioController.GetCategory("Effect").AudioItems.Select(i => i.Name));
		Assert.Equal(AudioItem.LoopMode.DoNotLoop, AudioController.GetCategory("Effect").AudioItems[0].Loop);

		Assert.Equal("illust_date_1", main.getIllustSprite("illust_date_1").name);
		Assert.Equal("bg_room", main.findBackground("bg_room").name);
		Assert.Equal("minicut_3", main.findMinicut("minicut_3").name);
		Assert.Equal("share_item_1", main.findShareImg("share_item_1").name);
		Assert.Null(main.findBackground("bg_park"));
		Assert.Null(main.findMinicut("minicut_9"));
		Assert.Null(main.findAudioClip("bgm_date"));

		art("MagicStick/stick_1");
		ResourceManager res = MonoSingleton<ResourceManager>.Instance;
		Assert.Equal("stick_1", res.GetSpriteRes("MagicStick", "stick_1").name);
		Assert.Null(res.GetSpriteRes("MagicStick", "stick_2"));
		res.LoadAtles("MagicStick");
		Assert.Equal("stick_1", res.GetAtles("stick_1").name);
		// a folder of prefabs and images caches its prefabs
		System.IO.File.WriteAllText(System.IO.Path.Combine(Resources.root, "MagicStick", "Skill0.prefab"), "");
		res.Load("MagicStick");
		Assert.Equal("Skill0", res.Get("Skill0").name);

		SoundOption option = MonoSingleton<SoundOption>.Instance;
		// The volume setters apply at once. saveVolumeData stores them, and setVolume restores
		// them after the categories are reset to 1.
		option.bgmVolume(0.3f);
		option.effectVolume(0.6f);
		Assert.Equal(0.3f, AudioController.GetCategoryVolume("Bgm"));
		option.saveVolumeData();
		Assert.Equal(0.6f, prefs.getPrefsFloat(prefs.EFFECT_VOLUME));
		AudioController.SetCategoryVolume("Bgm", 1f);
		AudioController.SetCategoryVolume("Effect", 1f);
		SoundOption.setVolume();
		Assert.Equal(0.3f, AudioController.GetCategoryVolume("Bgm"));
		Assert.Equal(0.6f, AudioController.GetCategoryVolume("Effect"));
	}
}
