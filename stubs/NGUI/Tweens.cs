// Stand-in for NGUI's tweens (UITweener, TweenAlpha, TweenScale): they play over frames on Time.deltaTime and run onFinished when done.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour {
	// The tween whose onFinished delegates are running.
	public static UITweener current;

	public float delay = 0f;
	public float duration = 1f;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	bool mStarted;
	float mWait;
	float mDuration;
	float mAmountPerDelta = 1000f;
	float mFactor;

	public float amountPerDelta {
		get {
			if (duration == 0f) return 1000f;
			if (mDuration != duration) {
				mDuration = duration;
				mAmountPerDelta = Mathf.Abs(1f / duration) * (mAmountPerDelta < 0f ? -1f : 1f);
			}
			return mAmountPerDelta;
		}
	}

	// The first frame after (re)starting only waits; the delay counts from then.
	protected void Update() {
		float delta = Time.deltaTime;
		if (!mStarted) { delta = 0f; mStarted = true; mWait = delay; }
		if (mWait > 0f) { mWait -= delta; if (mWait > 0f) return; delta = -mWait; mWait = 0f; }

		mFactor += duration == 0f ? 1f : amountPerDelta * delta;

		if (duration == 0f || mFactor > 1f || mFactor < 0f) {
			mFactor = Mathf.Clamp01(mFactor);
			Sample(mFactor, true);
			enabled = false;
			if (current != this) {
				UITweener before = current;
				current = this;
				EventDelegate.Execute(onFinished);
				current = before;
			}
		} else {
			Sample(mFactor, false);
		}
	}

	protected void Start() {
		Update();
	}

	protected void OnDisable() {
		mStarted = false;
	}

	public void Sample(float factor, bool isFinished) {
		OnUpdate(Mathf.Clamp01(factor), isFinished);
	}

	public void PlayForward() {
		Play(true);
	}

	public void Play(bool forward) {
		mAmountPerDelta = Mathf.Abs(amountPerDelta) * (forward ? 1f : -1f);
		if (!enabled) {
			enabled = true;
			mStarted = false;
		}
		Update();
	}

	// Back to the start value (the end value when playing in reverse), applied at once.
	public void ResetToBeginning() {
		mStarted = false;
		mFactor = amountPerDelta < 0f ? 1f : 0f;
		Sample(mFactor, false);
	}

	protected abstract void OnUpdate(float factor, bool isFinished);

	// The tween of type T on go (added when missing), set to play once from now over duration.
	public static T Begin<T>(GameObject go, float duration, float delay = 0f) where T : UITweener {
		T comp = go.GetComponent<T>();
		if (comp == null) comp = go.AddComponent<T>();
		comp.mStarted = false;
		comp.mFactor = 0f;
		comp.duration = duration;
		comp.delay = delay;
		comp.mAmountPerDelta = duration > 0f ? Mathf.Abs(1f / duration) : 1000f;
		comp.onFinished.Clear();
		comp.enabled = true;
		return comp;
	}
}

// Fades the UIRect (widget or panel) on its object, or the first one below it.
public class TweenAlpha : UITweener {
	public float from = 1f;
	public float to = 1f;
	UIRect mRect;
	float mAlpha = 1f;

	UIRect rect {
		get {
			if (mRect == null) {
				mRect = GetComponent<UIRect>();
				if (mRect == null) mRect = GetComponentInChildren<UIRect>();
			}
			return mRect;
		}
	}

	public float value {
		get { return rect != null ? rect.alpha : mAlpha; }
		set { mAlpha = value; if (rect != null) rect.alpha = value; }
	}

	protected override void OnUpdate(float factor, bool isFinished) {
		value = Mathf.Lerp(from, to, factor);
	}

	public static TweenAlpha Begin(GameObject go, float duration, float alpha, float delay = 0f) {
		TweenAlpha comp = Begin<TweenAlpha>(go, duration, delay);
		comp.from = comp.value;
		comp.to = alpha;
		if (duration <= 0f) {
			comp.Sample(1f, true);
			comp.enabled = false;
		}
		return comp;
	}
}

// Scales the transform of its object.
public class TweenScale : UITweener {
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	public Vector3 value {
		get { return transform.localScale; }
		set { transform.localScale = value; }
	}

	protected override void OnUpdate(float factor, bool isFinished) {
		value = from * (1f - factor) + to * factor;
	}
}
