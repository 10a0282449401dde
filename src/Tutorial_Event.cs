/*
 * Runs a scripted magic-item tutorial. Start clears the saved clothes level and the first magic
 * card's count, then adds one to that count. It also fills the tabs, item panel and card slots.
 * OnClick advances a step counter on most accepted clicks through tutorialNext, which calls
 * bindData to show the next message from TUTORIAL_TARO_MENT and unlock the control tied to certain
 * step numbers. Clicking a card runs setChangeInfoItmeData. The nextClothes button begins the
 * upgrade. tutorialEnd saves the finished flag and loads the home scene, either on skip or when
 * the messages run out. The static Main.mBtnClickOff blocks every click while it is set.
 */
using UnityEngine;
using System.Collections;

public class Tutorial_Event : EventManagerSingleTone<Tutorial_Event> {

	public GameObject[] tabItems;
	public GameObject gObjFinger;
	public GameObject gObjMagicBoxBtn;
	public GameObject gObjMagicBox;
	public GameObject gObjTouch;
	public GameObject gObjTaroMent;
	public GameObject gObjTopClothesInfo;
	public UISprite[] gObjClothesStar;
	public GameObject[] gObjItemInfos;
	public GameObject gObjClothesBtn;
	public GameObject gObjStickBtn;
	public GameObject changeInfo;
	public UIToggle[] tabs;
	public GameObject[] uiCards;
	public GameObject[] cards;
	public UILabel[] gObjCardCounts;
	public GameObject gObjUse;
	public GameObject gObjUpgrade;
	public GameObject gObjNextClothesBtn;

	/// <summary>
	/// Index into the message list. The MagicBox click shows index 0 without changing it, and each
	/// tutorialNext adds one before showing the next message.
	/// </summary>
	private int mTutorialStepNo;
	/// <summary>
	/// Holds the last value passed to changeItemInfo (1 clothes, 2 stick). The "use" click passes
	/// it on to OpenUseMagicItem.
	/// </summary>
	private int mSelectMagicItemNo;
	/// <summary>
	/// Static and public, so other scripts can read it. It stays true from Start until tutorialEnd.
	/// </summary>
	public static bool mTutorialStart;

	/// <summary>
	/// Set by the first card click so any later card click returns early. Nothing in this class
	/// clears it.
	/// </summary>
	private bool mIsCardClick;

	void Start () { 
		mTutorialStart = true;
		// Runs before setCardData so the card count labels show the reset values.
		removeAndGiveItem ();

		// Plays the box sound every 2 seconds, starting now, until the MagicBox click cancels it.
		InvokeRepeating ("magicBoxSelectSound", 0f, 2f);
		gObjMagicBoxBtn.transform.Find ("right").gameObject.SetActive (true);
		gObjFinger.SetActive (true);

		openTab (true);
		setTabItemData (1);
		changeItemInfo (1);
		checkBtnGroup (1);
		setCardData ();
	}

	void setItemData(){
		
		// The level is zero-based. Level 0 shows sprite "_1" and lights only star 0. Level 2 shows
		// "_3" and lights stars 0 to 2.
		int clothesLevel = MonoSingleton<PlayerPrefsManager>.Instance.getPrefsInt (MonoSingleton<PlayerPrefsManager>.Instance.MAGIC_CLOTHES);
		string clothesSpriteName = MonoSingleton<Strings>.Instance.sbBuilder ().AppendFormat ("character_clothes_tran_{0}", clothesLevel + 1).ToString ();
		gObjTopClothesInfo.transform.Find ("img").GetComponent<UISprite> ().spriteName = clothesSpriteName;

		for (int i = 0; i < gObjClothesStar.Length; i++) {
			
			if (i <= clothesLevel) {
				gObjClothesStar [i].spriteName = "p2_2_img_item_star_o";
			} else {
				gObjClothesStar [i].spriteName = "p2_2_img_item_star";
			}
		}
	}

	void removeAndGiveItem() {

		// Builds the key as "<MAGIC_CARD>_1", the prefs key for card number 1.
		string key = MonoSingleton<Strings>.Instance.sbBuilder ().AppendFormat ("{0}_{1}", MonoSingleton<PlayerPrefsManager>.Instance.MAGIC_CARD, 1).ToString ();
		PlayerPrefs.DeleteKey (key);
		PlayerPrefs.DeleteKey (MonoSingleton<PlayerPrefsManager>.Instance.MAGIC_CLOTHES);

		// The count is read back after the delete and then incremented, so the stored value is one
		// more than what getPrefsInt returns for a removed key.
		int count = MonoSingleton<PlayerPrefsManager>.Instance.getPrefsInt (key);
		count++;
		MonoSingleton<PlayerPrefsManager>.Instance.setPrefsInt (key, count);
	}

