// Stand-in for NGUI (the interface kit): a button's look by state. It keeps the state that the
// presses give (Pressed while pressed, else Normal; Disabled while switched off) and the object
// whose colour the state tints.
using UnityEngine;

public class UIButtonColor : UIWidgetContainer
{
	public enum State
	{
		Normal,
		Hover,
		Pressed,
		Disabled
	}

	public GameObject tweenTarget;

	protected State mState = State.Normal;

	public State state
	{
		get { return mState; }
	}

	protected virtual void OnPress(bool isPressed)
	{
		if (mState != State.Disabled)
		{
			mState = isPressed ? State.Pressed : State.Normal;
		}
	}
}
