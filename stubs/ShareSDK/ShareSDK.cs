// Stand-in for ShareSDK (the social sharing SDK, not rebuilt here): posts nothing; each share
// answers that it was not sent.
public enum SharePlatform
{
	WeChat = 22,
	SinaWeibo = 1,
}

public static class ShareSDK
{
	public static bool initialized { get; private set; }

	public static void open(string appKey)
	{
		initialized = true;
	}

	// Returns whether the text was posted: never, here.
	public static bool shareContent(SharePlatform platform, string text)
	{
		return false;
	}
}
