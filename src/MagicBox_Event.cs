/*
 * Drives the magic box panel, where one card is spent to raise the clothes or stick level by one,
 * up to 3. On enable it resets the tabs, hides and restores the change-info area, shows the
 * current levels and stars, and fills each card slot from its saved count. The usual path is an
 * upgrade click, which shows the change-info area, then a card click, which sets mSelectCardNo and
 * shows that card in the slot, then nextClothes. nextClothes runs startItemUpgrade, which charges
 * gold, uses one card and hands off to MagicItem.OpenUpgradeMagicItem. It does this directly, or
 * by setting the card's Die animator flag and leaving the call to CardAni.endDie. The static
 * mBtnOpenNo, read on each enable, decides which of the use and upgrade buttons appear.
 */
using UnityEngine;
using System.Collections;

public class MagicBox_Event : EventManagerSingleTone<MagicBox_Event> {
	
	public GameObject gObjTopClothesInfo;
	public GameObject gObjTopStickInfo;
	public GameObject gObjMiddleClothesInfo;
	public GameObject gObjMiddleStickInfo;
	public UISprite[] gObjClothesStar;
	public UISprite[] gObjStickStar;
	
	public GameObject changeInfo;
	public UIToggle[] tabs;
	public GameObject[] uiCards;			// top cardobj
	public GameObject[] cards;				// child card obj
	public UILabel[] gObjCardCounts;
	public GameObject gObjUse;
	public GameObject gObjUpgrade;
	
	
	/// <summary>
	/// Static, and read on every enable by checkBtnGroup and by the use click: 2 and 3 show the use
	/// button for clothes and stick respectively, 4 shows upgrade, and any other value shows
	/// neither.
	/// </summary>
	public static int mBtnOpenNo;
	public static int mItem;
	
	/// <summary>
	/// Only a card click sets this, to the slot number taken from the button name; nextClothes
	/// refuses to upgrade while it is 0.
	/// </summary>
	private int mSelectCardNo;				// card Selected 0 : default
	/// <summary>
	/// 1 is clothes and 2 is stick. The clothes and stick clicks set it, and OnEnable does not
	/// reset it.
	/// </summary>
	private int mItemType = 1;
	
	private void OnEnable () {
		MonoSingleton<Main>.Instance.playEffect("e_openmagicbox", false, 0f, 0f);
		mSelectCardNo = 0;
		checkBtnGroup();
		
		// tab enable
		openTab(true);
		
		changeInfo.SetActive(false);
		// fadeOut leaves defaultCard at alpha 0 and inactive, so both are restored here and any
		// leftover TweenAlpha is stopped so it cannot fade the card again.
		changeInfo.transform.Find("defaultCard").gameObject.GetComponent<UISprite>().alpha = 1f;
		changeInfo.transform.Find("defaultCard").gameObject.SetActive(true);
		if(changeInfo.transform.Find("defaultCard").GetComponent<TweenAlpha>()){
			changeInfo.transform.Find("defaultCard").GetComponent<TweenAlpha>().enabled = false;
		}
		
		setDefaultItemData();
		setCardData();
		// Clears any card copy left in the slot from the previous visit.
		removeCardChild();
	}
	
	/// <summary>
	/// Saved levels start at 0 while sprite names are numbered from 1, so level 0 shows
	/// character_clothes_tran_1 and character_tran_st1 in both the top and middle info.
	/// </summary>
	private void setDefaultItemData () {
		int magicClothesLevel = MonoSingleton<PlayerPrefsManager>.Instance.getPrefsInt(MonoSingleton<PlayerPrefsManager>.Instance.MAGIC_CLOTHES);
		int magicStickLevel = MonoSingleton<PlayerPrefsManager>.Instance.getPrefsInt(MonoSingleton<PlayerPrefsManager>.Instance.MAGIC_STICK);
		
		string clothesSpriteName = MonoSingleton<Strings>.Instance.sbBuilder().AppendFormat("character_clothes_tran_{0}", magicClothesLevel + 1).ToString();
		string stickSpritName = MonoSingleton<Strings>.Instance.sbBuilder().AppendFormat("character_tran_st{0}", magicStickLevel + 1).ToString();
		
		gObjTopClothesInfo.transform.Find("img").GetComponent<UISprite>().spriteName = clothesSpriteName;
		gObjTopStickInfo.transform.Find("img").GetComponent<UISprite>().spriteName = stickSpritName;
		
		gObjMiddleClothesInfo.transform.Find("img").GetComponent<UISprite>().spriteName = clothesSpriteName;
		gObjMiddleStickInfo.transform.Find("img").GetComponent<UISprite>().spriteName = stickSpritName;
		
		// Stars at index 0 through the level are lit, so level 2 lights stars 0, 1 and 2, three in
		// all.
		for ( int i=0 ; i<gObjClothesStar.Length ; i++ ) {
			if(i <= magicClothesLevel){
				gObjClothesStar[i].spriteName = "p2_2_img_item_star_o";
			}else {
				gObjClothesStar[i].spriteName = "p2_2_img_item_star";
			}
		}
		
		for ( int i=0 ; i<gObjStickStar.Length ; i++ ) {
			if(i <= magicStickLevel){
				gObjStickStar[i].spriteName = "p2_2_img_item_star_o";
			}else {
				gObjStickStar[i].spriteName = "p2_2_img_item_star";
			}
		}
	}
	
