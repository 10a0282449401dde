/*
 * Shows Taro with the given face, or "p_a_1" when it is null. Clothes appear only when a name is
 * given, and DateStart_Event passes null when no Taro item is stored.
 */
using UnityEngine;

/// <summary>
/// Taro.cs
/// 이 스크립트는 Taro 캐릭터 제어를 담당하는 스크립트이빈다.
/// </summary>
public class Taro : MonoBehaviour {

	public GameObject face,clothes;

	public void characterSetting(string faceName, string clothesName){
		this.gameObject.SetActive(true);

		face.SetActive(true);
		clothes.SetActive(false);
		
		if(faceName == null){
			face.GetComponent<UISprite>().spriteName = "p_a_1";
		}else{
			face.GetComponent<UISprite>().spriteName = faceName;
		}
		
		if(clothesName == null){
			clothes.SetActive(false);
		}else{
			clothes.SetActive(true);
			clothes.GetComponent<UISprite>().spriteName = clothesName;
		}
	}
}
