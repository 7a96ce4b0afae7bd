/*
 * Turns the evaluate panel's string messages into actions. Both the close message and the OK
 * message hide the panel through HidePanel, and HidePanel increments the player's GameRateTime
 * counter before hiding. Base panel messages are routed to an empty handler.
 */
using System;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Show.Panel;
using Cymevel.Mercenary2.UI.Show.Widget;
using Cymevel.Mercenary2.UI.Utils;
using Cymevel.Mercenary2.Data;

namespace Cymevel.Mercenary2.UI.Logic
{
    public class LJUILogicEvaluate : LJUILogic
    {
        private LJUIPanelEvaluate thisPanel;
        public LJUILogicEvaluate(byte id, LJUIPanel panel) :base(id, panel){}

        protected override bool Initial()
        {
            if (base.Initial())
            {
                // The cast throws if the panel passed to the constructor is not an
                // LJUIPanelEvaluate.
                thisPanel = (LJUIPanelEvaluate)Panel;
                Panel.AddMsgHandler(OnPanelMsgHandler);
                return true;
            }
            return false;
        }

        /// <summary>
        /// panel消息监听处理函数
        /// </summary>
        /// <param name="obj"></param>
        private void OnPanelMsgHandler(System.Object obj)
        {
            if (obj is LJUIDefine.PanelBaseMessage)
            {
                // The boxed enum is unboxed as Int32 and then converted, so the enum's underlying
                // type must be int.
                ProcessPanelBaseMessage((LJUIDefine.PanelBaseMessage)(Int32)obj);
            }
            else if (obj is String)
            {
                // Matches the string against the constants that LJUIPanelEvaluate sends; any other
                // string is ignored.
                if (((String)obj).CompareTo(LJUIPanelEvaluate.CloseBtnClickEvent) == 0)
                {
                    HidePanel();
                }
                else if (((String)obj).CompareTo(LJUIPanelEvaluate.OkBtnClickEvent) == 0)
                {
                    HidePanelAndRate();
                }
            }
        }

        private void ProcessPanelBaseMessage(LJUIDefine.PanelBaseMessage message)
        {
        }
        //关闭面板
        private void HidePanel()
        {
            // Counts each close, including the ones that come through the OK path.
            LJPlayerSetting.Instance.GameRateTime++;
            LJUIUtils.Instance.HidePanel((byte)LJUIDefine.PanelId.Evaluate);
        }

        private void HidePanelAndRate()
        {
            // The rate path also goes through HidePanel, so it increments GameRateTime too.
            HidePanel();
        }

    }

}
