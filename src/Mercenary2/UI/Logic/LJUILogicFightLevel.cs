/*
 * Drives the fight level panel opened from the daily fight screen. When shown it hands the shared
 * LJUIDataEveryday singleton to its panel, so the panel sees the activity list and selection
 * filled in by the daily fight logic. The enter button opens the team panel; the close button
 * hides the panel through LJUIUtils, and an auto-hide message sends a hide message for the same
 * panel id.
 */
using System;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Show.Panel;
using Cymevel.Mercenary2.UI.Show.Widget;
using Cymevel.Mercenary2.UI.Utils;
using Cymevel.Mercenary2.Data;

namespace Cymevel.Mercenary2.UI.Logic
{
    public class LJUILogicFightLevel:LJUILogic
    {
        private LJUIPanelFightLevel levelPanel;

        public LJUILogicFightLevel(byte id, LJUIPanel panel)
            : base(id, panel)
        {
        }

        protected override bool Initial()
        {
            if (base.Initial())
            {
                levelPanel = (LJUIPanelFightLevel)Panel;
                Panel.AddMsgHandler(OnPanelMsgHandler);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Only the two button event names are handled; other strings are ignored.
        /// </summary>
        private void OnPanelMsgHandler(System.Object obj)
        {
            if (obj is LJUIDefine.PanelBaseMessage)
            {
                ProcessPanelBaseMessage((LJUIDefine.PanelBaseMessage)obj);
            }
            else if (obj is string)
            {
                string str = (string)obj;
                if (str.CompareTo("EnterBtnClickEvent") == 0)
                {
                    OnEnterLevel();
                }
                else if (str.CompareTo("CloseBtnClickEvent") == 0)
                {
                    OnCloseBtnClick();
                }
            }
        }

        private void OnCloseBtnClick()
        {
            LJUIUtils.Instance.HidePanel((byte)LJUIDefine.PanelId.FightLevel);
        }

        private void ProcessPanelBaseMessage(LJUIDefine.PanelBaseMessage message)
        {
            if (message == LJUIDefine.PanelBaseMessage.PanelShow)
            {
                UpdateInfo();
            }
            else if (message == LJUIDefine.PanelBaseMessage.PanelAutoHide)
            {
                LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIHide((byte)LJUIDefine.PanelId.FightLevel));
            }
        }

        private void UpdateInfo()
        {
            // Passes the singleton itself rather than a copy, so it reflects the latest list the
            // daily fight logic stored.
            levelPanel.SetData(LJUIDataEveryday.Instance);           
        }

        private void OnEnterLevel()
        {
            LJUIUtils.Instance.ShowPanel((byte)LJUIDefine.PanelId.Team, true,false,false);  
        }
    }
}
