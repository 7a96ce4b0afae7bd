// Stand-in for NGUI (the interface kit, as this project extended it): the base of the kit's
// interactive parts. The project's extension lets any owner listen to a part: each listener
// added is called, with the part itself, when the part sends its message (a click, a value
// change, a tween's end).
using System.Collections.Generic;
using UnityEngine;

public class UIWidgetContainer : MonoBehaviour
{
	public delegate void MessageListener(object obj);

	class Listener
	{
		public object owner;
		public MessageListener callback;
	}

	List<Listener> messageListeners = new List<Listener>();

	// Each call adds one more listener, even for an owner that has one already.
	public void AddMessageListener(object owner, MessageListener callback)
	{
		if (callback == null)
		{
			return;
		}
		if (messageListeners == null)
		{
			messageListeners = new List<Listener>();
		}
		messageListeners.Add(new Listener { owner = owner, callback = callback });
	}

	// Calls every listener with this part. A listener that was destroyed with its owner is skipped.
	public void SendMessage()
	{
		if (messageListeners == null)
		{
			return;
		}
		foreach (Listener l in messageListeners.ToArray())
		{
			Object owner = l.owner as Object;
			if (!ReferenceEquals(owner, null) && owner == null)
			{
				messageListeners.Remove(l);
				continue;
			}
			l.callback(this);
		}
	}

	// A copy made by Instantiate keeps no listeners of the original.
	internal override Component CloneFor(GameObject owner)
	{
		UIWidgetContainer copy = (UIWidgetContainer)base.CloneFor(owner);
		copy.messageListeners = new List<Listener>();
		return copy;
	}
}
