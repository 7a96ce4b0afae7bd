/*
 * Closes the Photo panel in response to that panel's own messages: an automatic-hide notice and a
 * photo-button click both send the same UI hide message.
 */
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Show.Panel;
using Cymevel.Mercenary2.UI.Show.Widget;
using Cymevel.Mercenary2.Message;

namespace Cymevel.Mercenary2.UI.Logic
{
    /// <summary>
    /// 扩展系统面板_头相/昵称PANEL
    /// </summary>
    public class LJUILogicHead : LJUILogic
    {	
		public LJUILogicHead(byte id, LJUIPanel panel)
            : base(id, panel)
        {	
		}

        /// <summary>
        /// Only hooks the panel message handler; when base initialization fails it returns false
        /// and no panel messages are received.
        /// </summary>
        protected override bool Initial()
        {
            bool result = false;

            if (base.Initial())
            {
                //面板通讯
                Panel.AddMsgHandler(OnPanelMsgHandler);
                result = true;
            }

            return result;
        }

        /// <summary>
        /// Lifecycle enums and button strings are split here; messages of any other type are
        /// ignored.
        /// </summary>
        private void OnPanelMsgHandler(object obj)
        {
            if (obj is LJUIDefine.PanelBaseMessage)
            {
                ProcessPanelBaseMessage((LJUIDefine.PanelBaseMessage)obj);
            }
            else if (obj is string)
            {
                string message = (string)obj;
                ProcessPanelMessage(message);
            }
        }

        private void ProcessPanelBaseMessage(LJUIDefine.PanelBaseMessage message)
        {
            if (message == LJUIDefine.PanelBaseMessage.PanelAutoHide)
            {
                HidePanel();
            }
        }

        private void ProcessPanelMessage(string message)
        {
            // Choosing a photo also closes the panel; no other button string is handled.
            if (message == LJUIPanelHead.PhotoBtnClickEvent)
            {
                HidePanel();
            }
        }

        /// <summary>
        /// 隐藏面板
        /// </summary>
        private void HidePanel()
        {
            // Hides the Photo panel, the one LJUILogicSetting opens for portrait changes, through
            // the UI message target.
            LJGame.Instance.SendMessage(this, MsgTarget.UI,
                new LJMsgUIHide((byte)LJUIDefine.PanelId.Photo));
        }
    }
}