	private void checkBtnGroup () {
		// Both buttons are hidden first so only the one matching mBtnOpenNo stays visible.
		gObjUse.SetActive(false);
		gObjUpgrade.SetActive(false);
		switch(mBtnOpenNo){
		case 2 :
			gObjUse.SetActive(true);;break;
		case 3 :
			gObjUse.SetActive(true);break;
		case 4 :
			gObjUpgrade.SetActive(true);break;
		}
	}
	
	/// <summary>
	/// true selects the first tab and false the second; the third is cleared in both cases.
	/// </summary>
	private void openTab ( bool flag ) {
		if(flag){
			tabs[0].Set(true, true);
			tabs[1].Set(false, true);
			tabs[2].Set(false, true);
		}else {
			tabs[0].Set(false, true);
			tabs[1].Set(true, true);
			tabs[2].Set(false, true);
		}
	}
	
	/// <summary>
	/// Dispatches on the clicked object's name; the card branch matches any name that contains
	/// card_.
	/// </summary>
	public override void OnClick(GameObject gui)
	{
		if("clothes".Equals(gui.name))
		{
			MonoSingleton<Main>.Instance.playEffect("e_button", false, 0f, 0f);
			mItemType = 1;
			
			int magicClothesLevel = MonoSingleton<PlayerPrefsManager>.Instance.getPrefsInt(MonoSingleton<PlayerPrefsManager>.Instance.MAGIC_CLOTHES);
			// At level 3 there is nothing left to upgrade, so the change-info area is hidden
			// instead of refreshed.
			if(magicClothesLevel >= 3){
				changeInfo.SetActive(false);	
			}else {
				// Only refreshes the data, so changeInfo keeps its active state; a card already
				// chosen is shown again for the new item type.
				StartCoroutine(setChangeInfoItmeData(mItemType, mSelectCardNo));
			}
		}
		else if("stick".Equals(gui.name))
		{
			MonoSingleton<Main>.Instance.playEffect("e_button", false, 0f, 0f);
			mItemType = 2;
			
			int magicStickLevel = MonoSingleton<PlayerPrefsManager>.Instance.getPrefsInt(MonoSingleton<PlayerPrefsManager>.Instance.MAGIC_STICK);
			if(magicStickLevel >= 3){
				changeInfo.SetActive(false);	
			}else {
				StartCoroutine(setChangeInfoItmeData(mItemType, mSelectCardNo));
			}
		}
		else if("use".Equals(gui.name))
		{
			MonoSingleton<Main>.Instance.playSingleffect("e_button");
			switch(mBtnOpenNo){
			case 2 :
				// When opened for clothes (2), a stick choice only shows a notice and returns with
				// the popup still open; case 3 is the mirror for the stick.
				if(mItemType == 2){
					string message = Localization.Get("MAGIC_DRESS_USE_MESSAGE");
					tallaDexSingleTone<Popup>.Instance.OpenPopUP("notice", message );
					return;
				}
				// Set before the use screen opens; CardAni.endAni and UpgradeMagicItem.fadeOut
				// clear it again.
				Main.mBtnClickOff = true;
				tallaDexSingleTone<MagicItem>.Instance.OpenUseMagicItem(1);
				break;
			case 3 :
				if(mItemType == 1){
					string message = Localization.Get("MAGIC_STICK_USE_MESSAGE");
					tallaDexSingleTone<Popup>.Instance.OpenPopUP("notice", message );
					return;
				}
				Main.mBtnClickOff = true;
				tallaDexSingleTone<MagicItem>.Instance.OpenUseMagicItem(2);
				break;
			}
			// Reached after either use, and also when mBtnOpenNo is neither 2 nor 3.
			tallaDexSingleTone<Popup>.Instance.ClosPopUP(false);
		}
		else if("upgrade".Equals(gui.name))
		{
			MonoSingleton<Main>.Instance.playSingleffect("e_button");
			// Stays 0 for an item type other than 1 or 2, which then passes the level check.
			int magicItemLevel = 0;
			if(mItemType == 1){
				magicItemLevel = MonoSingleton<PlayerPrefsManager>.Instance.getPrefsInt(MonoSingleton<PlayerPrefsManager>.Instance.MAGIC_CLOTHES);
			}else if(mItemType == 2) {
				magicItemLevel = MonoSingleton<PlayerPrefsManager>.Instance.getPrefsInt(MonoSingleton<PlayerPrefsManager>.Instance.MAGIC_STICK);
			}
			
			if(magicItemLevel >= 3){
				string message = Localization.Get("MAX_LEVEL_WARNING_LINES");
				tallaDexSingleTone<Popup>.Instance.OpenPopUP("notice", message );
			}else {
				StartCoroutine(setChangeInfoItmeData(mItemType, mSelectCardNo));
				// The data coroutine starts first; its fade and card copy happen only when a card
				// was already chosen.
				changeInfo.SetActive(true);	
			}
			
		}
		else if(gui.name.IndexOf("card_") >= 0)
		{
			MonoSingleton<Main>.Instance.playEffect("e_card", false, 0f, 0f);
			// Cards can be picked only after the upgrade click has shown changeInfo; otherwise the
			// notice's callback gets true and returns to the first tab.
			if(!changeInfo.activeSelf){
				string message = Localization.Get("UPGRADE_ITEM_SELECT_MESSAGE");
				tallaDexSingleTone<Popup>.Instance.OpenPopUP("notice", message, new Popup.CALLBACK(noCardCallBack), true );
				return;
			}
			
			// Takes the number after the first underscore: card_2 gives 2, which later indexes
			// cards[1] and uiCards[1].
			mSelectCardNo = int.Parse( gui.name.Split('_')[ 1 ] );
			StartCoroutine(setChangeInfoItmeData(mItemType, mSelectCardNo));
		}
		else if("nextClothes".Equals(gui.name))
		{
			MonoSingleton<Main>.Instance.playSingleffect("e_button");
			// With no card chosen, the notice callback gets false and switches to the second tab.
			if(mSelectCardNo > 0){
				startItemUpgrade();
			}else {
				string message = Localization.Get("MAGIC_CARD_SELECT_MESSAGE");
				tallaDexSingleTone<Popup>.Instance.OpenPopUP("notice", message, new Popup.CALLBACK(noCardCallBack), false );
			}
		}
	}
	
