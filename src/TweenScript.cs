// The fades of the story screens: an NGUI alpha tween on an object, and the call its end makes.
using UnityEngine;
using System;
using System.Collections.Generic;

public class TweenScript : MonoSingleton<TweenScript> {

	// One delegate per object, receiver and method: a fade restarted from its own end call adds the
	// same delegate again, which EventDelegate.Add skips, so each end calls the method once.
	private Dictionary<(GameObject, MonoBehaviour, string), EventDelegate> mDelegates = new Dictionary<(GameObject, MonoBehaviour, string), EventDelegate>();

	/// Starts obj's alpha going from `from` to `to` over duration seconds after delay (the tween is added on first use).
	public TweenAlpha setTweenAlpha(GameObject obj, float delay, float duration, float from, float to) {
		TweenAlpha tween = obj.GetComponent<TweenAlpha>();
		if (tween == null) {
			tween = obj.AddComponent<TweenAlpha>();
		}
		tween.from = from;
		tween.to = to;
		tween.delay = delay;
		tween.duration = duration;
		tween.ResetToBeginning();
		tween.PlayForward();
		return tween;
	}

	/// A delegate calling target.methodName(obj), for a tween's onFinished.
	public EventDelegate setEventDelegate(GameObject obj, MonoBehaviour target, string methodName) {
		var key = (obj, target, methodName);
		EventDelegate evt;
		if (!mDelegates.TryGetValue(key, out evt)) {
			Action<GameObject> call = (Action<GameObject>)Delegate.CreateDelegate(typeof(Action<GameObject>), target, methodName);
			evt = new EventDelegate(() => call(obj));
			mDelegates[key] = evt;
		}
		return evt;
	}
}
