// Stand-in for NGUI (the interface kit): a call-back kept in a part's event list (a tween's
// onFinished, a popup list's onChange); the part runs its list when the event happens.
using System.Collections.Generic;

public class EventDelegate
{
	public delegate void Callback();

	readonly Callback callback;

	EventDelegate(Callback call)
	{
		callback = call;
	}

	internal bool oneShot;

	// Adds the call-back unless the list has it already.
	public static EventDelegate Add(List<EventDelegate> list, Callback callback)
	{
		return Add(list, callback, false);
	}

	internal static EventDelegate Add(List<EventDelegate> list, Callback callback, bool oneShot)
	{
		if (list == null || callback == null)
		{
			return null;
		}
		foreach (EventDelegate d in list)
		{
			if (d.callback == callback)
			{
				return d;
			}
		}
		EventDelegate ed = new EventDelegate(callback);
		ed.oneShot = oneShot;
		list.Add(ed);
		return ed;
	}

	internal static void Set(List<EventDelegate> list, Callback callback)
	{
		if (list == null)
		{
			return;
		}
		list.Clear();
		if (callback != null)
		{
			list.Add(new EventDelegate(callback));
		}
	}

	// Runs the list; one-shot entries are taken off once run.
	internal static void Execute(List<EventDelegate> list)
	{
		if (list == null)
		{
			return;
		}
		foreach (EventDelegate d in list.ToArray())
		{
			if (!list.Contains(d))
			{
				continue;
			}
			if (d.oneShot)
			{
				list.Remove(d);
			}
			if (d.callback != null)
			{
				d.callback();
			}
		}
	}
}
