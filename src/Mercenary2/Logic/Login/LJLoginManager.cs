/*
 * Lazily creates a single login manager that authenticates the platform's local social user. On
 * success it stores that user's id as the account id, then invokes the callback.
 */
using System;
using Cymevel.Mercenary2.Data;
using UnityEngine;

namespace Cymevel.Mercenary2
{
	/// <summary>
	/// 平台账号登录(Google Play / Game Center): 通过系统的社交账号登录, 成功后记下账号
	/// </summary>
	public class LJLoginManager
	{
		private static LJLoginManager instance;

		public static LJLoginManager Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new LJLoginManager();
				}
				return instance;
			}
		}

		// 渠道号
		public string channelId = string.Empty;
		// 当前语言序号
		public string language = string.Empty;

		public void Login(Action onLogined)
		{
			Social.localUser.Authenticate(success =>
			{
				// A failed authentication calls nothing, so a caller waiting on onLogined receives
				// no signal.
				if (success)
				{
					LJPlayerSetting.Instance.AccountId = Social.localUser.id;
					onLogined();
				}
			});
		}

		/// <summary>
		/// 平台账号登录服务器用的账号
		/// </summary>
		public string GetCaldaLioGuidLoginKey()
		{
			return Social.localUser.id;
		}
	}
}
