/*
 * Reads a string from the Android side by calling a method on the current Unity player activity.
 */
using UnityEngine;

namespace Cymevel.Mercenary2
{
	/// <summary>
	/// Android 设备接口
	/// </summary>
	public static class LJAndroidUtil
	{
		public static string GetMacAddress()
		{
			AndroidJavaClass player = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			AndroidJavaObject activity = player.GetStatic<AndroidJavaObject>("currentActivity");
			// An empty string comes back when there is no current activity, so the call is never
			// made on null.
			return activity == null ? string.Empty : activity.Call<string>("getMacAddress");
		}
	}
}
