/*
 * Runs the heart shop panel. On enable it refreshes the video-ad counter and the heart label,
 * subscribes to the video-ad finished event and the gold-change event, and activates the ad
 * objects. A click opens one of two offerwalls, plays a rewarded video, or starts an in-app
 * purchase picked from the clicked button's parent name. A finished video passes 100 to
 * setPrefsGold, refreshes every heart label Main holds, raises the stored watch count and shows a
 * notice.
 */
using UnityEngine;
using System;
public class BuyHeart_Event : EventManagerSingleTone<BuyHeart_Event>
{
	
	public UILabel uLabelHeartTxt;			
	public UILabel uLabelVideoAdCount;
	public GameObject mVideoAdLockObj;
	
	public GameObject[] gObjBillingItems;//인앱결재 아이템 오브젝트 들
	public GameObject[] hideADObject;
	
	private void OnEnable()
	{
		
		CheckVideoAdCount();

		Singleton<Day7VideoAdManager>.Instance.Day7VideoAdFinished += VideoAdsComplate;
		
		MonoSingleton<Main>.Instance.OnGoldTextChange += setHeart;


		setHeart();
		setBillingItemData();
		
		HideObject(hideADObject, true);				
	}
	
	#region [Hidden TEST 소스 Start #]
	
	/// <summary>
	/// Removes exactly the two handlers OnEnable added, so enabling the panel again does not stack
	/// duplicate subscriptions.
	/// </summary>
	protected override void OnDisable(){
		Singleton<Day7VideoAdManager>.Instance.Day7VideoAdFinished  -= VideoAdsComplate;
		MonoSingleton<Main>.Instance.OnGoldTextChange -= setHeart;
	}
	
	private void GiveHeart(int _value){
		
		MonoSingleton<PlayerPrefsManager>.Instance.setPrefsGold(_value);
		MonoSingleton<Main>.Instance.titleBar.GetComponent<TitleView>().viewGoldUI();
		setHeart();
	}
	
	public void setHeart(){
		
		// Reads gold straight from PlayerPrefs using the manager's key.
		int prefsGold = PlayerPrefs.GetInt(MonoSingleton<PlayerPrefsManager>.Instance.PREFS_GOLD);
		
		uLabelHeartTxt.text = prefsGold.ToString();
	}

    #endregion [Hidden TEST 소스 End #]
	
	
	public override void OnClick(GameObject gui)
	{	
		MonoSingleton<Main>.Instance.playSingleffect("e_button");	

		if ("free1".Equals(gui.name)){
			
			Day7OfferwallAds.Instance.ShowOfferwallTapjoy();
		}
		else if ("free2".Equals(gui.name)){
			Singleton<Day7VideoAdManager>.Instance.ShowVideoAd();
		}
		else if ("free3".Equals(gui.name))
		{			
			IgaworksUnityAOS.IgaworksUnityPluginAOS.Adpopcorn.openOfferwall();
		}
		else if ("buy".Equals(gui.name)) {//인앱결재
			// The product index comes from the parent's name. A parent named "item_2" splits into
			// "item" and "2", so cashNum is 2. A name with no underscore makes index 1 throw, and
			// a non-numeric part makes int.Parse throw.
			int cashNum = int.Parse(gui.transform.parent.name.Split('_')[1]);
			buyCash(cashNum);		
		}
	}
	
	private void setBillingItemData()
	{
	}
	// 결제...
	private void buyCash(int cashItem)
	{
		Singleton<Day7InappManager>.Instance.InappPurchase(MonoSingleton<Strings>.Instance.INAPP_PRODUCT_NAME[cashItem]);
	}
	
	#region [비디오 광고 Start #]
	
	//광고 오브젝트 숨김 처리...	
	private void HideObject(GameObject[] _obj, bool flag) {
		
		for (var ii = 0; ii < _obj.Length; ii++) {
			_obj[ii].SetActive(flag);
		}
	}
		
	private void CheckVideoAdCount() {
		
		int videoAdCnt = MonoSingleton<PlayerPrefsManager>.Instance.getPrefsInt(MonoSingleton<PlayerPrefsManager>.Instance.VIDEOAD_COUNT_KEY);
		
		// Below 10 watches the lock is hidden and the label shows progress, so 3 gives "(3/10)".
		// At 10 or more the lock object is shown and the label is not touched.
		if (videoAdCnt < 10) {
			
			mVideoAdLockObj.SetActive(false);
			uLabelVideoAdCount.text = string.Format("({0}/10)",videoAdCnt);
		}
		
		else {			
			mVideoAdLockObj.SetActive(true);
		}
	}		
	
	private void VideoAdsComplate() {
		
		MonoSingleton<PlayerPrefsManager>.Instance.setPrefsGold(100);
		MonoSingleton<Main>.Instance.titleBar.GetComponent<TitleView>().viewGoldUI();
		
		if (!Equals(MonoSingleton<Main>.Instance.buyHeartEvent, null)) {			
			MonoSingleton<Main>.Instance.buyHeartEvent.setHeart();
		}
		
		if (!Equals(MonoSingleton<Main>.Instance.heartEventEvent, null)) {			
			MonoSingleton<Main>.Instance.heartEventEvent.setHeart();
		}
		
		// The count is raised before CheckVideoAdCount runs so the display includes this watch.
		// For example, 9 becomes 10 and the lock appears.
		int videoAdCnt = MonoSingleton<PlayerPrefsManager>.Instance.getPrefsInt(MonoSingleton<PlayerPrefsManager>.Instance.VIDEOAD_COUNT_KEY);		
		videoAdCnt = videoAdCnt + 1;		
		MonoSingleton<PlayerPrefsManager>.Instance.setPrefsInt(MonoSingleton<PlayerPrefsManager>.Instance.VIDEOAD_COUNT_KEY,videoAdCnt);		
		
		CheckVideoAdCount();
		
		string strKey = string.Format("[1a2e45]{0}[-]", Localization.Get("GET_HEART"));
		string popupString = string.Format(strKey,100);		
		tallaDexSingleTone<Popup>.Instance.OpenPopUP("notice",popupString);		
	}
	#endregion [비디오 광고 End #]
	
}
