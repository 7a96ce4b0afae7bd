/*
 * Keeps the notification permission as a flag; asking for it grants it at once, with no prompt on
 * the device.
 */
namespace Cymevel.Mercenary2
{
	/// <summary>
	/// 本地推送: 向设备申请通知权限, 设备回调后记下已授权
	/// </summary>
	public class LJNoticePushManager
	{
		private static LJNoticePushManager instance;

		public static LJNoticePushManager Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new LJNoticePushManager();
				}
				return instance;
			}
		}

		private bool hasPermission;

		/// <summary>
		/// 申请通知权限; 本平台没有权限弹窗, 直接授权
		/// </summary>
		public void GetPermission()
		{
			SetNoticePermission();
		}

		public void SetNoticePermission()
		{
			// Once set, the flag stays true; nothing in this class sets it back.
			hasPermission = true;
		}
	}
}
