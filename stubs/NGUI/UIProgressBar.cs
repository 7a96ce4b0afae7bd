// Stand-in for NGUI (the interface kit, as this project extended it): a bar showing a value from
// 0 to 1 by its foreground widget. A change of value reaches its message listeners with the bar.
using UnityEngine;

public class UIProgressBar : UIWidgetContainer
{
	float mValue = 1f;
	UIWidget mFG;

	public float value
	{
		get { return mValue; }
		set
		{
			float v = Mathf.Clamp01(value);
			if (mValue == v)
			{
				return;
			}
			mValue = v;
			SendMessage();
		}
	}

	// The widget that shows the filled part: the first widget under the bar (in a placeholder
	// view, a new one named Foreground).
	public UIWidget foregroundWidget
	{
		get
		{
			if (mFG == null)
			{
				foreach (UIWidget w in GetComponentsInChildren<UIWidget>(true))
				{
					if (w.gameObject != gameObject)
					{
						mFG = w;
						break;
					}
				}
				if (mFG == null && gameObject.placeholder)
				{
					mFG = transform.Find("Foreground").GetComponent<UISprite>();
				}
			}
			return mFG;
		}
	}

	public float alpha
	{
		get { return foregroundWidget != null ? foregroundWidget.alpha : 1f; }
		set
		{
			foreach (UIWidget w in GetComponentsInChildren<UIWidget>(true))
			{
				w.alpha = value;
			}
		}
	}

	internal override Component CloneFor(GameObject owner)
	{
		UIProgressBar copy = (UIProgressBar)base.CloneFor(owner);
		copy.mFG = null;
		return copy;
	}
}
