/*
 * Drives the fight victory panel. When the panel is shown it sends a battle-success message to the
 * story target, and it maps button-name strings from the panel to actions. The data button opens
 * the fight statistics panel, and the repeat and next buttons end the fight with different end
 * actions. The equipment button toggles the user strengthen panel through UI messages. Whether
 * that panel is open is kept in the shared LJUIDataSign.TipsShow flag rather than in this class.
 */
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Show;
using Cymevel.Mercenary2.UI.Show.Panel;
using Cymevel.Mercenary2.UI.Show.Widget;
using Cymevel.Mercenary2.UI.Utils;

namespace Cymevel.Mercenary2.UI.Logic
{
    public class LJUILogicFightWin : LJUILogic
    {
        public LJUILogicFightWin(byte id, LJUIPanel panel)
            : base(id, panel)
        {
        }

        #region Implementation of ILJUILogic

        protected override bool Initial()
        {
            if (base.Initial())
            {
                Panel.AddMsgHandler(OnPanelMsgHandler);
                return true;
            }
            return false;
        }

        #endregion

        #region Panel事件处理


        private void OnPanelMsgHandler(object obj)
        {
            if (obj is LJUIDefine.PanelBaseMessage)
            {
                ProcessPanelBaseMessage((LJUIDefine.PanelBaseMessage)(int)obj);
            }
            else if (obj is string)
            {
                string msgname = (string)obj;
                ProcessPanelMessage(msgname);
            }
        }

        private void ProcessPanelBaseMessage(LJUIDefine.PanelBaseMessage message)
        {
            switch (message)
            {
                case LJUIDefine.PanelBaseMessage.PanelShow:
                    // This is sent on every PanelShow, so showing the panel again sends the
                    // message again.
                    LJGame.Instance.SendMessage(this, MsgTarget.Story, new LJMsgBattleSuccess());
                    break;
                case LJUIDefine.PanelBaseMessage.PanelHide:
                    break;
            }
        }

        private void ProcessPanelMessage(string message)
        {
            switch (message)
            {
                case "DataBtnEvent":
                    OnClickDataBtn();
                    break;
                case "RepeatBtnEvent":
                    OnClickRepeatBtn();
                    break;
                case "NextBtnEvent":
                    OnClickNextBtn();
                    break;
                case "EquipBtnEvent":
                    OnEquipBtnClick();
                    break;
            }
        }

        #endregion

        #region Panel事件处理器

        private void OnClickDataBtn()
        {
            LJUIUtils.Instance.ShowPanel((byte)LJUIDefine.PanelId.PanelFightData);
        }

        private void OnClickRepeatBtn()
        {
            // Repeat and next differ only in the end action they pass: PveFightRepeat here,
            // FightAgain for next.
            LJUIHelperFight.Instance.OnFightEnd(LJFightEndAction.PveFightRepeat);
        }

        private void OnClickNextBtn()
        {
            LJUIHelperFight.Instance.OnFightEnd(LJFightEndAction.FightAgain);
        }

        private void OnEquipBtnClick()
        {
            // The tips mode is set to FightTips before the branch, so it is set both when opening
            // and when closing.
            LJUIDataMap.Instance.showTips = tipsType.FightTips;
            // TipsShow is treated as whether the strengthen panel is open. If it is true, it is
            // cleared and a hide message is sent; otherwise it is set and a show message is sent,
            // so successive clicks alternate.
            if (LJUIDataSign.Instance.TipsShow)
            {
                LJUIDataSign.Instance.TipsShow = false;
                LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIHide((byte)LJUIDefine.PanelId.PanelUserStrengthen));
            }
            else
            {
                LJUIDataSign.Instance.TipsShow = true;
                // The show argument sets both IsModel and IsCloseAuto to false before the show
                // message is sent.
                LJMsgUIShow.MsgArg arg = new LJMsgUIShow.MsgArg();
                arg.IsModel = false;
                arg.IsCloseAuto = false;
                LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIShow((byte)LJUIDefine.PanelId.PanelUserStrengthen, arg));
            }
        }
 
        #endregion
    }
}
