// Stand-in for NGUI (the interface kit): types its label's text out, 20 characters a second
// (the kit's default), from the frame the text is set; when all shows (or Finish shows it at
// once) it calls its onFinished list.
using System.Collections.Generic;
using UnityEngine;

public class TypewriterEffect : MonoBehaviour
{
	const int charsPerSecond = 20;

	public List<EventDelegate> onFinished = new List<EventDelegate>();

	UILabel mLabel;
	string mFullText;
	string mShown;
	float mTyped;
	bool mActive;

	void Update()
	{
		if (mLabel == null)
		{
			mLabel = GetComponent<UILabel>();
			if (mLabel == null)
			{
				return;
			}
		}
		if (mLabel.text != mShown)
		{
			// New text was set: type it from the start.
			mFullText = mLabel.text;
			mTyped = 0f;
			mActive = true;
			Show(0);
			return;
		}
		if (!mActive)
		{
			return;
		}
		mTyped += Time.unscaledDeltaTime * Mathf.Max(1, charsPerSecond);
		int count = Mathf.Min(mFullText.Length, (int)mTyped);
		Show(count);
		if (count >= mFullText.Length)
		{
			Done();
		}
	}

	// Shows all the text at once.
	public void Finish()
	{
		if (mActive)
		{
			Show(mFullText.Length);
			Done();
		}
	}

	void Show(int count)
	{
		mShown = mFullText.Substring(0, count);
		mLabel.text = mShown;
	}

	void Done()
	{
		mActive = false;
		EventDelegate.Execute(onFinished);
	}

	internal override Component CloneFor(GameObject owner)
	{
		TypewriterEffect copy = (TypewriterEffect)base.CloneFor(owner);
		copy.onFinished = new List<EventDelegate>(onFinished);
		copy.mLabel = null;
		copy.mShown = null;
		copy.mActive = false;
		return copy;
	}
}
