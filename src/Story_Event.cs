/*
 * Plays an episode's dialogue rows one at a time, and each row sets the background, music, symbol
 * art, character sprite and position, an effect and the spoken line. Control runs from OnClick's
 * "next" through playNext to playData. playData either binds the row at once through
 * bindCharacterAndMent or goes through a black fade whose two animationEnd callbacks change the
 * scenery while the screen is dark and then resume. Selection rows pause for a choice, and the row
 * index, choice number, line_param_0 and charm points are stored in prefs so checkSaveChoiceKey
 * can resume partway through. The end row commits charm scores, awards a random card and returns
 * to the home scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
public class Story_Event : EventManagerSingleTone<Story_Event>
{
    public GameObject gObjBackGround;

    public GameObject gObjSaebom;
    public GameObject gObjTaro;
    /// <summary>
    /// Holds four slots that findMenObject fills by character: indexes 0, 1 and 2 for TEARIM,
    /// YEONGJO and UHA, and index 3 shared by JAEMIN and JAEHA, which setCharacter tells apart by
    /// body sprite.
    /// </summary>
    public GameObject[] gObjMens;
    /// <summary>
    /// Used for any named speaker that is not one of the main cast and not NARI or TEACHER; its
    /// root sprite is set straight to the face name.
    /// </summary>
    public GameObject gObjOther;
    /// <summary>
    /// Shared by NARI and TEACHER; setCharacter sets the face on its root sprite and picks the body
    /// sprite on its "body" child.
    /// </summary>
    public GameObject gObjOtherGirl;

    public GameObject gObjSymbolImg1;
    public GameObject gObjSymbolImg2;
    public GameObject gObjFocusLine;

    public GameObject gObjMinicut;

    public GameObject gObjSelectGroup;
    public GameObject gObjTalkBox;

    public GameObject gObjMirrorBox;

    public GameObject gObjBlackBg;
    public GameObject gObjBtnNext;

    public GameObject gObjSkillPanel;

    public GameObject gObjMagicBox;
    public GameObject gObjAlert;
    /// <summary>
    /// Indexed 0 to 3 by changemPrologueAni for tag types 8 to 11, so it needs at least four
    /// entries.
    /// </summary>
    public GameObject[] gObjPrologueAnis;

    public UILabel uiLabelTitle;
    public UILabel uiLabelName;
    public UILabel uiLabelTalk;

    public CameraShake mCameraShake;

    /// <summary>
    /// The episode's rows, read from DataInfo after OnEnable has asked the parser to load the
    /// episode table; playData reads them by list position mIndex.
    /// </summary>
    List<DialogTable> mList_story;
    /// <summary>
    /// The row currently on screen; click handlers, the mirror box and animationEnd all read it
    /// after playData has set it.
    /// </summary>
    DialogTable mStory_data;
    /// <summary>
    /// Checkpoint row indexes recorded by tag type 6 rows; a failed magic-level check jumps back to
    /// the first entry.
    /// </summary>
    List<int> mReTableIdx = new List<int>();

    /// <summary>
    /// 0 means no choice; 1 to 3 come from the "item_N" button names. The value stays set across
    /// the following rows, so their lines and faces follow the branch until the next selection row
    /// resets it to 0.
    /// </summary>
    private int mChoiceNumber;

    /// <summary>
    /// Marks the first half of a black fade, so animationEnd knows whether the screen has just gone
    /// dark or has just cleared.
    /// </summary>
    private bool mBgAni;
    /// <summary>
    /// Set by playBlackBg(1) so that animationEnd swaps the background sprite while the screen is
    /// fully black.
    /// </summary>
    private bool mBackGroundChange;
    /// <summary>
    /// Set by playBlackBg(2) and by rows with ani 1; after the fade clears, animationEnd advances
    /// to the next row instead of binding the current one.
    /// </summary>
    private bool mFadeInOut;
    /// <summary>
    /// Makes the next "next" click re-run the magic-level check before advancing.
    /// </summary>
    private bool mMagicItemCheckFlag = false;
    /// <summary>
    /// Set by prologue rows (tag types 8 to 11) so the prologue animation is swapped in at full
    /// black and the row is bound afterwards.
    /// </summary>
    private bool mPrologueAniFlag = false;

    /// <summary>
    /// True while a fadeIn coroutine runs; OnClick ignores every click during that one second.
    /// </summary>
    private bool mFadeInOutClickFlag;

    private int mEpisodeNo;
    /// <summary>
    /// Charm points for the first saved choice; storyEnd adds this to the charm score of
    /// mChoiceMenNoArr[0].
    /// </summary>
    private int mCharmPoint1;
    /// <summary>
    /// Charm points for the second saved choice; storyEnd adds this to the charm score of
    /// mChoiceMenNoArr[1].
    /// </summary>
    private int mCharmPoint2;

    /// <summary>
    /// Left, center and right slots for the main cast (SAEBOM, TARO, TEARIM, YEONGJO, UHA, JAEMIN,
    /// JAEHA), chosen by chrPos 0, 1 and 2; only the vertical offset differs between the three
    /// groups.
    /// </summary>
    private Vector3 mVecLeft = new Vector3(-160, -55, 0);
    private Vector3 mVecCenter = new Vector3(0, -55, 0);
    private Vector3 mVecRight = new Vector3(160, -55, 0);

    /// <summary>
    /// Slots for the catch-all gObjOther speaker, 25 units lower than the main cast slots.
    /// </summary>
    private Vector3 mOtherVecLeft = new Vector3(-160, -80, 0);
    private Vector3 mOtherVecCenter = new Vector3(0, -80, 0);
    private Vector3 mOtherVecRight = new Vector3(160, -80, 0);

    /// <summary>
    /// Slots for NARI and TEACHER, 41 units lower than the main cast slots.
    /// </summary>
    private Vector3 mOtherGirlVecLeft = new Vector3(-160, -96, 0);
    private Vector3 mOtherGirlVecCenter = new Vector3(0, -96, 0);
    private Vector3 mOtherGirlVecRight = new Vector3(160, -96, 0);

    /// <summary>
    /// Mirror number taken from line_param_0 when the mirror box opens; -1 until then. It keys the
    /// MAGIC_MIRROR prefs flag and picks the buy message.
    /// </summary>
    private int mMigicMirrorNo = -1;

    /// <summary>
    /// List position of the current row. Playback starts at position 1 unless a saved choice sets a
    /// resume point.
    /// </summary>
    private int mIndex = 1;
    /// <summary>
    /// Lets the first background of a session be set directly; after that, any row with a
    /// background goes through the black fade.
    /// </summary>
    private bool mBasicBackground = true;

    /// <summary>
    /// line_param_0 values recorded when the mirror box opens or a saved choice is restored. Its
    /// count decides which charm total a new choice adds to.
    /// </summary>
    private List<int> mChoiceMenNoArr = new List<int>();

    /// <summary>
    /// Card pools for findCardNo: group 1 for a first play of episodes 1 to 3, group 2 for a first
    /// play of other episodes, and group 3 (all six cards) for replays.
    /// </summary>
    private int[] mCardGroup1 = { 1, 3, 4 };
    private int[] mCardGroup2 = { 1, 2, 3, 4, 6 };
    private int[] mCardGroup3 = { 1, 2, 3, 4, 5, 6 };

    /// <summary>
    /// Unity runs OnEnable before Start, so the episode number is read and its table loaded before
    /// Start pulls the dialog list.
    /// </summary>
    void OnEnable()
    {
        mEpisodeNo = MonoSingleton<PlayerPrefsManager>.Instance.getPrefsInt(MonoSingleton<PlayerPrefsManager>.Instance.EPISODE_NO);
        MonoSingleton<DataPaser>.Instance.getDataXMLTable("episode", mEpisodeNo);
    }

    /// <summary>
    /// Clears the static magic-clothes flag that tag type 17 rows set, so it does not carry into
    /// other scenes.
    /// </summary>
    void OnDisable()
    {
        Saebom.mMagicClothesFlag = false;
    }

    void Start()
    {
        // EPISODE_TITLE is 0-based, so episode 1 shows entry 0.
        uiLabelTitle.text = MonoSingleton<Strings>.Instance.sbBuilder().AppendFormat("Episode{0}. {1}", mEpisodeNo, MonoSingleton<StringDatas>.Instance.EPISODE_TITLE[mEpisodeNo - 1]).ToString();
        mList_story = MonoSingleton<DataInfo>.Instance.getDialogTableList();
        checkSaveChoiceKey();
    }

    /// <summary>
    /// Restores progress from the two choice slots. When both are empty, play starts from the
    /// beginning. Otherwise each filled slot adds its saved line_param_0 to mChoiceMenNoArr and its
    /// points to the matching charm total. The last filled slot read gives the resume point: with
    /// slot 2 holding "42_2_1_5", mIndex becomes 43, the choice becomes 2, 1 is appended and charm
    /// 2 gets +5.
    /// </summary>
    void checkSaveChoiceKey()
    {
        string choiceKey1 = MonoSingleton<Strings>.Instance.sbBuilder().AppendFormat("{0}_{1}", MonoSingleton<PlayerPrefsManager>.Instance.STORY_CHOICE, 1).ToString();
        string choiceKey2 = MonoSingleton<Strings>.Instance.sbBuilder().AppendFormat("{0}_{1}", MonoSingleton<PlayerPrefsManager>.Instance.STORY_CHOICE, 2).ToString();

        string saveData = string.Empty;

        // An unset pref is compared with string.Empty here, so getPrefsString is expected to
        // return an empty string for missing keys.
        if (string.Empty.Equals(MonoSingleton<PlayerPrefsManager>.Instance.getPrefsString(choiceKey1)) && string.Empty.Equals(MonoSingleton<PlayerPrefsManager>.Instance.getPrefsString(choiceKey2)))
        {
            playData();
        }
        else
        {
            if (!string.Empty.Equals(MonoSingleton<PlayerPrefsManager>.Instance.getPrefsString(choiceKey1)))
            {
                saveData = MonoSingleton<PlayerPrefsManager>.Instance.getPrefsString(choiceKey1);
                // Saved layout is rowIdx_choiceNo_lineParam0_charmPoint, as written by the "item_"
                // branch of OnClick, so index 2 is line_param_0 and index 3 is the points.
                string[] strChoices = saveData.Split('_');
                mChoiceMenNoArr.Add(int.Parse(strChoices[2]));
                mCharmPoint1 += int.Parse(strChoices[3]);
            }

            if (!string.Empty.Equals(MonoSingleton<PlayerPrefsManager>.Instance.getPrefsString(choiceKey2)))
            {
                saveData = MonoSingleton<PlayerPrefsManager>.Instance.getPrefsString(choiceKey2);
                string[] strChoices = saveData.Split('_');
                mChoiceMenNoArr.Add(int.Parse(strChoices[2]));
                mCharmPoint2 += int.Parse(strChoices[3]);
            }
            // saveData holds slot 2 when it is set, otherwise slot 1, so the resume point is the
            // latest choice.
            if (!string.Empty.Equals(saveData))
            {                
                string[] strSave = saveData.Split('_');
                int idx = int.Parse(strSave[0]);
                int choiceNo = int.Parse(strSave[1]);
                
                // Resumes one row past the selection row, because that row already had its answer
                // chosen.
                mIndex = (idx + 1);
                mChoiceNumber = choiceNo;
                reLoadPlayData();
            }
        }
    }

    /// <summary>
    /// Replays the scenery state up to the resume row. Rows are walked in list order: each earlier
    /// row's background is applied, so the last one before the resume point stays on screen, and
    /// each BGM from position 1 onward is started, so the last one keeps playing. playData runs
    /// when the row whose idx equals mIndex is reached.
    /// </summary>
    void reLoadPlayData()
    {
        for (int i = 0; i < mList_story.Count; i++)
        {
            if (mList_story[i].idx == mIndex)
            {
                playData();
                break;
            }
            else
            {
                if (!string.Empty.Equals(mList_story[i].background))
                {
                    gObjBackGround.GetComponent<UI2DSprite>().sprite2D = MonoSingleton<Main>.Instance.findBackground(mList_story[i].background);
                }

                // Row 0's BGM is skipped; only rows from position 1 on restart music.
                if (i > 0)
                {
                    if (!string.Empty.Equals(mList_story[i].bgm))
                    {
                        MonoSingleton<Main>.Instance.playBgm(mList_story[i].bgm);
                    }
                }
            }
        }
    }

    //click
    public override void OnClick(GameObject gui)
    {
        // The global lock is set during fades, skill cuts and character moves; the local flag
        // covers the one-second fade-ins.
        if (Main.mBtnClickOff) return;

        if (mFadeInOutClickFlag) return;

        // Every button except "next" plays the button sound.
        if (!"next".Equals(gui.name))
        {
            MonoSingleton<Main>.Instance.playSingleffect("e_button");
        }

        if ("back".Equals(gui.name))
        {
            MonoSingleton<Main>.Instance.onClickBackBtn();
        }
        else if ("MagicBox".Equals(gui.name))
        {
            // The "right" marker is active only while a magic-box or magic-level prompt is
            // showing, so the box opens only then; at other times a notice is shown instead.
            if (gObjMagicBox.transform.Find("right").gameObject.activeSelf)
            {
                gObjAlert.SetActive(false);
                // Stops the repeating prompt sound that playData started with InvokeRepeating.
                CancelInvoke("magicBoxSelectSound");
                tallaDexSingleTone<Popup>.Instance.OpenPopUP("magicBox");
            }
            else
            {
                string msg = Localization.Get("TARO_WARNING_LINES");
                tallaDexSingleTone<Popup>.Instance.OpenPopUP("notice", msg);
            }
        }
        else if ("next".Equals(gui.name))
        {
            // A row with ani 1 fades to black on this click; once the fade clears, animationEnd
            // calls playNext.
            if (mFadeInOut)
            {
                uiLabelName.text = string.Empty;
                uiLabelTalk.text = string.Empty;

                defaultCharacterOff();
                playBlackBg(2);
            }
            else if (mMagicItemCheckFlag)
            {
                mMagicItemCheckFlag = false;

                gObjAlert.SetActive(false);
                CancelInvoke("magicBoxSelectSound");
                if (!checkMagicItemLevel(mStory_data))
                {
                    mIndex = mReTableIdx[0];
                    mReTableIdx.Clear();

                    mIndex--;
                    playNext();
                }
                else
                {
                    mReTableIdx.Clear();
                    playNext();
                }
            }
            else
            {
                playNext();
            }
        }
        else if (gui.name.IndexOf("item_") >= 0)
        {
            // A button named "item_2" gives choice 2; the number selects line_1 and face_1 in
            // PlayStoryMent and setCharacter.
            int choiceNumber = int.Parse(gui.name.Split('_')[1]);
            mChoiceNumber = choiceNumber;

            gObjTalkBox.SetActive(true);
            gObjMirrorBox.SetActive(false);
            gObjSelectGroup.SetActive(false);

            // The points come from the label that playData filled with the row's favor point for
            // this option.
            int charmPoint = int.Parse(gui.transform.Find("point").GetComponent<UILabel>().text);
            // The charm total is chosen by how many entries mChoiceMenNoArr holds, which
            // openMagicMirrorBox and checkSaveChoiceKey grow. With no entries, the points are
            // saved to prefs but not added to either in-memory total.
            if (mChoiceMenNoArr.Count == 1)
            {
                mCharmPoint1 += charmPoint;
            }
            else if (mChoiceMenNoArr.Count == 2)
            {
                mCharmPoint2 += charmPoint;
            }

            string key1 = MonoSingleton<Strings>.Instance.sbBuilder().AppendFormat("{0}_{1}", MonoSingleton<PlayerPrefsManager>.Instance.STORY_CHOICE, 1).ToString();
            string key2 = MonoSingleton<Strings>.Instance.sbBuilder().AppendFormat("{0}_{1}", MonoSingleton<PlayerPrefsManager>.Instance.STORY_CHOICE, 2).ToString();
            string selectKey = string.Empty;

            // Slot 1 is used first; once it is filled, every later choice in the episode is
            // written to slot 2.
            if (!string.Empty.Equals(MonoSingleton<PlayerPrefsManager>.Instance.getPrefsString(key1)))
            {
                selectKey = key2;
            }
            else
            {
                selectKey = key1;
            }

            string saveDatas = MonoSingleton<Strings>.Instance.sbBuilder().AppendFormat("{0}_{1}_{2}_{3}", mStory_data.idx, choiceNumber, mStory_data.line_param_0, charmPoint).ToString();
            MonoSingleton<PlayerPrefsManager>.Instance.setPrefsString(selectKey, saveDatas);

            // Re-binds the selection row itself with the chosen number, so the chosen branch's
            // line and face are shown.
            bindCharacterAndMent();
        }
        else if ("magic_mirror".Equals(gui.name))
        {
            // Ownership of each mirror is a per-mirror boolean pref keyed by mMigicMirrorNo.
            string key = MonoSingleton<Strings>.Instance.sbBuilder().AppendFormat("{0}_{1}", MonoSingleton<PlayerPrefsManager>.Instance.MAGIC_MIRROR, mMigicMirrorNo).ToString();
            if (MonoSingleton<PlayerPrefsManager>.Instance.getPrefsBoolean(key))
            {
                // An owned mirror only highlights the hinted option.
                changeSelectGroupImgae();
            }
            else
            {
                string msg = string.Empty;

                // Mirror numbers other than 0, 1 and 2 leave the message empty.
                switch (mMigicMirrorNo)
                {
                    case 0:
                        msg = Localization.Get("TAERIM_MAGIC_MIRROR_BUY_MESSAGE");
                        break;
                    case 1:
                        msg = Localization.Get("YEONGJO_MAGIC_MIRROR_BUY_MESSAGE");
                        break;
                    case 2:
                        msg = Localization.Get("UHA_MAGIC_MIRROR_BUY_MESSAGE");
                        break;
                }

                tallaDexSingleTone<Popup>.Instance.OpenPopUP("notice", msg, buyMagicMirrorCallBack, null, true);
            }
        }
    }

    /// <summary>
    /// Resets all three options to the plain sprite, undoing any hint left from an earlier
    /// selection row.
    /// </summary>
    void defaultSelectGroupImgae()
    {
        gObjSelectGroup.transform.Find("item_1").GetComponent<UISprite>().spriteName = "p2_1_btn_talk";
        gObjSelectGroup.transform.Find("item_2").GetComponent<UISprite>().spriteName = "p2_1_btn_talk";
        gObjSelectGroup.transform.Find("item_3").GetComponent<UISprite>().spriteName = "p2_1_btn_talk";
    }

    /// <summary>
    /// Highlights only the first option, checked in order 0, 1, 2, whose favor point is positive;
    /// if none is positive, only the sound plays.
    /// </summary>
    void changeSelectGroupImgae()
    {
        MonoSingleton<Main>.Instance.playEffect("e_changelook");

        if (mStory_data.favorPoint_0 > 0)
        {
            gObjSelectGroup.transform.Find("item_1").GetComponent<UISprite>().spriteName = "p2_1_btn_talk_hint";
        }
        else if (mStory_data.favorPoint_1 > 0)
        {
            gObjSelectGroup.transform.Find("item_2").GetComponent<UISprite>().spriteName = "p2_1_btn_talk_hint";
        }
        else if (mStory_data.favorPoint_2 > 0)
        {
            gObjSelectGroup.transform.Find("item_3").GetComponent<UISprite>().spriteName = "p2_1_btn_talk_hint";
        }
    }

    /// <summary>
    /// Runs when the buy popup closes; nothing happens when it is declined. The gold is checked
    /// before anything is charged, and a shortfall opens a notice whose callback leads to the
    /// offerwall.
    /// </summary>
    void buyMagicMirrorCallBack(bool bOK, object caller)
    {
        if (bOK)
        {
            MonoSingleton<Main>.Instance.playEffect("e_changelook");

            int needGold = int.Parse(MonoSingleton<Strings>.Instance.MAGIC_MIRROR_GOLD);
            if (MonoSingleton<PlayerPrefsManager>.Instance.getPrefsGold() < needGold)
            {
                string message = Localization.Get("HEART_LACK_MESSAGE");
                tallaDexSingleTone<Popup>.Instance.OpenPopUP("notice", message, MonoSingleton<Main>.Instance.goldFailOpenOfferwall);
                return;
            }
            // The negated cost is passed to setPrefsGold, then the title bar is redrawn to show
            // the new balance.
            MonoSingleton<PlayerPrefsManager>.Instance.setPrefsGold(-needGold);
            MonoSingleton<Main>.Instance.titleBar.GetComponent<TitleView>().viewGoldUI();

            string sendTapjoyMSG = string.Empty;
            switch (mMigicMirrorNo)
            {
                case 0:
                    sendTapjoyMSG = Localization.Get("TAERIM_MAGIC_MIRROR");
                    break;
                case 1:
                    sendTapjoyMSG = Localization.Get("YEONGJO_MAGIC_MIRROR");
                    break;
                case 2:
                    sendTapjoyMSG = Localization.Get("UHA_MAGIC_MIRROR");
                    break;
            }
            // Reports the purchase with the mirror's localized name; an unknown mirror number
            // sends an empty label.
            Day7OfferwallAds.Instance.SendRetention(sendTapjoyMSG);
            string key = MonoSingleton<Strings>.Instance.sbBuilder().AppendFormat("{0}_{1}", MonoSingleton<PlayerPrefsManager>.Instance.MAGIC_MIRROR, mMigicMirrorNo).ToString();
            MonoSingleton<PlayerPrefsManager>.Instance.setPrefsBoolean(key, true);

            // The flag was just set, so the price tag on the mirror button is hidden.
            if (MonoSingleton<PlayerPrefsManager>.Instance.getPrefsBoolean(key))
            {
                gObjMirrorBox.transform.Find("magic_mirror").Find("price").gameObject.SetActive(false);
            }
            else
            {
                gObjMirrorBox.transform.Find("magic_mirror").Find("price").gameObject.SetActive(true);
            }            
            
            MonoSingleton<Main>.Instance.playEffect("e_changelook");
        }
    }

    /// <summary>
    /// Starts the first half of a black fade. Type 1 swaps the background and type 2 is a plain
    /// fade that advances afterwards; other values set neither flag. Clicks stay blocked until the
    /// second animationEnd call re-enables them.
    /// </summary>
    void playBlackBg(int type)
    {
        Main.mBtnClickOff = true;

        mBgAni = true;

        switch (type)
        {
            case 1:
                mBackGroundChange = true;
                break;
            case 2:
                mFadeInOut = true;
                break;
        }

        gObjBlackBg.SetActive(true);
        TweenAlpha tAlpha = MonoSingleton<TweenScript>.Instance.setTweenAlpha(gObjBlackBg, 0f, 1f, 0f, 1f);

        // animationEnd is registered as the tween's finish callback; it receives the panel object
        // and drives the next phase.
        EventDelegate ed = MonoSingleton<TweenScript>.Instance.setEventDelegate(gObjBlackBg, this, "animationEnd");
        EventDelegate.Add(tAlpha.onFinished, ed);
    }

    /// <summary>
    /// Shows exactly one prologue animation: tag types 8, 9, 10 and 11 map to indexes 0 to 3, and
    /// any other tag falls back to index 0.
    /// </summary>
    void changemPrologueAni()
    {
        for (int i = 0; i < gObjPrologueAnis.Length; i++)
        {
            gObjPrologueAnis[i].SetActive(false);
        }

        int chapterIdx = 0;
        switch (mStory_data.tag_type)
        {
            case 8:
                chapterIdx = 0;
                break;
            case 9:
                chapterIdx = 1;
                break;
            case 10:
                chapterIdx = 2;
                break;
            case 11:
                chapterIdx = 3;
                break;
        }
        gObjPrologueAnis[chapterIdx].SetActive(true);
    }

    /// <summary>
    /// Shows the row at mIndex. The end row finishes the story. Prologue and tag 12 rows always
    /// fade, and rows with a new background after the first go through a background fade; these all
    /// return early and let animationEnd bind later. Selection rows wait for a click, magic rows
    /// may show a prompt, and all other rows bind at once.
    /// </summary>
    public void playData()
    {
        mStory_data = mList_story[mIndex];

        if (mStory_data.end == 10)
        {
            storyEnd();
            return;
        }

        // Sound runs before any early return, so fade rows still start their effect and music.
        soundPlay(mStory_data);

        // Tag 17 turns the static magic-clothes flag on and tag 7 turns it off; OnDisable also
        // clears it.
        if (mStory_data.tag_type == 17)
        {
            Saebom.mMagicClothesFlag = true;
        }

        if (mStory_data.tag_type == 7)
        {
            Saebom.mMagicClothesFlag = false;
        }

        if (!string.Empty.Equals(mStory_data.symbol_img))
        {
            gObjSymbolImg1.SetActive(false);
            gObjSymbolImg2.SetActive(false);
            gObjMinicut.SetActive(false);

            // ani 7 marks a minicut, which fades in from alpha 0 on its own sprite object.
            if (mStory_data.ani == 7)
            {
                gObjMinicut.GetComponent<UI2DSprite>().sprite2D = MonoSingleton<Main>.Instance.findMinicut(mStory_data.symbol_img);

                gObjMinicut.GetComponent<UI2DSprite>().alpha = 0;
                gObjMinicut.SetActive(true);

                StartCoroutine(fadeIn(gObjMinicut));
            }
            else
            {
                // Region suffix for localized symbol art; languages outside the four listed keep
                // "kr".
                string region = "kr";
                if ("KR".Equals(Localization.language))
                {
                    region = "kr";
                }
                else if ("JP".Equals(Localization.language))
                {
                    region = "jp";
                }
                else if ("TW".Equals(Localization.language))
                {
                    region = "tw";
                }
                else if ("CH".Equals(Localization.language))
                {
                    region = "ch";
                }

                if ("2_1_item1".Equals(mStory_data.symbol_img) || "2_1_item2".Equals(mStory_data.symbol_img) || "2_1_item3".Equals(mStory_data.symbol_img) || "2_1_item4".Equals(mStory_data.symbol_img))
                {
                    string img = mStory_data.symbol_img;

                    // item1 has one shared image; items 2 to 4 use per-region art, e.g.
                    // "2_1_item3_jp" under JP.
                    if ("2_1_item2".Equals(mStory_data.symbol_img) || "2_1_item3".Equals(mStory_data.symbol_img) || "2_1_item4".Equals(mStory_data.symbol_img))
                    {
                        img = string.Format("{0}_{1}", mStory_data.symbol_img, region);
                    }

                    gObjSymbolImg1.GetComponent<UISprite>().spriteName = img;
                    gObjSymbolImg1.SetActive(true);

                    StartCoroutine(fadeIn(gObjSymbolImg1));
                }
                else
                {
                    // Other symbol names need at least three underscore parts; "story_item_09"
                    // gives 9, which reads SYMBOL_IMG_BACKGROUND[8] to pick the frame sprite: 0
                    // gives no frame and 1 to 3 give the three frame sprites.
                    int itemNo = int.Parse(mStory_data.symbol_img.Split('_')[2]);
                    string imgBg = string.Empty;
                    int isNew = MonoSingleton<Strings>.Instance.SYMBOL_IMG_BACKGROUND[itemNo - 1];
                    switch (isNew)
                    {
                        case 0:
                            imgBg = string.Empty;
                            break;
                        case 1:
                            imgBg = "story_item_0_1";
                            break;
                        case 2:
                            imgBg = "story_item_0_2";
                            break;
                        case 3:
                            imgBg = "story_item_0_3";
                            break;
                    }

                    gObjSymbolImg2.GetComponent<UISprite>().spriteName = imgBg;

                    string img = mStory_data.symbol_img;
                    // Only this item has region-specific art in the framed path.
                    if ("story_item_09".Equals(mStory_data.symbol_img))
                    {
                        img = string.Format("story_item_09_{0}", region);
                    }

                    gObjSymbolImg2.transform.Find("img").GetComponent<UISprite>().spriteName = img;
                    gObjSymbolImg2.SetActive(true);

                    StartCoroutine(fadeIn(gObjSymbolImg2));
                }
            }
        }
        else
        {
            gObjSymbolImg1.SetActive(false);
            gObjSymbolImg2.SetActive(false);
            gObjMinicut.SetActive(false);
        }

        // Prologue rows blank the text and do a type 2 fade; mBackGroundChange is cleared so the
        // fade only swaps the prologue animation. animationEnd binds this row once the fade
        // clears, because mPrologueAniFlag is set.
        if (mStory_data.tag_type == 8 || mStory_data.tag_type == 9 || mStory_data.tag_type == 10 || mStory_data.tag_type == 11)
        {
            uiLabelName.text = string.Empty;
            uiLabelTalk.text = string.Empty;
            mPrologueAniFlag = true;
            mBackGroundChange = false;
            playBlackBg(2);
        }
        else if (mStory_data.tag_type == 12)
        {
            uiLabelName.text = string.Empty;
            uiLabelTalk.text = string.Empty;

            defaultCharacterOff();
            playBlackBg(2);
        }
        else
        {
            if (!string.Empty.Equals(mStory_data.background))
            {
                if (mBasicBackground)
                {
                    mBasicBackground = false;

                    gObjBackGround.GetComponent<UI2DSprite>().sprite2D = MonoSingleton<Main>.Instance.findBackground(mStory_data.background);
                }
                else
                {
                    // A later background change clears the stage and returns; animationEnd sets
                    // the new sprite at full black and then binds this row.
                    uiLabelName.text = string.Empty;
                    uiLabelTalk.text = string.Empty;
                    defaultCharacterOff();

                    playBlackBg(1);
                    return;
                }
            }

            // Selection row: the three options and their favor points are written into the buttons
            // and the talk box is hidden. The return leaves the row unbound until an "item_"
            // click.
            if (mStory_data.tag_type == 0)
            {
                mChoiceNumber = 0;
                gObjSelectGroup.transform.Find("item_1").Find("txt").GetComponent<UILabel>().text = mStory_data.line_0;
                gObjSelectGroup.transform.Find("item_2").Find("txt").GetComponent<UILabel>().text = mStory_data.line_1;
                gObjSelectGroup.transform.Find("item_3").Find("txt").GetComponent<UILabel>().text = mStory_data.line_2;

                gObjSelectGroup.transform.Find("item_1").Find("point").GetComponent<UILabel>().text = mStory_data.favorPoint_0.ToString();
                gObjSelectGroup.transform.Find("item_2").Find("point").GetComponent<UILabel>().text = mStory_data.favorPoint_1.ToString();
                gObjSelectGroup.transform.Find("item_3").Find("point").GetComponent<UILabel>().text = mStory_data.favorPoint_2.ToString();

                gObjTalkBox.SetActive(false);
                defaultSelectGroupImgae();
                gObjSelectGroup.SetActive(true);
                return;
            }
            else if (mStory_data.tag_type == 6)
            {
                // Records a checkpoint that a failed magic-level check on a later tag 4 row
                // returns to.
                mReTableIdx.Add(mStory_data.idx);
            }

            if (mStory_data.tag_type == 2 || mStory_data.tag_type == 3)
            {
                // Checks equip slots 0, 1 and 2 for items 21, 22 and 23 in turn and stops at the
                // first missing one. The countdown reaches 0 only when all three are equipped;
                // then the magic item panel opens with mode 3 for tag 2 or mode 2 for tag 3, and
                // this row is not bound.
                int accessoryNo = 21;
                int isAccessoryCount = 3;
                for (int i = 0; i < 3; i++)
                {
                    if (!MonoSingleton<Main>.Instance.EquipItemCotains(i, accessoryNo))
                    {
                        break;
                    }
                    accessoryNo++;
                    isAccessoryCount--;
                    if (isAccessoryCount <= 0)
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

                // Otherwise the magic box is armed for this tag: the next button is hidden so the
                // row cannot be skipped, the box marker and request text are shown, and the box
                // sound repeats every 2 seconds until a box or next click cancels it.
                MonoSingleton<Main>.Instance.isPakageTranBtn = false;
                MagicBox_Event.mBtnOpenNo = mStory_data.tag_type;

                MonoSingleton<Main>.Instance.playSingleffect("e_usemagicbox");
                gObjBtnNext.SetActive(false);
                gObjMagicBox.transform.Find("right").gameObject.SetActive(true);

                string txt = string.Empty;
                if (mStory_data.tag_type == 2)
                {
                    txt = Localization.Get("MAGIC_DRESS_PLEASE");
                }
                else if (mStory_data.tag_type == 3)
                {
                    txt = Localization.Get("MAGIC_STICK_PLEASE");
                }
                gObjAlert.transform.Find("txt").GetComponent<UILabel>().text = txt;

                gObjAlert.SetActive(true);
                StartCoroutine(fadeIn(gObjAlert));

                InvokeRepeating("magicBoxSelectSound", 0f, 2f);
            }
            else if (mStory_data.tag_type == 4)
            {
                // With the special package pref set, this branch does nothing, so the row is
                // neither prompted nor bound here.
                if (MonoSingleton<PlayerPrefsManager>.Instance.getPrefsBoolean(MonoSingleton<PlayerPrefsManager>.Instance.SPECIAL_PACKAGE_KEY))
                {

                }
                else if (!checkMagicItemLevel(mStory_data))
                {
                    MagicBox_Event.mBtnOpenNo = mStory_data.tag_type;

                    // A failed level check arms the re-check for the next click and shows the
                    // required grade as line_param_1 + 1; e.g. line_param_1 = 2 displays 3.
                    mMagicItemCheckFlag = true;
                    gObjAlert.transform.Find("txt").GetComponent<UILabel>().text = string.Format(Localization.Get("2GRADE_UPGRADE_HELP_2"), mStory_data.line_param_1 + 1);
                    gObjAlert.SetActive(true);
                    StartCoroutine(fadeIn(gObjAlert));

                    gObjMagicBox.transform.Find("right").gameObject.SetActive(true);

                    InvokeRepeating("magicBoxSelectSound", 0f, 2f);
                }
                else
                {
                    bindCharacterAndMent();
                }
            }
            else
            {
                bindCharacterAndMent();
            }
        }
    }

    public void magicBoxSelectSound()
    {
        MonoSingleton<Main>.Instance.playEffect("e_usemagicbox");
    }

    /// <summary>
    /// Both the clothes and stick levels must reach line_param_1; e.g. with a requirement of 2,
    /// clothes 3 and stick 1 fail.
    /// </summary>
    bool checkMagicItemLevel(DialogTable story_data)
    {
        int isMagicDress = MonoSingleton<PlayerPrefsManager>.Instance.getPrefsInt(MonoSingleton<PlayerPrefsManager>.Instance.MAGIC_CLOTHES);
        int isMagicStick = MonoSingleton<PlayerPrefsManager>.Instance.getPrefsInt(MonoSingleton<PlayerPrefsManager>.Instance.MAGIC_STICK);

        if (isMagicDress >= story_data.line_param_1 && isMagicStick >= story_data.line_param_1)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Renders the current row. ani 1 only sets mFadeInOut so the next click fades; other values
    /// start setEffect. setEffect runs synchronously up to its first yield, so a fade-in or slide
    /// has already begun before setCharacter activates and places the character, and setCharacter
    /// skips placement for slides so the move is not undone.
    /// </summary>
    void bindCharacterAndMent()
    {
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

    /// <summary>
    /// Fills the mirror button for the row's mirror number, stores that number for the click and
    /// buy handlers, and shows the price only while the mirror is not owned.
    /// </summary>
    private void setMirrorBoxTxt(DialogTable story_data)
    {
        string txt = string.Empty;

        switch (story_data.line_param_0)
        {
            case 0:
                txt = Localization.Get("TAERIM_MAGIC_MIRROR");
                break;
            case 1:
                txt = Localization.Get("YEONGJO_MAGIC_MIRROR");
                break;
            case 2:
                txt = Localization.Get("UHA_MAGIC_MIRROR");
                break;
        }
        mMigicMirrorNo = story_data.line_param_0;

        gObjMirrorBox.transform.Find("magic_mirror").Find("txt").GetComponent<UILabel>().text = txt;
        gObjMirrorBox.transform.Find("magic_mirror").Find("price").Find("Label").GetComponent<UILabel>().text = MonoSingleton<Strings>.Instance.MAGIC_MIRROR_GOLD;

        string key = MonoSingleton<Strings>.Instance.sbBuilder().AppendFormat("{0}_{1}", MonoSingleton<PlayerPrefsManager>.Instance.MAGIC_MIRROR, mMigicMirrorNo).ToString();

        if (MonoSingleton<PlayerPrefsManager>.Instance.getPrefsBoolean(key))
        {
            gObjMirrorBox.transform.Find("magic_mirror").Find("price").gameObject.SetActive(false);
        }
        else
        {
            gObjMirrorBox.transform.Find("magic_mirror").Find("price").gameObject.SetActive(true);
        }

        gObjMirrorBox.SetActive(true);
    }

    /// <summary>
    /// Called from outside; besides showing the box, it records line_param_0 in mChoiceMenNoArr,
    /// which decides the charm total the following choice adds to.
    /// </summary>
    public void openMagicMirrorBox()
    {
        mChoiceMenNoArr.Add(mStory_data.line_param_0);
        setMirrorBoxTxt(mStory_data);
    }

    public void openSkillCut(DialogTable story_data)
    {
        // A negative skill number means no skill cut.
        if (story_data.skill_no >= 0)
        {
            string skillNo = "Skill" +story_data.skill_no;
            GameObject skill_Obj = MonoSingleton<ResourceManager>.Instance.GetPrefabRes("Skill", skillNo);

            // Skill 0 is added once and left in place, with no animation and no input lock; the
            // Find check keeps it from being duplicated.
            if (story_data.skill_no == 0)
            {
                if (gObjSkillPanel.transform.Find(skillNo) == null)
                {
                    GameObject skill = Instantiate(skill_Obj);
                    skill.name = skillNo;
                    skill.transform.parent = gObjSkillPanel.transform;
                    skill.transform.localPosition = new Vector3(0f, 0f, 0f);
                    skill.transform.localScale = new Vector3(1f, 1f, 1f);
                }
            }
            else
            {
                // Other skills lock input and are spawned fresh each time under the skill panel.
                Main.mBtnClickOff = true;
                GameObject skill = Instantiate(skill_Obj);
                skill.name = skillNo;
                skill.transform.parent = gObjSkillPanel.transform;
                skill.transform.localPosition = new Vector3(0f, 0f, 0f);
                skill.transform.localScale = new Vector3(1f, 1f, 1f);

                string ani = string.Empty;

                // One specific speaker plays the "_1" variant of the skill animation, e.g.
                // "Skill3_1" instead of "Skill3".
                if ("능력카피어".Equals(story_data.character))
                {
                    ani = "Skill" + story_data.skill_no + "_1";
                }
                else
                {
                    ani = "Skill" + story_data.skill_no;
                }
                skill.GetComponent<Animation>().Play(ani);
            }
        }
    }

    /// <summary>
    /// Choice 0 and choice 1 both show line_0, 2 shows line_1 and 3 shows line_2. An empty result
    /// falls back to line_0, so rows with no branch text still speak.
    /// </summary>
    public void PlayStoryMent(DialogTable story_data)
    {
        uiLabelName.text = story_data.name;

        if (mChoiceNumber == 0)
        {
            uiLabelTalk.text = story_data.line_0;
        }
        else if (mChoiceNumber == 1)
        {
            uiLabelTalk.text = story_data.line_0;
        }
        else if (mChoiceNumber == 2)
        {
            uiLabelTalk.text = story_data.line_1;
        }
        else if (mChoiceNumber == 3)
        {
            uiLabelTalk.text = story_data.line_2;
        }

        if (string.Empty.Equals(uiLabelTalk.text))
        {
            uiLabelTalk.text = story_data.line_0;
        }
    }

    void defaultCharacterOff()
    {
        gObjSaebom.SetActive(false);
        gObjTaro.SetActive(false);

        for (int i = 0; i < gObjMens.Length; i++)
        {
            gObjMens[i].SetActive(false);
        }

        gObjOther.SetActive(false);
        gObjOtherGirl.SetActive(false);
    }

    /// <summary>
    /// Fades obj from alpha 0 to full over one second and blocks clicks for that same second.
    /// </summary>
    IEnumerator fadeIn(GameObject obj)
    {
        mFadeInOutClickFlag = true;
        TweenAlpha.Begin(obj, 1f, 1f, 0f).from = 0f;

        yield return new WaitForSeconds(1f);
        mFadeInOutClickFlag = false;
    }

    /// <summary>
    /// Applies the row's stage effect. ani 0 is a type 2 fade, which advances on its own after
    /// clearing; 2 shakes the camera; 3 shows focus lines; 4 fades the speaker in; 5 and 6 slide
    /// the speaker to the left or right slot of their group. The focus line is hidden first so it
    /// lasts one row only.
    /// </summary>
    IEnumerator setEffect(DialogTable story_data)
    {
        gObjFocusLine.SetActive(false);

        if (story_data.ani >= 0)
        {
            GameObject charObj = findCharacter(story_data);

            int animationNo = story_data.ani;
            switch (animationNo)
            {
                case 0:
                    playBlackBg(2);
                    break;
                case 1:
                    break;
                case 2:
                    mCameraShake.PlayCameraShake();
                    break;
                case 3:
                    gObjFocusLine.SetActive(true);
                    break;
                case 4:
                    if (charObj != null)
                    {
                        yield return StartCoroutine(fadeIn(charObj));
                    }
                    break;
                case 5:
                    if (charObj != null)
                    {
                        Vector3 vecLeft = new Vector3(0, 0, 0);
                        // An empty speaker keeps the target at the origin, though findCharacter
                        // has already returned null in that case.
                        if (!string.Empty.Equals(story_data.character))
                        {
                            if (Localization.Get("SAEBOM").Equals(story_data.character) || Localization.Get("TARO").Equals(story_data.character) || Localization.Get("TEARIM").Equals(story_data.character) || Localization.Get("YEONGJO").Equals(story_data.character) || Localization.Get("UHA").Equals(story_data.character)
                                || Localization.Get("JAEMIN").Equals(story_data.character) || Localization.Get("JAEHA").Equals(story_data.character))
                            {
                                vecLeft = mVecLeft;
                            }
                            else if (Localization.Get("NARI").Equals(story_data.character) || Localization.Get("TEACHER").Equals(story_data.character))
                            {
                                vecLeft = mOtherGirlVecLeft;
                            }
                            else
                            {
                                vecLeft = mOtherVecLeft;
                            }
                        }

                        yield return StartCoroutine(CharacterMove(charObj, vecLeft));
                    }
                    break;
                case 6:
                    if (charObj != null)
                    {
                        Vector3 vecRight = new Vector3(0, 0, 0);
                        if (!string.Empty.Equals(story_data.character))
                        {
                            if (Localization.Get("SAEBOM").Equals(story_data.character) || Localization.Get("TARO").Equals(story_data.character) || Localization.Get("TEARIM").Equals(story_data.character) || Localization.Get("YEONGJO").Equals(story_data.character) || Localization.Get("UHA").Equals(story_data.character)
                                || Localization.Get("JAEMIN").Equals(story_data.character) || Localization.Get("JAEHA").Equals(story_data.character))
                            {
                                vecRight = mVecRight;
                            }
                            else if (Localization.Get("NARI").Equals(story_data.character) || Localization.Get("TEACHER").Equals(story_data.character))
                            {
                                vecRight = mOtherGirlVecRight;
                            }
                            else
                            {
                                vecRight = mOtherVecRight;
                            }
                        }

                        yield return StartCoroutine(CharacterMove(charObj, vecRight));
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Slides a character from its current position to moveVec over about 0.2 s, since t grows by 5
    /// per second, and blocks input until it arrives. Taro's sprite is on a child named "Taro", so
    /// that child moves instead of the root.
    /// </summary>
    IEnumerator CharacterMove(GameObject charObj, Vector3 moveVec)
    {
        Main.mBtnClickOff = true;

        float time = 0f;

        GameObject tempObj = charObj;
        if ("Taro".Equals(charObj.name))
        {
            tempObj = charObj.transform.Find("Taro").gameObject;
        }

        Vector3 nowVec = tempObj.transform.localPosition;

        while (true)
        {
            // At 60 fps each frame adds about 0.083, so t passes 1 after roughly 12 frames.
            time += Time.deltaTime * 5f;
            // It stops once x and y have reached the target, from either side; Lerp clamps t at 1.
            if (Mathf.Approximately(tempObj.transform.localPosition.x, moveVec.x))
            {
                if (Mathf.Approximately(tempObj.transform.localPosition.y, moveVec.y))
                {
                    time = 0f;
                    Main.mBtnClickOff = false;
                    yield break;
                }
            }

            tempObj.transform.localPosition = Vector3.Lerp(nowVec, moveVec, time);

            yield return new WaitForEndOfFrame();
        }
    }

    /// <summary>
    /// Hides every character, then shows and dresses the one this row names. Placement comes from
    /// setChrPos except for slide rows, where setEffect has already started the move.
    /// </summary>
    public void setCharacter(DialogTable story_data)
    {
        defaultCharacterOff();

        GameObject openCharObj = findCharacter(story_data);

        Vector3 viewPos = new Vector3(0f, 0f, 0f);

        if (openCharObj != null)
        {
            if (story_data.ani == 5 || story_data.ani == 6)
            {

            }
            else
            {
                viewPos = setChrPos(story_data);

                if ("Taro".Equals(openCharObj.name))
                {
                    openCharObj.transform.Find("Taro").localPosition = viewPos;
                }
                else
                {
                    openCharObj.transform.localPosition = viewPos;
                }
            }
        }

        // The face follows the same choice mapping as PlayStoryMent and also falls back to face_0
        // when empty.
        string faceName = string.Empty;

        if (mChoiceNumber == 0)
        {
            faceName = story_data.face_0;
        }
        else if (mChoiceNumber == 1)
        {
            faceName = story_data.face_0;
        }
        else if (mChoiceNumber == 2)
        {
            faceName = story_data.face_1;
        }
        else if (mChoiceNumber == 3)
        {
            faceName = story_data.face_2;
        }

        if (string.Empty.Equals(faceName))
        {
            faceName = story_data.face_0;
        }

        if (openCharObj != null)
        {
            if (!string.Empty.Equals(story_data.character))
            {
                if (Localization.Get("SAEBOM").Equals(story_data.character))
                {
                    saebomLookChange(faceName);
                }
                else if (Localization.Get("TEARIM").Equals(story_data.character) || Localization.Get("YEONGJO").Equals(story_data.character) || Localization.Get("UHA").Equals(story_data.character))
                {
                    // The face name's second underscore part picks the mode: 1 switches to the
                    // animated face object, and any other number shows that name as a static
                    // sprite. The parse needs at least two parts.
                    int face = int.Parse(faceName.Split('_')[1]);
                    if (face == 1)
                    {
                        openCharObj.transform.Find("face").gameObject.SetActive(false);
                        openCharObj.transform.Find("face_ani").gameObject.SetActive(true);
                    }
                    else
                    {
                        openCharObj.transform.Find("face").gameObject.SetActive(true);
                        openCharObj.transform.Find("face_ani").gameObject.SetActive(false);
                        openCharObj.transform.Find("face").GetComponent<UISprite>().spriteName = faceName;
                    }
                }
                else if (Localization.Get("JAEMIN").Equals(story_data.character) || Localization.Get("JAEHA").Equals(story_data.character))
                {
                    if (Localization.Get("JAEMIN").Equals(story_data.character))
                    {
                        // JAEMIN and JAEHA share gObjMens[3], so each sets its own body sprite
                        // every time it is shown.
                        openCharObj.transform.Find("face").gameObject.SetActive(true);
                        openCharObj.transform.Find("face_ani").gameObject.SetActive(false);
                        openCharObj.transform.Find("face").GetComponent<UISprite>().spriteName = faceName;
                        openCharObj.transform.Find("body").GetComponent<UISprite>().spriteName = "b4_body";
                    }
                    else if (Localization.Get("JAEHA").Equals(story_data.character))
                    {
                        int face = int.Parse(faceName.Split('_')[1]);
                        if (face == 1)
                        {
                            openCharObj.transform.Find("face").gameObject.SetActive(false);
                            openCharObj.transform.Find("face_ani").gameObject.SetActive(true);
                        }
                        else
                        {
                            openCharObj.transform.Find("face").gameObject.SetActive(true);
                            openCharObj.transform.Find("face_ani").gameObject.SetActive(false);
                            openCharObj.transform.Find("face").GetComponent<UISprite>().spriteName = faceName;
                        }
                        openCharObj.transform.Find("body").GetComponent<UISprite>().spriteName = "b5_body";
                    }
                }
                else if (Localization.Get("TARO").Equals(story_data.character))
                {
                    taroLookChange(faceName);
                }
                else if (Localization.Get("NARI").Equals(story_data.character) || Localization.Get("TEACHER").Equals(story_data.character))
                {
                    openCharObj.GetComponent<UISprite>().spriteName = faceName;

                    string body = string.Empty;
                    if (Localization.Get("NARI").Equals(story_data.character))
                    {
                        body = "g2_body";
                    }
                    else if (Localization.Get("TEACHER").Equals(story_data.character))
                    {
                        body = "g3_body";
                    }

                    openCharObj.transform.Find("body").GetComponent<UISprite>().spriteName = body;
                }
                else
                {
                    openCharObj.GetComponent<UISprite>().spriteName = faceName;
                }
            }

            // A row with no speaker leaves every character hidden, because findCharacter returned
            // null.
            openCharObj.SetActive(true);
        }
    }

    /// <summary>
    /// Maps the row's speaker, compared against localized names, to its stage object: SAEBOM and
    /// TARO have their own objects, the five men go through findMenObject, NARI and TEACHER share
    /// the girl object and anyone else uses gObjOther. An empty speaker returns null.
    /// </summary>
    GameObject findCharacter(DialogTable story_data)
    {
        GameObject charObj = null;

        if (!string.Empty.Equals(story_data.character))
        {
            if (Localization.Get("SAEBOM").Equals(story_data.character))
            {
                charObj = gObjSaebom;
            }
            else if (Localization.Get("TEARIM").Equals(story_data.character) || Localization.Get("YEONGJO").Equals(story_data.character) || Localization.Get("UHA").Equals(story_data.character)
                 || Localization.Get("JAEMIN").Equals(story_data.character) || Localization.Get("JAEHA").Equals(story_data.character))
            {
                charObj = findMenObject(story_data.character);
            }
            else if (Localization.Get("TARO").Equals(story_data.character))
            {
                charObj = gObjTaro;
            }
            else if (Localization.Get("NARI").Equals(story_data.character) || Localization.Get("TEACHER").Equals(story_data.character))
            {
                charObj = gObjOtherGirl;
            }
            else
            {
                charObj = gObjOther;
            }
        }

        return charObj;
    }

    /// <summary>
    /// Builds the girl's outfit from the three GIRL_ITEM_ON slots. Items 1, 4 and 7 set
    /// coordination 0 to 2, items 2, 5 and 8 set clothes index 1 to 3, items 3, 6 and 9 set
    /// accessory 0 to 2, and 21 to 23 set the extra fourth of each. A later slot overrides an
    /// earlier one in the same category. E.g. slots 4, 8 and 23 give coordination 1,
    /// GIRL_CLOTHES[3] and GIRL_ACCESSORY[3].
    /// </summary>
    void saebomLookChange(string faceName)
    {
        int clothesCodyNo = -1;
        string clothesImg = null;
        string accessoryImg = null;

        int clothesCount = -1;
        int accessoryCount = -1;

        for (int i = 0; i < 3; i++)
        {
            string key = MonoSingleton<Strings>.Instance.sbBuilder().AppendFormat("{0}_{1}", MonoSingleton<PlayerPrefsManager>.Instance.GIRL_ITEM_ON, i).ToString();
            int itemNo = MonoSingleton<PlayerPrefsManager>.Instance.getPrefsInt(key);
            switch (itemNo)
            {
                case 1:
                case 4:
                case 7:
                    if (itemNo == 1)
                    {
                        clothesCodyNo = 0;
                    }
                    else if (itemNo == 4)
                    {
                        clothesCodyNo = 1;
                    }
                    else if (itemNo == 7)
                    {
                        clothesCodyNo = 2;
                    }
                    break;
                case 2:
                case 5:
                case 8:
                    if (itemNo == 2)
                    {
                        clothesCount = 1;
                    }
                    else if (itemNo == 5)
                    {
                        clothesCount = 2;
                    }
                    else if (itemNo == 8)
                    {
                        clothesCount = 3;
                    }
                    break;
                case 3:
                case 6:
                case 9:
                    if (itemNo == 3)
                    {
                        accessoryCount = 0;
                    }
                    else if (itemNo == 6)
                    {
                        accessoryCount = 1;
                    }
                    else if (itemNo == 9)
                    {
                        accessoryCount = 2;
                    }
                    break;
                case 21:
                    clothesCodyNo = 3;
                    break;
                case 22:
                    clothesCount = 4;
                    break;
                case 23:
                    accessoryCount = 3;
                    break;
            }
        }

        // A category with no equipped item stays -1 and passes a null image.
        if (clothesCount >= 0)
        {
            clothesImg = MonoSingleton<ImgDatas>.Instance.GIRL_CLOTHES[clothesCount];
        }
        else
        {
            clothesImg = null;
        }
        if (accessoryCount >= 0)
        {
            accessoryImg = MonoSingleton<ImgDatas>.Instance.GIRL_ACCESSORY[accessoryCount];
        }
        else
        {
            accessoryImg = null;
        }

        gObjSaebom.GetComponent<Saebom>().characterSetting(faceName, clothesCodyNo, clothesImg, accessoryImg);
    }

    /// <summary>
    /// Re-renders the current row, so the girl's outfit is re-read from prefs after it changes
    /// outside this class.
    /// </summary>
    public void saebomMagicLookChange()
    {
        setCharacter(mStory_data);
    }

    /// <summary>
    /// TARO_ITEM_ON is 1-based: 0 or less means no clothes, and n selects TARO_CLOTHES[n - 1].
    /// </summary>
    void taroLookChange(string faceName)
    {
        int clothesCount = MonoSingleton<PlayerPrefsManager>.Instance.getPrefsInt(MonoSingleton<PlayerPrefsManager>.Instance.TARO_ITEM_ON);
        string clothesImg = null;
        if (clothesCount > 0)
        {
            clothesImg = MonoSingleton<ImgDatas>.Instance.TARO_CLOTHES[clothesCount - 1];
        }

        gObjTaro.transform.Find("Taro").GetComponent<Taro>().characterSetting(faceName, clothesImg);
    }

    GameObject findMenObject(string characterName)
    {
        if (Localization.Get("TEARIM").Equals(characterName))
        {
            return gObjMens[0];
        }
        else if (Localization.Get("YEONGJO").Equals(characterName))
        {
            return gObjMens[1];
        }
        else if (Localization.Get("UHA").Equals(characterName))
        {
            return gObjMens[2];
        }
        else if (Localization.Get("JAEMIN").Equals(characterName) || Localization.Get("JAEHA").Equals(characterName))
        {
            return gObjMens[3];
        }

        return null;
    }

    /// <summary>
    /// Picks the slot for chrPos 0, 1 or 2 from the speaker's group of positions. Any other chrPos,
    /// or an empty speaker, leaves the character at the origin.
    /// </summary>
    Vector3 setChrPos(DialogTable story_data)
    {
        Vector3 viewPos = new Vector3(0f, 0f, 0f);
        if (!string.Empty.Equals(story_data.character))
        {
            if (Localization.Get("SAEBOM").Equals(story_data.character) || Localization.Get("TARO").Equals(story_data.character) || Localization.Get("TEARIM").Equals(story_data.character) || Localization.Get("YEONGJO").Equals(story_data.character) || Localization.Get("UHA").Equals(story_data.character) 
                || Localization.Get("JAEMIN").Equals(story_data.character) || Localization.Get("JAEHA").Equals(story_data.character) )
            {
                if (story_data.chrPos == 0)
                {
                    viewPos = mVecLeft;
                }
                else if (story_data.chrPos == 1)
                {
                    viewPos = mVecCenter;
                }
                else if (story_data.chrPos == 2)
                {
                    viewPos = mVecRight;
                }
            }
            else if (Localization.Get("NARI").Equals(story_data.character) || Localization.Get("TEACHER").Equals(story_data.character))
            {
                if (story_data.chrPos == 0)
                {
                    viewPos = mOtherGirlVecLeft;
                }
                else if (story_data.chrPos == 1)
                {
                    viewPos = mOtherGirlVecCenter;
                }
                else if (story_data.chrPos == 2)
                {
                    viewPos = mOtherGirlVecRight;
                }
            }
            else
            {
                if (story_data.chrPos == 0)
                {
                    viewPos = mOtherVecLeft;
                }
                else if (story_data.chrPos == 1)
                {
                    viewPos = mOtherVecCenter;
                }
                else if (story_data.chrPos == 2)
                {
                    viewPos = mOtherVecRight;
                }
            }
        }


        return viewPos;
    }
    
    /// <summary>
    /// Unlocks input, restores the next button and hides the magic box marker that a prompt may
    /// have left on, then advances one list position.
    /// </summary>
    public void playNext()
    {
        Main.mBtnClickOff = false;

        gObjBtnNext.SetActive(true);

        if (gObjMagicBox.transform.Find("right").gameObject.activeSelf)
        {
            gObjMagicBox.transform.Find("right").gameObject.SetActive(false);
        }
        mIndex++;
        playData();
    }

    //사운드 출력
    public void soundPlay(DialogTable story_data)
    {
        if (!string.Empty.Equals(story_data.sound_effect))
        {
            MonoSingleton<Main>.Instance.playEffect(story_data.sound_effect);
        }

        if (!string.Empty.Equals(story_data.bgm))
        {
            MonoSingleton<Main>.Instance.playBgm(story_data.bgm);
        }
    }

    /// <summary>
    /// Clears both choice slots so the next run of an episode starts fresh, then adds each
    /// in-memory charm total to CHARM_SCORE for the matching recorded value. E.g. recorded [2, 0]
    /// with totals 5 and 3 adds 5 to CHARM_SCORE_2 and 3 to CHARM_SCORE_0. Entries past the second
    /// get nothing added.
    /// </summary>
    public void storyEnd()
    {
        for (int i = 1; i <= 2; i++)
        {
            string key = MonoSingleton<Strings>.Instance.sbBuilder().AppendFormat("{0}_{1}", MonoSingleton<PlayerPrefsManager>.Instance.STORY_CHOICE, i).ToString();
            MonoSingleton<PlayerPrefsManager>.Instance.setPrefsString(key, string.Empty);
        }

        for (int i = 0; i < mChoiceMenNoArr.Count; i++)
        {
            string key = MonoSingleton<Strings>.Instance.sbBuilder().AppendFormat("{0}_{1}", MonoSingleton<PlayerPrefsManager>.Instance.CHARM_SCORE, mChoiceMenNoArr[i]).ToString();
            int scroe = MonoSingleton<PlayerPrefsManager>.Instance.getPrefsInt(key);
            if (i == 0)
            {
                scroe += mCharmPoint1;
            }
            else if (i == 1)
            {
                scroe += mCharmPoint2;
            }

            MonoSingleton<PlayerPrefsManager>.Instance.setPrefsInt(key, scroe);
        }

        checkGetCard();
    }

    /// <summary>
    /// Awards one card. On a first play, episodes 1 to 3 draw from {1, 3, 4}, episode 4 always
    /// gives 6, episode 5 gives 2 and any other episode draws from group 2. Once the play count is
    /// above 0, draws come from all six cards.
    /// </summary>
    void checkGetCard()
    {
        int cardNo = 0;

        int episodePlayCount = MonoSingleton<PlayerPrefsManager>.Instance.getPrefsInt(MonoSingleton<PlayerPrefsManager>.Instance.EPISODE_PLAY_COUNT);

        if (episodePlayCount == 0)
        {
            switch (mEpisodeNo)
            {
                case 1:
                case 2:
                case 3:
                    cardNo = findCardNo(mCardGroup1);
                    break;
                case 4:
                    cardNo = 6;
                    break;
                case 5:
                    cardNo = 2;
                    break;
                default:
                    cardNo = findCardNo(mCardGroup2);
                    break;
            }
        }
        else
        {
            cardNo = findCardNo(mCardGroup3);
        }

        string key = MonoSingleton<Strings>.Instance.sbBuilder().AppendFormat("{0}_{1}", MonoSingleton<PlayerPrefsManager>.Instance.MAGIC_CARD, cardNo).ToString();
        int currentCardCount = MonoSingleton<PlayerPrefsManager>.Instance.getPrefsInt(key);

        currentCardCount++;
        MonoSingleton<PlayerPrefsManager>.Instance.setPrefsInt(key, currentCardCount);

        // The play count only grows from episode 18 on, so earlier episodes always take the
        // first-play branch.
        if (mEpisodeNo >= 18)
        {
            episodePlayCount++;
            MonoSingleton<PlayerPrefsManager>.Instance.setPrefsInt(MonoSingleton<PlayerPrefsManager>.Instance.EPISODE_PLAY_COUNT, episodePlayCount);
        }

        string sendEpisodeNo = MonoSingleton<Strings>.Instance.sbBuilder().AppendFormat("에피소드{0}", mEpisodeNo).ToString();
        Day7OfferwallAds.Instance.SendFirstTimeExperience(sendEpisodeNo);
        // Advances the stored episode number before the card popup, so the next entry opens the
        // following episode.
        MonoSingleton<PlayerPrefsManager>.Instance.setPrefsInt(MonoSingleton<PlayerPrefsManager>.Instance.EPISODE_NO, (mEpisodeNo + 1));
        tallaDexSingleTone<Popup>.Instance.OpenPopUP("card", null, getCardCallBack, cardNo);
    }

    /// <summary>
    /// After the card popup, counts how many of cards 1 to 6 are held at least once. Holding all
    /// six the first time unlocks the hidden story and ending illustration 3 and offers the hidden
    /// story popup; every other case goes straight home.
    /// </summary>
    void getCardCallBack(bool bOK, object caller)
    {
        int openHideStoryCard = 0;

        for (int i = 1; i <= 6; i++)
        {
            string key = MonoSingleton<Strings>.Instance.sbBuilder().AppendFormat("{0}_{1}", MonoSingleton<PlayerPrefsManager>.Instance.MAGIC_CARD, i).ToString();

            int cardCount = MonoSingleton<PlayerPrefsManager>.Instance.getPrefsInt(key);
            if (cardCount > 0)
            {
                openHideStoryCard++;
            }
        }

        if (openHideStoryCard >= 6)
        {
            if (!MonoSingleton<PlayerPrefsManager>.Instance.getPrefsBoolean(MonoSingleton<PlayerPrefsManager>.Instance.HIDDEN_STORY_OPEN))
            {
                MonoSingleton<PlayerPrefsManager>.Instance.setPrefsBoolean(MonoSingleton<PlayerPrefsManager>.Instance.HIDDEN_STORY_OPEN, true);
                string endingIllCurrentKey = MonoSingleton<Strings>.Instance.sbBuilder().AppendFormat("{0}_{1}", MonoSingleton<PlayerPrefsManager>.Instance.ENDING_ILLUST, 3).ToString();
                MonoSingleton<PlayerPrefsManager>.Instance.setPrefsBoolean(endingIllCurrentKey, true);

                tallaDexSingleTone<Popup>.Instance.OpenPopUP("hiddenStory", null, hiddenStoryCallBack);
            }
            else
            {
                MonoSingleton<Main>.Instance.onFindScene(Main.SCENELIST.scene_home, true, 0.5f);
            }
        }
        else
        {
            MonoSingleton<Main>.Instance.onFindScene(Main.SCENELIST.scene_home, true, 0.5f);
        }
    }

    /// <summary>
    /// Passes the player's answer to the home scene through a static flag, then returns home.
    /// </summary>
    void hiddenStoryCallBack(bool bOK, object caller)
    {
        if (bOK)
        {
            Home_Event.mHiddenStoryFlag = true;
        }
        else
        {
            Home_Event.mHiddenStoryFlag = false;
        }

        MonoSingleton<Main>.Instance.onFindScene(Main.SCENELIST.scene_home, true, 0.5f);
    }

    /// <summary>
    /// Random.Next's upper bound is exclusive, so each index of the group is equally likely; e.g. a
    /// group of 3 draws an index from 0 to 2.
    /// </summary>
    int findCardNo(int[] cardGroup)
    {
        int findCardNo = 0;

        int cardGroupCount = cardGroup.Length;
        int rand = Main.random.Next(0, cardGroupCount);
        findCardNo = cardGroup[rand];

        return findCardNo;
    }

    /// <summary>
    /// Called twice for each fade. In the first call (mBgAni set) the screen is black: the
    /// background or prologue animation is swapped and the reverse tween is started with this
    /// callback again. In the second call input is unlocked and the panel hidden, then play goes
    /// on: a type 2 fade advances, or binds the row for prologues, and a background fade binds the
    /// current row.
    /// </summary>
    public void animationEnd(GameObject obj)
    {
        if ("BlackBgPanel".Equals(obj.name))
        {
            if (mBgAni)
            {

                mBgAni = false;

                if (mBackGroundChange)
                {
                    mBackGroundChange = false;

                    gObjBackGround.GetComponent<UI2DSprite>().sprite2D = MonoSingleton<Main>.Instance.findBackground(mStory_data.background);
                }

                if (mPrologueAniFlag)
                {
                    changemPrologueAni();
                }

                // Tag 12 rows clear every prologue animation while the screen is dark.
                if (mStory_data.tag_type == 12)
                {
                    for (int i = 0; i < gObjPrologueAnis.Length; i++)
                    {
                        gObjPrologueAnis[i].SetActive(false);
                    }
                }

              
                TweenAlpha tAlpha = MonoSingleton<TweenScript>.Instance.setTweenAlpha(gObjBlackBg, 0.1f, 1f, 1f, 0f);
  
                EventDelegate ed = MonoSingleton<TweenScript>.Instance.setEventDelegate(gObjBlackBg, this, "animationEnd");
                EventDelegate.Add(tAlpha.onFinished, ed);               
            }
            else
            {
                Main.mBtnClickOff = false;
                gObjBlackBg.SetActive(false);

                if (mFadeInOut)
                {
                    mFadeInOut = false;

                    if (mPrologueAniFlag)
                    {
                        mPrologueAniFlag = false;
                        bindCharacterAndMent();
                    }
                    else
                    {
                        playNext();
                    }
                }
                else
                {
                    bindCharacterAndMent();
                }
            }
        }
    }

}
