/*
 * Handles a kick by a manager. It closes the public, private and password chat panels and sends a
 * UI disable message. It then shows the server-supplied Message in an OK dialog whose button
 * triggers a relogin.
 */
using System.Text;
using Cymevel.Mercenary2.Message;
using Cymevel.MercenarySoldier2.Protocols;
using Cymevel.Mercenary2.Message.ProtectedData;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Utils;

namespace Cymevel.Mercenary2.Data.Net
{
    public class LJNetResKickByManager : LJKickByManagerProtocol, LJINetResponse
    {
        public LJProtocolCode ProtocolCode
        {
            get { return LJProtocolCode.LJKickByManagerCmd; }
        }

        public void ProcessMessage()
        {
            // The button label is the localized string looked up under the "Yes" key.
            string okStr = LJUIUtils.Instance.GetString("Yes");
            LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIHide((int)Cymevel.Mercenary2.UI.LJUIDefine.PanelId.ChatPublic));
            LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIHide((int)Cymevel.Mercenary2.UI.LJUIDefine.PanelId.ChatPrivate));
            LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIHide((int)Cymevel.Mercenary2.UI.LJUIDefine.PanelId.ChatPsw));
            LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIDisable(false, false));
            // With the OK style, the second button text is left empty; ReLogin runs only inside
            // the dialog callback, once the player presses the button.
            LJUIUtils.Instance.ShowUIDialog(Message, okStr, string.Empty, DialogStyle.OK, delegate(object obje)
            {
                LJGame.Instance.ReLogin();
            }, false);
        }
    }
}
