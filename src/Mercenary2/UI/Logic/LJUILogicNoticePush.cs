/*
 * Controls the notification-permission prompt and keeps the counters in LJUIDataNoticePush up to
 * date. Each show adds one to PanelShowTimes, and each hide stores the current server date as
 * PanelLastShowTime, which together limit how often the prompt is opened. OK hides the panel, sets
 * the count to 10 so the prompt is not shown again, and asks LJNoticePushManager for permission.
 * Close only hides the panel.
 */
using System;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Show.Panel;
using Cymevel.Mercenary2.UI.Utils;

namespace Cymevel.Mercenary2.UI.Logic
{
    public class LJUILogicNoticePush:LJUILogic
    {

        LJUIPanelNoticePush thisPanel;

        public LJUILogicNoticePush(byte id, LJUIPanel panel)
            : base(id, panel)
        {
        }
        protected override bool Initial()
        {
            if (base.Initial())
            {
                thisPanel = (LJUIPanelNoticePush)Panel;
                Panel.AddMsgHandler(OnPanelMsgHandler);
                return true;
            }
            return false;

        }
        private void OnPanelMsgHandler(Object obj)
        {
            if (obj is LJUIDefine.PanelBaseMessage)
            {
                ProcessPanelBaseMessage((LJUIDefine.PanelBaseMessage)(Int32)obj);
            }
            else if (obj is String)//如果是关闭界面消息 发送hide界面message
            {
                String message = (String)obj;
                if (message.CompareTo(LJUIPanelNoticePush.btnOKMessage) == 0)
                {
                    LJUIUtils.Instance.HidePanel((Int32)LJUIDefine.PanelId.AppNoticePushWin);
                    // 10 is above the limit of 5 used by CheckIsNeedToShowMsPanel, so the prompt
                    // is not opened again after OK.
                    LJUIDataNoticePush.Instance.PanelShowTimes = 10;
					LJNoticePushManager.Instance.GetPermission();
                }
                else if (message.CompareTo(LJUIPanelNoticePush.btnCloseMessage) == 0)
                {
                    LJUIUtils.Instance.HidePanel((Int32)LJUIDefine.PanelId.AppNoticePushWin);
                }
            }
        }
        private void ProcessPanelBaseMessage(LJUIDefine.PanelBaseMessage message)
        {
            	// 如果显示了
                if (message == LJUIDefine.PanelBaseMessage.PanelShow)
                {
					LJUIDataNoticePush.Instance.PanelShowTimes++;
                }
                else if (message == LJUIDefine.PanelBaseMessage.PanelHide)
                {
					// Only the date part is persisted, so the prompt can appear again from the
					// next server day while the count is under 5.
					LJUIDataNoticePush.Instance.PanelLastShowTime = LJTime.ServerTime;
                }
        }
    }
}
