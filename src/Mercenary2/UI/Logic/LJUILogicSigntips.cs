/*
 * Hides the map tips panel when it reports an automatic hide. LJUILogicSign opens that panel in
 * sign-tips mode with auto-close set. This logic registers a handler during setup, ignores string
 * commands entirely, and on PanelAutoHide sends a hide message for mapTipsPanelId. Other base
 * messages pass through with no effect.
 */
using UnityEngine;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.UI.Show.Panel;
using Cymevel.MercenarySoldier2.Protocols;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.Data;

namespace Cymevel.Mercenary2.UI.Logic
{
    /// <summary>
    /// 签到
    /// </summary>
    public class LJUILogicSignTips : LJUILogic
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="id">逻辑ID</param>
        /// <param name="panel">UI面板</param>
        public LJUILogicSignTips(byte id, LJUIPanel panel)
            : base(id, panel)
        {

        }

        /// <summary>
        /// 初始化
        /// </summary>
        /// <returns>初始化是否成功</returns>
        protected override bool Initial()
        {
            if (base.Initial())
            {

                Panel.AddMsgHandler(OnPanelMsgHandler);


                return true;
            }

            return false;
        }

        /// <summary>
        /// 界面的消息处理函数
        /// </summary>
        /// <param name="obj">消息参数</param>
        private void OnPanelMsgHandler(object obj)
        {
            if (obj is LJUIDefine.PanelBaseMessage)
            {
                ProcessPanelBaseMessage((LJUIDefine.PanelBaseMessage)obj);
            }
   
        }


        /// <summary>
        /// 处理界面基础消息(和逻辑相关的消息)
        /// </summary>
        /// <param name="message">消息</param>
        private void ProcessPanelBaseMessage(LJUIDefine.PanelBaseMessage message)
        {
            // Only the automatic-hide message leads to hiding; show and destroy messages do
            // nothing here.
            if (message == LJUIDefine.PanelBaseMessage.PanelAutoHide)
            {
                HidePanel();
            }
        }

        /// <summary>
        /// 隐藏界面
        /// </summary>
        private void HidePanel()
        {
            // The hide targets mapTipsPanelId, the id LJUILogicSign uses when it shows this panel.
            LJGame.Instance.SendMessage(this, MsgTarget.UI,
                new LJMsgUIHide((byte)LJUIDefine.PanelId.mapTipsPanelId));
        }

    }
}
