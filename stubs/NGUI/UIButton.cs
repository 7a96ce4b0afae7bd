// Stand-in for NGUI (the interface kit, as this project extended it): a button. A click
// (UICamera sends OnClick to the pressed object, as the kit does) reaches its message
// listeners (AddMessageListener) with the button; `opState` tells whether it was a Click or a
// Hold, and `oT` which of the two the button takes (see ButtonPress). A switched-off button
// (isEnabled false) takes nothing.
using UnityEngine;

public class UIButton : UIButtonColor
{
	public enum OperateType
	{
		Click = 0,
		Hold = 1,
		BothClick_Hold = 2
	}

	public OperateType oT = OperateType.Click;

	public OperateType opState = OperateType.Click;

	ButtonPress press = new ButtonPress();

	// Switched on while the script and its collider (if any) are on; switching it sets both the
	// collider and the Disabled state, as the kit does.
	public bool isEnabled
	{
		get
		{
			Collider col = GetComponent<Collider>();
			return enabled && mState != State.Disabled && (col == null || col.enabled);
		}
		set
		{
			Collider col = GetComponent<Collider>();
			if (col != null)
			{
				col.enabled = value;
			}
			mState = value ? State.Normal : State.Disabled;
			press.Press(false);
		}
	}

	protected override void OnPress(bool isPressed)
	{
		if (!isEnabled)
		{
			return;
		}
		base.OnPress(isPressed);
		press.Press(isPressed);
	}

	void OnClick()
	{
		if (!isEnabled || !ButtonPress.TakesClicks((int)oT))
		{
			return;
		}
		opState = OperateType.Click;
		SendMessage();
	}

	void Update()
	{
		if (isEnabled && ButtonPress.TakesHolds((int)oT) && press.HoldDue())
		{
			opState = OperateType.Hold;
			SendMessage();
		}
	}

	internal override Component CloneFor(GameObject owner)
	{
		UIButton copy = (UIButton)base.CloneFor(owner);
		copy.press = new ButtonPress();
		return copy;
	}
}