	/// <summary>
	/// Dispatches on the clicked object's name. Most branches call tutorialNext, so each click is
	/// expected at the step whose message matches it.
	/// </summary>
	public override void OnClick (GameObject gui)
	{
		if (Main.mBtnClickOff==true) {
			return;
		}

		if ("MagicBox".Equals (gui.name)) {
			CancelInvoke ("magicBoxSelectSound");

			TweenAlpha ta = gObjMagicBox.transform.Find ("bg").GetComponent<TweenAlpha> ();
			ta.ResetToBeginning ();
			ta.PlayForward ();

			TweenScale ts = gObjMagicBox.transform.Find ("boxGroup").GetComponent<TweenScale> ();
			ts.ResetToBeginning ();
			ts.PlayForward ();

			MagicBox_Event.mBtnOpenNo = 4;

			gObjFinger.SetActive (false);
			gObjMagicBox.SetActive (true);

			// Shows message 0 without incrementing the step, so the next tutorialNext moves to
			// message 1.
			bindData (0);

		} else if ("use".Equals(gui.name)) {

			MonoSingleton<Main>.Instance.playSingleffect ("e_button");
			// Runs before the highlight changes below, so bindData for the new step has already
			// run when they apply.
			tutorialNext ();
			// With clothes selected, only the upgrade highlight is cleared. With the stick
			// selected, the use highlight is cleared and checkBtnGroup(2) swaps the visible button
			// from use to upgrade.
			if (mSelectMagicItemNo == 1) {
				gObjUpgrade.transform.Find ("select").gameObject.SetActive (false);
			} else if (mSelectMagicItemNo == 2) {
				gObjUse.transform.Find ("select").gameObject.SetActive (false);
				checkBtnGroup (2);
			}
			// Clicks stay locked from here; this class never resets the flag.
			Main.mBtnClickOff = true;
			tallaDexSingleTone<MagicItem>.Instance.OpenUseMagicItem (mSelectMagicItemNo);

		} else if ("upgrade".Equals(gui.name)) {

			MonoSingleton<Main>.Instance.playSingleffect ("e_button");
			tutorialNext ();
			gObjUpgrade.transform.Find ("select").gameObject.SetActive (false);
			changeInfo.SetActive (true);

		} else if ("clothes".Equals(gui.name)) {

			MonoSingleton<Main>.Instance.playEffect ("e_button");
			tutorialNext ();
			changeItemInfo (1);
			// The tab's own collider is turned off so it cannot be clicked again, and the upgrade
			// button is enabled and highlighted in its place.
			gObjClothesBtn.GetComponent<BoxCollider2D> ().enabled = false;
			gObjClothesBtn.transform.Find ("select").gameObject.SetActive (false);
			gObjUpgrade.GetComponent<BoxCollider2D> ().enabled = true;
			gObjUpgrade.transform.Find ("select").gameObject.SetActive (true);

		} else if ("stick".Equals(gui.name)) {

			MonoSingleton<Main>.Instance.playEffect ("e_button");
			tutorialNext ();
			changeItemInfo (2);
			gObjStickBtn.GetComponent<BoxCollider2D> ().enabled = false;
			gObjStickBtn.transform.Find ("select").gameObject.SetActive (false);
			gObjUse.GetComponent<BoxCollider2D> ().enabled = true;
			gObjUse.transform.Find ("select").gameObject.SetActive (true);

		} else if ("touch".Equals(gui.name)) {

			tutorialNext ();

		} else if (gui.name.IndexOf ("card_") >= 0) {

			if (mIsCardClick==true) {
				return;
			}

			MonoSingleton<Main>.Instance.playEffect ("e_card");
			tutorialNext ();
			// Takes the text between the first and second underscore: "card_3" gives 3, which
			// later picks cards[2]. int.Parse throws if that text is not a number.
			int cardNo = int.Parse (gui.name.Split ('_') [1]);
			StartCoroutine (setChangeInfoItmeData (1, cardNo));
			mIsCardClick = true;

		} else if ("nextClothes".Equals(gui.name)) {

			MonoSingleton<Main>.Instance.playEffect ("e_button");
			gObjNextClothesBtn.GetComponent<BoxCollider2D> ().enabled = false;
			gObjNextClothesBtn.transform.Find ("img").GetComponent<TweenScale> ().enabled = false;
			// Unlike the other buttons, this click does not advance the step.
			startItemUpgrade ();

		} else if ("skip".Equals(gui.name)) {

			// Skipping still grants the clothes upgrade, inside tutorialEnd.
			tutorialEnd (true);
		}
	}

