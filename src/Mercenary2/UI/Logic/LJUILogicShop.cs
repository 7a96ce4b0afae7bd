/*
 * Passes the shop panel's lifecycle to LJUIDataShop and handles its back button. A show or a
 * return to the top marks the shop as open, and a hide marks it as closed, so the flag follows
 * panel 39. Back hides panel 39; when the shop was entered as the match shop, it first shows panel
 * 44 as a modal that stays until closed. Refresh presses are matched but do nothing.
 */
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Show.Widget;
using System;
using UnityEngine;
namespace Cymevel.Mercenary2.UI.Logic {
    public class LJUILogicShop : LJUILogic {
        public LJUILogicShop(byte id, Show.Panel.LJUIPanel panel) : base(id, panel) {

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
            if (message == LJUIDefine.PanelBaseMessage.PanelShow) {
                LJUIDataShop.Instance.OnShopPanelOpen();
            } else if (message == LJUIDefine.PanelBaseMessage.PanelHide) {
                LJUIDataShop.Instance.OnShopPanelClose();
            } else if (message == LJUIDefine.PanelBaseMessage.PanelSwitchTop) {
                // A return to the top of the stack counts as reopening, so the flag is set again
                // without a new show.
                LJUIDataShop.Instance.OnShopPanelOpen();
            }

        }

        private void ProcessPanelMessage(string message) {
            if (message.CompareTo("BackBtnClickEvent") == 0) {
                this.OnBackBtnClick();
            } else if (message.CompareTo("RefreshBtnClickEvent") == 0) {
                this.OnRefreshBtnClick();
            }
        }

        private void OnBackBtnClick() {
            // CurShopType is the value GoToShop stored, so only the match shop reopens panel 44
            // before the shop hides.
            if (LJUIDataShop.Instance.CurShopType == LJShopType.ShopMatch) {
                LJMsgUIShow.MsgArg panelArg = new LJMsgUIShow.MsgArg();
                panelArg.IsModel = true;
                panelArg.IsCloseAuto = false;
                LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIShow(44, panelArg));
            }
            HidePanel();
        }

        private void OnRefreshBtnClick() {
        }

        private void HidePanel() {
            LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIHide(39));
        }
    }
}
