using UnityEngine;

/// <summary>
/// A slot that shows an icon and takes clicks and drops: a click, or another movable slot dropped
/// on it (the kit's OnDrop, with the dragged object), reaches the listeners with this slot, with
/// opType telling which, and GetSourceSlot the slot dropped. A slot that is not enabled takes
/// neither.
/// </summary>
public class UISlot : UIWidgetContainer
{
	public enum SlotOperateType
	{
		None,
		Click,
		Attach
	}

	public SlotOperateType opType = SlotOperateType.None;

	/// <summary>
	/// The caller's data for this slot, e.g. where its hero sits.
	/// </summary>
	public string userData;

	public string key;

	UISlot sourceSlot;
	bool enable = true;
	bool canMove = true;

	public bool Enable
	{
		get { return enable; }
		set { enable = value; }
	}

	/// <summary>
	/// Whether the slot may be dragged onto another.
	/// </summary>
	public bool CanMove
	{
		get { return canMove; }
		set { canMove = value; }
	}

	public UISlot GetSourceSlot()
	{
		return sourceSlot;
	}

	/// <summary>
	/// Shows the texture on the slot's icon (the first texture widget under it).
	/// </summary>
	public void SetIcon(Texture tex)
	{
		UITexture icon = GetComponentInChildren<UITexture>();
		if (icon != null)
		{
			icon.mainTexture = tex;
		}
	}

	public void Clear()
	{
		SetIcon(null);
	}

	/// <summary>
	/// Lets go of the slot's icon and of the last slot dropped on it.
	/// </summary>
	public void Destroy()
	{
		Clear();
		sourceSlot = null;
		opType = SlotOperateType.None;
	}

	void OnClick()
	{
		if (!enable)
		{
			return;
		}
		opType = SlotOperateType.Click;
		sourceSlot = null;
		SendMessage();
	}

	void OnDrop(GameObject dragged)
	{
		if (!enable || dragged == null)
		{
			return;
		}
		UISlot source = NGUITools.FindInParents<UISlot>(dragged);
		if (source == null || source == this || !source.canMove)
		{
			return;
		}
		opType = SlotOperateType.Attach;
		sourceSlot = source;
		SendMessage();
	}
}
