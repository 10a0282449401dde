using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// DateStart_Event.cs
/// 이 스크립트는 데이트 스토리씬(DateStart) 이벤트 제어를 관리하는 스크립트입니다.
/// </summary>
public class DateStart_Event : EventManager {

	public GameObject gObjBackGround;
	public GameObject gObjSaebom,gObjTaro,gObjTalkBox,gObjBlackBg,gObjBtnGroup,gObjGiveUp,gObjReady;//datestart에서 화면에 보이는 캐릭터들
	public GameObject[] gObjMens;
	public UILabel uiLabelTitle,uiLabelName,uiLabelTalk;
	 
	public CameraShake mCameraShake;
	/***엑셀에서 불러온 스토리를 담고 있는 배열***/
	private List<DialogTable> mList_story;

	/***다이얼로그를 컨트롤 하는 변수***/
	private DialogTable mStory_data;
	/// <summary>
	/// Starts at 1, so row 0 of the dialog list is never played.
	/// </summary>
	private int mIndex = 1;

	private bool 
		mBasicBackground = true,//최초 한번만 배경이미지 띄우기~
		mBgAni = false,mBackGroundChange = false;//배경이미지를 교체시킬때 체크하는 변수
	private Vector3
		mVecLeft = new Vector3(-160, -55, 0),
		mVecCenter = new Vector3(  0, -55, 0),
		mVecRight = new Vector3(160, -55, 0);

	/// <summary>
	/// Only episodes 4, 8 and 14 set a suitor. Any other episode keeps the previous value, -1 at
	/// first, and loads data with it.
	/// </summary>
	private int mMenNo = -1;//어떤 데이트를 하는지 판단하는 변수,-1일경우는 새로 화면에 들어오면 데이트를 할수있는 장소, 생성된 캐릭터중에 랜덤으로 뽑기 위해서이다.
	private List<int> mReTableIdx = new List<int>();
	private int mListStoryCount;
	private bool mMagicTestSuccessFailFlag;//마법아이템테스트일 경우 성공과 실패에 대한 체크 플래그
	private int mSuccessFailNo;
	public static int mEpisodeNo;



	void OnEnable(){
		mEpisodeNo = MonoSingleton<PlayerPrefsManager>.Instance.getPrefsInt(MonoSingleton<PlayerPrefsManager>.Instance.EPISODE_NO);
		string contents = string.Empty;
		switch (mEpisodeNo) {
		case 4:
			mMenNo = 0;
			contents = Localization.Get("TAERIM_ASK_OUT");
			break;
		case 8:
			mMenNo = 1;
			contents = Localization.Get("YEONGJO_ASK_OUT");
			break;
		case 14:
			mMenNo = 2;
			contents = Localization.Get("UHA_ASK_OUT");
			break;
		}
		uiLabelTitle.text = contents ;
		// Must run before Start reads the dialog list, since OnEnable comes before Start.
		MonoSingleton<DataPaser>.Instance.getDateStartData(mMenNo);
	}

	void Start(){
		/*** 캐릭터 스토리 데이터 배열 불러오기 ***/
		mList_story = MonoSingleton<DataInfo>.Instance.getDialogTableList();
		playData();
	}
	
	public override void OnClick(GameObject gui) {
		if(Main.mBtnClickOff){//버튼을 클릭못하게 한다.
			return;
		}
		if(!"next".Equals(gui.name)){
			MonoSingleton<Main>.Instance.playSingleffect("e_button");
		}
		
		/*
		* 버튼의 이름에 따라,To do~
		*/
		if("back".Equals(gui.name)){
			MonoSingleton<Main>.Instance.onClickBackBtn();
		}else if("next".Equals(gui.name)){//다음 버튼을 누르면 다음 스토리를 보여준다.
			playNext();
		}else if("style_check".Equals(gui.name)){//스타일 체크를 누르면 메인으로 이동하여 스타일을 체크한다.
			MonoSingleton<Main>.Instance.onFindScene(Main.SCENELIST.scene_home, true, 0.5f);
		}else if("give_up".Equals(gui.name)){//포기하기를 누르면 확인창을 보여주고 그렇다고 누르면 캐릭터 선택화면으로 다시 되돌아 간다.
			string lines = Localization.Get("GIVE_UP_LINES");
			tallaDexSingleTone<Popup>.Instance.OpenPopUP("notice", lines, giveUpCallBack, null, true);
		}else if("ready".Equals(gui.name)){//준비됐어를 누르면 데이트 스토리가 시작된다.
			// Replays from row 1 with a freshly loaded list. mBasicBackground is not reset, so a
			// background change on the replay fades to black.
			mIndex = 1;
			gObjTalkBox.SetActive(true);
			gObjBtnGroup.SetActive(false);
			mList_story = MonoSingleton<DataInfo>.Instance.getDialogTableList();
			playData();
		}
	}
	
