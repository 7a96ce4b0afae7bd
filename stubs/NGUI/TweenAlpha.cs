// Stand-in for NGUI (the interface kit): tweens the alpha of the widget or panel on its object
// (or, lacking one, the first under it) from `from` to `to`.
using UnityEngine;

public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	UIRect mRect;

	protected override void OnUpdate(float factor)
	{
		if (mRect == null)
		{
			mRect = GetComponent<UIRect>();
			if (mRect == null)
			{
				mRect = GetComponentInChildren<UIRect>();
			}
		}
		if (mRect != null)
		{
			mRect.alpha = Mathf.Lerp(from, to, factor);
		}
	}

	internal override Component CloneFor(GameObject owner)
	{
		TweenAlpha copy = (TweenAlpha)base.CloneFor(owner);
		copy.mRect = null;
		return copy;
	}
}
