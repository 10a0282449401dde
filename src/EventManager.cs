/*
 * Base receiver with empty overridable handlers for the messages ClickEventReceiver sends, each
 * given the source GameObject.
 */
using UnityEngine;

public class EventManager : MonoBehaviour
{
	public EventManager(){}
	
	public virtual void OnCreate(GameObject gui) {}
	public virtual void OnClick(GameObject gui) {}
	public virtual void OnPress(GameObject gui) {}
	public virtual void OnRelease(GameObject gui) {}
	public virtual void OnActivate(GameObject gui) {}
}