	/// <summary>
	/// 포기하기를 선택후 예를 눌렀을때 캐릭터 선택화면으로 이동한다.
	/// </summary>
	/// <param name="bOK">If set to <c>true</c> b O.</param>
	/// <param name="caller">Caller.</param>
	void giveUpCallBack(bool bOK, System.Object caller) {
		if ( bOK ) {
			string mMagicTestYN = MonoSingleton<Strings>.Instance.sbBuilder().AppendFormat("{0}_{1}",MonoSingleton<PlayerPrefsManager>.Instance.MAGIC_TEST, mEpisodeNo).ToString();
			// Giving up marks this episode's magic test as done and clears the magic-outfit look,
			// so the heroine is dressed from shop items again.
			MonoSingleton<PlayerPrefsManager>.Instance.setPrefsBoolean(mMagicTestYN, true);
			mEpisodeNo = 0;
			Saebom.mMagicClothesFlag = false;//마법아이템테스트 플래그에 대한 체크
			MonoSingleton<Main>.Instance.onClickBackBtn();
		}
	}
	
	/// <summary>
	/// 배경이나 캐릭터가 바뀔때 화면을 블랙처리하기 위한 메소드이다.
	/// </summary>
	private void playBlackBg(int type){
		// Clicks stay blocked from the fade-in until the fade-out finishes in animationEnd.
		Main.mBtnClickOff = true;
		mBgAni = true;
		switch(type){
		case 1://배경이 바뀔때
			mBackGroundChange = true;
			break;
		case 2://캐릭터 표정이 바뀔때
			break;
		}
		
		gObjBlackBg.SetActive(true);
		// The fade to black calls animationEnd when it finishes. There the screen fades back in
		// and the character and line are bound.
		TweenAlpha tweenAlpha = MonoSingleton<TweenScript>.Instance.setTweenAlpha(gObjBlackBg, 0f, 1f, 0.0f, 1f);//화면을 블랙시킨다.
		EventDelegate evt = MonoSingleton<TweenScript>.Instance.setEventDelegate(gObjBlackBg, this, "animationEnd");
		EventDelegate.Add(tweenAlpha.onFinished, evt);
	}
	
	public void playData(){
		// There is no bounds check, so the table must contain an end row before it runs out.
		mStory_data = mList_story[mIndex];

		if(mStory_data.end == GameVariable.DATE_START_END_VALUE){//스토리 종료
			storyEnd();
			return;
		}
		soundPlay(mStory_data);

		if(!string.Empty.Equals(mStory_data.background)){
			if(mBasicBackground){//배경이미지는 한번만 띄우기로 한다.
				mBasicBackground = false;
				gObjBackGround.GetComponent<UI2DSprite>().sprite2D = MonoSingleton<Main>.Instance.findBackground(mStory_data.background);
			}else{//스토리가 두번째 넘어갈때부터는 배경이미지가 변경될때 화면을 블랙시키고 캐릭터를 꺼준다.
				defaultCharacterOff();
				playBlackBg(1);
				return;
			}
		}
		bindCharacterAndMent();
	}
	
	/// <summary>
	/// 캐릭터 온오프 설정과 멘트 설정을 한다.
	/// </summary>
	private void bindCharacterAndMent(){
		setCharacter(mStory_data);
		PlayStoryMent(mStory_data);
	}
	
	/// <summary>
	/// 다이얼로그를 출력한다.
	/// </summary>
	/// <param name="story_data">Story_data.</param>
	public void PlayStoryMent(DialogTable story_data) {
		uiLabelName.text = story_data.name;
		uiLabelTalk.text = story_data.line_0;
	}

