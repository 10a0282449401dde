/*
 * Builds the date screens by hand as their scenes load, wiring only the objects each event script
 * reads, then drives them with clicks and game time. boot sets SceneManager.sceneBuilder before
 * MainScene.build, attaches the notice, charm and buy-touches dialogs to the popup and goes home;
 * Dispose clears the builder. PlayerPrefsManager values set before or during a test (worn items,
 * episode, gold) decide which places open, which asking plays and what a purchase costs.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The date map, asking for a date, the date story with touches and illustrations, the buy-touches popup.
public class DateTest : GameTest
{
	Main main;
	Popup popup;
	GameObject yes, close;
	/// <summary>
	/// The builder reassigns these each time their scene loads, so they always point at the latest
	/// screen.
	/// </summary>
	DateMap_Event map;
	DateStart_Event start;
	DateStory_Event story;
	static PlayerPrefsManager prefs { get { return PlayerPrefsManager.Instance; } }

	// The main scene with the popup's dialogs; the date scenes are built when they load; then home.
	void boot()
	{
		// Matched by scene name; any other scene, such as scene_home, loads as a bare root.
		SceneManager.sceneBuilder = (name, root) => {
			if (name == "scene_date_map") map = buildMap(screen(root, "DateMap"));
			else if (name == "scene_date_start") start = buildStart(screen(root, "DateStart"));
			else if (name == "scene_date_story") story = buildStory(screen(root, "DateStory"));
		};
		// No GameServer is started on this port, so boot runs without server time.
		main = MainScene.build("http://127.0.0.1:" + GameServer.freePort() + "/");
		popup = main.popup;
		popup.notice = dialog("notice");
		popup.charm = dialog("charm");
		popup.buySkinShip = dialog("buySkinShip");
		// The price label and the video button are the two fields the buy-touches test reads,
		// wired here because the dialog is built in code.
		BuySkinShip_Event buy = popup.buySkinShip.AddComponent<BuySkinShip_Event>();
		buy.uLabelPriceTxt = child(popup.buySkinShip, "boxGroup/price", typeof(UILabel)).GetComponent<UILabel>();
		buy.hideADObject = new[] { button(popup.buySkinShip, "boxGroup/video", popup.buySkinShip) };
		// These two buttons on the popup object answer every dialog the tests open.
		yes = button(popup.gameObject, "yes", popup.gameObject);
		close = button(popup.gameObject, "close", popup.gameObject);
		frames(1);
		go(Main.SCENELIST.scene_home);
	}

	/// <summary>
	/// Clearing the builder keeps later tests from getting date screens built into their scenes.
	/// </summary>
	public override void Dispose() { SceneManager.sceneBuilder = null; base.Dispose(); }

	/// <summary>
	/// Every dialog gets the same text paths (comment, heart/txt, charm/txt).
	/// </summary>
	GameObject dialog(string name) { return dialog(popup, name, "comment", "heart/txt", "charm/txt"); }

	/// <summary>
	/// run(2f) lets the scene change finish, so callers can read scene() right after.
	/// </summary>
	void go(Main.SCENELIST scene) { main.onNextScene(scene, true); run(2f); }
	/// <summary>
	/// The root tagged SCENE; with Single loading the previous root is destroyed, so only the
	/// current one remains.
	/// </summary>
	static string scene() { return GameObject.FindGameObjectWithTag("SCENE").name; }
	string notice() { return popup.notice.transform.Find("boxGroup/comment").GetComponent<UILabel>().text; }
	/// <summary>
	/// Writes worn items by slot: wear(1, 2, 3) stores 1, 2 and 3 under GIRL_ITEM_ON plus _0, _1
	/// and _2.
	/// </summary>
	static void wear(params int[] items) { for (int i = 0; i < items.Length; i++) prefs.setPrefsInt(prefs.GIRL_ITEM_ON + "_" + i, items[i]); }

	// A screen object, inactive until its fields are in (as a scene hands them in before Awake).
	static GameObject screen(GameObject root, string name) { GameObject s = child(root, name); s.SetActive(false); return s; }

	/// <summary>
	/// Saebom's component goes on the child itself, Taro's one level deeper on Taro/Taro.
	/// </summary>
	static GameObject saebom(GameObject s) { GameObject g = child(s, "Saebom"); fill(g.AddComponent<Saebom>()); return g; }
	static GameObject taro(GameObject s) { GameObject g = child(s, "Taro"); fill(child(g, "Taro").AddComponent<Taro>()); return g; }
	static GameObject[] men(GameObject s)
	{
		// The order fixes each man's index in gObjMens, Taerim at 0; the start test expects a
		// Jaeha row to use index 3.
		return new[] { "Taerim", "Yeongjo", "Uha", "Jaemin" }.Select(n => { GameObject m = child(s, n); child(m, "face", typeof(UISprite)); child(m, "face_ani"); return m; }).ToArray();
	}
	static GameObject blackBg(GameObject s) { GameObject b = child(s, "BlackBgPanel", typeof(UISprite)); b.SetActive(false); return b; }

	static DateMap_Event buildMap(GameObject s)
	{
		DateMap_Event m = s.AddComponent<DateMap_Event>();
		// Six places, place0 to place5, each with a scaling image, a hidden special marker and a
		// lock.
		m.items = Enumerable.Range(0, 6).Select(i => {
			GameObject place = child(s, "place" + i);
			TweenScale pulse = child(place, "img", typeof(TweenScale)).GetComponent<TweenScale>();
			pulse.duration = 60f;
			// The pulse starts disabled, so an enabled tween after the map loads is the test's
			// sign that the script opened the place.
			pulse.enabled = false;
			child(place, "img/special").SetActive(false);
			child(place, "lock");
			return place;
		}).ToArray();
		m.gObjTaroMent = child(s, "taroMent");
		m.gObjTaroMent.SetActive(false);
		m.gObjDateEnd = button(s, "date_end", s);
		// item_0 is not stored on the script; the map test finds it by path and clicks it to start
		// a date.
		button(s, "item_0", s);
		s.SetActive(true);
		return m;
	}

	static DateStart_Event buildStart(GameObject s)
	{
		DateStart_Event d = s.AddComponent<DateStart_Event>();
		d.gObjSaebom = saebom(s);
		d.gObjTaro = taro(s);
		d.gObjMens = men(s);
		d.gObjBlackBg = blackBg(s);
		d.gObjGiveUp = button(s, "give_up", s);
		d.gObjReady = button(s, "ready", s);
		button(s, "next", s);
		fill(d);
		d.uiLabelTitle = child(s, "title", typeof(UILabel)).GetComponent<UILabel>();
		d.uiLabelName = child(s, "name", typeof(UILabel)).GetComponent<UILabel>();
		d.uiLabelTalk = child(s, "talk", typeof(UILabel)).GetComponent<UILabel>();
		s.SetActive(true);
		return d;
	}

	static DateStory_Event buildStory(GameObject s)
	{
		DateStory_Event d = s.AddComponent<DateStory_Event>();
		d.gObjSaebom = saebom(s);
		d.gObjTaro = taro(s);
		d.gObjMens = men(s);
		d.gObjBlackBg = blackBg(s);
		d.gObjButtomBtnBackStory = button(s, "backStory", s);
		d.gObjButtomBtnSave = button(s, "save", s);
		d.gObjButtomBtnTwitter = button(s, "twitter", s);
		d.gObjTalkBox = child(s, "talk_box");
		d.gObjTalkBoxSmall = child(s, "talk_box_small");
		foreach (GameObject box in new[] { d.gObjTalkBox, d.gObjTalkBoxSmall })
		{
			// Both talk boxes get the same children; the small one starts hidden and later shows
			// replies to touches.
			child(box, "name/txt", typeof(UILabel)); child(box, "talk", typeof(UILabel)); child(box, "profile", typeof(UISprite));
			button(box, "next", s);
		}
		d.gObjTalkBoxSmall.SetActive(false);
		d.gObjIllust = child(s, "illust", typeof(Animation), typeof(DateIllust));
		d.gObjIllust.GetComponent<DateIllust>().mDateStoryEvent = d;
		child(d.gObjIllust, "illust", typeof(UI2DSprite));
		d.gObjIllust.SetActive(false);
		d.gObjTouchGroup = child(s, "touch");
		// Buttons touch_1 to touch_5, hidden until objectOnOff(1) shows the group.
		for (int i = 1; i <= 5; i++) button(d.gObjTouchGroup, "touch_" + i, s);
		d.gObjTouchGroup.SetActive(false);
		fill(d);
		child(d.gObjTitleBar, "title/txt", typeof(UILabel));
		child(d.gObjSkinShipCount, "Skinship_count/txt", typeof(UILabel));
		s.SetActive(true);
		return d;
	}

	[Fact]
	public void date_map_opens_places_from_worn_items_starts_a_date_and_ends_a_pending_one()
	{
		boot();
		// A pending date, which makes the map offer date_end.
		Home_Event.mDateStartFlag = true;
		go(Main.SCENELIST.scene_date_map);
		// Nothing is worn yet, so the map shows the shop notice, keeps all six places locked and
		// shows Taro's line.
		Assert.Equal(Localization.Get("SHOP_POPUP_LINES"), notice());
		Assert.All(map.items, p => Assert.True(at(p.transform, "lock").activeSelf));
		Assert.True(map.gObjTaroMent.activeSelf);
		click(close);

		// The two-button row shows this notice asks yes or no; yes clears the pending flag and
		// returns home.
		click(map.gObjDateEnd);
		Assert.Equal(Localization.Get("DATE_END_MENT"), notice());
		Assert.True(at(popup.notice.transform, "boxGroup/btnGroup/two").activeSelf);
		click(yes);
		run(2f);
		Assert.False(Home_Event.mDateStartFlag);
		Assert.Equal("scene_home", scene());

		// With items 1, 2 and 3 worn, no popup opens and date_end is hidden.
		wear(1, 2, 3);
		go(Main.SCENELIST.scene_date_map);
		Assert.Empty(popup.popupStack);
		Assert.False(map.gObjDateEnd.activeSelf);
		for (int i = 0; i < 6; i++)
		{
			// Only places 0 and 4 open (lock hidden, pulse on), and only place 0 shows its special
			// marker.
			bool open = i == 0 || i == 4;
			Assert.Equal(!open, at(map.items[i].transform, "lock").activeSelf);
			Assert.Equal(open, map.items[i].transform.Find("img").GetComponent<TweenScale>().enabled);
			Assert.Equal(i == 0, at(map.items[i].transform, "img/special").activeSelf);
		}
		// Clicking item_0 picks date 0 and loads scene_date_story.
		click(at(map, "item_0"));
		Assert.Equal(0, DateStory_Event.mDateNo);
		run(2f);
		Assert.Equal("scene_date_story", scene());
	}

	[Fact]
	public void date_start_plays_taerims_asking_replays_on_ready_and_ends_at_home()
	{
		// Episode 4 is the number in the magic_test_4 and date_start_4 keys checked below.
		prefs.setPrefsInt(prefs.EPISODE_NO, 4);
		boot();
		go(Main.SCENELIST.scene_date_start);
		Assert.Equal(Localization.Get("TAERIM_ASK_OUT"), start.uiLabelTitle.text);
		Assert.Equal("Are you free this weekend?", start.uiLabelTalk.text);
		// Taerim starts at the right slot, x 160; the Jaeha row with chrPos 1 below lands at x 0.
		Assert.Equal(new Vector3(160, -55, 0), start.gObjMens[0].transform.localPosition);
		click(at(start, "next"));
		Assert.Equal("Saebom", start.uiLabelName.text);
		Assert.False(start.gObjMens[0].activeSelf);
		// A row of Jaeha shows the fourth man at his slot, with his face.
		start.setCharacter(new DialogTable { character = Localization.Get("JAEHA"), face_0 = "c1_2", chrPos = 1 });
		Assert.True(start.gObjMens[3].activeSelf);
		Assert.Equal(new Vector3(0, -55, 0), start.gObjMens[3].transform.localPosition);
		Assert.Equal("c1_2", start.gObjMens[3].transform.Find("face").GetComponent<UISprite>().spriteName);

		// Ready replays the asking from its first line, shows Taerim again and turns buttons back
		// on within three seconds.
		click(start.gObjReady);
		run(3f);
		Assert.Equal("Are you free this weekend?", start.uiLabelTalk.text);
		Assert.True(start.gObjMens[0].activeSelf);
		Assert.False(Main.mBtnClickOff);

		// Giving up only opens a notice; closing it leaves magic_test_4 unset.
		click(start.gObjGiveUp);
		Assert.Equal(Localization.Get("GIVE_UP_LINES"), notice());
		click(close);
		Assert.False(prefs.getPrefsBoolean("magic_test_4"));

		// Three more rows reach the end, which sets the pending date flag and date_start_4, then
		// returns home.
		for (int i = 0; i < 3; i++) click(at(start, "next"));
		Assert.True(Home_Event.mDateStartFlag);
		Assert.True(prefs.getPrefsBoolean("date_start_4"));
		run(2f);
		Assert.Equal("scene_home", scene());
	}

	[Fact]
	public void date_story_spends_and_buys_touches_saves_shares_once_and_ends_with_charm()
	{
		boot();
		// Puts date_illust_00 and share_01_tw where the story looks for its illustration and share
		// image.
		bundle(main, "illust", "date_illust_00");
		bundle(main, "share", "share_01_tw");
		// Date 0 is Taerim's, as the title read below shows.
		DateStory_Event.mDateNo = 0;
		go(Main.SCENELIST.scene_date_story);
		GameObject talk = story.gObjTalkBox, taerim = story.gObjMens[0];
		Func<string> count = () => text(story.gObjSkinShipCount, "Skinship_count/txt");
		Assert.Equal("Date with Taerim", text(story.gObjTitleBar, "title/txt"));
		Assert.Equal("The park looks lovely today.", text(talk, "talk"));
		click(at(talk.transform, "next"));
		Assert.Equal("b1_2", taerim.transform.Find("face").GetComponent<UISprite>().spriteName);

		// The touch illustration: help notice when the clip ends, then the touch buttons at set 1.
		click(at(talk.transform, "next"));
		// The second next hides the talk box, shows date_illust_00 and marks date_illust_0 as
		// seen.
		Assert.False(talk.activeSelf);
		Assert.Equal("date_illust_00", story.gObjIllust.transform.Find("illust").GetComponent<UI2DSprite>().sprite2D.name);
		Assert.True(prefs.getPrefsBoolean("date_illust_0"));
		run(1.5f);
		Assert.Equal(Localization.Get("SKINSHIP_HELP_POPUP_MENT"), notice());
		click(close);
		// Called by hand in place of the clip's event: 1 shows the touch set, 2 brings back the
		// story.
		story.gObjIllust.GetComponent<DateIllust>().objectOnOff(1);
		Assert.True(story.gObjTouchGroup.activeSelf);
		Assert.Equal(new Vector3(-110, 160, 0), story.gObjTouchGroup.transform.Find("touch_1").localPosition);
		// Nothing bought yet, so the count reads 0.
		Assert.Equal("Touches left: 0", count());

		GameObject touch1 = at(story.gObjTouchGroup.transform, "touch_1");
		// With no touches left, a touch opens the buy popup; yes without enough gold gives the
		// heart-want notice.
		click(touch1);
		Assert.True(popup.buySkinShip.activeSelf);
		click(yes);
		Assert.Equal(Localization.Get("HEART_WANT_LINES"), notice());
		click(close);
		// At the price of 2000, 2500 gold buys five touches and leaves 500.
		prefs.setPrefsGold(2500);
		click(touch1);
		click(yes);
		Assert.Equal(500, prefs.getPrefsGold());
		Assert.Equal(5, prefs.getPrefsInt("skinship_count_0"));
		Assert.Equal("Touches left: 5", count());

		// One touch spends one (5 to 4); after 0.3 s the small box shows one of three replies with
		// profile p3_3_img_c2 and is gone after three more seconds.
		click(touch1);
		Assert.Equal(4, prefs.getPrefsInt("skinship_count_0"));
		run(0.3f);
		Assert.Contains(text(story.gObjTalkBoxSmall, "talk"), new[] { "Hey! That tickles.", "Stop poking my head.", "Are you playing with my hair?" });
		Assert.Equal("p3_3_img_c2", story.gObjTalkBoxSmall.transform.Find("profile").GetComponent<UISprite>().spriteName);
		run(3f);
		Assert.False(story.gObjTalkBoxSmall.activeSelf);
		// A finished video brings the count from 4 back to 5.
		Day7VideoAdManager.Instance.reportVideoFinished();
		Assert.Equal(5, prefs.getPrefsInt("skinship_count_0"));

		// Leaving the touch set asks for confirmation; after yes, objectOnOff(2) shows the talk
		// box again.
		click(story.gObjButtomBtnBackStory);
		Assert.Equal(Localization.Get("SKINSHIP_END_POPUP_MENT"), notice());
		click(yes);
		story.gObjIllust.GetComponent<DateIllust>().objectOnOff(2);
		Assert.True(talk.activeSelf);

		// Center, then the slide to the left slot.
		click(at(talk.transform, "next"));
		// Taerim is centred at x 0, then slides to x -160 within half a second, and buttons turn
		// back on.
		Assert.Equal(new Vector3(0, -55, 0), taerim.transform.localPosition);
		click(at(talk.transform, "next"));
		run(0.5f);
		Assert.Equal(new Vector3(-160, -55, 0), taerim.transform.localPosition);
		Assert.False(Main.mBtnClickOff);

		// The last illustration: save, share (paid once), then the end.
		click(at(talk.transform, "next"));
		// The final illustration shows the share button.
		story.gObjIllust.GetComponent<DateIllust>().objectOnOff(1);
		Assert.True(story.gObjButtomBtnTwitter.activeSelf);
		// Saving stores one screenshot named after the illustration and confirms with
		// ILLUST_SAVE_LINES.
		click(story.gObjButtomBtnSave);
		Assert.Equal("date_illust_00", ScreenshotManager.savedImages.Single().fileName);
		Assert.Equal(Localization.Get("ILLUST_SAVE_LINES"), notice());
		click(close);
		click(story.gObjButtomBtnTwitter);
		// One post carrying the share image; it is reported successful twice below.
		TwitterManager.Post post = TwitterManager.Instance.posts.Single();
		Assert.Equal("I went on a date with Ha Taerim! https://play.example.com/magic-date", post.text);
		Assert.Equal("share_01_tw", post.image.name);
		TwitterManager.Instance.reportPostForTest(true);
		TwitterManager.Instance.reportPostForTest(true);
		// 500 to 800 is a single 300 reward for two reports; the notice on top is GET_HEART_FAIL
		// once its colour tags are removed, the share button hides, and the two closes follow.
		Assert.Equal(800, prefs.getPrefsGold());
		Assert.Equal(Localization.Get("GET_HEART_FAIL"), notice().Replace("[1a2e45]", "").Replace("[-]", ""));
		Assert.False(story.gObjButtomBtnTwitter.activeSelf);
		click(close);
		click(close);

		// Ending the date adds 10 charm for date 0, marks date_men_0, resets mDateNo to -1, and
		// after close goes home.
		click(story.gObjButtomBtnBackStory);
		Assert.Equal(10, prefs.getPrefsInt("charm_score_0"));
		Assert.True(prefs.getPrefsBoolean("date_men_0"));
		Assert.Equal(-1, DateStory_Event.mDateNo);
		click(close);
		run(2f);
		Assert.Equal("scene_home", scene());
	}

	[Fact]
	public void buy_touches_popup_shows_price_asks_for_a_video_and_hides_it_without_ads()
	{
		boot();
		bool? answer = null;
		// The callback records the popup's answer; the video path gives false.
		popup.OpenPopUP("buySkinShip", null, (ok, caller) => answer = ok);
		BuySkinShip_Event buy = popup.buySkinShip.GetComponent<BuySkinShip_Event>();
		// The same 2000 that turned 2500 gold into 500 in the story test.
		Assert.Equal("2000", buy.uLabelPriceTxt.text);
		GameObject video = buy.hideADObject[0];
		Assert.True(video.activeSelf);
		// The video button shows one video, closes the popup and answers false.
		click(video);
		Assert.Equal(1, Day7VideoAdManager.Instance.shownVideos);
		Assert.False(popup.buySkinShip.activeSelf);
		Assert.False(answer);

		// With ads turned off, reopening the popup hides the video button.
		Day7ADLib.Instance.useDay7Ad = false;
		popup.OpenPopUP("buySkinShip");
		Assert.False(video.activeSelf);
	}
}
