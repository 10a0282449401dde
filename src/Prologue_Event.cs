/*
 * Plays the prologue as a sequence of dialog table rows, advancing one row per playNext call,
 * either from a "next" click or from timers. playNext routes each row to playDataCoroutine for
 * rows with idx below 9 or tag 15 (the intro and outro panels), to a black-fade outro at idx 118,
 * and to playData for the rest. Both play methods pick among a character line, an item show, a
 * background swap or a full-screen animation. Screen changes go through playBlackBg and the
 * two-phase animationEnd callback, which use shared flags to decide what to do at the dark point
 * and after the fade. Main.mBtnClickOff blocks clicks while any transition runs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Prologue_Event : EventManagerSingleTone<Prologue_Event>
{
	public GameObject gObjBackGround;
	public GameObject gObjSkip;
	public GameObject gObjSaebom;
	public GameObject gObjTaro;
	public GameObject[] gObjMens;
	public GameObject gObjTalkBox;
	public GameObject gObjBlackBg;
	public GameObject gObjBtnNext;
	public GameObject gObjSkills;
	public GameObject[] gObjPrologueAnis;
	public GameObject gObjAniIntro;
	public GameObject gObjAniOutro;
	
	public UILabel uiLabelName;
	public UILabel uiLabelTalk;
	
	public CameraShake mCameraShake;
	
	private List<int> mReTableIdx = new List<int>();
	/// <summary>
	/// Saebom's positions sit at y -98 and everyone else's at y -55, with the same x of -160, 0 and
	/// 160 for left, centre and right.
	/// </summary>
	private  Vector3 mSaebomVecLeft = new Vector3(-160.0f,-98.0f,0.0f);
	private Vector3 mSaebomVecCenter = new Vector3(0.0f,-98.0f,0.0f);
	private Vector3 mSaebomVecRight = new Vector3(160.0f,-98.0f,0.0f);
	
	private  Vector3 mVecLeft = new Vector3(-160.0f,-55.0f,0.0f);
	private Vector3 mVecCenter = new Vector3(0.0f,-55.0f,0.0f);
	private Vector3 mVecRight = new Vector3(160.0f,-55.0f,0.0f);
	
	private List<DialogTable> mList_story;
	private DialogTable mStory_data;
	
	/// <summary>
	/// Row index, incremented before each read, so the first row played is row 1 and row 0 is never
	/// shown.
	/// </summary>
	private int mIndex = 0;
	
	/// <summary>
	/// True only during the first half of a black fade, so animationEnd knows whether it is at the
	/// dark point or at the end.
	/// </summary>
	private bool mBgAni = false;
	/// <summary>
	/// Asks animationEnd to swap the background sprite while the screen is fully black.
	/// </summary>
	private bool mBackGroundChange = false;
	
	/// <summary>
	/// Stays true until the first row with a background, which is shown without a fade; every later
	/// background row goes through the black fade.
	/// </summary>
	private bool mBasicBackground = true;
	/// <summary>
	/// When set, the end of the next black fade advances to the next row instead of showing the
	/// current line. It also makes a "next" click fade first.
	/// </summary>
	private bool mFadeInOut = false;
	
	private bool mPrologueAniFlag = false;
	private bool mOutroAniFlag = false;
	
	private bool mAniPanelFlag = false;
	
	/// <summary>
	/// The prologue table is requested here, before Start reads the dialog list from DataInfo.
	/// </summary>
	void OnEnable()
	{
		MonoSingleton<DataPaser>.Instance.getPrologueXMLTable();
	}
	
	private void Start()
	{
		gObjAniIntro.transform.Find ("img").Find ("txt").GetComponent<UISprite>().spriteName = string.Empty;
		// The skip button only appears once the episode play count is above zero.
		int count = MonoSingleton<PlayerPrefsManager>.Instance.getPrefsInt (MonoSingleton<PlayerPrefsManager>.Instance.EPISODE_PLAY_COUNT);
		
		if(count > 0)
		{
			gObjSkip.SetActive (true);
		}
		
		mList_story = MonoSingleton<DataInfo>.Instance.getDialogTableList ();
		playNext ();
	}

	private void Update()
	{
		// Polled once per frame: whenever AniPanel or the first intro row raises this flag, it is
		// cleared and a single auto-advance is scheduled, 7 s for rows between the intro and outro
		// panel indices and 4 s otherwise.
		if(mAniPanelFlag)
		{
			mAniPanelFlag = false;
			float time = 0.0f;
			if(mIndex >= (int)eStoryList._6_ANI_PANEL_INTRO && mIndex <= (int)eStoryList._117_ANI_PANEL_OUTRO)
			{
				time = 7.0f;
			}
			else
			{
				time = 4.0f;
			}
			StartCoroutine(DelayPlayData(time));
		}
	}
	
	public override void OnClick( GameObject gui ){
		
		// Every click is ignored while a fade, move or item show holds the lock.
		if (Main.mBtnClickOff) return;
		
		// The "next" button plays no click sound; every other button does.
		if(!"next".Equals(gui.name))
		{
			MonoSingleton<Main>.Instance.playSingleffect("e_button");
		}
		
		if("back".Equals(gui.name))
		{
			MonoSingleton<Main>.Instance.onClickBackBtn();
		}
		else if("skip".Equals(gui.name))
		{
			storyEnd();
		}
		else if("next".Equals(gui.name))
		{
			// On a row whose line needs a fade to leave (the glitter effect), the click starts a
			// black fade, and its completion calls playNext.
			if(mFadeInOut)
			{
				playBlackBg(2);
			}
			else
			{
				playNext();
			}
		}
	}
	
	/// <summary>
	/// Type 1 marks a background swap and type 2 an advance after the fade; any other type, such as
	/// 0 for the outro, sets neither flag. The click lock stays on until the fade finishes in
	/// animationEnd.
	/// </summary>
	private void playBlackBg(int type)
	{
		Main.mBtnClickOff = true;
		
		mBgAni = true;
		
		switch(type)
		{
		case 1:
			mBackGroundChange = true;
			break;
		case 2:
			mFadeInOut = true;
			break;
		}
		
		gObjBlackBg.SetActive(true);
		
		TweenAlpha tAlpha = MonoSingleton<TweenScript>.Instance.setTweenAlpha(gObjBlackBg,0,1,0,1);
		
		// The tween's finish calls animationEnd by name, which starts the second half of the fade.
		EventDelegate tDele = MonoSingleton<TweenScript>.Instance.setEventDelegate (gObjBlackBg, this, "animationEnd");
		EventDelegate.Add(tAlpha.onFinished, tDele);
	}
	
	private void changemPrologueAni()
	{
		for(int i=0; i < gObjPrologueAnis.Length; i++)
		{
			gObjPrologueAnis[i].SetActive(false);
		}
		
		// Tags 8 to 11 map to slots 0 to 3; any other tag falls back to slot 0.
		int type = 0;
		
		switch(mStory_data.tag_type)
		{
		case 8:
			type = 0;
			break;
		case 9:
			type = 1;
			break;
		case 10:
			type = 2;
			break;
		case 11:
			type = 3;
			break;
		}
		
		gObjPrologueAnis[type].SetActive(true);
	}
	
	private void playData()
	{
		// An end value of 10 finishes the prologue at once.
		if(mStory_data.end == 10)
		{
			storyEnd();
			
			return;
		}
		
		soundPlay(mStory_data);
		
		// Full-screen prologue animations clear the text and run a black fade with mFadeInOut set,
		// so animationEnd switches the animation at the dark point and then moves straight on to
		// the next row.
		if(mStory_data.tag_type == 8 || mStory_data.tag_type == 9 || mStory_data.tag_type == 10 || mStory_data.tag_type == 11)
		{
			uiLabelName.text = string.Empty;
			uiLabelTalk.text = string.Empty;
			
			mPrologueAniFlag = true;
			mBackGroundChange = false;
			
			playBlackBg(2);
			
			return;
		}
		
		if(mStory_data.tag_type == (int)eSTORY_TAG_TYPE._14_SHOW_ITEM)
		{
			// Clicks stay locked while the item shows, and the next row plays by itself after 6.5
			// s.
			Main.mBtnClickOff = true;
			tallaDexSingleTone<MagicItem>.Instance.OpenUseMagicItem(1);
			
			StartCoroutine(DelayPlayData(6.5f));
		}
		else
		{
			if(!string.Empty.Equals(mStory_data.background))
			{
				// A continue-background row always fades and also hides the prologue animations in
				// animationEnd; its line is shown after the fade.
				if(mStory_data.tag_type == (int)eSTORY_TAG_TYPE._12_CONTINUE_BG)
				{
					mBasicBackground = false;
					uiLabelName.text = string.Empty;
					uiLabelTalk.text = string.Empty;
					
					defaultCharacterOff();
					
					playBlackBg(1);
					
					return;
				}
				else
				{
					// The first background row is drawn without a fade; later ones clear the
					// screen and swap the sprite under the black panel before the line is bound.
					if(mBasicBackground) 
					{
						mBasicBackground = false;
					}
					else
					{
						uiLabelName.text = string.Empty;
						uiLabelTalk.text = string.Empty;
						
						defaultCharacterOff();
						
						playBlackBg(1);
						
						return;
					}
				}
			}
			
			bindCharacterAndMent();
		}
	}
	
	/// <summary>
	/// Same flow as playData for the intro and outro rows, but prologue animations switch at once
	/// with no black fade. Before a line or an item is shown, the intro and outro panels each fade
	/// out over one second and are then deactivated.
	/// </summary>
	private IEnumerator playDataCoroutine()
	{
		if(mStory_data.end == 10)
		{
			storyEnd();
			
			yield break;
		}
		
		soundPlay(mStory_data);
		
		if(mStory_data.tag_type == (int)eSTORY_TAG_TYPE._8_PEORLOG_ANI_TAEGEUK ||
		   mStory_data.tag_type == (int)eSTORY_TAG_TYPE._9_PEORLOG_ANI_ACCIDENT_SIDE ||
		   mStory_data.tag_type == (int)eSTORY_TAG_TYPE._10_PEORLOG_ANI_ACCIDENT_FRONT ||
		   mStory_data.tag_type == (int)eSTORY_TAG_TYPE._11_PEORLOG_ANI_ACCIDENT_TOP)
		{
			mBackGroundChange = false;
			
			changemPrologueAni();
		}
		
		if(mStory_data.tag_type == (int)eSTORY_TAG_TYPE._13_ANI_PANEL_INTRO)
		{
			// On row 1 the intro panel is shown at once, with the text sprite Start cleared, and
			// Update schedules the advance; later intro rows go through AniPanel(1).
			if(mIndex == 1)
			{
				mAniPanelFlag = true;
				gObjAniIntro.SetActive(true);
			}
			else
			{
				StartCoroutine(AniPanel(1));
			}
			
			yield break;
		}
		
		// An item row keeps the intro panel; every other row fades it out first.
		if(mStory_data.tag_type != (int)eSTORY_TAG_TYPE._14_SHOW_ITEM)
		{
			yield return StartCoroutine(fadeOut(gObjAniIntro));
			
			gObjAniIntro.SetActive(false);
		}
		
		if(mStory_data.tag_type == (int)eSTORY_TAG_TYPE._15_ANI_PANEL_OUTRO)
		{
			StartCoroutine(AniPanel(2));
			
			yield break;
		}
		
		yield return StartCoroutine(fadeOut(gObjAniOutro));
		
		gObjAniOutro.SetActive(false);
		
		if(mStory_data.tag_type == (int)eSTORY_TAG_TYPE._14_SHOW_ITEM)
		{
			Main.mBtnClickOff = true;
			tallaDexSingleTone<MagicItem>.Instance.OpenUseMagicItem(1);
			
			StartCoroutine(DelayPlayData(6.5f));
		}
		else
		{
			if(!string.Empty.Equals(mStory_data.background))
			{
				if(mBasicBackground) 
				{
					mBasicBackground = false;
				}
				else
				{
					uiLabelName.text = string.Empty;
					uiLabelTalk.text = string.Empty;
					
					defaultCharacterOff();
					
					playBlackBg(1);
					
					yield break;
				}
			}
			
			bindCharacterAndMent();
		}
	}
	
	/// <summary>
	/// Glitter sets mFadeInOut so leaving this line needs a black fade; every other effect runs as
	/// a coroutine. The effect starts before setCharacter, so a move has already set the
	/// character's first position when setCharacter runs.
	/// </summary>
	private void bindCharacterAndMent()
	{
		if(mStory_data.ani == (int)eSTORY_EFFECT_TYPE._1_GLITTER)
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
	/// Raising mAniPanelFlag first makes Update schedule the advance to the next row, counted from
	/// the start of the panel change. If the panel is already up, only its text image fades out,
	/// swaps and fades back in; otherwise the sprite is set and the whole panel fades in.
	/// </summary>
	private IEnumerator AniPanel(int type)
	{
		mAniPanelFlag = true;
		
		if(type == 1)
		{
			GameObject tempObj = gObjAniIntro.transform.Find ("img").gameObject;
			
			// Only the symbol row turns on the intro background's sprite animation.
			if(mIndex == (int)eStoryList._7_ANI_PANEL_SYMBOL)
			{
				gObjAniIntro.transform.Find ("bg").GetComponent<UI2DSpriteAnimation>().enabled = true;
			}
			
			if(gObjAniIntro.activeSelf)
			{
				yield return StartCoroutine(fadeOut(tempObj));
				
				tempObj.transform.Find ("txt").GetComponent<UISprite>().spriteName = createSymbolImgName(mStory_data.symbol_img);
				
				yield return StartCoroutine(fadeIn(tempObj));
			}
			else
			{
				tempObj.transform.Find ("txt").GetComponent<UISprite>().spriteName = createSymbolImgName(mStory_data.symbol_img);
				
				yield return StartCoroutine(fadeIn(gObjAniIntro));
				
				gObjAniIntro.SetActive(true);
			}
		}
		else if(type == 2)
		{
			// The outro panel's sprite sits on "img" itself, not on a "txt" child as in the intro
			// panel.
			GameObject tempObj = gObjAniOutro.transform.Find ("img").gameObject;
			
			if(gObjAniOutro.activeSelf)
			{
				yield return StartCoroutine(fadeOut(tempObj));
				
				tempObj.GetComponent<UISprite>().spriteName = createSymbolImgName(mStory_data.symbol_img);
				
				yield return StartCoroutine(fadeIn(tempObj));
			}
			else
			{
				tempObj.GetComponent<UISprite>().spriteName = createSymbolImgName(mStory_data.symbol_img);
				
				yield return StartCoroutine(fadeIn(gObjAniOutro));
				
				gObjAniOutro.SetActive(true);
			}
		}
	}
	
	/// <summary>
	/// Appends a lowercase language code to the image name: for "sym" under language "JP" the
	/// result is "sym_jp". Any language not listed falls back to "kr".
	/// </summary>
	private string createSymbolImgName(string imgName)
	{
		string tempLang = "kr";
		
		if("KR".Equals(Localization.language))
		{
			tempLang = "kr";
		}
		else if("JP".Equals(Localization.language))
		{
			tempLang = "jp";
		}
		else if("TW".Equals(Localization.language))
		{
			tempLang = "tw";
		}
		else if("CH".Equals(Localization.language))
		{
			tempLang = "ch";
		}
		
		string stImg = string.Format("{0}_{1}", imgName, tempLang);
		
		return stImg;
	}

	private IEnumerator DelayPlayData(float seconds)
	{
		yield return new WaitForSeconds(seconds);
		playNext();
	}
	
	/// <summary>
	/// Skill rows open the skill display; once it is open, only the diary row closes it, and any
	/// other skill row leaves it as it is.
	/// </summary>
	public void openSkillCut(DialogTable story_data)
	{
		if(story_data.skill_no >= 0)
		{
			if(!gObjSkills.activeSelf)
			{
				gObjSkills.SetActive(true);
			}
			else
			{
				if(mIndex == (int)eStoryList._104_PEORLOG_SAEBOM_DIARY)
				{
					gObjSkills.SetActive(false);
				}
			}
		}
	}
	
	public void PlayStoryMent(DialogTable story_data)
	{
		uiLabelName.text = story_data.name;
		uiLabelTalk.text = story_data.line_0;
	}
	
	private void defaultCharacterOff()
	{
		gObjSaebom.SetActive (false);
		gObjTaro.SetActive(false);
		
		for(int i=0; i<gObjMens.Length; i++)
		{
			gObjMens[i].SetActive (false);
		}
	}
	
	/// <summary>
	/// Both fades lock clicks for the tween's one second and then unlock, whatever lock was set
	/// before.
	/// </summary>
	private IEnumerator fadeIn(GameObject obj)
	{
		Main.mBtnClickOff = true;
		
		TweenAlpha.Begin(obj, 1.0f, 1.0f).from = 0.0f;
		
		yield return new WaitForSeconds(1.0f);
		
		Main.mBtnClickOff = false;
	}
	
	private IEnumerator fadeOut(GameObject obj)
	{
		Main.mBtnClickOff = true;
		
		TweenAlpha.Begin(obj, 1.0f, 0.0f).from = 1.0f;
		
		yield return new WaitForSeconds(1.0f);
		
		Main.mBtnClickOff = false;
	}
	
	private IEnumerator setEffect(DialogTable story_data)
	{
		// A negative effect value skips effects entirely. The move cases target the Saebom
		// positions when the character is Saebom and the shared positions otherwise.
		if(story_data.ani >= 0)
		{
			GameObject tempObj = findCharacter(story_data);
			
			switch(story_data.ani)
			{
			case (int)eSTORY_EFFECT_TYPE._0_NONE: 
				yield break;
				
			case (int)eSTORY_EFFECT_TYPE._1_GLITTER:
				yield break;
			
			case (int)eSTORY_EFFECT_TYPE._2_SCREEN_SHAKE:
				mCameraShake.PlayCameraShake();
				yield break;
			
			case (int)eSTORY_EFFECT_TYPE._3_ANI_PANEL:
				yield break;
				
			case (int)eSTORY_EFFECT_TYPE._4_FADE_IN:
				if(tempObj != null)
				{
					yield return StartCoroutine(fadeIn(tempObj));
				}
				yield break;
			
			case (int)eSTORY_EFFECT_TYPE._5_MOVE_LEFT:
				if(tempObj != null)
				{
					yield return StartCoroutine(CharacterMove(tempObj, Localization.Get("SAEBOM_CHILD", true).Equals(story_data.character) ? mSaebomVecLeft : mVecLeft));
				}
				yield break;
			
			case (int)eSTORY_EFFECT_TYPE._6_MOVE_RIGHT:
				if(tempObj != null)
				{
					yield return StartCoroutine(CharacterMove(tempObj, Localization.Get("SAEBOM_CHILD", true).Equals(story_data.character) ? mSaebomVecRight : mVecRight));
				}
				yield break;
			
			default:
				yield break;
			}
		}
	}
	
	private IEnumerator CharacterMove(GameObject charObj, Vector3 moveVec)
	{
		Main.mBtnClickOff = true;
		
		float time = 0;
		
		GameObject tempObj = charObj;
		
		// Taro's root object stays in place; its child named "Taro" is the one that moves.
		if("Taro".Equals(charObj.name))
		{
			tempObj = charObj.transform.Find("Taro").gameObject;
		}
		
		Vector3 nowVec = tempObj.transform.localPosition;
				
		while(true)
		{
			// Lerp factor grows 5 per second, so a move takes about 0.2 s. It ends when both x and
			// y reach the target, from either side.
			time += Time.deltaTime * 5;
			
			// Lerp clamps the factor at 1, so the position lands on the target and this check ends
			// the loop.
			if(Mathf.Approximately(tempObj.transform.localPosition.x, moveVec.x) && 
			   Mathf.Approximately(tempObj.transform.localPosition.y, moveVec.y))
			{
				time = 0;
				
				Main.mBtnClickOff = false;
				
				yield break;
			}
			
			tempObj.transform.localPosition = Vector3.Lerp(nowVec, moveVec, time);
			
			yield return new WaitForEndOfFrame();
		}
	}
	
	public void setCharacter(DialogTable story_data)
	{
		// All characters are hidden first, so at most one is visible per line.
		defaultCharacterOff ();
		
		GameObject tempObj = findCharacter(story_data);
		
		if(tempObj != null)
		{
			// For move effects the position is left to CharacterMove, which already started from
			// the current position.
			if(story_data.ani != (int)eSTORY_EFFECT_TYPE._5_MOVE_LEFT && 
			   story_data.ani != (int)eSTORY_EFFECT_TYPE._6_MOVE_RIGHT)
			{
				if(Localization.Get("SAEBOM_CHILD", true).Equals(story_data.character))
				{
					Vector3 tempVec = setSaebomChrPos(story_data.chrPos);
					tempObj.transform.localPosition = tempVec;
				}
				else
				{
					Vector3 tempVec = setChrPos(story_data.chrPos);
					
					if("Taro".Equals(tempObj.name))
					{
						tempObj.transform.Find("Taro").localPosition = tempVec;
					}
					else
					{
						tempObj.transform.localPosition = tempVec;	
					}
				}
			}
		}
		
		string faceName = story_data.face_0;
		
		if(tempObj != null)
		{
			if(!string.Empty.Equals(story_data.character))
			{
				if(Localization.Get("SAEBOM_CHILD", true).Equals(story_data.character))
				{
					
				}
				else if(Localization.Get("TEARIM", true).Equals(story_data.character) ||
				   Localization.Get("YEONGJO", true).Equals(story_data.character) ||
				   Localization.Get("UHA", true).Equals(story_data.character))
				{
					// The face name's second underscore-separated part picks the face: for a name
					// ending in "_1" the animated face object is shown, and for any other number
					// the static face shows the named sprite. A name with no underscore or a
					// non-numeric part throws here.
					int faceType = int.Parse(faceName.Split('_')[1]);
					
					if(faceType == 1)
					{
						tempObj.transform.Find("face").gameObject.SetActive(false);
						tempObj.transform.Find("face_ani").gameObject.SetActive(true);
					}
					else
					{
						tempObj.transform.Find("face").gameObject.SetActive(true);
						tempObj.transform.Find("face_ani").gameObject.SetActive(false);
						tempObj.transform.Find("face").GetComponent<UISprite>().spriteName = faceName;
					}
				}
				else if(Localization.Get("TARO", true).Equals(story_data.character))
				{
					// Taro's face is set on its child component, not on the root sprite.
					gObjTaro.transform.Find("Taro").GetComponent<Taro>().characterSetting(faceName, null);
				}
				else
				{
					tempObj.GetComponent<UISprite>().spriteName = faceName;
				}
			}
			
			tempObj.SetActive(true);
		}
	}
	
	/// <summary>
	/// Matches the row's character against localized names. An empty or unknown name yields null,
	/// so no character is placed or shown.
	/// </summary>
	private GameObject findCharacter(DialogTable story_data)
	{
		GameObject tempObj = null;
		
		if(!string.Empty.Equals(story_data.character))
		{
			if(Localization.Get("SAEBOM_CHILD", true).Equals(story_data.character))
			{
				tempObj = gObjSaebom;
			}
			else if(Localization.Get("TEARIM", true).Equals(story_data.character) ||
			   Localization.Get("YEONGJO", true).Equals(story_data.character) ||
			   Localization.Get("UHA", true).Equals(story_data.character))
			{
				tempObj = findMenObject(story_data.character);
			}
			else if(Localization.Get("TARO", true).Equals(story_data.character))
			{
				tempObj = gObjTaro;
			}
		}
		
		return tempObj;
	}
	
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
		
		return null;
	}
	
	/// <summary>
	/// A position value other than left, centre or right puts the character at the origin.
	/// </summary>
	private Vector3 setSaebomChrPos(int chrPos)
	{
		Vector3 tempVec = new Vector3(0,0,0);
		
		if((int)eCHR_POSITION.LEFT == chrPos)
		{
			tempVec = mSaebomVecLeft;
		}
		else if((int)eCHR_POSITION.CENTER == chrPos)
		{
			tempVec = mSaebomVecCenter;
		}
		else if((int)eCHR_POSITION.RIGHT == chrPos)
		{
			tempVec = mSaebomVecRight;
		}
		
		return tempVec;
	}
	
	private Vector3 setChrPos(int chrPos)
	{
		Vector3 tempVec = new Vector3(0,0,0);
		
		if((int)eCHR_POSITION.LEFT == chrPos)
		{
			tempVec = mVecLeft;
		}
		else if((int)eCHR_POSITION.CENTER == chrPos)
		{
			tempVec = mVecCenter;
		}
		else if((int)eCHR_POSITION.RIGHT == chrPos)
		{
			tempVec = mVecRight;
		}
		
		return tempVec;
	}

	public void playNext()
	{
		Main.mBtnClickOff = false;
		gObjBtnNext.SetActive(true);
		
		mIndex++;
		// The row is read with no bounds check, so the table must reach an end row before running
		// out.
		mStory_data = mList_story[mIndex];
		
		// An idx below 9 or tag 15 takes the coroutine path, idx 118 starts the outro behind a
		// black fade, and every other row goes to playData.
		if(mStory_data.idx < 9 || mStory_data.tag_type == 15){
			StartCoroutine(playDataCoroutine());
		} else if(mStory_data.idx == 118){
			mOutroAniFlag = true;
			playBlackBg(0);
		} else {
			playData ();
		}
	}
	
	public void soundPlay(DialogTable story_data)
	{
		if(!string.Empty.Equals(story_data.sound_effect))
		{
			MonoSingleton<Main>.Instance.playEffect(story_data.sound_effect);
		}
		
		if(!string.Empty.Equals(story_data.bgm))
		{
			MonoSingleton<Main>.Instance.playBgm(story_data.bgm);
		}
	}
	
	/// <summary>
	/// Increments the stored episode number and leaves for the home scene if the tutorial flag is
	/// set, or for the tutorial scene if not.
	/// </summary>
	public void storyEnd()
	{
		int episode_No = MonoSingleton<PlayerPrefsManager>.Instance.getPrefsInt (MonoSingleton<PlayerPrefsManager>.Instance.EPISODE_NO);
		
		episode_No++;
		
		MonoSingleton<PlayerPrefsManager>.Instance.setPrefsInt(MonoSingleton<PlayerPrefsManager>.Instance.EPISODE_NO, episode_No);
		Saebom.mMagicClothesFlag = false;
		
		Day7OfferwallAds.Instance.SendFirstTimeExperience("프롤로그");
		
		if(MonoSingleton<PlayerPrefsManager>.Instance.getPrefsBoolean(MonoSingleton<PlayerPrefsManager>.Instance.TUTORIAL))
		{
			MonoSingleton<Main>.Instance.onNextScene(Main.SCENELIST.scene_home, true, 0.5f);
		}
		else
		{
			MonoSingleton<Main>.Instance.onNextScene(Main.SCENELIST.scene_tutorial, true, 0.5f);
		}
	}
	
	/// <summary>
	/// Called twice per black fade. On the first call, at full black, it swaps the background,
	/// animation or outro panel as the flags ask and starts the reverse tween. On the second call
	/// it unlocks clicks, hides the panel, and either advances when mFadeInOut is set or shows the
	/// current row's line.
	/// </summary>
	public void animationEnd(GameObject obj)
	{
		if("BlackBgPanel".Equals(obj.name))
		{
			if(mBgAni)
			{
				mBgAni = false;
				
				if(mBackGroundChange)
				{
					mBackGroundChange = false;
					
					gObjBackGround.GetComponent<UI2DSprite>().sprite2D = MonoSingleton<Main>.Instance.findBackground(mStory_data.background);
				}
				
				if(mPrologueAniFlag)
				{
					mPrologueAniFlag = false;
					changemPrologueAni();
				}
				
				// A continue-background row drops any prologue animation left on screen.
				if(mStory_data.tag_type == (int)eSTORY_TAG_TYPE._12_CONTINUE_BG)
				{
					for(int i=0; i < gObjPrologueAnis.Length; i++)
					{
						gObjPrologueAnis[i].SetActive(false);
					}
				}
				
				if(mOutroAniFlag)
				{
					mOutroAniFlag = false;
					StartCoroutine(AniPanel(2));
				}
				
				TweenAlpha tAlpha = MonoSingleton<TweenScript>.Instance.setTweenAlpha(gObjBlackBg,0.1f,1,1,0);
				
				EventDelegate tDele = MonoSingleton<TweenScript>.Instance.setEventDelegate (gObjBlackBg, this, "animationEnd");
				EventDelegate.Add(tAlpha.onFinished, tDele);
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
