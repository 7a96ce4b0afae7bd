// Stand-in for the Joyo platform's native SDK bridge (not rebuilt here). Like the native side, it
// answers by sending a message to the named game object. Sign-in signs in the account given to
// SignInAccount, sent as "account|channel"; a payment answers unpaid, sent as "state|order" with the
// state Fail (2).
using UnityEngine;

public static class JoyoSDK
{
	// The account that the platform's sign-in page would be given; null when nobody signs in.
	public static string SignInAccount;

	// The channel this stand-in reports.
	public const string StandInChannel = "standin";

	public static void Login(string callbackObject, string callbackMethod)
	{
		if (!string.IsNullOrEmpty(SignInAccount))
		{
			Send(callbackObject, callbackMethod, SignInAccount + "|" + StandInChannel);
		}
	}

	public static void Logout(string callbackObject, string callbackMethod)
	{
		Send(callbackObject, callbackMethod, string.Empty);
	}

	public static void BuyProduct(string productId, string productName, int count, int total, string extraParam,
		string callbackObject, string callbackMethod)
	{
		Send(callbackObject, callbackMethod, "2|");
	}

	static void Send(string callbackObject, string method, string message)
	{
		GameObject target = string.IsNullOrEmpty(callbackObject) ? null : GameObject.Find(callbackObject);
		if (target != null)
		{
			target.SendMessage(method, message, SendMessageOptions.DontRequireReceiver);
		}
	}
}
