using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A button that stays on or off. A click flips it and tells the listeners; toggles that share a
/// group id other than 0 act as one choice: a click turns the clicked one on and the others off.
/// Setting Value tells no one.
/// </summary>
public class UIToggleButton : UIWidgetContainer
{
	static readonly List<UIToggleButton> all = new List<UIToggleButton>();

	public int groupId;

	bool isOn;

	public bool Value
	{
		get { return isOn; }
		set
		{
			isOn = value;
			if (value)
			{
				TurnOffGroup();
			}
		}
	}

	/// <summary>
	/// The toggle's text: the first label under it.
	/// </summary>
	public UILabel GetLabel()
	{
		return GetComponentInChildren<UILabel>();
	}

	void OnEnable()
	{
		all.Add(this);
	}

	void OnDisable()
	{
		all.Remove(this);
	}

	void OnClick()
	{
		Value = groupId != 0 ? true : !isOn;
		SendMessage();
	}

	void TurnOffGroup()
	{
		if (groupId == 0)
		{
			return;
		}
		foreach (UIToggleButton other in all.ToArray())
		{
			if (other != this && other.groupId == groupId)
			{
				other.isOn = false;
			}
		}
	}
}