	/// <summary>
	/// 기본적으로 캐릭터를 끄는 기능
	/// </summary>
	void defaultCharacterOff(){
		gObjSaebom.SetActive(false);
		gObjTaro.SetActive(false);
		for (int i=0; i<gObjMens.Length; i++) {
			gObjMens[i].SetActive(false);
		}
	}
	
	/// <summary>
	/// 캐릭터,대사창에 온오프 설정. 
	/// </summary>
	/// <param name="story_data">Story_data.</param>
	public void setCharacter(DialogTable story_data){
		
		//설정하기전 캐릭터을 모두 off한다.
		defaultCharacterOff();
		
		//캐릭터를 찾는다.
		GameObject character = findCharacter(story_data);
		Vector3 tempPos;
			
		if(character != null){
			// Position is left alone for the timer animation rows, so the animation keeps its own
			// placement.
			if(story_data.ani != GameVariable.CHARACTER_TIMER_ANI_ON 
			   && story_data.ani != GameVariable.CHARACTER_TIMER_ANI_OFF){//캐릭터 타임에러가 나는것을 방지하기 위한 코드
				tempPos = setChrPos(story_data);
				
				//캐릭터 위치 이동
				if("Taro".Equals(character.name)){
					// For Taro, the position goes to the inner "Taro" child, not the outer object.
					character.transform.Find("Taro").localPosition = tempPos;
				}else{
					character.transform.localPosition = tempPos;
				}
			}
		}
		
		string tempFaceName = story_data.face_0;
		if(character != null){
			if(!string.Empty.Equals(story_data.character)){
				if(Localization.Get("SAEBOM").Equals(story_data.character)){//새봄이와 스토리 진행이면 andriod의 새봄이와 동일하게 처리해준다.
					saebomLookChange(tempFaceName);	
				}else if(Localization.Get("TEARIM").Equals(story_data.character) || Localization.Get("YEONGJO").Equals(story_data.character) || Localization.Get("UHA").Equals(story_data.character)){
					// The expression is the second underscore-separated part of the face name. A
					// value of 1 shows the closed-eye animation in place of the static face.
					int expression = int.Parse(tempFaceName.Split('_')[1]);
					if(expression == 1){//눈을 감은 표정의 애니메이션은 특정 캐릭터에게 보여준다.(이럴경우 face 오브젝트를 끄고 face_ani 오브젝트를 키도록 한다.) 
						character.transform.Find("face").gameObject.SetActive(false);
						character.transform.Find("face_ani").gameObject.SetActive(true);
					}else{
						character.transform.Find("face").gameObject.SetActive(true);
						character.transform.Find("face_ani").gameObject.SetActive(false);
						character.transform.Find("face").GetComponent<UISprite>().spriteName = tempFaceName;
					}
				}else if(Localization.Get("JAEMIN").Equals(story_data.character) || Localization.Get("JAEHA").Equals(story_data.character)){
					if(Localization.Get("JAEMIN").Equals(story_data.character)){
						character.transform.Find("face").gameObject.SetActive(true);
						character.transform.Find("face_ani").gameObject.SetActive(false);
						character.transform.Find("face").GetComponent<UISprite>().spriteName = tempFaceName;
					}else if(Localization.Get("JAEHA").Equals(story_data.character)){
						int expression = int.Parse(tempFaceName.Split('_')[1]);
						if(expression == 1){
							character.transform.Find("face").gameObject.SetActive(false);
							character.transform.Find("face_ani").gameObject.SetActive(true);
						}else{
							character.transform.Find("face").gameObject.SetActive(true);
							character.transform.Find("face_ani").gameObject.SetActive(false);
							character.transform.Find("face").GetComponent<UISprite>().spriteName = tempFaceName;
						}	
					}
				}else if(Localization.Get("TARO").Equals(story_data.character)){
					taroLookChange(tempFaceName);
				}else{
					// Only reached if findCharacter returns some other object, which the shown
					// mapping never does.
					character.GetComponent<UISprite>().spriteName = tempFaceName;
				}
			}
			//캐릭터 온오프
			character.SetActive(true);
		}
	}
	
