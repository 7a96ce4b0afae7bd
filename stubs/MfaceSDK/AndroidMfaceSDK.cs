// Stand-in for the Mface 360 platform SDK's Android bridge (not rebuilt here). Sign-in signs in the
// account given to SignInAccount, else the one the environment's MFACE_ACCOUNT names, sending
// "account,token" to the login call-back; a payment answers unpaid through the pay-failed call-back.
using System;
using UnityEngine;

public class AndroidMfaceSDK : InterfaceSDK
{
	// The account that the platform's sign-in page would be given (else MFACE_ACCOUNT's); nobody
	// signs in when neither is set.
	public static string SignInAccount;

	string callbackObject;
	string loginCallback;
	string payFailedCallback;

	public string AppId { get; private set; }

	public int Language { get; private set; }

	public void initialSDK(string appId, string secretKey, bool debug, int language, int orientation)
	{
		AppId = appId;
		Language = language;
	}

	public void startLogin(string callbackObject, string loginCallback, string paySuccessCallback, string payFailedCallback)
	{
		this.callbackObject = callbackObject;
		this.loginCallback = loginCallback;
		this.payFailedCallback = payFailedCallback;
		string account = string.IsNullOrEmpty(SignInAccount) ? Environment.GetEnvironmentVariable("MFACE_ACCOUNT") : SignInAccount;
		if (!string.IsNullOrEmpty(account))
		{
			Send(loginCallback, account + "," + Guid.NewGuid().ToString("N"));
		}
	}

	public void startPay(string zoneId, string charId, int currencyNum, string extraParam)
	{
		Send(payFailedCallback, "unpaid");
	}

	void Send(string method, string param)
	{
		GameObject target = string.IsNullOrEmpty(callbackObject) ? null : GameObject.Find(callbackObject);
		if (target != null && !string.IsNullOrEmpty(method))
		{
			target.SendMessage(method, param, SendMessageOptions.DontRequireReceiver);
		}
	}
}
