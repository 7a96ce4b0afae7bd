/*
 * Connects a panel to this logic object by registering a message handler once base initialisation
 * succeeds, then sorting each incoming message by its type. Show and hide notices and string
 * messages reach handlers that take no action, so the panel's state does not change through this
 * class.
 */
using System;


using Cymevel.Mercenary2.UI.Data;


using Cymevel.Mercenary2.UI.Show;

using Cymevel.Mercenary2.UI.Show.Panel;

using Cymevel.Mercenary2.UI.Show.Widget;

using Cymevel.Mercenary2.UI.Utils;


using Cymevel.Mercenary2.Message;

using Cymevel.Mercenary2.Main.Internal;


namespace Cymevel.Mercenary2.UI.Logic
{
    public class LJUILogicEngraveFight : LJUILogic
    {
        public LJUILogicEngraveFight(byte id, LJUIPanel panel)
            : base(id, panel)
        {

        }

        #region 内部函数

        /// <summary>
        /// Registers the handler only when base.Initial succeeds and returns that same result, so a
        /// failed base setup leaves the panel without this handler.
        /// </summary>
        protected override Boolean Initial()
        {
            if (base.Initial())
            {
                this.Panel.AddMsgHandler(OnPanelMsgHandler);

                return true;
            }

            return false;
        }

        /// <summary>
        /// Boxed PanelBaseMessage values go to the lifecycle switch and strings go to the event
        /// handler; any other object is ignored.
        /// </summary>
        void OnPanelMsgHandler(Object obj)
        {
            if (obj is LJUIDefine.PanelBaseMessage)
            {
                this.ProcessPanelBaseMessage((LJUIDefine.PanelBaseMessage)(Int32)obj);
            }
            else if (obj is String)
            {
                String msgStr = (String)obj;
                this.ProcessPanelMessage(msgStr);
            }
        }

        private void ProcessPanelBaseMessage(LJUIDefine.PanelBaseMessage message)
        {
            switch (message)
            {
                case LJUIDefine.PanelBaseMessage.PanelShow:
                    {

                    }
                    break;
                case LJUIDefine.PanelBaseMessage.PanelHide:
                    {

                    }
                    break;
            }
        }

        private void ProcessPanelMessage(String message)
        {
        }
        #endregion
    }
}
