/*
 * Shows a pending friend request and lets the player accept or refuse it. OnPanelShow reads the
 * requester from the shared LJUIDataFriend each time the panel appears. Either button sends one
 * operation with that player's id to the friends data. The change handler, subscribed in
 * IntialValues and removed in Destroy, hides the panel once a request result comes back.
 */
using System.Collections.Generic;
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Show.Widget;
using Cymevel.Mercenary2.UI.Utils;
using Cymevel.MercenarySoldier2.Protocols;

namespace Cymevel.Mercenary2.UI.Show.Panel
{
    /// <summary>
    /// UI面板-好友请求信息: the request of the player its caller put in LJUIDataFriend, with its
    /// message, accepted or refused; the panel closes once the server has taken the answer.
    /// </summary>
    public class LJUIPanelFriendApplyInfo : LJUIPanel
    {
        private LJUILabel _labelName;
        private LJUILabel _labelLevel;
        private LJUILabel _labelMsg;
        private LJUIImage _imgIcon;

        public LJUIPanelFriendApplyInfo(int id) : base(id)
        {
        }

        public override void IntialValues()
        {
            _labelName = FindWidget<LJUILabel>("LJUILabelArmyName");
            _labelLevel = FindWidget<LJUILabel>("LJUILabelLevelInfo");
            _labelMsg = FindWidget<LJUILabel>("LJUILabelMessage");
            _imgIcon = FindWidget<LJUIImage>("LJUIImageHeroIcon");
            FindWidget<LJUIButton>("LJUIButtonAccept").AddMsgHandler(OnClickBtnAccept);
            FindWidget<LJUIButton>("LJUIButtonRefuse").AddMsgHandler(OnClickBtnRefuse);
            // The subscription is what closes the panel, since a click only sends the answer and
            // leaves the panel open.
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtAddChangeHandler(LJDataGlobal.IdDtFriends, OnDataChange));
        }

        public override void OnPanelShow()
        {
            // The shared data is read on every show, so a reused panel shows whichever request was
            // set last.
            LJUIDataFriend friend = LJUIDataFriend.Instance;
            _labelName.SetText(friend.Name);
            _labelLevel.SetText(friend.Level.ToString());
            _labelMsg.SetText(friend.Msg);
            _imgIcon.SetIcon(friend.IconId);
        }

        public override void Destroy()
        {
            // While the scale animation runs, only delayDestroy is set, and the subscription stays
            // in place.
            if (!isScaleDone)
            {
                delayDestroy = true;
                return;
            }
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtDelChangeHandler(LJDataGlobal.IdDtFriends, OnDataChange));
            _labelName = null;
            _labelLevel = null;
            _labelMsg = null;
            _imgIcon = null;
            base.Destroy();
        }

        private void OnClickBtnAccept(object obj)
        {
            Answer(LJFriendRequestOpt.Accept);
        }

        private void OnClickBtnRefuse(object obj)
        {
            Answer(LJFriendRequestOpt.Refuse);
        }

        private void Answer(LJFriendRequestOpt requestOpt)
        {
            LJDtFriends.OPOperateOneRequests opt = new LJDtFriends.OPOperateOneRequests();
            // The id is read at click time from the shared data, the same source OnPanelShow used.
            opt.CharId = LJUIDataFriend.Instance.CharId;
            opt.RequestOpt = requestOpt;
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOperation(LJDataGlobal.IdDtFriends, opt));
        }

        private void OnDataChange(LJData data, List<LJDtOperationParam> changeParams)
        {
            foreach (LJDtOperationParam param in changeParams)
            {
                // Any request result in the batch hides the panel, whichever request it answers.
                if (param is LJDtFriends.OPOperateOneRequestsRes)
                {
                    LJUIUtils.Instance.HidePanel((byte)LJUIDefine.PanelId.FriendApplyInfo);
                }
            }
        }
    }
}
