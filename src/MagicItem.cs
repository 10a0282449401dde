/*
 * Opens the two result screens of the magic box. OpenUseMagicItem dresses the character or sets up
 * the stick for the saved level, then shows the use screen. OpenUpgradeMagicItem raises the saved
 * clothes or stick level by one and builds the upgrade screen from the level before the raise.
 * Each panel's alpha is set to 1 before it is activated, so a panel that faded out earlier comes
 * back visible.
 */
using UnityEngine;

public class MagicItem : EventManagerSingleTone<MagicItem> {
	
	public GameObject gObjUseMagicItemClothes;
	public GameObject gObjUseMagicItemClothesSpecial;
	public GameObject gObjUseMagicItemStick;
	public GameObject bObjMagicItemUpgrade;
	
	public Saebom saebom;
	public Stick stick;
	
	public void OpenUseMagicItem ( int type ) {
		//type //1 2 3
		if(type == 1){
			int clothesLevel = MonoSingleton<PlayerPrefsManager>.Instance.getPrefsInt(MonoSingleton<PlayerPrefsManager>.Instance.MAGIC_CLOTHES);
			
			saebom.useMagicItemCharacterSetting( clothesLevel + 1 );
			
			gObjUseMagicItemClothes.GetComponent<UIPanel>().alpha = 1;
			gObjUseMagicItemClothes.SetActive(true);
			
		}else if(type == 2) {
			int stickLevel = MonoSingleton<PlayerPrefsManager>.Instance.getPrefsInt(MonoSingleton<PlayerPrefsManager>.Instance.MAGIC_STICK);
			stick.useMagicItemStick(stickLevel + 1);
			
			gObjUseMagicItemStick.GetComponent<UIPanel>().alpha = 1;
			gObjUseMagicItemStick.SetActive(true);
			
		}else if(type == 3) {
			saebom.useMagicItemCharacterSetting( 99 );
			
			gObjUseMagicItemClothes.GetComponent<UIPanel>().alpha = 1;
			gObjUseMagicItemClothes.SetActive(true);
		}
	}
	
	public void OpenUpgradeMagicItem ( int selectCardNo, int itemType ) {
		
		TweenAlpha ta = bObjMagicItemUpgrade.transform.Find("bg").GetComponent<TweenAlpha>();
		// Restarts the background tween from its beginning each time the screen opens.
		ta.ResetToBeginning();
		ta.PlayForward();
		
		int itemLevel = 0;
		string kingdomText = string.Empty;

		// The level is read and saved as level plus one, while the old level goes to
		// setObjectData: clothes at 1 become 2, and the screen is built with 1. An item type other
		// than 1 or 2 leaves the level at 0 and saves nothing.
		if(itemType == 1){
			itemLevel = MonoSingleton<PlayerPrefsManager>.Instance.getPrefsInt(MonoSingleton<PlayerPrefsManager>.Instance.MAGIC_CLOTHES);
			MonoSingleton<PlayerPrefsManager>.Instance.setPrefsInt(MonoSingleton<PlayerPrefsManager>.Instance.MAGIC_CLOTHES, itemLevel + 1);
			 kingdomText = string.Format("마법복 업그레이 {0}", itemLevel + 1);
		}else if(itemType == 2) {
			itemLevel = MonoSingleton<PlayerPrefsManager>.Instance.getPrefsInt(MonoSingleton<PlayerPrefsManager>.Instance.MAGIC_STICK);
			MonoSingleton<PlayerPrefsManager>.Instance.setPrefsInt(MonoSingleton<PlayerPrefsManager>.Instance.MAGIC_STICK, itemLevel + 1);
			kingdomText = string.Format("마법봉 업그레이드 {0}", itemLevel + 1);
		}
		Day7OfferwallAds.Instance.SendRetention(kingdomText);

		bObjMagicItemUpgrade.GetComponent<UpgradeMagicItem>().setObjectData( itemLevel, selectCardNo, itemType );
		bObjMagicItemUpgrade.GetComponent<UIPanel>().alpha = 1;
		bObjMagicItemUpgrade.SetActive(true);
		
		tallaDexSingleTone<Popup>.Instance.ClosPopUP(false);
	}
	
}
