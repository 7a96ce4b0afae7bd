/*
 * Minimal dialog logic. When base initialisation succeeds it registers a panel message handler,
 * but that handler ignores every message, so clicks and show or hide events change nothing here.
 */
using Cymevel.Mercenary2.UI.Show.Panel;

namespace Cymevel.Mercenary2.UI.Logic
{
    public class LJUILogicDialogEx : LJUILogic
    {
        #region 构造函数
        public LJUILogicDialogEx(byte id, LJUIPanel panel)
            : base(id, panel)
        {
        }
        #endregion
        #region 继承函数
        protected override bool Initial()
        {
            if (base.Initial())
            {
                Panel.AddMsgHandler(OnPanelMsgHandler);
                return true;
            }
            return false;
        }
        #endregion
        #region 面板消息处理
        private void OnPanelMsgHandler(System.Object obj)
        {
        }
        #endregion
    }
}
