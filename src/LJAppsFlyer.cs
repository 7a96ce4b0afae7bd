using System.Collections.Generic;

/// <summary>
/// The game's door to the attribution SDK: the player's id and the in-game events it reports.
/// </summary>
public class LJAppsFlyer
{
    private static LJAppsFlyer instance;

    public static LJAppsFlyer Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new LJAppsFlyer();
            }
            return instance;
        }
    }

    /// <summary>
    /// Guide step that completes the forced tutorial, from the game master table.
    /// </summary>
    public int completeId = 0;

    /// <summary>
    /// The id last given to the SDK as the player's own.
    /// </summary>
    public string UserId { get; private set; }

    private LJAppsFlyer()
    {
    }

    public void SetUserId(string userId)
    {
        UserId = userId;
        AppsFlyer.setCustomerUserID(userId);
    }

    /// <summary>
    /// Reports one event with one value, for example "purchase" with "4.99".
    /// </summary>
    public void SetEvent(string eventName, string eventValue)
    {
        Dictionary<string, string> values = new Dictionary<string, string>();
        values.Add(eventName, eventValue);
        AppsFlyer.trackRichEvent(eventName, values);
    }
}
