/// <summary>
/// 竞技场战斗界面逻辑
/// </summary>

using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Show.Panel;
using System;

namespace Cymevel.Mercenary2.UI.Logic
{
    /// <summary>
    /// Logic side of the arena fight panel. It keeps no state of its own and reacts only to what
    /// its panel sends to the handler registered in Initial.
    /// </summary>
    public class LJUILogicArenaFight : LJUILogic
    {
        #region 构造函数

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="id">自己在字典中的ID</param>
        /// <param name="panel">界面管理类对象句柄</param>
        public LJUILogicArenaFight(byte id, LJUIPanel panel)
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
            // The handler is registered only when base initialization succeeds. On failure false
            // is returned and this class never receives panel messages.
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
            // Messages arrive untyped. An enum value is a base panel notification and a string is
            // an event name. Any other type, and null, matches neither test and is ignored.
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
            // Show, hide and auto-hide each only break out, and any other notification value
            // matches no case, so none of them changes state here.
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
