/*
 * Two card callbacks: endAni clears Main.mBtnClickOff, and endDie calls bindMagicItemUpgrade on
 * each assigned panel.
 */
using UnityEngine;

public class CardAni : MonoBehaviour {

	public MagicBox_Event mMagicBoxEvent;
	public Tutorial_Event mTutorialEvent;
	
	public void endAni () {
		Main.mBtnClickOff = false;
	}

	public void endDie () {
		if(mMagicBoxEvent != null) mMagicBoxEvent.bindMagicItemUpgrade();
		if(mTutorialEvent != null) mTutorialEvent.bindMagicItemUpgrade();
	}

}
