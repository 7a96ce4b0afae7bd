/*
 * Reacts to the notice panel's close message. When quitGame is set, it quits the application.
 * Otherwise it hides the panel and, only on the first close while alreadyStart is false, marks
 * alreadyStart and sends the LeadInEnd guide trigger with object id "0". It then asks for the
 * first-time activity check. The flags it reads live in LJUIDataGameNotice, so this logic depends
 * on whatever that data was given before the panel opened.
 */
using System;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Show.Panel;
using Cymevel.Mercenary2.UI.Show.Widget;
using Cymevel.Mercenary2.UI.Utils;
using UnityEngine;
using Cymevel.Mercenary2.Message;

namespace Cymevel.Mercenary2.UI.Logic
{
    public class LJUILogicGameNotice : LJUILogic
    {
        private LJUIPanelGameNotice thisPanel;

        public LJUILogicGameNotice(byte id, LJUIPanelGameNotice panel)
            : base(id, panel)
        {
        }

        protected override bool Initial()
        {
            if (base.Initial())
            {
                thisPanel = (LJUIPanelGameNotice)Panel;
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
                ProcessPanelBaseMessage((LJUIDefine.PanelBaseMessage)(Int32)obj);
            }
            else if (obj is String)
            {
                String msgStr = (String)obj;
                // Only the panel's closePanelEvent string is acted on; all other strings are
                // ignored.
                if (msgStr.CompareTo(LJUIPanelGameNotice.closePanelEvent) == 0)
                {
                    OnCloseBtnClick();
                }
            }
        }

        private void ProcessPanelBaseMessage(LJUIDefine.PanelBaseMessage message)
        {
        }

        /// <summary>
        /// 关闭按钮处理事情
        /// </summary>
        private void OnCloseBtnClick()
        {
            if (LJUIDataGameNotice.Instance.quitGame)
            {
                // Returns right after the quit request, so the panel is not hidden and no guide
                // trigger is sent.
                Application.Quit();
                return;
            }
            LJUIUtils.Instance.HidePanel((byte)LJUIDefine.PanelId.GameNotice);
            // alreadyStart lives on the singleton, so the LeadInEnd trigger fires again only if
            // the data object is disposed and rebuilt with the flag reset.
            if (!LJUIDataGameNotice.Instance.alreadyStart)
            {
                LJUIDataGameNotice.Instance.alreadyStart = true;
                string objId = "0";
                LJUIUtils.Instance.SendMsgToGuideManager(GuideTriggerType.LeadInEnd, objId);
            }
            // Runs on every non-quitting close, whether or not this was the first close.
            LJUIUtils.Instance.CheckShowFirstTimeActivity();
        }
    }
}