	/// <summary>
	/// Locks clicks, zeroes card 1's count in both the label and prefs, and sets the "Die" bool on
	/// the first card's Animator.
	/// </summary>
	void startItemUpgrade(){
		Main.mBtnClickOff = true;
		gObjCardCounts [0].text = "0";
		string key = MonoSingleton<Strings>.Instance.sbBuilder ().AppendFormat ("{0}_{1}", MonoSingleton<PlayerPrefsManager>.Instance.MAGIC_CARD, 1).ToString ();
		MonoSingleton<PlayerPrefsManager>.Instance.setPrefsInt (key, 0);
		Animator anim = uiCards[0].GetComponent<Animator> ();
		anim.SetBool ("Die", true);
	}

	public void bindMagicItemUpgrade(){
		// DelayChangeTab runs alongside OpenUpgradeMagicItem. After 2.4 seconds it reselects the
		// first tab and rereads the saved clothes level through setItemData.
		StartCoroutine (DelayChangeTab ());
		tallaDexSingleTone<MagicItem>.Instance.OpenUpgradeMagicItem (1, 1);
	}

	public IEnumerator DelayChangeTab(){
		yield return new WaitForSeconds (2.4f);
		openTab (true);
		setItemData ();
	}

	public void magicBoxSelectSound(){
		MonoSingleton<Main>.Instance.playEffect ("e_usemagicbox");
	}

	/// <summary>
	/// A tabNo other than 1 or 2 is still stored, but both panels are left as they were.
	/// </summary>
	void changeItemInfo(int tabNo){
		mSelectMagicItemNo = tabNo;
		if (tabNo == 1) {
			gObjItemInfos [0].SetActive(true);
			gObjItemInfos [1].SetActive(false);
		} else if(tabNo == 2) {
			gObjItemInfos [0].SetActive(false);
			gObjItemInfos [1].SetActive(true);
		}
	}

	void checkBtnGroup(int btnOpenNo){
		// Both buttons are hidden first, so at most one is shown; any value other than 1 or 2
		// leaves both hidden.
		gObjUse.SetActive (false);
		gObjUpgrade.SetActive (false);
		switch (btnOpenNo) {
		case 1:
			gObjUse.SetActive (true);
			break;
		case 2:
			gObjUpgrade.SetActive (true);
			break;
		}
	}

	void openTab(bool flag){

		// true selects tabs[0] and deselects tabs[1]; false does the opposite.
		if (flag==true) {
			tabs [0].Set (true, true);
			tabs [1].Set (false, true);
		} else {
			tabs [0].Set (false, true);
			tabs [1].Set (true, true);
		}
	}

	void setCardData(){

		for (int i = 0; i < uiCards.Length; i++) {
			int cardCount = setCardCount (i + 1);
			// A negative count matches neither branch and leaves that card's UI unchanged.
			if (cardCount == 0) {
				setCardUI (uiCards [i], false);
			} else if (cardCount > 0) {
				setCardUI (uiCards [i], true);
			}
		}
	}

	void setCardUI(GameObject obj, bool flag){
		// The collider sits on the card's parent, so an empty card cannot be clicked.
		obj.transform.parent.GetComponent<BoxCollider2D> ().enabled = flag;
		obj.transform.Find ("bg").gameObject.SetActive(flag);
		obj.transform.Find ("icon").gameObject.SetActive(flag);
		obj.transform.Find ("name").gameObject.SetActive(flag);
	}

	/// <summary>
	/// cardNo is 1-based. Besides returning the saved count, this writes it into
	/// gObjCardCounts[cardNo-1], so that array must be at least as long as uiCards.
	/// </summary>
	int setCardCount(int cardNo){
		string key = MonoSingleton<Strings>.Instance.sbBuilder ().AppendFormat ("{0}_{1}", MonoSingleton<PlayerPrefsManager>.Instance.MAGIC_CARD, cardNo).ToString ();
		int cardCount = MonoSingleton<PlayerPrefsManager>.Instance.getPrefsInt (key);
		gObjCardCounts[cardNo-1].text = cardCount.ToString();
		return cardCount;
	}

