/// <summary>
/// 竞技场历史排名界面
/// </summary>

using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Show.Panel;
using Cymevel.Mercenary2.UI.Utils;
using System;

namespace Cymevel.Mercenary2.UI.Logic
{
    /// <summary>
    /// Logic side of the arena history rank panel. It reacts only to base panel notifications,
    /// never to string events.
    /// </summary>
    public class LJUILogicArenaHistoryRank : LJUILogic
    {
        #region 构造函数

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="id">自己在字典中的ID</param>
        /// <param name="panel">界面管理类对象句柄</param>
        public LJUILogicArenaHistoryRank(byte id, LJUIPanel panel)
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
            // The handler is attached only after base initialization returns true. Otherwise false
            // is passed on and nothing is registered.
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
            // Only enum notifications are tested for, so string event names and any other payload
            // are silently ignored by this class.
            if (obj is LJUIDefine.PanelBaseMessage)
            {
                ProcessPanelBaseMessage((LJUIDefine.PanelBaseMessage)obj);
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
                        // On auto-hide the panel asks the UI utility to hide it by its own
                        // PanelArenaHistoryRank id, cast to byte as HidePanel takes it. Show and
                        // hide need no action.
                        LJUIUtils.Instance.HidePanel((byte)LJUIDefine.PanelId.PanelArenaHistoryRank);
                        break;
                    }
            }
        }
        #endregion
    }
}
