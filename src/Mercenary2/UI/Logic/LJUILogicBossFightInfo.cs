/*
 * Shows the boss status for the selected alliance chapter. On each show, it queries six config
 * tables, subscribes to changes for data id 202, and sends an operation asking for the current
 * fight player of SelChapterId. OnDataQuery caches the config replies by type. Once all six are
 * held, FillData resolves the first monster of the current mission and passes it to the panel.
 * OnDataChange handles two results: the current-fight-player result updates the boss health, and
 * the enter result stores the enter time and opens panel 15. The subscription is removed only on
 * PanelDestory, not on hide.
 */
using System.Collections.Generic;
using Cymevel.MercenarySoldier2.Protocols;
using Cymevel.MercenarySoldier2.Domain;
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
   /// Boss战斗信息界面
   /// </summary>
   public class LJUILogicBossFightInfo : LJUILogic
   {
      #region members

      public LJUIPanelBossFightInfo infoPanel;

      private LJDtHeroCfg _heroCfg;
      private LJDtSkillCfg _skillCfg;
      private LJDtMonsterCfg _monsterCfg;
      private LJDtMonsterTeamCfg _monsterTeamCfg;
      private LJDtAllianceTuitu pdt;

      private LJDtPItemCfg _itemCfg;
      private LJDtEquipCfg _equipCfg;

      #endregion members

      #region ctor and dctor

      public LJUILogicBossFightInfo(byte id, LJUIPanel panel) : base(id, panel)
      {
      }

      #endregion ctor and dctor

      #region logic implement

      protected override bool Initial()
      {
         if (base.Initial())
         {
            Panel.AddMsgHandler(OnPanelMsgHandler);
            infoPanel = (LJUIPanelBossFightInfo) Panel;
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
               //显示上一关状态
               OnShowPre();
               // Each show sends the queries again and adds the change handler again. The handler
               // is removed only when the panel is destroyed, so repeated shows add it repeatedly.
               break;
            case LJUIDefine.PanelBaseMessage.PanelHide:
               break;
            case LJUIDefine.PanelBaseMessage.PanelAutoHide:
               break;
            // This is the only place the change handler is removed.
            case LJUIDefine.PanelBaseMessage.PanelDestory:
            {
               //unregister for data change
               LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtDelChangeHandler(202, OnDataChange));
            }
               break;
         }
      }

      private void OnShowPre()
      {
         LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(16, OnDataQuery, new LJData.QPAll()));
         LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(12, OnDataQuery, new LJData.QPAll()));
         LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(4, OnDataQuery, new LJData.QPAll()));
         LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(14, OnDataQuery, new LJData.QPAll()));
         LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(15, OnDataQuery, new LJData.QPAll()));
         // All six queries reply through OnDataQuery, and nothing is drawn until every one of the
         // six tables is cached.
         LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(10, OnDataQuery, new LJData.QPAll()));
         //监听数据改变
         LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtAddChangeHandler(202, OnDataChange));

         LJDtAllianceTuitu.OPAllianceTuituCurFightPlayer param202 = new LJDtAllianceTuitu.OPAllianceTuituCurFightPlayer();
         // The chapter comes from the shared UI data and was chosen before this panel opened. The
         // same value is used when entering in OnClickNextBtn.
         param202.ChapterId = LJUIDataAllianceTuituData.Instance.SelChapterId;
         LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOperation(202, param202));
      }

      private void ProcessPanelMessage(string message)
      {
         switch (message)
         {
            case "NextBtnEvent":
               OnClickNextBtn();
               break;
            case "BackBtnEvent":
               OnClickBackBtn();
               break;
            case "TipsBtnClickEvent":
               TipsBtnClick();
               break;
            case "ShowAllStarDameageList":
                  this.OnAllStarBtnClick();
               break;
         }
      }

      private void OnDataQuery(LJData data)
      {
         if(data is LJDtMonsterCfg)
         {
            this._monsterCfg = data as LJDtMonsterCfg;
         }

         if(data is LJDtMonsterTeamCfg)
         {
            this._monsterTeamCfg = data as LJDtMonsterTeamCfg;
         }

         if(data is LJDtSkillCfg)
         {
            this._skillCfg = data as LJDtSkillCfg;
         }

         if(data is LJDtHeroCfg)
         {
            this._heroCfg = data as LJDtHeroCfg;
         }

         if (data is LJDtPItemCfg)
         {
            this._itemCfg = data as LJDtPItemCfg;
         }

         if (data is LJDtEquipCfg)
         {
            this._equipCfg = data as LJDtEquipCfg;
         }

         // All six tables must be present before filling. Since they are never cleared, a later
         // reply refills the panel straight away.
         if(_monsterCfg!=null && _monsterTeamCfg!=null && _skillCfg!=null && _heroCfg!=null && this._equipCfg != null && _itemCfg != null)
         {
            FillData();
         }
      }

      /// <summary>
      /// Parses the Accepter string into an NPC player and takes its first monster. If the monster
      /// list is empty, the method returns and the health display is left as it was. The parse
      /// result must be an LJParseNpcPlayer for Monsters to be reached.
      /// </summary>
      private void FillHeroData(LJDtAllianceTuitu pdt)
      {
         //刷新NPC数据
         var npcPlayer = LJStringConvertPlayer.Parse(pdt.Accepter) as LJParseNpcPlayer;
         var monsters = npcPlayer.Monsters;
         //怪物数据
         LJParseMonster monster = monsters.Count > 0 ? monsters[0] : null;
         if (monster == null)
         {
            return;
         }

         // Shows the monster's current health together with the player currently fighting it.
         this.infoPanel.SetBossCurState(monster.CurHealth, pdt.CurPlayerInfo);
      }

      private void FillData()
      {
         // npcId stays -1 in three cases: there is no current mission, the mission lists no
         // monster group, or the team tab lookup fails. In those cases monsTab stays null and the
         // panel receives -1 with a null tab. Example: MonsterGroupID [3005] with a team tab whose
         // Monster1 is 2001 gives npcId 2001 and the monster tab for 2001.
         LJDtMonsterTab monsTab = null;
         LJDtMissionTab curMission = null;

         //怪物ID
         int npcId = -1;

         //找到对应关卡
         ushort curMissionId = (ushort)LJMapManager.Instance.GetCurMissionId();
         curMission = LJMapManager.Instance.GetMissionTab(curMissionId);
         if (curMission != null && curMission.MonsterGroupID.Count > 0)
         {
            // Only the first monster group and its Monster1 are used; any other groups or team
            // slots are ignored.
            var monsterId = curMission.MonsterGroupID[0];
            var teamCfg = _monsterTeamCfg.GetTab(monsterId) as LJDtMonsterTeamTab;
            if (teamCfg != null)
            {
               npcId = teamCfg.Monster1;
            }
         }

         if (npcId != -1)
         {
            monsTab = _monsterCfg.GetTab(npcId) as LJDtMonsterTab;
         }

         infoPanel.FillData(npcId, monsTab, curMission, _itemCfg, _equipCfg, _skillCfg);
      }

      private void OnAllStarBtnClick()
      {
          //显示所有星星数要求
          var msg = new LJMsgUIShow.MsgArg();
          // Modal and auto-closing, so it covers this panel until it is dismissed.
          msg.IsModel = true;
          msg.IsCloseAuto = true;
          LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIShow(156, msg));
      }

      /// <summary>
      /// Toggles tips panel 54 using the shared TipsShow flag. The same flag is toggled by the
      /// drop-list and fight-drop logics, so a press in any one of them flips the state seen by
      /// all. The tips panel is shown non-modal and not auto-closing, so it stays open until the
      /// flag is toggled back.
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
            msg.IsCloseAuto = false;
            LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIShow(54, msg));
         }
      }

      private void OnClickNextBtn()
      {
         ushort curMissionId = (ushort) LJMapManager.Instance.GetCurMissionId();
         LJMapPassError error = LJMapManager.Instance.CheckMissionNotPassPrompt(curMissionId);
         // Any result other than Pass blocks entering. The same generic tip E_C144 is shown
         // whatever the error kind is.
         if (error != LJMapPassError.Pass)
         {
            //关卡不可挑战的详细信息
            
            LJUIUtils.Instance.ShowTipInfo(LJUIUtils.Instance.GetString("E_C144"));
            return;
         }

         // Only the enter request is sent here. The enter result arrives through OnDataChange,
         // which then opens panel 15.
         LJDtAllianceTuitu.OPAllianceTuituEnter param202 = new LJDtAllianceTuitu.OPAllianceTuituEnter();
         param202.ChapterId = LJUIDataAllianceTuituData.Instance.SelChapterId;
         LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOperation(202, param202));
      }

      private void OnDataChange(LJData data, List<LJDtOperationParam> changeParams)
      {
         if(data is LJDtAllianceTuitu)
         {
            var pdtAllianceTuituNew = data as LJDtAllianceTuitu;

            // A single batch can carry several results, and each one is handled in order.
            foreach (var change in changeParams)
            {
               if (change is LJDtAllianceTuitu.OPAllianceTuituCurFightPlayerRes)
               {
                   this.FillHeroData(pdtAllianceTuituNew);
               }
               else if(change is LJDtAllianceTuitu.OPAllianceTuituEnterRes)
               {
                   var allianceData = (LJDtAllianceTuitu) data;

                   // The enter time is written to the shared UI data before panel 15 is opened.
                   LJUIDataAllianceTuituData.Instance.EnterTime = allianceData.FirstEnterTime;

                   //打开二级面板
                   LJUIUtils.Instance.ShowPanel(15, true, false, false);
               }
            }
         }
      }

      private void OnClickBackBtn()
      {
         //关闭自己
         LJUIUtils.Instance.HidePanel(168);
      }
      #endregion inner func
   }
}
