using UnityEngine;



/// <summary>
/// Receives support-chat SDK callbacks by method name; the handlers are empty.
/// </summary>
public class HelpShiftCallBack : MonoBehaviour
{
    void Start()
    {
        // Calls DelayRefresh every 3 seconds, starting 3 seconds after Start, until OnDestroy
        // cancels it.
        InvokeRepeating("DelayRefresh", 3, 3);
    }

    void DelayRefresh()
    {
    }

    void OnDestroy()
    {
        CancelInvoke();
    }
    /*  Required message to be included in your UnityMonoBehaviour
    *  to receive support related callbacks from the SDK.
    *  If your game does not have any game object that inherits from
    *  UnityMonoBehaviour, you may create one.
    *  In either case, make sure that the object is not destroyed and the
    *  name is not changed during the run of the game.
    */

    public void helpshiftSessionBegan(string message) { }
    public void newConversationStarted(string message) { }
    public void userRepliedToConversation(string newMessage) { }
    public void helpshiftSessionEnded(string message) { }
    public void alertToRateAppAction(string result) { }
    public void didReceiveNotificationCount(string count) { }
    public void didReceiveInAppNotificationCount(string count) { }

}
