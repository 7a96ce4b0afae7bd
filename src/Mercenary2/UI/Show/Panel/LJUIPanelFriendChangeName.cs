/*
 * Sends a new remark name for the friend held in the shared LJUIDataFriend. Each show empties the
 * input. An empty name shows an error instead of being sent. The panel hides itself when the
 * friends data reports the name-change result, through a handler subscribed in IntialValues and
 * removed in Destroy.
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
    /// UI面板-修改好友备注字名: gives the friend in LJUIDataFriend the typed remark name; the panel
    /// closes when the change is answered.
    /// </summary>
    public class LJUIPanelFriendChangeName : LJUIPanel
    {
        private LJUIInput _inputName;

        public LJUIPanelFriendChangeName(int id) : base(id)
        {
        }

        public override void IntialValues()
        {
            _inputName = FindWidget<LJUIInput>("LJUIInputName");
            FindWidget<LJUIButton>("LJUIButtonOk").AddMsgHandler(OnClickBtnOk);
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtAddChangeHandler(LJDataGlobal.IdDtFriends, OnDataChange));
        }

        public override void OnPanelShow()
        {
            // Clearing on show means the input never starts with the previous friend's name.
            _inputName.ClearText();
        }

        public override void Destroy()
        {
            // While the scale animation runs, only delayDestroy is set and the handler stays
            // subscribed.
            if (!isScaleDone)
            {
                delayDestroy = true;
                return;
            }
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtDelChangeHandler(LJDataGlobal.IdDtFriends, OnDataChange));
            _inputName = null;
            base.Destroy();
        }

        private void OnClickBtnOk(object obj)
        {
            if (string.IsNullOrEmpty(_inputName.GetText()))
            {
                // With an empty or null name an error is shown and no operation is sent.
                LJUIUtils.Instance.ShowUIErrorInfo(LJDtError.NameCanNotIsNull);
                return;
            }
            LJDtFriends.OPChangeFriendName opt = new LJDtFriends.OPChangeFriendName();
            opt.CharId = LJUIDataFriend.Instance.CharId;
            opt.Name = _inputName.GetText();
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOperation(LJDataGlobal.IdDtFriends, opt));
        }

        private void OnDataChange(LJData data, List<LJDtOperationParam> changeParams)
        {
            foreach (LJDtOperationParam param in changeParams)
            {
                // The panel closes on the result itself, not at click time.
                if (param is LJDtFriends.OPChangeFriendNameRes)
                {
                    LJUIUtils.Instance.HidePanel((byte)LJUIDefine.PanelId.FriendChangeName);
                }
            }
        }
    }
}
