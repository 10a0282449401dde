/*
 * Upgrade popup buttons: the openAd button only closes the current popup.
 */
using UnityEngine;

public class MagicItemUpgradePopup_Event : EventManager {
	
	private void OnEnable () {
	}
	
	public override void OnClick(GameObject gui)
	{
		if("openAd".Equals(gui.name))
		{
			tallaDexSingleTone<Popup>.Instance.ClosPopUP(false);
		}
		else if("upgrade".Equals(gui.name))
		{
			
		}
	}
}
