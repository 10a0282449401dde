/*
 * Tests the game's magic test, charm check, endings, ending choice and diary by driving their
 * screens through the scene loader, clicks and game time, then checking labels, sprites,
 * positions, saved prefs and the current scene. boot installs a scene builder that builds and
 * wires each screen when its scene loads, so the fields for those screens hold usable values only
 * after go() has loaded that scene. Each test writes its prefs first, then calls boot, which lands
 * on the home scene. Only the ending-choice panel is built by hand under the scene root.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The magic test, the charm check, the endings, the ending choice and the diary.
public class EndingTest : GameTest
{
	Main main;
	Popup popup;
	GameObject yes, close;
	/// <summary>
	/// Reassigned each time the scene loads, so a second visit to the same scene replaces the
	/// screen the test holds.
	/// </summary>
	MagicTest_Event magic;
	Charm_Event charm;
	Ending_Event ending;
	Diary_Event diary;
	/// <summary>
	/// Looked up on each use rather than stored, so every read goes to the current instance.
	/// </summary>
	static PlayerPrefsManager prefs { get { return PlayerPrefsManager.Instance; } }

	// The main scene with the popup's dialogs; the screens are built when their scenes load; then the title and home.
	void boot()
	{
		// The screen stays inactive while components are added and fields wired, and is switched
		// on afterwards, so the scene's scripts start with every reference already set.
		SceneManager.sceneBuilder = (name, root) => {
			GameObject s = child(root, "screen");
			s.SetActive(false);
			// Any other scene name, such as the title or home, gets only an empty screen that is
			// switched on.
			if (name == "scene_magic_test") magic = buildMagic(s);
			else if (name == "scene_charm") charm = buildCharm(s);
			else if (name == "scene_ending") ending = buildEnding(s);
			else if (name == "scene_diary") diary = buildDiary(s);
			s.SetActive(true);
		};
		main = MainScene.build("http://127.0.0.1:" + GameServer.freePort() + "/");
		popup = main.popup;
		// Each of the three dialogs gets a "comment" and a "heart/txt" label; notice() reads the
		// notice dialog's comment.
		foreach (string d in new[] { "notice", "magicTest", "heart" }) dialog(popup, d, "comment", "heart/txt");
		// The yes and close buttons sit directly under the popup and report to it, so one click
		// closes or confirms whichever dialog is on top.
		yes = button(popup.gameObject, "yes", popup.gameObject);
		close = button(popup.gameObject, "close", popup.gameObject);
		// One frame runs before the first scene change so the main scene's own start-up has
		// happened.
		frames(1);
		// Title first, then home, so every test starts from the home scene.
		go(Main.SCENELIST.scene_intro_main);
		go(Main.SCENELIST.scene_home);
	}

	/// <summary>
	/// Two seconds of game time cover the scene change that the tests wait for before they read the
	/// new screen.
	/// </summary>
	void go(Main.SCENELIST scene) { main.onNextScene(scene, true); run(2f); }
	static string scene() { return GameObject.FindGameObjectWithTag("SCENE").name; }
	string notice() { return text(popup.notice, "boxGroup/comment"); }
	/// <summary>
	/// Uses activeSelf rather than the hierarchy state, so it reports a part's own flag even on a
	/// diary page that is hidden.
	/// </summary>
	static bool on(GameObject parent, string path) { return parent.transform.Find(path).gameObject.activeSelf; }

	// The cast as the dialog screens hold them: Saebom, Taro (his sprite on a child "Taro"), the men, the black panel.
	static void cast(MonoBehaviour s)
	{
		GameObject g = child(s.gameObject, "Saebom");
		fill(g.AddComponent<Saebom>());
		GameObject t = child(s.gameObject, "Taro");
		// The Taro component sits on an inner child while gObjTaro holds the outer object; the
		// ending test reads the inner one's position.
		fill(child(t, "Taro").AddComponent<Taro>());
		// The order fixes the indexes the screens use: 1 is Yeongjo (moved in the magic test) and
		// 3 is Jaeha (dressed in the hidden story).
		GameObject[] men = new[] { "Taerim", "Yeongjo", "Uha", "Jaeha" }.Select(n => child(s.gameObject, n, typeof(UISprite))).ToArray();
		foreach (GameObject m in men) { child(m, "face", typeof(UISprite)); child(m, "face_ani"); child(m, "body", typeof(UISprite)); }
		GameObject black = child(s.gameObject, "BlackBgPanel", typeof(UISprite));
		black.SetActive(false);
		// Looked up by name as public fields, so every screen passed here must declare all four,
		// or GetField returns null and SetValue throws. men is cast to object so the conditional's
		// branches share one type.
		foreach (string f in new[] { "gObjSaebom", "gObjTaro", "gObjMens", "gObjBlackBg" })
			s.GetType().GetField(f).SetValue(s, f == "gObjSaebom" ? g : f == "gObjTaro" ? t : f == "gObjMens" ? (object)men : black);
	}

	static MagicTest_Event buildMagic(GameObject s)
	{
		MagicTest_Event m = s.AddComponent<MagicTest_Event>();
		cast(m);
		m.gObjGiveUp = button(s, "give_up", s);
		m.gObjReady = button(s, "ready", s);
		// Not stored in a field; the test finds it by name with at(magic, "next").
		button(s, "next", s);
		// Runs last so only fields still null get generated children; the give-up and ready
		// buttons set above are kept.
		fill(m);
		return m;
	}

	static Charm_Event buildCharm(GameObject s)
	{
		Charm_Event c = s.AddComponent<Charm_Event>();
		// Three bars and three balloons, one per man, in the order the charm test checks them.
		c.uSliderCharmBars = Enumerable.Range(0, 3).Select(i => child(s, "bar" + i, typeof(UISlider)).GetComponent<UISlider>()).ToArray();
		c.uSpriteBallons = Enumerable.Range(0, 3).Select(i => child(s, "balloon" + i, typeof(UISprite)).GetComponent<UISprite>()).ToArray();
		button(s, "buy_heart", s);
		button(s, "buy_cloths", s);
		fill(c);
		return c;
	}

	static Ending_Event buildEnding(GameObject s)
	{
		Ending_Event e = s.AddComponent<Ending_Event>();
		cast(e);
		e.gObjTitleBar = child(s, "title_bar");
		child(e.gObjTitleBar, "title/txt", typeof(UILabel));
		e.gObjTalkBox = child(s, "talk_box");
		child(e.gObjTalkBox, "name/txt", typeof(UILabel));
		child(e.gObjTalkBox, "talk", typeof(UILabel));
		e.gObjBtnNext = button(s, "next", s);
		e.gObjMagicBox = child(s, "MagicBox");
		// Starts hidden, as the screen expects.
		child(e.gObjMagicBox, "right").SetActive(false);
		e.gObjButtomBtn = child(s, "bottom_btn");
		foreach (string b in new[] { "backStory", "save", "twitter" }) button(e.gObjButtomBtn, b, s);
		// The bottom buttons start hidden; the ending test checks that they appear once the
		// illustration has opened.
		e.gObjButtomBtn.SetActive(false);
		e.gObjIllust = child(s, "illust", typeof(Animation), typeof(EndingIllust));
		// Links the illustration back to its screen; the tests call its objectOnOff by hand to
		// signal that a clip has ended.
		e.gObjIllust.GetComponent<EndingIllust>().mEndingEvent = e;
		child(e.gObjIllust, "illust", typeof(UI2DSprite), typeof(BoxCollider2D));
		e.gObjIllust.SetActive(false);
		fill(e);
		return e;
	}

	static Diary_Event buildDiary(GameObject s)
	{
		Diary_Event d = s.AddComponent<Diary_Event>();
		// Pages 0 to 2 hold a date and a happy-ending picture; page 3 holds the hidden story and
		// the profile.
		d.items = Enumerable.Range(0, 4).Select(i => {
			GameObject page = child(s, "page" + i);
			string[] parts = i < 3 ? new[] { "SpecialDate/date_illust_0" + i, "HappyEnding/ending_illust_0" + i } : new[] { "HiddenStory/ending_illust_03", "Profile/info" };
			// Each picture button starts hidden and gets a lock sibling named after its group, so
			// "HappyEnding/ending_illust_01" gets "HappyEnding/lock"; the diary shows one or the
			// other.
			foreach (string p in parts) { button(page, p, s).SetActive(false); child(page, p.Split('/')[0] + "/lock"); }
			return page;
		}).ToArray();
		d.gObjIllust = child(s, "illust", typeof(Animation), typeof(DiaryIllust));
		d.gObjIllust.GetComponent<DiaryIllust>().mDiaryEvent = d;
		child(d.gObjIllust, "illust", typeof(UI2DSprite));
		d.gObjIllust.SetActive(false);
		d.gObjButtomBtn = child(s, "bottom_btn");
		button(d.gObjButtomBtn, "backDiary", s);
		button(d.gObjButtomBtn, "save", s);
		d.gObjButtomBtn.SetActive(false);
		button(s, "prev", s);
		button(s, "next", s);
		fill(d);
		return d;
	}

	[Fact]
	public void magic_test_at_episode_5_fails_without_outfit_pays_a_new_outfit_once_and_gives_up_for_nothing()
	{
		// Prefs are written before boot so the scenes read them on load.
		prefs.setPrefsInt(prefs.EPISODE_NO, 5);
		boot();
		go(Main.SCENELIST.scene_magic_test);
		Assert.True(MagicTest_Event.mMagicTestFlag);
		Assert.Equal("Seo Yeongjo", magic.uiLabelName.text);
		Assert.Equal(Localization.Get("MAGIC_TEST_START_LINES"), magic.uiLabelTalk.text);
		// Clicks the screen's unwired "next" button n times, one line per click.
		Action<int> nexts = n => { for (int i = 0; i < n; i++) click(at(magic, "next")); };

		// No outfit: Yeongjo's four fail lines, then only "give_up"; giving up marks the test done and pays nothing.
		nexts(1);
		Assert.Equal(Localization.Get("MAGIC_TEST_LOOK_CHECK_FAIL_LINES_1_1"), magic.uiLabelTalk.text);
		nexts(3);
		Assert.Equal(Localization.Get("MAGIC_TEST_LOOK_CHECK_FAIL_LINES_1_4"), magic.uiLabelTalk.text);
		nexts(1);
		Assert.True(magic.gObjGiveUp.activeSelf);
		Assert.False(magic.gObjReady.activeSelf);
		click(magic.gObjGiveUp);
		Assert.Equal(Localization.Get("GIVE_UP_LINES"), notice());
		click(yes);
		run(2f);
		// Giving up still records the test for episode 5 as taken.
		Assert.True(prefs.getPrefsBoolean("magic_test_5"));
		Assert.Equal(0, prefs.getPrefsGold());
		Assert.False(MagicTest_Event.mMagicTestFlag);
		Assert.Equal("scene_home", scene());

		// Taro in outfit 2: "ready" plays the trial (Yeongjo slides from the right slot to the left one), then the pass.
		PlayerPrefs.DeleteKey("magic_test_5");
		prefs.setPrefsInt(prefs.TARO_ITEM_ON, 2);
		go(Main.SCENELIST.scene_magic_test);
		nexts(1);
		Assert.False(magic.gObjGiveUp.activeSelf);
		click(magic.gObjReady);
		Assert.Equal("Show me what your magic can do.", magic.uiLabelTalk.text);
		// Before the trial lines, Yeongjo stands in the right slot.
		Assert.Equal(new Vector3(160, -55, 0), magic.gObjMens[1].transform.localPosition);
		nexts(3);
		Assert.Equal("Step aside and let me see.", magic.uiLabelTalk.text);
		run(0.5f);
		// Half a second later the slide has finished.
		Assert.Equal(new Vector3(-160, -55, 0), magic.gObjMens[1].transform.localPosition);
		// Clicks are accepted again once the slide ends.
		Assert.False(Main.mBtnClickOff);
		nexts(1);
		Assert.Equal(Localization.Get("MAGIC_TEST_SUCCESS_0_1"), magic.uiLabelTalk.text);
		nexts(4);
		Assert.Equal(500, prefs.getPrefsGold());
		// The passed outfit is recorded, which is why the third run with the same outfit fails.
		Assert.Equal(2, prefs.getPrefsInt("magic_test_taro_item"));
		Assert.True(prefs.getPrefsBoolean("magic_test_5"));
		Assert.True(popup.magicTest.activeSelf);
		click(close);
		run(2f);
		Assert.Equal("scene_home", scene());

		// The same outfit again fails: the fail lines, home, nothing paid.
		go(Main.SCENELIST.scene_magic_test);
		nexts(1);
		click(magic.gObjReady);
		nexts(3);
		run(0.5f);
		nexts(1);
		Assert.Equal(Localization.Get("MAGIC_TEST_FAIL_0_1"), magic.uiLabelTalk.text);
		nexts(4);
		run(2f);
		Assert.Equal("scene_home", scene());
		Assert.Equal(500, prefs.getPrefsGold());
		// The fail path closes every dialog it opened.
		Assert.Empty(popup.popupStack);
	}

	[Fact]
	public void charm_check_shows_episodes_left_bars_and_balloons_and_sends_to_hearts_or_home()
	{
		prefs.setPrefsInt(prefs.EPISODE_NO, 8);
		prefs.setPrefsInt(prefs.LOOK_CHARM_SCORE, 30);
		prefs.setPrefsInt("charm_score_0", 400);
		prefs.setPrefsInt("charm_score_1", 100);
		prefs.setPrefsGold(700);
		boot();
		go(Main.SCENELIST.scene_charm);
		Assert.Equal(Localization.Get("REMAIN_EPISODE") + " - 11", charm.uLabelTitle.text);
		// Exact float equality, so the third bar must come out exactly 30/380.
		Assert.Equal(new[] { 1f, 0.5f, 30f / 380f }, charm.uSliderCharmBars.Select(b => b.value));
		Assert.Equal(new[] { "p8_img_o_tw", "p8_img_x_tw", "p8_img_x_tw" }, charm.uSpriteBallons.Select(b => b.spriteName));

		// Buying hearts opens the heart dialog over the charm screen; buying clothes leaves for
		// home.
		click(at(charm, "buy_heart"));
		Assert.True(popup.heart.activeSelf);
		click(close);
		click(at(charm, "buy_cloths"));
		run(2f);
		Assert.Equal("scene_home", scene());
	}

	[Fact]
	public void ending_plays_the_hidden_story_the_happy_ending_past_his_point_and_else_the_normal_one_then_resets()
	{
		prefs.setPrefsInt(prefs.EPISODE_NO, 19);
		prefs.setPrefsInt("charm_score_0", 431);
		prefs.setPrefsInt(prefs.ENDING_MEN, 0);
		boot();
		// Registers assets under these names so the ending finds its illustration and share image.
		bundle(main, "illust", "ending_illust_00");
		bundle(main, "share", "share_04_tw");
		Func<string> title = () => text(ending.gObjTitleBar, "title/txt");
		Func<string> talk = () => text(ending.gObjTalkBox, "talk");

		// 3: the hidden story; its illustration is marked, and its end goes back without a reset.
		Ending_Event.mEndingMenNo = 3;
		go(Main.SCENELIST.scene_ending);
		Assert.Equal(Localization.Get("HIDDEN_STORY_JAEHA"), title());
		Assert.Equal("So you found my secret.", talk());
		Assert.Equal("b5_body", ending.gObjMens[3].transform.Find("body").GetComponent<UISprite>().spriteName);
		click(ending.gObjBtnNext);
		click(ending.gObjBtnNext);
		Assert.True(prefs.getPrefsBoolean("ending_illust_3"));
		// Signals that the opening clip has ended, which shows the bottom buttons.
		ending.gObjIllust.GetComponent<EndingIllust>().objectOnOff(1);
		click(at(ending.gObjButtomBtn.transform, "backStory"));
		run(2f);
		Assert.Equal("scene_home", scene());
		// The hidden story leaves the episode untouched.
		Assert.Equal(19, prefs.getPrefsInt(prefs.EPISODE_NO));

		// Taerim past 430: his happy ending, its illustration saved and shared (paid once), then the reset.
		Ending_Event.mEndingMenNo = 0;
		go(Main.SCENELIST.scene_ending);
		Assert.Equal(Localization.Get("TAERIM_HAPPY_END"), title());
		Assert.Equal("I have something to tell you.", talk());
		click(ending.gObjBtnNext);
		Assert.Equal("I feel the same way.", talk());
		click(ending.gObjBtnNext);
		Assert.False(ending.gObjTalkBox.activeSelf);
		Assert.Equal("ending_illust_00", ending.gObjIllust.transform.Find("illust").GetComponent<UI2DSprite>().sprite2D.name);
		Assert.Equal("IllustOpen", ending.gObjIllust.GetComponent<Animation>().clip);
		Assert.True(prefs.getPrefsBoolean("ending_illust_0"));
		ending.gObjIllust.GetComponent<EndingIllust>().objectOnOff(1);
		Assert.True(ending.gObjButtomBtn.activeSelf);
		Assert.False(ending.gObjButtom.activeSelf);

		click(at(ending.gObjButtomBtn.transform, "save"));
		Assert.Equal("ending_illust_00", ScreenshotManager.savedImages.Single().fileName);
		Assert.Equal(Localization.Get("ILLUST_SAVE_LINES"), notice());
		click(close);
		GameObject twitter = at(ending.gObjButtomBtn.transform, "twitter");
		click(twitter);
		TwitterManager.Post post = TwitterManager.Instance.posts.Single();
		Assert.Equal("I reached the ending with Ha Taerim! https://play.example.com/magic-date", post.text);
		Assert.Equal("share_04_tw", post.image.name);
		// The first success report hides the share button so it cannot be used again.
		TwitterManager.Instance.reportPostForTest(true);
		Assert.False(twitter.activeSelf);
		// A second report pays nothing more: the gold stays the same and the heart-fail notice
		// shows.
		TwitterManager.Instance.reportPostForTest(true);
		Assert.Equal(300, prefs.getPrefsGold());
		Assert.Equal("[1a2e45]" + Localization.Get("GET_HEART_FAIL") + "[-]", notice());
		click(close);
		click(close);

		click(at(ending.gObjButtomBtn.transform, "backStory"));
		// backStory on a happy ending clears the chosen man, unlocks Jaeha's profile and zeroes
		// the episode and charm but keeps the gold.
		Assert.Equal(-1, prefs.getPrefsInt(prefs.ENDING_MEN));
		Assert.True(prefs.getPrefsBoolean(prefs.JAEHA_INFO));
		Assert.Equal(new[] { 0, 0, 300 }, new[] { prefs.getPrefsInt(prefs.EPISODE_NO), prefs.getPrefsInt("charm_score_0"), prefs.getPrefsGold() });
		// The return to the title takes longer than a normal scene change.
		run(12f);
		Assert.Equal("scene_intro_main", scene());

		// Charm reset below his point: the normal ending; Taro slides from the right slot to the left; the last row ends it.
		go(Main.SCENELIST.scene_home);
		// The reset left -1 here, so the chosen man is written again before the next ending.
		prefs.setPrefsInt(prefs.ENDING_MEN, 0);
		Ending_Event.mEndingMenNo = 0;
		go(Main.SCENELIST.scene_ending);
		Assert.Equal(Localization.Get("NORMAL_END"), title());
		Assert.Equal("The year is over already.", talk());
		Transform taro = ending.gObjTaro.transform.Find("Taro");
		Assert.Equal(new Vector3(160, -55, 0), taro.localPosition);
		click(ending.gObjBtnNext);
		// Like the magic test, the slide finishes within half a second and clicks are accepted
		// again.
		run(0.5f);
		Assert.Equal(new Vector3(-160, -55, 0), taro.localPosition);
		Assert.False(Main.mBtnClickOff);
		click(ending.gObjBtnNext);
		click(ending.gObjBtnNext);
		// The normal ending resets too when its last row is passed.
		Assert.Equal(-1, prefs.getPrefsInt(prefs.ENDING_MEN));
		run(12f);
		Assert.Equal("scene_intro_main", scene());
	}

	[Fact]
	public void ending_choice_lists_men_past_their_points_and_taro_cycles_them_and_opens_the_chosen_ending()
	{
		prefs.setPrefsInt(prefs.LOOK_CHARM_SCORE, 30);
		boot();
		GameObject s = child(GameObject.FindGameObjectWithTag("SCENE"), "ending_panel");
		// Built inactive so the panel reads its fields and prefs only when switched on below.
		s.SetActive(false);
		Home_Ending_Event h = s.AddComponent<Home_Ending_Event>();
		// The order Taerim, Yeongjo, Uha, Taro gives the indexes of the choice objects.
		h.gObjChoiceObjs = new[] { "TaeRim", "YeongJo", "WooHa", "Taro" }.Select(n => child(s, n, typeof(UISprite))).ToArray();
		foreach (GameObject c in h.gObjChoiceObjs) c.SetActive(false);
		foreach (string b in new[] { "ending", "next", "choice" }) button(s, b, s);
		fill(h);
		s.SetActive(true);
		Assert.Equal(Localization.Get("ENDING_HELP"), h.gObjTaroMentTxt.text);

		// Taerim at his point, Yeongjo one short, Uha past his: Taerim, Uha and Taro are listed.
		s.SetActive(false);
		prefs.setPrefsInt("charm_score_0", 400);
		prefs.setPrefsInt("charm_score_1", 229);
		prefs.setPrefsInt("charm_score_2", 351);
		s.SetActive(true);
		Assert.Equal(Localization.Get("BOTTOM_TALKBOX_SELECT"), h.gObjTaroMentTxt.text);
		click(at(s.transform, "ending"));
		run(0.6f);
		Assert.Equal(Localization.Get("TEARIM"), h.uLabelName.text);
		Assert.Equal(Localization.Get("ENDING_LINES_1"), h.uLabelTalk.text);
		Assert.True(h.gObjBtnGroup2.activeSelf);
		// Each "next" moves to the next listed entry and wraps from Taro back to Taerim, skipping
		// Yeongjo, who is one point short.
		foreach (string[] shown in new[] { new[] { "UHA", "ENDING_LINES_3" }, new[] { "TARO", "ENDING_LINES_4" }, new[] { "TEARIM", "ENDING_LINES_1" } })
		{
			click(at(s.transform, "next"));
			run(1.1f);
			Assert.Equal(Localization.Get(shown[0]), h.uLabelName.text);
			Assert.Equal(Localization.Get(shown[1]), h.uLabelTalk.text);
		}
		// After the full cycle only Taerim's choice object is showing.
		Assert.Equal(new[] { true, false, false, false }, h.gObjChoiceObjs.Select(c => c.activeSelf));

		click(at(s.transform, "choice"));
		// Choosing saves the man's index before the ending scene loads.
		Assert.Equal(0, prefs.getPrefsInt(prefs.ENDING_MEN));
		run(2f);
		// The ending field is set because choosing loaded scene_ending through the builder.
		Assert.Equal(Localization.Get("TAERIM_HAPPY_END"), text(ending.gObjTitleBar, "title/txt"));
	}

	[Fact]
	public void diary_shows_what_is_unlocked_pages_within_bounds_opens_saves_a_picture_and_replays_an_ending()
	{
		// Only the first date picture and the second man's ending are unlocked.
		prefs.setPrefsBoolean("date_illust_0", true);
		prefs.setPrefsBoolean("ending_illust_1", true);
		boot();
		bundle(main, "illust", "date_illust_00");
		go(Main.SCENELIST.scene_diary);
		GameObject[] p = diary.items;
		Assert.Equal(Localization.Get("CHARACTER") + " 1", diary.uLabelPageTxt.text);
		Assert.Equal(new[] { true, false, false, false }, p.Select(x => x.activeSelf));
		// Page 0 shows its date picture and locks its ending.
		Assert.Equal(new[] { false, true, true, false }, new[] { "SpecialDate/lock", "SpecialDate/date_illust_00", "HappyEnding/lock", "HappyEnding/ending_illust_00" }.Select(x => on(p[0], x)));
		Assert.Equal(new[] { true, false, false, true }, new[] { "SpecialDate/lock", "SpecialDate/date_illust_01", "HappyEnding/lock", "HappyEnding/ending_illust_01" }.Select(x => on(p[1], x)));
		Assert.Equal(new[] { true, false, true, false }, new[] { "HiddenStory/lock", "HiddenStory/ending_illust_03", "Profile/lock", "Profile/info" }.Select(x => on(p[3], x)));

		// The date picture opens, shows its buttons when the clip ends, is saved, and closes.
		click(at(p[0].transform, "SpecialDate/date_illust_00"));
		GameObject illust = diary.gObjIllust;
		Assert.Equal("date_illust_00", illust.transform.Find("illust").GetComponent<UI2DSprite>().sprite2D.name);
		Assert.Equal("IllustOpen", illust.GetComponent<Animation>().clip);
		run(1f);
		// The title bar is hidden while a picture is open.
		Assert.False(main.titleBar.activeSelf);
		illust.GetComponent<DiaryIllust>().objectOnOff(1);
		Assert.True(diary.gObjButtomBtn.activeSelf);
		Assert.False(diary.gObjButtom.activeSelf);
		click(at(diary.gObjButtomBtn.transform, "save"));
		Assert.Equal("date_illust_00", ScreenshotManager.savedImages.Single().fileName);
		click(at(diary.gObjButtomBtn.transform, "backDiary"));
		Assert.False(diary.gObjButtomBtn.activeSelf);
		Assert.Equal("IllustClose", illust.GetComponent<Animation>().clip);
		// Signals that the closing clip has ended, which hides the picture and brings back the
		// page buttons and the title bar.
		illust.GetComponent<DiaryIllust>().objectOnOff(2);
		run(1f);
		Assert.False(illust.activeSelf);
		Assert.True(diary.gObjButtom.activeSelf);
		Assert.True(main.titleBar.activeSelf);

		// "prev" stays at page 0, "next" stops at page 3.
		click(at(diary, "prev"));
		Assert.True(p[0].activeSelf);
		// Four clicks from page 0 would pass page 3, so the last one is ignored.
		for (int i = 0; i < 4; i++) click(at(diary, "next"));
		Assert.Equal(Localization.Get("CHARACTER") + " 4", diary.uLabelPageTxt.text);
		Assert.Equal(new[] { false, false, false, true }, p.Select(x => x.activeSelf));

		// Page 1's ending replays as an entry: the ending scene loads for man 1 (left empty: there is no Happy_Ending_1 table).
		click(at(diary, "prev"));
		click(at(diary, "prev"));
		// Without a builder the ending scene loads with no screen, so only the entry flags and the
		// scene name are checked.
		SceneManager.sceneBuilder = null;
		click(at(p[1].transform, "HappyEnding/ending_illust_01"));
		Assert.Equal(1, Ending_Event.mEndingMenNo);
		Assert.True(Ending_Event.mEndingEntry);
		run(2f);
		Assert.Equal("scene_ending", scene());
	}
}
