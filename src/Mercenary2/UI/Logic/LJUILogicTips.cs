/*
 * Turns error notices from the data layer into content for the tips panel. Initialisation
 * registers OnErrorChange for data id 186, and the panel's destroy message removes that same
 * handler. For each error-notice operation in a change batch, a new LJUIDataTips is filled with
 * the notice's title and content and handed to the panel. Several notices in one batch are
 * therefore passed in order, with the last one passed last.
 */
using System.Collections.Generic;
using Cymevel.Mercenary2.UI.Show.Panel;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.UI.Data;
namespace Cymevel.Mercenary2.UI.Logic
{
    public class LJUILogicTips : LJUILogic
    {
        public LJUILogicTips(byte id, LJUIPanel panel) : base(id, panel)
        {
        }

        protected override bool Initial()
        {
            if (base.Initial())
            {
                Panel.AddMsgHandler(OnPanelMsgHandler);
                // This registration is paired with the removal on PanelDestory; both must name the
                // same id and method, or the handler keeps being called after the panel is gone.
                LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtAddChangeHandler(186, OnErrorChange));
                return true;
            }

            return false;
        }

        private void OnPanelMsgHandler(object obj)
        {
            if (obj is LJUIDefine.PanelBaseMessage)
            {
                ProcessPanelBaseMessage((LJUIDefine.PanelBaseMessage)obj);
            }
            else if (obj is string)
            {
                string msg = (string)obj;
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

                case LJUIDefine.PanelBaseMessage.PanelDestory:
                    LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtDelChangeHandler(186, OnErrorChange));
                    break;
            }
        }

        private void ProcessPanelMessage(string message)
        {

        }

        private void OnErrorChange(LJData data, List<LJDtOperationParam> changeParams)
        {
            if (data is LJDtError)
            {
                for (int i = 0; i < changeParams.Count; ++i)
                {
                    LJDtOperationParam param = changeParams[i];
                    if (param is LJDtError.OPErrorNotice)
                    {
                        LJDtError.OPErrorNotice opError = param as LJDtError.OPErrorNotice;

                        if (Panel != null)
                        {
                            // A fresh object is built for each notice instead of using
                            // LJUIDataTips.Instance, so the shared instance keeps its own title
                            // and content.
                            LJUIDataTips data2 = new LJUIDataTips();
                            data2.Title = opError.Title;
                            data2.Content = opError.Content;
                            Panel.SetData(data2);
                        }
                    }
                }
            }
        }

    }
}
