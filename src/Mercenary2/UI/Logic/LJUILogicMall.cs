/*
 * Handles the mall panel's button messages. A back press sends a hide request for panel 79, and a
 * cash press asks the UI to show panel 50 as a modal that does not close itself. Initial registers
 * the handler only after base initialisation succeeds, and panel base messages are received but
 * cause no action.
 */
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.UI.Show.Widget;
using UnityEngine;
namespace Cymevel.Mercenary2.UI.Logic {
    public class LJUILogicMall : LJUILogic {
        public LJUILogicMall(byte id, Show.Panel.LJUIPanel panel) : base(id, panel) {

        }
        protected override bool Initial() {
            if (base.Initial()) {
                this.Panel.AddMsgHandler(new LJUIEventWidget.MessageListener(this.OnPanelMsgHandler));
                return true;
            }
            return false;
        }
        private void OnPanelMsgHandler(object obj) {
            if (obj is LJUIDefine.PanelBaseMessage) {
                // The message arrives boxed as object and is unboxed as int before it is converted
                // to the enum.
                this.ProcessPanelBaseMessage((LJUIDefine.PanelBaseMessage)((int)obj));
            } else if (obj is string) {
                string type = (string)obj;
                this.ProcessPanelMessage(type);
            }
        }

        private void ProcessPanelBaseMessage(LJUIDefine.PanelBaseMessage message) {

        }

        /// <summary>
        /// Only these two exact strings are acted on; any other string message is dropped.
        /// </summary>
        private void ProcessPanelMessage(string message) {
            if (message == "BackBtnEvent") {
                this.OnBackButtonClick();
            } else if (message == "CashBtnEvent") {
                this.OnCashButtonClick();
            }
        }

        private void OnBackButtonClick() {
            LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIHide(79));
        }

        /// <summary>
        /// The cash panel is shown rather than the mall being hidden, so the mall stays open
        /// beneath the modal.
        /// </summary>
        private void OnCashButtonClick() {
            LJMsgUIShow.MsgArg panelArg = new LJMsgUIShow.MsgArg();
            panelArg.IsModel = true;
            panelArg.IsCloseAuto = false;
            LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIShow(50, panelArg));
        }
    }
}
