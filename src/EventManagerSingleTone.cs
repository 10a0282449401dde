/*
 * Gives a tallaDexSingleTone subclass the same empty handlers as EventManager, so one scene-wide
 * instance can receive ClickEventReceiver messages.
 */
using UnityEngine;

public class EventManagerSingleTone <T> : tallaDexSingleTone<T> where T : tallaDexSingleTone<T> {
	
	public virtual void OnCreate(GameObject gui) {}
	public virtual void OnClick(GameObject gui) {}
	public virtual void OnPress(GameObject gui) {}
	public virtual void OnRelease(GameObject gui) {}
	public virtual void OnActivate(GameObject gui) {}

}
