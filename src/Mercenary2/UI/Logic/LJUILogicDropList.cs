/*
 * Shows the drop-list panel straight from the shared LJUIDataAllianceTuituData instance each time
 * the panel is shown, without running any data query. It also toggles tips panel 54 on the
 * "TipsBtnClickEvent" command. On auto-hide, it hides panel 161 and then releases it through
 * LJUIManager.
 */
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
   public class LJUILogicDropList : LJUILogic
   {
      #region members

      private LJUIPanelDropList dropPanel;

      private bool isDataOk = false;

      private bool isDelayShow = false;

      private LJPDtAllianceTuitu pdt;

      #endregion members

      #region ctor and dctor

      public LJUILogicDropList(byte id, LJUIPanel panel) : base(id, panel)
      {
      }

      #endregion ctor and dctor

      #region logic implement

      protected override bool Initial()
      {
         if (base.Initial())
         {
            Panel.AddMsgHandler(OnPanelMsgHandler);
            dropPanel = (LJUIPanelDropList) Panel;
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
               OnShow();
               break;
            case LJUIDefine.PanelBaseMessage.PanelHide:
               break;
            case LJUIDefine.PanelBaseMessage.PanelAutoHide:
               // The panel is hidden first and then released, so the next show of 161 builds it
               // again.
               LJUIUtils.Instance.HidePanel(161);
               LJUIManager.ReleasePanel(161);
               break;
         }
      }

      private void ProcessPanelMessage(string message)
      {
         switch (message)
         {
            case "TipsBtnClickEvent":
               TipsBtnClick();
               break;
         }
      }


      private void OnShow()
      {
         // The panel reads whatever the shared singleton holds at the moment it is shown, so that
         // data has to be set before this panel opens.
         this.dropPanel.SetData(LJUIDataAllianceTuituData.Instance);
      }

      /// <summary>
      /// Flips the TipsShow flag that the boss-info and fight-drop logics also use, showing or
      /// hiding panel 54 to match.
      /// </summary>
      private void TipsBtnClick()
      {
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
            // Non-modal and not auto-closing, so the tips stay open until this command runs again.
            msg.IsCloseAuto = false;
            LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIShow(54, msg));
         }
      }

      #endregion inner func
   }
}
