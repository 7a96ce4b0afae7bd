/*
 * Drives the assignment-record panel. When the panel is shown, it sends three data queries, and
 * each reply comes back through OnDataQuery, which caches the result according to its runtime
 * type. Only when all three cached fields are non-null does it pass the goods assignment records
 * and the two config tables to the panel. Panel events arrive either as a lifecycle enum or as a
 * string command. No string commands are handled here, and an auto-hide closes panel 163.
 */
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.Data.ProtectedData;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Manager;
using Cymevel.Mercenary2.UI.Show.Panel;
using Cymevel.Mercenary2.UI.Utils;
using Cymevel.MercenarySoldier2.Protocols;

namespace Cymevel.Mercenary2.UI.Logic
{
   /// <summary>
   /// 分配记录
   /// </summary>
   public class LJUILogicAssignLog : LJUILogic
   {
      #region members

      /// <summary>
      /// Typed view of the base Panel, set in Initial. Panel messages are only wired up in that
      /// same step, so the handlers below never run before this is assigned.
      /// </summary>
      private LJUIPanelAssignLog listPanel;

      private LJPDtAllianceTuitu pdt;

      private LJDtEquipCfg _equipCfg;
      private LJDtPItemCfg _itemCfg;
      #endregion members

      #region ctor and dctor

      public LJUILogicAssignLog(byte id, LJUIPanel panel) : base(id, panel)
      {
      }

      #endregion ctor and dctor

      #region logic implement

      protected override bool Initial()
      {
         if (base.Initial())
         {
            // The handler is registered and the panel cast only when base initialization succeeds.
            // If it fails, this logic never receives any panel message.
            Panel.AddMsgHandler(OnPanelMsgHandler);
            this.listPanel = (LJUIPanelAssignLog) Panel;
            return true;
         }

         return false;
      }

      #endregion logic implement

      #region inner func

      /// <summary>
      /// Dispatches on runtime type: enum values go to lifecycle handling and strings go to command
      /// handling. Any other object is silently ignored.
      /// </summary>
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
               OnQueryData();
               break;
            case LJUIDefine.PanelBaseMessage.PanelHide:
               break;
            case LJUIDefine.PanelBaseMessage.PanelAutoHide:
               HidePanel();
               break;
         }
      }

      /// <summary>
      /// 查询数据
      /// </summary>
      private void OnQueryData()
      {
         // Refresh is set only on this record query. The two config queries that follow use a
         // plain QPAll parameter.
         var param202 = new LJDtAllianceTuitu.QPAllianceTuituAssignRecord();
         param202.Refresh = true;
         LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(202, OnDataQuery, param202));
         LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(16, OnDataQuery, new LJData.QPAll()));
         LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(12, OnDataQuery, new LJData.QPAll()));
      }

      private void HidePanel()
      {
         //关闭自己
         LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIHide(163));
      }

      private void ProcessPanelMessage(string message)
      {
         switch (message)
         {

         }
      }

      /// <summary>
      /// Each reply fills at most one field, chosen by type. The fill waits until all three are
      /// held. The fields are never cleared, so on a later show the first new reply triggers a fill
      /// right away, using the values cached from earlier.
      /// </summary>
      private void OnDataQuery(LJData data)
      {
         if(data is LJDtAllianceTuitu)
         {
            this.pdt = (LJPDtAllianceTuitu)data;
         }

         if(data is LJDtEquipCfg)
         {
            this._equipCfg = data as LJDtEquipCfg;
         }

         if (data is LJDtPItemCfg)
         {
            this._itemCfg = data as LJDtPItemCfg;
         }

         if(this.pdt != null && this._equipCfg != null && this._itemCfg!=null)
         {
            FillAllTuituInfos();
         }
      }

      private void FillAllTuituInfos()
      {
         // The panel gets the record list together with both config tables, which it uses to
         // resolve the goods in the records.
         this.listPanel.FillData(pdt.GoodsAssignRecord, _equipCfg, _itemCfg);
      }
      #endregion inner func
   }
}
