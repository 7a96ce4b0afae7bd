/*
 * Shows the friend whose data sits in the LJUIDataFriend singleton and acts on it. The name label
 * is refreshed from that singleton on every show, so reopening the panel for another friend
 * updates it. Chat and rename close this panel and open another panel in its place. Delete sends
 * an OPDeleteFriend for the friend's CharId to the friends data and closes the panel without
 * waiting for any reply.
 */
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Show.Widget;
using Cymevel.Mercenary2.UI.Utils;

namespace Cymevel.Mercenary2.UI.Show.Panel
{
    /// <summary>
    /// UI面板-好友操作: what can be done with the friend its caller put in LJUIDataFriend: chat
    /// with it, change its remark name, or delete it.
    /// </summary>
    public class LJUIPanelFriendOpt : LJUIPanel
    {
        private LJUILabel _labelName;

        public LJUIPanelFriendOpt(int id) : base(id)
        {
        }

        public override void IntialValues()
        {
            // The friend's name is written to the label found under "LJUILabelArmyName".
            _labelName = FindWidget<LJUILabel>("LJUILabelArmyName");
            FindWidget<LJUIButton>("LJUIButtonChat").AddMsgHandler(OnClickBtnChat);
            FindWidget<LJUIButton>("LJUIButtonChangeName").AddMsgHandler(OnClickBtnChangeName);
            FindWidget<LJUIButton>("LJUIButtonDelete").AddMsgHandler(OnClickBtnDelete);
        }

        public override void OnPanelShow()
        {
            _labelName.SetText(LJUIDataFriend.Instance.Name);
        }

        public override void Destroy()
        {
            // While the scale animation is not done, teardown is postponed by setting
            // delayDestroy, and every field stays set.
            if (!isScaleDone)
            {
                delayDestroy = true;
                return;
            }
            _labelName = null;
            base.Destroy();
        }

        private void OnClickBtnChat(object obj)
        {
            // This panel is hidden before the next one is shown, so both are never open at once.
            LJUIUtils.Instance.HidePanel((byte)LJUIDefine.PanelId.FriendOpt);
            LJUIUtils.Instance.ShowPanel((byte)LJUIDefine.PanelId.FriendChat, true, true);
        }

        private void OnClickBtnChangeName(object obj)
        {
            LJUIUtils.Instance.HidePanel((byte)LJUIDefine.PanelId.FriendOpt);
            LJUIUtils.Instance.ShowPanel((byte)LJUIDefine.PanelId.FriendChangeName, true, true);
        }

        // 删除好友
        private void OnClickBtnDelete(object obj)
        {
            LJDtFriends.OPDeleteFriend opt = new LJDtFriends.OPDeleteFriend();
            opt.CharId = LJUIDataFriend.Instance.CharId;
            // The operation goes to the data side by message, and the panel hides at once.
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOperation(LJDataGlobal.IdDtFriends, opt));
            LJUIUtils.Instance.HidePanel((byte)LJUIDefine.PanelId.FriendOpt);
        }
    }
}
