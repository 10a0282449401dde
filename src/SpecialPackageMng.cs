/*
 * Applies the effects of two purchasable packages. Main's purchase events are subscribed while the
 * object is enabled, and the public Buy methods run the same steps directly. The first package
 * unlocks one item per item type from a fixed set, raises the charm score, equips each item,
 * refreshes the home screen look and opens a share window. The second only stores its purchased
 * flag. EquipItem and StripItem write the equipped item number for each type to prefs, and
 * LookChange rebuilds the character's look from those values and then raises OnBuyProcessFinish.
 */
using UnityEngine;

public class SpecialPackageMng : EventManager
{
	public static System.Action OnBuyProcessFinish;

	public SpecialPackageMng()	{}
	public static SpecialPackageMng Instance { get; set; }

	void Awake()
	{
		// The last instance to wake becomes the shared one.
		Instance = this;	
	}

	void OnEnable()
	{
		// Handlers are removed in OnDisable, so a disabled manager does not react to purchases.
		MonoSingleton<Main>.Instance.OnBuyPakage += OnBuypackage;
		MonoSingleton<Main>.Instance.OnBuyPakage2 += OnBuypackage2;
	}

	void OnDisable()
	{
		MonoSingleton<Main>.Instance.OnBuyPakage -= OnBuypackage;
		MonoSingleton<Main>.Instance.OnBuyPakage2 -= OnBuypackage2;
	}
	

	public void BuyPackage()
	{
		BuyProcess();
	}
	

	public void BuyPackage2()
	{
		BuyProcess2();
	}
	

	private void OnBuypackage()
	{
		BuyProcess();
	}
	
	private void OnBuypackage2()
	{
		BuyProcess2();
	}


	private void BuyProcess()
	{
		//특별 패키지킷 0번 아이템을 구매하면, 모든 의상을 각각 +100 만큼 점수를 올려준다.
		for(int itemType=0; itemType < (int)eITEM_TYPE.ACCESSORY_LEN; itemType++ ){
			// The item number for this type comes from the row of the item table for that setting,
			// parsed from text.
			int itemNo = int.Parse(MonoSingleton<Strings>.Instance.GIRL_ITEM_NO[(int)eSOO_BOM_SETTING._3_LOVER][itemType]);
			string stItemType = MonoSingleton<Strings>.Instance.sbBuilder().AppendFormat("{0}_{1}_{2}",MonoSingleton<PlayerPrefsManager>.Instance.GIRL_ITEM, itemType, itemNo).ToString();
			MonoSingleton<PlayerPrefsManager>.Instance.setPrefsBoolean(stItemType,true);
			// The package flag is set again on every pass; a single write would give the same
			// result.
			MonoSingleton<PlayerPrefsManager>.Instance.setPrefsBoolean(MonoSingleton<PlayerPrefsManager>.Instance.SPECIAL_PACKAGE_KEY,true);

			int charmScore = MonoSingleton<PlayerPrefsManager>.Instance.getPrefsInt(MonoSingleton<PlayerPrefsManager>.Instance.LOOK_CHARM_SCORE);

			switch( itemType ) {
			// Only types 0 to 2 add points, so with three types the score rises by 300 in total.
			case 0:	charmScore += 100; break;	//	상의
			case 1:	charmScore += 100; break;	//	하의
			case 2:	charmScore += 100; break;	//	악세서리
			}

			MonoSingleton<PlayerPrefsManager>.Instance.setPrefsInt(MonoSingleton<PlayerPrefsManager>.Instance.LOOK_CHARM_SCORE, charmScore);
			SliderCharmRenew();

			// Equipping each item calls LookChange each time, so the look and OnBuyProcessFinish
			// update once per item type.
			EquipItem(itemType, itemNo);
		}

		if(tallaDexSingleTone<Home_Event>.Instance)
		{
			string stTwitText = Localization.Get("FREE_PASS_PACKAGE",true);

			tallaDexSingleTone<Home_Event>.Instance.twitterWindow.GetComponent<TwitterToItemBuy>().SetPostData(stTwitText, TwitterToItemBuy.EItemType.package, "+100");
			tallaDexSingleTone<Home_Event>.Instance.twitterWindow.SetActive(true);
			tallaDexSingleTone<Home_Event>.Instance.twitterWindow.GetComponent<TwitterToItemBuy>().showChr = TwitterToItemBuy.EShowChr.Saebom;
		}

		Home_Event.mHeartPackageFlag = true;
		// These two lines run whether or not the home screen exists.
		tallaDexSingleTone<Home_Event>.Instance.ViewPackageBtn();
	}
	
	private void BuyProcess2()
	{
		MonoSingleton<PlayerPrefsManager>.Instance.setPrefsBoolean(MonoSingleton<PlayerPrefsManager>.Instance.SPECIAL_PACKAGE2_KEY, true);
		
		tallaDexSingleTone<Home_Event>.Instance.ViewPackageBtn();
	}
	
	/// <summary>
	/// Equips the item.
	/// </summary>
	/// <param name="_itemType">0 : 상의, 1: 하의, 2: 악세서리</param>
	/// <param name="_itemNo">Item no.</param>
	public void EquipItem(int _itemType, int _itemNo, bool _isLookChange = true)
	{
		// The equipped item for a type is stored under a key made of the item-on prefix and the
		// type number.
		string itemOn = MonoSingleton<Strings>.Instance.sbBuilder().AppendFormat("{0}_{1}", MonoSingleton<PlayerPrefsManager>.Instance.GIRL_ITEM_ON, _itemType).ToString();
		MonoSingleton<PlayerPrefsManager>.Instance.setPrefsInt(itemOn, _itemNo);

		MonoSingleton<Main>.Instance.playSingleffect("e_changelook");

		if(_isLookChange) LookChange();
	}


