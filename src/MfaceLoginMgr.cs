/*
 * Bridges the platform SDK for login and payment. Awake stores the single instance, creates the
 * Android SDK and initialises it with a language code. StartLogin and StartPay call the SDK; in
 * the Windows editor they also feed text from code.txt or pay.txt straight into the success
 * callbacks. Those callbacks store the account data or the order id and forward to delegates set
 * through the two setters.
 */
using Cymevel.Mercenary2.UI.Data;
using System;
using System.IO;
using UnityEngine;



public class MfaceLoginMgr : MonoBehaviour
{
static InterfaceSDK MfaceSDK;

public delegate void LoginSuccessMethod(string param);    //定义委托函数	
public delegate void PaySuccessMethod(string param);    //定义委托函数	

public LoginSuccessMethod mFacePlatformLoginSuccess;
public PaySuccessMethod mFacePlatformPaySuccess;
/// <summary>
/// Order id taken from StartPay's extra parameter and reported to the pay delegate on success.
/// </summary>
public string mOriderID;

private string MfaceAppID = "YOUR_MFACE_APP_ID";
private string MfaceSecretKEY = "YOUR_MFACE_SECRET_KEY";

    public static MfaceLoginMgr Instance = null;

	//所有主函数前执行
	void Awake () {
	    Instance = this;

        MfaceSDK = new AndroidMfaceSDK();

	    int register = 2;
	    int curLan = LJLanguageSetting.Instance.GetLanguage();
        if (MfaceSDK != null)
        {
            // A saved language from 1 to 4 is used as is, except that 1 becomes 3. Otherwise the
            // system language decides: Chinese gives 0, English or Thai 3, Vietnamese 4, and
            // anything else 1.
            if (curLan > 0 && curLan < 5)
            {
                register = curLan;
                    if (curLan == 1)
                        register = 3;
            }
            else
            {
                register = 1;
                if (Application.systemLanguage == SystemLanguage.Chinese)
                    register = 0;

                if (Application.systemLanguage == SystemLanguage.English)
                    register = 3;

                if (Application.systemLanguage == SystemLanguage.Thai)
                    register = 3;

                if (Application.systemLanguage == SystemLanguage.Vietnamese)
                    register = 4;
            }
            MfaceSDK.initialSDK(MfaceAppID, MfaceSecretKEY, true, register, 2);
        }
	}

	public static void StartLogin()
	{
        if (MfaceSDK != null)//正常打包顺序1
        {
            // The last three arguments match the names of this class's callback methods.
            MfaceSDK.startLogin("DelaySystem", "SDKLoginSuccessCallBack", "SDKPaySuccessCallBack", "SDKPayFailedCallBack");
        }

        if (Application.platform == RuntimePlatform.WindowsEditor && Instance != null) //MFACE 账号模拟
        {
            StreamReader file = new StreamReader("code.txt");
            string param = file.ReadToEnd();
            Instance.SDKLoginSuccessCallBack(param);
        }
    }

	public static void StartPay(string zoneID, string charID, int currencyNum, string extraparam1)
    {
        // The second '|' field becomes the order id, e.g. 'a|b|c' gives 'b'; with fewer than two
        // fields the previous id is kept. Instance must already exist.
        String[] pArray = extraparam1.Split('|');
        if (pArray != null && pArray.Length>=2)
        {
            Instance.mOriderID = pArray[1];
        }



        if (MfaceSDK != null)//正常打包顺序1
        {
            MfaceSDK.startPay(zoneID, charID, currencyNum, extraparam1);
        }

		/* 模拟假代码 */
		if(Application.platform == RuntimePlatform.WindowsEditor)
		{
            StreamReader file = new StreamReader("pay.txt");
            string param = file.ReadToEnd();
            Instance.SDKPaySuccessCallBack(param);
		}
    }

	public void SDKLoginSuccessCallBack(string param)
	{
		if(string.IsNullOrEmpty(param))
		{
            Debug.Log(" mface 360 platform return data is error!");
            return;
		}
        // Expects 'member,token' with at least two comma fields, e.g. '123,abc' gives MemberIDN
        // 123 and Token abc; the login delegate must be set before this runs.
        string[] pArray = param.Split(',');
        if (LJUIDataLoginMain.Instance.mfaceAcount == null)
        {
            LJUIDataLoginMain.Instance.mfaceAcount = new LoginAccountData();
            LJUIDataLoginMain.Instance.mfaceAcount.data = new LoginBaseInfo();
        }

        LJUIDataLoginMain.Instance.mfaceAcount.data.MemberIDN = pArray[0];
        LJUIDataLoginMain.Instance.mfaceAcount.data.Token = pArray[1];
        mFacePlatformLoginSuccess(LJUIDataLoginMain.Instance.mfaceAcount.data.MemberIDN);
    }

	public void SDKPaySuccessCallBack(string param)
	{
		if(string.IsNullOrEmpty(param))
		{
            // An empty result is only logged; the stored order id is still reported.
            Debug.Log(" mface 360 platform return data is error!");
		}
        if (mFacePlatformPaySuccess != null)
        {
            mFacePlatformPaySuccess(mOriderID);
        }
    }

	public void SDKPayFailedCallBack(string param)
	{
	}

    public void SetOnLoginSuccessCallBack(LoginSuccessMethod _callBack)
    {
        mFacePlatformLoginSuccess = _callBack;
    }

    public void SetOnPaySuccessCallBack(PaySuccessMethod _callBack)
    {
        mFacePlatformPaySuccess = _callBack;
    }
}
