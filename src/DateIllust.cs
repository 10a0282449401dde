using UnityEngine;

/// <summary>
/// DateIllust.cs
/// 이 스크립트는 스페셜 이벤트씬에서 배경이미지를 제어하는 스크립트입니다.
/// </summary>
public class DateIllust : MonoBehaviour {

	public DateStory_Event mDateStoryEvent;//이벤트씬에 있는 스크립트 입니다.

	/// <summary>
	/// 이 스크립트가 effect 꼬리표가 있는 전체 게임오브젝트에서 호출하는 메소드이며,현재 배경이미지 타입에 따른 배경이미제를 띄우거나 숨깁니다.
	/// </summary>
	/// <param name="flag">Flag.</param>
	public void objectOnOff(int flag){
		// Called from animation events: 1 shows the illustration, 2 hides it, and any other value
		// does nothing.
		if(flag == 1){
			mDateStoryEvent.illustOnByObjectOnOff();
		}else if(flag == 2){
			mDateStoryEvent.illustOffByObjectOnOff();
		}
	}
}