	/// <summary>
	/// Slots are numbered from 1, so uiCards[i] shows card i+1. A count of 0 hides the slot's art
	/// and disables its parent's collider so it cannot be clicked. A negative count matches neither
	/// branch and leaves the slot as it was.
	/// </summary>
	private void setCardData (){
		for ( int i=0 ; i<uiCards.Length ; i++ ) {
			int cardCount = setCardCount(i + 1);
			if(cardCount == 0){
				setCardUI(uiCards[i], false);
			}else if (cardCount > 0){
				setCardUI(uiCards[i], true);
			}
		}
	}
	
	private void setCardUI ( GameObject obj, bool flag){
		obj.transform.parent.GetComponent<BoxCollider2D>().enabled =  flag;
		obj.transform.Find("bg").gameObject.SetActive(flag);
		obj.transform.Find("icon").gameObject.SetActive(flag);
		obj.transform.Find("name").gameObject.SetActive(flag);
	}
	
	/// <summary>
	/// Reads the saved count for card cardNo from the MAGIC_CARD prefix, an underscore and the
	/// number, writes it into label cardNo-1 and returns it; it saves nothing.
	/// </summary>
	private int setCardCount ( int cardNo ) {
		string keyName = MonoSingleton<Strings>.Instance.sbBuilder()
			.AppendFormat("{0}_{1}", MonoSingleton<PlayerPrefsManager>.Instance.MAGIC_CARD, cardNo).ToString();
		int cardCount = MonoSingleton<PlayerPrefsManager>.Instance.getPrefsInt(keyName);
		gObjCardCounts[cardNo - 1].text = cardCount.ToString();
		return cardCount;
	}
	
