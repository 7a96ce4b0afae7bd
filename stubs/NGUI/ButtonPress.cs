// Stand-in for NGUI (the interface kit, as this project extended it): the click-and-hold logic
// that the project added to UIButton and UIImageButton. A click (OnClick) sends the button's
// message as a Click when the button takes clicks; holding the press (OnPress(true)) for
// HoldDelay seconds sends a Hold, then again every HoldRepeat seconds until released, when the
// button takes holds.
using UnityEngine;

internal sealed class ButtonPress
{
	internal const float HoldDelay = 0.5f;
	internal const float HoldRepeat = 0.2f;

	bool pressed;
	float nextHoldAt;

	internal bool IsPressed { get { return pressed; } }

	internal static bool TakesClicks(int operateType) { return operateType != 1; }

	internal static bool TakesHolds(int operateType) { return operateType != 0; }

	internal void Press(bool isPressed)
	{
		pressed = isPressed;
		nextHoldAt = Time.realtimeSinceStartup + HoldDelay;
	}

	// True when a held press is due to send its next Hold.
	internal bool HoldDue()
	{
		if (!pressed || Time.realtimeSinceStartup < nextHoldAt)
		{
			return false;
		}
		nextHoldAt += HoldRepeat;
		return true;
	}
}
