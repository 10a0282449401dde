using UnityEngine;

/// <summary>
/// Charm_Evnet.cs
/// 이 스크립트는 메뉴에서 매력도 화면을 보여주는 스크립트입니다.
/// </summary>
public class Charm_Event : EventManager {

	public UISlider[] uSliderCharmBars;
	public UISprite[] uSpriteBallons;
	public UILabel uLabelTitle;

	void Start () {
		setMenCharm();
	}

	public override void OnClick(GameObject gui) {

		MonoSingleton<Main>.Instance.playSingleffect("e_button");
		/*
		* 버튼의 이름에 따라,To do~
		*/
		if("buy_heart".Equals(gui.name)){//상점에 하트구매 버튼
			tallaDexSingleTone<Popup>.Instance.OpenPopUP("heart", null, null, null);
		}else if("buy_cloths".Equals(gui.name)){//상점에 옷구매 버튼
			MonoSingleton<Main>.Instance.onFindScene(Main.SCENELIST.scene_home, true, 0.5f);
		}
	}

	/// <summary>
	/// Sets the custmoer charm.
	/// </summary>
	private void setMenCharm(){
		// Any language other than the four listed keeps the Korean balloon sprites.
		string lang = "kr";
		switch (Localization.language) {
		case "KR":
			lang = "kr";
			break;
		case "JP":
			lang = "jp";
			break;
		case "TW":
			lang = "tw";
			break;
		case "CH":
			lang = "ch";
			break;
		}

		int currentEpiNo = MonoSingleton<PlayerPrefsManager>.Instance.getPrefsInt(MonoSingleton<PlayerPrefsManager>.Instance.EPISODE_NO);
		// The episode count assumes 18 episodes in all: at episode 5 the title shows 18 - 5 + 1 =
		// 14 remaining.
		uLabelTitle.text = MonoSingleton<Strings>.Instance.sbBuilder().AppendFormat(Localization.Get("REMAIN_EPISODE")+" - {0}", (18 - currentEpiNo) + 1).ToString();

		int lookCharmScroe = MonoSingleton<PlayerPrefsManager>.Instance.getPrefsInt(MonoSingleton<PlayerPrefsManager>.Instance.LOOK_CHARM_SCORE);
		for(int i=0; i<uSliderCharmBars.Length; i++){
			string prefsCharmKey = MonoSingleton<Strings>.Instance.sbBuilder().AppendFormat("{0}_{1}", MonoSingleton<PlayerPrefsManager>.Instance.CHARM_SCORE, i).ToString();
			int menCharm = MonoSingleton<PlayerPrefsManager>.Instance.getPrefsInt(prefsCharmKey);
			// The look score is added to every suitor's score alike.
			menCharm += lookCharmScroe;//캐릭터가 가지고 있는 점수에서 이벤트 보상으로 받게되는 점수를 합친다.
			int maxReturnValue = int.Parse(MonoSingleton<Strings>.Instance.HAPPY_ENDING_POINT[i]);
			// "*100/100" cancels out, so the value is just the ratio. For example, 150 of 300
			// gives 0.5. A maximum of 0 gives infinity or NaN here.
			float tValue = (float)menCharm/(float)maxReturnValue*100/100;
			uSliderCharmBars[i].value = tValue;//슬라이더 값 지정함.
			
			// The ending balloon turns on as soon as the score reaches the happy-ending point,
			// even if the bar value would go above 1.
			if(menCharm >= maxReturnValue){//연인 전용 엔딩 보기 조건이 충함되면~
				uSpriteBallons[i].spriteName = string.Format("p8_img_o_{0}", lang);
			}else{//아니면
				uSpriteBallons[i].spriteName = string.Format("p8_img_x_{0}", lang);
			}
		}
	}
}