	void removeCardChild(){
		NGUITools.DestroyChildren(changeInfo.transform.Find("card"));
	}

	public void tutorialNext(){
		MonoSingleton<Main>.Instance.playEffect ("e_notice");
		mTutorialStepNo++;
		bindData (mTutorialStepNo);
	}

	void bindData(int idxNo){
		// Once the step passes the last message, the tutorial ends without the skip reward.
		if(idxNo >= MonoSingleton<StringDatas>.Instance.TUTORIAL_TARO_MENT.Length) {
			tutorialEnd (false);
			return;
		}

		gObjTaroMent.transform.Find ("Label").GetComponent<UILabel> ().text = MonoSingleton<StringDatas>.Instance.TUTORIAL_TARO_MENT [idxNo];

		// An empty message hides both the speech bubble and the touch area, so the step can only
		// move on through another button.
		if (string.Empty.Equals(MonoSingleton<StringDatas>.Instance.TUTORIAL_TARO_MENT [idxNo])) {
			gObjTouch.SetActive(false);
			gObjTaroMent.SetActive(false);
		} else {
			gObjTouch.SetActive(true);
			gObjTaroMent.SetActive(true);
			MonoSingleton<Main>.Instance.playSingleffect ("e_notice");
		}

		// These step numbers are tied to positions in the message list. Step 5 unlocks the stick
		// button, 14 the clothes button, 18 switches to the second tab, and 22 enables the
		// nextClothes button and its scale tween.
		if (idxNo == 5) {
			gObjStickBtn.GetComponent<BoxCollider2D> ().enabled = true;
			gObjStickBtn.transform.Find ("select").gameObject.SetActive (true);

		} else if (idxNo == 14) {
			gObjClothesBtn.GetComponent<BoxCollider2D> ().enabled = true;
			gObjClothesBtn.transform.Find ("select").gameObject.SetActive (true);

		} else if (idxNo == 18) {
			openTab (false);

		} else if (idxNo == 22) {
			gObjNextClothesBtn.GetComponent<BoxCollider2D> ().enabled = true;
			gObjNextClothesBtn.transform.Find ("img").GetComponent<TweenScale> ().enabled = true;
		}
	}

	/// <summary>
	/// itemType 1 reads the clothes level and 2 the stick level. Any other value leaves the sprite
	/// names and item name empty. At level 0, the current sprite is "_1" or "st1" and the next one
	/// is "_2" or "st2".
	/// </summary>
	public IEnumerator setChangeInfoItmeData(int itemType, int cardNo){
		string nowItemSpriteName = string.Empty;
		string nextItemSpriteName = string.Empty;
		int itemLevel = 0;
		string itemName=string.Empty;

		if (itemType == 1) {
			itemLevel = MonoSingleton<PlayerPrefsManager>.Instance.getPrefsInt (MonoSingleton<PlayerPrefsManager>.Instance.MAGIC_CLOTHES);
			nowItemSpriteName = MonoSingleton<Strings>.Instance.sbBuilder ().AppendFormat ("character_clothes_tran_{0}", itemLevel + 1).ToString ();
			nextItemSpriteName = MonoSingleton<Strings>.Instance.sbBuilder ().AppendFormat ("character_clothes_tran_{0}", itemLevel + 2).ToString ();
			itemName = Localization.Get ("MAGICAL_DRESS", true);

		} else if (itemType == 2) {
			itemLevel = MonoSingleton<PlayerPrefsManager>.Instance.getPrefsInt (MonoSingleton<PlayerPrefsManager>.Instance.MAGIC_STICK);
			nowItemSpriteName = MonoSingleton<Strings>.Instance.sbBuilder ().AppendFormat ("character_tran_st{0}", itemLevel + 1).ToString ();
			nextItemSpriteName = MonoSingleton<Strings>.Instance.sbBuilder ().AppendFormat ("character_tran_st{0}", itemLevel + 2).ToString ();
			itemName = Localization.Get ("MAGICAL_STICK", true);
		}

		changeInfo.transform.Find ("clothes").Find ("img").GetComponent<UISprite> ().spriteName = nowItemSpriteName;
		changeInfo.transform.Find ("clothes").Find ("name").GetComponent<UILabel> ().text = itemName;
		changeInfo.transform.Find ("nextClothes").Find ("img").Find("Sprite").GetComponent<UISprite> ().spriteName = nextItemSpriteName;

		if (cardNo > 0) {
			// Old card children are destroyed and the default card fades out over 0.2 seconds
			// before the chosen card prefab is created.
			removeCardChild ();
			yield return StartCoroutine (fadeOut (changeInfo.transform.Find ("defaultCard").gameObject));
			GameObject cardObj = Instantiate (cards [cardNo - 1]) as GameObject;
			// After reparenting, position and scale are reset so the card sits at the slot's
			// origin at its original size.
			cardObj.transform.parent = changeInfo.transform.Find ("card").transform;
			cardObj.transform.localPosition = new Vector3 (0, 0, 0);
			cardObj.transform.localScale = new Vector3 (1, 1, 1);
			Animator anim = cardObj.GetComponent<Animator> ();
			anim.SetBool ("Use", true);
		}
	}

