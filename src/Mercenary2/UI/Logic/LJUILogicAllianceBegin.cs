/*
 * Drives the alliance creation panel. On initialisation it keeps a typed reference to the panel,
 * listens to its messages, and subscribes to the shared alliance data's icon-change callback so a
 * newly chosen icon shows on the panel. The string messages open the modal alliance main panel and
 * hide the icon picker, or open the icon picker. Destroying the panel clears the callback.
 */
using System;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Show.Panel;
using Cymevel.Mercenary2.UI.Show.Widget;
using Cymevel.Mercenary2.UI.Utils;

namespace Cymevel.Mercenary2.UI.Logic
{
    public class LJUILogicAllianceBegin : LJUILogic
    {
        #region Constructor

        public LJUILogicAllianceBegin(byte id, LJUIPanel panel) : base(id, panel)
        {

        }

        #endregion

        #region Over Method
        LJUIPanelAllianceBegin allianceBeginPanel;
        protected override bool Initial()
        {
            if (base.Initial())
            {
                Panel.AddMsgHandler(OnPanelMsgHandler);
                // The cast throws InvalidCastException unless the panel is an
                // LJUIPanelAllianceBegin.
                allianceBeginPanel = (LJUIPanelAllianceBegin)Panel;
                // The += keeps existing subscribers, and each successful Initial adds another
                // subscription.
                LJUIDataAlliance.Instance.ChangeIconCb += OnChangeIcon;
                return true;
            }
            return false;
        }
        #endregion
        /// <summary>
        /// The argument is ignored. The id comes from the shared data, so ChangedIconId must be set
        /// before the callback is invoked.
        /// </summary>
        void OnChangeIcon(System.Object obj)
        {
            allianceBeginPanel.SetCreatIconId(LJUIDataAlliance.Instance.ChangedIconId);
        }
        #region Private and Protected Method

        void OnPanelMsgHandler(System.Object obj)
        {
            if (obj is LJUIDefine.PanelBaseMessage)
            {
                ProcessPanelBaseMessage((LJUIDefine.PanelBaseMessage)obj);
            }
            else if(obj is string)
            {
                string message = (string) obj;
                ProcessPanelMessage(message);
            }
        }
        void ProcessPanelBaseMessage(LJUIDefine.PanelBaseMessage message)
        {
            switch (message)
            {
                case LJUIDefine.PanelBaseMessage.PanelShow:
                    break;
                case LJUIDefine.PanelBaseMessage.PanelHide:
                    break;
                case LJUIDefine.PanelBaseMessage.PanelAutoHide:
                    break;
                case LJUIDefine.PanelBaseMessage.PanelDestory:
                    // Setting the field to null removes every subscriber, not only this logic's
                    // handler.
                    LJUIDataAlliance.Instance.ChangeIconCb = null;
                    break;
                default:
                    break;
            }
        }
        void ProcessPanelMessage(string message)
        {
            switch (message)
            {
                case "ShowAllianceMain":
                    {
                        LJMsgUIShow.MsgArg msgArg = new LJMsgUIShow.MsgArg();
                        msgArg.IsModel = true;
                        msgArg.IsCloseAuto = false;
                        // The main panel is shown before the icon-change panel is hidden, and both
                        // requests go through the UI message target.
                        LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIShow((byte)LJUIDefine.PanelId.AllianceMainPanel, msgArg));

                        LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIHide((byte)LJUIDefine.PanelId.AllianceChangeIconPanel));

                    }
                    break;
                case "ChangeAllianceIconEvent":
                    {
                        LJMsgUIShow.MsgArg msgArg = new LJMsgUIShow.MsgArg();
                        msgArg.IsModel = true;
                        msgArg.IsCloseAuto = true;
                        LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIShow((byte)LJUIDefine.PanelId.AllianceChangeIconPanel, msgArg));
                    }
                    break;
                default:
                    break;
            }
        }
        #endregion
    }
}
