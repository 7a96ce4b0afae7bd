/*
 * Closes the sign reward panel that LJUILogicSign opens after a successful sign result. During
 * setup it registers one panel message handler. That handler passes base panel messages to an
 * empty processor and hides the UISignGainPanelId panel when the close command arrives. The close
 * command is matched against the constant declared on LJUIPanelSign, so the reward panel must send
 * that same string.
 */
using UnityEngine;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.UI.Show.Panel;

namespace Cymevel.Mercenary2.UI.Logic
{
    /// <summary>
    /// 签到
    /// </summary>
    public class LJUILogicSignGain : LJUILogic
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="id">逻辑ID</param>
        /// <param name="panel">UI面板</param>
        public LJUILogicSignGain(byte id, LJUIPanel panel)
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

                // Without this registration, the close command from the panel would never reach
                // HidePanel.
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
            else if (obj is string)
            {
                string strCmd = (string)obj;
                if (strCmd.CompareTo(LJUIPanelSign.CloseBtnClickEvent) == 0)
                {
                    HidePanel();
                }
            }
        }


        /// <summary>
        /// 处理界面基础消息(和逻辑相关的消息)
        /// </summary>
        /// <param name="message">消息</param>
        private void ProcessPanelBaseMessage(LJUIDefine.PanelBaseMessage message)
        {
        }

        /// <summary>
        /// 隐藏界面
        /// </summary>
        private void HidePanel()
        {
            // The hide targets the same panel id that LJUILogicSign uses to show the reward panel.
            LJGame.Instance.SendMessage(this, MsgTarget.UI,
                new LJMsgUIHide((byte)LJUIDefine.PanelId.UISignGainPanelId));
        }

    }
}
