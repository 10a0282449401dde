/*
 * These tests build the main scene, wait out its start, then hang a notice, an upgrade popup and a
 * fully wired magic box under its popup, plus a MagicItem with use and upgrade panels. They open
 * the box through Popup.OpenPopUP, click its buttons by name, and check hearts, card counts and
 * item levels in PlayerPrefsManager. They also check Main.mBtnClickOff, which the shows set and
 * then release after a fade. One test resumes episode 1's story so that MagicBox_Event.mBtnOpenNo
 * follows the story's request rows.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

// The magic box and cards, the use and upgrade shows: the "magicBox" popup's MagicBox_Event, MagicItem
// with UseMagicItem, UpgradeMagicItem, Saebom and Stick, and the click lock.
public class MagicItemsTest : GameTest
{
	Popup popup;
	MagicBox_Event box;
	MagicItem item;
	static PlayerPrefsManager ppm { get { return PlayerPrefsManager.Instance; } }
	/// <summary>
	/// These are the sprite names for a lit and an unlit level star in both the box and the upgrade
	/// show.
	/// </summary>
	static readonly string on = "p2_2_img_item_star_o", off = "p2_2_img_item_star";

	GameObject popupObject(string name)
	{
		// Each popup is an inactive root with a bg carrying an alpha tween and a boxGroup carrying
		// a scale tween.
		GameObject p = child(popup.gameObject, name);
		p.SetActive(false);
		child(p, "bg", typeof(UISprite), typeof(TweenAlpha));
		child(p, "boxGroup", typeof(TweenScale));
		return p;
	}

	static UISprite[] sprites(GameObject parent, string name, int n)
	{
		return Enumerable.Range(0, n).Select(i => child(parent, name + i, typeof(UISprite)).GetComponent<UISprite>()).ToArray();
	}

	static T part<T>(GameObject parent, string path) where T : Component { return parent.transform.Find(path).GetComponent<T>(); }

	// The main scene's popup with the notice, the magic box (as the scene gives its fields) and the
	// upgrade popup, and the MagicItem shows.
	void build()
	{
		popup = MainScene.build("http://127.0.0.1:" + GameServer.freePort() + "/").popup;
		run(2f); // Main's start: scene_intro loaded, its click lock released
		popup.notice = popupObject("notice");
		child(popup.notice, "boxGroup/comment", typeof(UILabel));
		child(popup.notice, "boxGroup/btnGroup/one");
		child(popup.notice, "boxGroup/btnGroup/two");
		GameObject up = popup.magicItemUpgrade = popupObject("magicItemUpgrade");
		up.AddComponent<MagicItemUpgradePopup_Event>();

		GameObject b = popup.magicBox = popupObject("magicBox");
		box = b.AddComponent<MagicBox_Event>();
		// Each info field gets the parent object, built with an img child inside it.
		GameObject[] infos = new[] { "topClothes", "topStick", "midClothes", "midStick" }.Select(n => child(b, n + "/img", typeof(UISprite)).transform.parent.gameObject).ToArray();
		box.gObjTopClothesInfo = infos[0]; box.gObjTopStickInfo = infos[1]; box.gObjMiddleClothesInfo = infos[2]; box.gObjMiddleStickInfo = infos[3];
		box.gObjClothesStar = sprites(b, "clothesStar", 4);
		box.gObjStickStar = sprites(b, "stickStar", 4);
		GameObject ci = box.changeInfo = child(b, "changeInfo");
		child(ci, "defaultCard", typeof(UISprite));
		child(ci, "card");
		child(ci, "clothes/img", typeof(UISprite)); child(ci, "clothes/name", typeof(UILabel));
		child(ci, "nextClothes/img", typeof(UISprite)); child(ci, "nextClothes/price/txt", typeof(UILabel));
		// nextClothes inside changeInfo is the confirm button, and it reports to the box.
		button(ci, "nextClothes", b);
		box.tabs = Enumerable.Range(0, 3).Select(i => child(b, "tab" + i, typeof(UIToggle)).GetComponent<UIToggle>()).ToArray();
		// Each card is a button holding ui/bg. uiCards keeps the "ui" objects, and their parent
		// button's collider is what the first test checks to see a card enabled.
		box.uiCards = Enumerable.Range(1, 3).Select(i => child(button(b, "card_" + i, b), "ui/bg").transform.parent.gameObject).ToArray();
		foreach (GameObject c in box.uiCards)
		{
			child(c, "icon"); child(c, "name");
			c.AddComponent<Animator>();
			// Each CardAni points back to the box so its endDie can finish an upgrade once the
			// card's end clip is done.
			c.AddComponent<CardAni>().mMagicBoxEvent = box;
		}
		// These Animator objects are the cards that get placed under changeInfo/card when one is
		// chosen.
		box.cards = Enumerable.Range(1, 3).Select(i => new GameObject("card" + i, typeof(Animator))).ToArray();
		box.gObjCardCounts = Enumerable.Range(1, 3).Select(i => child(b, "count" + i, typeof(UILabel)).GetComponent<UILabel>()).ToArray();
		box.gObjUse = button(b, "use", b);
		box.gObjUpgrade = button(b, "upgrade", b);
		button(b, "clothes", b); button(b, "stick", b);

		GameObject m = new GameObject("MagicItem");
		m.SetActive(false);
		item = m.AddComponent<MagicItem>();
		GameObject useClothes = item.gObjUseMagicItemClothes = child(m, "useClothes", typeof(UIPanel), typeof(UseMagicItem));
		GameObject useStick = item.gObjUseMagicItemStick = child(m, "useStick", typeof(UIPanel));
		GameObject upgrade = item.bObjMagicItemUpgrade = child(m, "upgrade", typeof(UIPanel));
		foreach (GameObject g in new[] { useClothes, useStick, upgrade }) g.SetActive(false);
		child(upgrade, "bg", typeof(UISprite), typeof(TweenAlpha));
		UpgradeMagicItem u = upgrade.AddComponent<UpgradeMagicItem>();
		u.gObjItemWhite = child(upgrade, "white", typeof(UISprite));
		u.gObjCard = child(upgrade, "card", typeof(UISprite));
		u.gObjMagicClothes = child(upgrade, "clothes", typeof(UI2DSprite));
		u.gObjMagicStick = child(upgrade, "stick", typeof(UI2DSprite));
		u.stars = sprites(upgrade, "star", 4);
		Saebom s = item.saebom = child(useClothes, "Saebom", typeof(Saebom)).GetComponent<Saebom>();
		s.hairBack = child(s.gameObject, "hairBack", typeof(UISprite));
		s.accessory = child(s.gameObject, "accessory");
		s.clothes = child(s.gameObject, "clothes", typeof(UI2DSprite));
		s.hairFront = child(s.gameObject, "hairFront", typeof(UI2DSprite));
		s.white_clothes = child(s.gameObject, "white", typeof(UI2DSprite));
		Stick st = item.stick = child(useStick, "Stick", typeof(Stick)).GetComponent<Stick>();
		st.gObjStick = child(st.gameObject, "stick", typeof(UI2DSprite));
		st.gObjStickWhite = child(st.gameObject, "white", typeof(UI2DSprite));
		m.SetActive(true);
	}

	/// <summary>
	/// Buttons are found by name among every ClickEventReceiver under the box, inactive ones
	/// included. The first match wins, so names must stay unique.
	/// </summary>
	GameObject btn(string name) { return popup.magicBox.GetComponentsInChildren<ClickEventReceiver>(true).First(r => r.name == name).gameObject; }

	void noticeSays(string key)
	{
		Assert.True(popup.notice.activeSelf);
		Assert.Equal(Localization.Get(key), part<UILabel>(popup.notice, "boxGroup/comment").text);
		// The notice is closed again so the next click does not land on it.
		popup.ClosPopUP(true);
	}

	static int cards2 { get { return ppm.getPrefsInt("magic_card_2"); } }
	static int clothesLevel { get { return ppm.getPrefsInt(ppm.MAGIC_CLOTHES); } }

	static string spriteOf(GameObject go) { return go.GetComponent<UI2DSprite>().sprite2D.name; }

	[Fact]
	public void magic_box_shows_levels_and_cards_and_upgrades_with_hearts_and_a_card()
	{
		build();
		// Clothes level 1, two of card 2 and 5000 hearts show two lit clothes stars and one stick
		// star. Only card 2 is enabled, and neither use nor upgrade shows.
		ppm.setPrefsInt(ppm.MAGIC_CLOTHES, 1);
		ppm.setPrefsInt("magic_card_2", 2);
		ppm.setPrefsGold(5000);
		popup.OpenPopUP("magicBox");
		Assert.Equal(new[] { on, on, off, off }, box.gObjClothesStar.Select(s => s.spriteName));
		Assert.Equal(new[] { on, off, off, off }, box.gObjStickStar.Select(s => s.spriteName));
		Assert.Equal(new[] { "0", "2", "0" }, box.gObjCardCounts.Select(l => l.text));
		Assert.Equal(new[] { false, true, false }, box.uiCards.Select(c => c.transform.parent.GetComponent<BoxCollider2D>().enabled && c.transform.Find("bg").gameObject.activeSelf));
		Assert.False(box.gObjUse.activeSelf || box.gObjUpgrade.activeSelf);

		// Confirming without a card, or picking a card before upgrade mode, each gives its own
		// notice and changes nothing.
		click(btn("nextClothes"));
		noticeSays("MAGIC_CARD_SELECT_MESSAGE");
		click(btn("card_2"));
		noticeSays("UPGRADE_ITEM_SELECT_MESSAGE");
		click(btn("upgrade"));
		Assert.True(box.changeInfo.activeSelf);
		// The next clothes level costs 1500 and previews character_clothes_tran_3.
		Assert.Equal("1500", part<UILabel>(box.changeInfo, "nextClothes/price/txt").text);
		Assert.Equal("character_clothes_tran_3", part<UISprite>(box.changeInfo, "nextClothes/img").spriteName);
		click(btn("card_2"));
		run(0.3f);
		Transform slot = box.changeInfo.transform.Find("card");
		Assert.Equal(1, slot.childCount);
		Assert.True(slot.GetChild(0).GetComponent<Animator>().GetBool("Use"));
		Assert.False(box.changeInfo.transform.Find("defaultCard").gameObject.activeSelf);
		click(btn("nextClothes"));
		// 5000 minus 1500 leaves 3500, card 2 drops from 2 to 1 and the level goes to 2. The title
		// bar follows, the click lock is set, the box closes and the upgrade show opens.
		Assert.Equal((3500, 1, 2), (ppm.getPrefsGold(), cards2, clothesLevel));
		Assert.Equal("3500", Main.Instance.titleBar.GetComponent<TitleView>().goldTxt.text);
		Assert.True(Main.mBtnClickOff);
		Assert.False(popup.magicBox.activeSelf);
		Assert.True(item.bObjMagicItemUpgrade.activeSelf);

		// Too few hearts for level 3 (3000): nothing spent, the offerwall offered.
		ppm.setPrefsGold(-1000);
		// setPrefsGold adds its argument: 3500 minus 1000 leaves 2500, which is under the 3000
		// price for level 3.
		popup.OpenPopUP("magicBox");
		click(btn("upgrade"));
		click(btn("card_2"));
		click(btn("nextClothes"));
		noticeSays("HEART_LACK_MESSAGE");
		// The offerwall is shown once, and hearts, the card count and the level are unchanged.
		Assert.Equal(1, Day7OfferwallAds.Instance.offerwallShown);
		Assert.Equal((2500, 1, 2), (ppm.getPrefsGold(), cards2, clothesLevel));

		// The package owner pays what the panel shows, 0, though the table price is more than the hearts.
		// The last card plays its end first; the level rises when the clip calls endDie.
		ppm.setPrefsBoolean(ppm.SPECIAL_PACKAGE_KEY, true);
		click(btn("card_2"));
		run(0.3f);
		Assert.Equal("0", part<UILabel>(box.changeInfo, "nextClothes/price/txt").text);
		click(btn("nextClothes"));
		Assert.Equal((2500, 0, 2), (ppm.getPrefsGold(), cards2, clothesLevel));
		Assert.True(box.uiCards[1].GetComponent<Animator>().GetBool("Die"));
		Assert.True(popup.magicBox.activeSelf);
		// Only endDie raises the level to 3 and closes the box, so the level depends on that clip
		// event firing.
		box.uiCards[1].GetComponent<CardAni>().endDie();
		Assert.Equal(3, clothesLevel);
		Assert.False(popup.magicBox.activeSelf);

		// At the top level every clothes star is lit and card 2's bg is hidden now that none are
		// left. upgrade is refused with a warning and changeInfo stays shut.
		popup.OpenPopUP("magicBox");
		Assert.All(box.gObjClothesStar, s => Assert.Equal(on, s.spriteName));
		Assert.False(box.uiCards[1].transform.Find("bg").gameObject.activeSelf);
		click(btn("upgrade"));
		noticeSays("MAX_LEVEL_WARNING_LINES");
		Assert.False(box.changeInfo.activeSelf);
		popup.ClosPopUP();

		// The story asked for the dress: the wand is refused, the dress is used.
		MagicBox_Event.mBtnOpenNo = 2;
		// The earlier show left the click lock set, so it is cleared by hand before the box is
		// opened again.
		Main.mBtnClickOff = false;
		popup.OpenPopUP("magicBox");
		Assert.True(box.gObjUse.activeSelf);
		click(btn("stick"));
		click(btn("use"));
		noticeSays("MAGIC_DRESS_USE_MESSAGE");
		Assert.True(popup.magicBox.activeSelf);
		Assert.False(item.gObjUseMagicItemClothes.activeSelf);
		click(btn("clothes"));
		click(btn("use"));
		Assert.False(popup.magicBox.activeSelf);
		Assert.True(item.gObjUseMagicItemClothes.activeSelf);
		Assert.True(Main.mBtnClickOff);
	}

	// Episode 1 resumed after its choice row: row 5 asks for the dress, row 6 for the wand.
	static void openStory()
	{
		ppm.setPrefsInt(ppm.EPISODE_NO, 1);
		// The stored choice resumes episode 1 at the row the header comment describes.
		ppm.setPrefsString(ppm.STORY_CHOICE + "_1", "4_1_0_0");
		GameObject g = new GameObject("Story");
		// The story object is wired while inactive, then one frame lets Story_Event start. That
		// start is what leaves mBtnOpenNo at 2.
		g.SetActive(false);
		Story_Event st = g.AddComponent<Story_Event>();
		st.uiLabelTitle = child(g, "title", typeof(UILabel)).GetComponent<UILabel>();
		st.uiLabelName = child(g, "name", typeof(UILabel)).GetComponent<UILabel>();
		st.uiLabelTalk = child(g, "talk", typeof(UILabel)).GetComponent<UILabel>();
		st.gObjBackGround = child(g, "background", typeof(UI2DSprite));
		st.gObjSymbolImg1 = child(g, "symbol1"); st.gObjSymbolImg2 = child(g, "symbol2"); st.gObjMinicut = child(g, "minicut");
		st.gObjBtnNext = child(g, "next");
		st.gObjMagicBox = child(g, "magicBox/right").transform.parent.gameObject;
		st.gObjAlert = child(g, "alert/txt", typeof(UILabel)).transform.parent.gameObject;
		st.gObjSaebom = child(g, "Saebom"); st.gObjOther = child(g, "other"); st.gObjOtherGirl = child(g, "otherGirl");
		// No men are given, and the Taro component sits one level under gObjTaro with its own face
		// and clothes.
		st.gObjMens = new GameObject[0];
		st.gObjTaro = child(g, "Taro");
		Taro taro = child(st.gObjTaro, "Taro", typeof(Taro)).GetComponent<Taro>();
		taro.face = child(taro.gameObject, "face", typeof(UISprite));
		taro.clothes = child(taro.gameObject, "clothes", typeof(UISprite));
		g.SetActive(true);
		frames(1);
	}

	[Fact]
	public void use_and_upgrade_shows_the_item_at_its_level_then_the_story_goes_on_and_the_lock_is_released()
	{
		build();
		ppm.setPrefsInt(ppm.MAGIC_CLOTHES, 2);
		ppm.setPrefsInt(ppm.MAGIC_STICK, 1);
		openStory();
		Assert.Equal(2, MagicBox_Event.mBtnOpenNo);
		art("MagicClothes/g1_c_tran_3", "MagicClothes/g1_h_tran_3", "MagicClothes/g1_c_tran_3_w", "MagicStick/g1_tran2", "MagicStick/g1_tran2_x", "MagicStick/g1_tran3");
		Saebom s = item.saebom;

		// Type 1 dresses Saebom with the tran_3 art for stored level 2 and hides her accessory.
		// Type 2 shows the tran2 stick for stored level 1.
		item.OpenUseMagicItem(1);
		Assert.Equal(new[] { "g1_c_tran_3", "g1_h_tran_3", "g1_c_tran_3_w" }, new[] { s.clothes, s.hairFront, s.white_clothes }.Select(spriteOf));
		Assert.False(s.accessory.activeSelf);
		Assert.True(item.gObjUseMagicItemClothes.activeSelf);
		item.OpenUseMagicItem(2);
		Assert.Equal(new[] { "g1_tran2", "g1_tran2_x" }, new[] { item.stick.gObjStick, item.stick.gObjStickWhite }.Select(spriteOf));
		Assert.True(item.gObjUseMagicItemStick.activeSelf);

		// The dress clip's event: the flag at once; after the one-second fade the lock goes, the story moves on one row.
		Main.mBtnClickOff = true;
		// useItem sets mMagicClothesFlag at once. The lock and the panel only go after about one
		// second, when mBtnOpenNo also moves from 2 to 3.
		item.gObjUseMagicItemClothes.GetComponent<UseMagicItem>().useItem(1);
		Assert.True(Saebom.mMagicClothesFlag);
		run(0.9f);
		Assert.True(Main.mBtnClickOff);
		Assert.Equal(2, MagicBox_Event.mBtnOpenNo);
		run(0.2f);
		Assert.False(Main.mBtnClickOff);
		Assert.False(item.gObjUseMagicItemClothes.activeSelf);
		Assert.Equal(3, MagicBox_Event.mBtnOpenNo);

		// The upgrade popup: "upgrade" does nothing, "openAd" closes it.
		popup.OpenPopUP("magicItemUpgrade");
		// The buttons are made on the spot and report to the popup itself.
		click(button(popup.magicItemUpgrade, "upgrade", popup.magicItemUpgrade));
		Assert.True(popup.magicItemUpgrade.activeSelf);
		click(button(popup.magicItemUpgrade, "openAd", popup.magicItemUpgrade));
		Assert.False(popup.magicItemUpgrade.activeSelf);

		// Upgrading the wand from level 1 with card 3: shown at level 2, the popup under it closed.
		popup.OpenPopUP("magicItemUpgrade");
		Main.mBtnClickOff = true;
		// With stick level 1 and card 3, the stored level becomes 2. The show uses
		// indicator_magic_2_02, the card sprite indicator_magic_3_03, the g1_tran3 stick and three
		// lit stars, and closes the upgrade popup under it.
		item.OpenUpgradeMagicItem(3, 2);
		UpgradeMagicItem up = item.bObjMagicItemUpgrade.GetComponent<UpgradeMagicItem>();
		Assert.Equal(2, ppm.getPrefsInt(ppm.MAGIC_STICK));
		Assert.Equal("indicator_magic_2_02", up.gObjItemWhite.GetComponent<UISprite>().spriteName);
		Assert.Equal("indicator_magic_3_03", up.gObjCard.GetComponent<UISprite>().spriteName);
		Assert.Equal("g1_tran3", spriteOf(up.gObjMagicStick));
		Assert.True(up.gObjMagicStick.activeSelf && !up.gObjMagicClothes.activeSelf);
		Assert.Equal(new[] { on, on, on, off }, up.stars.Select(x => x.spriteName));
		Assert.False(popup.magicItemUpgrade.activeSelf);
		// endAni starts the same one-second release as the use show: the lock is still set at 0.9
		// s and gone at 1.1 s, along with the panel.
		up.endAni();
		run(0.9f);
		Assert.True(Main.mBtnClickOff);
		run(0.2f);
		Assert.False(Main.mBtnClickOff);
		Assert.False(item.bObjMagicItemUpgrade.activeSelf);
	}
}
