/// <summary>
/// 竞技场分享封面界面
/// </summary>

using Cymevel.Mercenary2.UI.Show.Panel;
using Cymevel.Mercenary2.UI.Utils;
using System;

namespace Cymevel.Mercenary2.UI.Logic
{
    /// <summary>
    /// Logic side of the arena share cover panel. Like the ranking, record and rule logic, it
    /// responds only to auto-hide, by hiding its own panel.
    /// </summary>
    public class LJUILogicArenaShare : LJUILogic
    {
        #region 构造函数

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="id">自己在字典中的ID</param>
        /// <param name="panel">界面管理类对象句柄</param>
        public LJUILogicArenaShare(byte id, LJUIPanel panel)
            : base(id, panel)
        {

        }
        #endregion

        #region 方法
        /// <summary>
        /// 初始化
        /// </summary>
        /// <returns></returns>
        protected override bool Initial()
        {
            // The message handler exists only if base initialization succeeded. Otherwise false is
            // returned and the panel's messages are never seen here.
            if (base.Initial())
            {
                Panel.AddMsgHandler(OnPanelMsgHandler);
                return true;
            }

            return false;
        }

        /// <summary>
        /// 接收消息处理
        /// </summary>
        /// <param name="obj">消息服务体</param>
        private void OnPanelMsgHandler(System.Object obj)
        {
            // Enum payloads are treated as base notifications and string payloads as event names.
            // A null or any other object fails both checks and is dropped.
            if (obj is LJUIDefine.PanelBaseMessage)
            {
                ProcessPanelBaseMessage((LJUIDefine.PanelBaseMessage)obj);
            }
            else if (obj is string)
            {
                string stringMessage = (string)obj;
                ProcessPanelMessage(stringMessage);
            }
        }

        /// <summary>
        /// 底板消息处理
        /// </summary>
        /// <param name="message">消息内容</param>
        private void ProcessPanelBaseMessage(LJUIDefine.PanelBaseMessage message)
        {
            switch (message)
            {
                case LJUIDefine.PanelBaseMessage.PanelShow:
                    {
                        break;
                    }
                case LJUIDefine.PanelBaseMessage.PanelHide:
                    {
                        break;
                    }
                case LJUIDefine.PanelBaseMessage.PanelAutoHide:
                    {
                        // Auto-hide hides this panel through the UI utility by its PanelArenaShare
                        // id. Show and hide do nothing, and string events reach an empty method.
                        LJUIUtils.Instance.HidePanel((byte)LJUIDefine.PanelId.PanelArenaShare);
                        break;
                    }
            }
        }

        /// <summary>
        /// 一般消息处理
        /// </summary>
        /// <param name="message">消息内容</param>
        private void ProcessPanelMessage(string message)
        {
        }
        #endregion
    }
}
