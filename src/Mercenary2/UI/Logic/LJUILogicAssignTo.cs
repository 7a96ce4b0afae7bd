/*
 * Lets the user pick an alliance member to receive a reward good. On show, it queries alliance
 * data and the alliance master config and subscribes to changes for data id 202. It then lists
 * only members who joined at least ApplyTime minutes ago. The string command "AssignGoodToUser"
 * sends an assign operation built from the selection held in LJUIDataAllianceTuituData. When a
 * change reports the assign result, it shows message 160, hides panel 165 and shows panel 164. The
 * change handler is added on PanelShow and removed on PanelHide, so those two must stay paired.
 */
using System;
using System.Collections.Generic;
using Cymevel.MercenarySoldier2.Protocols;
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.Data.ProtectedData;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Manager;
using Cymevel.Mercenary2.UI.Show.Panel;
using Cymevel.Mercenary2.UI.Show.Widget;
using Cymevel.Mercenary2.UI.Utils;

namespace Cymevel.Mercenary2.UI.Logic
{
   /// <summary>
   /// 分配给某人
   /// </summary>
   public class LJUILogicAssignTo : LJUILogic
   {
      #region members

      private LJUIPanelAssignTo listPanel;

      /// <summary>
      /// Alliance member data, cached from the query reply. It holds the member list and each
      /// member's join time.
      /// </summary>
      private LJDtAlliance _dtAlliance;
      /// <summary>
      /// Master config whose tab 0 supplies ApplyTime, the minimum membership age in minutes.
      /// </summary>
      private LJDtAllianceMasterCfg _allianceCfg;
      #endregion members

      #region ctor and dctor

      public LJUILogicAssignTo(byte id, LJUIPanel panel) : base(id, panel)
      {
      }

      #endregion ctor and dctor

      #region logic implement

      protected override bool Initial()
      {
         if (base.Initial())
         {
            Panel.AddMsgHandler(OnPanelMsgHandler);
            this.listPanel = (LJUIPanelAssignTo) Panel;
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
               OnQueryData();
               // The subscription lasts until PanelHide removes it. Each show adds it once and
               // each hide removes it once.
               RegisterChangeMsg();
               break;
            case LJUIDefine.PanelBaseMessage.PanelHide:
               UnRegisterChangeMsg();
               break;
            // Auto-hide goes through HidePanel, so it also shows panel 164, exactly as closing
            // after a successful assignment does.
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
         LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(195, OnDataQuery, new LJDtAlliance.QPAllianceAfter()));
         LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(43, OnDataQuery, new LJData.QPAll()));
      }

      private void HidePanel()
      {
         //关闭自己
         LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIHide(165));

         //显示二级面板
         LJUIUtils.Instance.ShowPanel(164, true, true, false);
      }

      private void ProcessPanelMessage(string message)
      {
         switch (message)
         {
            // 分配给某个成员
            case "AssignGoodToUser":
            {
               OnAssignToUser();
            }
               break;
         }
      }

      private void RegisterChangeMsg()
      {
         //监听数据改变
         LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtAddChangeHandler(202, OnDataChange));
      }

      private void UnRegisterChangeMsg()
      {
         LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtDelChangeHandler(202, OnDataChange));
      }

      private void OnDataQuery(LJData data)
      {
         if(data is LJDtAlliance)
         {
            this._dtAlliance = data as LJDtAlliance;
         }

         if(data is LJDtAllianceMasterCfg)
         {
            this._allianceCfg = data as LJDtAllianceMasterCfg;
         }

         // The list is filled once both replies are cached. Because the fields are never cleared,
         // any later reply refills it with the current member data.
         if(this._dtAlliance!=null && this._allianceCfg!=null)
         {
            FillAllTuituInfos();
         }
      }

      private void FillAllTuituInfos()
      {
         var allianceInfos = new List<LJCharAlliacneInfo>();

         //取出入会时间
         var cfg = _allianceCfg.GetTab(0) as LJDtAllianceMasterTab;

         foreach (var allianceCharInfo in _dtAlliance.AllianceData.CharAlliacneInfos)
         {
            // Example: ServerTime 12:30 and JoinTime 10:00 give 150 minutes. With ApplyTime 120
            // the member is listed; with ApplyTime 180 it is left out. The test is >=, so a member
            // at exactly ApplyTime minutes is included.
            if ((LJTime.ServerTime - allianceCharInfo.JoinTime).TotalMinutes >= cfg.ApplyTime)
            {
               allianceInfos.Add(allianceCharInfo);
            }
         }

         listPanel.FillData(allianceInfos);
      }

      /// <summary>
      /// 请求分配给某人
      /// </summary>
      private void OnAssignToUser()
      {
         var assignUser = LJUIDataAllianceTuituData.Instance.SelShowRewardGoodAssignUser;

         //发送服务器
         LJDtAllianceTuitu.OPAllianceTuituAssignGood param202 = new LJDtAllianceTuitu.OPAllianceTuituAssignGood();
         // Convert.ToInt32 throws if the stored selection is not convertible or lies outside the
         // 32-bit range, and in that case no request is sent.
         param202.CharId = Convert.ToInt32(LJUIDataAllianceTuituData.Instance.SelShowRewardGoodAssignUser);
         // Only the request is sent here. Its outcome arrives later through OnDataChange as an
         // assign result.
         param202.GoodId = LJUIDataAllianceTuituData.Instance.SelShowRewardGoodTab.Key;
         LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOperation(202, param202));
      }

      private void OnDataChange(LJData data, List<LJDtOperationParam> changeParams)
      {
         if (data is LJPDtAllianceTuitu)
         {
            // Every assign-result entry in the batch shows message 160 and calls HidePanel. All
            // other change kinds are ignored.
            for (int i = 0; i < changeParams.Count; i++)
            {
               var change = changeParams[i];

               if (change is LJDtAllianceTuitu.OPAllianceTuituAssignGoodRes)
               {
                  LJUIUtils.Instance.ShowUIErrorInfo(160, string.Empty);



                  //关闭自己
                  HidePanel();
               }
            }
         }
      }
      #endregion inner func
   }
}
