/*
 * Routes messages from the UIBookMain panel. Once base initialisation succeeds, show and hide
 * events set LJUIDataBook.IsActive. Back only hides UIBookMain and shows no other book panel.
 * Change hides UIBookMain and opens UIBookEquipMain.
 */
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Show.Panel;
using Cymevel.Mercenary2.UI.Show.Widget;
using Cymevel.Mercenary2.UI.Show;
using Cymevel.Mercenary2.UI.Utils;

namespace Cymevel.Mercenary2.UI.Logic
{
    /// <summary>
    /// 扩展图鉴面板逻辑
    /// </summary>
    public class LJUILogicBookHeroMainEx : LJUILogic
    {
        public LJUILogicBookHeroMainEx(byte id, LJUIPanel panel)
            : base(id, panel)
        {
            
        }

        #region 方法

        protected override bool Initial()
        {
            if (base.Initial())
            {
                // The handler is only added after base Initial succeeds; otherwise this logic
                // receives nothing.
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
            // Types other than PanelBaseMessage and string are ignored.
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

        private void ProcessPanelBaseMessage(LJUIDefine.PanelBaseMessage message)
        {
            if (message == LJUIDefine.PanelBaseMessage.PanelShow)
            {
                LJUIDataBook.Instance.OnBookOpen();
            }
            else if (message == LJUIDefine.PanelBaseMessage.PanelHide)
            {
                LJUIDataBook.Instance.OnBookClose();
            }
        }

        /// <summary>
        /// 处理图鉴英雄队伍主界面中的事件消息
        /// </summary>
        /// <param name="message"></param>
        private void ProcessPanelMessage(string message)
        {
            // Only these exact event strings act; others are ignored.
            if (message == "ClickBackBtnEvent")
            {
                OnClickBackBtn();
            }
            else if (message == "ClickChangeBtnEvent")
            {
                OnClickChangeBtn();
            }
        }

        /// <summary>
        /// Unlike the other book panels, back here shows no other panel, so it leaves the book
        /// panels.
        /// </summary>
        private void OnClickBackBtn()
        {
            // 隐藏英雄图鉴详细信息界面(相当于返回)
            LJUIUtils.Instance.HidePanel((byte)LJUIDefine.PanelId.UIBookMain);
        }

        /// <summary>
        /// Change swaps UIBookMain for UIBookEquipMain, hiding first.
        /// </summary>
        private void OnClickChangeBtn()
        {
            // 隐藏英雄图鉴详细信息界面(相当于返回)
            LJUIUtils.Instance.HidePanel((byte)LJUIDefine.PanelId.UIBookMain);
            // 显示装备图鉴主界面
            LJUIUtils.Instance.ShowPanel((byte)LJUIDefine.PanelId.UIBookEquipMain, true, false, false);
        }

        #endregion
    }
}
