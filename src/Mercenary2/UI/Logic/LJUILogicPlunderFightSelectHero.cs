/*
 * Logic for the hero selection panel shown before a plunder fight. After base initialisation it
 * listens to panel messages, ignores the show, hide and auto-hide notices, and answers the tips
 * button by toggling the tips panel. Whether the tips panel is up is tracked in
 * LJUIDataSign.Instance.TipsShow. That flag is shared with the other panels that toggle tips, so a
 * click here acts on the state they left.
 */
using System;



using Cymevel.Mercenary2.UI.Data;


using Cymevel.Mercenary2.UI.Show;

using Cymevel.Mercenary2.UI.Show.Panel;

using Cymevel.Mercenary2.UI.Show.Widget;

using Cymevel.Mercenary2.UI.Utils;


namespace Cymevel.Mercenary2.UI.Logic
{
    public class LJUILogicPlunderFightSelectHero : LJUILogic
    {
        public LJUILogicPlunderFightSelectHero(byte id, LJUIPanel panel)
            : base(id, panel)
        {
        }

        #region 内部函数

        /// <summary>
        /// Returns false without registering the handler when base setup fails.
        /// </summary>
        protected override Boolean Initial()
        {
            if (base.Initial())
            {
                this.Panel.AddMsgHandler(OnPanelMsgHandler);

                return true;
            }

            return false;
        }

        /// <summary>
        /// Enum notices and string events share one handler and are split by a type test; other
        /// objects are ignored.
        /// </summary>
        void OnPanelMsgHandler(Object obj)
        {
            if (obj is LJUIDefine.PanelBaseMessage)
            {
                this.ProcessPanelBaseMessage((LJUIDefine.PanelBaseMessage)(Int32)obj);
            }
            else if (obj is String)
            {
                String msgStr = (String)obj;
                this.ProcessPanelMessage(msgStr);
            }
        }

        private void ProcessPanelBaseMessage(LJUIDefine.PanelBaseMessage message)
        {
            switch (message)
            {
                case LJUIDefine.PanelBaseMessage.PanelShow:
                    {

                    }
                    break;
                case LJUIDefine.PanelBaseMessage.PanelHide:
                    {

                    }
                    break;

                case LJUIDefine.PanelBaseMessage.PanelAutoHide:
                    {
                    }
                    break;
            }
        }

        private void ProcessPanelMessage(String message)
        {
            switch (message)
            {
                // Only this event name triggers an action; any other string falls through the
                // switch.
                case LJUIPanelEventDefineTwo.TipsBtnClickEvent:
                    {
                        OnTipsBtnClick();
                    }
                    break;
            }
        }
        #endregion

        private void HidePanel()
        {
            LJGame.Instance.SendMessage(this, Message.MsgTarget.UI, new Message.LJMsgUIHide((byte)LJUIDefine.PanelId.TapMenuPanel));
        }

        #region 按钮响应
        /// <summary>
        /// Toggles on the shared flag: if it is true the flag is cleared and the tips panel hidden;
        /// if false the flag is set and the panel shown, non-modal and without auto-close. The flag
        /// always changes before the message is sent.
        /// </summary>
        private void OnTipsBtnClick()
        {
            if (LJUIDataSign.Instance.TipsShow)
            {
                LJUIDataSign.Instance.TipsShow = false;

                LJGame.Instance.SendMessage(this, Message.MsgTarget.UI, new Message.LJMsgUIHide((byte)LJUIDefine.PanelId.TipsPanel));
            }
            else
            {
                LJUIDataSign.Instance.TipsShow = true;

                Message.LJMsgUIShow.MsgArg showArg = new Message.LJMsgUIShow.MsgArg();

                showArg.IsModel = false;

                showArg.IsCloseAuto = false;

                LJGame.Instance.SendMessage(this, Message.MsgTarget.UI, new Message.LJMsgUIShow((byte)LJUIDefine.PanelId.TipsPanel, showArg));
            }
        }

        #endregion
    }
}
