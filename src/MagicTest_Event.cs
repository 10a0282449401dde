/*
 * Runs a scripted mentor test scene: a male mentor picked from the saved episode number opens it,
 * then the scene checks Taro's saved outfit and plays dialog lines one "next" click at a time.
 * Lines come from DialogTable lists stored in mList_story and are read by mIndex through playData.
 * Each line can swap the background through a two-step black fade, place and dress characters,
 * move or fade them, and spawn skill prefabs. A group of flags (mStartFlag, the static
 * mLookFailFlag, mMagicTestSuccessFailFlag) picks what "next" does. At the end, storyEnd compares
 * the outfit shown now with the one stored from the last pass, plays pass or fail lines, then
 * records the result and leaves for home.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MagicTest_Event : EventManager 
{
    public GameObject gObjBackGround; //배경
    public GameObject gObjSaebom; //세봄
    public GameObject gObjTaro; //타로
    public GameObject[] gObjMens; //남자캐릭터 0:대현, 1:영조, 2:이하 
    public GameObject gObjTalkBox; //멘트박스
    public GameObject gObjBlackBg; //검은배경
    public GameObject gObjBtnGroup; //버튼
    public GameObject gObjGiveUp; //포기했어요 버튼
    public GameObject gObjReady; //준비하셨습니까 버튼
    public GameObject gObjSkillPanel; //스킬패널
    public UILabel uiLabelName; //케릭터 이름
    public UILabel uiLabelTalk; //케릭터 멘트
    public CameraShake mCameraShake; //카메라 쉐이크
    /// <summary>
    /// The active dialog list. Each builder and the "ready" click replace it: look-fail lines, the
    /// main test dialog, or pass/fail lines. mIndex always indexes whichever list is current.
    /// </summary>
    private List<DialogTable> mList_story;
    /// <summary>
    /// The line playData read last. animationEnd reads its background after the black fade, and
    /// saebomMagicLookChange rebuilds its character from it.
    /// </summary>
    private DialogTable mStory_data;
	/// <summary>
	/// Position in mList_story. It is 0 by field default, set to 1 on "ready" and back to 0 for
	/// result lines, and playNext adds 1.
	/// </summary>
	private int mIndex;
    private Vector3 mVecLeft = new Vector3(-160f,-55f,0f); //왼쪽캐릭터 위치
    private Vector3 mVecCenter = new Vector3(0f,-55f,0f); //가운데캐릭터 위치
    private Vector3 mVecRight = new Vector3(160f,-55f,0f); //오른쪽캐릭터 위치
    private bool mBasicBackground = true; //배경변경 시작시 기본배경이면 false
    private bool mBgAni = false; //배경 애니메이션
    private bool mBackGroundChange = false; //배경 체인지
    private bool mFadeInOut = false; //페이드인아웃
    private bool mStartFlag = false; //마법수련 시작 플레그
    /// <summary>
    /// Static, so it survives the trip to the home scene and back; startUI reads it to skip the
    /// intro when the player returns from changing clothes.
    /// </summary>
    public static bool mLookFailFlag = false; //의상체크 실패 플레그
    private bool mMagicTestSuccessFailFlag = false;
    /// <summary>
    /// 0 until a result is chosen, 1 after magicTestSuccess, 2 after magicTestFail. storyEnd only
    /// pays out on 1.
    /// </summary>
    private int mSuccessFailNo = 0;
    public static int mEpisodeNo = 0; //에피소드 번호
    public static bool mMagicTestFlag = false; 
    private int mMenNo = -1; //남자캐릭터 번호 -1:default; 0:대현, 1:영조, 2:이하  
    /// <summary>
    /// Countdown of lines left in the look-fail or result dialog; OnClick decrements it per "next"
    /// to know when the list is used up.
    /// </summary>
    private int mListStoryCount = 0;
    private List<int> mReTableIdx = new List<int>();

    private void OnEnable()
    {
        // Runs on every enable, before Start. It picks the mentor from the saved episode: only
        // episodes 5, 9 and 13 set an index, so mMenNo stays -1 for any other episode.
        MonoSingleton<Main>.Instance.playBgm("bgm_contest");
            mMagicTestFlag = true;
            mEpisodeNo = MonoSingleton<PlayerPrefsManager>.Instance.getPrefsInt(MonoSingleton<PlayerPrefsManager>.Instance.EPISODE_NO);
            switch(mEpisodeNo)
            {
                case 5: 
                    mMenNo = 1;
                break;
                case 9:
                    mMenNo = 2;
                break;
                case 13:
                    mMenNo = 0;
                break;
            }
            MonoSingleton<DataPaser>.Instance.getMagicTestData(mMenNo);
            // The look-fail list is built up front so that checkTaroLook can play it straight away
            // if Taro wears nothing.
            makeLookCheckFailDialogTable(mMenNo);
    }

    /// <summary>
    /// Turns rows of [speaker, face, position, line] into DialogTable entries. The speaker fills
    /// both character and name, and column 2 must parse as an integer or int.Parse throws. Only
    /// menNo 0, 1 or 2 selects a table.
    /// </summary>
    private void makeLookCheckFailDialogTable(int menNo) //실패멘트 테이블
    {
        string[][] tableData = null;
        switch(menNo)
        {
            case 0:
                tableData = MonoSingleton<StringDatas>.Instance.MAGIC_TEST_LOOK_CHECK_FAIL_0;
            break;
            case 1:
                tableData = MonoSingleton<StringDatas>.Instance.MAGIC_TEST_LOOK_CHECK_FAIL_1;
            break;
            case 2:
                tableData = MonoSingleton<StringDatas>.Instance.MAGIC_TEST_LOOK_CHECK_FAIL_2;
            break;
        }
        mList_story = new List<DialogTable>();
        for(int i = 0; i < tableData.Length; i++)//테이블 데이터 만들기
        {
            DialogTable mAlldata = new DialogTable();
            mAlldata.character = tableData[i][0];//케릭터 이름
            mAlldata.name = tableData[i][0];//화자
            mAlldata.face_0 = tableData[i][1];//표정
            mAlldata.chrPos = int.Parse(tableData[i][2]);//케릭터 뱡향 0:left, 1:center, 2:right
            mAlldata.line_0 = tableData[i][3];//내용
            mList_story.Add(mAlldata);
        }
        // Used as a countdown by OnClick, not as a bound for mIndex.
        mListStoryCount = mList_story.Count;
    }

    /// <summary>
    /// Same row layout as the look-fail table, using the pass lines for mentor 0, 1 or 2. It
    /// replaces mList_story and resets the countdown.
    /// </summary>
    private void magicTestSuccessDialogTable(int menNo)//마법수련통과 멘트
    {
        string[][] tableData = null;
        switch(menNo)
        {
            case 0:
                tableData = MonoSingleton<StringDatas>.Instance.MAGIC_TEST_SUCCESS_0;
            break;
            case 1:
                tableData = MonoSingleton<StringDatas>.Instance.MAGIC_TEST_SUCCESS_1;
            break;
            case 2:
                tableData = MonoSingleton<StringDatas>.Instance.MAGIC_TEST_SUCCESS_2;
            break;
        }
        mList_story = new List<DialogTable>();
        for(int i = 0; i < tableData.Length; i++)//테이블 데이터 만들기
        {
            DialogTable mAlldata = new DialogTable();
            mAlldata.character = tableData[i][0];//케릭터 이름
            mAlldata.name = tableData[i][0];//화자
            mAlldata.face_0 = tableData[i][1];//표정
            mAlldata.chrPos = int.Parse(tableData[i][2]);//케릭터 뱡향 0:left, 1:center, 2:right
            mAlldata.line_0 = tableData[i][3];//내용
            mList_story.Add(mAlldata);
        }
        mListStoryCount = mList_story.Count;
    }

    /// <summary>
    /// Same row layout for fail lines. All three cases load MAGIC_TEST_FAIL_0, so the fail dialog
    /// is the same for every mentor.
    /// </summary>
    private void magicTestFailDialogTable(int menNo)//마법수련실패 멘트
    {
        string[][] tableData = null;
        switch(menNo)
        {
            case 0:
                tableData = MonoSingleton<StringDatas>.Instance.MAGIC_TEST_FAIL_0;
            break;
            case 1:
                tableData = MonoSingleton<StringDatas>.Instance.MAGIC_TEST_FAIL_0;
            break;
            case 2:
                tableData = MonoSingleton<StringDatas>.Instance.MAGIC_TEST_FAIL_0;
            break;
        }
        mList_story = new List<DialogTable>();
        for(int i = 0; i < tableData.Length; i++)//테이블 데이터 만들기
        {
            DialogTable mAlldata = new DialogTable();
            mAlldata.character = tableData[i][0];//케릭터 이름
            mAlldata.name = tableData[i][0];//화자
            mAlldata.face_0 = tableData[i][1];//표정
            mAlldata.chrPos = int.Parse(tableData[i][2]);//케릭터 뱡향 0:left, 1:center, 2:right
            mAlldata.line_0 = tableData[i][3];//내용
            mList_story.Add(mAlldata);
        }
        mListStoryCount = mList_story.Count;
    }
	
	/// <summary>
	/// Start runs after OnEnable, so mMenNo and the static flags are already settled when startUI
	/// reads them.
	/// </summary>
	private void Start () //시작
	{
        startUI();
	}

	public override void OnClick(GameObject gui)
    {
		// Global lock, set while fades, character moves and skill animations run, so clicks cannot
		// advance the dialog mid-effect.
		if(Main.mBtnClickOff) //btnClick이 막혀있으면 작동 X
        	return;

        // "next" is exempt so that paging through dialog plays no button sound.
        if(!"next".Equals(gui.name))
            MonoSingleton<Main>.Instance.playSingleffect("e_button");

        if ("back".Equals(gui.name))//백버튼 클릭
        {
            MonoSingleton<Main>.Instance.onClickBackBtn();
        }
        else if("next".Equals(gui.name))//이벤트 모두 끝났을 경우
        {
            // The order matters: the main test dialog wins, then the look-fail lines, then the
            // pass/fail lines. With no flag set, this is the first click after the intro line.
            if(mStartFlag)
            {
                playNext();
            }
            else if(mLookFailFlag)
            {
                // Example with 3 fail lines: the first shows at index 0 with count 3; clicks leave
                // 2 (show index 1), 1 (show index 2), then 0, which ends the list.
                mListStoryCount--;
                if(mListStoryCount > 0)
                {
                    playNext();
                }
                else
                {
                    // After the last fail line, Saebom and Taro are shown with the button group.
                    // Only the give-up button is turned on here; ready stays off.
                    defaultCharacterOff();
                    saebomAndTaro();
                    gObjTalkBox.SetActive(false);
                    gObjBtnGroup.SetActive(true);
                    gObjGiveUp.SetActive(true);
                    gObjReady.SetActive(false);
                }
            }else if(mMagicTestSuccessFailFlag)
            {
                mListStoryCount--;
                if(mListStoryCount > 0)
                {
                    playNext();
                }
                else
                {
                    storyEnd();
                }
            }
            else
            {
                // First "next" after the mentor's opening line: decides between the look-fail
                // lines and the ready buttons.
                checkTaroLook();
            }
        }
        else if("style_check".Equals(gui.name)) //의상 다시입기
        {
            // The static flag stays set across the scene change, so on return startUI goes
            // straight to the Saebom/Taro button view.
            mLookFailFlag = true;
            MonoSingleton<Main>.Instance.onFindScene(Main.SCENELIST.scene_home, true, 0.5f);
        }
        else if("give_up".Equals(gui.name)) //포기하기
        {
            string no_t = Localization.Get("GIVE_UP_LINES", true);
            // The popup calls giveUpCallBack for either answer; only an OK acts.
            tallaDexSingleTone<Popup>.Instance.OpenPopUP("notice", no_t, giveUpCallBack, null, true);
        }
        else if("ready".Equals(gui.name)) //준비 완료
        {
            mStartFlag = true;
            mLookFailFlag = false;
            // The main dialog from DataInfo plays from its second entry (index 1), not index 0.
            mIndex = 1;
            gObjTalkBox.SetActive(true);
            gObjBtnGroup.SetActive(false);
            mList_story = MonoSingleton<DataInfo>.Instance.getDialogTableList();
            playData();
        }
    }

    private void giveUpCallBack(bool bOK, object caller)//팝업 콜백
    {
        // Giving up still marks the test done under the key "{MAGIC_TEST}_{episode}", e.g.
        // "<MAGIC_TEST>_9" for episode 9. It then clears the static state so the next entry starts
        // fresh, and leaves through the back button path.
        if(bOK)
        {
            string magicTestStr = MonoSingleton<Strings>.Instance.sbBuilder()
                        .AppendFormat("{0}_{1}",MonoSingleton<PlayerPrefsManager>.Instance.MAGIC_TEST,mEpisodeNo)
                        .ToString();
            MonoSingleton<PlayerPrefsManager>.Instance.setPrefsBoolean(magicTestStr,true);
            mLookFailFlag = false;
            mMagicTestFlag = false;
            mEpisodeNo = 0;
            Saebom.mMagicClothesFlag = false;
            MonoSingleton<Main>.Instance.onClickBackBtn();
        }
    }

    private void checkTaroLook()//타로 케릭터가 입은 의상 체크하기
    {
        // 0 means Taro has no outfit on; taroLookChange treats any value above 0 as a 1-based
        // outfit index.
        int tarClothes = MonoSingleton<PlayerPrefsManager>.Instance.getPrefsInt(MonoSingleton<PlayerPrefsManager>.Instance.TARO_ITEM_ON);//타로 의상 데이터
        if(tarClothes == 0)
        {
            mLookFailFlag = true;
            // mIndex is still its default 0 here, so this plays the first look-fail line.
            playData();
        }
        else
        {
            mLookFailFlag = false;
            defaultCharacterOff();
            saebomAndTaro();
            gObjTalkBox.SetActive(false);
            gObjBtnGroup.SetActive(true);
            gObjGiveUp.SetActive(false);
            gObjReady.SetActive(true);
        }
    }

    /// <summary>
    /// Taro is positioned through its child named "Taro", not the root object. The null face is
    /// passed on to each characterSetting.
    /// </summary>
    private void saebomAndTaro() //세봄&타로 케릭터 활성화
    {
        gObjSaebom.transform.localPosition = mVecLeft;
        gObjSaebom.SetActive(true);
        gObjTaro.transform.Find("Taro").localPosition = mVecRight;
        gObjTaro.SetActive(true);
        saebomLookChange(null);
        taroLookChange(null);
    }

    private void startUI()//시작
    {
        // Return visit after "style_check": skip the mentor intro and show the buttons again,
        // picking give-up or ready from Taro's current outfit.
        if(mLookFailFlag)
        {
            saebomAndTaro();
            gObjTalkBox.SetActive(false);
            gObjBtnGroup.SetActive(true);
            int tarClothes = MonoSingleton<PlayerPrefsManager>.Instance.getPrefsInt(MonoSingleton<PlayerPrefsManager>.Instance.TARO_ITEM_ON);//타로 의상 데이터
            if(tarClothes == 0)
            {
                gObjGiveUp.SetActive(true);
                gObjReady.SetActive(false);
            }
            else
            {
                gObjGiveUp.SetActive(false);
                gObjReady.SetActive(true);
            }
        }
        else
        {
            // mMenNo must be 0 to 2 here, as set in OnEnable; the mentor stands on the right with
            // the localized name and the start line.
            GameObject character = gObjMens[mMenNo];
            character.transform.localPosition = mVecRight;
            character.SetActive(true);
            string menName = string.Empty;
            switch(mMenNo)
            {
                case 0:
                    menName = Localization.Get("HATAERIM", true);
                break;
                case 1:
                    menName = Localization.Get("SEOYEONGJO", true);
                break;
                case 2:
                    menName = Localization.Get("LEEUHA", true);
                break;
            }
            uiLabelName.text = menName;
            uiLabelTalk.text = Localization.Get("MAGIC_TEST_START_LINES", true);
        }
    }
	
    /// <summary>
    /// First half of a black fade: it locks clicks and fades the panel in, and its finish calls
    /// animationEnd by name. Type 1 marks a background swap for the midpoint and type 2 marks a
    /// fade that ends with playNext.
    /// </summary>
    private void playBlackBg(int type) //블랙배경
    {
        Main.mBtnClickOff = true;
        mBgAni = true;
        if (type == 1) //백그라운드 체인지
        {
            mBackGroundChange = true;
        }
        else if (type == 2) //페이드인 페이드 아웃
        {
            mFadeInOut = true;
        }
        gObjBlackBg.SetActive(true);
        TweenAlpha tween = MonoSingleton<TweenScript>.Instance.setTweenAlpha(gObjBlackBg, 0f, 1f, 0f, 1f);
        EventDelegate tweenDelegate = MonoSingleton<TweenScript>.Instance.setEventDelegate(gObjBlackBg, this, "animationEnd");
        EventDelegate.Add(tween.onFinished, tweenDelegate);
    }

    /// <summary>
    /// Shows the line at mIndex. Callers must keep mIndex inside mList_story; an entry with end ==
    /// 10 ends the story instead of being shown.
    /// </summary>
    public void playData()//이벤트 시작
    {
        mStory_data = mList_story[mIndex];
        if (mStory_data.end == 10)//마지막 페이지
        {
            storyEnd();
            return;
        }

        soundPlay(mStory_data);//사운드 플레이
        
        // Tag 14 opens the magic item view and sets Saebom's magic-clothes flag. The line itself
        // is not bound; DelayPlayData advances past it after 6.5 seconds.
        if (mStory_data.tag_type == 14)
        {
            tallaDexSingleTone<MagicItem>.Instance.OpenUseMagicItem(1);
            Saebom.mMagicClothesFlag = true;
            StartCoroutine(DelayPlayData(6.5f));//6.5초 딜레이 후 실행
        }
        else
        {
            // An empty background keeps the current one. The first line with a background sets it
            // directly; every later one goes through the black fade.
            if (!string.Empty.Equals(mStory_data.background))
            {
                if (mBasicBackground)
                {
                    mBasicBackground = false;
                    gObjBackGround.GetComponent<UI2DSprite>().sprite2D = MonoSingleton<Main>.Instance.findBackground(mStory_data.background);
                }
                else
                {
                    // Characters are hidden and binding is deferred: animationEnd swaps the sprite
                    // at full black and binds this line after fading back out.
                    defaultCharacterOff();
                    playBlackBg(1);
                    return;
                }
            }
            bindCharacterAndMent();
        }
    }

    /// <summary>
    /// Resets Saebom's look with null and default arguments after the magic item view, then moves
    /// to the next line without the player clicking.
    /// </summary>
    private IEnumerator DelayPlayData(float seconds)
    {
        yield return new WaitForSeconds(seconds);
        gObjSaebom.GetComponent<Saebom>().characterSetting(null, 0, null, null);
        playNext();
    }

    /// <summary>
    /// For ani 1 no effect runs; the mFadeInOut flag stays set until the next black fade finishes,
    /// where it makes that fade call playNext instead of binding. Any other ani starts setEffect
    /// before setCharacter, so a move coroutine grabs the character's position before setCharacter
    /// runs.
    /// </summary>
    private void bindCharacterAndMent() //케릭터와 텍스트 엔딩시 같이 보여주기
    {
        if (mStory_data.ani == 1) //페이드인 페이드 아웃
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
    /// The name label shows the speaker column, since the builders copy it into both character and
    /// name.
    /// </summary>
    public void PlayStoryMent(DialogTable story_data)//케릭터 멘트
    {
        uiLabelName.text = story_data.name;
        uiLabelTalk.text = story_data.line_0;
    }

    /// <summary>
    /// A negative skill_no means no skill. Otherwise the prefab "Skill{n}" is loaded from the
    /// "Skill" resources, e.g. skill_no 3 loads "Skill3", and is placed under gObjSkillPanel at
    /// zero position and unit scale.
    /// </summary>
    public void openSkillCut(DialogTable story_data) //스킬 이펙트
    {
        if(story_data.skill_no >= 0)
        {
            string skillName = MonoSingleton<Strings>.Instance.sbBuilder()
                        .AppendFormat("Skill{0}",story_data.skill_no)
                        .ToString();
            GameObject obj = MonoSingleton<ResourceManager>.Instance.GetPrefabRes("Skill",skillName);
            if(story_data.skill_no == 0) //냥냥펀치는 무한 횟수만큼 보여주기
            {
                // Skill 0 is created only when no child named "Skill0" is already under the panel,
                // so repeated lines reuse the one instance.
                if(gObjSkillPanel.transform.Find(skillName) == null)
                {
                    GameObject go = (GameObject)Instantiate(obj);
                    go.name = skillName;
                    go.transform.parent = gObjSkillPanel.transform;
                    go.transform.localPosition = new Vector3(0f,0f,0f);
                    go.transform.localScale = new Vector3(1f, 1f, 1f);
                }
            }
            else //일반 스킬들
            {
                // Other skills lock clicks and get a new instance on every line that names them.
                Main.mBtnClickOff = true;
                GameObject go = (GameObject)Instantiate(obj);
                go.name = skillName;
                go.transform.parent = gObjSkillPanel.transform;
                go.transform.localPosition = new Vector3(0f,0f,0f);
                go.transform.localScale = new Vector3(1f, 1f, 1f);
                string animationName = string.Empty;
                // When the speaker is the localized AB_CAPY name, the "_1" clip is played, e.g.
                // "Skill3_1" instead of "Skill3".
                if (Localization.Get("AB_CAPY", true).Equals(story_data.character)) 
                {
                    animationName = MonoSingleton<Strings>.Instance.sbBuilder().AppendFormat("Skill{0}_1",
                     story_data.skill_no).ToString();
                }
                else
                {
                    animationName = MonoSingleton<Strings>.Instance.sbBuilder().AppendFormat("Skill{0}",
                     story_data.skill_no).ToString();
                }
                go.GetComponent<Animation>().Play(animationName);
            }
        }
    }

    /// <summary>
    /// gObjMens is walked in full, including any entry past the three mentors.
    /// </summary>
    private void defaultCharacterOff() //모든 케릭터 비활성화
    {
        gObjSaebom.SetActive(false);
        gObjTaro.SetActive(false);
        for (int i = 0; i < gObjMens.Length; i++)
        {
            gObjMens[i].SetActive(false);
        }
    }

    /// <summary>
    /// Tweens obj's alpha from 0 to 1 and keeps clicks locked for the same 1 second.
    /// </summary>
    private IEnumerator fadeIn(GameObject obj) //페이드인
    {
        Main.mBtnClickOff = true;
        TweenAlpha.Begin(obj,1,1f,0).from = 0;
        yield return new WaitForSeconds(1f);
        Main.mBtnClickOff = false;
    }

    /// <summary>
    /// Applies the ani code of a line: 2 shakes the camera, 4 fades the character in, 5 and 6 slide
    /// it left or right. Negative values and 0, 1 and 3 do nothing here, and a missing character
    /// skips the fade and moves.
    /// </summary>
    private IEnumerator setEffect(DialogTable story_data) //케릭터 이펙트 표현 
    {
        if(story_data.ani >= 0)
        {
            GameObject mobj = findCharacter(story_data);
            int ani = story_data.ani;
            switch(ani)
            {
                case 0:
                break;
                case 1: //centerMove
                break;
                case 2: //screenShake
                    mCameraShake.PlayCameraShake();
                break;
                case 3:
                break;
                case 4: //fade
                    if(mobj != null)
                    {
                        yield return StartCoroutine(fadeIn(mobj));
                    }
                break;
                case 5: //left Move
                    if(mobj != null)
                    {
                        // Speakers outside the listed names slide to the origin rather than to the
                        // left slot.
                        Vector3 mVec = new Vector3(0f,0f,0f);
                        if(!string.Empty.Equals(story_data.character))
                        {
                            if(Localization.Get("SAEBOM", true).Equals(story_data.character) ||
                                Localization.Get("TARO", true).Equals(story_data.character) ||
                                Localization.Get("TEARIM", true).Equals(story_data.character) ||
                                Localization.Get("YEONGJO", true).Equals(story_data.character) ||
                                Localization.Get("UHA", true).Equals(story_data.character) ||
                                Localization.Get("JAEMIN", true).Equals(story_data.character) ||
                                Localization.Get("JAEHA", true).Equals(story_data.character))
                            {
                                mVec = mVecLeft;
                            }
                        }
                        yield return StartCoroutine(CharacterMove(mobj,mVec));
                    }
                break;
                case 6: //right Move
                    if(mobj != null)
                    {
                        Vector3 mVec = new Vector3(0f,0f,0f);
                        if(!string.Empty.Equals(story_data.character))
                        {
                            if(Localization.Get("SAEBOM", true).Equals(story_data.character) ||
                                Localization.Get("TARO", true).Equals(story_data.character) ||
                                Localization.Get("TEARIM", true).Equals(story_data.character) ||
                                Localization.Get("YEONGJO", true).Equals(story_data.character) ||
                                Localization.Get("UHA", true).Equals(story_data.character) ||
                                Localization.Get("JAEMIN", true).Equals(story_data.character) ||
                                Localization.Get("JAEHA", true).Equals(story_data.character))
                            {
                                mVec = mVecRight;
                            }
                        }
                        yield return StartCoroutine(CharacterMove(mobj,mVec));
                    }
                break;
            }
        }
    }

    /// <summary>
    /// Slides a character to moveVec and keeps clicks locked until it arrives. time grows by 5 per
    /// second, so at 60 fps it gains about 0.083 per frame and reaches 1 after about 12 frames,
    /// roughly 0.2 seconds.
    /// </summary>
    private IEnumerator CharacterMove(GameObject charObj,Vector3 moveVec)
    {
        Main.mBtnClickOff = true;
        float time = 0f;
        GameObject tempObj = charObj;
        // Taro moves through its child "Taro", matching where setCharacter and saebomAndTaro place
        // it.
        if("Taro".Equals(charObj.name))
        {
            tempObj = charObj.transform.Find("Taro").gameObject;
        }
        // The start point is captured once, so Lerp runs along a fixed path instead of easing
        // toward the target from a moving position.
        Vector3 nowVec = tempObj.transform.localPosition;
        while (true)
        {
            time += Time.deltaTime * 5f;
            // Stops once both x and y reach the target, from either side; Lerp clamps time at 1.
            if (Mathf.Approximately(tempObj.transform.localPosition.x, moveVec.x) && Mathf.Approximately(tempObj.transform.localPosition.y, moveVec.y))
            {
                time = 0f;
                Main.mBtnClickOff = false;
                break;
            }
            tempObj.transform.localPosition = Vector3.Lerp(nowVec, moveVec, time);
            yield return new WaitForEndOfFrame();
        }
    }
    
    /// <summary>
    /// Hides every character, then shows only the speaker of story_data, placed by chrPos and with
    /// its face or outfit applied. Lines with no known speaker leave the stage empty.
    /// </summary>
    public void setCharacter(DialogTable story_data)//케릭터 설정
    {
        defaultCharacterOff();//일단 케릭터 모두 비활성화
        GameObject mObj = findCharacter(story_data);//케릭터 찾고
        Vector3 chrVec = Vector3.zero;
        if(mObj != null)
        {
            // For ani 5 and 6 the position is left alone, because CharacterMove started from the
            // previous position and drives it.
            if(!(story_data.ani==5 || story_data.ani==6))//왼쪽이동,오른쪽이동이면 케릭터 포지션 주지 않음
            {
                chrVec = setChrPos(story_data);
                if("Taro".Equals(mObj.name))
                {
                    mObj.transform.Find("Taro").localPosition = chrVec;
                }
                else
                {
                    mObj.transform.localPosition = chrVec;
                }
            }
        }
        string strFace = story_data.face_0;
        if(mObj != null)
        {
            if(!string.Empty.Equals(story_data.character))//케릭터  표정 바꾸기
            {
                if(Localization.Get("SAEBOM", true).Equals(story_data.character))//cht_saebom_0000F1
                {
                    saebomLookChange(strFace);
                }
                else if(Localization.Get("TEARIM", true).Equals(story_data.character)
                        || Localization.Get("YEONGJO", true).Equals(story_data.character)
                            || Localization.Get("UHA", true).Equals(story_data.character))//남자 캐릭터 얼굴에서 눈만 깜빡 이기,cht_dhyun_0000E1
                {
                    // The face name is split on '_' and the second part must parse as an integer
                    // or int.Parse throws. A value of 1 turns on the animated "face_ani" child;
                    // any other value shows the static "face" sprite named by the whole string.
                    int faceAni = int.Parse(strFace.Split('_')[1]);
                    if(faceAni == 1)
                    {
                        mObj.transform.Find("face").gameObject.SetActive(false);
                        mObj.transform.Find("face_ani").gameObject.SetActive(true);
                    }
                    else
                    {
                        mObj.transform.Find("face").gameObject.SetActive(true);
                        mObj.transform.Find("face_ani").gameObject.SetActive(false);
                        mObj.transform.Find("face").GetComponent<UISprite>().spriteName = strFace;
                    }
                }
                else if(Localization.Get("JAEMIN", true).Equals(story_data.character)
                    || Localization.Get("JAEHA", true).Equals(story_data.character))
                {
                    // JAEMIN always uses the static face sprite; JAEHA follows the same rule as
                    // the three mentors.
                    if(Localization.Get("JAEMIN", true).Equals(story_data.character))
                    {
                        mObj.transform.Find("face").gameObject.SetActive(true);
                        mObj.transform.Find("face_ani").gameObject.SetActive(false);
                        mObj.transform.Find("face").GetComponent<UISprite>().spriteName = strFace;
                    }
                    else if(Localization.Get("JAEHA", true).Equals(story_data.character))
                    {
                        int faceAni = int.Parse(strFace.Split('_')[1]);
                        if(faceAni == 1)
                        {
                            mObj.transform.Find("face").gameObject.SetActive(false);
                            mObj.transform.Find("face_ani").gameObject.SetActive(true);
                        }
                        else
                        {
                            mObj.transform.Find("face").gameObject.SetActive(true);
                            mObj.transform.Find("face_ani").gameObject.SetActive(false);
                            mObj.transform.Find("face").GetComponent<UISprite>().spriteName = strFace;
                        }
                    }
                }
                else if(Localization.Get("TARO", true).Equals(story_data.character))//타로 표정 바꾸기
                {
                    taroLookChange(strFace);
                }
                else //cht_saebom_0000F1,cht_dhyun_0000E1 외 나머지 케릭터
                {
                    mObj.GetComponent<UISprite>().spriteName = strFace;
                }
            }
            mObj.SetActive(true);
        }
    }

    /// <summary>
    /// Maps the localized speaker name to its scene object. An empty or unknown name returns null,
    /// so setCharacter shows nobody for that line.
    /// </summary>
    private GameObject findCharacter(DialogTable story_data)//스토리 내용중에 케릭터 찾기
    {
        GameObject mObj = null;
        if(!string.Empty.Equals(story_data.character))
        {
            if(Localization.Get("SAEBOM", true).Equals(story_data.character))
            {
                mObj = gObjSaebom;
            }
            else if(Localization.Get("TEARIM", true).Equals(story_data.character)
                    || Localization.Get("YEONGJO", true).Equals(story_data.character)
                        || Localization.Get("UHA", true).Equals(story_data.character)
                            || Localization.Get("JAEMIN", true).Equals(story_data.character)
                                || Localization.Get("JAEHA", true).Equals(story_data.character))
            {
                mObj = findMenObject(story_data.character);
            }
            else if(Localization.Get("TARO", true).Equals(story_data.character))
            {
                mObj = gObjTaro;
            }
        }
        return mObj;
    }

    /// <summary>
    /// Rebuilds Saebom's outfit from three saved slots ("{GIRL_ITEM_ON}_0" to "_2") and the given
    /// face. Codes map as follows: 1/4/7 give hair 0/1/2 and 21 gives hair 3; 2/5/8 give outfit
    /// 1/2/3 and 22 gives outfit 4; 3/6/9 give accessory 0/1/2 and 23 gives accessory 3. -1 means
    /// none, and a later slot overwrites an earlier one of the same kind.
    /// </summary>
    private void saebomLookChange(string faceName)//세봄 의상 입혀야 함.
    {
        int girlHair = -1;
        string girlOuter = null;
        string girlAccessory = null;
        int girlOutfit = -1;
        int girlSpocks = -1;
        // Example: slots {4, 8, 23} give hair 1, GIRL_CLOTHES[3] and GIRL_ACCESSORY[3]. Codes
        // outside the list are ignored.
        for(int i=0;i<3;i++)
        {
            string saebomData = MonoSingleton<Strings>.Instance.sbBuilder()
                                .AppendFormat("{0}_{1}",MonoSingleton<PlayerPrefsManager>.Instance.GIRL_ITEM_ON,i)
                                .ToString();
            int saebomClothes = MonoSingleton<PlayerPrefsManager>.Instance.getPrefsInt(saebomData);
            switch(saebomClothes)
            {//1:dot hair,2:dot Clothes,3:dot Spocks,4:white hair,5:white Clothes, 6:white Spocks, 7:dark hair,8:dark Clothes,9:dark Spocks,21:hairAccessory, 22:dotAccessory,23:TiaraAccessory
                case 1://헤어
                case 4:
                case 7:
                    if(saebomClothes == 1)
                    {
                        girlHair = 0;
                    }
                    else if(saebomClothes == 4)
                    {
                        girlHair = 1;
                    }
                    else if(saebomClothes == 7)
                    {
                        girlHair = 2;
                    }
                    continue;
                case 2://옷
                case 5:
                case 8:
                    if(saebomClothes == 2)
                    {
                        girlOutfit = 1;
                    }
                    else if(saebomClothes == 5)
                    {
                        girlOutfit = 2;
                    }
                    else if(saebomClothes == 8)
                    {
                        girlOutfit = 3;
                    }
                    continue;
                case 3://바지
                case 6:
                case 9:
                    if(saebomClothes == 3)
                    {
                        girlSpocks = 0;
                    }
                    else if(saebomClothes == 6)
                    {
                        girlSpocks = 1;
                    }
                    else if(saebomClothes == 9)
                    {
                        girlSpocks = 2;
                    }
                    continue;
                case 21://엑세서리헤어
                    girlHair = 3;
                    continue;
                case 22://엑세서리
                    girlOutfit = 4;
                    continue;
                case 23://엑세서리핀
                    girlSpocks = 3;
                    continue;
            }
        }
        // Only outfit and accessory are resolved to image names; hair is passed on as the index.
        if(girlOutfit >= 0)
        {
            girlOuter = MonoSingleton<ImgDatas>.Instance.GIRL_CLOTHES[girlOutfit];
        }
        else
        {
            girlOuter = null;
        }
        if(girlSpocks >= 0)
        {
            girlAccessory = MonoSingleton<ImgDatas>.Instance.GIRL_ACCESSORY[girlSpocks];
        }
        else
        {
            girlAccessory = null;
        }
        gObjSaebom.GetComponent<Saebom>().characterSetting(faceName,girlHair,girlOuter,girlAccessory);
    }

    /// <summary>
    /// Reapplies the current line's character setup, including Saebom's saved outfit, from
    /// mStory_data.
    /// </summary>
    public void saebomMagicLookChange()
    {
        setCharacter(mStory_data);
    }

    /// <summary>
    /// TARO_ITEM_ON is 1-based, e.g. 2 selects TARO_CLOTHES[1]. 0 or below passes null clothes.
    /// </summary>
    private void taroLookChange(string faceName)//타로 의상 입혀야 함.
    {
        int tarClothes = MonoSingleton<PlayerPrefsManager>.Instance.getPrefsInt(MonoSingleton<PlayerPrefsManager>.Instance.TARO_ITEM_ON);//의상 데이터
        string mClothesName = null;
        if(tarClothes > 0)
        {
            mClothesName = MonoSingleton<ImgDatas>.Instance.TARO_CLOTHES[tarClothes-1];
        }
        gObjTaro.transform.Find("Taro").GetComponent<Taro>().characterSetting(faceName,mClothesName);
    }

    /// <summary>
    /// JAEMIN and JAEHA share gObjMens[3], so the array needs a fourth entry beyond the three
    /// mentors. Unknown names return null.
    /// </summary>
    private GameObject findMenObject(string characterName)
    {
        if(Localization.Get("TEARIM", true).Equals(characterName))
        {
            return gObjMens[0];
        }
        else if(Localization.Get("YEONGJO", true).Equals(characterName))
        {
            return gObjMens[1];
        }
        else if(Localization.Get("UHA", true).Equals(characterName))
        {
            return gObjMens[2];
        }
        else if(Localization.Get("JAEMIN", true).Equals(characterName) || Localization.Get("JAEHA", true).Equals(characterName))
        {
            return gObjMens[3];
        }
        return null;
    }

    /// <summary>
    /// chrPos 0, 1 and 2 map to the left, center and right slots. Other values, or speakers outside
    /// the list, give the origin.
    /// </summary>
    private Vector3 setChrPos(DialogTable story_data) //케릭터 포지션
    {
        Vector3 mVec = new Vector3(0f,0f,0f);
        if(!string.Empty.Equals(story_data.character))
        {
            if(Localization.Get("SAEBOM", true).Equals(story_data.character) ||
                Localization.Get("TARO", true).Equals(story_data.character) ||
                Localization.Get("TEARIM", true).Equals(story_data.character) ||
                Localization.Get("YEONGJO", true).Equals(story_data.character) ||
                Localization.Get("UHA", true).Equals(story_data.character) ||
                Localization.Get("JAEMIN", true).Equals(story_data.character) ||
                Localization.Get("JAEHA", true).Equals(story_data.character)) //위치조절 해줄 케릭터들
            {
                if(story_data.chrPos == 0)
                {
                    mVec = mVecLeft;
                }
                else if(story_data.chrPos == 1)
                {
                    mVec = mVecCenter;
                }
                else if(story_data.chrPos == 2)
                {
                    mVec = mVecRight;
                }
            }
        }
        return mVec;
    }

    /// <summary>
    /// Unlocks clicks before advancing, since effects such as DelayPlayData call it directly rather
    /// than through OnClick.
    /// </summary>
    public void playNext() //다음내용 계속
    {
        Main.mBtnClickOff = false;
        mIndex++;
        playData();
    }

    /// <summary>
    /// Each sound plays only when its field is non-empty; string.Empty.Equals(null) is false, so a
    /// null field is passed on too.
    /// </summary>
    public void soundPlay(DialogTable story_data)//사운드 플레이
    {
        if (!string.Empty.Equals(story_data.sound_effect)) //효과음
        {
            MonoSingleton<Main>.Instance.playEffect(story_data.sound_effect, false, 0, 0);
        }

        if (!string.Empty.Equals(story_data.bgm))//반복음
        {
            MonoSingleton<Main>.Instance.playBgm(story_data.bgm);
        }
    }

	/// <summary>
	/// Called twice in one run. The first call, after the main dialog, chooses pass or fail and
	/// starts those lines. The second call, once the result lines run out, records the result and
	/// leaves.
	/// </summary>
	public void storyEnd()
    {
        if(!mMagicTestSuccessFailFlag)
        {
           mStartFlag = false;
            int trsData = MonoSingleton<PlayerPrefsManager>.Instance.getPrefsInt(MonoSingleton<PlayerPrefsManager>.Instance.MAGIC_TEST_TARO_ITEM);//의상 데이터
            // A stored value of 0 means no outfit has been shown to a mentor yet, so any outfit
            // passes.
            if(trsData == 0)//멘토에게 의상 보여줬는가
            {
                magicTestSuccess();
            }
            else
            {
                int tarClothes = MonoSingleton<PlayerPrefsManager>.Instance.getPrefsInt(MonoSingleton<PlayerPrefsManager>.Instance.TARO_ITEM_ON);//의상 데이터
                // Example: the outfit stored from the last pass is 3. Wearing 3 again fails, while
                // wearing 5 passes.
                if(trsData == tarClothes)//멘토에게 보여준 의상이랑 같다면 실패
                {
                    magicTestFail();
                }
                else// 다르다면 성공
                {
                    magicTestSuccess();
                }
            }
        }
        else
        {
            // Marks the episode's test done under "{MAGIC_TEST}_{episode}" and clears the static
            // state before mEpisodeNo is reset to 0.
            string magicTestStr = MonoSingleton<Strings>.Instance.sbBuilder()
                        .AppendFormat("{0}_{1}",MonoSingleton<PlayerPrefsManager>.Instance.MAGIC_TEST,mEpisodeNo)
                        .ToString();
            MonoSingleton<PlayerPrefsManager>.Instance.setPrefsBoolean(magicTestStr,true);
            mLookFailFlag = false;
            mMagicTestFlag = false;
            mEpisodeNo = 0;
            Saebom.mMagicClothesFlag = false;
            // Only a pass pays out: it passes 500 to setPrefsGold, refreshes the title bar gold
            // and opens the result popup, whose callback goes home. A fail goes home directly.
            if(mSuccessFailNo == 1)
            {
                MonoSingleton<PlayerPrefsManager>.Instance.setPrefsGold(500);
                MonoSingleton<Main>.Instance.titleBar.GetComponent<TitleView>().viewGoldUI();
                int tarClothes = MonoSingleton<PlayerPrefsManager>.Instance.getPrefsInt(MonoSingleton<PlayerPrefsManager>.Instance.TARO_ITEM_ON);//의상 데이터
                // Stores the current Taro outfit, so the next test fails if the same outfit is
                // worn again.
                MonoSingleton<PlayerPrefsManager>.Instance.setPrefsInt(MonoSingleton<PlayerPrefsManager>.Instance.MAGIC_TEST_TARO_ITEM,tarClothes);
                tallaDexSingleTone<Popup>.Instance.OpenPopUP("magicTest",null,magicTestPopupCallBack, null, false);
            }
            else
            {
                MonoSingleton<Main>.Instance.onFindScene(Main.SCENELIST.scene_home, true, 0.5f);
            }
        }
	}

    /// <summary>
    /// Switches "next" into the result branch and plays the pass lines from index 0.
    /// </summary>
    private void magicTestSuccess()//마법수련 성공
    {
        mIndex = 0;
        mSuccessFailNo = 1;
        mMagicTestSuccessFailFlag = true;
        magicTestSuccessDialogTable(mMenNo);
        playData();
    }

    /// <summary>
    /// Same as magicTestSuccess, but with result 2 and the fail lines.
    /// </summary>
    private void magicTestFail()//마법수련 실패
    {
        mIndex = 0;
        mSuccessFailNo = 2;
        mMagicTestSuccessFailFlag = true;
        magicTestFailDialogTable(mMenNo);
        playData();
    }

    /// <summary>
    /// Runs for either popup answer; clears Saebom's magic-clothes flag and loads the home scene.
    /// </summary>
    private void magicTestPopupCallBack(bool bOK, object caller)
    {
        Saebom.mMagicClothesFlag = false;
        MonoSingleton<Main>.Instance.onFindScene(Main.SCENELIST.scene_home, true, 0.5f);
    }

    /// <summary>
    /// Tween finish handler, reached twice per black fade. The first call, at full black, swaps the
    /// background if requested and starts the fade-out; the second unlocks clicks, hides the panel
    /// and then either advances or binds the deferred line.
    /// </summary>
    public void animationEnd(GameObject obj)// 이팩트1회 끝나면 이팩트2회 시작
	{
		if("BlackBgPanel".Equals(obj.name))//배경
		{
            if(mBgAni)
            {
                mBgAni = false;
                if(mBackGroundChange)
                {
                    mBackGroundChange = false;
                    gObjBackGround.GetComponent<UI2DSprite>().sprite2D = MonoSingleton<Main>.Instance.findBackground(mStory_data.background);
                }
                // The fade-out tween again calls this method by name on finish, and mBgAni is now
                // false, so that call takes the second branch.
                TweenAlpha tween = MonoSingleton<TweenScript>.Instance.setTweenAlpha(gObjBlackBg, 0.1f, 1f, 1f, 0f);
                EventDelegate tweenDelegate = MonoSingleton<TweenScript>.Instance.setEventDelegate(gObjBlackBg, this, "animationEnd");
                EventDelegate.Add(tween.onFinished, tweenDelegate);
            }
            else
            {
                Main.mBtnClickOff = false;
                gObjBlackBg.SetActive(false);
                if(mFadeInOut)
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
}
