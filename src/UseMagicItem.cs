/*
 * Plays a magic item's sound with background music paused, applies item type 1's outfit change,
 * then fades this object out over one second, resumes the active event, restores audio and
 * deactivates itself.
 */
using UnityEngine;
using System.Collections;

public class UseMagicItem : MonoBehaviour {

	public void soundPlay (int itemType){
		string tempStr = string.Empty;

		if(itemType == 1){
			tempStr = "e_magiclook";
		} else if (itemType == 2){
			tempStr = "e_magicstick";
		}

		AudioController.PauseCategory("Bgm", 0f);
		Main.Instance.playSingleffect(tempStr);
	}
	
	public void effectPlay (){
		Main.Instance.playSingleffect("e_fallingstar");
	}

	public void useItem (int itemType){

		if(itemType == 1){
			Saebom.mMagicClothesFlag = true;
			if(tallaDexSingleTone<Story_Event>.Instance != null)
				tallaDexSingleTone<Story_Event>.Instance.saebomMagicLookChange();
		}

		StartCoroutine(fadeOut());
	}

	public IEnumerator fadeOut (){
		// Fades alpha from 1 to 0 over one second, matching the wait below.
		TweenAlpha.Begin(this.gameObject,1.0f,0.0f,0.0f).from = 1.0f;
		yield return new WaitForSeconds(1.0f);

		Main.mBtnClickOff = false;
		// Story_Event takes priority; Ending_Event is resumed only when no story instance exists.
		if(tallaDexSingleTone<Story_Event>.Instance != null)
			tallaDexSingleTone<Story_Event>.Instance.playNext();
		else if (tallaDexSingleTone<Ending_Event>.Instance != null)
			tallaDexSingleTone<Ending_Event>.Instance.playNext();
		
		AudioController.UnpauseAll(0f);

		gameObject.SetActive(false);
	}
}
