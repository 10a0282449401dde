using UnityEngine;
using System;
/// <summary>
/// Popup offering a video ad; the ad buttons are hidden when Alsavio ads are not in use.
/// </summary>
public class BuySkinShip_Event : EventManager {
	
	public UILabel uLabelPriceTxt;
	public GameObject[] hideADObject;
	private void OnEnable()
	{
		uLabelPriceTxt.text = MonoSingleton<Strings>.Instance.PLUS_SKINSHIP_COUNT_GOLD;
		
		if (!Day7ADLib.Instance.isUseDay7Ad()) {
			HideObject(hideADObject);
		}
	}
	
	public override void OnClick(GameObject gui)
	{	
		MonoSingleton<Main>.Instance.playSingleffect("e_button");
		
		if ("video".Equals(gui.name))
		{	
			
			Singleton<Day7VideoAdManager>.Instance.ShowVideoAd();
			// The popup is closed right after the ad is requested, so any reward is handled by
			// whichever listener is subscribed to the ad event.
			tallaDexSingleTone<Popup>.Instance.ClosPopUP(false);
		}
	}

	private void HideObject(GameObject[] _obj) {
		
		for (var ii = 0; ii < _obj.Length; ii++) {
			_obj[ii].SetActive(false);
		}
	}
}
