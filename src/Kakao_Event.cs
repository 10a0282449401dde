/*
 * Pays a reward for visiting an external channel. Clicking "yes" sets a flag and opens the page.
 * When the app resumes with the flag set, a coroutine passes 300 to setPrefsGold after 0.2
 * seconds, stores KAKAO_YELLOW_KEY as true and shows gObjBlck.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
public class Kakao_Event : EventManager {
	
	//대문짜리 장식 오브젝트
	public GameObject gObjBlck;
	
	private bool kakaoYellowFlag;
	
	
	private void OnApplicationPause(bool pause){
		
		if (pause){
		}
		else{
			
			// Clearing the flag before starting the coroutine makes one resume pay once.
			if (kakaoYellowFlag){
				kakaoYellowFlag = false;	
				StartCoroutine(DelayGivePopup());
			}
		}
	}
	
	private void OnEnable()	{
		
		checkBtn();		
	}
	
	public void checkBtn(){
		
		// Only activates the cover object; nothing here hides it.
		if (MonoSingleton<PlayerPrefsManager>.Instance.getPrefsBoolean(MonoSingleton<PlayerPrefsManager>.Instance.KAKAO_YELLOW_KEY)){			
			gObjBlck.SetActive(true);
		}
	}
	
	public override void OnClick(GameObject gui)
	{	
		MonoSingleton<Main>.Instance.playSingleffect("e_button");
		
		if ("yes".Equals(gui.name))
		{	
			kakaoYellowFlag = true;
			
			var kakaoURL = "https://goto.kakao.com/@samplestudio"; 
			
			Application.OpenURL(kakaoURL);
		}
	}
	
	#region [수정 소스 Start #]
	
	private IEnumerator DelayGivePopup(){
		
		yield return new WaitForSeconds(0.2f);
		
		MonoSingleton<PlayerPrefsManager>.Instance.setPrefsGold(300);
		MonoSingleton<Main>.Instance.titleBar.GetComponent<TitleView>().viewGoldUI();
		
		MonoSingleton<PlayerPrefsManager>.Instance.setPrefsBoolean(MonoSingleton<PlayerPrefsManager>.Instance.KAKAO_YELLOW_KEY,true);
		
		checkBtn();
	}

    #endregion [수정 소스 End #]
}
