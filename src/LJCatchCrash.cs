/*
 * Sends error text to a remote URL as an HTTP form post. PostBug and OnPostException put a line of
 * character id and device details in front of the message and drop any message whose hash was seen
 * before. They return quietly until SetLogUrl supplies a URL, and the upload runs as a coroutine
 * through LJCoroutiner.
 */
using System.Collections.Generic;
using UnityEngine;
using Cymevel.Mercenary2;
using Cymevel.Mercenary2.Data;




/// <summary>
/// 本文件主要收集 bug 发送至中央服务器
/// </summary>
public static class LJCatchCrash
{
	/// <summary>
	/// 上传ldg信息的url
	/// </summary>
	private static string logurl = string.Empty;
    /// <summary>
    /// Used as a set of message hash codes already handled, where the stored value is always 0. Two
    /// different messages with equal hashes count as one, so the second is never sent.
    /// </summary>
    private static Dictionary<int, int> CatchCode = new Dictionary<int, int>(); 
    /// <summary>
    /// 是否收集Error
    /// </summary>
    public static bool IsCollectError = true;

	/// <summary>
	/// 上传ldg信息的url
	/// </summary>
	public static void SetLogUrl(string url)
	{
		logurl = url;
	}
	

    /// <summary>
    /// 主动上传bug
    /// </summary>
    /// <param name="butMsg">bug message</param>
	static System.Collections.IEnumerator UploadBug(string butMsg)
	{
		//创建Http post 表单
		WWWForm form = new WWWForm();

		//添加字段
		form.AddField("exception", butMsg); 
        // Posts the single field exception to logurl. Yielding on the WWW suspends the coroutine
        // until the request ends, and error is then non-null on failure.
        WWW w = new WWW(logurl, form);
        yield return w; 
        if (w.error != null)
		{ 
			Debug.Log("upload bug error" + w.error);
		}
		else
		{ 
			Debug.Log("upload bug finish");
		}
	}
    /// <summary>
    /// 主动上传bug
    /// </summary>
    /// <param name="bugMsg">bug message</param>
    public static void PostBug(string bugMsg,bool isCodeError = true)
	{
        if (!IsCollectError || string.IsNullOrEmpty(bugMsg))
        {
            return;
        }
        string sys = "";
        sys += "char id =" +LJPlayerSetting.Instance.GetCharId() + "   hardware=" + LJPerformanceManager.Instance.GetDevicePlatformString()
            + "device model=" + LJPerformanceManager.Instance.GetDeviceModel()
            + "system version=" + LJPerformanceManager.Instance.GetOprationSystemVersion()
            + "game version=" + LJPerformanceManager.Instance.GetGameVersion();
        sys += "\n";
        int lHashCode = bugMsg.GetHashCode();

        // The hash is recorded before the URL check below, so a message first seen while logurl is
        // empty stays suppressed after SetLogUrl.
        if (CatchCode.ContainsKey(lHashCode))
        {
            return;
        }
        else
        {
            CatchCode.Add(lHashCode, 0);
        }        

        if (string.Empty == logurl)
        {
            return;
        }
        LJCoroutiner.StartCoroutine(UploadBug(sys + bugMsg));

        // Only reached for a new message with a URL set. Passing false sends it to the log server
        // alone.
        if(isCodeError)
            UpsightSDK.Instance.ErrorUpload(bugMsg, UpsightSDK.CrashType.crash_code);
	}

    /// <summary>
    /// Has the shape of Unity's log callback. Every non-empty message is hashed and recorded, but
    /// only Exception, Error and Assert entries are uploaded, so a Log or Warning line blocks a
    /// later error with identical text.
    /// </summary>
    public static void OnPostException(string message, string stacktrace, LogType type)
    {
        if (!IsCollectError || string.IsNullOrEmpty(message))
        {
            return;
        }        
        string sys = "";
        sys += "char id =" + LJPlayerSetting.Instance.GetCharId() + "  hardware=" + LJPerformanceManager.Instance.GetDevicePlatformString()
            + "device model=" + LJPerformanceManager.Instance.GetDeviceModel()
            + "system version=" + LJPerformanceManager.Instance.GetOprationSystemVersion()
            + "game version=" + LJPerformanceManager.Instance.GetGameVersion();
        sys += "\n";       
        int lHashCode = message.GetHashCode();

        if (CatchCode.ContainsKey(lHashCode))
        {
            return;
        }
        else
        {
            CatchCode.Add(lHashCode, 0);
        }

        if (string.Empty == logurl)
        {
            return;
        }

        if (type == LogType.Exception || type == LogType.Error || type == LogType.Assert)
        {
            // 将Error信息上传至中央服务器
            LJCoroutiner.StartCoroutine(UploadBug(sys + message + "\n" + stacktrace));
        }
    }
}
