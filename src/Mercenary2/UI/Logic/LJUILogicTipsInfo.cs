/*
 * Closes the tips-info panel on auto-hide by sending a UI hide message for panel 60 and then, if
 * the sign data has a hide callback, calling it with this logic. All other panel messages are
 * ignored.
 */
using Cymevel.Mercenary2.UI.Show.Panel;
using Cymevel.Mercenary2.Message;
using UnityEngine;
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.UI.Utils;
using Cymevel.Mercenary2.UI.Data;
namespace Cymevel.Mercenary2.UI.Logic
{
    public class LJUILogicTipsInfo : LJUILogic
    {
        public LJUILogicTipsInfo(byte id, LJUIPanel panel) : base(id, panel)
        {
        }

        protected override bool Initial()
        {
            if (base.Initial())
            {
                Panel.AddMsgHandler(OnPanelMsgHandler);
                return true;
            }

            return false;
        }

        private void OnPanelMsgHandler(object obj)
        {
            if (obj is LJUIDefine.PanelBaseMessage)
            {
                ProcessPanelBaseMessage((LJUIDefine.PanelBaseMessage)obj);
            }
        }

        private void ProcessPanelBaseMessage(LJUIDefine.PanelBaseMessage message)
        {
            if (message == LJUIDefine.PanelBaseMessage.PanelAutoHide)
            {
                HidePanel();
            }
        }

        private void HidePanel()
        {
            LJGame.Instance.SendMessage(this, MsgTarget.UI
                , new LJMsgUIHide(60));

            // The callback runs after the hide message is sent and is skipped when none is set, so
            // the panel hides even without a listener.
            if (LJUIDataSign.Instance.OnHideCallBack != null)
            {
                LJUIDataSign.Instance.OnHideCallBack(this);
            }
        }
    }
}
