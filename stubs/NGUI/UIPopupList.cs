// Stand-in for NGUI (the interface kit, as this project extended it): a drop-down list of
// items. Choosing an item (setting value) runs its onChange list, with UIPopupList.current set to
// the list, then reaches its message listeners with the list.
using System.Collections.Generic;
using UnityEngine;

public class UIPopupList : UIWidgetContainer
{
	public static UIPopupList current;

	public List<string> items = new List<string>();

	public List<EventDelegate> onChange = new List<EventDelegate>();

	string mSelectedItem;

	public string value
	{
		get { return mSelectedItem; }
		set
		{
			if (mSelectedItem == value)
			{
				return;
			}
			mSelectedItem = value;
			UIPopupList before = current;
			current = this;
			try
			{
				EventDelegate.Execute(onChange);
			}
			finally
			{
				current = before;
			}
			SendMessage();
		}
	}

	// The project's extension: the place of the chosen item in the list, or -1.
	public int GetSelectedIndex()
	{
		return mSelectedItem == null ? -1 : items.IndexOf(mSelectedItem);
	}

	internal override Component CloneFor(GameObject owner)
	{
		UIPopupList copy = (UIPopupList)base.CloneFor(owner);
		copy.items = new List<string>(items);
		copy.onChange = new List<EventDelegate>(onChange);
		return copy;
	}
}
