// Stand-in for the TalkingData game analytics SDK (not rebuilt here): analytics record nothing.
using System.Collections.Generic;

public static class TalkingDataGA
{
	public static void OnStart(string appId, string channelId)
	{
	}

	public static void OnEvent(string actionId, Dictionary<string, object> parameters)
	{
	}
}

// Stand-in for TalkingData's player account: keeps what it is told, sends nothing.
public class TDGAAccount
{
	public string AccountId { get; private set; }
	public string AccountName { get; private set; }
	public int Level { get; private set; }
	public string GameServer { get; private set; }

	public static TDGAAccount SetAccount(string accountId)
	{
		return new TDGAAccount { AccountId = accountId };
	}

	public void SetAccountName(string accountName)
	{
		AccountName = accountName;
	}

	public void SetLevel(int level)
	{
		Level = level;
	}

	public void SetGameServer(string gameServer)
	{
		GameServer = gameServer;
	}
}

// Stand-in for TalkingData's mission tracking: records nothing.
public static class TDGAMission
{
	public static void OnBegin(string missionId)
	{
	}

	public static void OnCompleted(string missionId)
	{
	}

	public static void OnFailed(string missionId, string cause)
	{
	}
}

// Stand-in for TalkingData's item tracking: records nothing.
public static class TDGAItem
{
	public static void OnPurchase(string item, int itemNumber, double priceInVirtualCurrency)
	{
	}
}

// Stand-in for TalkingData's payment tracking: records nothing.
public static class TDGAVirtualCurrency
{
	public static void OnChargeRequest(string orderId, string iapId, double currencyAmount, string currencyType,
		double virtualCurrencyAmount, string paymentType)
	{
	}

	public static void OnChargeSuccess(string orderId)
	{
	}
}
