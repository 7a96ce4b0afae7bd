/*
 * Sends a friend request, with a typed message, to the player held in the shared LJUIDataFriend.
 * OnPanelShow fills the name, level and icon and empties the input each time the panel appears.
 * The send button refuses an empty message. The friends-data change handler, subscribed in
 * IntialValues and removed in Destroy, hides the panel when a request result arrives.
 */
using System.Collections.Generic;
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Show.Widget;
using Cymevel.Mercenary2.UI.Utils;

namespace Cymevel.Mercenary2.UI.Show.Panel
{
    /// <summary>
    /// UI面板-请求添加好友: shows the player that its caller put in LJUIDataFriend and sends the
    /// request with the typed message; the panel closes when the request is answered.
    /// </summary>
    public class LJUIPanelFriendAsk : LJUIPanel
    {
        private LJUILabel _labelName;
        private LJUILabel _labelLevel;
        private LJUIImage _imgIcon;
        private LJUIInput _inputMsg;

        public LJUIPanelFriendAsk(int id) : base(id)
        {
        }

        public override void IntialValues()
        {
            _labelName = FindWidget<LJUILabel>("LJUILabelArmyName");
            _labelLevel = FindWidget<LJUILabel>("LJUILabelLevelInfo");
            _imgIcon = FindWidget<LJUIImage>("LJUIImageHeroIcon");
            _inputMsg = FindWidget<LJUIInput>("LJUIInputMessage");
            FindWidget<LJUIButton>("LJUIButtonSend").AddMsgHandler(OnClickBtnAsk);

            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtAddChangeHandler(LJDataGlobal.IdDtFriends, OnDataChange));
        }

        public override void OnPanelShow()
        {
            LJUIDataFriend friend = LJUIDataFriend.Instance;
            _labelName.SetText(friend.Name);
            _labelLevel.SetText(friend.Level.ToString());
            _imgIcon.SetIcon(friend.IconId);
            // The input is emptied on each show, so an earlier message is not sent again by
            // mistake.
            _inputMsg.ClearText();
        }

        public override void Destroy()
        {
            // While the scale animation runs, only delayDestroy is set and nothing is released.
            if (!isScaleDone)
            {
                delayDestroy = true;
                return;
            }
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtDelChangeHandler(LJDataGlobal.IdDtFriends, OnDataChange));
            _labelName = null;
            _labelLevel = null;
            _imgIcon = null;
            _inputMsg = null;
            base.Destroy();
        }

        private void OnClickBtnAsk(object obj)
        {
            // 请输入您对好友询问的消息
            if (string.IsNullOrEmpty(_inputMsg.GetText()))
            {
                // With an empty or null message an error is shown and nothing is sent.
                LJUIUtils.Instance.ShowUIErrorInfo(LJDtError.FriendAskMsgIsNull);
                return;
            }
            LJDtFriends.OPAskFriend opt = new LJDtFriends.OPAskFriend();
            // The target id is read from the shared data at click time.
            opt.CharId = LJUIDataFriend.Instance.CharId;
            opt.Message = _inputMsg.GetText();
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOperation(LJDataGlobal.IdDtFriends, opt));
        }

        private void OnDataChange(LJData data, List<LJDtOperationParam> changeParams)
        {
            foreach (LJDtOperationParam param in changeParams)
            {
                // The panel stays open until this result arrives, whether it reports success or
                // failure.
                if (param is LJDtFriends.OPAskFriendRes)
                {
                    LJUIUtils.Instance.HidePanel((byte)LJUIDefine.PanelId.FriendAsk);
                }
            }
        }
    }
}
