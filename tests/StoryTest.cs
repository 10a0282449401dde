/*
 * Tests the story map, an episode, the prologue and the tutorial by building each screen's objects
 * by hand. Each test first registers builders in screens under scene names, then calls boot, then
 * changes scene with go. boot installs a scene builder that runs the registered builder whenever a
 * scene of that name loads, and each builder stores its new screen in a local variable captured by
 * the test. The tests then click buttons, advance time with run, and assert on labels, sprite
 * names, active flags and values saved through the PlayerPrefsManager singleton.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The story map, an episode, the prologue and the tutorial, each built when its scene loads.
public class StoryTest : GameTest
{
	/// <summary>
	/// Set only by boot, so go and dialog must not run before it.
	/// </summary>
	Main main;
	/// <summary>
	/// Builders keyed by scene name; a scene with no entry loads with no screen built, because the
	/// builder at boot checks ContainsKey first.
	/// </summary>
	readonly Dictionary<string, Action<GameObject>> screens = new Dictionary<string, Action<GameObject>>();
	static PlayerPrefsManager prefs { get { return PlayerPrefsManager.Instance; } }
	/// <summary>
	/// Current scene name, read from the object tagged "SCENE"; the tests compare it to scene names
	/// after each transition has had time to run.
	/// </summary>
	static string scene { get { return GameObject.FindGameObjectWithTag("SCENE").name; } }

	/// <summary>The main scene, booted and on scene_intro; later scenes are built by screens.</summary>
	void boot()
	{
		// Installed before MainScene.build, so scenes loaded during boot already pass through it.
		SceneManager.sceneBuilder = (name, root) => { if (screens.ContainsKey(name)) screens[name](root); };
		main = MainScene.build("http://127.0.0.1:" + GameServer.freePort() + "/");
		// Two seconds of run let the boot reach scene_intro before the test changes scene.
		run(2f);
	}

	/// <summary>
	/// The 0.3 s after onNextScene gives the new scene time to load and its registered builder time
	/// to run.
	/// </summary>
	void go(Main.SCENELIST next) { main.onNextScene(next, false); run(0.3f); }

	/// <summary>A screen object: inactive until its fields are set, as a scene hands them in.</summary>
	static T screen<T>(GameObject root, Action<T, GameObject> fields) where T : Component
	{
		GameObject go = child(root, typeof(T).Name);
		go.SetActive(false);
		T s = go.AddComponent<T>();
		fields(s, go);
		go.SetActive(true);
		return s;
	}

	/// <summary>Adds T to go with each GameObject field a sprite child of that name.</summary>
	static T parts<T>(GameObject go) where T : Component
	{
		T c = go.AddComponent<T>();
		// Reflection picks every public field of type GameObject and creates a child named after
		// the field, with both sprite types. For example, a field named face gets a child "face"
		// carrying UISprite and UI2DSprite.
		foreach (var f in typeof(T).GetFields().Where(f => f.FieldType == typeof(GameObject)))
			f.SetValue(c, child(go, f.Name, typeof(UISprite), typeof(UI2DSprite)));
		// The component is returned, but callers also keep the parent object, since the fields
		// live on it.
		return c;
	}

	/// <summary>
	/// A character object with face, face_ani and body children. The face sprite is what the resume
	/// check reads for a character's expression.
	/// </summary>
	static GameObject man(GameObject s, string name)
	{
		GameObject m = child(s, name);
		child(m, "face", typeof(UISprite)); child(m, "face_ani"); child(m, "body", typeof(UISprite));
		return m;
	}

	/// <summary>
	/// Returns its argument, so it can wrap a builder call inline.
	/// </summary>
	static GameObject off(GameObject go) { go.SetActive(false); return go; }
	/// <summary>
	/// Reads activeSelf, the object's own flag, which ignores whether its parents are active. A
	/// path that Transform.Find cannot resolve ends in a NullReferenceException rather than false.
	/// </summary>
	static bool on(GameObject go, string path = null) { return (path == null ? go : go.transform.Find(path).gameObject).activeSelf; }

	/// <summary>A popup dialog with the parts Popup looks up, registered under its name.</summary>
	GameObject dialog(string name) { GameObject d = dialog(main.popup, name, "comment"); child(d, "boxGroup/card"); return d; }

	/// <summary>
	/// The story map for episode 3: the lit place, the other place's hint, back to home, and entry
	/// into the story.
	/// </summary>
	[Fact]
	public void story_map_opens_the_episode_place_and_enters_only_its_story()
	{
		// Assigned inside the builder, so after a second load of the map it refers to the new
		// screen.
		StoryMap_Event map = null;
		CameraMoveEvent cam = null;
		// Two items, each with a select child that starts off, and two balloons with a txt label
		// that start off. The back button and Taro's hint also start off, so the asserts at 84
		// show that the screen turned them on.
		screens["scene_story_map"] = root => map = screen<StoryMap_Event>(root, (m, go) => {
			m.items = new[] { button(go, "item_0", go), button(go, "item_1", go) };
			m.balloons = new[] { child(go, "balloon_0"), child(go, "balloon_1") };
			foreach (GameObject g in m.items) off(child(g, "select"));
			foreach (GameObject g in m.balloons) { child(g, "txt", typeof(UILabel)); off(g); }
			m.gObjBack = off(button(go, "back", go));
			m.taroMent = off(child(go, "taroMent", typeof(UISprite), typeof(TweenAlpha)));
			// Kept so the test can call openPlace directly instead of waiting for a camera clip.
			cam = child(go, "camera").AddComponent<CameraMoveEvent>();
		});
		boot();
		// Set before the map loads; the map reads it to pick the place and the balloon text.
		prefs.setPrefsInt(prefs.EPISODE_NO, 3);
		go(Main.SCENELIST.scene_home);
		go(Main.SCENELIST.scene_story_map);

		// The camera clip's end opens episode 3's place (EPISODE_PLACE[2] = 0) and its balloon.
		cam.openPlace();
		Assert.True(on(map.items[0], "select"));
		Assert.False(on(map.items[1], "select"));
		Assert.Equal("EP3.\nFirst Class", text(map.balloons[0], "txt"));
		// Only balloon 0 is lit; the back button and the hint are both shown after openPlace.
		Assert.True(on(map.balloons[0]) && !on(map.balloons[1]) && on(map.gObjBack) && on(map.taroMent));

		// Another place's item only shows Taro's hint again.
		map.offTaroMent();
		// The hint is turned off first, so the assert shows that clicking item 1 turned it back
		// on.
		click(map.items[1]);
		Assert.True(on(map.taroMent));
		// After a further second the scene is still the map, so item 1 started no scene change.
		run(1f);
		Assert.Equal("scene_story_map", scene);

		click(map.gObjBack);
		run(1.5f);
		Assert.Equal("scene_home", scene);

		// Reloading rebuilds the map through its builder, so map and its items are fresh objects
		// here.
		go(Main.SCENELIST.scene_story_map);
		// scene_story has no builder in this test, so the assert checks only the scene name.
		click(map.items[0]);
		run(1.5f);
		Assert.Equal("scene_story", scene);
	}

	/// <summary>
	/// Episode 1 step by step: slide, choice row, the mirror purchase, magic item requests, a level
	/// check, a black background swap, the end card and a resume from a saved choice.
	/// </summary>
	[Fact]
	public void episode_plays_rows_choices_mirror_magic_requests_and_ends_with_a_card()
	{
		Story_Event story = null;
		MagicMirrorBtn mirror = null;
		UseMagicItem useShow = null;
		screens["scene_story"] = root => story = screen<Story_Event>(root, (s, go) => {
			s.gObjBackGround = child(go, "bg", typeof(UI2DSprite));
			// Saebom's sprite parts sit on the object itself, while Taro's sit on an inner Taro
			// child, which the prologue test also reads as "Taro".
			s.gObjSaebom = child(go, "Saebom"); parts<Saebom>(s.gObjSaebom);
			s.gObjTaro = child(go, "Taro"); parts<Taro>(child(go, "Taro/Taro"));
			s.gObjMens = new[] { man(go, "b1"), man(go, "b2"), man(go, "b3"), man(go, "b4") };
			s.gObjMens[0].transform.localPosition = new Vector3(160, -55, 0);
			s.gObjOther = child(go, "other", typeof(UISprite)); s.gObjOtherGirl = man(go, "otherGirl");
			s.gObjSymbolImg1 = child(go, "sym1"); s.gObjSymbolImg2 = child(go, "sym2"); s.gObjFocusLine = child(go, "focus"); s.gObjMinicut = child(go, "minicut");
			s.gObjSelectGroup = off(child(go, "select"));
			// Three choice items, item_1 to item_3, each with a sprite, a txt label and a point
			// label. item_1's sprite shows the mirror hint, and item_2 is the choice taken.
			for (int i = 1; i <= 3; i++)
			{
				GameObject item = button(s.gObjSelectGroup, "item_" + i, go);
				item.AddComponent<UISprite>();
				child(item, "txt", typeof(UILabel)); child(item, "point", typeof(UILabel));
			}
			s.gObjTalkBox = child(go, "talk");
			s.gObjMirrorBox = off(child(go, "mirror"));
			GameObject mb = button(s.gObjMirrorBox, "magic_mirror", go);
			child(mb, "txt", typeof(UILabel)); child(mb, "price/Label", typeof(UILabel));
			s.gObjBlackBg = off(child(go, "BlackBgPanel", typeof(UIPanel)));
			s.gObjBtnNext = button(go, "next", go);
			s.gObjSkillPanel = child(go, "skills");
			s.gObjMagicBox = button(go, "MagicBox", go); off(child(s.gObjMagicBox, "right"));
			s.gObjAlert = off(child(go, "alert")); child(s.gObjAlert, "txt", typeof(UILabel));
			s.gObjPrologueAnis = new GameObject[0];
			s.uiLabelTitle = child(go, "title", typeof(UILabel)).GetComponent<UILabel>();
			s.uiLabelName = child(go, "name", typeof(UILabel)).GetComponent<UILabel>();
			s.uiLabelTalk = child(go, "line", typeof(UILabel)).GetComponent<UILabel>();
			// The mirror button lives outside the mirror box and is linked to the story by
			// mStoryEvent, so openMagicMirrorBtn reaches the story's mirror box.
			mirror = child(go, "mirrorBtn").AddComponent<MagicMirrorBtn>();
			mirror.mStoryEvent = s;
			// Starts inactive; the test turns it on before each useItem call.
			useShow = off(child(go, "useShow", typeof(UIPanel))).AddComponent<UseMagicItem>();
		});
		boot();
		// Three popup dialogs registered under their names; the card dialog also has the
		// boxGroup/card holder that the end card is counted in.
		GameObject notice = dialog("notice"), magicBox = dialog("magicBox"), card = dialog("card");
		main.popup.gObjCards = Enumerable.Range(1, 6).Select(i => new GameObject("card" + i)).ToArray();
		GameObject yes = button(main.popup.gameObject, "yes", main.popup.gameObject), close = button(main.popup.gameObject, "close", main.popup.gameObject);
		// Background sprites go in by name, and the name table lists them so that rows can refer
		// to bg_classroom and bg_street.
		AssetBundle backgrounds = new AssetBundle();
		backgrounds.add(new Sprite { name = "bg_classroom" }); backgrounds.add(new Sprite { name = "bg_street" });
		main.mAssetBundleTable["background"] = backgrounds;
		main.mAssetBundleNameTable["background"] = new[] { "bg_classroom", "bg_street" };
		// Name of the background's current sprite, read fresh on each call.
		Func<string> bg = () => story.gObjBackGround.GetComponent<UI2DSprite>().sprite2D.name;
		prefs.setPrefsInt(prefs.EPISODE_NO, 1);
		prefs.setPrefsGold(9999);
		go(Main.SCENELIST.scene_home);
		go(Main.SCENELIST.scene_story);
		// One click on next and half a second of run per row.
		Action next = () => { click(story.gObjBtnNext); run(0.5f); };

		Assert.Equal("Episode1. A New Spring", story.uiLabelTitle.text);
		Assert.Equal("Saebom", story.uiLabelName.text);
		Assert.Equal("Today is my first day at the new school.", story.uiLabelTalk.text);
		Assert.Equal("bg_classroom", bg());

		// A slide to the left ends at the left slot, and the click lock is released.
		next();
		Assert.Equal("Taerim", story.uiLabelName.text);
		Assert.Equal(new Vector3(-160, -55, 0), story.gObjMens[0].transform.localPosition);
		// The click lock is off again once the slide has finished.
		Assert.False(Main.mBtnClickOff);

		// The choice row; the mirror (its button forwards to the story) costs 10000 hearts.
		next();
		Assert.True(on(story.gObjSelectGroup) && !on(story.gObjTalkBox));
		Assert.Equal("It has no name on it.", text(story.gObjSelectGroup, "item_2/txt"));
		mirror.openMagicMirrorBtn();
		Assert.True(on(story.gObjMirrorBox, "magic_mirror/price"));
		Assert.Equal("10000", text(story.gObjMirrorBox, "magic_mirror/price/Label"));
		// The bought flag for the mirror is kept under MAGIC_MIRROR with suffix _0.
		string mirrorKey = prefs.MAGIC_MIRROR + "_0";
		click(story.gObjMirrorBox.transform.Find("magic_mirror").gameObject);
		// The first click only asks, through the two-button notice; nothing is bought until yes.
		Assert.Equal(Localization.Get("TAERIM_MAGIC_MIRROR_BUY_MESSAGE"), text(notice, "boxGroup/comment"));
		Assert.True(on(notice, "boxGroup/btnGroup/two"));
		click(yes);
		// yes with 9999 shows the heart shortage message and leaves the flag unset.
		Assert.Equal(Localization.Get("HEART_LACK_MESSAGE"), text(notice, "boxGroup/comment"));
		Assert.False(prefs.getPrefsBoolean(mirrorKey));
		click(close);
		// With the gold set to 1 the same purchase goes through, leaves the gold at 0 and hides
		// the price.
		prefs.setPrefsGold(1);
		click(story.gObjMirrorBox.transform.Find("magic_mirror").gameObject);
		click(yes);
		Assert.True(prefs.getPrefsBoolean(mirrorKey));
		Assert.Equal(0, prefs.getPrefsGold());
		Assert.False(on(story.gObjMirrorBox, "magic_mirror/price"));
		// A click after buying shows the hint on item_1 rather than asking again.
		click(story.gObjMirrorBox.transform.Find("magic_mirror").gameObject);
		Assert.Equal("p2_1_btn_talk_hint", story.gObjSelectGroup.transform.Find("item_1").GetComponent<UISprite>().spriteName);

		click(story.gObjSelectGroup.transform.Find("item_2").gameObject);
		Assert.Equal("3_2_0_2", prefString(prefs.STORY_CHOICE + "_1"));
		Assert.Equal("It has no name on it.", story.uiLabelTalk.text);
		// After a choice the chosen text plays as a talk line, and the choice row and mirror box
		// are hidden.
		Assert.True(on(story.gObjTalkBox) && !on(story.gObjSelectGroup) && !on(story.gObjMirrorBox));
		next();
		Assert.Equal("Hmph. Suit yourself.", story.uiLabelTalk.text);

		// Taro asks for the dress: the magic box prompt; the box opens its popup, the used item goes on.
		next();
		Assert.Equal(Localization.Get("MAGIC_DRESS_PLEASE"), text(story.gObjAlert, "txt"));
		Assert.True(on(story.gObjAlert) && on(story.gObjMagicBox, "right") && !on(story.gObjBtnNext));
		Assert.Equal(2, MagicBox_Event.mBtnOpenNo);
		run(1f);
		click(story.gObjMagicBox);
		Assert.True(on(magicBox) && !on(story.gObjAlert));
		click(close);
		// The test turns on the use show itself and calls useItem; 1.1 s later the next request or
		// row has appeared.
		useShow.gameObject.SetActive(true);
		useShow.useItem(1);
		run(1.1f);
		Assert.Equal(Localization.Get("MAGIC_STICK_PLEASE"), text(story.gObjAlert, "txt"));
		Assert.Equal(3, MagicBox_Event.mBtnOpenNo);
		click(story.gObjMagicBox);
		click(close);
		useShow.gameObject.SetActive(true);
		useShow.useItem(2);
		run(1.1f);
		Assert.Equal("Let us check how strong your magic is.", story.uiLabelTalk.text);

		// Items below the row's level: the prompt, then "next" goes back to the tag-6 row.
		next();
		// The prompt's format argument is 2, and after it next returns to the same row instead of
		// moving on.
		Assert.Equal(string.Format(Localization.Get("2GRADE_UPGRADE_HELP_2"), 2), text(story.gObjAlert, "txt"));
		run(1f);
		next();
		Assert.Equal("Let us check how strong your magic is.", story.uiLabelTalk.text);
		// the prompt's repeated box sound stops with it
		main.mEffectName = "";
		run(2.5f);
		Assert.Equal("", main.mEffectName);
		// With both items at level 1 the same row passes.
		prefs.setPrefsInt(prefs.MAGIC_CLOTHES, 1);
		prefs.setPrefsInt(prefs.MAGIC_STICK, 1);
		next();
		Assert.Equal("Your magic items are strong enough.", story.uiLabelTalk.text);

		// A later background is swapped at black; the row shows once the black is gone.
		next();
		// Right after next the line is blank and clicks are locked while the black covers the
		// swap.
		Assert.Equal("", story.uiLabelTalk.text);
		Assert.True(Main.mBtnClickOff);
		run(2.5f);
		Assert.Equal("bg_street", bg());
		Assert.Equal("What a day. Time to go home.", story.uiLabelTalk.text);
		Assert.False(on(story.gObjBlackBg));

		// The end: choices cleared, charm added, one card, the next episode, the card popup, home.
		next();
		// Ending the episode clears the saved choice and adds 2 to charm score 0. Exactly one of
		// the six card counts is raised, and the episode number goes to 2.
		Assert.Equal("", prefString(prefs.STORY_CHOICE + "_1"));
		Assert.Equal(2, prefs.getPrefsInt(prefs.CHARM_SCORE + "_0"));
		Assert.Equal(1, Enumerable.Range(1, 6).Sum(i => prefs.getPrefsInt(prefs.MAGIC_CARD + "_" + i)));
		Assert.Equal(2, prefs.getPrefsInt(prefs.EPISODE_NO));
		Assert.True(on(card));
		// The card popup holds one card under boxGroup/card; yes leads home.
		Assert.Equal(1, card.transform.Find("boxGroup/card").childCount);
		click(yes);
		run(1.5f);
		Assert.Equal("scene_home", scene);

		// A saved choice resumes after its row, with that choice's line and face.
		prefs.setPrefsInt(prefs.EPISODE_NO, 1);
		prefs.setPrefsString(prefs.STORY_CHOICE + "_1", "3_3_0_3");
		go(Main.SCENELIST.scene_story);
		Assert.Equal("Heh. Fine by me.", story.uiLabelTalk.text);
		Assert.Equal("b1_4", story.gObjMens[0].transform.Find("face").GetComponent<UISprite>().spriteName);
		Assert.Equal("bg_classroom", bg());
	}

	/// <summary>
	/// Builds the prologue screen; the intro and outro panels start off and carry the image, text
	/// and animation children they use.
	/// </summary>
	static Prologue_Event buildPrologue(GameObject root)
	{
		return screen<Prologue_Event>(root, (p, go) => {
			p.gObjBackGround = child(go, "bg", typeof(UI2DSprite));
			p.gObjSkip = off(button(go, "skip", go));
			p.gObjSaebom = child(go, "Saebom", typeof(UISprite));
			p.gObjTaro = child(go, "Taro"); parts<Taro>(child(go, "Taro/Taro"));
			p.gObjMens = new[] { man(go, "b1"), man(go, "b2"), man(go, "b3") };
			p.gObjTalkBox = child(go, "talk");
			p.gObjBlackBg = off(child(go, "BlackBgPanel", typeof(UIPanel)));
			p.gObjBtnNext = button(go, "next", go);
			p.gObjSkills = off(child(go, "skills"));
			p.gObjPrologueAnis = new GameObject[0];
			p.gObjAniIntro = off(child(go, "intro", typeof(UIPanel)));
			child(p.gObjAniIntro, "img/txt", typeof(UISprite)); child(p.gObjAniIntro, "bg", typeof(UI2DSpriteAnimation));
			p.gObjAniOutro = off(child(go, "outro", typeof(UIPanel)));
			child(p.gObjAniOutro, "img", typeof(UISprite));
			p.uiLabelName = child(go, "name", typeof(UILabel)).GetComponent<UILabel>();
			p.uiLabelTalk = child(go, "line", typeof(UILabel)).GetComponent<UILabel>();
		});
	}

	/// <summary>
	/// The prologue: the intro panel, talk rows, the outro panels, the end into the tutorial, and
	/// skip once it has been played.
	/// </summary>
	[Fact]
	public void prologue_plays_panel_and_rows_then_opens_tutorial_or_is_skipped()
	{
		Prologue_Event prologue = null;
		// The shipped table is short; rows 118 and 119 of the full prologue go in before its end row.
		screens["scene_prologue"] = root => {
			prologue = buildPrologue(root);
			DataInfo.Instance.getDialogTableList().InsertRange(6, new[] {
				new DialogTable { idx = 118, symbol_img = "prologue_symbol_2" },
				new DialogTable { idx = 119, tag_type = 15, symbol_img = "prologue_symbol_3" } });
		};
		boot();
		go(Main.SCENELIST.scene_prologue);
		// Each row gets 2.2 s after the click.
		Action next = () => { click(prologue.gObjBtnNext); run(2.2f); };

		// The intro panel row moves on by itself after its 4 s wait (then the panels fade out).
		Assert.True(on(prologue.gObjAniIntro));
		Assert.False(on(prologue.gObjSkip));
		// At 3.5 s the intro still holds the talk line empty, and by 6.1 s the panel is gone and
		// the first row is shown.
		run(3.5f);
		Assert.Equal("", prologue.uiLabelTalk.text);
		run(2.6f);
		Assert.False(on(prologue.gObjAniIntro));
		Assert.Equal("Little Saebom", prologue.uiLabelName.text);
		Assert.Equal("Grandma told me magic is real.", prologue.uiLabelTalk.text);

		next();
		Assert.Equal("Meow. One day you will find out.", prologue.uiLabelTalk.text);
		// Taro's inner transform, whose position shows which slot Taro stands in.
		Transform taro = prologue.gObjTaro.transform.Find("Taro");
		Assert.Equal(new Vector3(160, -55, 0), taro.localPosition);
		next();
		Assert.Equal("Taerim", prologue.uiLabelName.text);
		next();
		Assert.Equal("Follow me, Saebom!", prologue.uiLabelTalk.text);
		Assert.Equal(new Vector3(-160, -55, 0), taro.localPosition);
		// The click lock is off after Taro's move to the left slot.
		Assert.False(Main.mBtnClickOff);

		// Row 118 fades to black and opens the outro panel, whose rows then move on by themselves, one at a time.
		next();
		// Sprite name of the outro image; each symbol row shows its symbol_img with _tw added.
		Func<string> outro = () => prologue.gObjAniOutro.transform.Find("img").GetComponent<UISprite>().spriteName;
		Assert.True(on(prologue.gObjAniOutro));
		run(3.5f);
		Assert.Equal("prologue_symbol_2_tw", outro());
		run(5f);
		Assert.Equal("prologue_symbol_3_tw", outro());

		// The end row: episode 1, and the tutorial the first time.
		run(7f);
		Assert.Equal(1, prefs.getPrefsInt(prefs.EPISODE_NO));
		Assert.Equal("scene_tutorial", scene);

		// Once played through, "skip" shows and ends it; with the tutorial done it goes home.
		prefs.setPrefsBoolean(prefs.TUTORIAL, true);
		prefs.setPrefsInt(prefs.EPISODE_PLAY_COUNT, 1);
		go(Main.SCENELIST.scene_prologue);
		Assert.True(on(prologue.gObjSkip));
		click(prologue.gObjSkip);
		run(1.5f);
		Assert.Equal(2, prefs.getPrefsInt(prefs.EPISODE_NO));
		Assert.Equal("scene_home", scene);
	}

	/// <summary>
	/// The tutorial: box, stick use, dress upgrade with the free card, the end, and skip from the
	/// start.
	/// </summary>
	[Fact]
	public void tutorial_walks_box_stick_and_dress_upgrade_and_skip_ends_at_same_level()
	{
		Tutorial_Event tutorial = null;
		UseMagicItem useShow = null;
		UpgradeMagicItem upgradeShow = null;
		CardAni cardAni = null;
		screens["scene_tutorial"] = root => {
			// The magic item screen is built in the same root, before the tutorial screen.
			screen<MagicItem>(root, (m, go) => {
				m.gObjUseMagicItemStick = off(child(go, "useStick", typeof(UIPanel)));
				useShow = m.gObjUseMagicItemStick.AddComponent<UseMagicItem>();
				m.stick = parts<Stick>(child(go, "stick"));
				m.bObjMagicItemUpgrade = off(child(go, "upgrade", typeof(UIPanel)));
				child(m.bObjMagicItemUpgrade, "bg", typeof(UISprite), typeof(TweenAlpha));
				upgradeShow = parts<UpgradeMagicItem>(m.bObjMagicItemUpgrade);
				// No star sprites are given to the upgrade show.
				upgradeShow.stars = new UISprite[0];
			});
			tutorial = screen<Tutorial_Event>(root, (t, go) => {
				// Four tabs, each with an item sprite, a name label and a buy label.
				t.tabItems = Enumerable.Range(0, 4).Select(i => {
					GameObject tab = child(go, "tab" + i);
					child(tab, "item", typeof(UISprite)); child(tab, "name", typeof(UILabel)); child(tab, "btn/buy/txt", typeof(UILabel));
					return tab;
				}).ToArray();
				t.gObjFinger = off(child(go, "finger"));
				t.gObjMagicBoxBtn = button(go, "MagicBox", go); off(child(t.gObjMagicBoxBtn, "right"));
				t.gObjMagicBox = off(child(go, "box"));
				child(t.gObjMagicBox, "bg", typeof(UISprite), typeof(TweenAlpha)); child(t.gObjMagicBox, "boxGroup", typeof(TweenScale));
				t.gObjTouch = off(button(go, "touch", go));
				t.gObjTaroMent = off(child(go, "ment")); child(t.gObjTaroMent, "Label", typeof(UILabel));
				t.gObjTopClothesInfo = child(go, "top"); child(t.gObjTopClothesInfo, "img", typeof(UISprite));
				// Five star sprites; after the upgrade, star 1 is lit and star 2 is not.
				t.gObjClothesStar = Enumerable.Range(0, 5).Select(i => child(go, "star" + i, typeof(UISprite)).GetComponent<UISprite>()).ToArray();
				t.gObjItemInfos = new[] { child(go, "info1"), child(go, "info2") };
				// Each of the four buttons gets a select child that starts off; a lit select marks
				// the button the tutorial points at.
				foreach (string b in new[] { "clothes", "stick", "use", "upgrade" }) off(child(button(go, b, go), "select"));
				t.gObjClothesBtn = child(go, "clothes"); t.gObjStickBtn = child(go, "stick"); t.gObjUse = child(go, "use"); t.gObjUpgrade = child(go, "upgrade");
				t.changeInfo = off(child(go, "changeInfo"));
				child(t.changeInfo, "clothes/img", typeof(UISprite)); child(t.changeInfo, "clothes/name", typeof(UILabel));
				child(t.changeInfo, "nextClothes/img/Sprite", typeof(UISprite)); child(t.changeInfo, "card"); child(t.changeInfo, "defaultCard", typeof(UISprite));
				t.tabs = new[] { child(go, "tab_a", typeof(UIToggle)).GetComponent<UIToggle>(), child(go, "tab_b", typeof(UIToggle)).GetComponent<UIToggle>() };
				// The card slot under card_1 has an Animator and a CardAni linked back to the
				// tutorial; its Die flag and endDie drive the card's use.
				GameObject slot = child(button(go, "card_1", go), "ui", typeof(Animator));
				foreach (string n in new[] { "bg", "icon", "name" }) child(slot, n);
				cardAni = slot.AddComponent<CardAni>();
				cardAni.mTutorialEvent = t;
				t.uiCards = new[] { slot };
				t.cards = new[] { child(go, "cardPrefab", typeof(Animator)) };
				t.gObjCardCounts = new[] { child(go, "count", typeof(UILabel)).GetComponent<UILabel>() };
				button(go, "skip", go);
				t.gObjNextClothesBtn = button(go, "nextClothes", go); child(t.gObjNextClothesBtn, "img", typeof(TweenScale));
			});
		};
		boot();
		string cardKey = prefs.MAGIC_CARD + "_1";
		// The card count is set to 5, but the tutorial sets it to 1 on load, as asserted at 403.
		prefs.setPrefsInt(cardKey, 5);
		go(Main.SCENELIST.scene_tutorial);
		// Clicks the tutorial child of that name the given number of times, for example touch 5
		// times to step through Taro's lines.
		Action<string, int> tap = (name, times) => { for (int i = 0; i < times; i++) click(tutorial.transform.Find(name).gameObject); };
		Func<string> ment = () => text(tutorial.gObjTaroMent, "Label");

		Assert.Equal(1, prefs.getPrefsInt(cardKey));
		Assert.Equal("1", tutorial.gObjCardCounts[0].text);
		Assert.True(on(tutorial.gObjMagicBoxBtn, "right") && on(tutorial.gObjFinger));
		tap("MagicBox", 1);
		Assert.True(on(tutorial.gObjMagicBox));
		Assert.Equal(Localization.Get("TUTORIAL_TARO_MENT_1"), ment());
		tap("touch", 5);
		Assert.False(on(tutorial.gObjTouch));
		Assert.True(on(tutorial.gObjStickBtn, "select"));

		// The stick is used: clicks stay off until the use show's fade ends.
		tap("stick", 1);
		Assert.True(on(tutorial.gObjUse, "select"));
		tap("use", 1);
		// Using the stick locks clicks, shows the use show, offers upgrade and hides use.
		Assert.True(Main.mBtnClickOff && on(useShow.gameObject) && on(tutorial.gObjUpgrade) && !on(tutorial.gObjUse));
		Assert.Equal(Localization.Get("TUTORIAL_TARO_MENT_6"), ment());
		useShow.useItem(2);
		run(1.1f);
		// The lock lifts only after useItem and its 1.1 s fade.
		Assert.False(Main.mBtnClickOff);
		tap("touch", 7);
		Assert.True(on(tutorial.gObjClothesBtn, "select"));

		// The dress is upgraded with the free card.
		tap("clothes", 1);
		tap("upgrade", 1);
		Assert.True(on(tutorial.changeInfo));
		tap("touch", 4);
		tap("card_1", 1);
		run(0.3f);
		// After the card is tapped, one card sits in the changeInfo holder, and the dress images
		// show level 1 and level 2.
		Assert.Equal(1, tutorial.changeInfo.transform.Find("card").childCount);
		Assert.Equal("character_clothes_tran_1", tutorial.changeInfo.transform.Find("clothes/img").GetComponent<UISprite>().spriteName);
		Assert.Equal("character_clothes_tran_2", tutorial.changeInfo.transform.Find("nextClothes/img/Sprite").GetComponent<UISprite>().spriteName);
		tap("touch", 1);
		Assert.True(tutorial.gObjNextClothesBtn.transform.Find("img").GetComponent<TweenScale>().enabled);
		tap("nextClothes", 1);
		// Confirming spends the card, sets the animator's Die flag, and after endDie raises the
		// dress to level 1 and shows the upgrade.
		Assert.Equal(0, prefs.getPrefsInt(cardKey));
		Assert.True(cardAni.GetComponent<Animator>().GetBool("Die"));
		cardAni.endDie();
		Assert.Equal(1, prefs.getPrefsInt(prefs.MAGIC_CLOTHES));
		Assert.True(on(upgradeShow.gameObject));
		run(2.5f);
		// After 2.5 s the top image shows the next dress.
		Assert.Equal("character_clothes_tran_2", tutorial.gObjTopClothesInfo.transform.Find("img").GetComponent<UISprite>().spriteName);
		Assert.Equal("p2_2_img_item_star_o", tutorial.gObjClothesStar[1].spriteName);
		Assert.Equal("p2_2_img_item_star", tutorial.gObjClothesStar[2].spriteName);
		upgradeShow.endAni();
		run(1.1f);
		Assert.Equal(Localization.Get("TUTORIAL_TARO_MENT_18"), ment());
		tap("touch", 2);
		// Two last touches mark the tutorial done, clear mTutorialStart and go home.
		Assert.True(prefs.getPrefsBoolean(prefs.TUTORIAL));
		Assert.False(Tutorial_Event.mTutorialStart);
		run(1.5f);
		Assert.Equal("scene_home", scene);

		// "skip" at the start: the free card is taken back and the dress ends at the same level.
		prefs.setPrefsInt(prefs.MAGIC_CLOTHES, 3);
		prefs.setPrefsBoolean(prefs.TUTORIAL, false);
		go(Main.SCENELIST.scene_tutorial);
		// Loading the tutorial resets a dress at level 3 to 0. Skip then leaves it at 1 with no
		// card left and the tutorial marked done.
		Assert.Equal(0, prefs.getPrefsInt(prefs.MAGIC_CLOTHES));
		tap("skip", 1);
		Assert.Equal(1, prefs.getPrefsInt(prefs.MAGIC_CLOTHES));
		Assert.Equal(0, prefs.getPrefsInt(cardKey));
		Assert.True(prefs.getPrefsBoolean(prefs.TUTORIAL));
		run(1.5f);
		Assert.Equal("scene_home", scene);
	}
}