	/// <summary>
	/// Needs mSelectCardNo of at least 1, which nextClothes checks, because it indexes
	/// uiCards[mSelectCardNo - 1].
	/// </summary>
	public void startItemUpgrade(){
		int magicItemLevel = 0;
		if(mItemType == 1){
			magicItemLevel = MonoSingleton<PlayerPrefsManager>.Instance.getPrefsInt(MonoSingleton<PlayerPrefsManager>.Instance.MAGIC_CLOTHES);
		}else if(mItemType == 2) {
			magicItemLevel = MonoSingleton<PlayerPrefsManager>.Instance.getPrefsInt(MonoSingleton<PlayerPrefsManager>.Instance.MAGIC_STICK);
		}
		
		// The cost of going up from level L is entry L+1, so clothes at level 0 read entry 1.
		// setChangeInfoItmeData shows the price from the same index.
		int upgradeCostGold = int.Parse(MonoSingleton<Strings>.Instance.MAGIC_ITEM_UPGRADE_GOLD[magicItemLevel + 1]);
		// The package owner pays 0, the price the panel shows.
		if(MonoSingleton<PlayerPrefsManager>.Instance.getPrefsBoolean(MonoSingleton<PlayerPrefsManager>.Instance.SPECIAL_PACKAGE_KEY)){
			upgradeCostGold = 0;
		}
		// Gold is checked before anything is spent; when it falls short nothing changes and the
		// popup's callback goes to Main.goldFailOpenOfferwall.
		if(MonoSingleton<PlayerPrefsManager>.Instance.getPrefsGold() < upgradeCostGold){
			string message = Localization.Get("HEART_LACK_MESSAGE");
			tallaDexSingleTone<Popup>.Instance.OpenPopUP("notice", message, new Popup.CALLBACK(MonoSingleton<Main>.Instance.goldFailOpenOfferwall) );
			return;
		}
		
		// Gold is taken and the title bar refreshed before the card count changes.
		MonoSingleton<PlayerPrefsManager>.Instance.setPrefsGold(-upgradeCostGold);
		MonoSingleton<Main>.Instance.titleBar.GetComponent<TitleView>().viewGoldUI();
		// Cleared by UpgradeMagicItem.fadeOut once the upgrade screen has faded.
		Main.mBtnClickOff = true;
		
		// Re-reads the stored count instead of the label. With 1 card the result is 0, and a
		// stored 0 is clamped to 0 rather than saved as -1.
		int cardCount = setCardCount(mSelectCardNo);
		--cardCount;
		if(cardCount <= 0) cardCount = 0;
		
		string keyName = MonoSingleton<Strings>.Instance.sbBuilder()
			.AppendFormat("{0}_{1}", MonoSingleton<PlayerPrefsManager>.Instance.MAGIC_CARD, mSelectCardNo).ToString();
		MonoSingleton<PlayerPrefsManager>.Instance.setPrefsInt(keyName, cardCount);
		
		// When the last copy is used, the slot's Animator gets the Die flag and the upgrade waits
		// for CardAni.endDie to call bindMagicItemUpgrade. With cards left, for example 3 becoming
		// 2, the upgrade opens at once.
		if(cardCount <= 0){
			Animator anim = uiCards[mSelectCardNo - 1].GetComponent<Animator>();
			anim.SetBool("Die", true);
		}else {
			bindMagicItemUpgrade();
		}
	}
	
	public void bindMagicItemUpgrade () {
		// OpenUpgradeMagicItem raises the saved level for mItemType and closes the current popup.
		tallaDexSingleTone<MagicItem>.Instance.OpenUpgradeMagicItem( mSelectCardNo, mItemType );
	}
	
	private void noCardCallBack(bool bOK,object caller)
	{
		// Casts caller straight to bool. The two popups in OnClick that register this callback
		// pass true or false as their last argument, which selects the first or second tab.
		bool isObj = (bool)caller;
		openTab(isObj);
	}
	
