/*
 * Logic for the props-combine panel. It registers a message handler on its panel only after base
 * initialization succeeds. That handler sends enum base messages and string messages to two
 * separate processing methods.
 */
using Cymevel.Mercenary2.UI.Show.Panel;
using Cymevel.Mercenary2.UI.Show.Widget;

namespace Cymevel.Mercenary2.UI.Logic
{
    /// <summary>
    /// Logic：道具-道具合成
    /// </summary>
    public class LJUILogicPropsCombine : LJUILogic
    {
        public LJUILogicPropsCombine(byte id, LJUIPanel panel) : base(id, panel)
        {
        }

        protected override bool Initial()
        {
            // The base result is passed through unchanged. The handler is never attached when base
            // initialization fails.
            if (base.Initial())
            {
                //添加panel消息事件
                Panel.AddMsgHandler(OnPanelMsgHandler);
                return true;
            }
            return false;
        }

        #region 消息处理

        private void OnPanelMsgHandler(object obj)
        {
            // Messages that are neither a PanelBaseMessage nor a string are ignored.
            if (obj is LJUIDefine.PanelBaseMessage)
            {
                ProcessPanelBaseMessage((LJUIDefine.PanelBaseMessage) obj);
            }
            else if (obj is string)
            {
                string message = (string) obj;
                ProcessPanelMessage(message);
            }
        }

        //处理基础消息
        private void ProcessPanelBaseMessage(LJUIDefine.PanelBaseMessage message)
        {
        }

        //处理panel消息
        private void ProcessPanelMessage(string message)
        {
        }

        #endregion
    }
}
