/*
 * Static state shared by the whole game: version strings, the login platform, identity service
 * URLs set from the game info, the chosen server, language flags and guide flags.
 */
using UnityEngine;

namespace Cymevel.Mercenary2
{
	/// <summary>
	/// 全局状态: 版本, 登录平台, 选中的服务器, 引导状态
	/// </summary>
	public static class LJGlobal
	{
		// 版本
		public static string Version = "1.0.0";
		public static string ApkVersion = "1";
		// 登录平台: 环境设置 GAME_LOGIN_PLATFORM 所写的 GameLoginPlatform 名(如 GLP_MFACE360), 未设置时本地账号登录
		public static GameLoginPlatform PlatformType
		{
			get
			{
				GameLoginPlatform platform;
				string name = System.Environment.GetEnvironmentVariable("GAME_LOGIN_PLATFORM");
				// Read from the environment on every access; a missing or unknown name gives
				// GLP_LocolJoy, and since this TryParse is case-sensitive the name must match the
				// enum member exactly.
				return System.Enum.TryParse(name, out platform) ? platform : GameLoginPlatform.GLP_LocolJoy;
			}
		}

		// 身份服务器地址, 由游戏信息(LJPDtGameInfo)设置
		public static string CaldaLioIdentifyServerUrl = string.Empty;
		public static string ChangeCaldaLioIdentifyServerUrl = string.Empty;
		public static string ChangeCaldaLioIdentifyUrl = string.Empty;
		public static string CaldaLioServerInfosUrl = string.Empty;
		public static string CaldaLioGetSwitchCodeUrl = string.Empty;

		// 登录选中的服务器
		public static int SaveServerId = -1;
		public static string SaveServerIp = string.Empty;
		public static int SaveServerPort;
		public static string SaveserverName = string.Empty;
		public static int SaveServerState;
		public static bool SameServer;
		public static bool SwitchPlatform;
		public static string SaveSwitchPlatformCode = string.Empty;
		public static bool notLoginAccount = true;
		public static bool DonotClickLoginBtn;

		// 语言
		public static bool IsInitLanguageSetting;
		public static bool IsChangeLanguageShow;

		// 引导
		public static bool isGuider;
		public static bool isScreen;
		public static GameObject guiderTargetObj;
		/// <summary>
		/// GuideId and NextId start at -1.
		/// </summary>
		public static int GuideId = -1;
		public static int NextId = -1;
		public static int GuideGroupId;
		public static int LastGuidePanelId;
		public static bool IsVirBattle;
	}
}
