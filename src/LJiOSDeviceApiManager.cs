using UnityEngine;

/// <summary>
/// iOS device queries. Every method returns its fallback value on all platforms.
/// </summary>
public class LJiOSDeviceApiManager
{
    public LJiOSDeviceApiManager ()
    {

    }
    private static LJiOSDeviceApiManager mInstance = null;

    public static LJiOSDeviceApiManager Instance
    {
        get
        {
            if (mInstance == null)
            {
                mInstance = new LJiOSDeviceApiManager();
            }
                return mInstance;
        }
    }


    /// <summary>
    /// 获取iOS设备的亮度值
    /// </summary>
    /// <returns>
    /// 始终返回 -1。
    /// </returns>
    public static float GetDeviceBrightnessLevel()
    {
        // -1 means unknown, both off iOS and on iOS.
        if (Application.platform != RuntimePlatform.IPhonePlayer)
        {
            return -1;
        }

        return -1;
    }

    /// <summary>
    /// 设置iOS设备的亮度值
    /// </summary>
    /// <param name="level">要设置亮度值，0.0为最暗, 1.0为最亮。</param>
    public static void SetDeviceBrightnessLevel(float level)
    {
        // Does nothing on any platform.
        if (Application.platform != RuntimePlatform.IPhonePlayer)
        {
            return;
        }


    }


    /// <summary>
    /// 获取iOS操作系统的版本号
    /// </summary>
    /// <returns>
    /// 始终返回 -1。
    /// </returns>
    public static float GetSystemVersion()
    {
        if (Application.platform != RuntimePlatform.IPhonePlayer)
        {
            return -1;
        }

        return -1;
    }

    /// <summary>
    /// 获取 iOS 的 IDFA 
    /// </summary>
    /// <returns>
    /// 始终返回空字符串。
    /// </returns>
    public static string GetIosIDFA()
    {
        if (Application.platform != RuntimePlatform.IPhonePlayer)
        {
            return string.Empty;
        }

        return string.Empty;

    }

    /// <summary>
    /// 获取 iOS 厂商标识符
    /// </summary>
    /// <returns>
    /// 始终返回空字符串。
    /// </returns>
    public static string GetIosIDFV()
    {
        if (Application.platform != RuntimePlatform.IPhonePlayer)
        {
            return string.Empty;
        }

        return string.Empty;
    }


    /// <summary>
    /// 判断当前的设备是否支持获取 iOS 广告标识符 IDFA 。
    /// </summary>
    /// <returns>
    /// 始终返回 false。
    /// </returns>
    public static bool DoesIosIDFAEnabled()
    {
        if (Application.platform != RuntimePlatform.IPhonePlayer)
        {
            return false;
        }

        return false;
    }
}
