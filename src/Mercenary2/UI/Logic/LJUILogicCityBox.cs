/*
 * Handles panel messages for the city box reward panel. Initial registers a handler on the panel,
 * and on auto-hide the handler empties the shared reward list and then hides panel 131, so the
 * next show starts with no leftover rewards.
 */
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Show.Panel;
using Cymevel.Mercenary2.UI.Utils;

// 功能模块： 城内领取奖励界面
namespace Cymevel.Mercenary2.UI.Logic
{
    public class LJUILogicCityBox : LJUILogic
    {
        public LJUILogicCityBox(byte id, LJUIPanel panel)
            : base(id, panel)
        {
        }

        protected override bool Initial()
        {
            if (!base.Initial()) return false;

            // Registered only after base initialization succeeds; the handler routes lifecycle
            // enums and string events separately.
            Panel.AddMsgHandler(OnPanelMsgHandler);


            return true;
        }
        private void OnPanelMsgHandler(object obj)
        {
            if (obj is LJUIDefine.PanelBaseMessage)
            {
                ProcessPanelBaseMessage((LJUIDefine.PanelBaseMessage)obj);
            }
            else if (obj is string)
            {
                string message = (string)obj;
                ProcessPanelMessage(message);
            }
        }

        private void ProcessPanelBaseMessage(LJUIDefine.PanelBaseMessage message)
        {
            switch (message)
            {
                case LJUIDefine.PanelBaseMessage.PanelShow:
                    break;
                case LJUIDefine.PanelBaseMessage.PanelHide:
                    break;
                case LJUIDefine.PanelBaseMessage.PanelAutoHide:
                    // The list can still be null if no rewards were ever assigned, so it is
                    // cleared only when present.
                    if(LJUIDataCityBox.Instance.cityBoxRewards!=null)
                        LJUIDataCityBox.Instance.cityBoxRewards.Clear();
                    LJUIUtils.Instance.HidePanel(131);
                    break;
            }
        }
        private void ProcessPanelMessage(string message)
        {
        }
    }
}
