/*
 * These tests drive the home screen of a running main scene. boot builds Main with its popup
 * dialogs. home replaces any Home_Event with a freshly wired one for a given episode. The tests
 * click through it and read back PlayerPrefsManager values, sprite names and scene changes. Scene
 * switches show in main.mCur_scene and SceneManager.loaded, purchases in Day7InappManager's
 * requested products and reported purchases, and posts in TwitterManager's list. The helpers name
 * children exactly as Home_Event and its partners look them up, so renaming a child breaks the
 * lookup it feeds.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// Home entry, shop, menu, date start, looks, special packages, the share window and TabOnOff.
public class HomeTest : GameTest
{
	/// <summary>
	/// boot sets this field, and dialog and said read it, so each test has to call boot first.
	/// </summary>
	Main main;
	static PlayerPrefsManager prefs { get { return MonoSingleton<PlayerPrefsManager>.Instance; } }

	/// <summary>The main scene with the notice, magicBox, package and package2 dialogs of Popup.</summary>
	void boot()
	{
		// Main is pointed at a local server on a free port, so tests do not clash over ports.
		main = MainScene.build("http://127.0.0.1:" + GameServer.freePort() + "/");
		// The notice's buttons report to the Popup object, so their clicks reach Popup's handlers.
		// The package dialogs below report to themselves.
		GameObject p = main.popup.gameObject, n = dialog(main.popup, "notice", "comment");
		foreach (string b in new[] { "one/yes", "two/yes", "two/close" }) button(n, "boxGroup/btnGroup/" + b, p);
		dialog("magicBox");
		foreach (string name in new[] { "package", "package2" })
		{
			GameObject d = dialog(name);
			SpecialPackagePopup s = d.AddComponent<SpecialPackagePopup>();
			// The popup type follows the dialog name. bgImg holds both backgrounds, and the
			// "package" dialog is later seen showing package_popup_tw.
			s.mPupupType = name == "package" ? SpecialPackagePopup.POPUP_TYPE.package1 : SpecialPackagePopup.POPUP_TYPE.package2;
			s.background = child(d, "img", typeof(UI2DSprite)).GetComponent<UI2DSprite>();
			s.bgImg = new[] { new Sprite { name = "package_popup_tw" }, new Sprite { name = "package2_popup_tw" } };
			s.checkObj = child(d, "checked");
			foreach (string b in new[] { "buy", "check", "close" }) button(d, b, d);
		}
		// One frame lets the added components start before any test clicks.
		frames(1);
	}

	GameObject dialog(string name) { return dialog(main.popup, name); }

	// Home's GameObject fields: the first ten are buttons named as Home_Event.OnClick reads them.
	static readonly string[] homeObjs = { "gObjMagicBox:MagicBox", "gObjStory:Story", "gObjDate:Date", "gObjDiary:Diary", "gObjMagicTest:ready",
		"gObjDateO:date_o", "gObjDateX:date_x", "packageBtn:package", "package2Btn:package2", "gObjStarBalloon:StarBalloonBtn",
		"gObjContentsPanel:contents", "gObjEndingPanel:ending", "gObjTipBalloon:tip", "gObjTab2:tab2", "gObjGirlClothsParticle:girlFx", "gObjTaroClothsParticle:taroFx" };

	/// <summary>A home visit at that episode (the previous home goes): Home_Event with its fields, started.</summary>
	Home_Event home(int episode = 0)
	{
		// The previous home is destroyed immediately so only one Home_Event exists when the next
		// one starts.
		if (Home_Event.Instance != null) UnityEngine.Object.DestroyImmediate(Home_Event.Instance.gameObject);
		// The episode is written before the object is built because the new Home_Event reads it on
		// start-up, and that decides where an entry leads.
		prefs.setPrefsInt(prefs.EPISODE_NO, episode);
		GameObject go = new GameObject("Home");
		// The object stays inactive until every field is set by reflection from homeObjs. The
		// first ten entries become buttons and the rest plain children, so the order of that table
		// matters. It is then activated and run for one frame.
		go.SetActive(false);
		Home_Event h = go.AddComponent<Home_Event>();
		for (int i = 0; i < homeObjs.Length; i++)
		{
			string[] p = homeObjs[i].Split(':');
			typeof(Home_Event).GetField(p[0]).SetValue(h, i < 10 ? button(go, p[1], go) : child(go, p[1]));
		}
		// The lock child under the date-start button is what the date test watches appear and
		// disappear.
		child(h.gObjDateO, "lock");
		// These five start hidden. The tests check which ones the episode or the static flags turn
		// on.
		foreach (GameObject o in new[] { h.gObjMagicTest, h.gObjDateO, h.gObjDateX, h.gObjEndingPanel, h.gObjTipBalloon }) o.SetActive(false);
		h.background = child(go, "bg", typeof(UI2DSprite)).GetComponent<UI2DSprite>();
		// Index 0 is the normal backdrop. bg_47 is the one seen while mDateStartFlag is set.
		h.spObjBackground = new[] { new Sprite { name = "p1_1_bg1" }, new Sprite { name = "bg_47" } };
		h.tabs = new[] { "girlTab", "taroTab" }.Select(t => child(go, t, typeof(UIToggle)).GetComponent<UIToggle>()).ToArray();
		h.uSliderCharm = child(go, "charm", typeof(UISlider)).GetComponent<UISlider>();
		h.gObjMenSelectTab = new[] { 1, 2, 3 }.Select(n => button(go, "ManTab_" + n, go)).ToArray();
		h.tabItems = Enumerable.Range(0, 4).Select(n => shopItem(go, "item_" + n)).ToArray();
		h.tabTaroItems = Enumerable.Range(1, 3).Select(n => shopItem(go, "taro_item_" + n)).ToArray();
		// The Taro item names are filled in from StringDatas here. The girl items' names and
		// prices are filled in by Home_Event itself, as the first test reads them.
		for (int n = 0; n < 3; n++) label(h.tabTaroItems[n], "name").text = MonoSingleton<StringDatas>.Instance.TARO_ITEM_NAME[n];
		h.saebom = part<Saebom>(go, "saebom");
		h.taro = part<Taro>(go, "taro");
		h.twitterWindow = twitter(go);
		// The package manager only has to exist as a child, so no reference to it is kept.
		child(go, "packageMng", typeof(SpecialPackageMng));
		go.SetActive(true);
		frames(1);
		return h;
	}

	/// <summary>
	/// Each shop item has a sprite, a name, a charm label, a price label and three buttons under
	/// btn/ that report to the home object. shows reads which of the three is active.
	/// </summary>
	static GameObject shopItem(GameObject home, string name)
	{
		GameObject it = child(home, name);
		child(it, "item", typeof(UISprite)); child(it, "name", typeof(UILabel)); child(it, "charm/txt", typeof(UILabel)); child(it, "btn/buy/txt", typeof(UILabel));
		foreach (string b in new[] { "buy", "put_on", "strip" }) button(it, "btn/" + b, home);
		return it;
	}

	/// <summary>A character component whose GameObject parts are children with a UISprite and a UI2DSprite.</summary>
	static T part<T>(GameObject parent, string name) where T : Component
	{
		GameObject go = child(parent, name);
		T c = go.AddComponent<T>();
		// Every public GameObject field of T gets a child of the same name carrying both a
		// UISprite and a UI2DSprite, so the character code can set either kind.
		foreach (FieldInfo f in typeof(T).GetFields()) if (f.FieldType == typeof(GameObject)) f.SetValue(c, child(go, f.Name, typeof(UISprite), typeof(UI2DSprite)));
		return c;
	}

	static GameObject twitter(GameObject home)
	{
		GameObject w = child(home, "twitter", typeof(Animation));
		// The window starts inactive so that only a buy or a purchase opens it. The post button is
		// placed at x = 100 so a test can see the back button move to that spot once posting is
		// done.
		w.SetActive(false);
		TwitterToItemBuy t = w.AddComponent<TwitterToItemBuy>();
		child(w, "panel");
		t.saebomChr = child(w, "saebomChr", typeof(Animation));
		t.taroChr = child(w, "taroChr", typeof(Animation));
		t.basePivot = child(w, "base").transform;
		t.twitterPivot = child(w, "pivot").transform;
		t.labelHeart = child(w, "heart", typeof(UILabel)).GetComponent<UILabel>();
		t.hideUI = child(w, "hide");
		t.buttons = new[] { button(w, "back", w), button(w, "post", w) };
		t.buttons[1].transform.localPosition = new Vector3(100, 0, 0);
		return w;
	}

	static UILabel label(GameObject go, string path) { return go.transform.Find(path).GetComponent<UILabel>(); }
	static string sprite(GameObject go) { return go.GetComponent<UISprite>().spriteName; }
	static string sprite2D(GameObject go) { Sprite s = go.GetComponent<UI2DSprite>().sprite2D; return s == null ? null : s.name; }
	/// <summary>
	/// This reads the notice's comment label, so it only works after boot.
	/// </summary>
	string said { get { return label(main.popup.notice, "boxGroup/comment").text; } }
	static bool shows(GameObject item, string button) { return item.transform.Find("btn/" + button).gameObject.activeSelf; }
	static string loc(string key) { return Localization.Get(key); }

	[Fact]
	public void home_entry_fills_the_shop_and_runs_the_one_pending_step()
	{
		boot();
		// With 150 charm preset, the first visit shows the slider at 0.5.
		prefs.setPrefsInt(prefs.LOOK_CHARM_SCORE, 150);
		Home_Event h = home(0);
		Assert.Equal(new[] { "Spring Hair", "Spring Dress", "Spring Ribbon", "Spring Set" }, h.tabItems.Select(i => label(i, "name").text));
		Assert.Equal(new[] { "7000", "10000", "5000", "20000" }, h.tabItems.Select(i => label(i, "btn/buy/txt").text));
		Assert.Equal("character_clothes_1", sprite(at(h, "item_1/item")));
		Assert.True(h.tabItems.Take(3).All(i => shows(i, "buy") && !shows(i, "put_on") && !shows(i, "strip")));
		Assert.Equal(0.5f, h.uSliderCharm.value, 3);
		Assert.Equal("p1_1_bg1", h.background.sprite2D.name);
		// the entry fades in with the title bar and the contents panel up
		run(1.5f);
		Assert.True(main.titleBar.activeSelf && h.gObjContentsPanel.activeSelf && !h.gObjEndingPanel.activeSelf);
		// the first visit of a run offers the package, and closing it offers package2
		Assert.True(main.popup.package.activeSelf);
		click(at(main.popup.package.transform, "close"));
		Assert.False(main.popup.package.activeSelf);
		Assert.True(main.popup.package2.activeSelf);

		// Episode 5 sends the entry to the magic test. Episode 8 goes to the charm scene and sets
		// charm_check_8.
		home(5);
		Assert.Equal(Main.SCENELIST.scene_magic_test, main.mCur_scene);
		home(8);
		Assert.Equal(Main.SCENELIST.scene_charm, main.mCur_scene);
		Assert.True(prefs.getPrefsBoolean("charm_check_8"));
		// A second episode 8 visit does not load scene_charm again: it is loaded once in all, and
		// that visit offers the package instead.
		run(1.5f);
		home(8);
		run(1.5f);
		Assert.Single(SceneManager.loaded, s => s == "scene_charm");
		Assert.True(main.popup.package.activeSelf);

		// Episode 3 shows one middle ad and remembers it under middleAd_key_3.
		home(3);
		Assert.Equal(1, Day7ADLib.Instance.midAdsShown);
		Assert.True(prefs.getPrefsBoolean("middleAd_key_3"));
		// A second visit with mHiddenStoryFlag set shows no further ad. It goes to the ending with
		// man 3 and clears the flag.
		Home_Event.mHiddenStoryFlag = true;
		home(3);
		Assert.Equal(1, Day7ADLib.Instance.midAdsShown);
		Assert.Equal(Main.SCENELIST.scene_ending, main.mCur_scene);
		Assert.Equal(3, Ending_Event.mEndingMenNo);
		Assert.False(Home_Event.mHiddenStoryFlag);
	}

	[Fact]
	public void shop_buys_wears_and_strips_items_for_hearts()
	{
		boot();
		// 20000 hearts are enough for Spring Dress at 10000. Buying it leaves 10000, sets
		// girl_item_1_2, wears index 2 in girl_item_on_1 and adds 50 charm.
		prefs.setPrefsGold(20000);
		Home_Event h = home();
		// Stripping sets the worn index to 0 and shows the g1_c_1 clothes. put_on wears index 2
		// again.
		GameObject dress = h.tabItems[1];
		click(at(dress.transform, "btn/buy"));
		Assert.Equal(10000, prefs.getPrefsGold());
		Assert.True(prefs.getPrefsBoolean("girl_item_1_2"));
		Assert.Equal(2, prefs.getPrefsInt("girl_item_on_1"));
		Assert.Equal(50, prefs.getPrefsInt(prefs.LOOK_CHARM_SCORE));
		Assert.Equal("g1_c_2", sprite(h.saebom.clothes));
		Assert.True(shows(dress, "strip") && !shows(dress, "buy"));
		click(at(dress.transform, "btn/strip"));
		Assert.Equal(0, prefs.getPrefsInt("girl_item_on_1"));
		Assert.Equal("g1_c_1", sprite(h.saebom.clothes));
		Assert.True(shows(dress, "put_on") && !shows(dress, "strip"));
		click(at(dress.transform, "btn/put_on"));
		Assert.Equal(2, prefs.getPrefsInt("girl_item_on_1"));
		Assert.True(shows(dress, "strip"));
		// the set is refused once a piece of it is owned
		click(at(h.tabItems[3].transform, "btn/buy"));
		Assert.Equal(loc("PAKAGE_BUY_FAIL"), said);
		Assert.Equal(10000, prefs.getPrefsGold());
		Assert.False(prefs.getPrefsBoolean("girl_item_0_1"));
		// Taro: 3000 for the second outfit, worn at once
		click(at(h.tabTaroItems[1].transform, "btn/buy"));
		Assert.Equal(7000, prefs.getPrefsGold());
		Assert.Equal(2, prefs.getPrefsInt(prefs.TARO_ITEM_ON));
		Assert.True(h.taro.clothes.activeSelf);
		Assert.Equal("p_b_2", sprite(h.taro.clothes));
		Assert.True(shows(h.tabTaroItems[1], "strip"));
		click(at(h.tabTaroItems[1].transform, "btn/strip"));
		Assert.False(h.taro.clothes.activeSelf);
		// too few hearts: the notice, nothing spent or owned
		click(at(h.tabTaroItems[2].transform, "btn/buy"));
		Assert.Equal(2000, prefs.getPrefsGold());
		click(at(h.tabItems[0].transform, "btn/buy"));
		Assert.Equal(loc("HEART_WANT_LINES"), said);
		Assert.Equal(2000, prefs.getPrefsGold());
		Assert.False(prefs.getPrefsBoolean("girl_item_0_1"));
	}

	[Fact]
	public void home_menu_goes_where_the_episode_sends_it()
	{
		boot();
		// The two today keys and the review key are set so that the entry below opens neither a
		// package nor a notice.
		prefs.setPrefsBoolean(prefs.SPECIAL_PACKAGE_POPUP_TODAY_KEY, true);
		prefs.setPrefsBoolean(prefs.SPECIAL_PACKAGE2_POPUP_TODAY_KEY, true);
		prefs.setPrefsBoolean(prefs.REVIEW_KEY, true);
		Home_Event h = home(4);
		Assert.False(main.popup.package.activeSelf || main.popup.notice.activeSelf);
		// go clicks the named home button and returns the scene Main switched to.
		Func<string, Main.SCENELIST> go = name => { click(at(h, name)); return main.mCur_scene; };
		Assert.Equal(Main.SCENELIST.scene_date_start, go("Story"));
		// Once date_start_4 is set, Story leads to the story map instead of the date start.
		prefs.setPrefsBoolean("date_start_4", true);
		Assert.Equal(Main.SCENELIST.scene_story_map, go("Story"));
		Assert.Equal(Main.SCENELIST.scene_date_map, go("Date"));
		Assert.Equal(Main.SCENELIST.scene_diary, go("Diary"));
		Assert.Equal(Main.SCENELIST.scene_magic_test, go("ready"));
		// MagicBox opens Popup's magicBox field, and each package button opens the field of the
		// same name.
		foreach (string p in new[] { "MagicBox", "package", "package2" })
		{
			click(at(h, p));
			Assert.True(((GameObject)typeof(Popup).GetField(p == "MagicBox" ? "magicBox" : p).GetValue(main.popup)).activeSelf);
		}
		// The second man tab refills the shop with the summer set, both names and sprites.
		click(at(h, "ManTab_2"));
		Assert.Equal("Summer Hair", label(h.tabItems[0], "name").text);
		Assert.Equal("character_hair_2", sprite(at(h, "item_0/item")));

		// a fresh save at the ending: the choice panel opens and the game stays home
		h = home(19);
		Main.SCENELIST before = main.mCur_scene;
		click(at(h, "Story"));
		run(1f);
		Assert.True(h.gObjEndingPanel.activeSelf);
		Assert.Equal(before, main.mCur_scene);
		Assert.False(h.gObjContentsPanel.activeSelf);
		// With ENDING_MEN set, Story leads to the ending for that man instead of the choice panel.
		prefs.setPrefsInt(prefs.ENDING_MEN, 2);
		Assert.Equal(Main.SCENELIST.scene_ending, go("Story"));
		Assert.Equal(2, Ending_Event.mEndingMenNo);
	}

	[Fact]
	public void date_start_unlocks_with_two_listed_items_and_can_be_given_up()
	{
		boot();
		// Both listed items are owned but only the first is worn, so the date-start lock stays on
		// until the dress is put on.
		prefs.setPrefsBoolean("girl_item_0_1", true);
		prefs.setPrefsInt("girl_item_on_0", 1);
		prefs.setPrefsBoolean("girl_item_1_2", true);
		// With mDateStartFlag set, the visit shows bg_47 and the O and X buttons, and hides Story,
		// tab2 and the second man tab.
		Home_Event.mDateStartFlag = true;
		Home_Event h = home(4);
		Assert.Equal("bg_47", h.background.sprite2D.name);
		Assert.True(h.gObjDateO.activeSelf && h.gObjDateX.activeSelf);
		Assert.False(h.gObjStory.activeSelf || h.gObjTab2.activeSelf || h.gObjMenSelectTab[1].activeSelf);
		Assert.True(at(h.gObjDateO.transform, "lock").activeSelf);
		click(at(h.tabItems[1].transform, "btn/put_on"));
		Assert.False(at(h.gObjDateO.transform, "lock").activeSelf);
		click(h.gObjDateO);
		Assert.Equal(Main.SCENELIST.scene_date_map, main.mCur_scene);

		// Giving up takes two confirmations. two/yes only shows the help line, and one/yes clears
		// the flag. 1.5 s later the home is back to its normal look.
		click(h.gObjDateX);
		Assert.Equal(loc("REALLY_GIVE_UP_ASK"), said);
		click(at(main.popup.notice.transform, "boxGroup/btnGroup/two/yes"));
		Assert.Equal(loc("DATE_GIVE_UP_HELP_LINES"), said);
		Assert.True(Home_Event.mDateStartFlag);
		click(at(main.popup.notice.transform, "boxGroup/btnGroup/one/yes"));
		Assert.False(Home_Event.mDateStartFlag);
		run(1.5f);
		Assert.Equal("p1_1_bg1", h.background.sprite2D.name);
		Assert.True(h.gObjStory.activeSelf && h.gObjTab2.activeSelf && h.gObjMenSelectTab[1].activeSelf);
		Assert.False(h.gObjDateO.activeSelf || h.gObjDateX.activeSelf);
	}

	[Fact]
	public void looks_follow_worn_items_magic_outfit_and_item_level()
	{
		boot();
		art("MagicClothes/g1_c_tran_3", "MagicClothes/g1_h_tran_3", "MagicClothes/g1_c_tran_5", "MagicClothes/g1_h_tran_5", "MagicClothes/g1_white_f",
			"MagicClothes/g1_c_tran_2", "MagicClothes/g1_c_tran_2_w", "MagicStick/g1_tran3", "MagicStick/g1_tran3_x");
		GameObject root = new GameObject("looks");
		Saebom s = part<Saebom>(root, "saebom");
		// The face g1_a_3 also gives the eyebrow g1_b_3. A named accessory shows it and hides both
		// the default hair accessory and the animated face.
		s.characterSetting("g1_a_3", 1, "g1_c_3", "g1_h_top_5_2");
		Assert.Equal(new[] { "g1_a_3", "g1_b_3", "g1_h_back_3", "g1_h_top_3", "g1_c_3", "g1_h_top_5_2" },
			new[] { s.face, s.eyebrow, s.hairBack, s.hairFront, s.clothes, s.accessory }.Select(sprite));
		Assert.True(s.accessory.activeSelf && !s.defaultHairAccessory.activeSelf && !s.face_ani.activeSelf);
		// null and -1 fall back to the animated face, the default accessory, and the level-1 hair
		// and clothes.
		s.characterSetting(null, -1, null, null);
		Assert.True(s.face_ani.activeSelf && !s.face.activeSelf && s.defaultHairAccessory.activeSelf && !s.accessory.activeSelf);
		Assert.Equal(new[] { "g1_h_back_1", "g1_h_top_1_0", "g1_c_1" }, new[] { s.hairBack, s.hairFront, s.clothes }.Select(sprite));

		// With the magic flag set and MAGIC_CLOTHES at 2, the magic parts show the tran_3 art and
		// the ordinary clothes and accessory hide. The hair back stays at level 1.
		Saebom.mMagicClothesFlag = true;
		prefs.setPrefsInt(prefs.MAGIC_CLOTHES, 2);
		s.characterSetting("g1_a_2", 0, null, null);
		Assert.Equal("g1_c_tran_3", sprite2D(s.magic_clothes));
		Assert.Equal("g1_h_tran_3", sprite2D(s.magic_hairFront));
		Assert.Equal("g1_h_back_1", sprite(s.hairBack));
		Assert.Equal("g1_b_2", sprite(s.eyebrow));
		Assert.False(s.clothes.activeSelf || s.accessory.activeSelf);
		// Wearing items 21, 22 and 23 in the three slots switches the magic clothes to tran_5, the
		// hair back to g1_h_back_6, and shows the accessory.
		for (int i = 0; i < 3; i++) prefs.setPrefsInt("girl_item_on_" + i, 21 + i);
		s.characterSetting(null, 0, null, null);
		Assert.Equal("g1_c_tran_5", sprite2D(s.magic_clothes));
		Assert.Equal("g1_h_back_6", sprite(s.hairBack));
		Assert.True(s.accessory.activeSelf);

		// Argument 99 yields the tran_5 set and leaves the hair back alone. Argument 2 yields
		// tran_2 with its white layer and hides the accessory.
		s.useMagicItemCharacterSetting(99);
		Assert.Equal(new[] { "g1_c_tran_5", "g1_h_tran_5", "g1_white_f" }, new[] { s.clothes, s.hairFront, s.white_clothes }.Select(sprite2D));
		Assert.Equal("g1_h_back_6", sprite(s.hairBack));
		s.useMagicItemCharacterSetting(2);
		Assert.Equal(new[] { "g1_c_tran_2", "g1_c_tran_2_w" }, new[] { s.clothes, s.white_clothes }.Select(sprite2D));
		Assert.False(s.accessory.activeSelf);

		Taro t = part<Taro>(root, "taro");
		// A null face falls back to p_a_1. A null clothes argument hides the clothes instead of
		// clearing the sprite.
		t.characterSetting(null, "p_b_2");
		Assert.Equal("p_a_1", sprite(t.face));
		Assert.True(t.clothes.activeSelf);
		Assert.Equal("p_b_2", sprite(t.clothes));
		t.characterSetting("p_a_3", null);
		Assert.Equal("p_a_3", sprite(t.face));
		Assert.False(t.clothes.activeSelf);
		Stick k = part<Stick>(root, "stick");
		// Level 3 selects g1_tran3 and its white g1_tran3_x.
		k.useMagicItemStick(3);
		Assert.Equal("g1_tran3", sprite2D(k.gObjStick));
		Assert.Equal("g1_tran3_x", sprite2D(k.gObjStickWhite));
	}

	[Fact]
	public void special_package_is_asked_of_billing_and_a_reported_purchase_dresses_the_set()
	{
		boot();
		Home_Event h = home();
		// The package button's position is recorded so the test can see package2Btn take that spot
		// after the purchase.
		h.packageBtn.transform.localPosition = new Vector3(-50, 20, 0);
		GameObject pk = main.popup.package;
		Assert.True(pk.activeSelf);
		Assert.Equal("package_popup_tw", pk.GetComponent<SpecialPackagePopup>().background.sprite2D.name);
		click(at(pk.transform, "buy"));
		// Buying only requests the product from billing. Nothing is owned and SPECIAL_PACKAGE_KEY
		// stays unset until a purchase is reported.
		Assert.Equal(new[] { "g_magic_package_9900" }, Singleton<Day7InappManager>.Instance.requestedProducts);
		Assert.False(prefs.getPrefsBoolean("girl_item_0_21") || prefs.getPrefsBoolean(prefs.SPECIAL_PACKAGE_KEY));
		// check toggles the today key and the check mark together, both ways.
		click(at(pk.transform, "check"));
		Assert.True(prefs.getPrefsBoolean(prefs.SPECIAL_PACKAGE_POPUP_TODAY_KEY) && pk.GetComponent<SpecialPackagePopup>().checkObj.activeSelf);
		click(at(pk.transform, "check"));
		Assert.False(prefs.getPrefsBoolean(prefs.SPECIAL_PACKAGE_POPUP_TODAY_KEY));

		// The window is built inactive under the home. It has three slots, each with buy, equip
		// and strip reporting to the window, plus a use button with a label.
		GameObject wgo = child(h.gameObject, "packageWindow");
		wgo.SetActive(false);
		SpecialPackageWindow w = wgo.AddComponent<SpecialPackageWindow>();
		w.btnObjs = new[] { "hair", "closet", "acc" }.Select(n => child(wgo, n)).ToArray();
		foreach (GameObject slot in w.btnObjs) foreach (string b in new[] { "buy", "equip", "strip" }) button(slot, b, wgo);
		w.magicUseBtn = button(wgo, "use", wgo);
		child(w.magicUseBtn, "label", typeof(UILabel));
		wgo.SetActive(true);
		GameObject closet = w.btnObjs[1];
		Func<string, bool> cl = b => at(closet.transform, b).activeSelf;
		Assert.True(cl("buy") && !cl("strip"));

		// A reported purchase owns and wears items 21 to 23, sets charm to 300 and shows tran_5
		// clothes. It also opens the share window at 1000 hearts, hides the package button and
		// closes its popup.
		Day7InappManager.reportPurchaseForTest(Day7InappManager.getProduct("g_magic_package_9900"));
		frames(1);
		for (int i = 0; i < 3; i++)
		{
			Assert.True(prefs.getPrefsBoolean("girl_item_" + i + "_" + (21 + i)));
			Assert.Equal(21 + i, prefs.getPrefsInt("girl_item_on_" + i));
		}
		Assert.Equal(300, prefs.getPrefsInt(prefs.LOOK_CHARM_SCORE));
		Assert.Equal("g1_c_tran_5", sprite(h.saebom.clothes));
		Assert.True(h.twitterWindow.activeSelf);
		Assert.Equal("1000", h.twitterWindow.GetComponent<TwitterToItemBuy>().labelHeart.text);
		Assert.False(h.packageBtn.activeSelf);
		Assert.Equal(new Vector3(-50, 20, 0), h.package2Btn.transform.localPosition);
		Assert.False(pk.activeSelf);
		Assert.True(cl("strip") && !cl("buy"));
		// package2 waits for the share window to close
		Assert.False(main.popup.package2.activeSelf);
		click(at(h.twitterWindow.transform, "back"));
		frames(2);
		Assert.True(main.popup.package2.activeSelf);

		// Strip and equip on the closet slot switch girl_item_on_1 between 0 and 22 and swap which
		// button shows.
		click(at(closet.transform, "strip"));
		Assert.Equal(0, prefs.getPrefsInt("girl_item_on_1"));
		Assert.Equal("g1_c_1", sprite(h.saebom.clothes));
		Assert.True(cl("equip") && !cl("strip"));
		click(at(closet.transform, "equip"));
		Assert.Equal(22, prefs.getPrefsInt("girl_item_on_1"));
		Assert.True(cl("strip"));

		// The MagicItem is wired while inactive. With mBtnOpenNo at 2, the use button sets
		// isPakageTranBtn and opens the clothes use panel.
		GameObject mgo = new GameObject("magicItem");
		mgo.SetActive(false);
		MagicItem m = mgo.AddComponent<MagicItem>();
		m.saebom = part<Saebom>(mgo, "saebom");
		m.gObjUseMagicItemClothes = child(mgo, "useClothes", typeof(UIPanel));
		m.gObjUseMagicItemClothes.SetActive(false);
		mgo.SetActive(true);
		MagicBox_Event.mBtnOpenNo = 2;
		click(w.magicUseBtn);
		Assert.True(main.isPakageTranBtn && m.gObjUseMagicItemClothes.activeSelf);
	}

	[Fact]
	public void share_window_posts_the_screen_and_pays_once_per_item()
	{
		boot();
		prefs.setPrefsGold(20000);
		Home_Event h = home();
		TwitterToItemBuy t = h.twitterWindow.GetComponent<TwitterToItemBuy>();
		// Spring Set at 20000 spends every heart, adds 100 charm, and opens the share window with
		// a 1000-heart reward and the post button showing.
		click(at(h.tabItems[3].transform, "btn/buy"));
		Assert.Equal(0, prefs.getPrefsGold());
		Assert.Equal(100, prefs.getPrefsInt(prefs.LOOK_CHARM_SCORE));
		Assert.True(h.twitterWindow.activeSelf && t.buttons[1].activeSelf);
		Assert.Equal("1000", t.labelHeart.text);
		click(t.buttons[1]);
		TwitterManager tw = Singleton<TwitterManager>.Instance;
		Assert.Equal(string.Format(loc("TWITTER_ITEM_GET_LINES"), loc("REVIEW-AND-URL")), tw.posts.Single().text);
		// The posted image leaves out the bottom 8 percent: at 1280, (int)(1280 * 0.08) is 102, so
		// the image is 1178 high.
		Assert.Equal(Screen.height - (int)(Screen.height * 0.08f), tw.posts[0].image.height);
		// The first successful post pays 1000 and sets a dress_twitter_ key named after the item.
		// It hides the post button and moves back to x = 100.
		tw.reportPostForTest(true);
		Assert.Equal(1000, prefs.getPrefsGold());
		Assert.True(prefs.getPrefsBoolean("dress_twitter_Spring Set"));
		Assert.Equal("[1a2e45]" + string.Format(loc("GET_HEART"), 1000) + "[-]", said);
		Assert.False(t.buttons[1].activeSelf);
		Assert.Equal(new Vector3(100, 0, 0), t.buttons[0].transform.localPosition);
		// A second post for the same item pays nothing and shows GET_HEART_FAIL.
		tw.reportPostForTest(true);
		Assert.Equal(1000, prefs.getPrefsGold());
		Assert.Equal("[1a2e45]" + loc("GET_HEART_FAIL") + "[-]", said);

		// back clears mHeartPackageFlag and plays Twitter_Exit_Anim.
		Home_Event.mHeartPackageFlag = true;
		click(t.buttons[0]);
		Assert.False(Home_Event.mHeartPackageFlag);
		Assert.Equal("Twitter_Exit_Anim", h.twitterWindow.GetComponent<Animation>().clip);
		// a single item pays 200
		prefs.setPrefsGold(2000);
		// The key for a single item uses the localized SET_1 text rather than the item label.
		click(at(h.tabTaroItems[0].transform, "btn/buy"));
		Assert.Equal("200", t.labelHeart.text);
		Assert.True(t.buttons[1].activeSelf);
		tw.reportPostForTest(true);
		Assert.Equal(1200, prefs.getPrefsGold());
		Assert.True(prefs.getPrefsBoolean("dress_twitter_" + loc("SET_1")));
	}

	[Fact]
	public void tab_on_off_switches_colliders_and_buttons()
	{
		GameObject go = new GameObject("tab");
		TabOnOff tab = go.AddComponent<TabOnOff>();
		// The component has no further wiring. The "off" button disables both colliders, and
		// tabClose and tabOpen swap which of the two bnts is active.
		tab.bnts = new[] { child(go, "closed"), child(go, "opened") };
		tab.colliders = new[] { child(go, "a", typeof(BoxCollider2D)), child(go, "b", typeof(BoxCollider2D)) }.Select(c => c.GetComponent<BoxCollider2D>()).ToArray();
		click(button(go, "off", go));
		Assert.True(tab.colliders.All(c => !c.enabled));
		tab.tabClose();
		Assert.True(tab.bnts[0].activeSelf && !tab.bnts[1].activeSelf);
		tab.tabOpen();
		Assert.True(tab.bnts[1].activeSelf && !tab.bnts[0].activeSelf);
	}
}
