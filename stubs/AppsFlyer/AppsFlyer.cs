// Stand-in for the AppsFlyer attribution SDK (not rebuilt here): analytics record nothing.
using System.Collections.Generic;

public static class AppsFlyer
{
	public static void setCustomerUserID(string id)
	{
	}

	public static void trackRichEvent(string eventName, Dictionary<string, string> eventValues)
	{
	}
}