	/// <summary>
	/// Strips the item.
	/// </summary>
	/// <param name="_itemType">Item type.</param>
	public void StripItem(int _itemType)
	{
		
		string itemOn = MonoSingleton<Strings>.Instance.sbBuilder().AppendFormat("{0}_{1}", MonoSingleton<PlayerPrefsManager>.Instance.GIRL_ITEM_ON, _itemType).ToString();
		// Zero matches no case in LookChange, so that slot counts as empty.
		MonoSingleton<PlayerPrefsManager>.Instance.setPrefsInt(itemOn, 0);

		LookChange();
	}



	/// <summary>
	/// Looks the change.
	/// </summary>
	private void LookChange()
	{
		int upper_type = -1;
		string clothes = null;
		int intimate_type = -1;
		int acce_type = -1;
		string acce = null;
		// Each slot's stored item number picks a category and variant: 1, 4, 7 give upper 0 to 2;
		// 2, 5, 8 give underwear 1 to 3; 3, 6, 9 give accessory 0 to 2; the magic settings give 3,
		// 4 and 3. For example, slots holding 4 and 8 give upper 1 and GIRL_CLOTHES[3]. If two
		// slots map to the same category, the later slot wins.
		for(int itemType=0; itemType < (int)eITEM_TYPE.ACCESSORY_LEN; itemType++ )
		{
			string tempStr = MonoSingleton<Strings>.Instance.sbBuilder().AppendFormat("{0}_{1}",MonoSingleton<PlayerPrefsManager>.Instance.GIRL_ITEM_ON,itemType).ToString();
			int itemOn = MonoSingleton<PlayerPrefsManager>.Instance.getPrefsInt(tempStr);

			switch(itemOn)
			{

				case 1:	
				case 4:	
				case 7:
					if(itemOn.Equals(1)) 	upper_type = 0;
					if(itemOn.Equals(4)) 	upper_type = 1;
					if(itemOn.Equals(7)) 	upper_type = 2;
					break;

				case 2: 
				case 5:	
				case 8: 
					if(itemOn.Equals(2)) 	intimate_type = 1;
					if(itemOn.Equals(5)) 	intimate_type = 2;
					if(itemOn.Equals(8)) 	intimate_type = 3;
					break;

				case 3:	
				case 6: 
				case 9: 
					if(itemOn.Equals(3)) 	acce_type = 0;
					if(itemOn.Equals(6)) 	acce_type = 1;
					if(itemOn.Equals(9)) 	acce_type = 2;
					break;

				case (int)eSOO_BOM_SETTING._21_MAGIC_UPPER:	
					upper_type = 3; 
					break;
					
				case (int)eSOO_BOM_SETTING._22_MAGIC_INTIMATE: 
					intimate_type = 4;
					break;
					
				case (int)eSOO_BOM_SETTING._23_MAGIC_ACC: 
					acce_type = 3;
					break;
			}	
		}

		// -1 means nothing is worn in that category, so null is passed instead of an image.
		if(intimate_type >= 0) {
			clothes = MonoSingleton<ImgDatas>.Instance.GIRL_CLOTHES[intimate_type];
		}
		else {
			clothes = null;
		}

		if(acce_type >= 0) {
			acce = MonoSingleton<ImgDatas>.Instance.GIRL_ACCESSORY[acce_type];
		}
		else {
			acce = null;
		}

		if(tallaDexSingleTone<Home_Event>.Instance)
		{
			tallaDexSingleTone<Home_Event>.Instance.saebom.characterSetting(null, upper_type, clothes, acce);
			tallaDexSingleTone<Home_Event>.Instance.gObjGirlClothsParticle.SetActive(true);
		}

		if(OnBuyProcessFinish != null)
		{
			OnBuyProcessFinish();
		}
	}

	/// <summary>
	/// Gives the heart.
	/// </summary>
	/// <param name="_value">Value.</param>
	private void GiveHeart(int _value)
	{
		// The value is passed to setPrefsGold, then the title bar redraws its gold display.
		MonoSingleton<PlayerPrefsManager>.Instance.setPrefsGold( _value );
		MonoSingleton<Main>.Instance.titleBar.GetComponent<TitleView>().viewGoldUI();
	}

	private void SliderCharmRenew()
	{
		if(tallaDexSingleTone<Home_Event>.Instance == null)
		{
			return;
		}

        int charmScore = MonoSingleton<PlayerPrefsManager>.Instance.getPrefsInt(MonoSingleton<PlayerPrefsManager>.Instance.LOOK_CHARM_SCORE);
		// This works out to score / 300, so a score of 150 fills half the slider and 300 fills it.
		float charmSlider = charmScore / 300.0f * 100.0f / 100.0f;
        tallaDexSingleTone<Home_Event>.Instance.uSliderCharm.value = charmSlider;
	}

	
	/// <summary>
	/// 특별패키지
	/// </summary>
	public void UseSpecialMagicItem()
	{
		Main.mBtnClickOff = true;
		
		MonoSingleton<Main>.Instance.isPakageTranBtn = true;

		// Open number 2 shows the lover item and 3 the poor item; any other value opens nothing,
		// but the popup still closes.
		switch(MagicBox_Event.mBtnOpenNo)
		{
		case 2: tallaDexSingleTone<MagicItem>.Instance.OpenUseMagicItem((int)eSOO_BOM_SETTING._3_LOVER); break;
		case 3: tallaDexSingleTone<MagicItem>.Instance.OpenUseMagicItem((int)eSOO_BOM_SETTING._2_POOR); break;
		}

		tallaDexSingleTone<Popup>.Instance.ClosPopUP();
	}	
}
