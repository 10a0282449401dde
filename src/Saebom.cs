/*
 * Draws the Saebom character by switching child objects on or off and setting their sprites.
 * characterSetting takes one of two paths, chosen by the static mMagicClothesFlag. When the flag
 * is set, it shows the magic outfit, loaded from the "MagicClothes" sprite set. Otherwise it shows
 * the equipped hair, clothes and accessory that the caller passes in. useMagicItemCharacterSetting
 * swaps the outfit sprites for a given item level, and IsEquipPakage checks the equip slots for
 * the full package.
 */
using UnityEngine;

/// <summary>
/// Saebom.cs
/// 이 스크립트는 새봄이 캐릭터 제어를 담당하는 스크립트이빈다.
/// </summary>
public class Saebom : MonoBehaviour {
	/// <summary>
	/// Shared by every instance. While true, characterSetting ignores the hair, clothes and
	/// accessory arguments and draws the magic outfit; DateStart_Event.giveUpCallBack resets it to
	/// false.
	/// </summary>
	public static bool
		mMagicClothesFlag;

	public GameObject
		hairBack,
		body,
		clothes,
		face,
		face_ani,
		hairFront,
		defaultHairAccessory,
		eyebrow,
		accessory,
		magic_clothes,
		magic_hairFront,
		white_clothes;

	/// <summary>
	/// A null faceName or "g1_a_1" shows the animated face. Any other faceName needs at least three
	/// underscore parts, because the third part picks the eyebrow: "g1_a_3" gives "g1_b_3". A
	/// negative hairNo means the default hair.
	/// </summary>
	public void characterSetting(string faceName, int hairNo, string clothesName, string accessoryName) {
		this.gameObject.SetActive(true);

		if(mMagicClothesFlag){
			bool ret = IsEquipPakage();
			clothes.SetActive(false);//옷 끔
			face.SetActive(true);
			hairFront.SetActive(false);
			eyebrow.SetActive(true);
			accessory.SetActive(false);
			face_ani.SetActive(false);

			// The stored magic clothes number is shifted up by one in the sprite names, so a
			// stored 0 loads "g1_c_tran_1" and "g1_h_tran_1".
			int magicClothesNo = MonoSingleton<PlayerPrefsManager>.Instance.getPrefsInt(MonoSingleton<PlayerPrefsManager>.Instance.MAGIC_CLOTHES);
			string spriteName1 = MonoSingleton<Strings>.Instance.sbBuilder().AppendFormat("g1_c_tran_{0}", (magicClothesNo+1)).ToString();
			string spriteName2 = MonoSingleton<Strings>.Instance.sbBuilder().AppendFormat("g1_h_tran_{0}", (magicClothesNo+1)).ToString();

			// Wearing the full package, or the package transform button state on Main, forces
			// level 5 sprites and shows the accessory.
			if (ret || MonoSingleton<Main>.Instance.isPakageTranBtn) {
				accessory.SetActive(true);
				spriteName1 = "g1_c_tran_5";
				spriteName2 = "g1_h_tran_5";
			}

			magic_clothes.SetActive(true);
			magic_hairFront.SetActive(true);
			magic_clothes.GetComponent<UI2DSprite>().sprite2D = MonoSingleton<ResourceManager>.Instance.GetSpriteRes("MagicClothes", spriteName1);
			magic_hairFront.GetComponent<UI2DSprite>().sprite2D = MonoSingleton<ResourceManager>.Instance.GetSpriteRes("MagicClothes", spriteName2);

			if (ret || MonoSingleton<Main>.Instance.isPakageTranBtn) {
				hairBack.GetComponent<UISprite>().spriteName = "g1_h_back_6";
			}else{
				hairBack.GetComponent<UISprite>().spriteName = "g1_h_back_1";
			}

			eyebrow.GetComponent<UISprite>().spriteName = "g1_b_1";

			if(faceName == null || "g1_a_1".Equals(faceName)) {
				face.GetComponent<UISprite>().spriteName = "g1_a_1";
				face.SetActive(false);
				eyebrow.SetActive(false);
				face_ani.SetActive(true);	
			}else{
				string tempStr = faceName.Split('_')[2];
				eyebrow.GetComponent<UISprite>().spriteName = MonoSingleton<Strings>.Instance.sbBuilder().AppendFormat("g1_b_{0}",tempStr).ToString();
				face.GetComponent<UISprite>().spriteName = faceName;
			}

		}else{
			bool isHairAccessoryOff = false;
			
			face.SetActive(true);
			clothes.SetActive(true);
			hairFront.SetActive(true);
			eyebrow.SetActive(true);
			
			face_ani.SetActive(false);
			accessory.SetActive(false);

			if (magic_clothes != null || magic_hairFront != null) {
				magic_clothes.SetActive(false);
				magic_hairFront.SetActive(false);
			}

			eyebrow.GetComponent<UISprite>().spriteName = "g1_b_1";

			if(faceName == null || "g1_a_1".Equals(faceName)) {
				face.GetComponent<UISprite>().spriteName = "g1_a_1";
				face.SetActive(false);
				eyebrow.SetActive(false);
				face_ani.SetActive(true);	
			}else{
				string tempStr = faceName.Split('_')[2];
				eyebrow.GetComponent<UISprite>().spriteName = MonoSingleton<Strings>.Instance.sbBuilder().AppendFormat("g1_b_{0}",tempStr).ToString();
				face.GetComponent<UISprite>().spriteName = faceName;
			}
			
			// With no hair item, the default front and back hair are used, and the default hair
			// accessory can stay visible.
			if(hairNo < 0){
				hairBack.GetComponent<UISprite>().spriteName = "g1_h_back_1";
				hairFront.GetComponent<UISprite>().spriteName = "g1_h_top_1_0";
				isHairAccessoryOff = false;
			}else{
				string tempHairBackItemStr = string.Empty;
				string tempHairFrontStr = string.Empty;
				
				// Only 0 to 3 have sprites here; any other value leaves both names empty.
				switch(hairNo){
				case 0:
					tempHairBackItemStr = "g1_h_back_2";
					tempHairFrontStr = "g1_h_top_2";
					break;
				case 1:
					tempHairBackItemStr = "g1_h_back_3";
					tempHairFrontStr = "g1_h_top_3";
					break;
				case 2:
					tempHairBackItemStr = "g1_h_back_4";
					tempHairFrontStr = "g1_h_top_4";
					break;
				case 3:
					tempHairBackItemStr = "g1_h_back_6";
					tempHairFrontStr = "g1_h_tran_5";
					break;
				}
				hairBack.GetComponent<UISprite>().spriteName = tempHairBackItemStr;
				hairFront.GetComponent<UISprite>().spriteName = tempHairFrontStr;
				// Custom hair hides the default hair accessory further down.
				isHairAccessoryOff = true;
			}
			
			if(clothesName == null){
				clothes.GetComponent<UISprite>().spriteName = "g1_c_1";
			}else{
				clothes.GetComponent<UISprite>().spriteName = clothesName;
			}
			
			// Passing an accessory always hides the default hair accessory. Without one, the
			// default hair accessory shows only when the default hair is in use.
			if(accessoryName == null){
				if(isHairAccessoryOff){
					defaultHairAccessory.SetActive(false);
				}else{
					defaultHairAccessory.SetActive(true);
				}
				accessory.SetActive(false);
			}else{
				defaultHairAccessory.SetActive(false);
				accessory.SetActive(true);
				accessory.GetComponent<UISprite>().spriteName = accessoryName;
			}
		}
	}
	