	/// <summary>
	/// 캐릭터 이름에 따라 매칭되는 게임오브젝트 반환
	/// </summary>
	/// <returns>The speak character.</returns>
	/// <param name="story_data">Story_data.</param>
	GameObject findCharacter(DialogTable story_data){
		GameObject character = null;
		if(!string.Empty.Equals(story_data.character)){
			if(Localization.Get("SAEBOM").Equals(story_data.character)){
				character = gObjSaebom;
			} else if(Localization.Get("TEARIM").Equals(story_data.character) ||
			   Localization.Get("YEONGJO").Equals(story_data.character) ||
			   Localization.Get("UHA").Equals(story_data.character) ||
			   Localization.Get("JAEMIN").Equals(story_data.character) ||
			   Localization.Get("JAEHA").Equals(story_data.character)){
				character = findMenObject(story_data.character);
			} else if(Localization.Get("TARO").Equals(story_data.character)){
				character = gObjTaro;
			}
		}
		return character;
	}
	
	/// <summary>
	/// 이 메소드는 상점에서 장착한 아이템에 따라 새봄이의 표정을 바꿔준다.
	/// </summary>
	/// <param name="faceName">Face name.</param>
	private void saebomLookChange(string faceName){
		// Reads each equipped slot and maps item numbers onto hair, clothes and accessory indices.
		// A later slot overrides an earlier one of the same kind. Items 21 to 23 are the package
		// set: hair 3, clothes 4 and accessory 3.
		int tHairNo = -1;
		string tClothes = null,tAccessory = null;
		int tClothesNo=-1,tClothesAccess=-1;
		for(int i=0; i<GameVariable.GIRL_ITEM_POSITION; i++){
			string tKey = MonoSingleton<Strings>.Instance.sbBuilder().AppendFormat("{0}_{1}", MonoSingleton<PlayerPrefsManager>.Instance.GIRL_ITEM_ON, i).ToString();
			int tItem = MonoSingleton<PlayerPrefsManager>.Instance.getPrefsInt(tKey);
			switch(tItem){
			case 1:
			case 4:
			case 7:
				if(tItem == 1){
					tHairNo = 0;
				}else if(tItem == 4){
					tHairNo = 1;
				}else if(tItem == 7){
					tHairNo = 2;
				}
				break;
			case 2:
			case 5:
			case 8:
				if(tItem == 2){
					tClothesNo = 1;
				}else if(tItem == 5){
					tClothesNo = 2;
				}else if(tItem == 8){
					tClothesNo = 3;
				}
				break;
			case 3:
			case 6:
			case 9:
				if(tItem == 3){
					tClothesAccess = 0;
				}else if(tItem == 6){
					tClothesAccess = 1;
				}else if(tItem == 9){
					tClothesAccess = 2;
				}
				break;
			case 21:
			case 22:
			case 23:
				if(tItem.Equals(21)){
					tHairNo = 3;
				}else if(tItem.Equals(22)){
					tClothesNo = 4;
				}else if(tItem.Equals(23)){
					tClothesAccess = 3;
				}
				break;
			}
		}
		
		if(tClothesNo >= 0){
			tClothes = MonoSingleton<ImgDatas>.Instance.GIRL_CLOTHES[tClothesNo];
		}else{
			tClothes = null;
		}
		
		if(tClothesAccess >= 0){
			tAccessory = MonoSingleton<ImgDatas>.Instance.GIRL_ACCESSORY[tClothesAccess];
		}else{
			tAccessory = null;
		}
		
		gObjSaebom.GetComponent<Saebom>().characterSetting(faceName, tHairNo, tClothes, tAccessory);
	}
	
	private void taroLookChange(string faceName){
		
		int taroClothesInt = MonoSingleton<PlayerPrefsManager>.Instance.getPrefsInt(MonoSingleton<PlayerPrefsManager>.Instance.TARO_ITEM_ON);
		
		string tClothes = null;
		if(taroClothesInt > 0){
			// A Taro item number of 1 or more picks from TARO_CLOTHES at index number - 1. A value
			// of 0 or less means no clothes.
			tClothes = MonoSingleton<ImgDatas>.Instance.TARO_CLOTHES[taroClothesInt-1];
		}
		
		gObjTaro.transform.Find("Taro").GetComponent<Taro>().characterSetting(faceName, tClothes);
		
	}
	
