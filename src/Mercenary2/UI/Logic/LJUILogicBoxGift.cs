/*
 * Drives the panel that opens when the chapter box is clicked on the map. Initial registers one
 * handler that sends enum messages to ProcessPanelBaseMessage and string messages to
 * ProcessPanelMessage, which does nothing. Only PanelAutoHide does work: it hides the
 * FightMapBoxGift panel, clears LJUIDataSign.TipsShow and sends LJMsgUIHide(54) to the UI target.
 */
using UnityEngine;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Utils;

namespace Cymevel.Mercenary2.UI.Logic
{
    #region LJUILogicBoxGift 开宝箱时显示的面板的逻辑
    /// <summary>
    /// 开宝箱时显示的面板的逻辑
    /// </summary>
    public class LJUILogicBoxGift : LJUILogic
    {
        public LJUILogicBoxGift(byte id, Show.Panel.LJUIPanel panel)
            : base(id, panel)
        {
        }

        protected override bool Initial()
        {
            // The handler is added only when base initialisation succeeds, so a false return
            // leaves the panel without a handler.
            if (base.Initial())
            {
                #region 添加面板消息处理

                // 添加自身消息处理
                Panel.AddMsgHandler(OnPanelMsgHandler);

                #endregion

                return true;
            }
            return false;
        }

        #region 面板消息处理

        private void OnPanelMsgHandler(object obj)
        {
            if (obj is LJUIDefine.PanelBaseMessage)
            {
                // The panel sends base messages as boxed enum values; any other object type is
                // ignored.
                ProcessPanelBaseMessage((LJUIDefine.PanelBaseMessage)(int)obj);
            }
            else if (obj is string)
            {
                string msg = obj as string;
                ProcessPanelMessage(msg);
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
                    //关闭面板
                    LJUIUtils.Instance.HidePanel((byte)LJUIDefine.PanelId.FightMapBoxGift);
                    // Cleared together with the hide so the sign-in tips are not treated as still
                    // showing after the panel closes.
                    LJUIDataSign.Instance.TipsShow = false;
                    //关闭进度条
                    LJGame.Instance.SendMessage(this, Message.MsgTarget.UI, new LJMsgUIHide(54));
                    break;
            }
        }

        private void ProcessPanelMessage(string message)
        {

        }

        #endregion
    }
    #endregion
}
