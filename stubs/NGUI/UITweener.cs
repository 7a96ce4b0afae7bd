// Stand-in for NGUI (the interface kit, as this project extended it): the base of tweens. Each
// frame (Update) it moves its factor from 0 to 1 over its duration (a ping-pong goes back too)
// and sets its value; played once, it then switches itself off and calls its finish listeners:
// its onFinished list, then (the project's extension) its message listeners, with itself.
// Like the kit's, a tween runs from the frame it is added or enabled, and ignores the time scale.
// Play and ResetToBeginning show the tween's current value at once; frames move it on.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : UIWidgetContainer
{
	public enum Style
	{
		Once,
		Loop,
		PingPong
	}

	public Style style = Style.Once;
	public float duration = 1f;
	internal List<EventDelegate> onFinished = new List<EventDelegate>();

	float mFactor;
	float mAmountPerDelta = 1000f;
	float mDuration;

	float amountPerDelta
	{
		get
		{
			if (mDuration != duration)
			{
				mDuration = duration;
				mAmountPerDelta = Mathf.Abs(duration > 0f ? 1f / duration : 1000f) * Mathf.Sign(mAmountPerDelta);
			}
			return mAmountPerDelta;
		}
	}

	void Update()
	{
		float delta = Time.unscaledDeltaTime;
		mFactor += amountPerDelta * delta;
		if (style == Style.Loop)
		{
			if (mFactor > 1f)
			{
				mFactor -= Mathf.Floor(mFactor);
			}
		}
		else if (style == Style.PingPong)
		{
			if (mFactor > 1f)
			{
				mFactor = 1f - (mFactor - Mathf.Floor(mFactor));
				mAmountPerDelta = -mAmountPerDelta;
			}
			else if (mFactor < 0f)
			{
				mFactor = -mFactor;
				mFactor -= Mathf.Floor(mFactor);
				mAmountPerDelta = -mAmountPerDelta;
			}
		}
		if (style == Style.Once && mFactor >= 1f)
		{
			mFactor = 1f;
			Sample(mFactor);
			enabled = false;
			EventDelegate.Execute(onFinished);
			SendMessage();
		}
		else
		{
			Sample(mFactor);
		}
	}

	public void SetOnFinished(EventDelegate.Callback del)
	{
		EventDelegate.Set(onFinished, del);
	}

	public void Play()
	{
		PlayForward();
	}

	public void PlayForward()
	{
		mAmountPerDelta = Mathf.Abs(amountPerDelta);
		enabled = true;
		Sample(mFactor);
	}

	// Puts the tween back at its start (its end when a ping-pong is on its way back) and shows
	// that value.
	public void ResetToBeginning()
	{
		mFactor = amountPerDelta < 0f ? 1f : 0f;
		Sample(mFactor);
	}

	// Sets the tweened value for a factor from 0 to 1.
	protected abstract void OnUpdate(float factor);

	void Sample(float factor)
	{
		OnUpdate(Mathf.Clamp01(factor));
	}

	internal override Component CloneFor(GameObject owner)
	{
		UITweener copy = (UITweener)base.CloneFor(owner);
		copy.onFinished = new List<EventDelegate>(onFinished);
		return copy;
	}
}
