/*
 * Forwards flag 1 or 2 to Ending_Event's illustration show/hide handlers; other values are
 * ignored.
 */
using UnityEngine;

public class EndingIllust : MonoBehaviour {
	public Ending_Event mEndingEvent;
	
	public void objectOnOff(int flag) {
		if(flag == 1) {
			mEndingEvent.illustOnByObjectOnOff();
		} else if(flag == 2) {
			mEndingEvent.illustOffByObjectOnOff();
		}
	}
}
