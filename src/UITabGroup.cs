using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A row of tabs made from names. Each tab is a button with a label (and, given a sprite name, an
/// icon); clicking one selects it and tells the listeners, who read GetSelectedIndex.
/// SelectTab selects without telling anyone.
/// </summary>
public class UITabGroup : UIWidgetContainer
{
	/// <summary>
	/// The room a tab takes in the row.
	/// </summary>
	const int TabWidth = 120;
	const int TabHeight = 50;

	List<GameObject> tabs = new List<GameObject>();
	int selectedIndex = -1;

	/// <summary>
	/// The tabs that the view holds, its children Tab0, Tab1, ..., are the group's first tabs; a
	/// copy of the view takes its own.
	/// </summary>
	void OnEnable()
	{
		if (tabs.Count > 0 && tabs[0].transform.parent == transform)
		{
			return;
		}
		tabs = new List<GameObject>();
		for (int i = 0; i < transform.childCount; i++)
		{
			GameObject child = transform.GetChild(i).gameObject;
			if (child.name == "Tab" + tabs.Count)
			{
				child.GetComponent<UIButton>().AddMessageListener(this, OnTabClick);
				tabs.Add(child);
			}
		}
	}

	public void AddTab(string name, string spriteName)
	{
		GameObject tab = UIUtils.CreateChild(gameObject, "Tab" + tabs.Count);
		tab.layer = gameObject.layer;
		UIButton button = tab.AddComponent<UIButton>();
		BoxCollider box = tab.AddComponent<BoxCollider>();
		box.size = new Vector3(TabWidth, TabHeight, 0f);
		if (!string.IsNullOrEmpty(spriteName))
		{
			UISprite icon = tab.AddComponent<UISprite>();
			icon.spriteName = spriteName;
			icon.width = TabWidth;
			icon.height = TabHeight;
		}
		GameObject labelObj = UIUtils.CreateChild(tab, "Label");
		labelObj.layer = gameObject.layer;
		UILabel label = labelObj.AddComponent<UILabel>();
		label.text = name;
		button.AddMessageListener(this, OnTabClick);
		tabs.Add(tab);
	}

	public void ClearTabs()
	{
		foreach (GameObject tab in tabs)
		{
			NGUITools.Destroy(tab);
		}
		tabs.Clear();
		selectedIndex = -1;
	}

	/// <summary>
	/// Lays the tabs out from left to right.
	/// </summary>
	public void RefreshLayOut()
	{
		for (int i = 0; i < tabs.Count; i++)
		{
			tabs[i].transform.localPosition = new Vector3(i * TabWidth, 0f, 0f);
		}
	}

	public void SetTabName(int index, string name)
	{
		if (index < 0 || index >= tabs.Count)
		{
			return;
		}
		UILabel label = tabs[index].GetComponentInChildren<UILabel>();
		if (label != null)
		{
			label.text = name;
		}
	}

	/// <summary>
	/// Marks the tab selected: its button is switched off, as it is chosen already, and the
	/// others on. -1 selects none.
	/// </summary>
	public void SelectTab(int index)
	{
		selectedIndex = index >= 0 && index < tabs.Count ? index : -1;
		for (int i = 0; i < tabs.Count; i++)
		{
			tabs[i].GetComponent<UIButton>().isEnabled = i != selectedIndex;
		}
	}

	public int GetTabsCount()
	{
		return tabs.Count;
	}

	public int GetSelectedIndex()
	{
		return selectedIndex;
	}

	void OnTabClick(object obj)
	{
		UIButton button = (UIButton)obj;
		int index = tabs.IndexOf(button.gameObject);
		if (index < 0)
		{
			return;
		}
		selectedIndex = index;
		SendMessage();
	}
}
