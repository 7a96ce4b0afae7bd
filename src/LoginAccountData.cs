/// <summary>
/// A platform account signed in through the platform's SDK: its base info as the platform gave it.
/// </summary>
public class LoginAccountData
{
    public LoginBaseInfo data;
}

/// <summary>
/// The platform's member number and the session token of its sign-in.
/// </summary>
public class LoginBaseInfo
{
    public string MemberIDN;
    public string Token;
}
