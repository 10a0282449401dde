// Stand-in for NGUI's input controls (UISlider, UIToggle, UIInput): they keep their value and run onChange when it changes.
using System.Collections.Generic;
using UnityEngine;

public class UISlider : MonoBehaviour {
	public List<EventDelegate> onChange = new List<EventDelegate>();
	[SerializeField] float mValue = 1f;

	// Clamped to 0..1 as NGUI's progress bars are.
	public float value {
		get { return mValue; }
		set {
			float v = Mathf.Clamp01(value);
			if (mValue == v) return;
			mValue = v;
			EventDelegate.Execute(onChange);
		}
	}
}

public class UIToggle : MonoBehaviour {
	public List<EventDelegate> onChange = new List<EventDelegate>();
	public bool startsActive;
	bool mIsActive;
	bool mStarted;

	void Start() {
		if (!mStarted) { mStarted = true; mIsActive = startsActive; }
	}

	// Sets the state; onChange runs when it changed and notify is set.
	public void Set(bool state, bool notify = true) {
		if (!mStarted) { mStarted = true; mIsActive = startsActive; }
		if (mIsActive == state) return;
		mIsActive = state;
		if (notify) EventDelegate.Execute(onChange);
	}
}

public class UIInput : MonoBehaviour {
	public List<EventDelegate> onChange = new List<EventDelegate>();
	public bool isSelected;
	[SerializeField] string mValue = "";

	public string value {
		get { return mValue; }
		set {
			if (value == null) value = "";
			if (mValue == value) return;
			mValue = value;
			EventDelegate.Execute(onChange);
		}
	}

	public void RemoveFocus() {
		isSelected = false;
	}
}
