namespace Cymevel.Mercenary2
{
	/// <summary>
	/// 分享: the game's door to the sharing SDK, posting a battle's text to WeChat or Weibo.
	/// </summary>
	public class LJShare
	{
		private static LJShare instance;

		public static LJShare Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new LJShare();
				}
				return instance;
			}
		}

		/// <summary>
		/// Whether the last share was posted.
		/// </summary>
		public bool LastShared { get; private set; }

		private LJShare()
		{
		}

		/// <summary>
		/// Opens the SDK once; later calls do nothing.
		/// </summary>
		public void ShareSDKInit()
		{
			if (!ShareSDK.initialized)
			{
				ShareSDK.open(string.Empty);
			}
		}

		public void ShareWechatMessage(string text)
		{
			ShareSDKInit();
			LastShared = ShareSDK.shareContent(SharePlatform.WeChat, text);
		}

		public void ShareSinaMessage(string text)
		{
			ShareSDKInit();
			LastShared = ShareSDK.shareContent(SharePlatform.SinaWeibo, text);
		}
	}
}
