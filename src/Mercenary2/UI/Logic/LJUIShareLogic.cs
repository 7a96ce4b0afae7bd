/*
 * Closes the battle share panel, 101, when that panel reports an automatic hide or a hide; it
 * ignores string messages. Initial keeps the panel cast to LJUIShareBattle, and an explicit cast
 * like this throws if the panel is of another type.
 */
using Cymevel.Mercenary2.Logic.Battle;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Show.Panel;
using Cymevel.Mercenary2.UI.Show.Widget;
using UnityEngine;
namespace Cymevel.Mercenary2.UI.Logic {
    public class LJUIShareLogic : LJUILogic {

        private LJUIShareBattle logicPanel;

        public LJUIShareLogic(byte id, LJUIPanel panel) : base(id, panel) {
        }

        protected override bool Initial() {
            if (base.Initial()) {
                this.Panel.AddMsgHandler(new LJUIEventWidget.MessageListener(this.OnPanelMsgHandler));
                this.logicPanel = (LJUIShareBattle)this.Panel;
                return true;
            }
            return false;
        }
        private void ProcessPanelBaseMessage(LJUIDefine.PanelBaseMessage message) {
            if (message == LJUIDefine.PanelBaseMessage.PanelAutoHide || message == LJUIDefine.PanelBaseMessage.PanelHide) {
                this.HidePanel();
            }
        }

        /// <summary>
        /// Hiding goes through the UI message target rather than acting on logicPanel directly.
        /// </summary>
        private void HidePanel() {
            LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIHide(101));
        }

        private void OnPanelMsgHandler(object obj) {
            if (obj is LJUIDefine.PanelBaseMessage) {
                ProcessPanelBaseMessage((LJUIDefine.PanelBaseMessage)(int)obj);
            }
        }
    }
}