	public IEnumerator fadeOut(GameObject obj){
		// Starts a 0.2-second alpha tween from 1 to 0, then hides the object after the same wait.
		TweenAlpha.Begin(obj, 0.2f, 0).from=1;
		yield return new WaitForSeconds (0.2f);
		obj.SetActive (false);
	}

	void tutorialEnd(bool skipFlag){
		
		// Only the skip path zeroes card 1's count, raises the clothes level by one and reports
		// the new level. Both paths save the tutorial flag, clear mTutorialStart and load the home
		// scene.
		if (skipFlag==true) {
			string key = MonoSingleton<Strings>.Instance.sbBuilder ().AppendFormat ("{0}_{1}", MonoSingleton<PlayerPrefsManager>.Instance.MAGIC_CARD, 1).ToString ();
			MonoSingleton<PlayerPrefsManager>.Instance.setPrefsInt (key, 0);

			int clothesLevel = MonoSingleton<PlayerPrefsManager>.Instance.getPrefsInt (MonoSingleton<PlayerPrefsManager>.Instance.MAGIC_CLOTHES);
			MonoSingleton<PlayerPrefsManager>.Instance.setPrefsInt (MonoSingleton<PlayerPrefsManager>.Instance.MAGIC_CLOTHES, clothesLevel + 1);
			Day7OfferwallAds.Instance.SendRetention("마법복 업그레이드 " + (clothesLevel + 1));

		}
		MonoSingleton<PlayerPrefsManager>.Instance.setPrefsBoolean (MonoSingleton<PlayerPrefsManager>.Instance.TUTORIAL, true);
		mTutorialStart = false;
		MonoSingleton<Main>.Instance.onNextScene (Main.SCENELIST.scene_home, true);
	}

	/// <summary>
	/// selectNo is 1-based, and the index i picks the prefix. For example, selectNo 1 with i 2
	/// gives "character_acc_1". Any tabItems beyond index 3 get an empty sprite name.
	/// </summary>
	void setTabItemData(int selectNo){

		string hairSpriteName = "character_hair";
		string clothesSpriteName = "character_clothes";
		string accessoriesSpriteName = "character_acc";
		string packageSpriteName = "character_pack";

		for (int i = 0; i < tabItems.Length; i++) {

			string spriteName = string.Empty;

			switch (i) {
			case 0:
				spriteName = MonoSingleton<Strings>.Instance.sbBuilder ().AppendFormat ("{0}_{1}", hairSpriteName, selectNo).ToString ();
				break;
			case 1:
				spriteName = MonoSingleton<Strings>.Instance.sbBuilder ().AppendFormat ("{0}_{1}", clothesSpriteName, selectNo).ToString ();
				break;
			case 2:
				spriteName = MonoSingleton<Strings>.Instance.sbBuilder ().AppendFormat ("{0}_{1}", accessoriesSpriteName, selectNo).ToString ();
				break;
			case 3:
				spriteName = MonoSingleton<Strings>.Instance.sbBuilder ().AppendFormat ("{0}_{1}", packageSpriteName, selectNo).ToString ();
				break;
			}
			tabItems [i].transform.Find("item").GetComponent<UISprite> ().spriteName = spriteName;
			// The name and price tables are indexed [selectNo-1][i], so each row needs at least
			// tabItems.Length entries.
			tabItems [i].transform.Find ("name").GetComponent<UILabel> ().text = MonoSingleton<StringDatas>.Instance.GIRL_ITEM_NAME[selectNo - 1][i];
			tabItems [i].transform.Find ("btn").Find("buy").Find ("txt").GetComponent<UILabel> ().text = MonoSingleton<Strings>.Instance.GIRL_ITEM_GOLD[selectNo - 1][i];
		}

	}

}