	private GameObject findMenObject(string characterName){
		if(Localization.Get("TEARIM").Equals(characterName)){
			return gObjMens[0];
		}else if(Localization.Get("YEONGJO").Equals(characterName)){
			return gObjMens[1];
		}else if(Localization.Get("UHA").Equals(characterName)){
			return gObjMens[2];
		}else if(Localization.Get("JAEMIN").Equals(characterName) || Localization.Get("JAEHA").Equals(characterName)){
			return gObjMens[3];
		}else {
			return null;
		}
	}
	
	/// <summary>
	/// 캐릭터의 위치 설정
	/// </summary>
	private Vector3 setChrPos(DialogTable story_data){
		Vector3 chrPos = new Vector3(0, 0, 0);
		if(!string.Empty.Equals(story_data.character)){
			if(Localization.Get("SAEBOM").Equals(story_data.character) ||
			   Localization.Get("TARO").Equals(story_data.character) ||
			   Localization.Get("TEARIM").Equals(story_data.character) ||
			   Localization.Get("YEONGJO").Equals(story_data.character) ||
			   Localization.Get("UHA").Equals(story_data.character) ||
			   Localization.Get("JAEMIN").Equals(story_data.character) ||
			   Localization.Get("JAEHA").Equals(story_data.character)){
				// A chrPos outside 0 to 2, or an unlisted name, gives the origin.
				if(story_data.chrPos == 0){
					chrPos = mVecLeft;
				}else if(story_data.chrPos == 1){
					chrPos = mVecCenter;
				}else if(story_data.chrPos == 2){
					chrPos = mVecRight;
				}
			}
		}
		return chrPos;
	}
	
	/// <summary>
	/// 다음 대사로 가기
	/// </summary>
	public void playNext(){
		// Clicks are re-enabled before the next row is processed, and playBlackBg blocks them
		// again if that row fades.
		Main.mBtnClickOff = false;
		mIndex++;
		
		playData();
	}
	
	public void soundPlay(DialogTable story_data){
		if(!string.Empty.Equals(story_data.sound_effect)){
			MonoSingleton<Main>.Instance.playEffect(story_data.sound_effect);
		}
		
		if(!string.Empty.Equals(story_data.bgm)){
			MonoSingleton<Main>.Instance.playBgm(story_data.bgm);
		}
	}
	
	/// <summary>
	/// 데이트 스토리 종료
	/// </summary>
	public void storyEnd(){
		// Marks the date as started and records this episode's start story as seen before
		// returning home.
		Home_Event.mDateStartFlag = true;
		string mStoryEndYN = MonoSingleton<Strings>.Instance.sbBuilder().AppendFormat("{0}_{1}",MonoSingleton<PlayerPrefsManager>.Instance.DATE_START, mEpisodeNo).ToString();
		MonoSingleton<PlayerPrefsManager>.Instance.setPrefsBoolean(mStoryEndYN, true);
		MonoSingleton<Main>.Instance.onFindScene(Main.SCENELIST.scene_home, true, 0.5f);
	}
	
	/// <summary>
	/// 블랙배경이 사라졌을 시 알려주는 콜백
	/// </summary>
	/// <param name="obj">Object.</param>
	public void animationEnd(GameObject obj){
		// The same callback serves both fades, and mBgAni tells them apart. While it is true, the
		// fade to black has just ended: swap the background if needed, then fade back in. When it
		// is false, the fade-in has ended.
		if("BlackBgPanel".Equals(obj.name)){
			if(mBgAni){
				mBgAni = false;
				if(mBackGroundChange){//배경이 바뀌는 경우
					mBackGroundChange = false;
					gObjBackGround.GetComponent<UI2DSprite>().sprite2D = MonoSingleton<Main>.Instance.findBackground(mStory_data.background);
				}
	
				TweenAlpha tweenAlpha = MonoSingleton<TweenScript>.Instance.setTweenAlpha(gObjBlackBg, 0.1f, 1f, 1.0f, 0f);
				EventDelegate evt = MonoSingleton<TweenScript>.Instance.setEventDelegate(gObjBlackBg, this, "animationEnd");
				EventDelegate.Add(tweenAlpha.onFinished, evt);
			}else{
				Main.mBtnClickOff = false;
				gObjBlackBg.SetActive(false);

				bindCharacterAndMent();
			}
		}
	}
}
