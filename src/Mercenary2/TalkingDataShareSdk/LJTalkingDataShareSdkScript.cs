using System.Collections.Generic;

namespace Cymevel.Mercenary2.TalkingDataShareSdk
{
	/// <summary>
	/// 统计接口: the game's one door to the analytics SDK. Every report goes through only while
	/// IsOpenTD is set (the server's switch) and after Start has been given the SDK's settings.
	/// </summary>
	public class LJTalkingDataShareSdkScript
	{
		#region singleton

		private static LJTalkingDataShareSdkScript instance;

		public static LJTalkingDataShareSdkScript Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new LJTalkingDataShareSdkScript();
				}
				return instance;
			}
		}

		private LJTalkingDataShareSdkScript()
		{
			IsOpenTD = true;
		}

		#endregion

		#region members

		/// <summary>
		/// The server's switch for analytics; reports are dropped while it is off.
		/// </summary>
		public bool IsOpenTD { get; set; }

		/// <summary>
		/// Set once Start has handed the SDK its app id.
		/// </summary>
		public bool Started { get; private set; }

		private TDGAAccount account;

		private bool CanSend
		{
			get { return IsOpenTD && Started; }
		}

		#endregion

		#region session

		/// <summary>
		/// The native side's settings, "appId" or "appId|channelId"; an empty text starts nothing.
		/// </summary>
		public void Start(string cfg)
		{
			if (string.IsNullOrEmpty(cfg))
			{
				return;
			}
			string[] parts = cfg.Split('|');
			string channelId = parts.Length > 1 ? parts[1] : string.Empty;
			TalkingDataGA.OnStart(parts[0], channelId);
			Started = true;
		}

		#endregion

		#region account

		public void InitTDAccount(string accountId)
		{
			if (!CanSend)
			{
				return;
			}
			account = TDGAAccount.SetAccount(accountId);
		}

		public void SetAccountName(string accountName)
		{
			if (CanSend && account != null)
			{
				account.SetAccountName(accountName);
			}
		}

		public void SetLevel(int level)
		{
			if (CanSend && account != null)
			{
				account.SetLevel(level);
			}
		}

		public void SetGameServer(string gameServer)
		{
			if (CanSend && account != null)
			{
				account.SetGameServer(gameServer);
			}
		}

		#endregion

		#region events

		public void OnEvent(string eventId, Dictionary<string, object> parameters)
		{
			if (CanSend)
			{
				TalkingDataGA.OnEvent(eventId, parameters);
			}
		}

		/// <summary>
		/// 关卡开始
		/// </summary>
		public void OnBegin(string missionId)
		{
			if (CanSend)
			{
				TDGAMission.OnBegin(missionId);
			}
		}

		/// <summary>
		/// 关卡完成
		/// </summary>
		public void OnCompleted(string missionId)
		{
			if (CanSend)
			{
				TDGAMission.OnCompleted(missionId);
			}
		}

		/// <summary>
		/// 关卡失败
		/// </summary>
		public void OnFaild(string missionId, string cause)
		{
			if (CanSend)
			{
				TDGAMission.OnFailed(missionId, cause);
			}
		}

		/// <summary>
		/// 虚拟币购买物品
		/// </summary>
		public void OnPurchase(string item, int number, double price)
		{
			if (CanSend)
			{
				TDGAItem.OnPurchase(item, number, price);
			}
		}

		/// <summary>
		/// 充值请求
		/// </summary>
		public void OnChargeRequest(string orderId, string productName, double currencyAmount, string currencyType,
			double virtualCurrencyAmount, string paymentType)
		{
			if (CanSend)
			{
				TDGAVirtualCurrency.OnChargeRequest(orderId, productName, currencyAmount, currencyType, virtualCurrencyAmount, paymentType);
			}
		}

		/// <summary>
		/// 充值成功
		/// </summary>
		public void OnChargeSuccess(string orderId)
		{
			if (CanSend)
			{
				TDGAVirtualCurrency.OnChargeSuccess(orderId);
			}
		}

		#endregion
	}
}
