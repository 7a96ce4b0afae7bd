// Stand-in for UniWebView (the web view plug-in, not rebuilt here): keeps the settings that it is
// given, loads and shows nothing, and on the frame after Load raises OnLoadComplete for the URL it
// was given (a failure when no URL was set).
using UnityEngine;

public class UniWebView : MonoBehaviour
{
	public delegate void LoadCompleteDelegate(UniWebView webView, bool success, string errorMessage);

	public event LoadCompleteDelegate OnLoadComplete;

	public string url;
	public bool autoShowWhenLoadComplete;
	public UniWebViewEdgeInsets insets = new UniWebViewEdgeInsets(0, 0, 0, 0);

	public bool isShowing { get; private set; }
	public bool showSpinnerWhenLoading { get; private set; } = true;
	public bool transparentBackground { get; private set; }
	// The URL of the last finished load.
	public string loadedUrl { get; private set; }

	bool loading;

	public void SetShowSpinnerWhenLoading(bool show)
	{
		showSpinnerWhenLoading = show;
	}

	public void SetTransparentBackground(bool transparent)
	{
		transparentBackground = transparent;
	}

	public void CleanCache()
	{
	}

	public void CleanCookie(string key)
	{
	}

	public void Show()
	{
		isShowing = true;
	}

	public void Hide()
	{
		isShowing = false;
	}

	public void Load()
	{
		loading = true;
	}

	void Update()
	{
		if (!loading)
		{
			return;
		}
		loading = false;
		bool success = !string.IsNullOrEmpty(url);
		if (success)
		{
			loadedUrl = url;
			if (autoShowWhenLoadComplete)
			{
				isShowing = true;
			}
		}
		if (OnLoadComplete != null)
		{
			OnLoadComplete(this, success, success ? null : "No URL to load");
		}
	}
}
