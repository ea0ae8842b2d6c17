/*
 * Routes named broadcasts to registered GameObjects. A Hashtable maps each listener type to an
 * ArrayList of objects, and Listen adds an object at most once. Send calls SendMessage with the
 * given method name on each object, dropping destroyed ones as it goes. Only the first Message
 * becomes instance; later ones disable themselves.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Scripts/Tools/Message")]
public class Message : MonoBehaviour
{
	private Hashtable listeners = new Hashtable();
	
	public static Message instance;
	
	void Awake () 
	{
		if (instance != null) 
		{
			enabled = false;
		} 
		else 
		{
			instance = this;
		}
	}
	
	public void Listen (string listenerType, GameObject go)
	{
		if (listeners[listenerType] == null) 
		{
			listeners[listenerType] = new ArrayList();
		}
		if (!((ArrayList)listeners[listenerType]).Contains(go)) 
		{
			((ArrayList)listeners[listenerType]).Add(go);
		}
	}
	
	/// <summary>
	/// Takes a Component; the list holds GameObjects, so its GameObject is removed.
	/// </summary>
	public void StopListen (string listenerType, Component component)
	{
		if (listeners[listenerType] != null) 
		{
			((ArrayList)listeners[listenerType]).Remove(component.gameObject);
		}
	}
	
	public void Send (string listenerType, string methodName, Object value)
	{
		if (listeners[listenerType] != null) 
		{
			ArrayList currListeners = (ArrayList)listeners[listenerType];
			GameObject go;
			// Walks backwards so that RemoveAt on a destroyed entry does not skip the next one.
			for (int i = currListeners.Count - 1; i >= 0; i--)
			{
				go = ((GameObject)currListeners[i]);
				// Unity's null check is false for destroyed objects, and such entries are removed.
				if (go)
					go.SendMessage(methodName, value, SendMessageOptions.DontRequireReceiver);
				else
					currListeners.RemoveAt(i);
			}
		}
	}
	
	public void RemoveListener (string listenerType ,GameObject objectListner)
	{
		if (listeners[listenerType] != null)
			((ArrayList)listeners[listenerType]).Remove(objectListner);
	}
}
