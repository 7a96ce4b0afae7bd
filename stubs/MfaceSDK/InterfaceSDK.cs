// Stand-in for the Mface 360 platform SDK's InterfaceSDK (the platform plug-in, not rebuilt here):
// what the game calls on the platform.
public interface InterfaceSDK
{
	void initialSDK(string appId, string secretKey, bool debug, int language, int orientation);

	// The platform answers by sending the named call-backs to the named game object.
	void startLogin(string callbackObject, string loginCallback, string paySuccessCallback, string payFailedCallback);

	void startPay(string zoneId, string charId, int currencyNum, string extraParam);
}
