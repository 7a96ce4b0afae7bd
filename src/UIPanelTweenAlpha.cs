using UnityEngine;

/// <summary>
/// Fades the panel it sits on: Start shows it at beginAlpha, then after delay seconds fades it to
/// endAlpha.
/// </summary>
public class UIPanelTweenAlpha : MonoBehaviour
{
	public float beginAlpha = 0f;
	public float endAlpha = 1f;
	public float delay = 0f;

	/// <summary>
	/// How long the fade itself takes, in seconds.
	/// </summary>
	const float FadeTime = 0.2f;

	bool playing;
	float elapsed;

	public void Start()
	{
		elapsed = 0f;
		playing = true;
		SetAlpha(beginAlpha);
	}

	void Update()
	{
		if (!playing)
		{
			return;
		}
		elapsed += Time.unscaledDeltaTime;
		if (elapsed < delay)
		{
			return;
		}
		float t = Mathf.Clamp01((elapsed - delay) / FadeTime);
		SetAlpha(Mathf.Lerp(beginAlpha, endAlpha, t));
		if (t >= 1f)
		{
			playing = false;
		}
	}

	void SetAlpha(float alpha)
	{
		UIPanel panel = GetComponent<UIPanel>();
		if (panel != null)
		{
			panel.alpha = alpha;
		}
	}
}
