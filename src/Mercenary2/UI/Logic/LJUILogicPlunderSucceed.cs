/*
 * Logic for the battle-success screen after a plunder fight. Each time the panel is shown it tells
 * the Story target that a battle succeeded. Four button events map to handlers. The data button
 * opens the fight report. Repeat either starts a replay fight or reports a replay end, based on
 * the fight type, IsAutoWar and the main run state. Next hides the panel and reports
 * PlunderFightRepeat. The equip button sets the map tips type and toggles the tips panel through
 * the shared TipsShow flag.
 */
using System;



using Cymevel.Mercenary2.UI.Data;


using Cymevel.Mercenary2.UI.Show;

using Cymevel.Mercenary2.UI.Show.Panel;

using Cymevel.Mercenary2.UI.Show.Widget;

using Cymevel.Mercenary2.UI.Utils;



using Cymevel.Mercenary2.Main.Internal;


namespace Cymevel.Mercenary2.UI.Logic
{
    public class LJUILogicPlunderSucceed : LJUILogic
    {
        public LJUILogicPlunderSucceed(byte id, LJUIPanel panel)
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
                // Sent on every PanelShow, so showing this panel twice sends two battle-success
                // messages.
                case LJUIDefine.PanelBaseMessage.PanelShow:
                    {
                        LJGame.Instance.SendMessage(this, Message.MsgTarget.Story, new Message.LJMsgBattleSuccess());
                    }
                    break;
                case LJUIDefine.PanelBaseMessage.PanelHide:
                    {

                    }
                    break;
            }
        }

        private void ProcessPanelMessage(String message)
        {
            switch (message)
            {
                // Event names are the string constants on LJUIPanelPlunderSucceed; the panel must
                // send one of these exact strings.
                case LJUIPanelPlunderSucceed.DataBtnEvent:
                    {
                        OnClickDataBtn();
                    }
                    break;

                case LJUIPanelPlunderSucceed.RepeatBtnEvent:
                    {
                        OnClickRepeatBtn();
                    }
                    break;

                case LJUIPanelPlunderSucceed.NextBtnEvent:
                    {
                        OnClickNextBtn();
                    }
                    break;

                case LJUIPanelPlunderSucceed.EquipBtnEvent:
                    {
                        OnEquipBtnClick();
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
        /// For PlunderFight or PlunderReplayFight, a new PlunderReplayFight starts directly only
        /// when auto-war is on, a main object exists and its run state is not an LJMSPlunderBattle;
        /// otherwise the end is reported as PlunderFightReplay. PlunderAutoFight reports
        /// PlunderAutoFightReplay, and any other fight type does nothing.
        /// </summary>
        private void OnClickRepeatBtn()
        {
            if (LJUIHelperFight.Instance.FightType == LJFightType.PlunderFight
            || LJUIHelperFight.Instance.FightType == LJFightType.PlunderReplayFight)
            {
                // GetMain is checked for null before GetRunState is read, and the exact type is
                // compared, so a subclass of LJMSPlunderBattle does not match.
                if (LJUIDataExclusiveEquip.Instance.IsAutoWar && LJGame.Instance.GetMain() != null && LJGame.Instance.GetMain().GetRunState().GetType() != typeof(LJMSPlunderBattle))
                {
                    LJUIHelperFight.Instance.GoToFight(LJFightType.PlunderReplayFight, string.Empty);
                }
                else
                {
                    LJUIHelperFight.Instance.OnFightEnd(LJFightEndAction.PlunderFightReplay);
                }
                   
            }
            else if (LJUIHelperFight.Instance.FightType == LJFightType.PlunderAutoFight)
            {
                LJUIHelperFight.Instance.OnFightEnd(LJFightEndAction.PlunderAutoFightReplay);
            }
        }

        /// <summary>
        /// Follows the same order as the failure screen's quit: hide first, then report
        /// PlunderFightRepeat unless auto-war is on and the type is PlunderFight.
        /// </summary>
        private void OnClickNextBtn()
        {
            LJGame.Instance.SendMessage(this, Message.MsgTarget.UI, new Message.LJMsgUIHide((byte)LJUIDefine.PanelId.BattleSuccessPanel));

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

        /// <summary>
        /// showTips is set to FightTips before the toggle, even when the click hides the tips
        /// panel, so the next tips display uses that type.
        /// </summary>
        private void OnEquipBtnClick()
        {
            LJUIDataMap.Instance.showTips = tipsType.FightTips;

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