	/// <summary>
	/// A level of 99 or more uses the fixed level 5 sprites plus a white overlay. A lower level
	/// builds the names from the level, so level 2 loads "g1_c_tran_2", "g1_h_tran_2" and
	/// "g1_c_tran_2_w".
	/// </summary>
	public void useMagicItemCharacterSetting(int itemLevel){
		this.gameObject.SetActive(true);
	
		if(itemLevel >= 99){//궁극기 착용
			accessory.SetActive(true);
			string spriteName1 = "g1_c_tran_5";
			string spriteName2 = "g1_h_tran_5";
			string spriteName3 = "g1_white_f";
			
			hairBack.GetComponent<UISprite>().spriteName = "g1_h_back_6";
			clothes.GetComponent<UI2DSprite>().sprite2D = MonoSingleton<ResourceManager>.Instance.GetSpriteRes("MagicClothes", spriteName1);
			hairFront.GetComponent<UI2DSprite>().sprite2D = MonoSingleton<ResourceManager>.Instance.GetSpriteRes("MagicClothes", spriteName2);
			white_clothes.GetComponent<UI2DSprite>().sprite2D = MonoSingleton<ResourceManager>.Instance.GetSpriteRes("MagicClothes", spriteName3);
		}else{//마법아이템 착용
			accessory.SetActive(false);
			string spriteName1 = MonoSingleton<Strings>.Instance.sbBuilder().AppendFormat("g1_c_tran_{0}", itemLevel).ToString();
			string spriteName2 = MonoSingleton<Strings>.Instance.sbBuilder().AppendFormat("g1_h_tran_{0}", itemLevel).ToString();
			string spriteName3 = MonoSingleton<Strings>.Instance.sbBuilder().AppendFormat("g1_c_tran_{0}_w", itemLevel).ToString();
			
			hairBack.GetComponent<UISprite>().spriteName = "g1_h_back_1";
			clothes.GetComponent<UI2DSprite>().sprite2D = MonoSingleton<ResourceManager>.Instance.GetSpriteRes("MagicClothes", spriteName1);
			hairFront.GetComponent<UI2DSprite>().sprite2D = MonoSingleton<ResourceManager>.Instance.GetSpriteRes("MagicClothes", spriteName2);
			white_clothes.GetComponent<UI2DSprite>().sprite2D = MonoSingleton<ResourceManager>.Instance.GetSpriteRes("MagicClothes", spriteName3);
		}
	}

	/// <returns><c>true</c>, if equip pakage was ised, <c>false</c> otherwise.</returns>
	private bool IsEquipPakage() {
		// Slot i must hold item 21 + i. The loop stops at the first slot that doesn't match and
		// returns true once three slots in a row match. For example, slots holding 21, 22 and 23
		// count checkItemNo down from 3 to 0. If fewer than three slots exist, the result is
		// false.
		int startItemNo = 21;
		int checkItemNo = 3;	

		for (int i = 0; i < GameVariable.GIRL_ITEM_POSITION; i++) {
			if(MonoSingleton<Main>.Instance.EquipItemCotains(i, startItemNo)==false){
				break;
			}
			startItemNo ++;
			checkItemNo --;
			
			if(checkItemNo <= 0){
				return true;
			}
		}
		
		return false;
	}
}
