/*
 * Fills the fight-drop panel from the shared LJUIDataAllianceTuituData instance on every show and
 * toggles tips panel 54 on the "TipsBtnClickEvent" command. On auto-hide, it only hides panel 158
 * and does not release it.
 */
using Cymevel.MercenarySoldier2.Protocols;
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.Data.ProtectedData;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Manager;
using Cymevel.Mercenary2.UI.Show.Panel;
using Cymevel.Mercenary2.UI.Utils;

namespace Cymevel.Mercenary2.UI.Logic
{
   /// <summary>
   /// 战斗掉落界面
   /// </summary>
   public class LJUILogicFightDrop : LJUILogic
   {
      #region members

      private LJUIPanelFightDrop dropPanel;

      #endregion members

      #region ctor and dctor

      public LJUILogicFightDrop(byte id, LJUIPanel panel) : base(id, panel)
      {
      }

      #endregion ctor and dctor

      #region logic implement

      protected override bool Initial()
      {
         if (base.Initial())
         {
            Panel.AddMsgHandler(OnPanelMsgHandler);
            dropPanel = (LJUIPanelFightDrop) Panel;
            return true;
         }
         
         return false;
      }

      #endregion logic implement

      #region inner func

      private void OnPanelMsgHandler(object obj)
      {
         if (obj is LJUIDefine.PanelBaseMessage)
         {
            ProcessPanelBaseMessage((LJUIDefine.PanelBaseMessage) obj);
         }
         else if (obj is string)
         {
            var message = (string) obj;
            ProcessPanelMessage(message);
         }
      }

      private void ProcessPanelBaseMessage(LJUIDefine.PanelBaseMessage message)
      {
         switch (message)
         {
            case LJUIDefine.PanelBaseMessage.PanelShow:
               // No query is made. The panel uses whatever the shared singleton holds at show
               // time, so that data must be set before this panel is shown.
               this.dropPanel.SetData(LJUIDataAllianceTuituData.Instance);
               break;
            case LJUIDefine.PanelBaseMessage.PanelHide:
               break;
            case LJUIDefine.PanelBaseMessage.PanelAutoHide:
               // The panel is only hidden, not released, so it is kept for the next show.
               LJUIUtils.Instance.HidePanel(158);
               break;
         }
      }

      private void ProcessPanelMessage(string message)
      {
         switch (message)
         {
            case "TipsBtnClickEvent":
               this.OnTipShowEvent();
               break;
         }
      }

      /// <summary>
      /// 打开Tip提示界面
      /// </summary>
      private void OnTipShowEvent()
      {
         // TipsShow is shared with other logics, so its current value may have been set elsewhere.
         // The toggle follows the flag, not the visible panel. The tips panel opens non-modal and
         // not auto-closing.
         if (LJUIDataSign.Instance.TipsShow)
         {
            LJUIDataSign.Instance.TipsShow = false;
            LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIHide(54));
         }
         else
         {
            LJUIDataSign.Instance.TipsShow = true;

            var msg = new LJMsgUIShow.MsgArg();
            msg.IsModel = false;
            msg.IsCloseAuto = false;
            LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIShow(54, msg));
         }
      }

      #endregion inner func
   }
}
