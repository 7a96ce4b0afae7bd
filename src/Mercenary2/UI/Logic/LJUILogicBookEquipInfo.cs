/*
 * Routes messages from the equipment detail panel. Once base initialisation succeeds, it registers
 * a handler that splits incoming objects into base panel messages and string events. Show and hide
 * toggle the shared LJUIDataBook.IsActive flag. Auto-hide closes the UIEquipBookInfoAccess panel.
 * String events reach ProcessPanelMessage, which takes no action on them.
 */
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Show.Panel;
using Cymevel.Mercenary2.UI.Show.Widget;
using Cymevel.Mercenary2.UI.Show;
using Cymevel.Mercenary2.UI.Utils;
namespace Cymevel.Mercenary2.UI.Logic
{
    public class LJUILogicBookEquipInfo : LJUILogic
    {
        public LJUILogicBookEquipInfo(byte id, LJUIPanel panel)
            : base(id, panel)
        {
            
        }

        #region 方法

        protected override bool Initial()
        {
            if (base.Initial())
            {

                // The handler is registered only when base Initial succeeds; otherwise false is
                // returned and the panel's messages are not routed here.
                Panel.AddMsgHandler(OnPanelMsgHandler);
                
                return true;
            }

            return false;
        }

        /// <summary>
        /// 接收面板消息
        /// </summary>
        /// <param name="obj"></param>
        private void OnPanelMsgHandler(object obj)
        {
            // Messages arrive as plain objects; anything that is neither a PanelBaseMessage nor a
            // string is ignored.
            if (obj is LJUIDefine.PanelBaseMessage) // 处理面板基本消息
            {
                ProcessPanelBaseMessage((LJUIDefine.PanelBaseMessage)obj);
            }
            else if (obj is string) // 处理其它消息
            {
                string msgstr = (string)obj;
                ProcessPanelMessage(msgstr);
            }
        }

        /// <summary>
        /// 处理图鉴详细信息界面（英雄与装备各有一个）
        /// </summary>
        /// <param name="message"></param>
        private void ProcessPanelBaseMessage(LJUIDefine.PanelBaseMessage message)
        {
            if (message == LJUIDefine.PanelBaseMessage.PanelAutoHide)
            {
                // 隐藏自动查看装备面板
                LJUIUtils.Instance.HidePanel((byte)LJUIDefine.PanelId.UIEquipBookInfoAccess);
            }
            else if (message == LJUIDefine.PanelBaseMessage.PanelShow)
            {
                LJUIDataBook.Instance.OnBookOpen();
            }
            else if (message == LJUIDefine.PanelBaseMessage.PanelHide)
            {
                LJUIDataBook.Instance.OnBookClose();
            }

        }

        /// <summary>
        /// 处理详细信息装备界面中的事件消息
        /// </summary>
        /// <param name="message"></param>
        private void ProcessPanelMessage(string message)
        {
                        
        }

        #endregion

    }
}
