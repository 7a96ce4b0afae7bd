/*
 * Logic for the exclusive-equipment panel. After base initialisation it listens to panel messages
 * and reacts only to auto-hide, where it asks the UI, through the game message system, to hide the
 * panel with id SoldierIntroducePanel. Show, hide and string events are received but do nothing.
 */
using System;



using Cymevel.Mercenary2.UI.Data;


using Cymevel.Mercenary2.UI.Show;

using Cymevel.Mercenary2.UI.Show.Panel;

using Cymevel.Mercenary2.UI.Show.Widget;

using Cymevel.Mercenary2.UI.Utils;


namespace Cymevel.Mercenary2.UI.Logic
{
    public class LJUILogicExclusiveEquip : LJUILogic
    {
        public LJUILogicExclusiveEquip(byte id, LJUIPanel panel)
            : base(id, panel)
        {
        }

        #region 内部函数

        /// <summary>
        /// Adds the message handler only after base.Initial succeeds and returns the same success
        /// flag.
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
        /// Tests the type first because the panel sends both lifecycle enum values and string event
        /// names through one channel; objects of other types are dropped.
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
                        HidePanel();
                    }
                    break;
            }
        }

        private void ProcessPanelMessage(String message)
        {
            switch (message)
            {
        
            }
        }

        #endregion

        /// <summary>
        /// Sends a hide request instead of hiding anything directly, so the UI message target acts
        /// on the panel id given here.
        /// </summary>
        private void HidePanel()
        {
            LJGame.Instance.SendMessage(this, Message.MsgTarget.UI, new Message.LJMsgUIHide((byte)LJUIDefine.PanelId.SoldierIntroducePanel));
        }


    }
}
