/*
 * Fills and dismisses the upgrade result screen that MagicItem.OpenUpgradeMagicItem shows.
 * setObjectData receives the level before the raise and picks the outline, card, item image and
 * stars for the new level. endAni fades the screen out over one second, moves an active tutorial
 * on, clears Main.mBtnClickOff and deactivates the screen.
 */
using UnityEngine;
using System.Collections;

public class UpgradeMagicItem : MonoBehaviour {
	
	public GameObject gObjItemWhite;
	public GameObject gObjCard;
	public GameObject gObjMagicClothes;
	public GameObject gObjMagicStick;
	public UISprite[] stars;
	
	public void effectPlay( int type ) {
		string effectName = string.Empty;
		// Types 1 and 2 pick the two level-up sounds; any other type passes an empty name.
		if(type ==1){
			effectName = "e_levelup_indicator";
		}else if(type == 2){
			effectName = "e_levelup_result";
		}
		MonoSingleton<Main>.Instance.playSingleffect(effectName);
	}
	
	public void setObjectData ( int itemLevel, int cardNo, int upgradeType ) {
		
		int magicStarCount = 0;
		
		// With type 1, level 1 and card 2 the names are indicator_magic_1_02 and
		// indicator_magic_3_02. The 0 is literal, so a value of 10 would give _010.
		string outLineSpriteName = MonoSingleton<Strings>.Instance.sbBuilder().AppendFormat("indicator_magic_{0}_0{1}", upgradeType, itemLevel + 1).ToString();
		string cardSpriteName = MonoSingleton<Strings>.Instance.sbBuilder().AppendFormat("indicator_magic_3_0{0}", cardNo).ToString();
		
		gObjItemWhite.GetComponent<UISprite>().spriteName = outLineSpriteName;
		gObjCard.GetComponent<UISprite>().spriteName = cardSpriteName;
		
		
		if(upgradeType == 1){
			// Item images use the level plus two, which is the level after the raise: clothes at 1
			// load g1_c_tran_3_i from MagicClothes.
			string magicClothesName = MonoSingleton<Strings>.Instance.sbBuilder().AppendFormat("g1_c_tran_{0}_i", itemLevel + 2).ToString();
			magicStarCount = itemLevel + 1;
			
			gObjMagicClothes.GetComponent<UI2DSprite>().sprite2D = MonoSingleton<ResourceManager>.Instance.GetSpriteRes("MagicClothes", magicClothesName);
			gObjMagicClothes.SetActive(true);
			gObjMagicStick.SetActive(false);
		}else if(upgradeType == 2) {
			string magicClothesName = MonoSingleton<Strings>.Instance.sbBuilder().AppendFormat("g1_tran{0}", itemLevel + 2).ToString();
			magicStarCount = itemLevel + 1;
			
			gObjMagicStick.GetComponent<UI2DSprite>().sprite2D = MonoSingleton<ResourceManager>.Instance.GetSpriteRes("MagicStick", magicClothesName);
			gObjMagicClothes.SetActive(false);
			gObjMagicStick.SetActive(true);
		}
		
		// Lights stars 0 through level plus one. From level 1 that is stars 0, 1 and 2, the same
		// three MagicBox_Event lights for the new level 2; an upgradeType other than 1 or 2 lights
		// only star 0.
		for ( int i=0 ; i<stars.Length ; i++ ) {
			if(i <= magicStarCount){
				stars[i].spriteName = "p2_2_img_item_star_o";
			}else {
				stars[i].spriteName = "p2_2_img_item_star";
			}
		}
		
	}
	
	public void endAni () {
		StartCoroutine(fadeOut());
	}
	
	public IEnumerator fadeOut () {
		TweenAlpha.Begin(gameObject, 1f, 0).from = 1;
		yield return new WaitForSeconds(1f);
		
		// The tutorial check runs after the fade, so the next step starts once the screen is gone.
		if(tallaDexSingleTone<Tutorial_Event>.Instance != null && Tutorial_Event.mTutorialStart){
			tallaDexSingleTone<Tutorial_Event>.Instance.tutorialNext();
		}
		
		Main.mBtnClickOff = false;
		gameObject.SetActive(false);
		
	}
	
}
