/*
 * Turns the first-movie panel's go message into a panel swap. Initial attaches the handler only
 * after base initialization succeeds. When the panel sends the GoBtnClick string, the handler
 * hides panel 141 and shows panel 1.
 */
using Cymevel.Mercenary2.UI.Show.Panel;
//--------------------------
// 首次起始动画逻辑层
//--------------------------
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.UI.Show.Widget;
using Cymevel.Mercenary2.UI.Utils;

namespace Cymevel.Mercenary2.UI.Logic
{
    public class LJUILogicFirstMovie : LJUILogic
    {
        private LJUIPanelFirstMovie moviePanel;

        public LJUILogicFirstMovie(byte id, LJUIPanel panel)
            : base(id, panel)
        {
        }

        protected override bool Initial()
        {
            if (base.Initial())
            {
                // The cast requires this logic to be paired with an LJUIPanelFirstMovie; any other
                // panel type throws InvalidCastException here, before the handler is attached.
                moviePanel = (LJUIPanelFirstMovie) Panel;
                Panel.AddMsgHandler(OnPanelMsgHandler);
                return true;
            }
            return false;
        }

        private void OnPanelMsgHandler(object obj)
        {
            if (obj is string)
            {
                var message = (string) obj;
                if (message.Equals(LJUIPanelFirstMovie.GoBtnClick)) //跳转登陆
                {
                    LJUIUtils.Instance.HidePanel(141);
                    LJUIUtils.Instance.ShowPanel(1, true, false, false);
                }
            }
        }
    }
}
