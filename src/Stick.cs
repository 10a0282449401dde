/*
 * Sets the magic stick and its white overlay sprites from the "MagicStick" set by item level. For
 * example, level 3 loads "g1_tran3" and "g1_tran3_x".
 */
using UnityEngine;

public class Stick : MonoBehaviour {

	public GameObject gObjStick;
	public GameObject gObjStickWhite;

	public void useMagicItemStick(int itemLevel){
		string spriteName = MonoSingleton<Strings>.Instance.sbBuilder().AppendFormat("g1_tran{0}", itemLevel).ToString();
		string spriteName2 = MonoSingleton<Strings>.Instance.sbBuilder().AppendFormat("g1_tran{0}_x", itemLevel).ToString();
		gObjStick.GetComponent<UI2DSprite>().sprite2D = MonoSingleton<ResourceManager>.Instance.GetSpriteRes("MagicStick", spriteName);
		gObjStickWhite.GetComponent<UI2DSprite>().sprite2D = MonoSingleton<ResourceManager>.Instance.GetSpriteRes("MagicStick", spriteName2);
	}
}
