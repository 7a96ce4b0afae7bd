/*
 * Logic for the battle-failure screen after a plunder fight. It wires up panel messages after base
 * initialisation and handles two button events. The data button opens the fight report panel. The
 * quit button hides BattleFailPanel and then, depending on the shared IsAutoWar flag and the
 * current fight type, tells LJUIHelperFight that the fight ended with PlunderFightRepeat.
 */
using System;



using Cymevel.Mercenary2.UI.Data;


using Cymevel.Mercenary2.UI.Show;

using Cymevel.Mercenary2.UI.Show.Panel;

using Cymevel.Mercenary2.UI.Show.Widget;

using Cymevel.Mercenary2.UI.Utils;





namespace Cymevel.Mercenary2.UI.Logic
{
    public class LJUILogicPlunderFail : LJUILogic
    {
        public LJUILogicPlunderFail(byte id, LJUIPanel panel)
            : base(id, panel)
        {
        }

        #region 内部函数

        protected override Boolean Initial()
        {
            if (base.Initial())
            {
                this.Panel.AddMsgHandler(OnPanelMsgHandler);

                return true;
            }

            return false;
        }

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
            }
        }

        /// <summary>
        /// Event names are the string constants declared on LJUIPanelPlunderFail, compared by
        /// value.
        /// </summary>
        private void ProcessPanelMessage(String message)
        {
            switch (message)
            {
                case LJUIPanelPlunderFail.DataBtnEvent:
                    {
                        OnClickDataBtn();
                    }
                    break;

                case LJUIPanelPlunderFail.QuitBtnEvent:
                    {
                        OnClickQuitBtn();
                    }
                    break;
            }
        }

        #endregion

        #region 按钮响应

        private void OnClickDataBtn()
        {
            LJUIUtils.Instance.ShowPanel((byte)LJUIDefine.PanelId.FightReportPanel, true);
        }

        /// <summary>
        /// Hides the failure panel first, then ends the fight. In auto-war mode OnFightEnd is
        /// skipped while the fight type is PlunderFight; otherwise it is called with
        /// PlunderFightRepeat. E.g. with IsAutoWar true and type PlunderAutoFight, the end is
        /// reported; with IsAutoWar true and type PlunderFight, only the panel is hidden.
        /// </summary>
        private void OnClickQuitBtn()
        {
            LJGame.Instance.SendMessage(this, Message.MsgTarget.UI, new Message.LJMsgUIHide((byte)LJUIDefine.PanelId.BattleFailPanel));

            if (LJUIDataExclusiveEquip.Instance.IsAutoWar)
            {
                if (LJUIHelperFight.Instance.FightType != LJFightType.PlunderFight)
                {
                    LJUIHelperFight.Instance.OnFightEnd(LJFightEndAction.PlunderFightRepeat);
                }
            }
            else
            {
                LJUIHelperFight.Instance.OnFightEnd(LJFightEndAction.PlunderFightRepeat);
            }

        }
        #endregion
    }
}
