/*
 * Acts as the app-wide controller. On wake it sets the frame rate, requests server time and picks
 * a localization. Every scene change goes through one path: onNextScene or onFindScene only record
 * mCur_scene, and Update notices the change and runs StartLoadFade, which pushes the old additive
 * scene on a back stack, unloads it and loads the new one under a fade. The back key is resolved
 * in Update against open popups, special modes and that stack. It also grants currency after
 * purchases and reward events, keeps a server clock ticking locally, and finds sprites and audio
 * clips by name in asset bundles kept in two hashtables.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;
using System;

public class Main : MonoSingleton<Main> {
	public static System.Random random = new System.Random();

	/// <summary>
	/// Server time text taken from the server reply; serverTimeClock advances it by one second
	/// every second.
	/// </summary>
	public static string serverTime = string.Empty;
	/// <summary>
	/// Guards against starting a second server-time request; because it is static it outlives any
	/// one Main instance, and a pause clears it so that resuming asks again.
	/// </summary>
	public static bool serverTimeFlag = false;

	public Popup popup;
	public GameObject gObjBlack;
	public GameObject titleBar;
	/// <summary>
	/// The click ripple is placed with this camera in Update.
	/// </summary>
	public Camera	mMainCamera;//마우스 클릭 좌표 찾기용 카메라
	public GameObject gObjClickParticle;//클릭했을때의 리플보여주는 오브젝트
	/// <summary>
	/// Set by onClickBackBtn so an on-screen back button takes the same path as the Escape key on
	/// the next Update.
	/// </summary>
	public bool mBackPressed;
	/// <summary>
	/// While true, Update ignores clicks and the back key and also skips its scene-change check;
	/// scene loads and fade sequences set it.
	/// </summary>
	public static bool mBtnClickOff = false;
	/// <summary>
	/// Tells the next StartLoadFade that the change came from popping the back stack, so the scene
	/// being left is not pushed again; StartLoadFade clears it.
	/// </summary>
	bool mPopFlag = false;

	/// <summary>
	/// Optional heart panels that are refreshed after the currency changes; callers check them for
	/// null before use.
	/// </summary>
	public BuyHeart_Event	buyHeartEvent;
	public HeartEvent_Event heartEventEvent;

	bool mIsPakageTranBtn = false;
	public bool isPakageTranBtn {
		set
		{
			mIsPakageTranBtn = value;
		}
		get
		{
			return mIsPakageTranBtn;
		}
	}

	//Scene 관련한 값들
	public enum SCENELIST{
		/// <summary>
		/// Each member's name is also the Unity scene name used by LoadSceneAsync and compared with
		/// the object tagged SCENE, so a renamed member needs a renamed scene.
		/// </summary>
		none,
		scene_intro,
		scene_check_permission,
		scene_intro_main,
		scene_load_asset,
		scene_home,
		scene_story_map,
		scene_date_start,
		scene_date_map,
		scene_diary,
		scene_charm,
		scene_story,
		scene_date_story,
		scene_ending,
		scene_prologue,
		scene_magic_test,
		scene_tutorial
	}

	/// <summary>
	/// mCur_scene is the requested scene and mOld_scene the last one Update acted on; any
	/// difference between them starts a load.
	/// </summary>
	public SCENELIST mOld_scene = SCENELIST.none;
	public SCENELIST mCur_scene = SCENELIST.none;
	/// <summary>
	/// Fade flag of the latest request, handed to StartLoadFade.
	/// </summary>
	bool mSceneFade = false;
	//scene 체크용
	Stack<Dictionary<SCENELIST, bool>> mSceneStack = new Stack<Dictionary<SCENELIST, bool>>();
	//Scene 관련한 값들 끝

	//VideoAds 설정
	public System.Action OnGoldTextChange = null;

	/// <summary>
	/// Invoked by PurchaseProcess for the two package product ids.
	/// </summary>
	public System.Action OnBuyPakage = null;
	public System.Action OnBuyPakage2 = null;
	//VideoAds 설정 끝

	//App 시작시 AssetBundle
	public Hashtable mAssetBundleTable = new Hashtable();
	/// <summary>
	/// Maps a type key (illust, background, minicut, sound, share) to a string array of asset
	/// names; mAssetBundleTable maps the same keys to the AssetBundle those names load from.
	/// </summary>
	public Hashtable mAssetBundleNameTable = new Hashtable();

	//Sound Effect
	public string mBgmName = string.Empty;
	/// <summary>
	/// Last effect started by playEffect, stopped before the next one plays.
	/// </summary>
	public string mEffectName = string.Empty;

	//Fade In,Out
	public delegate IEnumerator FadeInOut(GameObject obj);
	/// <summary>
	/// Assigned in Start; each takes a target object, or null for the full-screen black overlay.
	/// </summary>
	public FadeInOut onFadeIn{get;set;}
	public FadeInOut onFadeOut{get;set;}
	/// <summary>
	/// Length of every fade; a request may lengthen it, and it goes back to 0.5 after a faded load
	/// or a back press.
	/// </summary>
	float mFadeDuration = 0.5f;

	/// <summary>
	/// Passed to the ad library in Start; Awake may change it first.
	/// </summary>
	SystemLanguage mSystemLanguage = SystemLanguage.ChineseTraditional;

	void Awake(){
		// The screen is kept awake, vsync is turned off and the frame rate capped at 60.
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		QualitySettings.vSyncCount = 0;
		Application.targetFrameRate = 60;

		if (serverTimeFlag == false) {
			serverTimeFlag = true;
			StartCoroutine (MonoSingleton<WWWNetwork>.Instance.getServerTime (bindServerTime));
		}

		// TW is the default; only ChineseSimplified switches to CH, and every other system
		// language, matched or not, keeps TW.
		Localization.language = "TW";

		if (Application.systemLanguage.Equals(SystemLanguage.Korean)){

			Localization.language = "TW";
			mSystemLanguage = SystemLanguage.ChineseTraditional;
		}else if (Application.systemLanguage.Equals(SystemLanguage.Japanese)){

			Localization.language = "TW";
			mSystemLanguage = SystemLanguage.ChineseTraditional;
		}else if (Application.systemLanguage.Equals(SystemLanguage.ChineseTraditional) ||
			Application.systemLanguage.Equals(SystemLanguage.Chinese)){

			Localization.language = "TW";
			mSystemLanguage = SystemLanguage.ChineseTraditional;
		}else if(Application.systemLanguage.Equals(SystemLanguage.ChineseSimplified)){

			Localization.language = "CH";
			mSystemLanguage = SystemLanguage.ChineseSimplified;
		}

		// Applies the language chosen above.
		Localization.Reload();
	}


	// Use this for initialization
	void Start () {
		// Uses the language picked in Awake, which runs before Start.
		Day7ADLib.Instance.Init( Day7ADLib.Brand._ALSAVIO, Day7ADLib.Orientation.Portrait, new Vector2(720, 1280), mSystemLanguage);

		// The fade delegates must exist before any faded transition, because titleBarOnOff and
		// StartLoadFade call them.
		onFadeIn = fadeIn;
		onFadeOut = fadeOut;
		titleBar.SetActive(false);

		// Only records the scene; the first Update sees it differ from none and loads the intro.
		onNextScene(SCENELIST.scene_intro, true, 0.5f);
	}

	/// <summary>
	/// Stops the one-second tick on pause and clears the flag, so on resume a fresh server time is
	/// requested instead of continuing the old count.
	/// </summary>
	void OnApplicationPause(bool pause) {
		if (pause) {
			serverTimeFlag = false;
			CancelInvoke ("serverTimeClock");
		} else {
			if (serverTimeFlag == false) {
				serverTimeFlag = true;
				StartCoroutine (MonoSingleton<WWWNetwork>.Instance.getServerTime (bindServerTime));
			}
		}
	}

	// Update is called once per frame
	void Update () {
		if (mBtnClickOff) {
			return;
		}

		// Each left-button release spawns the click particle at the world point under the pointer.
		if (Input.GetMouseButtonUp (0)) {
			Vector3 temp = mMainCamera.ScreenToWorldPoint (Input.mousePosition);

			GameObject tempEff = (GameObject)Instantiate (gObjClickParticle);
			tempEff.transform.localPosition = temp;
		}

		// Back key order: an open post window in Home, then the top popup, then exit on the intro
		// main scene, then the give-up prompts for a magic test or a date, and last a pop of the
		// scene stack.
		if (Input.GetKeyDown (KeyCode.Escape) || mBackPressed) {
			mBackPressed = false;

			if(tallaDexSingleTone<Home_Event>.Instance != null && tallaDexSingleTone<Home_Event>.Instance.twitterWindow.transform.GetChild(0).gameObject.activeSelf){
				tallaDexSingleTone<Home_Event>.Instance.twitterWindow.GetComponent<TwitterToItemBuy>().HidePostWindow();
			}else{
				if (popup.popupStack.Count > 0) {//진행중인 팝업이 있으면 닫고,
					Debug.LogWarning("PopUp BackPress");
					popup.ClosPopUP (false);
					return;
				}

				if(mCur_scene == SCENELIST.scene_intro_main)
				{
					// On the intro main scene the exit ad is shown unless the ad-free flag is set,
					// in which case the app quits at once.
					if(!MonoSingleton<PlayerPrefsManager>.Instance.getPrefsBoolean(MonoSingleton<PlayerPrefsManager>.Instance.AD_NOT_SHOW))
					{
						Day7ADLib.Instance.ShowADEnd();
					}
					else
					{
						Application.Quit();
					}
				}
				//수수께끼 응답시퀀스 일때는--
				else if(MagicTest_Event.mMagicTestFlag)
				{
					//Magic 강제 종료
					string tempMsg = Localization.Get("GIVE_UP_LEAVE_LINES", true);
					tallaDexSingleTone<Popup>.Instance.OpenPopUP("notice", tempMsg, magicTestPopupCallBack, null, true);
				}
				else if(Home_Event.mDateStartFlag && mCur_scene==SCENELIST.scene_date_map)
				{
					// During a date on the date map, back unwinds the stack to home.
					MonoSingleton<Main>.Instance.onFindScene(Main.SCENELIST.scene_home, true, 0.5f);
				}
				else if(Home_Event.mDateStartFlag && mCur_scene!=SCENELIST.scene_date_story)
				{
					//데이트 강제 종료
					tallaDexSingleTone<Popup>.Instance.OpenPopUP("notice", Localization.Get("REALLY_GIVE_UP_ASK", true), tallaDexSingleTone<Home_Event>.Instance.dateXCallBack, null, true);
				}
				else if (mSceneStack.Count > 0)	//진행중인 팝업이 다 닫혔을때 화면 전환 스텍이 있으면
				{			
					// The coroutine runs to its first yield inside this call, so the scene check
					// further down in this same Update starts the load even though mBtnClickOff is
					// now set.
					StartCoroutine (onBackPressed ());
				}
			}

		}

		// Scene changes are applied here, so if several requests come in one frame only the last
		// scene is loaded; mOld_scene is updated at once so the load starts only once.
		if (mOld_scene != mCur_scene) {
			StartCoroutine(StartLoadFade(mCur_scene, mOld_scene, mSceneFade));
			mOld_scene = mCur_scene;
		}
	}

	void OnEnable()
	{
		// Paired with OnDisable so handlers are attached only while the object is enabled.
		Day7InappManager.PurchaseSucceedEvent += OnPurchaseSucceed;
		Day7OfferwallAds.Event_OfferwallSuccess += OfferwallSuccess;
	}

	void OnDisable()
	{
		Day7InappManager.PurchaseSucceedEvent -= OnPurchaseSucceed;
		Day7OfferwallAds.Event_OfferwallSuccess -= OfferwallSuccess;
	}

	/// <summary>
	/// Passes the offerwall points to setPrefsGold, refreshes the gold display and both heart
	/// panels, then shows a notice.
	/// </summary>
	void OfferwallSuccess(int _point)
	{
		MonoSingleton<PlayerPrefsManager>.Instance.setPrefsGold (_point);
		MonoSingleton<Main>.Instance.titleBar.GetComponent<TitleView>().viewGoldUI();

		if(!object.Equals(MonoSingleton<Main>.Instance.buyHeartEvent , null)){
			MonoSingleton<Main>.Instance.buyHeartEvent.setHeart();
		}
		if(!object.Equals(MonoSingleton<Main>.Instance.heartEventEvent , null)){
			MonoSingleton<Main>.Instance.heartEventEvent.setHeart();
		}

		// The localized text is wrapped in a color tag and then formatted again, so a {0}
		// placeholder inside the GET_HEART text receives the amount.
		string stringFormat = string.Format("[1a2e45]{0}[-]", Localization.Get("GET_HEART", true));
		string msg = string.Format(stringFormat, _point);

		tallaDexSingleTone<Popup>.Instance.OpenPopUP("notice", msg, null, null, false);
	}

	void VideoAdsComplate()
	{
		// Grants a fixed 300 and follows the same refresh and notice steps as OfferwallSuccess.
		MonoSingleton<PlayerPrefsManager>.Instance.setPrefsGold (300);
		MonoSingleton<Main>.Instance.titleBar.GetComponent<TitleView>().viewGoldUI();

		if(!object.Equals(MonoSingleton<Main>.Instance.buyHeartEvent , null)){
			MonoSingleton<Main>.Instance.buyHeartEvent.setHeart();
		}
		if(!object.Equals(MonoSingleton<Main>.Instance.heartEventEvent , null)){
			MonoSingleton<Main>.Instance.heartEventEvent.setHeart();
		}

		string stringFormat = string.Format("[1a2e45]{0}[-]", Localization.Get("GET_HEART", true));
		string msg = string.Format(stringFormat, 300);

		tallaDexSingleTone<Popup>.Instance.OpenPopUP("notice", msg, null, null, false);
	}

	//트위터 보상 0427
	void EventSucceed_Twitter()
	{
		// The key joins GOLD_EVENT with the reward type number, and the stored boolean lets the
		// reward be granted only once; later calls show GET_HEART_FAIL instead.
		string keyName = Strings.Instance.sbBuilder().AppendFormat("{0}_{1}", PlayerPrefsManager.Instance.GOLD_EVENT, (int)Day7RewardManager.REWARD_TYPE.TWITTER).ToString();
		if(!MonoSingleton<PlayerPrefsManager>.Instance.getPrefsBoolean (keyName)){
			MonoSingleton<PlayerPrefsManager>.Instance.setPrefsGold (300);
			MonoSingleton<Main>.Instance.titleBar.GetComponent<TitleView>().viewGoldUI();

			MonoSingleton<PlayerPrefsManager>.Instance.setPrefsBoolean(keyName, true);
			heartEventEvent.checkBtn ();
			heartEventEvent.setHeart();

			if(!object.Equals(MonoSingleton<Main>.Instance.buyHeartEvent , null)){
				MonoSingleton<Main>.Instance.buyHeartEvent.setHeart();
			}
			if(!object.Equals(MonoSingleton<Main>.Instance.heartEventEvent , null)){
				MonoSingleton<Main>.Instance.heartEventEvent.setHeart();
			}
			string stringFormat = string.Format("[1a2e45]{0}[-]", Localization.Get("GET_HEART", true));
			string msg = string.Format(stringFormat, 300);

			tallaDexSingleTone<Popup>.Instance.OpenPopUP("notice", msg, null, null, false);
		}else{
			string stringFormat = string.Format("[1a2e45]{0}[-]", Localization.Get("GET_HEART_FAIL", true));
			tallaDexSingleTone<Popup>.Instance.OpenPopUP("notice", stringFormat, null, null, false);
		}
	}

	//Startup 시작
	void initAdComplete(bool flag)
	{
		onNextScene(SCENELIST.scene_intro, true, 0.5f);
	}
	//Startup 끝

	//점자 획득 이벤트 함수 추가 0807
	void OnPurchaseSucceed(Day7InappManager.Product product)
	{
		// Handling moves to a coroutine so it runs at the end of the frame in which the purchase
		// event fired.
		StartCoroutine(PurchaseProcess(product));
	}

	IEnumerator PurchaseProcess(Day7InappManager.Product product)
	{			
		yield return new WaitForEndOfFrame();
		// Package products notify their own listeners. Every other product notifies
		// OnGoldTextChange, and the heart product also sets the ad-free flag and tells the ad
		// library.
		if (string.Equals("g_magic_package_9900", product.product_id))
		{
			if(OnBuyPakage != null)
				OnBuyPakage();
		}
		else if (string.Equals("g_magic_package_5500", product.product_id))
		{
			if(OnBuyPakage2 != null)
				OnBuyPakage2();
		}
		else
		{
			if (string.Equals("g_heart_9900", product.product_id))
			{
				if(MonoSingleton<PlayerPrefsManager>.Instance.getPrefsBoolean (MonoSingleton<PlayerPrefsManager>.Instance.AD_NOT_SHOW) == false)
				{
					MonoSingleton<PlayerPrefsManager>.Instance.setPrefsBoolean (MonoSingleton<PlayerPrefsManager>.Instance.AD_NOT_SHOW, true);
				}
				Day7ADLib.Instance.SetAdFree();
			}

			if(OnGoldTextChange != null)
				OnGoldTextChange();
		}

		// Every product, packages included, then receives its product_give_cash, and the purchase
		// is reported.
		GiveHeart(product.product_give_cash);	//인-앱 구매시 지급 재화

		Day7OfferwallAds.Instance.SendBuy(null, product.product_id, product.product_id, product.product_cost);
	}

	void GiveHeart(int _value){
		// Unlike the reward handlers, only buyHeartEvent is refreshed here.
		MonoSingleton<PlayerPrefsManager>.Instance.setPrefsGold (_value);
		titleBar.GetComponent<TitleView>().viewGoldUI();

		if(!object.Equals(MonoSingleton<Main>.Instance.buyHeartEvent , null)){
			MonoSingleton<Main>.Instance.buyHeartEvent.setHeart();
		}
	}

	//페이스북 보상
	void EventSucceed_FaceBook(string response)
	{
		UnityEngine.Debug.LogError ("[B21Plugin] 페이스북 보상");
		// Same once-only key scheme as the Twitter reward, under the FACEBOOK type.
		string keyName = Strings.Instance.sbBuilder().AppendFormat("{0}_{1}", PlayerPrefsManager.Instance.GOLD_EVENT, (int)Day7RewardManager.REWARD_TYPE.FACEBOOK).ToString();
		if(!MonoSingleton<PlayerPrefsManager>.Instance.getPrefsBoolean (keyName)){
			MonoSingleton<PlayerPrefsManager>.Instance.setPrefsGold (300);
			MonoSingleton<Main>.Instance.titleBar.GetComponent<TitleView>().viewGoldUI();

			MonoSingleton<PlayerPrefsManager>.Instance.setPrefsBoolean(keyName, true);
			heartEventEvent.checkBtn ();
			heartEventEvent.setHeart();
		}
	}

	//트위터 보상
	void EventSucceed_Twitter(string response)
	{
		UnityEngine.Debug.LogError ("[B21Plugin] 트위터 보상");
		// Uses the same TWITTER key as the parameterless overload, so a reward from either one
		// blocks the other.
		string keyName = Strings.Instance.sbBuilder().AppendFormat("{0}_{1}", PlayerPrefsManager.Instance.GOLD_EVENT, (int)Day7RewardManager.REWARD_TYPE.TWITTER).ToString();
		if(!MonoSingleton<PlayerPrefsManager>.Instance.getPrefsBoolean (keyName)){
			MonoSingleton<PlayerPrefsManager>.Instance.setPrefsGold (300);
			MonoSingleton<Main>.Instance.titleBar.GetComponent<TitleView>().viewGoldUI();

			MonoSingleton<PlayerPrefsManager>.Instance.setPrefsBoolean(keyName, true);
			heartEventEvent.checkBtn ();
			heartEventEvent.setHeart();
		}
	}
	//점자 획득 이벤트 함수 추가 0807 끝

	//리워드 비디오 관련 0331
	void Event_VideoAdFinished()
	{
		// Only acts while a DateStory_Event instance exists.
		if(tallaDexSingleTone<DateStory_Event>.Instance != null)
		{
			tallaDexSingleTone<DateStory_Event>.Instance.chargeSkinShipCount();
		}
	}
	//리워드 비디오 관련 0331 끝

	public void dateEndCallBack(bool bOK, object caller)
	{
		// On confirm, unwinds the back stack to home.
		if (bOK) {
			//Home으로
			MonoSingleton<Main>.Instance.onFindScene(Main.SCENELIST.scene_home, true, 0.5f);

		}
	}	

	void magicTestPopupCallBack(bool bOK, object caller)
	{
		if(bOK)
		{
			// On confirm, marks this episode's test done under MAGIC_TEST_episode and clears the
			// static test state before leaving.
			string mapKeyName = Strings.Instance.sbBuilder().AppendFormat("{0}_{1}",PlayerPrefsManager.Instance.MAGIC_TEST, MagicTest_Event.mEpisodeNo).ToString();
			MonoSingleton<PlayerPrefsManager>.Instance.setPrefsBoolean(mapKeyName, true);

			MagicTest_Event.mMagicTestFlag = false;
			MagicTest_Event.mEpisodeNo = 0;

			if(mCur_scene == SCENELIST.scene_magic_test)
			{
				// Takes effect on the next Update, which now runs the back-key branches with the
				// test flag cleared.
				onClickBackBtn();
			}
			else
			{
				// Outside the test scene, Home is refreshed behind a black fade instead.
				StartCoroutine(magicTestEnd());
			}
		}
	}

	IEnumerator magicTestEnd()
	{		
		// Input is blocked while the screen fades to black, Home is refreshed, and the screen
		// fades back.
		mBtnClickOff = true;
		yield return StartCoroutine (onFadeIn (null));
		if(tallaDexSingleTone<Home_Event>.Instance != null)
		{	
			tallaDexSingleTone<Home_Event>.Instance.magicTestEndBtnRefresh();
		}
		yield return StartCoroutine (onFadeOut (null));
		mBtnClickOff = false;
	}

	public void onClickBackBtn(){
		mBackPressed = true;
	}

	/// <summary>
	/// Pops entries until one holds the target scene, pops that one too and loads it, dropping
	/// every entry above it. For example, with diary on top of home and home as the target, diary
	/// is dropped and home is popped and loaded. If the target is not on the stack, the stack ends
	/// empty and no change is made.
	/// </summary>
	public void onFindScene(SCENELIST cur_scene, bool fadeFlag, float duration = 0.5f)			//스텍에 들어간 화면을 검색해서 화면으로 이동
	{
		while (mSceneStack.Count > 0) {
			Dictionary<SCENELIST, bool> mSceneTemp = mSceneStack.Peek();

			if(mSceneTemp.ContainsKey(cur_scene)){
				// Keeps StartLoadFade from pushing the scene being left, since the user is moving
				// back.
				mPopFlag = true;
				mSceneStack.Pop ();
				// The caller's duration is used only if it is longer than the current one: with
				// 0.5 current, a request of 1.0 gives 1.0 and a request of 0.3 gives 0.5.
				if(mFadeDuration < duration)
					onNextScene (cur_scene, fadeFlag, duration);
				else
					onNextScene (cur_scene, fadeFlag, 0.5f);

				return;
			}else{
				mSceneStack.Pop ();
			}
		}
	}

	/// <summary>
	/// Starts the title bar transition at once but only records the scene, fade flag and duration;
	/// Update does the load. Asking for the scene that is already current changes only the title
	/// bar.
	/// </summary>
	public void onNextScene(SCENELIST cur_scene, bool fadeFlag, float duration = 0.5f){
		StartCoroutine(titleBarOnOff(cur_scene, fadeFlag));
		mCur_scene = cur_scene;
		mSceneFade = fadeFlag;
		mFadeDuration = duration;
	}

	IEnumerator onBackPressed() {
		mBtnClickOff = true;

		// Each stack entry holds exactly one scene, with its fade flag as the value, so the loop
		// reads the first pair and stops.
		Dictionary<SCENELIST, bool> mSceneTemp = mSceneStack.Pop ();
		foreach (KeyValuePair<SCENELIST, bool> item in mSceneTemp) {
			onNextScene (item.Key, item.Value, 0.5f);
			break;
		}

		mPopFlag = true;
		// Waits out the fade before resetting its length to the default.
		yield return new WaitForSeconds (mFadeDuration);
		mFadeDuration = 0.5f;
	}

	public void gameEnd(bool bOK, object caller)
	{
		if (bOK)
			Application.Quit();
	}

	//TitleBar 온오프 6
	IEnumerator titleBarOnOff(SCENELIST cur_scene, bool fadeFlag) {
		// Intro scenes hide the bar at once. Home, diary and charm fade it out if it is showing,
		// then fade it in and show it. Every other scene fades it out and hides it.
		switch (cur_scene) {
			case SCENELIST.scene_intro:
			case SCENELIST.scene_intro_main:{
				titleBar.SetActive (false);
				break;
			}

			case SCENELIST.scene_home:
			case SCENELIST.scene_diary:
			case SCENELIST.scene_charm:{
				if (fadeFlag) {
					if (titleBar.activeSelf) {
						yield return StartCoroutine (onFadeOut (titleBar));
					}
					yield return StartCoroutine (onFadeIn (titleBar));
				}
				titleBar.SetActive (true);
				break;
			}

			default:{
				if (fadeFlag) {
					yield return StartCoroutine (onFadeOut (titleBar));
				}
				titleBar.SetActive (false);
				break;
			}
		}
	}

	//TitleBar 온오프 5
	public IEnumerator titleBarOnOff(bool onOffFlag) {
		// Fades the bar in or out and then sets it active to match.
		if (onOffFlag) {
			yield return StartCoroutine (onFadeIn (titleBar));
			titleBar.SetActive (true);
		} else {
			yield return StartCoroutine (onFadeOut (titleBar));
			titleBar.SetActive (false);
		}
	}

	IEnumerator fadeIn(GameObject obj) {

		GameObject tempObj = null;
		// With null, the full-screen black object is turned on and used; otherwise the given
		// object is tweened.
		if (obj != null) {
			tempObj = obj;
		} else {
			tempObj = gObjBlack;
			tempObj.SetActive (true);
		}

		// Alpha goes from 0 to 1 over mFadeDuration, and the wait lets callers yield until the
		// fade ends.
		TweenAlpha ta = TweenAlpha.Begin (tempObj, mFadeDuration, 1.0f, 0.0f);
		ta.from = 0.0f;

		yield return new WaitForSeconds (mFadeDuration);
	}

	IEnumerator fadeOut(GameObject obj) {
		GameObject tempObj = null;
		if (obj != null) {
			tempObj = obj;
		} else {
			tempObj = gObjBlack;
		}

		// Alpha goes from 1 to 0, and afterwards only the black overlay is turned off; a given
		// object stays active.
		TweenAlpha ta = TweenAlpha.Begin (tempObj, mFadeDuration, 0.0f, 0.0f);
		ta.from = 1.0f;

		yield return new WaitForSeconds (mFadeDuration);

		if (obj == null) {
			tempObj.SetActive (false);
		}
	}

	bool checkStackAdd(SCENELIST cur_scene){
		// These scenes are transient and never become back targets, so back never returns to the
		// intro, prologue, ending, magic test, loading, tutorial or date start scenes.
		if (cur_scene == SCENELIST.none || cur_scene == SCENELIST.scene_intro || cur_scene == SCENELIST.scene_prologue || cur_scene == SCENELIST.scene_ending || cur_scene == SCENELIST.scene_magic_test || cur_scene == SCENELIST.scene_load_asset || cur_scene == SCENELIST.scene_tutorial || cur_scene == SCENELIST.scene_date_start)
			return false;

		return true;
	}

	IEnumerator StartLoadFade(SCENELIST cur_scene, SCENELIST old_scene, bool sceneFade) {
		// Input stays blocked for the whole transition.
		mBtnClickOff = true;
		//스텐 화면 버그 때문에 임시 수정 0411
		if (cur_scene == SCENELIST.scene_home) {
			Saebom.mMagicClothesFlag = false;
		}

		// The old scene is known only through the object tagged SCENE whose name equals the old
		// enum name. If none matches, as on the first load from none, there is no push, fade-in or
		// unload.
		GameObject obj = GameObject.FindGameObjectWithTag ("SCENE");
		if (obj != null && obj.name.Equals(old_scene.ToString())) {
			if (!mPopFlag) {//PopStack 이 있는게 아니면
				if (checkStackAdd (old_scene)) {
					Dictionary<SCENELIST, bool> mSceneTemp = new Dictionary<SCENELIST, bool> ();
					mSceneTemp.Add (old_scene, true);
					mSceneStack.Push (mSceneTemp);
				}
			} else {
				mPopFlag = false;
			}

			if (sceneFade) {
				yield return StartCoroutine (onFadeIn (null));
			}

			yield return SceneManager.UnloadSceneAsync (obj.name);
		}

		// Frees assets released by the unload before loading the new scene.
		Resources.UnloadUnusedAssets ();

		// Loaded additively next to the persistent scene holding this object, and the garbage
		// collector is run each frame while it loads.
		AsyncOperation operation = SceneManager.LoadSceneAsync (cur_scene.ToString(), LoadSceneMode.Additive);
		while (!operation.isDone) {
			System.GC.Collect ();
			yield return new WaitForEndOfFrame ();
		}

		if (sceneFade) {
			yield return StartCoroutine (onFadeOut (null));
			mFadeDuration = 0.5f;
		}

		// scene_load_asset leaves input blocked when its load ends.
		if (cur_scene != SCENELIST.scene_load_asset) {
			mBtnClickOff = false;
		}
	}

	//서버타임 얻어오기
	public void bindServerTime(string packet){
		// Parses the reply and stores msgcode and msg on WWWNetwork; the time is accepted only
		// when msgcode equals 10000.
		JSONObject jsonData = new JSONObject(packet);
		if (jsonData == null)
		{
			Debug.LogError("Failed Result:" + packet);
			return;
		}


		JSONObject itemData = jsonData["Item"][0];
		MonoSingleton<WWWNetwork>.Instance.MsgCode = int.Parse(MonoSingleton<WWWNetwork>.Instance.GetJsonField(jsonData, "msgcode"));
		MonoSingleton<WWWNetwork>.Instance.Msg = MonoSingleton<WWWNetwork>.Instance.GetJsonField(jsonData, "msg");

		if (MonoSingleton<WWWNetwork>.Instance.MsgCode != 10000) {
			return;
		}

		//접속한 서버 시간 저장하고 증가하는값 표시
		string date = itemData["servertime"].str;
		serverTime = date;
		// The tick starts now and repeats every second until a pause cancels it.
		InvokeRepeating ("serverTimeClock", 0f, 1f);
	}

	public void serverTimeClock(){
		// Re-parses the stored text, adds one second and writes it back in the same format, so
		// DateTime carries seconds over into minutes, hours and days.
		DateTime nowtime = DateTime.Parse (serverTime).AddSeconds (1f);
		serverTime = nowtime.ToString("yyyy-MM-dd HH:mm:ss");
	}

	public void goldFailOpenOfferwall(bool bOK, object caller){
		Day7OfferwallAds.Instance.ShowOfferwallTapjoy();
	}
	
	//Sound
	public void playBgm(string bgmName) {
		// Asking for the track already playing does nothing; otherwise the music stops, the clip
		// is registered in Bgm if needed, and the new track plays.
		if (!mBgmName.Equals (bgmName)) {
			mBgmName = bgmName;
			AudioController.StopMusic ();
			setAudioClip ("Bgm", bgmName);
			AudioController.PlayMusic (bgmName);
		}
	}
	
	public void playSingleffect(string effectName) {
		// Does not stop earlier effects, so these can overlap.
		setAudioClip ("Effect", effectName);
		AudioController.Play (effectName);
	}
	
	public void playEffect(string effectName, bool dateFlag = false, float startTime = 0f, float endTime = 0f) {
		// Stops the previous effect first, so only one effect from this method plays at a time.
		if (!string.Empty.Equals (mEffectName)) {
			AudioController.Stop (mEffectName);
		}
		
		mEffectName = effectName;
		setAudioClip ("Effect", effectName);
		AudioController.Play (effectName);
	}
		
	public void setAudioClip(string categoryName, string audioClipName) {
		// Loads the clip from the sound bundle and adds it to the category only the first time; if
		// no bundle name matches, nothing is registered.
		AudioClip temp = findAudioClip (audioClipName);
		if (temp != null) {
			AudioCategory category = AudioController.GetCategory (categoryName);
			//못가져오는경우는 최초 실행이라 카테고리 생성
			if (category.AudioItems == null) {
				addAudioClip (temp, category);
			} else if (!findSoundName (category, audioClipName)) {
				addAudioClip (temp, category);
			}
		}		
	}
	
	bool findSoundName(AudioCategory category, string audioClipName) {
		// Linear search by item name.
		for (int i = 0; i < category.AudioItems.Length; i++) {
			if (category.AudioItems [i].Name.Equals (audioClipName)) {
				return true;
			}
		}
		
		return false;
	}
	
	//audio 관련 변수 할
	void addAudioClip(AudioClip audioClip, AudioCategory category) {
		// Wraps the clip in a one-subitem AudioItem named after the clip; items in Bgm loop.
		AudioItem item = new AudioItem ();
		item.Name = audioClip.name;
		if ("Bgm".Equals (category.Name)) {
			item.Loop = AudioItem.LoopMode.LoopSubitem;
		}
		item.subItems = new AudioSubItem[1];
		AudioSubItem subItem = new AudioSubItem ();
		subItem.Clip = audioClip;
		item.subItems [0] = subItem;
		AudioController.AddToCategory(category, item);
	}

	public void endPlayEffect() {
		AudioController.StopAll ();
	}

	//Load Asset 관련
	string findAssetBundleName(string objName, string findKey, int type) {
		// Types 0 to 4 select illust, background, minicut, sound or share. The first registered
		// name that contains both findKey and objName is returned, so objName room with key bg_
		// matches bg_room or bg_room2, whichever comes first.
		string findTypeKey = string.Empty;
		
		switch (type) {
		case 0:
			findTypeKey = "illust";
			break;
		case 1:
			findTypeKey = "background";
			break;
		case 2:
			findTypeKey = "minicut";
			break;
		case 3:
			findTypeKey = "sound";
			break;
		case 4:
			findTypeKey = "share";
			break;
		}
		
		string[] myLoadedAssetBundleNames = mAssetBundleNameTable[findTypeKey] as string[];
		if (myLoadedAssetBundleNames != null) {
			for (int i = 0; i < myLoadedAssetBundleNames.Length;i++) {
				if (myLoadedAssetBundleNames [i].Contains (findKey) && myLoadedAssetBundleNames [i].Contains (objName)) {
					return myLoadedAssetBundleNames [i];
				}
			}
		}
		return null;
	}
	
	AssetBundle findAssetBundle(int type) {
		string findTypeKey = string.Empty;
		
		// Uses the same type-to-key mapping as findAssetBundleName, applied to the bundle table.
		switch (type) {
		case 0:
			findTypeKey = "illust";
			break;
		case 1:
			findTypeKey = "background";
			break;
		case 2:
			findTypeKey = "minicut";
			break;
		case 3:
			findTypeKey = "sound";
			break;
		case 4:
			findTypeKey = "share";
			break;
		}
		
		AssetBundle assetBundle = mAssetBundleTable [findTypeKey] as AssetBundle;
		return assetBundle;
	}

	public Sprite getIllustSprite(string spriteName) {
		Sprite temp = null;
		// Returns null when no name matches; the bundle is opened only after a match.
		string assetName = findAssetBundleName (spriteName, "illust_", 0);
		if (assetName != null) {
			temp = findAssetBundle (0).LoadAsset (assetName, typeof(Sprite)) as Sprite;
		}
		return temp;
	}

	public Sprite findBackground(string spriteName) {
		Sprite temp = null;
		string assetName = findAssetBundleName (spriteName, "bg_", 1);
		if (assetName != null) {
			temp = findAssetBundle (1).LoadAsset (assetName, typeof(Sprite)) as Sprite;
		}
		return temp;
	}

	public Sprite findMinicut(string spriteName) {
		Sprite temp = null;
		string assetName = findAssetBundleName (spriteName, "minicut_", 2);
		if (assetName != null) {
			temp = findAssetBundle (2).LoadAsset (assetName, typeof(Sprite)) as Sprite;
		}
		return temp;
	}

	//Sound Effect
	public AudioClip findAudioClip(string audioName) {
		AudioClip temp = null;
		// The key is mp3, so only asset names containing mp3 can match.
		string assetName = findAssetBundleName (audioName, "mp3", 3);
		if (assetName != null) {
			temp = findAssetBundle (3).LoadAsset (assetName, typeof(AudioClip)) as AudioClip;
		}
		return temp;
	}

	public Sprite findShareImg(string spriteName) {
		Sprite temp = null;
		string assetName = findAssetBundleName (spriteName, "share_", 4);
		if (assetName != null) {
			temp = findAssetBundle (4).LoadAsset (assetName, typeof(Sprite)) as Sprite;
		}
		return temp;
	}

	public bool EquipItemCotains(int _type, int _itemNo){
		// True only when the item number stored under GIRL_ITEM_ON_type equals _itemNo.
		string owneditemType = Strings.Instance.sbBuilder ().AppendFormat ("{0}_{1}", PlayerPrefsManager.Instance.GIRL_ITEM_ON, _type).ToString ();
		int owneditemNo = PlayerPrefsManager.Instance.getPrefsInt (owneditemType);

		if(_itemNo.Equals(owneditemNo)){
			//아이템번호가 정해준게 같으면 리턴
			return true;
		}

		return false;
	}
}
