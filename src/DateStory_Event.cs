/*
 * Runs a scripted date scene: it steps through loaded dialog rows, showing backgrounds,
 * characters, symbol images, illustrations and skill effects, and switches into a touch-driven
 * skinship mode on illustrations tagged for it. Control enters at Start, which calls playData for
 * the current row. Clicks on the next button advance mIndex through playNext, while black-screen
 * fades route back through animationEnd before the row's characters and text are bound. Touch
 * counts, seen flags, charm score, gold and one-time rewards are kept in PlayerPrefsManager under
 * keys built as name_number, with the number coming from findMenNo or the static mDateNo. mDateNo
 * must be set before the object is enabled, because OnEnable loads the tables that Start then
 * reads, and storyEnd resets it to -1.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class DateStory_Event : EventManagerSingleTone<DateStory_Event> {
    /// <summary>
    /// Date number chosen before this scene is enabled; -1 means none, and then OnEnable loads no
    /// tables. It selects the tables, the character number from findMenNo and the suffix of several
    /// saved keys.
    /// </summary>
    public static int mDateNo = -1;
    
    public GameObject gObjBackGround;
    public GameObject gObjSaebom;
	public GameObject gObjTaro;
    /// <summary>
    /// Indexed by character number: openMenObj matches 0, 1 and 2 to these slots, and findMenObject
    /// indexes it with DATE_MEN_THUMB values.
    /// </summary>
    public GameObject[] gObjMens;
    public GameObject gObjOther;
    public GameObject gObjSymbolImg1;
	public GameObject gObjSymbolImg2;
    public GameObject gObjFocusLine;
    public GameObject gObjMinicut;
    
    public GameObject gObjTitleBar;
    public GameObject gObjSkinShipCount;

    public GameObject gObjButtomBtnBackStory;
    public GameObject gObjButtomBtnSave;
    public GameObject gObjButtomBtnTwitter;
    
    public GameObject gObjTalkBox;
    public GameObject gObjTalkBoxSmall;

    public GameObject gObjBlackBg;

	public GameObject gObjIllust;

    public GameObject gObjTouchGroup;

    public GameObject gObjButtom;
    public GameObject gObjSkillPanel;
    
    /// <summary>
    /// Dialog rows for the current date, read by index mIndex; mStory_data below is the row now on
    /// screen and is read again later by animationEnd and SkinShipEnd.
    /// </summary>
    private List<DialogTable> mList_story;
    private DialogTable mStory_data;

    /// <summary>
    /// Used only for rows whose ani value is SHAKE.
    /// </summary>
    public CameraShake mCameraShake;
    
    /// <summary>
    /// Five buckets of skinship lines, one per touch point: bucket a holds the entries whose
    /// touch_point equals a + 1.
    /// </summary>
    private List<SkinShipData>[] mSkinShipData = new List<SkinShipData>[5];
    /// <summary>
    /// Lines of the random group picked for the last touch, stepped through by mSkinDataIndex.
    /// </summary>
    private List<SkinShipData> mSelectSkinShipDataList = new List<SkinShipData>();
    
	/// <summary>
	/// Position in mSelectSkinShipDataList; reset to 0 on each accepted touch.
	/// </summary>
	private int mSkinDataIndex = 0;

    /// <summary>
    /// The three position rows share x values -160, 0 and 160 and differ only in y: -55 for the
    /// main cast, -80 for any other speaker, -96 for the NARI and TEACHER names; setChrPos and
    /// setEffect choose among them.
    /// </summary>
    private Vector3 mVecLeft = new Vector3(-160, -55, 0);         // 좌 캐릭터 위치
    private Vector3 mVecCenter = new Vector3(0, -55, 0);          // 중앙 캐릭터 위치
    private Vector3 mVecRight = new Vector3(160, -55, 0);        // 우 캐릭터 위치

    private Vector3 mOtherVecLeft = new Vector3(-160, -80, 0);         // 좌 캐릭터 위치
    private Vector3 mOtherVecCenter = new Vector3(0, -80, 0);          // 중앙 캐릭터 위치
    private Vector3 mOtherVecRight = new Vector3(160, -80, 0);        // 우 캐릭터 위치

    private Vector3 mOtherGirlVecLeft = new Vector3(-160, -96, 0);         // 좌 캐릭터 위치
    private Vector3 mOtherGirlVecCenter = new Vector3(0, -96, 0);          // 중앙 캐릭터 위치
    private Vector3 mOtherGirlVecRight = new Vector3(160, -96, 0);        // 우 캐릭터 위치

    /// <summary>
    /// Starts at 1, so the first row playData reads is mList_story[1]; playNext adds one per
    /// advance.
    /// </summary>
    private int mIndex = 1;

    /// <summary>
    /// Phase marker of the black fade: true while fading to black, cleared by animationEnd before
    /// the fade back.
    /// </summary>
    private bool mBgAni = false;
    /// <summary>
    /// Set when the black fade must swap the background sprite at its darkest point.
    /// </summary>
    private bool mBackGroundChange = false;

    /// <summary>
    /// When true, the next click on the talk box runs a scene fade instead of playNext, and
    /// animationEnd calls playNext once that fade finishes.
    /// </summary>
    private bool mFadeInOut = false;
    /// <summary>
    /// True until the first row with a background; that first background is set at once, later ones
    /// go through the black fade.
    /// </summary>
    private bool mBasicBackground = true;
    /// <summary>
    /// Set from the current illustration row's tag_type; chooses skinship controls over the save
    /// and share buttons.
    /// </summary>
    private bool mSkinShipFlag = false;
    /// <summary>
    /// Locks the touch points and the back-to-story button from the moment a touch is accepted
    /// until the voice wait ends or the buy popup answers.
    /// </summary>
    private bool mSkinShipTouchFlag = false;
    /// <summary>
    /// Blocks every click in OnClick while a fade-in or the three-second skinship wait is running.
    /// </summary>
    private bool mFadeInOutClickFlag = false;

    /// <summary>
    /// Subscribes the share, video-ad and save callbacks, shows the saved touch count for the
    /// current character, and loads the date's tables so Start can read them.
    /// </summary>
    private void OnEnable () {
		TwitterManager.Instance.OnTwitterPostSuccess += OnPostSuccess;
        Day7VideoAdManager.Instance.Day7VideoAdFinished += VideoAdsComplate;
        ScreenshotManager.OnScreenshotSaved += ScreenshotSaved;
        ScreenshotManager.OnImageSaved += ImageSaved;

        // The key is SKINSHIP_COUNT joined to the character number by an underscore, e.g.
        // character 1 gives name_1; the same key is rebuilt in OnClick, PlaySkinShipVoice and
        // chargeSkinShipCount.
        string storyNameString = Strings.Instance.sbBuilder().AppendFormat("{0}_{1}", PlayerPrefsManager.Instance.SKINSHIP_COUNT, findMenNo()).ToString();
        int count = PlayerPrefsManager.Instance.getPrefsInt(storyNameString);
        gObjSkinShipCount.transform.Find("Skinship_count").Find("txt").GetComponent<UILabel>().text = Strings.Instance.sbBuilder().AppendFormat(Localization.Get("H_COUNT"), count).ToString();
        if(mDateNo > -1) {
            DataPaser.Instance.getDataXMLTable("date", mDateNo);      // 데이터

            // Only date numbers 0, 1 and 5 load skinship data; other dates load the dialog table
            // alone.
            if(mDateNo == 0 || mDateNo == 1 || mDateNo == 5) {
                DataPaser.Instance.getSkinShipData(mDateNo);     // 기본 스킨십 데이터
                int skinShipData = 0;
                // Maps the date target to the button-layout id passed below; a date matching none
                // of the three cases leaves it at 0.
                switch(mDateNo) {
                    case (int)DATE_TARGET.DATE_MEN_TAERIM :
                        skinShipData = 1;
                        break;
                    case (int)DATE_TARGET.DATE_MEN_UHA :
                        skinShipData = 3;
                        break;
                    case (int)DATE_TARGET.DATE_MEN_YEONGJO :
                        skinShipData = 2;
                        break;
                }

                DataPaser.Instance.getSkinShipBtnData(skinShipData);      // 스킨십 버튼 데이터
            }
        }
	}

    /// <summary>
    /// Removes the four handlers added in OnEnable so a disabled scene receives none of those
    /// callbacks.
    /// </summary>
    protected override void OnDisable () {
		TwitterManager.Instance.OnTwitterPostSuccess -= OnPostSuccess;
        Day7VideoAdManager.Instance.Day7VideoAdFinished -= VideoAdsComplate;
        ScreenshotManager.OnScreenshotSaved -= ScreenshotSaved;
        ScreenshotManager.OnImageSaved -= ImageSaved;
    }

    /// <summary>
    /// Splits the loaded skinship list into the five touch-point buckets: an entry with touch_point
    /// 3 lands in mSkinShipData[2], and one with a touch_point outside 1 to 5 lands nowhere. Each
    /// call replaces all five lists.
    /// </summary>
    private void makeSkinShipData() {
        List<SkinShipData> skinShipDataList = DataInfo.Instance.getSkinShipDataList();
        List<SkinShipData> tempList = null;

        for(int a = 0; a < mSkinShipData.Length; a ++) {
            tempList = new List<SkinShipData>();
            for(int i = 0; i < skinShipDataList.Count; i ++) {
                if(a + 1 == skinShipDataList[i].touch_point) {
                    tempList.Add(skinShipDataList[i]);
                }
            }

            mSkinShipData[a] = tempList;
        }
    }

	// Use this for initialization
	private void Start () {
        // Unity runs Start after OnEnable, so the tables loaded there are ready here.
        mList_story = DataInfo.Instance.getDialogTableList();
        // The same three date numbers as in OnEnable; for other dates the buckets stay null and no
        // touch point can be played.
        if(mDateNo == 0 || mDateNo == 1 || mDateNo == 5) {
            makeSkinShipData();
        }

        string charName = string.Empty;
        // The men and girl date targets of one character share one title key; an unmatched date
        // leaves the title empty.
        switch(mDateNo) {
            case (int)DATE_TARGET.DATE_MEN_TAERIM :
            case (int)DATE_TARGET.DATE_GIRL_TAERIM :
                charName = Localization.Get("TAERIM_WITH_DATE");
                break;
            case (int)DATE_TARGET.DATE_MEN_YEONGJO :
            case (int)DATE_TARGET.DATE_GIRL_YEONGJO :
                charName = Localization.Get("YEONGJO_WITH_DATE");
                break;
            case (int)DATE_TARGET.DATE_MEN_UHA :
            case (int)DATE_TARGET.DATE_GIRL_UHA :
                charName = Localization.Get("UHA_WITH_DATE");
                break;
        }

        gObjTitleBar.transform.Find("title").Find("txt").GetComponent<UILabel>().text = charName;

        playData();
    }

    /// <summary>
    /// Routes every button in the scene by its GameObject name; the global click lock and
    /// mFadeInOutClickFlag both discard a click before any sound plays.
    /// </summary>
    public override void OnClick ( GameObject gui ) {
        if (Main.mBtnClickOff) return;

        if(mFadeInOutClickFlag) {
            return;
        }

        // The next button is silent; every other accepted click plays the button sound.
        if (!"next".Equals(gui.name)) {
            MonoSingleton<Main>.Instance.playSingleffect("e_button");
        }

        if("next".Equals(gui.name)) {
            // The same next name appears in two boxes; the parent's name tells the main dialog
            // from a skinship line.
            if("talk_box".Equals(gui.transform.parent.name)) {
                // After a BLACK_FADEIN row, mFadeInOut holds the advance back until the scene fade
                // completes.
                if(!mFadeInOut) {
                    playNext();
                } else {
                    playBlackBg((int)PLAY_BLACK_BG.SCENE);
                }
            } else if("talk_box_small".Equals(gui.transform.parent.name)) {
                if(mFadeInOutClickFlag) {
                    return;
                }

                playNextSkinShip();
            }
        }


        else if("back".Equals(gui.name)) {
            MonoSingleton<Main>.Instance.onClickBackBtn();
        }

        else if("backStory".Equals(gui.name)) {
            // Ignored while a touch is still being played out.
            if(mSkinShipTouchFlag) {
                return;
            }

            string storyNameString = Strings.Instance.sbBuilder().AppendFormat("{0}_{1}", PlayerPrefsManager.Instance.SKINSHIP_COUNT, findMenNo()).ToString();
            int count = PlayerPrefsManager.Instance.getPrefsInt(storyNameString);
            // With touches left on a skinship illustration, a confirm popup calls SkinShipEnd with
            // its answer; otherwise SkinShipEnd is called at once with true.
            if(count > 0 && mSkinShipFlag) {
                string infoPopUpString = Localization.Get("SKINSHIP_END_POPUP_MENT");
                tallaDexSingleTone<Popup>.Instance.OpenPopUP("notice", infoPopUpString, SkinShipEnd, null, true);
            } else {
                SkinShipEnd(true, null);
            }
        }
        
        else if("save".Equals(gui.name)) {
            // Saves the texture of the illustration sprite now on screen, named after that
            // texture.
            Texture2D screentexture = gObjIllust.transform.Find("illust").GetComponent<UI2DSprite>().sprite2D.texture;
            ScreenshotManager.SaveImage(screentexture, screentexture.name, "png", "jpg");
        }

		else if( "twitter".Equals(gui.name)) {
            string lang = string.Empty;
            // KR and JP both use the jp share image; any other language leaves the suffix empty,
            // giving a name like share_01_.
            if("KR".Equals(Localization.language) || "JP".Equals(Localization.language)) {
                lang = "jp";
            } else if("TW".Equals(Localization.language)) {
                lang = "tw";
            } else if("CH".Equals(Localization.language)) {
                lang = "ch";
            }

            string imageName = string.Empty;
            string illustName = gObjIllust.transform.Find("illust").GetComponent<UI2DSprite>().sprite2D.name;
            // Only three illustration names map to a share image; any other leaves imageName empty
            // when it is looked up.
            if("date_illust_00".Equals(illustName)) {
                imageName = string.Format("share_01_{0}", lang);
            } else if("date_illust_01".Equals(illustName)) {
                imageName = string.Format("share_02_{0}", lang);
            } else if("date_illust_02".Equals(illustName)) {
                imageName = string.Format("share_03_{0}", lang);
            }
            
            Texture2D twitterImage = MonoSingleton<Main>.Instance.findShareImg(imageName).texture;
			TwitterManager.Instance.TwitterPostSend(GetTwitterMent(mDateNo), twitterImage);
		}

        else if(gui.name.IndexOf("touch_") >= 0) {
            if(mSkinShipTouchFlag) {
                return;
            }
            // Locks further touches; PlaySkinShipVoice or buySkinShipCallBack releases the lock.
            mSkinShipTouchFlag = true;

            string storyNameString = Strings.Instance.sbBuilder().AppendFormat("{0}_{1}", PlayerPrefsManager.Instance.SKINSHIP_COUNT, findMenNo()).ToString();
            int count = PlayerPrefsManager.Instance.getPrefsInt(storyNameString);
            // With no touches left the buy popup opens instead of a line, and the lock stays on
            // until its callback runs.
            if(count <= 0) {
                tallaDexSingleTone<Popup>.Instance.OpenPopUP("buySkinShip", null, buySkinShipCallBack, null, false);
            } else {
                count --;
                PlayerPrefsManager.Instance.setPrefsInt(storyNameString, count);
                gObjSkinShipCount.transform.Find("Skinship_count").Find("txt").GetComponent<UILabel>().text = Strings.Instance.sbBuilder().AppendFormat(Localization.Get("H_COUNT"), count).ToString();

                // N after the underscore picks the bucket: touch_3 gives selectNo 3 and bucket 2,
                // and playback restarts from the first line of the chosen group.
                int selectNo = int.Parse(gui.name.Split('_')[1]);
                mSkinDataIndex = 0;
                StartCoroutine(makePlaySkinShipData(selectNo));
            }
        }
    }

    /// <summary>
    /// Answer to the buy popup: releases both click locks, and on OK either charges the price in
    /// gold and refills the touches, or opens the offerwall notice when gold is short.
    /// </summary>
    public void buySkinShipCallBack(bool bOK, object caller) {
        mFadeInOutClickFlag = false;
        mSkinShipTouchFlag = false;
        if(bOK) {
            // The price comes from a string setting and is parsed on each call, so it must hold a
            // whole number.
            int price = int.Parse(Strings.Instance.PLUS_SKINSHIP_COUNT_GOLD);
            
            // 하트가 부족한 경우
            if(PlayerPrefsManager.Instance.getPrefsGold() < price) {
                string infoPopUpString = Localization.Get("HEART_WANT_LINES");
                tallaDexSingleTone<Popup>.Instance.OpenPopUP("notice", infoPopUpString, MonoSingleton<Main>.Instance.goldFailOpenOfferwall, null, true);
                return;
            }
            
            // Passes the negative price to charge it before the refill.
            PlayerPrefsManager.Instance.setPrefsGold(-price);
            chargeSkinShipCount();
        }
    }

    /// <summary>
    /// Sets the current character's touch count to five, replacing whatever was left rather than
    /// adding to it, reports the character name to the offerwall retention call and refreshes the
    /// label.
    /// </summary>
    public void chargeSkinShipCount() {
        int menNo = findMenNo();
        string storyNameString = Strings.Instance.sbBuilder().AppendFormat("{0}_{1}", PlayerPrefsManager.Instance.SKINSHIP_COUNT, menNo).ToString();
        int maxCount = 5;
        PlayerPrefsManager.Instance.setPrefsInt(storyNameString, maxCount);
        
        string charName = string.Empty;
        // Character 0, 1 or 2 maps to its localized name; -1 from findMenNo leaves the name empty.
        switch(menNo) {
            case 0 :
                charName = Localization.Get("TEARIM");
                break;
            case 1 :
                charName = Localization.Get("YEONGJO");
                break;
            case 2 :
                charName = Localization.Get("UHA");
                break;
        }
        Day7OfferwallAds.Instance.SendRetention(charName);
        
        string skinShipCountText = Strings.Instance.sbBuilder().AppendFormat(Localization.Get("H_COUNT"), maxCount).ToString();
        gObjSkinShipCount.transform.Find("Skinship_count").Find("txt").GetComponent<UILabel>().text = skinShipCountText;
    }
    
    /// <summary>
    /// Starts the two-phase black fade: locks clicks, marks the phase, records why it runs and
    /// tweens the black panel towards opaque. animationEnd is hooked to the tween's finish and does
    /// the rest.
    /// </summary>
    private void playBlackBg (int type) {
        Main.mBtnClickOff = true;
        mBgAni = true;

        // A type matching neither case still runs the fade but sets neither flag, so animationEnd
        // ends in bindCharacterAndMent.
        switch (type) {
            case (int)PLAY_BLACK_BG.BACKGROUND : 
                mBackGroundChange = true;
                break;
            case (int)PLAY_BLACK_BG.SCENE : 
                mFadeInOut = true;
                break;
        }

        gObjBlackBg.SetActive (true);

        TweenAlpha twAlpha = MonoSingleton<TweenScript>.Instance.setTweenAlpha (gObjBlackBg, 0f, 1f, 0, 1);
        EventDelegate mEvent = MonoSingleton<TweenScript>.Instance.setEventDelegate (gObjBlackBg, this, "animationEnd");
        EventDelegate.Add (twAlpha.onFinished, mEvent);
    }


    /// <summary>
    /// Shows the row at mIndex: ends the story on the end marker, plays its sound, shows or hides a
    /// symbol image, and then either fades to a new background, opens an illustration, or binds
    /// characters and text. Each step reads mStory_data, which other methods also read later.
    /// </summary>
    public void playData () {
        mStory_data = mList_story[mIndex];
        
        // An end value of 10 marks the last row; nothing else of it is shown.
        if(mStory_data.end == 10) {
            storyEnd();
            return;
        }

        soundPlay(mStory_data);
        
        // Every symbol object is hidden first so only the one picked below stays visible.
        if (!string.Empty.Equals(mStory_data.symbol_img)) {
            gObjSymbolImg1.SetActive (false);
            gObjSymbolImg2.SetActive (false);
            gObjMinicut.SetActive(false);
            // EYECATCH rows show the named minicut sprite and fade it in from alpha 0.
            if(mStory_data.ani == (int)DATE_ANI.EYECATCH) {
                gObjMinicut.GetComponent<UI2DSprite>().sprite2D = MonoSingleton<Main>.Instance.findMinicut(mStory_data.symbol_img);
                gObjMinicut.GetComponent<UI2DSprite>().alpha = 0;
                gObjMinicut.SetActive(true);
				StartCoroutine(fadeIn(gObjMinicut));
            } else {
                // Defaults to kr when the language is none of the four listed.
                string language = "kr";
                if("KR".Equals(Localization.language)) {
                    language = "kr";
                } else if("JP".Equals(Localization.language)) {
                    language = "jp";
                } else if("TW".Equals(Localization.language)) {
                    language = "tw";
                } else if("CH".Equals(Localization.language)) {
                    language = "ch";
                }
                
                // The four 2_1_item names use the plain sprite object; item1 keeps its name and
                // the other three get the language suffix, e.g. 2_1_item2_jp.
                if("2_1_item1".Equals(mStory_data.symbol_img) || "2_1_item2".Equals(mStory_data.symbol_img) || "2_1_item3".Equals(mStory_data.symbol_img) || "2_1_item4".Equals(mStory_data.symbol_img)) {
                    string symbol_img = mStory_data.symbol_img;
                    if("2_1_item2".Equals(mStory_data.symbol_img) || "2_1_item3".Equals(mStory_data.symbol_img) || "2_1_item4".Equals(mStory_data.symbol_img)) {
                        symbol_img = string.Format("{0}_{1}", mStory_data.symbol_img, language);
                    }
                    gObjSymbolImg1.GetComponent<UISprite>().spriteName = symbol_img;
                    gObjSymbolImg1.SetActive(true);
                    
                    StartCoroutine(fadeIn(gObjSymbolImg1));
                } else {
                    // The third underscore field is a one-based symbol number: story_item_09
                    // splits into story, item and 09, giving 9, which reads
                    // SYMBOL_IMG_BACKGROUND[8] to pick the frame sprite. The name needs at least
                    // three fields with a number in the third.
                    int symbolNum = int.Parse (mStory_data.symbol_img.Split ('_')[2]);
                    string symbolName = string.Empty;
                    int symBord = MonoSingleton<Strings>.Instance.SYMBOL_IMG_BACKGROUND[(symbolNum - 1)];
                    // A table value of 0 or any unlisted value leaves the frame sprite name empty.
                    switch (symBord) {
                        case 0 :
                            symbolName = string.Empty;
                            break;
                        case (int)ITEM_SYMBOL.EMBLEM :
                            symbolName = "story_item_0_1";
                            break;
                        case (int)ITEM_SYMBOL.CLIP :
                            symbolName = "story_item_0_2";
                            break;
                        case (int)ITEM_SYMBOL.PIN :
                            symbolName = "story_item_0_3";
                            break;
                    }
                    gObjSymbolImg2.GetComponent<UISprite> ().spriteName = symbolName;
                    
                    string symbol_img = mStory_data.symbol_img;
                    // Only story_item_09 has per-language versions.
                    if("story_item_09".Equals(mStory_data.symbol_img)) {
                        symbol_img = string.Format("story_item_09_{0}", language);
                    }
                    gObjSymbolImg2.transform.Find("img").GetComponent<UISprite>().spriteName = symbol_img;
                    gObjSymbolImg2.SetActive(true);
                    
                    StartCoroutine(fadeIn(gObjSymbolImg2));
                }
            }
        } else {
            gObjSymbolImg1.SetActive (false);
            gObjSymbolImg2.SetActive (false);
            gObjMinicut.SetActive(false);
        }
        
        if (!string.Empty.Equals (mStory_data.background)) {
            // The first background row sets the sprite directly and continues with the rest of
            // this row.
            if (mBasicBackground) {
                mBasicBackground = false;
                gObjBackGround.GetComponent<UI2DSprite>().sprite2D = MonoSingleton<Main>.Instance.findBackground(mStory_data.background);
            } else {
                // Later background rows clear the text and characters, start the fade and return;
                // after the fade animationEnd resumes with bindCharacterAndMent or playNext, so
                // the illustration branch below is not run for that row.
                gObjTalkBox.transform.Find("name").Find("txt").GetComponent<UILabel>().text = string.Empty;
                gObjTalkBox.transform.Find("talk").GetComponent<UILabel>().text = string.Empty;
                defaultCharacterOff();
                playBlackBg(1);
                return;
            }
        }

        // Illustration rows replace the talk box with the illustration; the skinship flag is reset
        // for each one from its tag_type.
        if (!string.Empty.Equals (mStory_data.illust)) {
            mSkinShipFlag = false;
            if(mStory_data.tag_type == (int)DATE_TAG_TYPE.SKINSHIP) {
                mSkinShipFlag = true;
            }
            
            gObjTalkBox.SetActive (false);
            
            gObjIllust.transform.Find("illust").GetComponent<UI2DSprite>().sprite2D = MonoSingleton<Main>.Instance.getIllustSprite(mStory_data.illust);
            gObjIllust.SetActive (true);

            gObjIllust.GetComponent<Animation>().Play("IllustOpen");
            
            // The help popup waits until the opening animation has finished.
            if(mSkinShipFlag) {
                StartCoroutine(SkinshipPopUpWaitOpen());
            }

            // Marks an illustration of this character as seen, under DATE_ILLUST joined to the
            // character number.
            string illustNameString = Strings.Instance.sbBuilder().AppendFormat("{0}_{1}", PlayerPrefsManager.Instance.DATE_ILLUST, findMenNo()).ToString();
            PlayerPrefsManager.Instance.setPrefsBoolean(illustNameString, true);
        } else {
            // Plain rows hide the illustration buttons before the characters and text are bound.
            gObjButtomBtnBackStory.SetActive(false);
            gObjButtomBtnSave.SetActive(false);
            gObjButtomBtnTwitter.SetActive(false);
            bindCharacterAndMent ();
        }

    }

    /// <summary>
    /// Picks a random group from 1 to 3 (Random.Next excludes its upper bound 4), copies that
    /// group's lines from the touched bucket, and after 0.2 s opens the small box with the first
    /// line. The group must hold at least one line, because index 0 is read.
    /// </summary>
    private IEnumerator makePlaySkinShipData(int selectNo) {
        List<SkinShipData> tempList = mSkinShipData[selectNo - 1];
        int randSu = Main.random.Next(1, 4);


        // Cleared so lines from the previous touch do not remain.
        mSelectSkinShipDataList.Clear();
        for(int i = 0; i < tempList.Count; i ++) {
            if(tempList[i].select_group == randSu) {
                mSelectSkinShipDataList.Add(tempList[i]);
            }
        }

        yield return new WaitForSeconds(0.2f);

        gObjTalkBoxSmall.SetActive(true);
        playSkinShipData();
    }

    /// <summary>
    /// Shows the line at mSkinDataIndex; callers keep that index inside the selected list.
    /// </summary>
    public void playSkinShipData() {
        SkinShipData story_data = mSelectSkinShipDataList[mSkinDataIndex];
        PlaySkinShipMent(story_data);
    }
    
    /// <summary>
    /// Binds the current row's characters, skill effect and text. A BLACK_FADEIN row only sets
    /// mFadeInOut so the next click fades; any other row starts setEffect, which runs up to its
    /// first yield before setCharacter below.
    /// </summary>
    private void bindCharacterAndMent () {
        if (mStory_data.ani == (int)DATE_ANI.BLACK_FADEIN) {
            mFadeInOut = true;
        } else {
            StartCoroutine(setEffect(mStory_data));
        }
        
        setCharacter(mStory_data);
        openSkillCut (mStory_data);
        PlayStoryMent (mStory_data);
    }

	/// <summary>
	/// Shows the effect prefab named SkillN for rows with skill_no 0 or more; a negative value
	/// shows none.
	/// </summary>
	public void openSkillCut(DialogTable story_data) {
        if(story_data.skill_no >= 0) {
            string SkillName = Strings.Instance.sbBuilder().AppendFormat("Skill{0}", story_data.skill_no).ToString();
            GameObject objSkill = MonoSingleton<ResourceManager>.Instance.GetPrefabRes ("Skill", SkillName);
            
            // Skill 0 is created once under the skill panel and kept; the name check stops a
            // second copy on later rows.
            if(story_data.skill_no == 0) {
                if(gObjSkillPanel.transform.Find(SkillName) == null) {
                    GameObject skillObj = Instantiate(objSkill) as GameObject;
                    skillObj.name = SkillName;
                    skillObj.transform.parent = gObjSkillPanel.transform;
                    skillObj.transform.localPosition = new Vector3(0, 0, 0);
                    skillObj.transform.localScale = new Vector3(1, 1, 1);
                }
            } else {
                // Other skills lock clicks and add a new copy on each row, then play the animation
                // named after the skill.
                Main.mBtnClickOff = true;
                GameObject skillObj = Instantiate(objSkill) as GameObject;
                skillObj.name = SkillName;
                skillObj.transform.parent = gObjSkillPanel.transform;
                skillObj.transform.localPosition = new Vector3(0, 0, 0);
                skillObj.transform.localScale = new Vector3(1, 1, 1);
                
                string animName = string.Empty;
                // The AB_CAPY speaker plays the _1 variant, e.g. Skill2_1 instead of Skill2.
                if(Localization.Get("AB_CAPY").Equals(story_data.character)) {
                    animName = Strings.Instance.sbBuilder().AppendFormat("Skill{0}_1", story_data.skill_no).ToString();
                } else {
                    animName = Strings.Instance.sbBuilder().AppendFormat("Skill{0}", story_data.skill_no).ToString();
                }
                
                skillObj.GetComponent<Animation>().Play(animName);
            }
        }
    }
    
    /// <summary>
    /// Writes the row's speaker name and first line into the main talk box.
    /// </summary>
    public void PlayStoryMent (DialogTable story_data) {
        gObjTalkBox.transform.Find("name").Find("txt").GetComponent<UILabel>().text = story_data.name;
        
        gObjTalkBox.transform.Find("talk").GetComponent<UILabel>().text = story_data.line_0;
    }
    
    /// <summary>
    /// Fills the small box and its portrait; only a line with a voice name starts the three-second
    /// wait that closes the box and frees the touch lock.
    /// </summary>
    public void PlaySkinShipMent (SkinShipData story_data) {
        gObjTalkBoxSmall.transform.Find("talk").GetComponent<UILabel>().text = story_data.ment;
        setProfileImage(story_data);
        if(!string.Empty.Equals(story_data.voice)) {
            StartCoroutine(PlaySkinShipVoice(story_data.voice));
        }
    }
    
    /// <summary>
    /// Holds clicks for three seconds, then hides the small box, frees both locks and opens the buy
    /// popup if this touch used the last count.
    /// </summary>
    private IEnumerator PlaySkinShipVoice (string voiceName) {
        mFadeInOutClickFlag = true;
        yield return new WaitForSeconds(3f);
        gObjTalkBoxSmall.SetActive(false);
        mFadeInOutClickFlag = false;
        mSkinShipTouchFlag = false;

        string storyNameString = Strings.Instance.sbBuilder().AppendFormat("{0}_{1}", PlayerPrefsManager.Instance.SKINSHIP_COUNT, findMenNo()).ToString();
        int count = PlayerPrefsManager.Instance.getPrefsInt(storyNameString);

        if(count <= 0) {
            tallaDexSingleTone<Popup>.Instance.OpenPopUP("buySkinShip", null, buySkinShipCallBack, null, false);
        }
    }

    private void setProfileImage(SkinShipData story_data) {
        string profileImageName = string.Empty;
        // The portrait is picked by comparing the speaker with localized names; an unmatched
        // speaker gets an empty sprite name.
        if(Localization.Get("SAEBOM").Equals(story_data.name)) {
            profileImageName = "p3_3_img_c1";       // 새봄
        } else if(Localization.Get("TEARIM").Equals(story_data.name)) {
            profileImageName = "p3_3_img_c2";       // 태림
        } else if(Localization.Get("YEONGJO").Equals(story_data.name)) {
            profileImageName = "p3_3_img_c3";       // 연조
        } else if(Localization.Get("UHA").Equals(story_data.name)) {
            profileImageName = "p3_3_img_c4";       // 우하
        }
        gObjTalkBoxSmall.transform.Find("profile").GetComponent<UISprite>().spriteName = profileImageName;
    }
    
    /// <summary>
    /// Shows only the men slot whose index matches the name (0, 1 or 2); an unmatched name gives -1
    /// and hides all of them.
    /// </summary>
    private void openMenObj (string name) {
        int menNo = -1;
        if(Localization.Get("TEARIM").Equals(name)) {
            menNo = 0;
        } else if(Localization.Get("YEONGJO").Equals(name)) {
            menNo = 1;
        } else if(Localization.Get("UHA").Equals(name)) {
            menNo = 2;
        }
        
        for(int i = 0; i < gObjMens.Length; i ++) {
            if(menNo == i) {
                gObjMens[i].SetActive(true);
            } else {
                gObjMens[i].SetActive(false);
            }
        }
    }
    
    /// <summary>
    /// Releases the click lock and moves on to the next row.
    /// </summary>
    public void playNext () {
        Main.mBtnClickOff = false;

        mIndex ++;
        playData();
    }
    
    /// <summary>
    /// Empty sound or bgm fields leave the current sound unchanged.
    /// </summary>
    public void soundPlay (DialogTable story_data) {
        if (!string.Empty.Equals (story_data.sound_effect)) {
            MonoSingleton<Main>.Instance.playEffect (story_data.sound_effect, false, 0f, 0f);
        }
        
        if (!string.Empty.Equals (story_data.bgm)) {
            MonoSingleton<Main>.Instance.playBgm(story_data.bgm);
        }
    }

	/// <summary>
	/// Steps to the next line of the selected group; it relies on the list holding an entry at the
	/// new index.
	/// </summary>
	public void playNextSkinShip() {
        Main.mBtnClickOff = false;
        mSkinDataIndex ++;
        playSkinShipData();
	}
    
    /// <summary>
    /// Closes the date: the date number is copied and mDateNo reset to -1 first, then the first
    /// completion of this date number adds charm and shows the charm popup, whose callback changes
    /// scene; a repeat completion changes scene at once.
    /// </summary>
    public void storyEnd(){
        MonoSingleton<Main>.Instance.playEffect("e_changelook", false, 0f, 0f);
        
        int DateNo = mDateNo;
        int charNum = findMenNo();
        mDateNo = -1;

        string dateMenNameString = Strings.Instance.sbBuilder().AppendFormat("{0}_{1}", PlayerPrefsManager.Instance.DATE_MEN, DateNo).ToString();
        // The DATE_MEN flag is keyed by date number, not character number, so the men and girl
        // dates of one character each give charm once.
        if(!PlayerPrefsManager.Instance.getPrefsBoolean(dateMenNameString)) {
            string charmNameString = Strings.Instance.sbBuilder().AppendFormat("{0}_{1}", PlayerPrefsManager.Instance.CHARM_SCORE, charNum).ToString();
            int charmValue = PlayerPrefsManager.Instance.getPrefsInt(charmNameString);
            
            int plusCharm = 0;
            // Men dates add the STORY score and all other dates add the DATE score to the
            // character's CHARM_SCORE.
            if(DateNo == (int)DATE_TARGET.DATE_MEN_TAERIM || DateNo == (int)DATE_TARGET.DATE_MEN_YEONGJO || DateNo == (int)DATE_TARGET.DATE_MEN_UHA) {
                plusCharm = (int)Charm_Score.STORY;
            } else {
                plusCharm = (int)Charm_Score.DATE;
            }
            charmValue += plusCharm;
            PlayerPrefsManager.Instance.setPrefsInt(charmNameString, charmValue);
            PlayerPrefsManager.Instance.setPrefsBoolean(dateMenNameString, true);
            
            tallaDexSingleTone<Popup>.Instance.OpenPopUP("charm", null, charmCallBack, plusCharm, false);
        } else {
            // mDateStartFlag from the home scene decides whether to return to the date map or
            // home.
            if(Home_Event.mDateStartFlag) {
                MonoSingleton<Main>.Instance.onFindScene(Main.SCENELIST.scene_date_map, true);
            } else {
                MonoSingleton<Main>.Instance.onFindScene(Main.SCENELIST.scene_home, true);
            }
        }
    }
    
    /// <summary>
    /// Runs after the charm popup closes, with the same scene choice as storyEnd.
    /// </summary>
    private void charmCallBack(bool bOK, object caller) {
        if(Home_Event.mDateStartFlag) {
            MonoSingleton<Main>.Instance.onFindScene(Main.SCENELIST.scene_date_map, true);
        } else {
            MonoSingleton<Main>.Instance.onFindScene(Main.SCENELIST.scene_home, true);
        }
    }

    /// <summary>
    /// Tweens alpha from 0 to 1 over one second and holds the click lock for that second; fades
    /// running at once share the one flag, so the first to end releases it.
    /// </summary>
    private IEnumerator fadeIn(GameObject obj) {
        mFadeInOutClickFlag = true;
        TweenAlpha.Begin(obj, 1f, 1, 0f).from = 0;
        yield return new WaitForSeconds(1f);
        mFadeInOutClickFlag = false;
    }
	
    /// <summary>
    /// Hides the focus line, then applies the row's ani value; negative values do nothing more.
    /// Slides wait for the move to end and FADE waits for the fade-in.
    /// </summary>
    private IEnumerator setEffect (DialogTable story_data) {
        gObjFocusLine.SetActive(false);
        if(story_data.ani >= 0) {
            GameObject charObj = findCharacter(story_data);
            int aniKind = story_data.ani;

            switch(aniKind) {
				case (int)DATE_ANI.LIGHT_LEFT :
                    // The target x is the left column and y follows the speaker's group, so SAEBOM
                    // gets (-160, -55) while NARI gets (-160, -96).
                    if(charObj != null) {
                        Vector3 charVec = new Vector3(0, 0, 0);
                        if(!string.Empty.Equals(story_data.character)) {
                            if(Localization.Get("SAEBOM").Equals(story_data.character) || Localization.Get("TARO").Equals(story_data.character) || Localization.Get("TEARIM").Equals(story_data.character) || Localization.Get("YEONGJO").Equals(story_data.character) || Localization.Get("UHA").Equals(story_data.character) || Localization.Get("JAEHA").Equals(story_data.character)) {
                                charVec = mVecLeft;
                            } else if(Localization.Get("NARI").Equals(story_data.character) || Localization.Get("TEACHER").Equals(story_data.character)) {
                                charVec = mOtherGirlVecLeft;
                            } else {
                                charVec = mOtherVecLeft;
                            }
                        }
                        yield return StartCoroutine(CharacterMove (charObj, charVec));
                    }
                    
                    break;
                
				case (int)DATE_ANI.LIGHT_RIGHT :
                    if(charObj != null) {
                        Vector3 charVec = new Vector3(0, 0, 0);
                        if(!string.Empty.Equals(story_data.character)) {
                            if(Localization.Get("SAEBOM").Equals(story_data.character) || Localization.Get("TARO").Equals(story_data.character) || Localization.Get("TEARIM").Equals(story_data.character) || Localization.Get("YEONGJO").Equals(story_data.character) || Localization.Get("UHA").Equals(story_data.character) || Localization.Get("JAEHA").Equals(story_data.character)) {
                                charVec = mVecRight;
                            } else if(Localization.Get("NARI").Equals(story_data.character) || Localization.Get("TEACHER").Equals(story_data.character)) {
                                charVec = mOtherGirlVecRight;
                            } else {
                                charVec = mOtherVecRight;
                            }
                        }
                        yield return StartCoroutine(CharacterMove (charObj, charVec));
                    }
                    
                    break;
                
                case (int)DATE_ANI.BLACK_FADEIN :
                    playBlackBg ((int)PLAY_BLACK_BG.SCENE);
                    break;
                
                case (int)DATE_ANI.STOP_ANI :
                    break;
                
                // SHAKE uses the assigned CameraShake; FOCUS shows the focus line hidden at the
                // start.
                case (int)DATE_ANI.SHAKE :
                    mCameraShake.PlayCameraShake();
                    break;
                
                case (int)DATE_ANI.FOCUS :
                    gObjFocusLine.SetActive(true);
                    break;
				case (int)DATE_ANI.FADE :
					if(charObj != null) {
						yield return StartCoroutine(fadeIn(charObj));
					}

					break;
            }
        }
	}

	/// <summary>
	/// Slides from the position at the start towards the target, locking clicks until both axes
	/// arrive. time grows five times faster than real time, so the lerp reaches 1 after about 0.2
	/// s; Vector3.Lerp clamps values above 1, so the object lands on the target and the next check
	/// ends the loop.
	/// </summary>
	private IEnumerator CharacterMove (GameObject charObj, Vector3 moveVec) {
		Main.mBtnClickOff = true;

		float time = 0f;

		GameObject tempObj = charObj;
		// The Taro object moves its child named Taro, the same child setCharacter positions.
		if("Taro".Equals(charObj.name)) {
            tempObj = charObj.transform.Find("Taro").gameObject;
		}
		Vector3 nowVec = tempObj.transform.localPosition;
		
		while (true) {
			time += Time.deltaTime * 5f;
			
			// Arrival is tested as x and y both at the target, reached from either side.
			if(Mathf.Approximately(tempObj.transform.localPosition.x, moveVec.x)) {
				if(Mathf.Approximately(tempObj.transform.localPosition.y, moveVec.y)) {
					time = 0f;
					
					Main.mBtnClickOff = false;
					
					
					yield break;
					
				}
			}
			
			tempObj.transform.localPosition = Vector3.Lerp( nowVec, moveVec, time );
			yield return new WaitForEndOfFrame();
		}
	}

    /// <summary>
    /// Hides every character object, including all men slots.
    /// </summary>
    private void defaultCharacterOff() {
        gObjSaebom.SetActive(false);
		gObjTaro.SetActive(false);
        
        for(int i = 0; i < gObjMens.Length; i ++) {
            gObjMens[i].SetActive(false);
        }
        gObjOther.SetActive(false);
    }
    
    /// <summary>
    /// Hides all characters, then places, dresses and shows the one for this row. Slide rows are
    /// not placed here, so the slide started in setEffect keeps its own start and target.
    /// </summary>
    public void setCharacter (DialogTable story_data) {
        defaultCharacterOff();
        
        GameObject charObj = findCharacter(story_data);
        if(charObj != null) {
            
            if(story_data.ani == (int)DATE_ANI.LIGHT_LEFT || story_data.ani == (int)DATE_ANI.LIGHT_RIGHT) {

            } else {
                Vector3 charVec = setChrPos(story_data);
				if("Taro".Equals(charObj.name)) {
					charObj.transform.Find("Taro").localPosition = charVec;
				} else {
					charObj.transform.localPosition = charVec;
				}
            }
        }
        
        // face_0 holds the sprite name; for the men its second underscore field is the face kind.
        string spriteName = story_data.face_0;
        if(charObj != null) {
            if(!string.Empty.Equals(story_data.character)) {
                if(Localization.Get("SAEBOM").Equals(story_data.character)) {
                    saebomLookChange(spriteName);
                } else if(Localization.Get("TEARIM").Equals(story_data.character) || Localization.Get("YEONGJO").Equals(story_data.character) || Localization.Get("UHA").Equals(story_data.character)) {
                    // Kind 1 swaps in the animated face, e.g. for a name ending _1; any other kind
                    // shows the named static sprite. The name needs a number in that field.
                    int faceKind = int.Parse (spriteName.Split ('_') [1]);
                    
                    if (faceKind == 1) {
                        charObj.transform.Find("face").gameObject.SetActive(false);
                        charObj.transform.Find("face_ani").gameObject.SetActive(true);
                    } else {
                        charObj.transform.Find("face").gameObject.SetActive(true);
                        charObj.transform.Find("face_ani").gameObject.SetActive(false);
                        charObj.transform.Find("face").GetComponent<UISprite>().spriteName = spriteName;
                    }
                } else if(Localization.Get("JAEHA").Equals(story_data.character)) {
                    
                } else if(Localization.Get("TARO").Equals(story_data.character)) {
					taroLookChange(spriteName);
                }
            }
            // Shown last, after position and look are set.
            charObj.SetActive (true);
        }
    }
    
    /// <summary>
    /// Maps a speaker name to its object: SAEBOM and TARO to their own, the men names through
    /// findMenObject, any other non-empty name to the shared other object, and an empty name to
    /// null. findMenObject returns null for JAEHA, so that name shows no object.
    /// </summary>
    private GameObject findCharacter (DialogTable story_data) {
        GameObject returnObj = null;
        if(!string.Empty.Equals(story_data.character)) {
            if(Localization.Get("SAEBOM").Equals(story_data.character)) {
                returnObj = gObjSaebom;
            } else if(Localization.Get("TEARIM").Equals(story_data.character) || Localization.Get("YEONGJO").Equals(story_data.character) || Localization.Get("UHA").Equals(story_data.character) || Localization.Get("JAEHA").Equals(story_data.character)) {
                returnObj = findMenObject(story_data.character);
            } else if(Localization.Get("TARO").Equals(story_data.character)) {
                returnObj = gObjTaro;
            } else {
                returnObj = gObjOther;
            }
        }
        return returnObj;
    }

    /// <summary>
    /// The men and girl dates of one character share its number 0, 1 or 2; any other date,
    /// including -1 after storyEnd, gives -1.
    /// </summary>
    private int findMenNo() {
        int charNum = -1;
        switch(mDateNo) {
            case (int)DATE_TARGET.DATE_MEN_TAERIM : // 태림
            case (int)DATE_TARGET.DATE_GIRL_TAERIM : // 태림
                charNum = 0;
                break;
            case (int)DATE_TARGET.DATE_MEN_YEONGJO : // 연조
            case (int)DATE_TARGET.DATE_GIRL_YEONGJO : // 연조
                charNum = 1;
                break;
            case (int)DATE_TARGET.DATE_MEN_UHA : // 우하
            case (int)DATE_TARGET.DATE_GIRL_UHA : // 윤서
                charNum = 2;
                break;
        }
        return charNum;
    }

	/// <summary>
	/// Builds the SAEBOM outfit from the saved item in each slot and passes face, hair, clothes and
	/// accessory to the Saebom component.
	/// </summary>
	private void saebomLookChange(string faceName) {
		int hair = -1;
		string clothName = null;
		int fashion = -1;
		int accessory = -1;
		string accessoryName = null;

		// Reads the item number saved for each slot from 0 up to DATE_GIRL_HAIR_NUM - 1; a later
		// slot of the same kind overwrites an earlier one.
		for(int i = 0; i < (int)DATE_TARGET.DATE_GIRL_HAIR_NUM; i ++) {
            string itemOnNameString = Strings.Instance.sbBuilder().AppendFormat("{0}_{1}", PlayerPrefsManager.Instance.GIRL_ITEM_ON, i).ToString();
			int onItemNO = PlayerPrefsManager.Instance.getPrefsInt(itemOnNameString);
			// Numbers 1, 4, 7 are hair, 2, 5, 8 clothes and 3, 6, 9 accessories, in variants one
			// to three; 21, 22 and 23 give the fourth variant of each. Any other number changes
			// nothing.
			switch (onItemNO) {
                case 1 :
                case 4 :
                case 7 :
                    // 머리카락
                    if(onItemNO == 1) {
                        hair = (int)GIRL_HAIR.HAIR_1;
                    } else if(onItemNO == 4) {
                        hair = (int)GIRL_HAIR.HAIR_2;
                    } else if(onItemNO == 7) {
                        hair = (int)GIRL_HAIR.HAIR_3;
                    }
                    break;
                
                case 2 :
                case 5 :
                case 8 :
                    // 옷
                    if(onItemNO == 2) {
                        fashion = (int)GIRL_FASHION.FASHION_1;
                    } else if(onItemNO == 5) {
                        fashion = (int)GIRL_FASHION.FASHION_2;
                    } else if(onItemNO == 8) {
                        fashion = (int)GIRL_FASHION.FASHION_3;
                    }
                    break;
                
                case 3 :
                case 6 :
                case 9 :
                    // 슈트 - 악세서리
                    if(onItemNO == 3) {
                        accessory = (int)GIRL_ACCESSORY.ACCESSORY_1;
                    } else if(onItemNO == 6) {
                        accessory = (int)GIRL_ACCESSORY.ACCESSORY_2;
                    } else if(onItemNO == 9) {
                        accessory = (int)GIRL_ACCESSORY.ACCESSORY_3;
                    }
                    break;
                
                case 21 :
                    hair = (int)GIRL_HAIR.HAIR_4;
                    break;
                
                case 22 :
					fashion = (int)GIRL_FASHION.FASHION_4;
                    break;
                
                case 23 :
					accessory = (int)GIRL_ACCESSORY.ACCESSORY_4;
                    break;
			}
		}

		// Kinds left at -1 pass a null name; hair is passed as an index instead.
		if (fashion >= 0) {
			clothName = MonoSingleton<ImgDatas>.Instance.GIRL_CLOTHES [fashion];
		} else {
			clothName = null;
		}
		
		if (accessory >= 0) {
			accessoryName = MonoSingleton<ImgDatas>.Instance.GIRL_ACCESSORY [accessory];
		} else {
			accessoryName = null;
		}

		gObjSaebom.GetComponent<Saebom> ().characterSetting (faceName, hair, clothName, accessoryName);
	}
	
	/// <summary>
	/// Saved item n selects TARO_CLOTHES[n - 1]; 0 or below passes null clothes.
	/// </summary>
	private void taroLookChange(string faceName) {
        int onItemNO = PlayerPrefsManager.Instance.getPrefsInt(PlayerPrefsManager.Instance.TARO_ITEM_ON);
        string fashion = null;
        if(onItemNO > 0){
			fashion = MonoSingleton<ImgDatas>.Instance.TARO_CLOTHES [onItemNO - 1];
		}

		gObjTaro.transform.Find("Taro").GetComponent<Taro> ().characterSetting (faceName, fashion);
	}
	
    /// <summary>
    /// Indexes gObjMens by DATE_MEN_THUMB; names other than the three return null.
    /// </summary>
    private GameObject findMenObject(string characterName) {
        if(Localization.Get("TEARIM").Equals(characterName)) {
            return gObjMens[(int)DATE_MEN_THUMB.TAERIM];
        } else if(Localization.Get("YEONGJO").Equals(characterName)) {
            return gObjMens[(int)DATE_MEN_THUMB.YEONGJO];
        } else if(Localization.Get("UHA").Equals(characterName)) {
            return gObjMens[(int)DATE_MEN_THUMB.UHA];
        }
        return null;
    }
    
    /// <summary>
    /// Returns the column (left, center or right) in the row of the speaker's group; an empty name
    /// or a chrPos matching none of the three gives (0, 0, 0).
    /// </summary>
    private Vector3 setChrPos(DialogTable story_data) {
        Vector3 chrPos = new Vector3(0, 0, 0);
        if(!string.Empty.Equals(story_data.character)) {
            if(Localization.Get("SAEBOM").Equals(story_data.character) || Localization.Get("TARO").Equals(story_data.character) || Localization.Get("TEARIM").Equals(story_data.character) || Localization.Get("YEONGJO").Equals(story_data.character) || Localization.Get("UHA").Equals(story_data.character) || Localization.Get("JAEHA").Equals(story_data.character)) {
                if(story_data.chrPos == (int)CHARACTER_POSITION.LEFT) {
                    chrPos = mVecLeft;
                } else if(story_data.chrPos == (int)CHARACTER_POSITION.CENTER) {
                    chrPos = mVecCenter;
                } else if(story_data.chrPos == (int)CHARACTER_POSITION.RIGHT) {
                    chrPos = mVecRight;
                }
            } else if(Localization.Get("NARI").Equals(story_data.character) || Localization.Get("TEACHER").Equals(story_data.character)) {
                if(story_data.chrPos == (int)CHARACTER_POSITION.LEFT) {
                    chrPos = mOtherGirlVecLeft;
                } else if(story_data.chrPos == (int)CHARACTER_POSITION.CENTER) {
                    chrPos = mOtherGirlVecCenter;
                } else if(story_data.chrPos == (int)CHARACTER_POSITION.RIGHT) {
                    chrPos = mOtherGirlVecRight;
                }
            } else {
                if(story_data.chrPos == (int)CHARACTER_POSITION.LEFT) {
                    chrPos = mOtherVecLeft;
                } else if(story_data.chrPos == (int)CHARACTER_POSITION.CENTER) {
                    chrPos = mOtherVecCenter;
                } else if(story_data.chrPos == (int)CHARACTER_POSITION.RIGHT) {
                    chrPos = mOtherVecRight;
                }
            }
        }
        return chrPos;
    }

	// 다이얼로그났을때 버튼 온
	public void illustOnByObjectOnOff() {
        // Skinship illustrations show the touch count and touch points, placing touch_1, touch_2
        // and so on at the loaded button coordinates; the touch group must hold an object for each
        // entry.
        if(mSkinShipFlag) {
            gObjSkinShipCount.SetActive(true);
            gObjTouchGroup.SetActive(true);
            
            List<SkinShipBtnData> skinShipBtnDataList = DataInfo.Instance.getSkinShipBtnDataList();
            for(int i = 0; i < skinShipBtnDataList.Count; i ++) {
                string objName = Strings.Instance.sbBuilder().AppendFormat("touch_{0}", i + 1).ToString();
                gObjTouchGroup.transform.Find(objName).transform.localPosition = new Vector3(skinShipBtnDataList[i].x, skinShipBtnDataList[i].y, 0);
            }
            
            gObjButtomBtnBackStory.SetActive(true);
        } else {
            // Other illustrations show the back, save and share buttons; if a share for this date
            // number was already rewarded, SetButtons hides share and moves save into its place.
            gObjButtomBtnBackStory.SetActive(true);
            gObjButtomBtnSave.SetActive(true);
            gObjButtomBtnTwitter.SetActive(true);

            string twitterPostString = Strings.Instance.sbBuilder().AppendFormat("{0}_{1}", PlayerPrefsManager.Instance.DATE_TWITTER_POST, mDateNo).ToString();
            if(PlayerPrefsManager.Instance.getPrefsBoolean(twitterPostString)) {
                SetButtons();
            }
        }
        // The bottom bar stays hidden while the illustration is up; illustOffByObjectOnOff shows
        // it again.
        gObjButtom.SetActive(false);
	}
    
	// 다이얼로그났을때 버튼 오프
	public void illustOffByObjectOnOff() {
        // Restores the talk box and bottom bar and hides the illustration.
        gObjTalkBox.SetActive (true);
        gObjIllust.SetActive (false);
        gObjButtom.SetActive (true);
    }

    /// <summary>
    /// Callback of both black-panel tweens. In the first phase it swaps the background if asked and
    /// starts the fade back; in the second it unlocks clicks, hides the panel and either advances
    /// to the next row or binds the current one. Calls for other objects are ignored.
    /// </summary>
    public void animationEnd (GameObject obj) {
        if ("BlackBgPanel".Equals (obj.name)) {
            if (mBgAni) {
                mBgAni = false;
                
                if (mBackGroundChange) {
                    mBackGroundChange = false;
                    gObjBackGround.GetComponent<UI2DSprite>().sprite2D = MonoSingleton<Main>.Instance.findBackground(mStory_data.background);
                }
                
                // The same handler is hooked to the fade back, and mBgAni is now false, so that
                // call takes the other branch.
                TweenAlpha twAlpha = MonoSingleton<TweenScript>.Instance.setTweenAlpha (gObjBlackBg, 0.1f, 1.0f, 1, 0);
                EventDelegate mEvent = MonoSingleton<TweenScript>.Instance.setEventDelegate (gObjBlackBg, this, "animationEnd");
                EventDelegate.Add (twAlpha.onFinished, mEvent);
            } else {
                Main.mBtnClickOff = false;
                gObjBlackBg.SetActive (false);
                
                if (mFadeInOut) {
                    mFadeInOut = false;
                    playNext();
                } else {
                    bindCharacterAndMent ();
                }
            }
        }
    }

    /// <summary>
    /// Fills the character's share template with the REVIEW-AND-URL text as its {0}; a date number
    /// of no listed character gives an empty string.
    /// </summary>
    private string GetTwitterMent(int _num) {
        
        string ment = string.Empty;
        ment = Localization.Get("REVIEW-AND-URL");

        if(_num.Equals((int)DATE_TARGET.DATE_MEN_TAERIM) || _num.Equals((int)DATE_TARGET.DATE_GIRL_TAERIM)) {
            return Strings.Instance.sbBuilder().AppendFormat(Localization.Get("HATAERIM_DATE_TWITTER_MENT"), ment).ToString();
        } else if(_num.Equals((int)DATE_TARGET.DATE_MEN_YEONGJO) || _num.Equals((int)DATE_TARGET.DATE_GIRL_YEONGJO)) {
            return Strings.Instance.sbBuilder().AppendFormat(Localization.Get("SEOYEONGJO_DATE_TWITTER_MENT"), ment).ToString();
        } else if(_num.Equals((int)DATE_TARGET.DATE_MEN_UHA) || _num.Equals((int)DATE_TARGET.DATE_GIRL_UHA)) {
            return Strings.Instance.sbBuilder().AppendFormat(Localization.Get("LEEUHA_DATE_TWITTER_MENT"), ment).ToString();
        }

        return string.Empty;
    }

    /// <summary>
    /// Runs on leaving the illustration, directly or as the popup answer; a false answer does
    /// nothing. Skinship rows close the illustration and its controls, other illustrations end the
    /// story.
    /// </summary>
    private void SkinShipEnd(bool bOK, object caller) {
        if (bOK) {
            if(mStory_data.tag_type == (int)DATE_TAG_TYPE.SKINSHIP) {
                gObjButtomBtnBackStory.SetActive(false);
                gObjButtomBtnSave.SetActive(false);
                gObjButtomBtnTwitter.SetActive(false);
                gObjTouchGroup.SetActive(false);
                gObjSkinShipCount.SetActive(false);
                gObjIllust.GetComponent<Animation>().Play("IllustClose");
            } else {
                storyEnd();
            }
        }
    }
    
    /// <summary>
    /// Polls each frame until the illustration animation stops, then shows the help popup once.
    /// </summary>
    private IEnumerator SkinshipPopUpWaitOpen () {
        
        while(gObjIllust.GetComponent<Animation>().isPlaying) {
            yield return new WaitForEndOfFrame();
        }

        string popupTxt = Localization.Get("SKINSHIP_HELP_POPUP_MENT");
        tallaDexSingleTone<Popup>.Instance.OpenPopUP("notice", popupTxt, null, null, false);
    }
    
    /// <summary>
    /// A finished reward video refills the touches to five.
    /// </summary>
    private void VideoAdsComplate() {
        chargeSkinShipCount();
	}

    /// <summary>
    /// The first successful share for a date number gives 300 gold, refreshes the title bar, saves
    /// the flag and collapses the buttons; later shares only show the already-given notice.
    /// </summary>
    private void OnPostSuccess(bool isSuccess) {
        if (isSuccess) {
            int dateNum = mDateNo;
            string twitterPostString = Strings.Instance.sbBuilder().AppendFormat("{0}_{1}", PlayerPrefsManager.Instance.DATE_TWITTER_POST, dateNum).ToString();
            if(!PlayerPrefsManager.Instance.getPrefsBoolean(twitterPostString)) {
				PlayerPrefsManager.Instance.setPrefsGold(300);
                MonoSingleton<Main>.Instance.titleBar.GetComponent<TitleView>().viewGoldUI();
                PlayerPrefsManager.Instance.setPrefsBoolean(twitterPostString, true);
                // The localized text is wrapped in an NGUI colour tag, then formatted again with
                // 300 to fill any {0} it holds.
                string text = string.Format("[1a2e45]{0}[-]", Localization.Get("GET_HEART"));
				string preloadLines = string.Format(text, 300);
				tallaDexSingleTone<Popup>.Instance.OpenPopUP("notice", preloadLines, null, null, false);
                SetButtons();
            } else {
				string preloadLines = string.Format("[1a2e45]{0}[-]", Localization.Get("GET_HEART_FAIL"));
				tallaDexSingleTone<Popup>.Instance.OpenPopUP("notice", preloadLines, null, null, false);
            }
        }
    }
    
    /// <summary>
    /// Hides share and moves save to the share button's position, closing the gap.
    /// </summary>
    private void SetButtons() {
        gObjButtomBtnTwitter.SetActive(false);
        gObjButtomBtnSave.transform.localPosition = gObjButtomBtnTwitter.transform.localPosition;
    }
    
    /// <summary>
    /// DENIED and TIMEOUT show the failure notice; any other path is taken as a save and shows the
    /// success notice.
    /// </summary>
    private void ScreenshotSaved(string path) {
        string text = string.Empty;
        switch (path) {
        case "DENIED":
            text =
				Localization.Get("ILLUST_SAVE_FAIL_LINES");
				tallaDexSingleTone<Popup>.Instance.OpenPopUP("notice", text, null, null, false);
            break;
        case "TIMEOUT":
            text =
				Localization.Get("ILLUST_SAVE_FAIL_LINES");
				tallaDexSingleTone<Popup>.Instance.OpenPopUP("notice", text, null, null, false);
            break;
        default:
            text =
				Localization.Get("ILLUST_SAVE_LINES");
				tallaDexSingleTone<Popup>.Instance.OpenPopUP("notice", text, null, null, false);
            break;
        }
        return;
    }

    /// <summary>
    /// Same three-way handling as ScreenshotSaved, for the image-saved event.
    /// </summary>
    private void ImageSaved( string path )
    {
        string text = string.Empty;
        switch (path)
        {
            case "DENIED":
                text =
                    Localization.Get("ILLUST_SAVE_FAIL_LINES");
                tallaDexSingleTone<Popup>.Instance.OpenPopUP("notice", text, null, null, false);
                break;
            case "TIMEOUT":
                text =
                    Localization.Get("ILLUST_SAVE_FAIL_LINES");
                tallaDexSingleTone<Popup>.Instance.OpenPopUP("notice", text, null, null, false);
                break;
            default:
                text =
                    Localization.Get("ILLUST_SAVE_LINES");
                tallaDexSingleTone<Popup>.Instance.OpenPopUP("notice", text, null, null, false);
                break;
        }
        return;
    }
}
