// Stand-in for NGUI (the interface kit, as this project extended it): a button drawn by
// swapping sprites. It takes clicks and holds as UIButton does (see ButtonPress) and sends them
// to its message listeners with itself.
using UnityEngine;

public class UIImageButton : UIWidgetContainer
{
	public enum OperateType
	{
		Click = 0,
		Hold = 1,
		BothClick_Hold = 2
	}

	public OperateType oT = OperateType.Click;

	public OperateType opState = OperateType.Click;

	bool mEnabled = true;
	ButtonPress press = new ButtonPress();

	public bool isEnabled
	{
		get { return enabled && mEnabled; }
		set
		{
			mEnabled = value;
			press.Press(false);
		}
	}

	void OnPress(bool isPressed)
	{
		if (isEnabled)
		{
			press.Press(isPressed);
		}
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
		UIImageButton copy = (UIImageButton)base.CloneFor(owner);
		copy.press = new ButtonPress();
		return copy;
	}
}
