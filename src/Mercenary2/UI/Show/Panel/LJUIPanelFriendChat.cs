/*
 * Sends a private chat message to the friend held in the shared LJUIDataFriend. It shows the
 * friend's name and empties the input each time the panel appears. On send it refuses an empty
 * message, sends the operation with the friend's id and name, and hides itself at once without
 * waiting for any result.
 */
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Show.Widget;
using Cymevel.Mercenary2.UI.Utils;

namespace Cymevel.Mercenary2.UI.Show.Panel
{
    /// <summary>
    /// UI面板-和好友私聊: sends the typed message to the friend in LJUIDataFriend, then closes.
    /// </summary>
    public class LJUIPanelFriendChat : LJUIPanel
    {
        private LJUILabel _labelName;
        private LJUIInput _inputMsg;

        public LJUIPanelFriendChat(int id) : base(id)
        {
        }

        public override void IntialValues()
        {
            _labelName = FindWidget<LJUILabel>("LJUILabelArmyName");
            _inputMsg = FindWidget<LJUIInput>("LJUIInputMessage");
            FindWidget<LJUIButton>("LJUIButtonSend").AddMsgHandler(OnClickBtnSend);
        }

        public override void OnPanelShow()
        {
            // The name is read on every show, so a reused panel shows the friend chosen last.
            _labelName.SetText(LJUIDataFriend.Instance.Name);
            _inputMsg.ClearText();
        }

        public override void Destroy()
        {
            // The panel has no data subscription, so Destroy only has widget references to drop.
            if (!isScaleDone)
            {
                delayDestroy = true;
                return;
            }
            _labelName = null;
            _inputMsg = null;
            base.Destroy();
        }

        private void OnClickBtnSend(object obj)
        {
            // 请输入您要发送的消息
            if (string.IsNullOrEmpty(_inputMsg.GetText()))
            {
                // With an empty or null message an error is shown and the panel stays open.
                LJUIUtils.Instance.ShowUIErrorInfo(LJDtError.FriendChatMsgIsNull);
                return;
            }
            LJDtFriends.OPPrivateChat opt = new LJDtFriends.OPPrivateChat();
            opt.CharId = LJUIDataFriend.Instance.CharId;
            // The operation carries the friend's display name as well as the id.
            opt.CharName = LJUIDataFriend.Instance.Name;
            opt.Msg = _inputMsg.GetText();
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOperation(LJDataGlobal.IdDtFriends, opt));
            // The panel hides right after sending; unlike the other friend panels, it does not
            // wait for a result.
            LJUIUtils.Instance.HidePanel((byte)LJUIDefine.PanelId.FriendChat);
        }
    }
}
