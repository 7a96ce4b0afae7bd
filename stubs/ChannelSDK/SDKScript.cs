// Stand-in for SDKScript, the Android channel SDK's script (the platform's sign-in, payment and
// statistics bridge, not rebuilt here). Sign-in signs in the account given to SignInAccount; a
// payment answers unpaid (its success call-back runs only when a test calls ConfirmPayment);
// statistics record nothing; exit confirms at once.
using System;

public static class SDKScript
{
	public delegate void LoginCallback(string channel, string platformId, string session);

	public delegate void PayCallback(string order);

	// Kept by the game after a sign-in and read back by it.
	public static bool isLogin;
	public static string Session;
	public static string Channel;
	public static string PlatformId;
	public static string serverId;
	public static string serverName;
	public static string charId;
	public static string charName;

	// The channel that this stand-in reports on sign-in.
	public const string StandInChannel = "standin";

	// The account that the channel's sign-in page would be given; null when nobody signs in.
	public static string SignInAccount;

	static PayCallback pendingPay;

	// The last payment asked for (its pass-through parameter), or null.
	public static string PendingPayment { get; private set; }

	public static void login(LoginCallback callback)
	{
		if (string.IsNullOrEmpty(SignInAccount) || callback == null)
		{
			return;
		}
		callback(StandInChannel, SignInAccount, SignInAccount);
	}

	public static void logout()
	{
		isLogin = false;
		Session = null;
	}

	public static void pay(int count, int total, string productId, string productName, string roleId, string roleName,
		string zoneId, string cpPrivate, PayCallback onSuccess)
	{
		pendingPay = onSuccess;
		PendingPayment = cpPrivate;
	}

	// For a test only: marks the pending payment paid, giving the order id to the game.
	public static void ConfirmPayment(string order)
	{
		PayCallback callback = pendingPay;
		pendingPay = null;
		PendingPayment = null;
		if (callback != null)
		{
			callback(order);
		}
	}

	public static void exit(Action onExit)
	{
		if (onExit != null)
		{
			onExit();
		}
	}

	public static void createRoleStat(string roleId, string roleName, string level)
	{
	}

	public static void enterGameStat(string roleId, string roleName, string level)
	{
	}
}
