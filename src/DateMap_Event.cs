using UnityEngine;
using System.Collections;

/// <summary>
/// DateMap_Event.cs
/// 이 스크립트는 맵씬에 해당됩니다.
/// </summary>
public class DateMap_Event : EventManager {

	public GameObject[] items;
	public GameObject gObjTaroMent,gObjDateEnd;

	void Start(){

		MonoSingleton<Main>.Instance.playBgm("bgm_datemap");
		
		//데이트를 시작한게 있을경우, 데이트를 그만둔다는 버튼을 보여주기 위해 체크합니다.
		if(Home_Event.mDateStartFlag){
			gObjDateEnd.SetActive(true);
		}else{
			gObjDateEnd.SetActive(false);
		}
		
		checkOpenDatePlace();
		
		StartCoroutine(DelayTaroMentOpen());
	}
	
	public override void OnClick(GameObject gui) {

		MonoSingleton<Main>.Instance.playSingleffect("e_button");
		/*
		* 버튼의 이름에 따라,To do~
		*/
		if(gui.name.IndexOf("item_") >= 0){//데이트 장소를 누르면~
			// The place number is the second underscore-separated part of the button name, so
			// "item_3" goes to date 3. A name without a numeric second part throws.
			int dateNo = int.Parse(gui.name.Split('_')[1]);
			DateStory_Event.mDateNo = dateNo;
			MonoSingleton<Main>.Instance.onNextScene(Main.SCENELIST.scene_date_story, true, 0.5f);
		}else if("date_end".Equals(gui.name)){//데이트를 그만두는 버튼을 누르면~
			string lines = Localization.Get("DATE_END_MENT");
			tallaDexSingleTone<Popup>.Instance.OpenPopUP("notice", lines, dateEndCallBack, null, true);
		}else if("back".Equals(gui.name)){//앱종료,뒤로가기 버튼
			MonoSingleton<Main>.Instance.onClickBackBtn();
		}
	}
	
	/// <summary>
	/// 데이트를 그만둥는 팝업창에  확인버튼을 누르면 호출되는 메소드이다.
	/// </summary>
	/// <param name="bOK">If set to <c>true</c> b O.</param>
	/// <param name="caller">Caller.</param>
	private void dateEndCallBack( bool bOK, System.Object caller ) {
		if ( bOK ) {
			// Clearing this flag hides the end-date button on the next visit to this map.
			Home_Event.mDateStartFlag = false;
			MonoSingleton<Main>.Instance.onFindScene(Main.SCENELIST.scene_home, true, 0.5f);
		}
	}
	
	IEnumerator DelayTaroMentOpen() {
		yield return new WaitForSeconds(0.5f);
		MonoSingleton<Main>.Instance.playEffect("e_notice");
		gObjTaroMent.SetActive(true);
	}

	/// <summary>
	/// 이 메소드는 보유한 아이템을 체크하여 어떤 데이튼 장소를 갈수 있는지를 구분한다.
	/// </summary>
	public void checkOpenDatePlace(){
		// Has room for exactly three positions, so GIRL_ITEM_POSITION above 3 overflows it.
		int[] myItems = new int[3];
		for(int j=0; j<GameVariable.GIRL_ITEM_POSITION; j++){
			string tKey = MonoSingleton<Strings>.Instance.sbBuilder().AppendFormat("{0}_{1}", MonoSingleton<PlayerPrefsManager>.Instance.GIRL_ITEM_ON, j).ToString();
			int tItem = MonoSingleton<PlayerPrefsManager>.Instance.getPrefsInt(tKey);
			myItems[j] = tItem;
		}
		
		/**
		 * 데이트 장소를 볼수 있는 갯수와 시작위치
		 */
		var openPlaceCount = new System.Collections.Generic.List<int>();
		
		//각 데이트별로 보유한 아이템과 체크하여 각 데이트장소를 체크한다.
		for (int i=0; i<MonoSingleton<Strings>.Instance.DATE_ITEM_NO.Length;i++){
			int carryItemCount = 0;
			int[] checkItem = MonoSingleton<Strings>.Instance.DATE_ITEM_NO[i];
		
			for(int j=0; j<myItems.Length; j++){
				for(int n=0; n<checkItem.Length; n++){
					// Counts matches between equipped items and the required list. A duplicate in
					// either list adds extra matches, so an equal count does not always mean every
					// item is worn.
					if(myItems[j] == checkItem[n]){
						carryItemCount ++;
					}
				}
			}
			
			if(checkItem.Length == carryItemCount){
				// Places 4, 2 and 3 come from one set. The paired set also opens the special place
				// 0, 5 or 1. The same index may be added twice, which only repeats the unlock.
				switch(i){
					case 0:
						openPlaceCount.Add(4);//스키장
						break;
					case 1:
						openPlaceCount.Add(4);
						openPlaceCount.Add(0);//연무대
						break;
					case 2:
						openPlaceCount.Add(2);//콘서트
						break;
					case 3:
						openPlaceCount.Add(2);
						openPlaceCount.Add(5);//놀이동산
						break;
					case 4:
						openPlaceCount.Add(3);//비밀데이트
						break;
					case 5:
						openPlaceCount.Add(3);
						openPlaceCount.Add(1);//카페
						break;
				}
			}
		}
		
		for(int k=0;k<openPlaceCount.Count;k++){
			// Places 0, 1 and 5 are the special ones, and only they get the special background.
			if(openPlaceCount[k] == 0 || openPlaceCount[k] == 1 || openPlaceCount[k] == 5){
				items[openPlaceCount[k]].transform.Find("img").Find("special").gameObject.SetActive(true);//특별한 데이트 장소라는 배경 이미지 창을 보여준다.
			}
			items[openPlaceCount[k]].transform.Find("img").GetComponent<TweenScale>().enabled = true;
			items[openPlaceCount[k]].transform.Find("lock").gameObject.SetActive(false);
		}

		// With no place unlocked, a shop hint pops up.
		if(openPlaceCount.Count == 0){
			string lines = Localization.Get("SHOP_POPUP_LINES");
			tallaDexSingleTone<Popup>.Instance.OpenPopUP("notice", lines, null);
		}
	}
}
