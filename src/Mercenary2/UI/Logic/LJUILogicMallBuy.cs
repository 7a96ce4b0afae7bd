/*
 * Closes the mall buy panel, 82. A buy button press and an automatic-hide message both send the
 * same hide request, and no purchase is sent from here. The handler is attached only when base
 * initialisation succeeds.
 */
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.UI.Show.Widget;
using System;
using UnityEngine;
namespace Cymevel.Mercenary2.UI.Logic {
    public class LJUILogicMallBuy : LJUILogic {
        public LJUILogicMallBuy(byte id, Show.Panel.LJUIPanel panel) : base(id, panel) {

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
                this.ProcessPanelBaseMessage((LJUIDefine.PanelBaseMessage)((int)obj));
            } else if (obj is string) {
                string type = (string)obj;
                this.ProcessPanelMessage(type);
            }
        }

        private void ProcessPanelBaseMessage(LJUIDefine.PanelBaseMessage message) {
            if (message == LJUIDefine.PanelBaseMessage.PanelAutoHide) {
                this.HidePanel();
            }
        }

        private void ProcessPanelMessage(string message) {
            // CompareTo returns 0 only for an equal string, so only this exact name triggers the
            // handler.
            if (message.CompareTo("BuyBtnEvent") == 0) {
                this.OnClickOkBtn();
            }
        }

        /// <summary>
        /// The OK button only hides the panel; it sends no buy operation.
        /// </summary>
        private void OnClickOkBtn() {
            HidePanel();
        }
        private void HidePanel() {
            LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIHide(82));
        }
    }
}
