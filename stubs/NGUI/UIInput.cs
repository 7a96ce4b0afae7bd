// Stand-in for NGUI (the interface kit, as this project extended it): a text field. Its label
// shows the value (or the default text while empty; stars for a password). Typed text arrives as
// the kit's OnInput message (e.g. UICamera.Notify(go, "OnInput", "name\n")); a new line submits:
// the message listeners get the input.
using System.Text;
using UnityEngine;

public class UIInput : UIWidgetContainer
{
	public enum InputType
	{
		Standard,
		AutoCorrect,
		Password
	}

	string mValue = "";
	string mDefaultText = "";
	InputType mInputType = InputType.Standard;
	UILabel mLabel;

	public UILabel label
	{
		get
		{
			if (mLabel == null)
			{
				mLabel = GetComponentInChildren<UILabel>();
			}
			return mLabel;
		}
	}

	public string value
	{
		get { return mValue; }
		set
		{
			mValue = value ?? "";
			UpdateLabel();
		}
	}

	public string defaultText
	{
		get { return mDefaultText; }
		set
		{
			mDefaultText = value ?? "";
			UpdateLabel();
		}
	}

	public InputType inputType
	{
		get { return mInputType; }
		set
		{
			mInputType = value;
			UpdateLabel();
		}
	}

	void OnInput(string input)
	{
		if (input == null)
		{
			return;
		}
		StringBuilder sb = new StringBuilder(mValue);
		foreach (char c in input)
		{
			if (c == '\b')
			{
				if (sb.Length > 0)
				{
					sb.Length--;
				}
			}
			else if (c == '\n' || c == '\r')
			{
				value = sb.ToString();
				SendMessage();
				return;
			}
			else if (c >= ' ')
			{
				sb.Append(c);
			}
		}
		value = sb.ToString();
	}

	void UpdateLabel()
	{
		UILabel lbl = label;
		if (lbl == null)
		{
			return;
		}
		if (mValue.Length == 0)
		{
			lbl.text = mDefaultText;
		}
		else
		{
			lbl.text = mInputType == InputType.Password ? new string('*', mValue.Length) : mValue;
		}
	}

	internal override Component CloneFor(GameObject owner)
	{
		UIInput copy = (UIInput)base.CloneFor(owner);
		copy.mLabel = null;
		return copy;
	}
}
