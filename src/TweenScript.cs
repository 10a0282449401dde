// The fades of the story screens: an NGUI alpha tween on an object, and the call its end makes.
using UnityEngine;

public class TweenScript : MonoSingleton<TweenScript> {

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

	/// A delegate calling target.methodName(obj), for a tween's onFinished (EventDelegate.Add skips one
	/// with the same target and method already there, so each end calls the method once).
	public EventDelegate setEventDelegate(GameObject obj, MonoBehaviour target, string methodName) {
		EventDelegate evt = new EventDelegate(target, methodName);
		evt.parameters[0].obj = obj;
		return evt;
	}
}
