/*
 * Relays OnClick, OnPress and OnRelease, plus a one-time OnCreate, to a receiver object via
 * SendMessage, passing this GameObject so EventManager handlers know the source.
 */
using UnityEngine;
using System.Collections;

public class ClickEventReceiver : MonoBehaviour
{
	public GameObject Reciver = null;
	string RootName = string.Empty;

	void _SendMessage(string messageName)
	{
		if( Reciver == null )
		{
			Debug.LogWarning( "Not Find Reciver:" + gameObject.name );
			return;
		}
		Reciver.SendMessage(messageName, gameObject );
	}

	void Awake()
	{	
	}

	IEnumerator Start()
	{
		if( Reciver == null )
		{
			// Polls every Util.yieldTime seconds until an object named GUI@ followed by RootName
			// exists. OnCreate is sent only after that.
			while (true) 
			{					
				Reciver = GameObject.Find("GUI@"+RootName);
				if( Reciver != null )
					break;
				
				yield return new WaitForSeconds(Util.yieldTime);
			}
		}
		
		_SendMessage("OnCreate");
	}
	
	void OnClick()
	{	
		_SendMessage("OnClick");
	}
	
	void OnPress(bool isPressed) 
	{
		// OnPress and OnRelease are skipped while the component is disabled, but OnClick is
		// relayed regardless.
		if (enabled) 
		{
			if (isPressed) 
				_SendMessage("OnPress");
			else _SendMessage("OnRelease");
		}
	}
	
	void OnActivate()
	{
	}
}
