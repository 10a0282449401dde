/*
 * Forwards flag 1 or 2 to Diary_Event's illustration show/hide handlers; other values are ignored.
 */
using UnityEngine;

public class DiaryIllust : MonoBehaviour {
	public Diary_Event mDiaryEvent;

	public void objectOnOff(int flag) {
		if(flag == 1) {
			mDiaryEvent.illustOnByObjectOnOff();   
		} else if(flag == 2) {
			mDiaryEvent.illustOffByObjectOnOff();
		}
	}
}
