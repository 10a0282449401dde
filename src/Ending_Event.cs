/*
 * Plays an ending story one dialog row at a time, showing characters, talk lines, symbol images,
 * illustrations and background changes, and at the end either resets game progress and returns to
 * the intro or simply goes back. OnEnable chooses which ending data to request from the static
 * mEndingMenNo and mEndingEntry, or from a charm score check. Start sets the title and calls
 * playData with mIndex 1, and each "next" click advances through playNext. playData can end the
 * story, hand off to a two-step black fade whose tween callbacks re-enter animationEnd, pause on a
 * magic-box prompt, open an illustration, or call bindCharacterAndMent to place the character and
 * line. Main.mBtnClickOff and mFadeInOutClickFlag block clicks while fades, slides and skill cuts
 * run, and a first successful share of an ending grants 300 through PlayerPrefsManager.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Ending_Event : EventManagerSingleTone<Ending_Event>
{
	public GameObject gObjBackGround;
	public GameObject gObjSaebom;

	public GameObject gObjTaro;

	/// <summary>
	/// Indexed by DATE_MEN_THUMB for TAERIM, YEONGJO and UHA, and by 3 for both JAEMIN and JAEHA,
	/// so it needs at least four entries; defaultCharacterOff and openMenObj walk the whole array.
	/// </summary>
	public GameObject[] gObjMens;

	public GameObject gObjOther;

	public GameObject gObjSymbolImg1;

	public GameObject gObjSymbolImg2;

	public GameObject gObjFocusLine;

	public GameObject gObjTitleBar;

	public GameObject gObjMagicBox;

	public GameObject gObjAlert;

	public GameObject gObjBtnNext;

	public GameObject gObjButtomBtn;

	public GameObject gObjTalkBox;

	public GameObject gObjBlackBg;

	public GameObject gObjSkillPanel;

	public GameObject gObjIllust;

	public GameObject gObjButtom;

	/// <summary>
	/// Read once in Start. playData indexes it by mIndex, so the story relies on reaching a row
	/// whose end is 10 before it runs past the last row.
	/// </summary>
	private List<DialogTable> mList_story;

	/// <summary>
	/// The current row. animationEnd and illustOnByObjectOnOff read it after the fade or animation
	/// that playData started, so it must stay the same in between.
	/// </summary>
	private DialogTable mStory_data;

	/// <summary>
	/// Slot positions for the main cast are at y -55, unnamed others at y -80 and NARI or TEACHER
	/// at y -96, each with x of -160, 0 and 160 for left, centre and right.
	/// </summary>
	private Vector3 mVecLeft = new Vector3(-160f, -55f, 0f);

	private Vector3 mVecCenter = new Vector3(0f, -55f, 0f);

	private Vector3 mVecRight = new Vector3(160f, -55f, 0f);

	private Vector3 mOtherVecLeft = new Vector3(-160f, -80f, 0f);

	private Vector3 mOtherVecCenter = new Vector3(0f, -80f, 0f);

	private Vector3 mOtherVecRight = new Vector3(160f, -80f, 0f);

	private Vector3 mOtherGirlVecLeft = new Vector3(-160f, -96f, 0f);

	private Vector3 mOtherGirlVecCenter = new Vector3(0f, -96f, 0f);

	private Vector3 mOtherGirlVecRight = new Vector3(160f, -96f, 0f);

	/// <summary>
	/// Starts at 1, so the first row shown is mList_story[1]; playNext increments it before each
	/// playData call.
	/// </summary>
	private int mIndex = 1;

	/// <summary>
	/// True until the first row that names a background. That row sets the sprite directly, and
	/// every later one goes through the black fade.
	/// </summary>
	private bool mBasicBackground = true;

	/// <summary>
	/// Static, so it is read in OnEnable before this instance's Start. The code here treats -1 as
	/// none, 0 to 2 as the three per-character happy titles, 3 as the hidden story and 4 as an
	/// ending that is always normal.
	/// </summary>
	public static int mEndingMenNo = -1;

	/// <summary>
	/// True from the start of playBlackBg's first tween until its finish; animationEnd uses it to
	/// tell the first tween callback from the second.
	/// </summary>
	private bool mBgAni;

	/// <summary>
	/// Set by a BACKGROUND fade so that animationEnd swaps the background sprite while the screen
	/// is dark.
	/// </summary>
	private bool mBackGroundChange;

	/// <summary>
	/// When true, the second half of the fade calls playNext instead of bindCharacterAndMent. A row
	/// with ani 1 sets it, so the next click fades out before advancing.
	/// </summary>
	private bool mFadeInOut;

	/// <summary>
	/// True while a fadeIn coroutine runs; OnClick ignores every click then.
	/// </summary>
	private bool mFadeInOutClickFlag;

	public CameraShake mCameraShake;

	/// <summary>
	/// When true, OnEnable loads the happy ending without checking charm, and storyEnd only goes
	/// back instead of resetting data.
	/// </summary>
	public static bool mEndingEntry;

	private bool mHappyEndingFlag;

	private void OnEnable()
	{
		Singleton<TwitterManager>.Instance.OnTwitterPostSuccess += OnPostSuccess;
		ScreenshotManager.OnScreenshotSaved += ScreenshotSaved;
		ScreenshotManager.OnImageSaved += ImageSaved;
		// Unity calls OnEnable before Start, so the ending data is requested here before Start
		// reads the dialog list. mEndingMenNo 3 loads the hidden story table and skips the charm
		// check.
		if (mEndingMenNo == 3)
		{
			MonoSingleton<DataPaser>.Instance.getDataXMLTable("hidden_story", 0);
		}
		else if (mEndingEntry)
		{
			// Entering through mEndingEntry always loads the happy version.
			mHappyEndingFlag = true;
			MonoSingleton<DataPaser>.Instance.getEndingData(mEndingMenNo, true);
		}
		else
		{
			checkCharm();
		}
		// This is the same per-ending key that OnPostSuccess sets. If this ending was already
		// shared, the share button is hidden straight away.
		string twitterPostKey = MonoSingleton<Strings>.Instance.sbBuilder().AppendFormat("{0}_{1}", MonoSingleton<PlayerPrefsManager>.Instance.ENDING_TWITTER_POST, mEndingMenNo).ToString();
		if (MonoSingleton<PlayerPrefsManager>.Instance.getPrefsBoolean(twitterPostKey))
		{
			SetButtons();
		}
	}

	protected override void OnDisable()
	{
		// Removes exactly the handlers that OnEnable added, so repeated enable and disable cycles
		// don't pile up duplicate callbacks on these events.
		Singleton<TwitterManager>.Instance.OnTwitterPostSuccess -= OnPostSuccess;
		ScreenshotManager.OnScreenshotSaved -= ScreenshotSaved;
		ScreenshotManager.OnImageSaved -= ImageSaved;
	}

	private void Start()
	{
		mList_story = MonoSingleton<DataInfo>.Instance.getDialogTableList();
		string title = string.Empty;
		// The happy titles cover endings 0 to 2 only. A happy flag with any other number leaves
		// the title empty unless the hidden-story check below replaces it.
		if (mHappyEndingFlag)
		{
			switch (mEndingMenNo)
			{
			case 0:
				title = Localization.Get("TAERIM_HAPPY_END");
				break;
			case 1:
				title = Localization.Get("YEONGJO_HAPPY_END");
				break;
			case 2:
				title = Localization.Get("UHA_HAPPY_END");
				break;
			}
		}
		else
		{
			title = Localization.Get("NORMAL_END");
		}
		// Ending 3 overrides any title chosen above. It never runs checkCharm, so the flag is
		// false and NORMAL_END was set just before this.
		if (mEndingMenNo == 3)
		{
			title = Localization.Get("HIDDEN_STORY_JAEHA");
		}
		gObjTitleBar.transform.Find("title").Find("txt").GetComponent<UILabel>()
			.text = title;
		playData();
	}

	public override void OnClick(GameObject gui)
	{
		// Both guards drop the click entirely, "next" included, while a fade, slide, skill cut or
		// fadeIn is running.
		if (Main.mBtnClickOff)
		{
			return;
		}
		if (mFadeInOutClickFlag)
		{
			return;
		}
		// "next" plays no sound. Every other button name plays the button effect, even names that
		// no branch below matches.
		if (!"next".Equals(gui.name))
		{
			MonoSingleton<Main>.Instance.playSingleffect("e_button");
		}
		if ("next".Equals(gui.name))
		{
			// mFadeInOut comes from a row with ani 1. The click starts a SCENE fade, and
			// animationEnd calls playNext once the screen has faded back.
			if (mFadeInOut)
			{
				playBlackBg((int)PLAY_BLACK_BG.SCENE);
			}
			else
			{
				playNext();
			}
		}
		else if ("back".Equals(gui.name))
		{
			MonoSingleton<Main>.Instance.onClickBackBtn();
		}
		else if ("MagicBox".Equals(gui.name))
		{
			// playData turns "right" on for tag_type 2 or 3 rows, so the magic box opens only
			// while the story is waiting for it. The alert and the repeating sound started there
			// are stopped first.
			if (gObjMagicBox.transform.Find("right").gameObject.activeSelf)
			{
				gObjAlert.SetActive(false);
				CancelInvoke("magicBoxSelectSound");
				tallaDexSingleTone<Popup>.Instance.OpenPopUP("magicBox");
			}
			else
			{
				string warningLines = Localization.Get("TARO_WARNING_LINES");
				tallaDexSingleTone<Popup>.Instance.OpenPopUP("notice", warningLines);
			}
		}
		else if ("backStory".Equals(gui.name))
		{
			// In the hidden story the back button leaves without storyEnd, so progress is not
			// reset.
			if (mEndingMenNo == 3)
			{
				MonoSingleton<Main>.Instance.onClickBackBtn();
			}
			else
			{
				storyEnd();
			}
		}
		else if ("save".Equals(gui.name))
		{
			// Saves the illustration's source texture. ImageSaved, subscribed in OnEnable, turns
			// the reported path into a notice.
			Texture2D texture = gObjIllust.transform.Find("illust").GetComponent<UI2DSprite>().sprite2D.texture;
			ScreenshotManager.SaveImage(texture, texture.name, "png", "jpg");
		}
		else if ("twitter".Equals(gui.name))
		{
			// KR and JP both use the jp share image. A language that isn't listed leaves lang
			// empty, which gives names such as share_04_.
			string lang = string.Empty;
			if ("KR".Equals(Localization.language) || "JP".Equals(Localization.language))
			{
				lang = "jp";
			}
			else if ("TW".Equals(Localization.language))
			{
				lang = "tw";
			}
			else if ("CH".Equals(Localization.language))
			{
				lang = "ch";
			}
			string imageName = string.Empty;
			string illustName = gObjIllust.transform.Find("illust").GetComponent<UI2DSprite>().sprite2D.name;
			// Only the four ending illustrations map to a share image. Any other sprite leaves
			// imageName empty before findShareImg is called.
			if ("ending_illust_00".Equals(illustName))
			{
				imageName = $"share_04_{lang}";
			}
			else if ("ending_illust_01".Equals(illustName))
			{
				imageName = $"share_05_{lang}";
			}
			else if ("ending_illust_02".Equals(illustName))
			{
				imageName = $"share_06_{lang}";
			}
			else if ("ending_illust_03".Equals(illustName))
			{
				imageName = $"share_07_{lang}";
			}
			Texture2D twitterImage = MonoSingleton<Main>.Instance.findShareImg(imageName).texture;
			// GetTwitterMent supplies the post text, and OnPostSuccess handles the reward.
			Singleton<TwitterManager>.Instance.TwitterPostSend(GetTwitterMent(mEndingMenNo), twitterImage);
		}
		else if ("illust".Equals(gui.name))
		{
			// Only reachable while the illustration collider is enabled; see
			// illustOnByObjectOnOff.
			gObjIllust.GetComponent<Animation>().Play("IllustClose");
		}
	}

	private void checkCharm()
	{
		// -1 skips the score test, so getEndingData receives -1 with the flag still false. Ending
		// 4 is always the normal ending.
		if (mEndingMenNo > -1)
		{
			if (mEndingMenNo == 4)
			{
				mHappyEndingFlag = false;
			}
			else
			{
				int lookCharm = MonoSingleton<PlayerPrefsManager>.Instance.getPrefsInt(MonoSingleton<PlayerPrefsManager>.Instance.LOOK_CHARM_SCORE);
				string charmKey = MonoSingleton<Strings>.Instance.sbBuilder().AppendFormat("{0}_{1}", MonoSingleton<PlayerPrefsManager>.Instance.CHARM_SCORE, mEndingMenNo).ToString();
				int charmScore = MonoSingleton<PlayerPrefsManager>.Instance.getPrefsInt(charmKey);
				charmScore += lookCharm;
				// Example: LOOK_CHARM_SCORE 20 plus a CHARM_SCORE entry of 70 for ending 1 gives
				// 90. If HAPPY_ENDING_POINT[1] parses to 80, then 90 >= 80 and the happy ending
				// loads.
				mHappyEndingFlag = charmScore >= int.Parse(MonoSingleton<Strings>.Instance.HAPPY_ENDING_POINT[mEndingMenNo]);
			}
		}
		MonoSingleton<DataPaser>.Instance.getEndingData(mEndingMenNo, mHappyEndingFlag);
	}

	private void playBlackBg(int type)
	{
		// Clicks stay locked until the second tween finishes in animationEnd.
		Main.mBtnClickOff = true;
		mBgAni = true;
		// Only the matching flag is set. animationEnd reads these flags after both halves to
		// decide on the background swap and the follow-up call.
		switch (type)
		{
		case (int)PLAY_BLACK_BG.BACKGROUND:
			mBackGroundChange = true;
			break;
		case (int)PLAY_BLACK_BG.SCENE:
			mFadeInOut = true;
			break;
		}
		gObjBlackBg.SetActive(true);
		TweenAlpha tweenAlpha = MonoSingleton<TweenScript>.Instance.setTweenAlpha(gObjBlackBg, 0f, 1f, 0f, 1f);
		EventDelegate onFinish = MonoSingleton<TweenScript>.Instance.setEventDelegate(gObjBlackBg, this, "animationEnd");
		// The first tween's finish is wired to animationEnd, which runs the second half of the
		// fade.
		EventDelegate.Add(tweenAlpha.onFinished, onFinish);
	}

	public void playData()
	{
		mStory_data = mList_story[mIndex];
		// A row with end 10 finishes the story before its sound or any other field is used.
		if (mStory_data.end == 10)
		{
			storyEnd();
			return;
		}
		soundPlay(mStory_data);
		if (mStory_data.tag_type == 7)
		{
			// tag_type 7 clears the static Saebom.mMagicClothesFlag before setCharacter runs for
			// this row.
			Saebom.mMagicClothesFlag = false;
		}
		if (!string.Empty.Equals(mStory_data.symbol_img))
		{
			gObjSymbolImg1.SetActive(false);
			gObjSymbolImg2.SetActive(false);
			// ani 7 keeps both symbol images hidden even though the row names one.
			if (mStory_data.ani != 7)
			{
				// Defaults to kr, so a language not listed uses the kr sprites.
				string lang = "kr";
				if ("KR".Equals(Localization.language))
				{
					lang = "kr";
				}
				else if ("JP".Equals(Localization.language))
				{
					lang = "jp";
				}
				else if ("TW".Equals(Localization.language))
				{
					lang = "tw";
				}
				else if ("CH".Equals(Localization.language))
				{
					lang = "ch";
				}
				// The four 2_1_item images go on gObjSymbolImg1 with no frame. item1 has no
				// per-language variant.
				if ("2_1_item1".Equals(mStory_data.symbol_img) || "2_1_item2".Equals(mStory_data.symbol_img) || "2_1_item3".Equals(mStory_data.symbol_img) || "2_1_item4".Equals(mStory_data.symbol_img))
				{
					string itemImg = mStory_data.symbol_img;
					if ("2_1_item2".Equals(mStory_data.symbol_img) || "2_1_item3".Equals(mStory_data.symbol_img) || "2_1_item4".Equals(mStory_data.symbol_img))
					{
						itemImg = $"{mStory_data.symbol_img}_{lang}";
					}
					gObjSymbolImg1.GetComponent<UISprite>().spriteName = itemImg;
					gObjSymbolImg1.SetActive(true);
					StartCoroutine(fadeIn(gObjSymbolImg1));
				}
				else
				{
					// Other names are read as three underscore parts. For example, story_item_09
					// splits into story, item and 09, which gives itemNo 9 and
					// SYMBOL_IMG_BACKGROUND[8], so the third part must be a number of 1 or more.
					int itemNo = int.Parse(mStory_data.symbol_img.Split('_')[2]);
					string spriteName = string.Empty;
					int itemBackground = MonoSingleton<Strings>.Instance.SYMBOL_IMG_BACKGROUND[itemNo - 1];
					// The background value picks a frame sprite behind the item. A value of 0, or
					// any value not listed, leaves the frame name empty.
					switch (itemBackground)
					{
					case (int)ITEM_SYMBOL.EMBLEM:
						spriteName = "story_item_0_1";
						break;
					case (int)ITEM_SYMBOL.CLIP:
						spriteName = "story_item_0_2";
						break;
					case (int)ITEM_SYMBOL.PIN:
						spriteName = "story_item_0_3";
						break;
					case 0:
						spriteName = string.Empty;
						break;
					}
					gObjSymbolImg2.GetComponent<UISprite>().spriteName = spriteName;
					string itemImg = mStory_data.symbol_img;
					if ("story_item_09".Equals(mStory_data.symbol_img))
					{
						itemImg = $"story_item_09_{lang}";
					}
					gObjSymbolImg2.transform.Find("img").GetComponent<UISprite>().spriteName = itemImg;
					gObjSymbolImg2.SetActive(true);
					StartCoroutine(fadeIn(gObjSymbolImg2));
				}
			}
		}
		else
		{
			gObjSymbolImg1.SetActive(false);
			gObjSymbolImg2.SetActive(false);
		}
		if (!string.Empty.Equals(mStory_data.background))
		{
			if (mBasicBackground)
			{
				mBasicBackground = false;
				gObjBackGround.GetComponent<UI2DSprite>().sprite2D = MonoSingleton<Main>.Instance.findBackground(mStory_data.background);
			}
			else
			{
				// A later background clears the talk box, hides every character, starts the black
				// fade and returns. animationEnd swaps the sprite while the screen is dark and
				// then calls bindCharacterAndMent, so this row's tag_type and illust checks below
				// are not run.
				gObjTalkBox.transform.Find("name").Find("txt").GetComponent<UILabel>()
					.text = string.Empty;
				gObjTalkBox.transform.Find("talk").GetComponent<UILabel>().text = string.Empty;
				defaultCharacterOff();
				playBlackBg((int)PLAY_BLACK_BG.BACKGROUND);
				return;
			}
		}
		// For tag_type 2 or 3 the loop checks slots 0, 1 and 2 for items 21, 22 and 23 in turn and
		// stops at the first miss. If all three are equipped, itemsLeft reaches 0 on the third
		// pass, OpenUseMagicItem opens with 3 for tag 2 or 2 for tag 3, and the method returns.
		if (mStory_data.tag_type == 2 || mStory_data.tag_type == 3)
		{
			int prefsItemId = 21;
			int itemsLeft = 3;
			for (int i = 0; i < 3 && MonoSingleton<Main>.Instance.EquipItemCotains(i, prefsItemId); i++)

			{
				prefsItemId++;
				itemsLeft--;
				if (itemsLeft <= 0)
				{
					if (mStory_data.tag_type == 2)
					{
						tallaDexSingleTone<MagicItem>.Instance.OpenUseMagicItem(3);
					}
					else if (mStory_data.tag_type == 3)
					{
						tallaDexSingleTone<MagicItem>.Instance.OpenUseMagicItem(2);
					}
					return;
				}
			}
			// Otherwise the story pauses: Next is hidden, the magic box's "right" marker and the
			// alert appear, and the effect repeats every 2 seconds until the MagicBox click
			// cancels it.
			MonoSingleton<Main>.Instance.isPakageTranBtn = false;
			MagicBox_Event.mBtnOpenNo = mStory_data.tag_type;
			MonoSingleton<Main>.Instance.playSingleffect("e_usemagicbox");
			gObjBtnNext.SetActive(false);
			gObjMagicBox.transform.Find("right").gameObject.SetActive(true);
			string alert = (mStory_data.tag_type == 2) ? Localization.Get("MAGIC_DRESS_PLEASE") : ((mStory_data.tag_type == 3) ? Localization.Get("MAGIC_STICK_PLEASE") : string.Empty);
			gObjAlert.transform.Find("txt").GetComponent<UILabel>().text = alert;
			gObjAlert.SetActive(true);
			StartCoroutine(fadeIn(gObjAlert));
			InvokeRepeating("magicBoxSelectSound", 0f, 2f);
		}
		else if (!string.Empty.Equals(mStory_data.illust))
		{
			// An illustration row hides the talk box, plays IllustOpen and records in prefs that
			// this ending's illustration was seen. No character or line is shown for it.
			gObjTalkBox.SetActive(false);
			gObjIllust.transform.Find("illust").GetComponent<UI2DSprite>().sprite2D = MonoSingleton<Main>.Instance.getIllustSprite(mStory_data.illust);
			gObjIllust.SetActive(true);
			gObjIllust.GetComponent<Animation>().Play("IllustOpen");
			string illustKey = MonoSingleton<Strings>.Instance.sbBuilder().AppendFormat("{0}_{1}", MonoSingleton<PlayerPrefsManager>.Instance.ENDING_ILLUST, mEndingMenNo).ToString();
			MonoSingleton<PlayerPrefsManager>.Instance.setPrefsBoolean(illustKey, true);
		}
		else
		{
			bindCharacterAndMent();
		}
	}

	public void magicBoxSelectSound()
	{
		MonoSingleton<Main>.Instance.playEffect("e_usemagicbox");
	}

	private void bindCharacterAndMent()
	{
		// ani 1 only arms mFadeInOut for the next click and runs no effect. Any other value starts
		// setEffect, whose code up to its first yield runs before setCharacter below.
		if (mStory_data.ani == 1)
		{
			mFadeInOut = true;
		}
		else
		{
			StartCoroutine(setEffect(mStory_data));
		}
		setCharacter(mStory_data);
		openSkillCut(mStory_data);
		PlayStoryMent(mStory_data);
	}

	public void PlayStoryMent(DialogTable story_data)
	{
		gObjTalkBox.transform.Find("name").Find("txt").GetComponent<UILabel>()
			.text = story_data.name;
		gObjTalkBox.transform.Find("talk").GetComponent<UILabel>().text = story_data.line_0;
	}

	public void openSkillCut(DialogTable story_data)
	{
		// A negative skill_no means the row has no cut.
		if (story_data.skill_no < 0)
		{
			return;
		}
		string skillName = MonoSingleton<Strings>.Instance.sbBuilder().AppendFormat("Skill{0}", story_data.skill_no).ToString();
		GameObject prefabRes = MonoSingleton<ResourceManager>.Instance.GetPrefabRes("Skill", skillName);
		// Skill0 is created once and kept under gObjSkillPanel, where later rows find it by name.
		// Any other number makes a new instance every time and locks clicks.
		if (story_data.skill_no == 0)
		{
			if (gObjSkillPanel.transform.Find(skillName) == null)
			{
				GameObject skillObj = UnityEngine.Object.Instantiate(prefabRes) as GameObject;
				skillObj.name = skillName;
				skillObj.transform.parent = gObjSkillPanel.transform;
				skillObj.transform.localPosition = new Vector3(0f, 0f, 0f);
				skillObj.transform.localScale = new Vector3(1f, 1f, 1f);
			}
		}
		else
		{
			Main.mBtnClickOff = true;
			GameObject skillObj = UnityEngine.Object.Instantiate(prefabRes) as GameObject;
			skillObj.name = skillName;
			skillObj.transform.parent = gObjSkillPanel.transform;
			skillObj.transform.localPosition = new Vector3(0f, 0f, 0f);
			skillObj.transform.localScale = new Vector3(1f, 1f, 1f);
			// Example: skill_no 2 plays Skill2, or Skill2_1 when the row's character equals the
			// AB_CAPY text.
			string anim = (!Localization.Get("AB_CAPY").Equals(story_data.character)) ? MonoSingleton<Strings>.Instance.sbBuilder().AppendFormat("Skill{0}", story_data.skill_no).ToString() : MonoSingleton<Strings>.Instance.sbBuilder().AppendFormat("Skill{0}_1", story_data.skill_no).ToString();
			skillObj.GetComponent<Animation>().Play(anim);
		}
	}

	private void openMenObj(string name)
	{
		// Maps a localized name to index 0 to 3, with JAEMIN and JAEHA sharing 3, and activates
		// only that entry. An unknown name gives -1 and turns every entry off.
		int menNo = -1;
		if (Localization.Get("TEARIM").Equals(name))
		{
			menNo = 0;
		}
		else if (Localization.Get("YEONGJO").Equals(name))
		{
			menNo = 1;
		}
		else if (Localization.Get("UHA").Equals(name))
		{
			menNo = 2;
		}
		else if (Localization.Get("JAEMIN").Equals(name) || Localization.Get("JAEHA").Equals(name))
		{
			menNo = 3;
		}
		for (int i = 0; i < gObjMens.Length; i++)
		{
			if (menNo == i)
			{
				gObjMens[i].SetActive(true);
			}
			else
			{
				gObjMens[i].SetActive(false);
			}
		}
	}

	public void playNext()
	{
		// Unlocks clicks and brings Next back, since a magic-box row hides it, then hides the
		// magic-box marker before advancing one row.
		Main.mBtnClickOff = false;
		gObjBtnNext.SetActive(true);
		if (gObjMagicBox.transform.Find("right").gameObject.activeSelf)
		{
			gObjMagicBox.transform.Find("right").gameObject.SetActive(false);
		}
		mIndex++;
		playData();
	}

	public void soundPlay(DialogTable story_data)
	{
		// An empty field leaves the current effect or bgm untouched.
		if (!string.Empty.Equals(story_data.sound_effect))
		{
			MonoSingleton<Main>.Instance.playEffect(story_data.sound_effect);
		}
		if (!string.Empty.Equals(story_data.bgm))
		{
			MonoSingleton<Main>.Instance.playBgm(story_data.bgm);
		}
	}

	public void storyEnd()
	{
		// Cleared before either exit path, so the static no longer names this ending.
		mEndingMenNo = -1;
		Day7OfferwallAds.Instance.SendFirstTimeExperience("엔딩 클리어");
		// A visit through mEndingEntry only goes back. The normal run clears ENDING_MEN, sets
		// JAEHA_INFO, calls dataReset and loads the intro scene.
		if (mEndingEntry)
		{
			mEndingEntry = false;
			MonoSingleton<Main>.Instance.onClickBackBtn();
			return;
		}
		MonoSingleton<PlayerPrefsManager>.Instance.setPrefsInt(MonoSingleton<PlayerPrefsManager>.Instance.ENDING_MEN, -1);
		MonoSingleton<PlayerPrefsManager>.Instance.setPrefsBoolean(MonoSingleton<PlayerPrefsManager>.Instance.JAEHA_INFO, true);
		MonoSingleton<PlayerPrefsManager>.Instance.dataReset();
		MonoSingleton<Main>.Instance.onFindScene(Main.SCENELIST.scene_intro_main, true, 5f);
	}

	private IEnumerator fadeIn(GameObject obj)
	{
		// Blocks OnClick during a one-second alpha tween from 0 to 1. If two of these run at once,
		// whichever ends first clears the flag.
		mFadeInOutClickFlag = true;
		TweenAlpha.Begin(obj, 1f, 1f, 0f).from = 0f;
		yield return new WaitForSeconds(1f);
		mFadeInOutClickFlag = false;
	}

	private IEnumerator setEffect(DialogTable story_data)
	{
		// The focus line is turned off on every row that reaches here, and only ani 3 turns it
		// back on.
		gObjFocusLine.SetActive(false);
		if (story_data.ani < 0)
		{
			yield break;
		}
		GameObject sceneObj = findCharacter(story_data);
		// ani 2 shakes the camera, 3 shows focus lines, 4 fades the character in, and 5 and 6
		// slide it to the left or right slot of its group. Other values do nothing more.
		switch (story_data.ani)
		{
		case 2:
			mCameraShake.PlayCameraShake();
			break;
		case 3:
			gObjFocusLine.SetActive(true);
			break;
		case 4:
			if (sceneObj != null)
			{
				yield return StartCoroutine(fadeIn(sceneObj));
			}
			break;
		case 5:
			if (sceneObj != null)
			{
				Vector3 moveVec = new Vector3(0f, 0f, 0f);
				if (!string.Empty.Equals(story_data.character))
				{
					if (Localization.Get("SAEBOM").Equals(story_data.character) || Localization.Get("TARO").Equals(story_data.character) || Localization.Get("TEARIM").Equals(story_data.character) || Localization.Get("YEONGJO").Equals(story_data.character) || Localization.Get("UHA").Equals(story_data.character) || Localization.Get("JAEMIN").Equals(story_data.character) || Localization.Get("JAEHA").Equals(story_data.character))
					{
						moveVec = mVecLeft;
					}
					else if (Localization.Get("NARI").Equals(story_data.character) || Localization.Get("TEACHER").Equals(story_data.character))
					{
						moveVec = mOtherGirlVecLeft;
					}
					else
					{
						moveVec = mOtherVecLeft;
					}
				}
				// setCharacter skips positioning for ani 5 and 6 so it doesn't overwrite this
				// slide, which starts from wherever the object last stood.
				yield return StartCoroutine(CharacterMove(sceneObj, moveVec));
			}
			break;
		case 6:
			if (sceneObj != null)
			{
				Vector3 moveVec2 = new Vector3(0f, 0f, 0f);
				if (!string.Empty.Equals(story_data.character))
				{
					if (Localization.Get("SAEBOM").Equals(story_data.character) || Localization.Get("TARO").Equals(story_data.character) || Localization.Get("TEARIM").Equals(story_data.character) || Localization.Get("YEONGJO").Equals(story_data.character) || Localization.Get("UHA").Equals(story_data.character) || Localization.Get("JAEMIN").Equals(story_data.character) || Localization.Get("JAEHA").Equals(story_data.character))
					{
						moveVec2 = mVecRight;
					}
					else if (Localization.Get("NARI").Equals(story_data.character) || Localization.Get("TEACHER").Equals(story_data.character))
					{
						moveVec2 = mOtherGirlVecRight;
					}
					else
					{
						moveVec2 = mOtherVecRight;
					}
				}
				yield return StartCoroutine(CharacterMove(sceneObj, moveVec2));
			}
			break;
		}
	}

	private IEnumerator CharacterMove(GameObject charObj, Vector3 moveVec)
	{
		// Clicks stay locked for the whole slide.
		Main.mBtnClickOff = true;
		float time = 0f;
		GameObject tempObj = charObj;
		// Taro's root holds a child also named Taro. The child is the one moved, matching what
		// setCharacter does.
		if ("Taro".Equals(charObj.name))
		{
			tempObj = charObj.transform.Find("Taro").gameObject;
		}
		Vector3 nowVec = tempObj.transform.localPosition;
		while (true)
		{
			time += Time.deltaTime * 5f;
			// Stops when both x and y reach the target, from either side. time passes 1 after about
			// 0.2 s, and Lerp clamps there, so the loop then ends on the next frame.
			if (Mathf.Approximately(tempObj.transform.localPosition.x, moveVec.x) && Mathf.Approximately(tempObj.transform.localPosition.y, moveVec.y))
			{
				break;
			}
			tempObj.transform.localPosition = Vector3.Lerp(nowVec, moveVec, time);
			yield return new WaitForEndOfFrame();
		}
		time = 0f;
		Main.mBtnClickOff = false;
	}

	private void defaultCharacterOff()
	{
		gObjSaebom.SetActive(false);
		gObjTaro.SetActive(false);
		for (int i = 0; i < gObjMens.Length; i++)
		{
			gObjMens[i].SetActive(false);
		}
		gObjOther.SetActive(false);
	}

	public void setCharacter(DialogTable story_data)
	{
		// Every row starts with all characters hidden, and only the row's own character is turned
		// on again at the end.
		defaultCharacterOff();
		GameObject charObj = findCharacter(story_data);
		if (charObj != null)
		{
			int ani = story_data.ani;
			if (ani != 5 && ani != 6)
			{
				// Example: a main-cast character with CENTER lands at (0, -55, 0).
				Vector3 localPosition = setChrPos(story_data);
				if ("Taro".Equals(charObj.name))
				{
					charObj.transform.Find("Taro").localPosition = localPosition;
				}
				else
				{
					charObj.transform.localPosition = localPosition;
				}
			}
		}
		string faceName = story_data.face_0;
		if (charObj != null && !string.Empty.Equals(story_data.character))
		{
			if (Localization.Get("SAEBOM").Equals(story_data.character))
			{
				saebomLookChange(faceName);
			}
			else if (Localization.Get("TEARIM").Equals(story_data.character) || Localization.Get("YEONGJO").Equals(story_data.character) || Localization.Get("UHA").Equals(story_data.character))
			{
				// The number after the first underscore picks the face. A name ending in _1
				// switches to the animated face_ani child, and any other number shows the static
				// face sprite named by the whole string.
				int faceNo = int.Parse(faceName.Split('_')[1]);
				if (faceNo == 1)
				{
					charObj.transform.Find("face").gameObject.SetActive(false);
					charObj.transform.Find("face_ani").gameObject.SetActive(true);
				}
				else
				{
					charObj.transform.Find("face").gameObject.SetActive(true);
					charObj.transform.Find("face_ani").gameObject.SetActive(false);
					charObj.transform.Find("face").GetComponent<UISprite>().spriteName = faceName;
				}
			}
			else if (Localization.Get("JAEMIN").Equals(story_data.character) || Localization.Get("JAEHA").Equals(story_data.character))
			{
				// JAEMIN and JAEHA share one object, so the body sprite is set on every row to
				// tell them apart. Only JAEHA can use the animated face.
				if (Localization.Get("JAEMIN").Equals(story_data.character))
				{
					charObj.transform.Find("face").gameObject.SetActive(true);
					charObj.transform.Find("face_ani").gameObject.SetActive(false);
					charObj.transform.Find("face").GetComponent<UISprite>().spriteName = faceName;
					charObj.transform.Find("body").GetComponent<UISprite>().spriteName = "b4_body";
				}
				else if (Localization.Get("JAEHA").Equals(story_data.character))
				{
					int faceNo = int.Parse(faceName.Split('_')[1]);
					if (faceNo == 1)
					{
						charObj.transform.Find("face").gameObject.SetActive(false);
						charObj.transform.Find("face_ani").gameObject.SetActive(true);
					}
					else
					{
						charObj.transform.Find("face").gameObject.SetActive(true);
						charObj.transform.Find("face_ani").gameObject.SetActive(false);
						charObj.transform.Find("face").GetComponent<UISprite>().spriteName = faceName;
					}
					charObj.transform.Find("body").GetComponent<UISprite>().spriteName = "b5_body";
				}
			}
			else if (Localization.Get("TARO").Equals(story_data.character))
			{
				taroLookChange(faceName);
			}
			else
			{
				// Any other character is a single sprite whose name is the face field.
				charObj.GetComponent<UISprite>().spriteName = faceName;
			}
			charObj.SetActive(true);
		}
	}

	private GameObject findCharacter(DialogTable story_data)
	{
		// An empty name gives null, so setCharacter and setEffect show nothing for rows with no
		// character. Any name not recognised maps to the shared gObjOther.
		GameObject result = null;
		if (!string.Empty.Equals(story_data.character))
		{
			if (Localization.Get("SAEBOM").Equals(story_data.character))
			{
				result = gObjSaebom;
			}
			else if (Localization.Get("TEARIM").Equals(story_data.character) || Localization.Get("YEONGJO").Equals(story_data.character) || Localization.Get("UHA").Equals(story_data.character) || Localization.Get("JAEMIN").Equals(story_data.character) || Localization.Get("JAEHA").Equals(story_data.character))
			{
				result = findMenObject(story_data.character);
			}
			else if (Localization.Get("TARO").Equals(story_data.character))
			{
				result = gObjTaro;
			}
			else
			{
				result = gObjOther;
			}
		}
		return result;
	}

	private void saebomLookChange(string faceName)
	{
		int hair = -1;
		string dressName = null;
		string accessoryName = null;
		int fashion = -1;
		int accessory = -1;
		// Reads the three equipped-item slots. Items 1 to 9 cycle hair, fashion and accessory (1,
		// 4, 7 hair; 2, 5, 8 fashion; 3, 6, 9 accessory) and continue past the later check; 21, 22
		// and 23 give the fourth hair, fashion and accessory. A later slot overwrites an earlier
		// one of the same kind.
		for (int i = 0; i < 3; i++)
		{
			string itemOnKey = MonoSingleton<Strings>.Instance.sbBuilder().AppendFormat("{0}_{1}", MonoSingleton<PlayerPrefsManager>.Instance.GIRL_ITEM_ON, i).ToString();
			int onItemNo = MonoSingleton<PlayerPrefsManager>.Instance.getPrefsInt(itemOnKey);
			switch (onItemNo)
			{
			case 1:
			case 4:
			case 7:
				if (onItemNo == 1)
				{
					hair = (int)GIRL_HAIR.HAIR_1;
				}
				else if (onItemNo == 4)
				{
					hair = (int)GIRL_HAIR.HAIR_2;
				}
				else if (onItemNo == 7)
				{
					hair = (int)GIRL_HAIR.HAIR_3;
				}
				continue;
			case 2:
			case 5:
			case 8:
				if (onItemNo == 2)
				{
					fashion = (int)GIRL_FASHION.FASHION_1;
				}
				else if (onItemNo == 5)
				{
					fashion = (int)GIRL_FASHION.FASHION_2;
				}
				else if (onItemNo == 8)
				{
					fashion = (int)GIRL_FASHION.FASHION_3;
				}
				continue;
			case 3:
			case 6:
			case 9:
				if (onItemNo == 3)
				{
					accessory = (int)GIRL_ACCESSORY.ACCESSORY_1;
				}
				else if (onItemNo == 6)
				{
					accessory = (int)GIRL_ACCESSORY.ACCESSORY_2;
				}
				else if (onItemNo == 9)
				{
					accessory = (int)GIRL_ACCESSORY.ACCESSORY_3;
				}
				continue;
			}
			if (onItemNo.Equals(21))
			{
				hair = (int)GIRL_HAIR.HAIR_4;
			}
			else if (onItemNo.Equals(22))
			{
				fashion = (int)GIRL_FASHION.FASHION_4;
			}
			else if (onItemNo.Equals(23))
			{
				accessory = (int)GIRL_ACCESSORY.ACCESSORY_4;
			}
		}
		// -1 means none. Fashion and accessory become null names, while hair is passed on as -1.
		dressName = ((fashion < 0) ? null : MonoSingleton<ImgDatas>.Instance.GIRL_CLOTHES[fashion]);
		accessoryName = ((accessory >= 0) ? MonoSingleton<ImgDatas>.Instance.GIRL_ACCESSORY[accessory] : null);
		gObjSaebom.GetComponent<Saebom>().characterSetting(faceName, hair, dressName, accessoryName);
	}

	private void taroLookChange(string faceName)
	{
		int taroItemOn = MonoSingleton<PlayerPrefsManager>.Instance.getPrefsInt(MonoSingleton<PlayerPrefsManager>.Instance.TARO_ITEM_ON);
		string dressName = null;
		// TARO_ITEM_ON is 1-based: 2 selects TARO_CLOTHES[1], and 0 or less leaves no dress.
		if (taroItemOn > 0)
		{
			dressName = MonoSingleton<ImgDatas>.Instance.TARO_CLOTHES[taroItemOn - 1];
		}
		gObjTaro.transform.Find("Taro").GetComponent<Taro>().characterSetting(faceName, dressName);
	}

	private GameObject findMenObject(string characterName)
	{
		if (Localization.Get("TEARIM").Equals(characterName))
		{
			return gObjMens[(int)DATE_MEN_THUMB.TAERIM];
		}
		if (Localization.Get("YEONGJO").Equals(characterName))
		{
			return gObjMens[(int)DATE_MEN_THUMB.YEONGJO];
		}
		if (Localization.Get("UHA").Equals(characterName))
		{
			return gObjMens[(int)DATE_MEN_THUMB.UHA];
		}
		if (Localization.Get("JAEMIN").Equals(characterName) || Localization.Get("JAEHA").Equals(characterName))
		{
			// JAEMIN and JAEHA share the fourth entry, and setCharacter then sets the body sprite.
			return gObjMens[3];
		}
		return null;
	}

	private Vector3 setChrPos(DialogTable story_data)
	{
		// An empty character or a chrPos that isn't listed leaves the origin. Example: NARI with
		// CENTER gives (0, -96, 0).
		Vector3 result = new Vector3(0f, 0f, 0f);
		if (!string.Empty.Equals(story_data.character))
		{
			if (Localization.Get("SAEBOM").Equals(story_data.character) || Localization.Get("TARO").Equals(story_data.character) || Localization.Get("TEARIM").Equals(story_data.character) || Localization.Get("YEONGJO").Equals(story_data.character) || Localization.Get("UHA").Equals(story_data.character) || Localization.Get("JAEMIN").Equals(story_data.character) || Localization.Get("JAEHA").Equals(story_data.character))
			{
				switch (story_data.chrPos)
				{
				case (int)CHARACTER_POSITION.LEFT:
					result = mVecLeft;
					break;
				case (int)CHARACTER_POSITION.CENTER:
					result = mVecCenter;
					break;
				case (int)CHARACTER_POSITION.RIGHT:
					result = mVecRight;
					break;
				}
			}
			else if (Localization.Get("NARI").Equals(story_data.character) || Localization.Get("TEACHER").Equals(story_data.character))
			{
				switch (story_data.chrPos)
				{
				case (int)CHARACTER_POSITION.LEFT:
					result = mOtherGirlVecLeft;
					break;
				case (int)CHARACTER_POSITION.CENTER:
					result = mOtherGirlVecCenter;
					break;
				case (int)CHARACTER_POSITION.RIGHT:
					result = mOtherGirlVecRight;
					break;
				}
			}
			else
			{
				switch (story_data.chrPos)
				{
				case (int)CHARACTER_POSITION.LEFT:
					result = mOtherVecLeft;
					break;
				case (int)CHARACTER_POSITION.CENTER:
					result = mOtherVecCenter;
					break;
				case (int)CHARACTER_POSITION.RIGHT:
					result = mOtherVecRight;
					break;
				}
			}
		}
		return result;
	}

	public void illustOnByObjectOnOff()
	{
		// Normally the collider is enabled, so tapping the illustration plays IllustClose. For
		// tag_type 16 the collider stays off and the save and share button bar appears instead.
		gObjIllust.transform.Find("illust").GetComponent<BoxCollider2D>().enabled = true;
		if (mStory_data.tag_type == 16)
		{
			gObjIllust.transform.Find("illust").GetComponent<BoxCollider2D>().enabled = false;
			gObjButtomBtn.SetActive(true);
		}
		gObjButtom.SetActive(false);
	}

	public void illustOffByObjectOnOff()
	{
		// Reverses the illustration state: the talk box and bottom bar come back, and the collider
		// is disabled before the panel is hidden.
		gObjTalkBox.SetActive(true);
		gObjIllust.transform.Find("illust").GetComponent<BoxCollider2D>().enabled = false;
		gObjIllust.SetActive(false);
		gObjButtom.SetActive(true);
	}

	public void animationEnd(GameObject obj)
	{
		if ("BlackBgPanel".Equals(obj.name))
		{
			// The first call, with mBgAni still true, comes when the darkening tween ends. The
			// flag is cleared so the next callback takes the other branch, the background is
			// swapped if a BACKGROUND fade asked for it, and the second tween starts with the same
			// callback.
			if (mBgAni)
			{
				mBgAni = false;
				if (mBackGroundChange)
				{
					mBackGroundChange = false;
					gObjBackGround.GetComponent<UI2DSprite>().sprite2D = MonoSingleton<Main>.Instance.findBackground(mStory_data.background);
				}
				TweenAlpha tweenAlpha = MonoSingleton<TweenScript>.Instance.setTweenAlpha(gObjBlackBg, 0.1f, 1f, 1f, 0f);
				EventDelegate onFinish = MonoSingleton<TweenScript>.Instance.setEventDelegate(gObjBlackBg, this, "animationEnd");
				EventDelegate.Add(tweenAlpha.onFinished, onFinish);
			}
			else
			{
				// The second call unlocks clicks and hides the black panel. The story then goes on
				// to the next row after a SCENE fade, or to the current row's character and line
				// after a background change.
				Main.mBtnClickOff = false;
				gObjBlackBg.SetActive(false);
				if (mFadeInOut)
				{
					mFadeInOut = false;
					playNext();
				}
				else
				{
					bindCharacterAndMent();
				}
			}
		}
	}

	private string GetTwitterMent(int _num)
	{
		// Each localized template gets the REVIEW-AND-URL text as {0}. Numbers other than 0 to 3
		// return an empty string.
		string ment = Localization.Get("REVIEW-AND-URL");

		if (_num.Equals(0))
		{
			return MonoSingleton<Strings>.Instance.sbBuilder().AppendFormat(Localization.Get("HATAERIM_ENDING_TWITTER_MENT"), ment).ToString();
		}
		if (_num.Equals(1))
		{
			return MonoSingleton<Strings>.Instance.sbBuilder().AppendFormat(Localization.Get("SEOYEONGJO_ENDING_TWITTER_MENT"), ment).ToString();
		}
		if (_num.Equals(2))
		{
			return MonoSingleton<Strings>.Instance.sbBuilder().AppendFormat(Localization.Get("LEEUHA_ENDING_TWITTER_MENT"), ment).ToString();
		}
		if (_num.Equals(3))
		{
			return MonoSingleton<Strings>.Instance.sbBuilder().AppendFormat(Localization.Get("LEEJAEHA_ENDING_TWITTER_MENT"), ment).ToString();
		}
		return string.Empty;
	}

	private void OnPostSuccess(bool isSuccess)
	{
		if (isSuccess)
		{
			// Uses the same per-ending key as OnEnable. Only the first successful post for an
			// ending pays 300 through setPrefsGold, refreshes the gold display, marks the key and
			// hides the share button; later posts show GET_HEART_FAIL.
			int endingNo = mEndingMenNo;
			string twitterPostKey = MonoSingleton<Strings>.Instance.sbBuilder().AppendFormat("{0}_{1}", MonoSingleton<PlayerPrefsManager>.Instance.ENDING_TWITTER_POST, endingNo).ToString();
			if (!MonoSingleton<PlayerPrefsManager>.Instance.getPrefsBoolean(twitterPostKey))
			{
				MonoSingleton<PlayerPrefsManager>.Instance.setPrefsGold(300);
				MonoSingleton<Main>.Instance.titleBar.GetComponent<TitleView>().viewGoldUI();
				MonoSingleton<PlayerPrefsManager>.Instance.setPrefsBoolean(twitterPostKey, true);
				// The colour-tagged template receives 300 as {0}.
				string format = $"[1a2e45]{Localization.Get("GET_HEART")}[-]";
				string lines = string.Format(format, 300);
				tallaDexSingleTone<Popup>.Instance.OpenPopUP("notice", lines);
				SetButtons();
			}
			else
			{
				string lines = $"[1a2e45]{Localization.Get("GET_HEART_FAIL")}[-]";
				tallaDexSingleTone<Popup>.Instance.OpenPopUP("notice", lines);
			}
		}
	}

	private void SetButtons()
	{
		// Hides the share button and moves save into its place, so the bar has no gap.
		GameObject twitter = gObjButtomBtn.transform.Find("twitter").gameObject;
		GameObject save = gObjButtomBtn.transform.Find("save").gameObject;
		twitter.SetActive(false);
		save.transform.localPosition = twitter.transform.localPosition;
	}

	private void ScreenshotSaved(string path)
	{
		// The literal paths DENIED and TIMEOUT mean failure. Null or any other path shows the
		// success notice.
		string lines = string.Empty;
		if (path != null)
		{
			if (path == "DENIED")
			{
				lines = Localization.Get("ILLUST_SAVE_FAIL_LINES");
				tallaDexSingleTone<Popup>.Instance.OpenPopUP("notice", lines);
				return;
			}
			if (path == "TIMEOUT")
			{
				lines = Localization.Get("ILLUST_SAVE_FAIL_LINES");
				tallaDexSingleTone<Popup>.Instance.OpenPopUP("notice", lines);
				return;
			}
		}
		lines = Localization.Get("ILLUST_SAVE_LINES");
		tallaDexSingleTone<Popup>.Instance.OpenPopUP("notice", lines);
	}

	private void ImageSaved(string path)
	{
		// Handled the same way as ScreenshotSaved; this one reports the SaveImage call made by the
		// "save" button.
		string lines = string.Empty;
		if (path != null)
		{
			if (path == "DENIED")
			{
				lines = Localization.Get("ILLUST_SAVE_FAIL_LINES");
				tallaDexSingleTone<Popup>.Instance.OpenPopUP("notice", lines);
				return;
			}
			if (path == "TIMEOUT")
			{
				lines = Localization.Get("ILLUST_SAVE_FAIL_LINES");
				tallaDexSingleTone<Popup>.Instance.OpenPopUP("notice", lines);
				return;
			}
		}
		lines = Localization.Get("ILLUST_SAVE_LINES");
		tallaDexSingleTone<Popup>.Instance.OpenPopUP("notice", lines);
	}
}
