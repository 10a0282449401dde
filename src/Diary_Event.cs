/*
 * Drives a four-page diary screen. On start it unlocks the entries whose saved flags are set, then
 * shows the current page. OnClick uses the clicked object's name to choose an action: turning
 * pages, opening an illustration viewer, jumping to an ending scene, closing the viewer, or saving
 * the shown picture. The viewer's bottom controls are switched by illustOnByObjectOnOff and
 * illustOffByObjectOnOff, which DiaryIllust reaches.
 */
using UnityEngine;

public class Diary_Event : EventManager {
	public UILabel uLabelPageTxt;
	public GameObject[] items;
	public GameObject gObjIllust;
	public GameObject gObjButtomBtn;
	public GameObject gObjButtom;
	
	/// <summary>
	/// Current page index, kept within 0..3 by OnClick; it starts at 0 because nothing else sets
	/// it.
	/// </summary>
	private int mPageNo;
	
	
	// Use this for initialization
	void Start () {
		MonoSingleton<Main>.Instance.playBgm("bgm_myroom");
		// Unlocking runs before changePage, so the first page shown already reflects saved
		// progress.
		checkOpenIllust();
		changePage(mPageNo);			
	}

	public override void OnClick(GameObject gui) {
		MonoSingleton<Main>.Instance.playSingleffect("e_button");
		if("prev".Equals(gui.name)) {
			if(mPageNo <= 0) {
				mPageNo = 0;
			} else {
				mPageNo--;
			}
			changePage(mPageNo);
		} else if("next".Equals(gui.name)) {
			// items needs at least four entries for page 3 to exist.
			if(mPageNo >= 3) {
				mPageNo =  3;
			} else {
				mPageNo++;
			}
			changePage(mPageNo);
		} else if(gui.name.IndexOf("date_illust_") >= 0) {
			// The button's own name, such as date_illust_01, is the sprite key.
			string key	= gui.name;
			gObjIllust.transform.Find("illust").GetComponent<UI2DSprite>().sprite2D = MonoSingleton<Main>.Instance.getIllustSprite(key);
			StartCoroutine(MonoSingleton<Main>.Instance.titleBarOnOff(false));
			gObjIllust.SetActive(true);
			gObjIllust.GetComponent<Animation>().Play("IllustOpen");			
		} else if(gui.name.IndexOf("ending_illust_") >= 0) {
			// For ending_illust_02, splitting on '_' gives ending, illust and 02, so index 2
			// parses to 2.
			int endingNo = int.Parse(gui.name.Split('_')[2]);
			// These are static fields, so the values stay set after this scene is left.
			Ending_Event.mEndingMenNo = endingNo;
			Ending_Event.mEndingEntry = true;
			MonoSingleton<Main>.Instance.onNextScene(Main.SCENELIST.scene_ending, true, 0.5f);					
		} else if("backDiary".Equals(gui.name)) {
			StartCoroutine(MonoSingleton<Main>.Instance.titleBarOnOff(true));
			// Only the bottom buttons hide here; the viewer itself is deactivated later in
			// illustOffByObjectOnOff.
			gObjButtomBtn.SetActive(false);
			gObjIllust.GetComponent<Animation>().Play("IllustClose");
		} else if("save".Equals(gui.name)) {
			// The texture's own name becomes the saved file name.
			Texture2D tex = gObjIllust.transform.Find("illust").GetComponent<UI2DSprite>().sprite2D.texture;
			ScreenshotManager.SaveImage(tex, tex.name, "png", "jpg");
		}
	}
	
	private void changePage(int pageNo) {
		for(int i = 0; i < items.Length; i++) {
			items[i].SetActive(false);
		}		
		// Shows a one-based number, so page index 2 displays the localized CHARACTER text followed
		// by 3.
		uLabelPageTxt.text = MonoSingleton<Strings>.Instance.sbBuilder().AppendFormat("{0} {1}", Localization.Get("CHARACTER", true), (pageNo+1)).ToString();
		items[pageNo].SetActive(true);
	}			
	
	/// <summary>
	/// Checks saved flags keyed as prefix_i for each page. Pages 0 to 2 unlock SpecialDate and
	/// HappyEnding, and page 3 unlocks HiddenStory and Profile. An unlocked slot hides its lock and
	/// shows its named child.
	/// </summary>
	private void checkOpenIllust() {
		for(int i = 0; i < items.Length; i++) {
			string DATE_ILLUST		= MonoSingleton<Strings>.Instance.sbBuilder().AppendFormat("{0}_{1}", MonoSingleton<PlayerPrefsManager>.Instance.DATE_ILLUST, i).ToString();
			string ENDING_ILLUST	= MonoSingleton<Strings>.Instance.sbBuilder().AppendFormat("{0}_{1}", MonoSingleton<PlayerPrefsManager>.Instance.ENDING_ILLUST, i).ToString();
			if(i < 3) {
				if(MonoSingleton<PlayerPrefsManager>.Instance.getPrefsBoolean(DATE_ILLUST)) {
					items[i].transform.Find("SpecialDate").Find("lock").gameObject.SetActive(false);
					// With i = 1 this builds date_illust_01.
					string key	= MonoSingleton<Strings>.Instance.sbBuilder().AppendFormat("date_illust_0{0}", i).ToString();
					items[i].transform.Find("SpecialDate").Find(key).gameObject.SetActive(true);
				}
				if(MonoSingleton<PlayerPrefsManager>.Instance.getPrefsBoolean(ENDING_ILLUST)) {
					items[i].transform.Find("HappyEnding").Find("lock").gameObject.SetActive(false);
					string key	= MonoSingleton<Strings>.Instance.sbBuilder().AppendFormat("ending_illust_0{0}", i).ToString();
					items[i].transform.Find("HappyEnding").Find(key).gameObject.SetActive(true);
				}
			} else if(i == 3) {
				if(MonoSingleton<PlayerPrefsManager>.Instance.getPrefsBoolean(ENDING_ILLUST)) {
					items[i].transform.Find("HiddenStory").Find("lock").gameObject.SetActive(false);
					string key	= MonoSingleton<Strings>.Instance.sbBuilder().AppendFormat("ending_illust_0{0}", i).ToString();
					items[i].transform.Find("HiddenStory").Find(key).gameObject.SetActive(true);
				}		
				// The profile uses one flag that is not indexed by page.
				if(MonoSingleton<PlayerPrefsManager>.Instance.getPrefsBoolean(MonoSingleton<PlayerPrefsManager>.Instance.JAEHA_INFO)) {
					items[i].transform.Find("Profile").Find("lock").gameObject.SetActive(false);
					items[i].transform.Find("Profile").Find("info").gameObject.SetActive(true);
				}	
			}						
		} 
	}
	
	public void illustOnByObjectOnOff() {
		gObjButtomBtn.SetActive(true);
		gObjButtom.SetActive(false);   		
	}
	
	public void illustOffByObjectOnOff() {
		gObjIllust.SetActive(false);
		gObjButtom.SetActive(true);
	}
		 	
}
