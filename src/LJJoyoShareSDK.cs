using UnityEngine;

/// <summary>
/// The game's door to the Joyo platform (sign-in, sign-out, payment), kept on the UI camera. The
/// platform answers by message to this object; the answers go on to the call-backs that the login
/// and recharge logic set.
/// </summary>
public class LJJoyoShareSDK : MonoBehaviour
{
    public delegate void LoginSuccessMethod(string name);
    public delegate void LogoutMethod();
    public delegate void BuySuccessMethod(string order);
    public delegate void BuyFailedMethod();

    /// <summary>
    /// The signed-in platform user; empty until a sign-in.
    /// </summary>
    public class UserInfo
    {
        public string userID = string.Empty;
        public string channelID = string.Empty;
    }

    public static UserInfo userInfo = new UserInfo();

    private static LJJoyoShareSDK instance;

    private LoginSuccessMethod loginSuccess;
    private LogoutMethod logoutResult;
    private BuySuccessMethod buySuccess;
    private BuyFailedMethod buyFailed;

    void Awake()
    {
        instance = this;
    }

    void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }

    public static void Login()
    {
        if (instance != null)
        {
            JoyoSDK.Login(instance.gameObject.name, "OnJoyoLogin");
        }
    }

    public static void logout()
    {
        userInfo = new UserInfo();
        if (instance != null)
        {
            JoyoSDK.Logout(instance.gameObject.name, "OnJoyoLogout");
        }
    }

    public static void BuyProduct(string productId, string productName, int count, int total, string cpprivate)
    {
        if (instance == null)
        {
            return;
        }
        JoyoSDK.BuyProduct(productId, productName, count, total, cpprivate, instance.gameObject.name, "OnJoyoPay");
    }

    public void setOnLoginSuccessCallBack(LoginSuccessMethod callBack)
    {
        loginSuccess = callBack;
    }

    public void setOnLogoutCallBack(LogoutMethod callBack)
    {
        logoutResult = callBack;
    }

    public void setOnBuySuccessCallBack(BuySuccessMethod callBack)
    {
        buySuccess = callBack;
    }

    public void SetOnBuyFailedCallBack(BuyFailedMethod callBack)
    {
        buyFailed = callBack;
    }

    /// <summary>
    /// "user|channel" from the platform.
    /// </summary>
    void OnJoyoLogin(string param)
    {
        if (string.IsNullOrEmpty(param))
        {
            return;
        }
        string[] fields = param.Split('|');
        userInfo = new UserInfo();
        userInfo.userID = fields[0];
        userInfo.channelID = fields.Length > 1 ? fields[1] : string.Empty;
        if (loginSuccess != null)
        {
            loginSuccess(userInfo.userID);
        }
    }

    void OnJoyoLogout(string param)
    {
        if (logoutResult != null)
        {
            logoutResult();
        }
    }

    /// <summary>
    /// "state|order" from the platform, the state being a JoyoResponseState as a number.
    /// </summary>
    void OnJoyoPay(string param)
    {
        string[] fields = (param ?? string.Empty).Split('|');
        int state;
        if (int.TryParse(fields[0], out state) && (JoyoResponseState)state == JoyoResponseState.Success)
        {
            if (buySuccess != null)
            {
                buySuccess(fields.Length > 1 ? fields[1] : string.Empty);
            }
        }
        else if (buyFailed != null)
        {
            buyFailed();
        }
    }
}
