/*
 * Forwards this button's press to the assigned Story_Event's magic mirror box.
 */
using UnityEngine;

public class MagicMirrorBtn : MonoBehaviour {

	public Story_Event mStoryEvent;

	public void openMagicMirrorBtn() {
		mStoryEvent.openMagicMirrorBox();
	}
}
