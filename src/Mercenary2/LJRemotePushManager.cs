/*
 * A single lazily created instance keeps the device token given to SetToken.
 * LoadFinishRegisterGameServer records LJGlobal.SaveServerId only if a non-empty token was set
 * before it runs, so the order of the two calls matters.
 */
namespace Cymevel.Mercenary2
{
	/// <summary>
	/// 远程推送: 记下设备令牌, 进入游戏后登记到当前服务器
	/// </summary>
	public class LJRemotePushManager
	{
		private static LJRemotePushManager instance;
		private string token;

		public static LJRemotePushManager Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new LJRemotePushManager();
				}
				return instance;
			}
		}

		/// <summary>
		/// Stays -1 until LoadFinishRegisterGameServer runs while a token is held.
		/// </summary>
		private int registeredServerId = -1;

		public void SetToken(string token)
		{
			this.token = token;
		}

		/// <summary>
		/// 有令牌时登记到登录的服务器
		/// </summary>
		public void LoadFinishRegisterGameServer()
		{
			if (!string.IsNullOrEmpty(token))
			{
				registeredServerId = LJGlobal.SaveServerId;
			}
		}
	}
}
