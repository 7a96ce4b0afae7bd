using UnityEngine;

/// <summary>
/// The pop effect of a panel: Go grows it from tiny to full size, GoBack shrinks it again, each
/// over delay seconds; when either ends, the listeners get this component.
/// </summary>
public class UIScale : UIWidgetContainer
{
	/// <summary>
	/// How long one grow or shrink takes, in seconds.
	/// </summary>
	public float delay = 0.2f;

	const float SmallScale = 0.01f;

	bool playing;
	float elapsed;
	float fromScale;
	float toScale;

	public void Go()
	{
		Begin(SmallScale, 1f);
	}

	public void GoBack()
	{
		Begin(1f, SmallScale);
	}

	void Begin(float from, float to)
	{
		fromScale = from;
		toScale = to;
		elapsed = 0f;
		playing = true;
		transform.localScale = Vector3.one * from;
	}

	void Update()
	{
		if (!playing)
		{
			return;
		}
		elapsed += Time.unscaledDeltaTime;
		float t = delay > 0f ? Mathf.Clamp01(elapsed / delay) : 1f;
		transform.localScale = Vector3.one * Mathf.Lerp(fromScale, toScale, t);
		if (t >= 1f)
		{
			playing = false;
			SendMessage();
		}
	}
}
