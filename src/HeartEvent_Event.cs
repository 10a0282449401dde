/*
 * Runs the free-heart panel: one-time social rewards plus a rewarded video. Each social slot keeps
 * a saved boolean under the GOLD_EVENT value plus "_n": 0 for the Twitter post, and 1 to 3 for
 * Facebook, YouTube and Instagram. Slot 0 pays when TwitterManager reports a successful post.
 * Slots 1 to 3 pay when the app resumes after the player confirmed the popup and left to open the
 * page. SocialOpenUrlCallBack sets a pending flag and OnApplicationPause reads it. Declining the
 * popup marks the slot claimed with no pay. Each video pays 100 and counts toward a cap of 10
 * watches.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Text;
public class HeartEvent_Event : EventManager
{
	
	public GameObject[] items;
	public GameObject[] mEventBtns;
	public UILabel uLabelHeartTxt;		
	public UILabel uLabelVideoAdCount;
	public GameObject mVideoAdLockObj;
	
	public GameObject[] hideADObject;
	
	/// <summary>
	/// Set only after the player confirms the Facebook popup while that reward is unclaimed. The
	/// next resume consumes it.
	/// </summary>
	private bool mSocialFacebookFlag;
	private bool mSocialYoutubeFlag;
	private bool mSocialInstagramFlag;
	
	private static bool IsTwitterAuntifivated;
	private bool isPosting;
	
	private void OnEnable()
	{
		
		viewEventBtnUI();
		
		checkBtn();	
		
		CheckVideoAdCount();

		// Both subscriptions are undone in OnDisable, which keeps one handler per enable.
		Singleton<TwitterManager>.Instance.OnTwitterPostSuccess  += EventSucceed_Twitter;

		Singleton<Day7VideoAdManager>.Instance.Day7VideoAdFinished += VideoAdsComplate;

		HideObject(hideADObject, true);
	}


	#region [Hidden TEST 소스 Start #]
	
	private void OnDisable()		{

		Singleton<TwitterManager>.Instance.OnTwitterPostSuccess  -= EventSucceed_Twitter;
		
		Singleton<Day7VideoAdManager>.Instance.Day7VideoAdFinished -= VideoAdsComplate;	
	}
	
	/// <summary>
	/// Only a resume does anything. Each pending flag is cleared before its coroutine starts, so a
	/// later resume does not pay that slot again.
	/// </summary>
	private void OnApplicationPause(bool pause){
		
		if (pause){
		}
		else{
			
			if (mSocialFacebookFlag){
				mSocialFacebookFlag = false;	
				StartCoroutine(DelayGivePopup(1));
			}
			
			if (mSocialYoutubeFlag){
				mSocialYoutubeFlag = false;	
				StartCoroutine(DelayGivePopup(2));
			}
			
			if (mSocialInstagramFlag){
				mSocialInstagramFlag = false;	
				StartCoroutine(DelayGivePopup(3));
			}
		}
	}
	
	public void checkBtn(){
		
		// Items use the same 0-based index as the keys, so items[0] pairs with the Twitter slot. A
		// claimed slot has its child named "lock" shown, and nothing here hides it again.
		for (var ii = 0; ii < items.Length; ii++){
			
			StringBuilder sb = MonoSingleton<Strings>.Instance.sbBuilder();
			string checkKey = sb.AppendFormat("{0}_{1}",MonoSingleton<PlayerPrefsManager>.Instance.GOLD_EVENT,ii).ToString();
			
			if (MonoSingleton<PlayerPrefsManager>.Instance.getPrefsBoolean(checkKey)){
				items[ii].transform.Find("lock").gameObject.SetActive(true);
			}
		}		
	}

    #endregion [Hidden TEST 소스 End #]
	
	
	public override void OnClick(GameObject gui)
	{	
		
		MonoSingleton<Main>.Instance.playSingleffect("e_button");
		
		if ("take".Equals(gui.name))
		{	
			// A parent named "slot_2" selects case 2 (YouTube). Values outside 0 to 3 match no
			// case and do nothing.
			int checkNum = int.Parse(gui.transform.parent.name.Split('_')[1]);
			
			switch (checkNum){
			
			case 0:
				
				#region [ #] 메시지 순서 변경
				string imgUrl = string.Empty;
				// Korean and Japanese both use the "jp" image.
				if ("KR".Equals(Localization.language)|| "JP".Equals(Localization.language)){
					
					imgUrl = "jp";
				}
					
				else if ("TW".Equals(Localization.language)){

					imgUrl = "tw";
				}
					
				else if ("CH".Equals(Localization.language)){

					imgUrl = "ch";
				}
				
				var resourcePath = string.Format("Social/social_img_{0}", imgUrl);
				
				Texture2D imageFile = Resources.Load<Texture2D>(resourcePath);
				
				StringBuilder mensBuilder = MonoSingleton<Strings>.Instance.sbBuilder();		
				// The localized template receives two localized store URLs as {0} and {1}. No
				// reward is paid here; EventSucceed_Twitter pays when the post succeeds.
				string twitterMessage = mensBuilder.AppendFormat(Localization.Get("HEART_EVENT_TWITTER_POST_MENT"),Localization.Get("REVIEW-AND-URL"), Localization.Get("REVIEW-IOS-URL")).ToString();
					
				Singleton<TwitterManager>.Instance.TwitterPostSend(twitterMessage, imageFile);
				
				break;
			
			#endregion

			case 1:
				
				// An unclaimed slot first shows a popup whose answer reaches SocialOpenUrlCallBack
				// with "facebook" as caller. A claimed slot just opens the page and pays nothing.
				if (!checkEventKey(1)){
					
					string popupText = Localization.Get("TEXT1");
					tallaDexSingleTone<Popup>.Instance.OpenPopUP("notice",popupText, new Popup.CALLBACK(SocialOpenUrlCallBack), "facebook", true);
				}
				else{
					
					var facebookURL =  String.Empty;
					
					if ("KR".Equals(Localization.language) || 
						"TW".Equals(Localization.language) ||
						"CH".Equals(Localization.language)){
						
						facebookURL = "https://www.facebook.com/SampleStudioTW/";
					}
					else if ("JP".Equals(Localization.language)){

						facebookURL = "https://www.facebook.com/SampleStudioJP/";
					}
					
					Application.OpenURL(facebookURL);
				}
				
				break;
			
			case 2:
				if (!checkEventKey(2)){
					
					string popupText = Localization.Get("TEXT2");
					tallaDexSingleTone<Popup>.Instance.OpenPopUP("notice",popupText, new Popup.CALLBACK(SocialOpenUrlCallBack), "youtube", true);
				}
				else{
					
					var youtubeURL =  "https://www.youtube.com/channel/SAMPLE_CHANNEL_ID";					
					Application.OpenURL(youtubeURL);
				}
				
				break;
			
			case 3:
				
				if (!checkEventKey(3)){
					
					string popupText = Localization.Get("TEXT3");
					tallaDexSingleTone<Popup>.Instance.OpenPopUP("notice",popupText, new Popup.CALLBACK(SocialOpenUrlCallBack), "instagram", true);
				}
				else{
					
					var instagramURL =  "https://www.instagram.com/samplestudio_taiwan";					
					Application.OpenURL(instagramURL);
				}
				
				break;
			}
		}
		
		
		else if ("free1".Equals(gui.name)){

			Day7OfferwallAds.Instance.ShowOfferwallTapjoy();
		}
		else if ("free2".Equals(gui.name)){
			Singleton<Day7VideoAdManager>.Instance.ShowVideoAd();
		}
	}
	
	private void SocialOpenUrlCallBack(bool bOK, object caller)
	{
		var callerStr = (string)caller;
		
		// On OK the pending flag is set only if the reward is still unclaimed, and then the page
		// opens. Leaving the app pauses it, and the resume in OnApplicationPause pays out.
		if (bOK) {
			
			if ("facebook".Equals(callerStr)) {
			
				if (!checkEventKey(1)){
					mSocialFacebookFlag = true;	
				}
				
				var facebookURL =  String.Empty;					
				
				if ("KR".Equals(Localization.language) || 
					"TW".Equals(Localization.language) ||
					"CH".Equals(Localization.language))	{
					
					facebookURL = "https://www.facebook.com/SampleStudioTW/";
				}
				else if ("JP".Equals(Localization.language)){

					facebookURL = "https://www.facebook.com/SampleStudioJP/";
				}
				
				Application.OpenURL(facebookURL);
			}
			else if ("youtube".Equals(callerStr)) {
			
				if (!checkEventKey(2)){
					mSocialYoutubeFlag = true;	
				}
				
				var youtubeURL =  "https://www.youtube.com/channel/SAMPLE_CHANNEL_ID";					
				Application.OpenURL(youtubeURL);
			}
			else if ("instagram".Equals(callerStr)) {
			
				if (!checkEventKey(3)){
					mSocialInstagramFlag = true;	
				}
				
				var instagramURL = "https://www.instagram.com/samplestudio_taiwan";					
				Application.OpenURL(instagramURL);
			}
		}
		else 
		{			
			// On cancel the caller maps back to its slot (facebook 1, youtube 2, instagram 3). The
			// slot is then marked claimed with no gold, and viewEventBtnUI hides its button.
			int eventNo = 0;
			
			if ("facebook".Equals(callerStr)) {
				eventNo = 1;
			}
			else if ("youtube".Equals(callerStr)) {
				eventNo = 2;
			}
			else if ("instagram".Equals(callerStr)) {
				eventNo = 3;
			}
			
			string eventKey = MonoSingleton<Strings>.Instance.sbBuilder().AppendFormat("{0}_{1}",MonoSingleton<PlayerPrefsManager>.Instance.GOLD_EVENT,eventNo).ToString();
			MonoSingleton<PlayerPrefsManager>.Instance.setPrefsBoolean(eventKey,true);	
			viewEventBtnUI();
			
		}
	}
	
	private bool checkEventKey(int keyNo){
		
		// keyNo 2 gives the GOLD_EVENT value followed by "_2". This is the same key built in
		// checkBtn, DelayGivePopup and the Twitter handler.
		var eventKey = MonoSingleton<Strings>.Instance.sbBuilder().AppendFormat("{0}_{1}",MonoSingleton<PlayerPrefsManager>.Instance.GOLD_EVENT,keyNo).ToString();
		
		return MonoSingleton<PlayerPrefsManager>.Instance.getPrefsBoolean(eventKey);
	}
	
	public void viewEventBtnUI(){
		
		
		
		// Button ii maps to key ii+1, so mEventBtns[0] is the Facebook slot. A claimed slot has
		// child index 2 of its button hidden.
		for (var ii = 0; ii < mEventBtns.Length; ii++){
			
			if (checkEventKey(ii+1)){
				mEventBtns [ii].transform.GetChild(2).gameObject.SetActive(false);				
			}
		}
	}
	
	#region [수정 소스 Start #]
	
	private IEnumerator DelayGivePopup(int keyNo){
		
		yield return new WaitForSeconds(0.2f);
		
		// Runs 0.2 seconds after resume. It pays 300, marks the slot claimed, then refreshes the
		// heart label, item locks and buttons before the notice opens.
		MonoSingleton<PlayerPrefsManager>.Instance.setPrefsGold(300);
		MonoSingleton<Main>.Instance.titleBar.GetComponent<TitleView>().viewGoldUI();				
		
		string eventKey = MonoSingleton<Strings>.Instance.sbBuilder().AppendFormat("{0}_{1}",MonoSingleton<PlayerPrefsManager>.Instance.GOLD_EVENT,keyNo).ToString();
		MonoSingleton<PlayerPrefsManager>.Instance.setPrefsBoolean(eventKey,true);
		
		setHeart();	
		
		checkBtn();
		
		viewEventBtnUI();
		
		
		// The localized GET_HEART text is wrapped in markup and then used as a format string, so
		// its {0} receives 300.
		string strKey = string.Format("[1a2e45]{0}[-]", Localization.Get("GET_HEART"));
		string popupString = string.Format(strKey,300);
		
		tallaDexSingleTone<Popup>.Instance.OpenPopUP("notice",popupString,null,null,false);
	}
	
	public void setHeart(){
		
		int prefsGold = PlayerPrefs.GetInt(MonoSingleton<PlayerPrefsManager>.Instance.PREFS_GOLD);
		
		uLabelHeartTxt.text = prefsGold.ToString();
	}

    #endregion [수정 소스 End #]

    
    #region [트위터 #]
    //트위터 업로드 성공시 호출 되는 이벤트   
    
    private void EventSucceed_Twitter(bool isSuccess){
        
        if (isSuccess){			

			string eventKey = MonoSingleton<Strings>.Instance.sbBuilder().AppendFormat("{0}_{1}",MonoSingleton<PlayerPrefsManager>.Instance.GOLD_EVENT,0).ToString();
			
			// The Twitter reward pays once. A later successful post finds the slot-0 key set and
			// only shows the GET_HEART_FAIL notice. A false result does nothing.
			if (!MonoSingleton<PlayerPrefsManager>.Instance.getPrefsBoolean(eventKey)){
				
				MonoSingleton<PlayerPrefsManager>.Instance.setPrefsGold(300);
				MonoSingleton<Main>.Instance.titleBar.GetComponent<TitleView>().viewGoldUI();				
				
				MonoSingleton<PlayerPrefsManager>.Instance.setPrefsBoolean(eventKey,true);
				
				checkBtn();	
				
				setHeart();	
				
				string strKey = string.Format("[1a2e45]{0}[-]", Localization.Get("GET_HEART"));
				string popupString = string.Format(strKey,300);
				
				tallaDexSingleTone<Popup>.Instance.OpenPopUP("notice"	, popupString, null, null, false);
				
			}
			else{
				
				string strKey = string.Format("[1a2e45]{0}[-]", Localization.Get("GET_HEART_FAIL"));
				tallaDexSingleTone<Popup>.Instance.OpenPopUP("notice", strKey);
			}			
		}
	}

	#region [비디오 광고 Start #]
	
	//광고 오브젝트 숨김 처리...	
	private void HideObject(GameObject[] _obj, bool flag) {
		
		for (var ii = 0; ii < _obj.Length; ii++) {
			_obj[ii].SetActive(flag);
		}
	}
		
	private void CheckVideoAdCount() {
		
		// Below 10 the lock is hidden and progress shows, so 4 gives "(4/10)". At 10 or more the
		// lock is shown.
		int videoAdCnt = MonoSingleton<PlayerPrefsManager>.Instance.getPrefsInt(MonoSingleton<PlayerPrefsManager>.Instance.VIDEOAD_COUNT_KEY);

		Debug.Log ("count : " + videoAdCnt);

		if (videoAdCnt < 10) {
			
			mVideoAdLockObj.SetActive(false);
			uLabelVideoAdCount.text = string.Format("({0}/10)",videoAdCnt);
		}
		
		else {			
			mVideoAdLockObj.SetActive(true);
		}
	}		
	
	   

	private void VideoAdsComplate() {
		
		// Refreshes only this panel's heart label. The count is raised before CheckVideoAdCount so
		// the display includes this watch.
		MonoSingleton<PlayerPrefsManager>.Instance.setPrefsGold(100);
		MonoSingleton<Main>.Instance.titleBar.GetComponent<TitleView>().viewGoldUI();
		
		setHeart();	
		
		int videoAdCnt = MonoSingleton<PlayerPrefsManager>.Instance.getPrefsInt(MonoSingleton<PlayerPrefsManager>.Instance.VIDEOAD_COUNT_KEY);		
		videoAdCnt = videoAdCnt + 1;		
		MonoSingleton<PlayerPrefsManager>.Instance.setPrefsInt(MonoSingleton<PlayerPrefsManager>.Instance.VIDEOAD_COUNT_KEY,videoAdCnt);	
		
		CheckVideoAdCount();
		
		string strKey = string.Format("[1a2e45]{0}[-]", Localization.Get("GET_HEART"));
		string popupString = string.Format(strKey,100);		
		tallaDexSingleTone<Popup>.Instance.OpenPopUP("notice",popupString);		
	}

    //GMO
    private void OnGMOSuccess()
    {
        // Gives the same 300 payout and notice as the social rewards but sets no GOLD_EVENT key.
        MonoSingleton<PlayerPrefsManager>.Instance.setPrefsGold(300);
        MonoSingleton<Main>.Instance.titleBar.GetComponent<TitleView>().viewGoldUI();

        setHeart();

        string strKey = string.Format("[1a2e45]{0}[-]", Localization.Get("GET_HEART"));
        string popupString = string.Format(strKey, 300);

        tallaDexSingleTone<Popup>.Instance.OpenPopUP("notice", popupString);

    }

  


	#endregion [비디오 광고 End #]

    #endregion [트위터 #]  
}
