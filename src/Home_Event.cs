/*
 * Drives the home screen. On Start it restores the girl's and Taro's worn items from saved prefs,
 * fills the shop tabs and fades in the contents panel. It then picks one follow-up by priority:
 * the hidden ending, the magic test layout, the date-start layout, an episode-gated scene, a mid
 * ad, the review prompt or the package offers. OnClick routes each button by its GameObject name
 * to scene changes, popups or the buy, put_on and strip handlers. Those handlers write ownership,
 * charm and worn items to prefs, and every redraw reads them back. Static flags carry state across
 * scene loads.
 */
using System;
using System.Collections;
using UnityEngine;

public class Home_Event : EventManagerSingleTone<Home_Event>
{
	public UI2DSprite background;
	public GameObject gObjContentsPanel;
	public GameObject gObjEndingPanel;
	public UIToggle[] tabs;
	/// <summary>
	/// Shop entries for the girl, with indices 0 to 2 for hair, clothes and accessory and 3 for the
	/// set; setTabItemData relies on this order. For the first three, the slot number is parsed
	/// from the text after the first underscore in each entry's name.
	/// </summary>
	public GameObject[] tabItems;
	/// <summary>
	/// Taro shop entries in item order, so entry i is item i + 1 in the TARO_ITEM prefs keys and in
	/// TARO_ITEM_GOLD.
	/// </summary>
	public GameObject[] tabTaroItems;
	public GameObject gObjMagicBox;
	public GameObject gObjStory;
	public GameObject gObjDate;
	public GameObject gObjDiary;
	public GameObject gObjMagicTest;
	public GameObject gObjStarBalloon;
	public GameObject gObjTipBalloon;
	public Saebom saebom;
	public Taro taro;
	public UISlider uSliderCharm;
	public GameObject gObjGirlClothsParticle;
	public GameObject gObjTaroClothsParticle;
	/// <summary>
	/// Man-select tabs. setDateStartUI hides every tab but one, and onOffStartDateBtn shows them
	/// all again.
	/// </summary>
	public GameObject[] gObjMenSelectTab;
	public GameObject gObjTab2;
	public GameObject gObjDateO;
	public GameObject gObjDateX;
	/// <summary>
	/// Static, so it survives scene loads. When set, the next Start clears it and goes straight to
	/// the ending scene with ending man 3, skipping every other branch.
	/// </summary>
	public static bool mHiddenStoryFlag;
	/// <summary>
	/// Background sprites that findBackground searches by name.
	/// </summary>
	public Sprite[] spObjBackground;
	public GameObject twitterWindow;
	public GameObject packageBtn;
	public GameObject package2Btn;
	/// <summary>
	/// Static flag for an active date start. Start and equipItem/stripItem read it, and
	/// onOffStartDateBtn clears it. It is never set in this class.
	/// </summary>
	public static bool mDateStartFlag;
	/// <summary>
	/// Static, so the review prompt appears at most once per run of the app, even if the review key
	/// was never saved.
	/// </summary>
	public static bool mReviewFlag;
	/// <summary>
	/// Static; set by the first CheckPopup that gets past the bought check, and also read by
	/// PackagePopupCallBack to decide how to chain offers.
	/// </summary>
	public static bool mStartPopupFlag;
	/// <summary>
	/// Only read here. CheckPackagePopup2 waits while it is true before opening the package2 offer.
	/// </summary>
	public static bool mHeartPackageFlag;
	/// <summary>
	/// Saved episode number, read once in Start. Every episode gate and the per-episode popup keys
	/// below use it.
	/// </summary>
	private int mEpisodeNo;
	/// <summary>
	/// 1-based tab of the man whose girl items are shown. Indexing GIRL_ITEM_NO, GIRL_ITEM_GOLD and
	/// GIRL_ITEM_NAME uses mTabNo - 1.
	/// </summary>
	private int mTabNo = 1;
	private void Start()
	{
		// Restores the UI from prefs first, then starts the fade-in coroutine, then runs the
		// branch chain. Only the first matching branch runs, so the hidden story, magic test and
		// date start win over the per-episode checks. For example, date episode 4 with
		// mDateStartFlag set never reaches the review branch.
		MonoSingleton<Main>.Instance.playBgm("bgm_myroom");
		ViewPackageBtn();
		openTab(true);
		setBackground(1);
		mEpisodeNo = MonoSingleton<PlayerPrefsManager>.Instance.getPrefsInt(MonoSingleton<PlayerPrefsManager>.Instance.EPISODE_NO);
		MagicBox_Event.mBtnOpenNo = 4;
		// During a date start, setDateStartUI later picks the tab and fills it, so the default tab
		// 1 is not filled here.
		if (!mDateStartFlag)
		{
			setTabItemData(this.mTabNo);
		}
		setTaroItemData();
		saebomLookChange();
		taroLookChange();
		checkCharmHeart();
		// Runs alongside the branches below, so a scene change requested in the same Start
		// overlaps this fade.
		base.StartCoroutine(this.onOffPanel(0));
		if (mHiddenStoryFlag)
		{
			mHiddenStoryFlag = false;
			Ending_Event.mEndingMenNo = 3;
			MonoSingleton<Main>.Instance.onNextScene(Main.SCENELIST.scene_ending, true, 0.5f);
		}
		else if (MagicTest_Event.mMagicTestFlag)
		{
			// Magic test layout: the magic box and test button show and the second tab is
			// selected. magicTestEndBtnRefresh undoes this.
			this.gObjMagicBox.SetActive(true);
			this.gObjStory.SetActive(false);
			this.gObjDate.SetActive(false);
			this.gObjDiary.SetActive(false);
			this.gObjMagicTest.SetActive(true);
			openTab(false);
		}
		else if (mDateStartFlag)
		{
			// Date-start layout. The main menu buttons are hidden, and the accept/give-up buttons
			// and the tab lock are set up by setDateStartUI.
			setBackground(2);
			this.gObjMagicBox.SetActive(false);
			this.gObjStory.SetActive(false);
			this.gObjDate.SetActive(false);
			this.gObjDiary.SetActive(false);
			this.gObjMagicTest.SetActive(false);
			this.gObjDateO.SetActive(true);
			this.gObjDateX.SetActive(true);
			setDateStartUI();
		}
		else if (this.mEpisodeNo == 5 || this.mEpisodeNo == 9 || this.mEpisodeNo == 13)
		{
			// Key is MAGIC_TEST joined to the episode, e.g. "<MAGIC_TEST>_9". It is not written
			// here. If the key is already true, nothing else runs for this visit, not even
			// CheckPopup.
			string magicTestKey = MonoSingleton<Strings>.Instance.sbBuilder().AppendFormat("{0}_{1}", MonoSingleton<PlayerPrefsManager>.Instance.MAGIC_TEST, this.mEpisodeNo).ToString();
			if (!MonoSingleton<PlayerPrefsManager>.Instance.getPrefsBoolean(magicTestKey))
			{
				MonoSingleton<Main>.Instance.onNextScene(Main.SCENELIST.scene_magic_test, true, 0.5f);
			}
		}
		else if (this.mEpisodeNo == 8 || this.mEpisodeNo == 14 || this.mEpisodeNo == 18)
		{
			string charmCheckKey = MonoSingleton<Strings>.Instance.sbBuilder().AppendFormat("{0}_{1}", MonoSingleton<PlayerPrefsManager>.Instance.CHARM_CHECK, this.mEpisodeNo).ToString();
			if (!MonoSingleton<PlayerPrefsManager>.Instance.getPrefsBoolean(charmCheckKey))
			{
				// Set before the scene change, so the charm scene opens once per listed episode;
				// later visits go to CheckPopup.
				MonoSingleton<PlayerPrefsManager>.Instance.setPrefsBoolean(charmCheckKey, true);
				MonoSingleton<Main>.Instance.onNextScene(Main.SCENELIST.scene_charm, false, 0.5f);
			}
			else
			{
				this.CheckPopup();
			}
		}
		else if (this.mEpisodeNo == 4 || this.mEpisodeNo == 12)
		{
			if (!MonoSingleton<PlayerPrefsManager>.Instance.getPrefsBoolean(MonoSingleton<PlayerPrefsManager>.Instance.REVIEW_KEY))
			{
				// The saved REVIEW_KEY blocks the prompt for good, while mReviewFlag blocks it
				// only for this run. The answer is handled in reviewPopupCallBack.
				if (!Home_Event.mReviewFlag)
				{
					string line_str = Localization.Get("REVIEW_LINES", true);
					tallaDexSingleTone<Popup>.Instance.OpenPopUP("notice", line_str, new Popup.CALLBACK(reviewPopupCallBack), null, true);
				}
				else
				{
					this.CheckPopup();
				}
			}
			else
			{
				this.CheckPopup();
			}
		}
		else if (this.mEpisodeNo == 3 || this.mEpisodeNo == 6 || this.mEpisodeNo == 11 || this.mEpisodeNo == 16)
		{
			string middleAdKey = MonoSingleton<Strings>.Instance.sbBuilder().AppendFormat("{0}_{1}", MonoSingleton<PlayerPrefsManager>.Instance.MIDDLEAD_KEY, this.mEpisodeNo).ToString();
			if (!MonoSingleton<PlayerPrefsManager>.Instance.getPrefsBoolean(middleAdKey))
			{
				// Marked before the ad is shown, so each listed episode shows the mid ad once.
				// DelayCheck then goes to OpenPackagePopup, skipping the first-visit offer logic
				// in CheckPopup.
				MonoSingleton<PlayerPrefsManager>.Instance.setPrefsBoolean(middleAdKey, true);
				Day7ADLib.Instance.ShowADMid(Day7ADLib.AniType.none);
				base.StartCoroutine(this.DelayCheck());
			}
			else
			{
				this.CheckPopup();
			}
		}
		else
		{
			this.CheckPopup();
		}
	}
	private void CheckPopup()
	{
		// Once SPECIAL_PACKAGE_KEY is true, the per-episode route runs every time, and
		// PackagePopupTodayOpen redirects it to the package2 offer.
		if (!MonoSingleton<PlayerPrefsManager>.Instance.getPrefsBoolean(MonoSingleton<PlayerPrefsManager>.Instance.SPECIAL_PACKAGE_KEY))
		{
			// mStartPopupFlag is static: the first home visit of a run shows the package offer (or
			// the package2 offer if the package one was already seen today). Later visits go
			// through the per-episode rules in OpenPackagePopup.
			if (!Home_Event.mStartPopupFlag)
			{
				Home_Event.mStartPopupFlag = true;
				if (MonoSingleton<PlayerPrefsManager>.Instance.getPrefsBoolean(MonoSingleton<PlayerPrefsManager>.Instance.SPECIAL_PACKAGE_POPUP_TODAY_KEY))
				{
					if (!MonoSingleton<PlayerPrefsManager>.Instance.getPrefsBoolean(MonoSingleton<PlayerPrefsManager>.Instance.SPECIAL_PACKAGE2_POPUP_TODAY_KEY))
					{
						this.OpenPackage2Popup(this.mEpisodeNo);
					}
				}
				else
				{
					// mEpisodeNo is passed as the popup's caller object. PackagePopupCallBack
					// casts it back to int when mStartPopupFlag is false.
					tallaDexSingleTone<Popup>.Instance.OpenPopUP("package", null, new Popup.CALLBACK(this.PackagePopupCallBack), this.mEpisodeNo, false);
				}
			}
			else
			{
				this.OpenPackagePopup();
			}
		}
		else
		{
			this.OpenPackagePopup();
		}
	}
	private void OpenPackagePopup()
	{
		// Package offers are limited to these episode numbers; any other episode shows nothing
		// from here.
		if (this.mEpisodeNo == 1 || this.mEpisodeNo == 2 || this.mEpisodeNo == 4 || this.mEpisodeNo == 6 || this.mEpisodeNo == 8 || this.mEpisodeNo == 10 || this.mEpisodeNo == 12 || this.mEpisodeNo == 14 || this.mEpisodeNo == 16)
		{
			this.PackagePopupTodayOpen(false, this.mEpisodeNo);
		}
	}
	public void ViewPackageBtn()
	{
		// When the first package is owned, its button is hidden and the package2 button is moved
		// to its x and y with z = 0, so the remaining button takes the first slot.
		if (MonoSingleton<PlayerPrefsManager>.Instance.getPrefsBoolean(MonoSingleton<PlayerPrefsManager>.Instance.SPECIAL_PACKAGE_KEY))
		{
			this.packageBtn.SetActive(false);
			this.package2Btn.transform.localPosition = new Vector3(this.packageBtn.transform.localPosition.x, this.packageBtn.transform.localPosition.y, 0f);
		}
		if (MonoSingleton<PlayerPrefsManager>.Instance.getPrefsBoolean(MonoSingleton<PlayerPrefsManager>.Instance.SPECIAL_PACKAGE2_KEY))
		{
			this.package2Btn.SetActive(false);
		}
	}
	private void setDateStartUI()
	{
		// Reads the episode from prefs again rather than using mEpisodeNo. Only episodes 4, 8 and
		// 14 have a mapping. Any other value keeps man 0 and row 0.
		int episodeNo = MonoSingleton<PlayerPrefsManager>.Instance.getPrefsInt(MonoSingleton<PlayerPrefsManager>.Instance.EPISODE_NO);
		int menNo = 0;
		int dateItemRow = 0;
		switch (episodeNo)
		{
		case 4:
			menNo = 0;
			dateItemRow = 0;
			break;
		case 8:
			menNo = 1;
			dateItemRow = 2;
			break;
		case 14:
			menNo = 2;
			dateItemRow = 4;
			break;
		}
		// itemsOn holds the item number worn in each of the three girl slots, with 0 for a
		// stripped slot.
		int[] itemsOn = new int[3];
		for (int i = 0; i < 3; i++)
		{
			string key = MonoSingleton<Strings>.Instance.sbBuilder().AppendFormat("{0}_{1}", MonoSingleton<PlayerPrefsManager>.Instance.GIRL_ITEM_ON, i).ToString();
			itemsOn[i] = MonoSingleton<PlayerPrefsManager>.Instance.getPrefsInt(key);
		}
		int matchCount = 0;
		// dateItemRow picks the row of DATE_ITEM_NO for this date episode: episode 4 uses row 0, 8 uses
		// row 2 and 14 uses row 4. Any other episode falls back to row 0 and tab 1.
		int[] dateItems = MonoSingleton<Strings>.Instance.DATE_ITEM_NO[dateItemRow];
		// Counts each pairing of a worn item with an equal entry in the row. Example: if hair and
		// clothes both appear in the row and the accessory does not, matchCount is 2 and the lock
		// on date_o is hidden. If a value occurs twice in the row, it counts twice.
		for (int j = 0; j < itemsOn.Length; j++)
		{
			for (int k = 0; k < dateItems.Length; k++)
			{
				if (itemsOn[j] == dateItems[k])
				{
					matchCount++;
				}
			}
		}
		if (matchCount >= 2)
		{
			this.gObjDateO.transform.Find("lock").gameObject.SetActive(false);
		}
		else
		{
			this.gObjDateO.transform.Find("lock").gameObject.SetActive(true);
		}
		this.gObjStarBalloon.SetActive(false);
		this.gObjTipBalloon.SetActive(true);
		// The second tab is hidden for the whole date start. onOffStartDateBtn shows it again.
		this.gObjTab2.SetActive(false);
		// During a date start, only the man tab at index menNo stays visible. mTabNo is 1-based, so
		// it is set to menNo + 1 to match that tab.
		for (int l = 0; l < this.gObjMenSelectTab.Length; l++)
		{
			if (l != menNo)
			{
				this.gObjMenSelectTab[l].SetActive(false);
			}
		}
		this.mTabNo = menNo + 1;
		this.setTabItemData(this.mTabNo);
	}
	private void setBackground(int type)
	{
		string spriteName = string.Empty;
		// Type 1 is the room background and type 2 the date-start background. Any other type
		// matches neither name and leaves spriteName unchanged.
		if (type == 1)
		{
			spriteName = "p1_1_bg1";
		}
		else if (type == 2)
		{
			spriteName = "bg_47";
		}
		this.background.sprite2D = this.findBackground(spriteName);
	}
	public void magicTestEndBtnRefresh()
	{
		// Restores the normal menu after a magic test and selects the first tab. The magic box
		// itself is left as it is.
		this.gObjStory.SetActive(true);
		this.gObjDate.SetActive(true);
		this.gObjDiary.SetActive(true);
		this.gObjMagicTest.SetActive(false);
		this.openTab(true);
	}
	private void openTab(bool flag)
	{
		// true selects tabs[0] and clears tabs[1]; false does the reverse.
		if (flag)
		{
			this.tabs[0].Set(true, true);
			this.tabs[1].Set(false, true);
		}
		else
		{
			this.tabs[0].Set(false, true);
			this.tabs[1].Set(true, true);
		}
	}
	private void OnApplicationPause(bool pause)
	{
		if (pause)
		{
		}
	}
	public override void OnClick(GameObject gui)
	{
		MonoSingleton<Main>.Instance.playSingleffect("e_button");
		// Tab buttons are named like "ManTab_2": the text after the first underscore is parsed,
		// giving mTabNo 2. The list is then redrawn for that man.
		if (gui.name.IndexOf("ManTab_") >= 0)
		{
			this.mTabNo = int.Parse(gui.name.Split(new char[]
			{
				'_'
			})[1]);
			this.setTabItemData(this.mTabNo);
			return;
		}
		if ("MagicBox".Equals(gui.name))
		{
			tallaDexSingleTone<Popup>.Instance.OpenPopUP("magicBox", null, null, null, false);
			return;
		}
		if ("Story".Equals(gui.name))
		{
			// From episode 19, the story button leads to the ending instead of the story map.
			if (this.mEpisodeNo >= 19)
			{
				// ENDING_MEN below 0, or never saved, means no ending man is chosen yet. The ending panel is opened
				// instead of the ending scene.
				int endingMen = MonoSingleton<PlayerPrefsManager>.Instance.getPrefsInt(MonoSingleton<PlayerPrefsManager>.Instance.ENDING_MEN);
				if (endingMen < 0 || !MonoSingleton<PlayerPrefsManager>.Instance.hasPrefsKey(MonoSingleton<PlayerPrefsManager>.Instance.ENDING_MEN))
				{
					base.StartCoroutine(this.onOffPanel(1));
				}
				else
				{
					Ending_Event.mEndingMenNo = endingMen;
					MonoSingleton<Main>.Instance.onNextScene(Main.SCENELIST.scene_ending, true, 0.5f);
				}
			}
			else if (this.mEpisodeNo == 4 || this.mEpisodeNo == 8 || this.mEpisodeNo == 14)
			{
				// For date episodes, the DATE_START key for that episode chooses the scene. A true
				// key goes to the story map, and an unset or false key goes to the date-start
				// scene.
				string key = MonoSingleton<Strings>.Instance.sbBuilder().AppendFormat("{0}_{1}", MonoSingleton<PlayerPrefsManager>.Instance.DATE_START, this.mEpisodeNo).ToString();
				if (MonoSingleton<PlayerPrefsManager>.Instance.getPrefsBoolean(key))
				{
					MonoSingleton<Main>.Instance.onNextScene(Main.SCENELIST.scene_story_map, true, 0.5f);
				}
				else
				{
					MonoSingleton<Main>.Instance.onNextScene(Main.SCENELIST.scene_date_start, true, 0.5f);
				}
			}
			else
			{
				MonoSingleton<Main>.Instance.onNextScene(Main.SCENELIST.scene_story_map, true, 0.5f);
			}
			return;
		}
		if ("Date".Equals(gui.name))
		{
			MonoSingleton<Main>.Instance.onNextScene(Main.SCENELIST.scene_date_map, true, 0.5f);
			return;
		}
		if ("Diary".Equals(gui.name))
		{
			MonoSingleton<Main>.Instance.onNextScene(Main.SCENELIST.scene_diary, true, 0.5f);
			return;
		}
		if ("ready".Equals(gui.name))
		{
			MonoSingleton<Main>.Instance.onNextScene(Main.SCENELIST.scene_magic_test, true, 0.5f);
			return;
		}
		if ("buy".Equals(gui.name))
		{
			// The button sits two levels below its shop entry, and the entry name tells the kind.
			// For example, "taro_item_3" splits into three parts and part 2 gives item 3. Girl
			// entries give their slot from part 1.
			if (gui.transform.parent.parent.name.IndexOf("taro_item_") >= 0)
			{
				int itemNo = int.Parse(gui.transform.parent.parent.name.Split(new char[]
				{
					'_'
				})[2]);
				string itemName = gui.transform.parent.parent.Find("name").GetComponent<UILabel>().text;
				// Taro items post with a fixed "+0" heart text. Girl items below post the text of
				// the entry's charm label.
				this.twitterWindow.GetComponent<TwitterToItemBuy>().SetPostData(itemName, TwitterToItemBuy.EItemType.single, "+0");
				this.buyTaroItem(itemNo);
			}
			else
			{
				int slot = int.Parse(gui.transform.parent.parent.name.Split(new char[]
				{
					'_'
				})[1]);
				string itemName = gui.transform.parent.parent.Find("name").GetComponent<UILabel>().text;
				TwitterToItemBuy.EItemType itemType = TwitterToItemBuy.EItemType.single;
				string heart = gui.transform.parent.parent.Find("charm").GetComponentInChildren<UILabel>().text;
				// Slot 3 is the set. checkSetItem refuses it if any of the three single pieces of
				// this tab is already owned, and that return leaves gold and prefs untouched.
				if (slot == 3)
				{
					if (this.checkSetItem())
					{
						string line_str = Localization.Get("PAKAGE_BUY_FAIL", true);
						tallaDexSingleTone<Popup>.Instance.OpenPopUP("notice", line_str, null, null, false);
						return;
					}
					itemType = TwitterToItemBuy.EItemType.@set;
				}
				this.twitterWindow.GetComponent<TwitterToItemBuy>().SetPostData(itemName, itemType, heart);
				this.buyItem(slot);
			}
			return;
		}
		if ("put_on".Equals(gui.name))
		{
			if (gui.transform.parent.parent.name.IndexOf("taro_item_") >= 0)
			{
				int itemNo = int.Parse(gui.transform.parent.parent.name.Split(new char[]
				{
					'_'
				})[2]);
				this.equipTaroItem(itemNo);
			}
			else
			{
				int slot = int.Parse(gui.transform.parent.parent.name.Split(new char[]
				{
					'_'
				})[1]);
				// GIRL_ITEM_NO holds strings, so the item number of this man's slot is parsed
				// before being saved as worn.
				int itemNo = int.Parse(MonoSingleton<Strings>.Instance.GIRL_ITEM_NO[this.mTabNo - 1][slot]);
				this.equipItem(slot, itemNo);
			}
			return;
		}
		if ("strip".Equals(gui.name))
		{
			if (gui.transform.parent.parent.name.IndexOf("taro_item_") >= 0)
			{
				int itemNo = int.Parse(gui.transform.parent.parent.name.Split(new char[]
				{
					'_'
				})[2]);
				this.stripTaroItem(itemNo);
			}
			else
			{
				int slot = int.Parse(gui.transform.parent.parent.name.Split(new char[]
				{
					'_'
				})[1]);
				this.stripItem(slot);
			}
			return;
		}
		if ("StarBalloonBtn".Equals(gui.name))
		{
			// Each click starts its own five-second timer in taroTipBalloon.
			base.StartCoroutine(this.taroTipBalloon());
			return;
		}
		if ("date_o".Equals(gui.name))
		{
			// Accepting the date goes to the date map. mDateStartFlag is not cleared in this class
			// on this path.
			MonoSingleton<Main>.Instance.onNextScene(Main.SCENELIST.scene_date_map, true, 0.5f);
			return;
		}
		if ("date_x".Equals(gui.name))
		{
			string line_str = Localization.Get("REALLY_GIVE_UP_ASK", true);
			// Giving up takes two steps: this confirm popup, then a help popup whose callback
			// restores the normal home via onOffStartDateBtn.
			tallaDexSingleTone<Popup>.Instance.OpenPopUP("notice", line_str, new Popup.CALLBACK(this.dateXCallBack), null, true);
			return;
		}
		if ("package".Equals(gui.name))
		{
			tallaDexSingleTone<Popup>.Instance.OpenPopUP("package", null, null, null, false);
			return;
		}
		if ("package2".Equals(gui.name))
		{
			tallaDexSingleTone<Popup>.Instance.OpenPopUP("package2", null, null, null, false);
		}
	}
	public void dateXCallBack(bool bOK, object caller)
	{
		if (bOK)
		{
			string line_str = Localization.Get("DATE_GIVE_UP_HELP_LINES", true);
			tallaDexSingleTone<Popup>.Instance.OpenPopUP("notice", line_str, new Popup.CALLBACK(this.dateXGoHomeCallBack), null, false);
		}
	}
	public void dateXGoHomeCallBack(bool bOK, object caller)
	{
		// The help popup's result is ignored; either answer restores the home layout.
		base.StartCoroutine(this.onOffStartDateBtn());
	}
	public IEnumerator onOffStartDateBtn()
	{
		// Cleared first, so later equip and strip calls stop re-running setDateStartUI. The swap
		// happens between fade-in and fade-out, while the screen is covered.
		Home_Event.mDateStartFlag = false;
		base.StartCoroutine(MonoSingleton<Main>.Instance.titleBarOnOff(false));
		yield return base.StartCoroutine(MonoSingleton<Main>.Instance.onFadeIn(null));
		this.setBackground(1);
		this.gObjMagicBox.SetActive(true);
		this.gObjStory.SetActive(true);
		this.gObjDate.SetActive(true);
		this.gObjDiary.SetActive(true);
		this.gObjMagicTest.SetActive(false);
		this.gObjDateO.SetActive(false);
		this.gObjDateX.SetActive(false);
		this.gObjStarBalloon.SetActive(true);
		this.gObjTipBalloon.SetActive(false);
		this.gObjTab2.SetActive(true);
		for (int i = 0; i < this.gObjMenSelectTab.Length; i++)
		{
			this.gObjMenSelectTab[i].SetActive(true);
		}
		// mTabNo still holds the date man's tab from setDateStartUI, so that man's items stay
		// shown.
		this.setTabItemData(this.mTabNo);
		base.StartCoroutine(MonoSingleton<Main>.Instance.titleBarOnOff(true));
		base.StartCoroutine(MonoSingleton<Main>.Instance.onFadeOut(null));
		yield break;
	}
	private IEnumerator taroTipBalloon()
	{
		// Shows the tip balloon in place of the star balloon for 5 seconds, then swaps back.
		this.gObjStarBalloon.SetActive(false);
		this.gObjTipBalloon.SetActive(true);
		yield return new WaitForSeconds(5f);
		this.gObjStarBalloon.SetActive(true);
		this.gObjTipBalloon.SetActive(false);
		yield break;
	}
	private void reviewPopupCallBack(bool bOK, object caller)
	{
		// Set for either answer, so a "no" also stops the prompt for this run. REVIEW_KEY is not
		// written here.
		Home_Event.mReviewFlag = true;
		if (bOK)
		{
			Application.OpenURL(Localization.Get("REVIEW-AND-URL", true));
		}
		// Both answers continue to the package offers after a 1-second wait.
		base.StartCoroutine(this.DelayCheck());
	}
	private IEnumerator DelayCheck()
	{
		// The one-second wait keeps the package popup from opening straight over the ad or the
		// review prompt that came before.
		yield return new WaitForSeconds(1f);
		this.OpenPackagePopup();
		yield break;
	}
	public IEnumerator onOffPanel(int param)
	{
		// 0 shows the contents panel with the title bar, and 1 shows the ending panel without it.
		// Each swap happens between onFadeIn and onFadeOut. Any other value does nothing.
		if (param == 0)
		{
			base.StartCoroutine(MonoSingleton<Main>.Instance.titleBarOnOff(true));
			yield return base.StartCoroutine(MonoSingleton<Main>.Instance.onFadeIn(null));
			this.gObjContentsPanel.SetActive(true);
			this.gObjEndingPanel.SetActive(false);
			yield return base.StartCoroutine(MonoSingleton<Main>.Instance.onFadeOut(null));
		}
		else if (param == 1)
		{
			base.StartCoroutine(MonoSingleton<Main>.Instance.titleBarOnOff(false));
			yield return base.StartCoroutine(MonoSingleton<Main>.Instance.onFadeIn(null));
			this.gObjContentsPanel.SetActive(false);
			this.gObjEndingPanel.SetActive(true);
			yield return base.StartCoroutine(MonoSingleton<Main>.Instance.onFadeOut(null));
		}
		yield break;
	}
	private void checkCharmHeart()
	{
		int lookCharm = MonoSingleton<PlayerPrefsManager>.Instance.getPrefsInt(MonoSingleton<PlayerPrefsManager>.Instance.LOOK_CHARM_SCORE);
		// Maps the charm score to the slider as score / 300; the * 100 / 100 cancels out. Example:
		// score 150 gives 0.5, and score 300 fills the bar.
		float value = lookCharm / 300f * 100f / 100f;

		this.uSliderCharm.value = value;
	}
	private bool checkSetItem()
	{
		// True if any one of the three single pieces of the current man's tab is already owned. It
		// reads GIRL_ITEM_<slot>_<itemNo> for slots 0 to 2.
		bool result = false;
		for (int i = 0; i < 3; i++)
		{
			int itemNo = int.Parse(MonoSingleton<Strings>.Instance.GIRL_ITEM_NO[this.mTabNo - 1][i]);
			string key = MonoSingleton<Strings>.Instance.sbBuilder().AppendFormat("{0}_{1}_{2}", MonoSingleton<PlayerPrefsManager>.Instance.GIRL_ITEM, i, itemNo).ToString();
			if (MonoSingleton<PlayerPrefsManager>.Instance.getPrefsBoolean(key))
			{
				result = true;
				break;
			}
		}
		return result;
	}
	private void setTabItemData(int selectNo)
	{
		// Sprite names get the 1-based man number appended; selectNo 2 gives "character_hair_2",
		// "character_clothes_2" and so on.
		string hairImg = "character_hair";
		string clothesImg = "character_clothes";
		string accImg = "character_acc";
		string packImg = "character_pack";
		for (int i = 0; i < this.tabItems.Length; i++)
		{
			string spriteName = string.Empty;
			switch (i)
			{
			case 0:
				spriteName = MonoSingleton<Strings>.Instance.sbBuilder().AppendFormat("{0}_{1}", hairImg, selectNo).ToString();
				break;
			case 1:
				spriteName = MonoSingleton<Strings>.Instance.sbBuilder().AppendFormat("{0}_{1}", clothesImg, selectNo).ToString();
				break;
			case 2:
				spriteName = MonoSingleton<Strings>.Instance.sbBuilder().AppendFormat("{0}_{1}", accImg, selectNo).ToString();
				break;
			case 3:
				spriteName = MonoSingleton<Strings>.Instance.sbBuilder().AppendFormat("{0}_{1}", packImg, selectNo).ToString();
				break;
			}
			this.tabItems[i].transform.Find("item").GetComponent<UISprite>().spriteName = spriteName;
			this.tabItems[i].transform.Find("name").GetComponent<UILabel>().text = MonoSingleton<StringDatas>.Instance.GIRL_ITEM_NAME[selectNo - 1][i];
			this.tabItems[i].transform.Find("btn").Find("buy").Find("txt").GetComponent<UILabel>().text = MonoSingleton<Strings>.Instance.GIRL_ITEM_GOLD[selectNo - 1][i];
			// Only the three single pieces get button states. The set entry at index 3 gets art,
			// name and price, but its buttons stay as they are.
			if (i < 3)
			{
				int slot = int.Parse(this.tabItems[i].name.Split(new char[]
				{
					'_'
				})[1]);
				int itemNo = int.Parse(MonoSingleton<Strings>.Instance.GIRL_ITEM_NO[selectNo - 1][slot]);
				string key = MonoSingleton<Strings>.Instance.sbBuilder().AppendFormat("{0}_{1}_{2}", MonoSingleton<PlayerPrefsManager>.Instance.GIRL_ITEM, slot, itemNo).ToString();
				// Three states: not owned shows buy; owned and worn, meaning GIRL_ITEM_ON for the
				// slot equals this number, shows strip; owned but not worn shows put_on.
				if (MonoSingleton<PlayerPrefsManager>.Instance.getPrefsBoolean(key))
				{
					string itemOnKey = MonoSingleton<Strings>.Instance.sbBuilder().AppendFormat("{0}_{1}", MonoSingleton<PlayerPrefsManager>.Instance.GIRL_ITEM_ON, slot).ToString();
					if (itemNo == MonoSingleton<PlayerPrefsManager>.Instance.getPrefsInt(itemOnKey))
					{
						this.viewItemOnOff(this.tabItems[i], false, false, true);
					}
					else
					{
						this.viewItemOnOff(this.tabItems[i], false, true, false);
					}
				}
				else
				{
					this.viewItemOnOff(this.tabItems[i], true, false, false);
				}
			}
		}
	}
	private void setTaroItemData()
	{
		// TARO_ITEM_ON holds the 1-based worn item, with 0 after stripTaroItem. It is compared
		// with i + 1 to find the worn entry.
		int taroItemOn = MonoSingleton<PlayerPrefsManager>.Instance.getPrefsInt(MonoSingleton<PlayerPrefsManager>.Instance.TARO_ITEM_ON);
		for (int i = 0; i < this.tabTaroItems.Length; i++)
		{
			this.tabTaroItems[i].transform.Find("btn").Find("buy").Find("txt").GetComponent<UILabel>().text = MonoSingleton<Strings>.Instance.TARO_ITEM_GOLD[i];
			string key = MonoSingleton<Strings>.Instance.sbBuilder().AppendFormat("{0}_{1}", MonoSingleton<PlayerPrefsManager>.Instance.TARO_ITEM, i + 1).ToString();
			if (MonoSingleton<PlayerPrefsManager>.Instance.getPrefsBoolean(key))
			{
				if (taroItemOn == i + 1)
				{
					this.viewItemOnOff(this.tabTaroItems[i], false, false, true);
				}
				else
				{
					this.viewItemOnOff(this.tabTaroItems[i], false, true, false);
				}
			}
			else
			{
				this.viewItemOnOff(this.tabTaroItems[i], true, false, false);
			}
		}
	}
	private void viewItemOnOff(GameObject obj, bool buyFlag, bool putOnFlag, bool stripFlag)
	{
		// Exactly one of buy, put_on and strip is expected to be true at each call site here.
		obj.transform.Find("btn").Find("buy").gameObject.SetActive(buyFlag);
		obj.transform.Find("btn").Find("put_on").gameObject.SetActive(putOnFlag);
		obj.transform.Find("btn").Find("strip").gameObject.SetActive(stripFlag);
	}
	private void buyTaroItem(int itemNo)
	{
		// TARO_ITEM_GOLD is 0-based, so item 1 reads index 0.
		int gold = int.Parse(MonoSingleton<Strings>.Instance.TARO_ITEM_GOLD[itemNo - 1]);
		if (MonoSingleton<PlayerPrefsManager>.Instance.getPrefsGold() < gold)
		{
			string line_str = Localization.Get("HEART_WANT_LINES", true);
			tallaDexSingleTone<Popup>.Instance.OpenPopUP("notice", line_str, new Popup.CALLBACK(MonoSingleton<Main>.Instance.goldFailOpenOfferwall), null, true);
			return;
		}
		// The price is passed as a negative amount, and the title bar is redrawn from the new
		// total.
		MonoSingleton<PlayerPrefsManager>.Instance.setPrefsGold(-gold);
		MonoSingleton<Main>.Instance.titleBar.GetComponent<TitleView>().viewGoldUI();
		string key = MonoSingleton<Strings>.Instance.sbBuilder().AppendFormat("{0}_{1}", MonoSingleton<PlayerPrefsManager>.Instance.TARO_ITEM, itemNo).ToString();
		MonoSingleton<PlayerPrefsManager>.Instance.setPrefsBoolean(key, true);
		Day7OfferwallAds.Instance.SendRetention(MonoSingleton<StringDatas>.Instance.TARO_ITEM_NAME[itemNo - 1]);
		// Shows the share window with Taro as the character. The post text was already set in
		// OnClick before this purchase.
		this.twitterWindow.SetActive(true);
		this.twitterWindow.GetComponent<TwitterToItemBuy>().showChr = TwitterToItemBuy.EShowChr.Taro;
		// Buying also wears the item at once and redraws Taro's buttons.
		this.equipTaroItem(itemNo);
	}
	private void buyItem(int itemType)
	{
		int gold = int.Parse(MonoSingleton<Strings>.Instance.GIRL_ITEM_GOLD[this.mTabNo - 1][itemType]);
		if (MonoSingleton<PlayerPrefsManager>.Instance.getPrefsGold() < gold)
		{
			// Not enough hearts: the offer popup is used when the ad flag is on; otherwise a plain
			// notice with a fixed line is shown, with no callback.
			if (Day7ADLib.Instance.isUseDay7Ad())
			{
				string line_str = Localization.Get("HEART_WANT_LINES", true);
				tallaDexSingleTone<Popup>.Instance.OpenPopUP("notice", line_str, new Popup.CALLBACK(MonoSingleton<Main>.Instance.goldFailOpenOfferwall), null, true);
			}
			else
			{
				string line_str = "[1a2e45]ハートが足りない\nミュー！[-]";
				tallaDexSingleTone<Popup>.Instance.OpenPopUP("notice", line_str, null, null, false);
			}
			return;
		}
		MonoSingleton<PlayerPrefsManager>.Instance.setPrefsGold(-gold);
		MonoSingleton<Main>.Instance.titleBar.GetComponent<TitleView>().viewGoldUI();
		// A set purchase charges the set price once and then grants all three pieces through
		// bindBuyItem. That adds 30 + 50 + 20 = 100 charm and equips each piece in turn. One
		// retention event is sent per piece, plus one for the set.
		if (itemType == 3)
		{
			for (int i = 0; i < 3; i++)
			{
				this.bindBuyItem(i);
			}
			Day7OfferwallAds.Instance.SendRetention(MonoSingleton<StringDatas>.Instance.GIRL_ITEM_NAME[this.mTabNo - 1][3]);
		}
		else
		{
			this.bindBuyItem(itemType);
		}
	}
	private void bindBuyItem(int itemType)
	{
		// Ownership key is GIRL_ITEM_<slot>_<itemNo>, the same key checkSetItem and setTabItemData
		// read.
		int itemNo = int.Parse(MonoSingleton<Strings>.Instance.GIRL_ITEM_NO[this.mTabNo - 1][itemType]);
		string key = MonoSingleton<Strings>.Instance.sbBuilder().AppendFormat("{0}_{1}_{2}", MonoSingleton<PlayerPrefsManager>.Instance.GIRL_ITEM, itemType, itemNo).ToString();
		MonoSingleton<PlayerPrefsManager>.Instance.setPrefsBoolean(key, true);
		Day7OfferwallAds.Instance.SendRetention(MonoSingleton<StringDatas>.Instance.GIRL_ITEM_NAME[this.mTabNo - 1][itemType]);
		int lookCharm = MonoSingleton<PlayerPrefsManager>.Instance.getPrefsInt(MonoSingleton<PlayerPrefsManager>.Instance.LOOK_CHARM_SCORE);
		// Charm gained per slot: hair 30, clothes 50, accessory 20. Example: score 120 after
		// buying clothes becomes 170, and the slider shows 170 / 300, about 0.57.
		switch (itemType)
		{
		case 0:
			lookCharm += 30;
			break;
		case 1:
			lookCharm += 50;
			break;
		case 2:
			lookCharm += 20;
			break;
		}
		MonoSingleton<PlayerPrefsManager>.Instance.setPrefsInt(MonoSingleton<PlayerPrefsManager>.Instance.LOOK_CHARM_SCORE, lookCharm);
		this.checkCharmHeart();
		this.twitterWindow.SetActive(true);
		this.twitterWindow.GetComponent<TwitterToItemBuy>().showChr = TwitterToItemBuy.EShowChr.Saebom;
		// Buying wears the piece at once, which also redraws the list and, during a date start,
		// the lock.
		this.equipItem(itemType, itemNo);
	}
	private void equipTaroItem(int itemNo)
	{
		// Only one Taro item can be worn; saving a new number replaces the old one.
		MonoSingleton<PlayerPrefsManager>.Instance.setPrefsInt(MonoSingleton<PlayerPrefsManager>.Instance.TARO_ITEM_ON, itemNo);
		this.gObjTaroClothsParticle.SetActive(true);
		this.taroLookChange();
		MonoSingleton<Main>.Instance.playEffect("e_changelook", false, 0f, 0f);
		this.setTaroItemData();
	}
	private void stripTaroItem(int itemNo)
	{
		// Saves 0, which taroLookChange reads as no clothes and setTaroItemData as nothing worn.
		MonoSingleton<PlayerPrefsManager>.Instance.setPrefsInt(MonoSingleton<PlayerPrefsManager>.Instance.TARO_ITEM_ON, 0);
		this.taroLookChange();
		this.setTaroItemData();
	}
	private void equipItem(int itemType, int itemNo)
	{
		// Only one item per slot is worn: GIRL_ITEM_ON_<slot> is overwritten, and setTabItemData
		// then shows put_on for the item it replaced.
		string key = MonoSingleton<Strings>.Instance.sbBuilder().AppendFormat("{0}_{1}", MonoSingleton<PlayerPrefsManager>.Instance.GIRL_ITEM_ON, itemType).ToString();
		MonoSingleton<PlayerPrefsManager>.Instance.setPrefsInt(key, itemNo);
		this.gObjGirlClothsParticle.SetActive(true);
		this.saebomLookChange();
		MonoSingleton<Main>.Instance.playSingleffect("e_changelook");
		this.setTabItemData(this.mTabNo);
		// During a date start the worn items decide the date_o lock, so it is recomputed after
		// every change.
		if (Home_Event.mDateStartFlag)
		{
			this.setDateStartUI();
		}
	}
	private void stripItem(int itemType)
	{
		string key = MonoSingleton<Strings>.Instance.sbBuilder().AppendFormat("{0}_{1}", MonoSingleton<PlayerPrefsManager>.Instance.GIRL_ITEM_ON, itemType).ToString();
		// Saves 0 for the slot. 0 matches no case in saebomLookChange, so that part falls back to
		// -1 or null.
		MonoSingleton<PlayerPrefsManager>.Instance.setPrefsInt(key, 0);
		this.saebomLookChange();
		this.setTabItemData(this.mTabNo);
		if (Home_Event.mDateStartFlag)
		{
			this.setDateStartUI();
		}
	}
	private void saebomLookChange()
	{
		// Builds the girl's look from the three worn-slot values. Each known item number sets the
		// hair, clothes (fashion) or accessory index. Unknown values,
		// including 0 for a stripped slot, leave the index at -1.
		int hair = -1;
		string uClothes = null;
		string uAccessary = null;
		int fashion = -1;
		int accessory = -1;
		for (int i = 0; i < 3; i++)
		{
			string key = MonoSingleton<Strings>.Instance.sbBuilder().AppendFormat("{0}_{1}", MonoSingleton<PlayerPrefsManager>.Instance.GIRL_ITEM_ON, i).ToString();
			int onItemNo = MonoSingleton<PlayerPrefsManager>.Instance.getPrefsInt(key);
			switch (onItemNo)
			{
			case 1:
				hair = (int)GIRL_HAIR.HAIR_1;
				break;
			case 4:
				hair = (int)GIRL_HAIR.HAIR_2;
				break;
			case 7:
				hair = (int)GIRL_HAIR.HAIR_3;
				break;
			case 21:
				hair = (int)GIRL_HAIR.HAIR_4;
				break;
			// Clothes indices start at 1, while hair and accessory start at 0. The GIRL_CLOTHES
			// lookup below uses fashion as it stands.
			case 2:
				fashion = (int)GIRL_FASHION.FASHION_1;
				break;
			case 5:
				fashion = (int)GIRL_FASHION.FASHION_2;
				break;
			case 8:
				fashion = (int)GIRL_FASHION.FASHION_3;
				break;
			case 22:
				fashion = (int)GIRL_FASHION.FASHION_4;
				break;
			case 3:
				accessory = (int)GIRL_ACCESSORY.ACCESSORY_1;
				break;
			case 6:
				accessory = (int)GIRL_ACCESSORY.ACCESSORY_2;
				break;
			case 9:
				accessory = (int)GIRL_ACCESSORY.ACCESSORY_3;
				break;
			case 23:
				accessory = (int)GIRL_ACCESSORY.ACCESSORY_4;
				break;
			}
		}
		// An index of -1 means no item in that slot, so null is passed for clothes or accessory.
		// Hair is passed as the index itself.
		if (fashion >= 0)
		{
			uClothes = MonoSingleton<ImgDatas>.Instance.GIRL_CLOTHES[fashion];
		}
		if (accessory >= 0)
		{
			uAccessary = MonoSingleton<ImgDatas>.Instance.GIRL_ACCESSORY[accessory];
		}
		this.saebom.characterSetting(null, hair, uClothes, uAccessary);
	}
	private void taroLookChange()
	{
		int taroItemOn = MonoSingleton<PlayerPrefsManager>.Instance.getPrefsInt(MonoSingleton<PlayerPrefsManager>.Instance.TARO_ITEM_ON);
		string uClothes = null;
		// Item numbers are 1-based, so item 2 uses TARO_CLOTHES[1]. The value 0 passes null
		// clothes.
		if (taroItemOn > 0)
		{
			uClothes = MonoSingleton<ImgDatas>.Instance.TARO_CLOTHES[taroItemOn - 1];
		}
		this.taro.characterSetting(null, uClothes);
	}
	private Sprite findBackground(string spriteName)
	{
		// Linear search by sprite name; returns the first match, or null if no sprite has that
		// name.
		for (int i = 0; i < this.spObjBackground.Length; i++)
		{
			if (spriteName.Equals(this.spObjBackground[i].name))
			{
				return this.spObjBackground[i];
			}
		}
		return null;
	}
	private void PackagePopupTodayOpen(bool _isToday = false, int _episodeNum = -1)
	{
		// Once the first package is owned, only the package2 offer is tried.
		if (MonoSingleton<PlayerPrefsManager>.Instance.getPrefsBoolean(MonoSingleton<PlayerPrefsManager>.Instance.SPECIAL_PACKAGE_KEY))
		{
			this.OpenPackage2Popup(_episodeNum);
			return;
		}
		// With _isToday true, the package offer is shown without the per-episode check, unless it
		// was already shown today.
		if (_isToday)
		{
			if (MonoSingleton<PlayerPrefsManager>.Instance.getPrefsBoolean(MonoSingleton<PlayerPrefsManager>.Instance.SPECIAL_PACKAGE_POPUP_TODAY_KEY))
			{
				this.OpenPackage2Popup(_episodeNum);
				return;
			}
			tallaDexSingleTone<Popup>.Instance.OpenPopUP("package", null, new Popup.CALLBACK(this.PackagePopupCallBack), _episodeNum, false);
		}
		else
		{
			// Package offer already shown today: the package2 offer follows only if it has not
			// been shown today.
			if (MonoSingleton<PlayerPrefsManager>.Instance.getPrefsBoolean(MonoSingleton<PlayerPrefsManager>.Instance.SPECIAL_PACKAGE_POPUP_TODAY_KEY))
			{
				if (!MonoSingleton<PlayerPrefsManager>.Instance.getPrefsBoolean(MonoSingleton<PlayerPrefsManager>.Instance.SPECIAL_PACKAGE2_POPUP_TODAY_KEY))
				{
					this.OpenPackage2Popup(_episodeNum);
				}
				return;
			}
			// The guard tests _episodeNum, but the key is built from mEpisodeNo. The key is
			// written after opening, so each episode shows this offer once.
			string key = MonoSingleton<Strings>.Instance.sbBuilder().AppendFormat("{0}_{1}", MonoSingleton<PlayerPrefsManager>.Instance.SPECIAL_PACKAGE_POPUP_KEY, this.mEpisodeNo).ToString();
			if (_episodeNum >= 0 && MonoSingleton<PlayerPrefsManager>.Instance.getPrefsBoolean(key))
			{
				return;
			}
			tallaDexSingleTone<Popup>.Instance.OpenPopUP("package", null, new Popup.CALLBACK(this.PackagePopupCallBack), _episodeNum, false);
			MonoSingleton<PlayerPrefsManager>.Instance.setPrefsBoolean(key, true);
		}
	}
	private void PackagePopupCallBack(bool bOK, object caller)
	{
		// mStartPopupFlag is true: the package2 offer follows unless it was shown today or is
		// already owned. It waits in CheckPackagePopup2 while mHeartPackageFlag is true.
		if (Home_Event.mStartPopupFlag)
		{
			if (MonoSingleton<PlayerPrefsManager>.Instance.getPrefsBoolean(MonoSingleton<PlayerPrefsManager>.Instance.SPECIAL_PACKAGE2_POPUP_TODAY_KEY))
			{
				return;
			}
			if (MonoSingleton<PlayerPrefsManager>.Instance.getPrefsBoolean(MonoSingleton<PlayerPrefsManager>.Instance.SPECIAL_PACKAGE2_KEY))
			{
				return;
			}
			base.StartCoroutine(this.CheckPackagePopup2());
		}
		else
		{
			// caller is the int passed to OpenPopUP as the episode number, so this cast expects
			// that value. A null or non-int caller would throw here.
			int page = (int)caller;
			this.OpenPackage2Popup(page);
		}
	}
	private IEnumerator CheckPackagePopup2()
	{
		// Polls once per frame until the flag clears. The bought and today checks are made before
		// this coroutine starts, not after.
		while (Home_Event.mHeartPackageFlag)
		{
			yield return new WaitForEndOfFrame();
		}
		tallaDexSingleTone<Popup>.Instance.OpenPopUP("package2", null, null, null, false);
		yield break;
	}
	private void OpenPackage2Popup(int _episodeNum = -1)
	{
		// Stops if package2 is owned or was already shown today. Otherwise it shows at most once
		// per episode, through the SPECIAL_PACKAGE2_POPUP key built from mEpisodeNo. A negative
		// _episodeNum skips that per-episode check.
		if (MonoSingleton<PlayerPrefsManager>.Instance.getPrefsBoolean(MonoSingleton<PlayerPrefsManager>.Instance.SPECIAL_PACKAGE2_KEY))
		{
			return;
		}
		if (MonoSingleton<PlayerPrefsManager>.Instance.getPrefsBoolean(MonoSingleton<PlayerPrefsManager>.Instance.SPECIAL_PACKAGE2_POPUP_TODAY_KEY))
		{
			return;
		}
		string key = MonoSingleton<Strings>.Instance.sbBuilder().AppendFormat("{0}_{1}", MonoSingleton<PlayerPrefsManager>.Instance.SPECIAL_PACKAGE2_POPUP_KEY, this.mEpisodeNo).ToString();
		if (_episodeNum >= 0 && MonoSingleton<PlayerPrefsManager>.Instance.getPrefsBoolean(key))
		{
			return;
		}
		tallaDexSingleTone<Popup>.Instance.OpenPopUP("package2", null, null, null, false);
		MonoSingleton<PlayerPrefsManager>.Instance.setPrefsBoolean(key, true);
	}
}