	/// <summary>
	/// Fills the current and next item images, the name and the price. When a card is chosen, it
	/// then fades out the placeholder and puts a copy of that card in the slot. For clothes at
	/// level 1 the images are character_clothes_tran_2 and _3, and the price is
	/// MAGIC_ITEM_UPGRADE_GOLD[2].
	/// </summary>
	public IEnumerator setChangeInfoItmeData ( int itemType, int cardNo ) {
		string nowItemSpriteName = string.Empty;
		string nextItemSpriteName = string.Empty;
		
		int itemLevel = 0;
		string itemName = string.Empty;
		string upgradeCost = string.Empty;
		if(itemType == 1){
			itemLevel = MonoSingleton<PlayerPrefsManager>.Instance.getPrefsInt(MonoSingleton<PlayerPrefsManager>.Instance.MAGIC_CLOTHES);
			nowItemSpriteName = MonoSingleton<Strings>.Instance.sbBuilder().AppendFormat("character_clothes_tran_{0}", itemLevel + 1).ToString();
			nextItemSpriteName = MonoSingleton<Strings>.Instance.sbBuilder().AppendFormat("character_clothes_tran_{0}", itemLevel + 2).ToString();
			itemName = Localization.Get("MAGICAL_DRESS");
			upgradeCost = MonoSingleton<Strings>.Instance.MAGIC_ITEM_UPGRADE_GOLD[itemLevel + 1];
		}else if(itemType == 2) {
			itemLevel = MonoSingleton<PlayerPrefsManager>.Instance.getPrefsInt(MonoSingleton<PlayerPrefsManager>.Instance.MAGIC_STICK);
			nowItemSpriteName = MonoSingleton<Strings>.Instance.sbBuilder().AppendFormat("character_tran_st{0}", itemLevel + 1).ToString();
			nextItemSpriteName = MonoSingleton<Strings>.Instance.sbBuilder().AppendFormat("character_tran_st{0}", itemLevel + 2).ToString();
			itemName = Localization.Get("MAGICAL_STICK");
			upgradeCost = MonoSingleton<Strings>.Instance.MAGIC_ITEM_UPGRADE_GOLD[itemLevel + 1];
		}
		
		// package flag
		if(MonoSingleton<PlayerPrefsManager>.Instance.getPrefsBoolean(MonoSingleton<PlayerPrefsManager>.Instance.SPECIAL_PACKAGE_KEY)){
			upgradeCost = "0";
		}
		
		changeInfo.transform.Find("clothes").Find("img").GetComponent<UISprite>().spriteName = nowItemSpriteName;
		changeInfo.transform.Find("clothes").Find("name").GetComponent<UILabel>().text = itemName;
		
		changeInfo.transform.Find("nextClothes").Find("img").GetComponent<UISprite>().spriteName = nextItemSpriteName;
		changeInfo.transform.Find("nextClothes").Find("price").Find("txt").GetComponent<UILabel>().text = upgradeCost;
		
		// A price of 0, which the package flag forces, hides the price badge; upgradeCost must
		// parse as an integer here.
		if(int.Parse(upgradeCost) == 0){
			changeInfo.transform.Find("nextClothes").Find("price").gameObject.SetActive(false);
		}else {
			changeInfo.transform.Find("nextClothes").Find("price").gameObject.SetActive(true);
		}
		
		
		if(cardNo > 0){
			// Waits for the 0.2 s fade so the placeholder is gone before the card copy appears.
			yield return StartCoroutine(fadeOut(changeInfo.transform.Find("defaultCard").gameObject));
			
			// reset card image: earlier card copies are cleared after the fade, so only one card
			// sits in the slot even when cards are clicked within it.
			removeCardChild();
			// Copies cards[cardNo - 1] under the card node, at the slot's origin and unit scale,
			// where removeCardChild will find it.
			GameObject cardObj = (GameObject)Instantiate(cards[cardNo - 1]);
			cardObj.transform.parent = changeInfo.transform.Find("card").transform;
			cardObj.transform.localPosition = new Vector3(0f, 0f, 0f);
			cardObj.transform.localScale = new Vector3(1f, 1f, 1f);
			
			Animator anim = cardObj.GetComponent<Animator>();
			anim.SetBool("Use", true);
		}
	}
	
	/// <summary>
	/// Tweens alpha from 1 to 0 over 0.2 s, waits the same time, then deactivates the object;
	/// OnEnable undoes both for defaultCard.
	/// </summary>
	public IEnumerator fadeOut(GameObject obj){
		TweenAlpha.Begin(obj, .2f, 0).from = 1;
		yield return new WaitForSeconds(.2f);
		obj.SetActive(false);
	}
	
	
	private void removeCardChild () {
		// Destroys every copy under the card node; runs on enable and before each new copy.
		NGUITools.DestroyChildren(changeInfo.transform.Find("card"));
	}
	
}
