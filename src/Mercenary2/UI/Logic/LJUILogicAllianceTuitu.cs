/*
 * Drives the alliance chapter raid panel. Initial sends eight asynchronous data queries that all
 * answer through OnDataQuery and registers a change listener on the tuitu data, which PanelDestory
 * removes. Once all eight results are held, the war info of the selected chapter is turned into
 * progress figures in the shared LJUIDataAllianceTuituData and handed to the panel; a show that
 * comes before the data is deferred with isDelayShow. Button strings from the panel open the
 * damage list, reward list or rule tips, or start a chapter reset that checks contribution, asks
 * for confirmation, sends an operation and refreshes when the reset notice comes back.
 */
using System;
using System.Collections.Generic;
using System.Text;

using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.Data.ProtectedData;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Show;
using Cymevel.Mercenary2.UI.Show.Panel;
using Cymevel.Mercenary2.UI.Show.Widget;
using Cymevel.Mercenary2.UI.Utils;
using Cymevel.MercenarySoldier2.Protocols;

namespace Cymevel.Mercenary2.UI.Logic
{
    public class LJUILogicAllianceTuitu : LJUILogic
    {
        private LJUIPanelAllianceTuitu tuituPanel;

        private LJDtAllianceTuitu tPdt;

        /// <summary>
        /// Filled from the tuitu query and also published as TuituPdt on the shared UI data object.
        /// </summary>
        private LJPDtAllianceTuitu pdt;

        private LJDtMapCfg mapCfg;

        private LJDtMissionCfg missionCfg;

        private LJDtMonsterCfg monsterCfg;

        private LJDtMonsterTeamCfg monsterTeamCfg;

        private LJDtVipCfg vipCfg;

        private LJDtPlayerMe playerPdt;

        // 数据是否已经全部就绪
        private bool isDataOk = false;

        // 详情是否延迟显示
        private bool isDelayShow = false;

        // 详情是否延迟发送
        private bool isDelayServer = false;

        // 战盟个人信息
        private LJDtAlliance alliancePdt;

        // 构造函数
        public LJUILogicAllianceTuitu(byte id, LJUIPanel panel) : base(id, panel) { }

        protected override bool Initial()
        {
            if (base.Initial())
            {
            	Panel.AddMsgHandler(OnPanelMsgHandler);

                tuituPanel = (LJUIPanelAllianceTuitu)Panel;

                LJDtAllianceTuitu.QPAllianceTuitu qp1 = new LJDtAllianceTuitu.QPAllianceTuitu();
                qp1.Refresh = true;
                // The tuitu and alliance queries set Refresh on their query params; the other six
                // use QPAll or QPBase.
                LJGame.Instance.SendMessage(this, MsgTarget.Data,
                    new LJMsgDtQuery(LJDataGlobal.IdDtAllianceTuitu,
                        OnDataQuery, qp1));
                LJGame.Instance.SendMessage(this, MsgTarget.Data,
                    new LJMsgDtQuery(LJDataGlobal.IdDtCfgMap,
                        OnDataQuery, new LJDtMapCfg.QPAll()));
                LJGame.Instance.SendMessage(this, MsgTarget.Data,
                    new LJMsgDtQuery(LJDataGlobal.IdDtCfgMission,
                        OnDataQuery, new LJDtMissionCfg.QPAll()));
                LJGame.Instance.SendMessage(this, MsgTarget.Data,
                    new LJMsgDtQuery(LJDataGlobal.IdDtCfgMonster,
                        OnDataQuery, new LJDtMonsterCfg.QPAll()));
                LJGame.Instance.SendMessage(this, MsgTarget.Data,
                    new LJMsgDtQuery(LJDataGlobal.IdDtCfgMonsterTeam,
                        OnDataQuery, new LJDtMonsterTeamCfg.QPAll()));
                LJGame.Instance.SendMessage(this, MsgTarget.Data,
                    new LJMsgDtQuery(LJDataGlobal.IdDtCfgVip,
                        OnDataQuery, new LJDtVipCfg.QPAll()));
                LJGame.Instance.SendMessage(this, MsgTarget.Data,
                    new LJMsgDtQuery(LJDataGlobal.IdDtPlayerMe,
                        OnDataQuery, new LJDtPlayer.QPBase()));

                LJDtAlliance.QPAllianceAfter qpAlliance = new LJDtAlliance.QPAllianceAfter();
                qpAlliance.Refresh = true;
                LJGame.Instance.SendMessage(this, MsgTarget.Data,
                    new LJMsgDtQuery(LJDataGlobal.IdDtAlliance,
                        OnDataQuery, qpAlliance));

                // 注册数据变化侦听
                LJGame.Instance.SendMessage(this, MsgTarget.Data,
                    new LJMsgDtAddChangeHandler(LJDataGlobal.IdDtAllianceTuitu,
                        OnTuituDataChange));

                return true;
            }

            return false;
        }

        // 处理Panel消息
        private void OnPanelMsgHandler(object obj)
        {
            if (obj is LJUIDefine.PanelBaseMessage)
                ProcessPanelBaseMessage((LJUIDefine.PanelBaseMessage)obj);
            else if (obj is string)
            {
                string message = (string)obj;
                ProcessPanelMessage(message);
            }
        }

        // 处理标准消息
        private void ProcessPanelBaseMessage(LJUIDefine.PanelBaseMessage message)
        {
            switch (message)
            {
                case LJUIDefine.PanelBaseMessage.PanelShow:
                    OnShow();
                    break;
                case LJUIDefine.PanelBaseMessage.PanelHide:
                    // Hidden by the raid map's back button: fights no longer go back to the alliance.
                    LJUIDataFight.Instance.IsBackToAlliance = false;
                    break;
                case LJUIDefine.PanelBaseMessage.PanelAutoHide:
                    break;
                case LJUIDefine.PanelBaseMessage.PanelDestory:
                    // Removes the listener that Initial registered, so OnTuituDataChange stops
                    // receiving changes for this instance.
                    LJGame.Instance.SendMessage(this, MsgTarget.Data,
                        new LJMsgDtDelChangeHandler(LJDataGlobal.IdDtAllianceTuitu,
                            OnTuituDataChange));
                    break;
            }
        }

        // 处理Panel消息
        private void ProcessPanelMessage(string message)
        {
            // Each check is independent and needs an exact match; strings other than these four
            // are ignored.
            if (message.Equals("ResetBtnClickEvent"))
            {
                OnResetBtnClick();
            }
            if (message.Equals("DamageBtnClickEvent"))
            {
                OnDamageListBtnClick();
            }
            if (message.Equals("RewardBtnClickEvent"))
            {
                OnRewardBtnClick();
            }
            if (message.Equals("RuleBtnClickEvent"))
            {
                OnDetailBtnClick();
            }
        }

        private void OnShow()
        {
            // Before all data is held, only a flag is set; OnDataQuery sends the data to the panel
            // once the last result arrives.
            if (!isDataOk)
            {
                isDelayShow = true;
            }
            else
            {
                FillAllTuituInfos();
                tuituPanel.SetData(LJUIDataAllianceTuituData.Instance);
            }
        }

        #region Data

        // 数据查询返回
        private void OnDataQuery(LJData data)
        {
            if (data is LJDtAllianceTuitu)
            {
                // The tuitu result is cast to the LJPDtAllianceTuitu type, which holds
                // AllianceWarInfos and ChallengeTimes used below.
                pdt = (LJPDtAllianceTuitu)data;
                LJUIDataAllianceTuituData.Instance.TuituPdt = pdt;
            }
            else if (data is LJDtMapCfg)
            {
                mapCfg = (LJDtMapCfg)data;
            }
            else if (data is LJDtMissionCfg)
            {
                missionCfg = (LJDtMissionCfg)data;
            }
            else if (data is LJDtMonsterCfg)
            {
                monsterCfg = (LJDtMonsterCfg)data;
            }
            else if (data is LJDtMonsterTeamCfg)
            {
                monsterTeamCfg = (LJDtMonsterTeamCfg)data;
            }
            else if (data is LJDtVipCfg)
            {
                vipCfg = (LJDtVipCfg)data;
            }
            else if (data is LJDtPlayerMe)
            {
                playerPdt = (LJDtPlayerMe)data;
            }
            else if (data is LJDtAlliance)
            {
                alliancePdt = (LJDtAlliance)data;
            }

            // All eight results must be held; every callback after that point recomputes the
            // chapter figures again.
            if (mapCfg != null && missionCfg != null && monsterCfg != null && monsterTeamCfg != null 
                && vipCfg != null && playerPdt != null && pdt != null && alliancePdt != null)
            {
                isDataOk = true;
                FillAllTuituInfos();
                // Data reaches the panel here only if a show was deferred; otherwise the next
                // OnShow sends it.
                if (isDelayShow)
                {
                    tuituPanel.SetData(LJUIDataAllianceTuituData.Instance);
                }
            }
        }

        // 填充所有推图信息
        private void FillAllTuituInfos()
        {
            Dictionary<int, AllianceTuituInfo> allTuitus = 
                LJUIDataAllianceTuituData.Instance.AllianceTuituInfos;
            LJAllianceWarInfo allianceWarInfo = null;

            // Takes the first war info whose ChapterId matches the selected chapter; if none
            // matches, AllianceTuituInfos is left unchanged.
            for (int i = 0; i < pdt.AllianceWarInfos.Count; i++)
            {
                if (pdt.AllianceWarInfos[i].ChapterId == LJUIDataAllianceTuituData.Instance.SelChapterId)
                {
                    allianceWarInfo = pdt.AllianceWarInfos[i];
                    break;
                }
            }

            if (allianceWarInfo != null)
            {
                FillServerData(allianceWarInfo);
            }

            isDataOk = true;
        }

        // 填充数据
        private void FillServerData(LJAllianceWarInfo changeWarInfo)
        {
            AllianceTuituInfo tuituInfo = null;

            // Only an entry already present for the chapter is updated; a chapter missing from the
            // dictionary gets no entry.
            if (LJUIDataAllianceTuituData.Instance.AllianceTuituInfos.TryGetValue(changeWarInfo.ChapterId, out tuituInfo))
            {
                tuituInfo.AllianceInfo = changeWarInfo;
                // 当前副本进度、总进度
                float curMissionProgress = 0f;
                long tHp = 0;
                // CurFrag is passed as the round index within the current mission, narrowed to
                // ushort.
                tuituInfo.TotalProcess = CalculateTuituProcess(changeWarInfo.ChapterId, changeWarInfo.CurMissionId,
                    (ushort)changeWarInfo.CurFrag, changeWarInfo.CurFragRemainHp, out curMissionProgress, out tHp);
                tuituInfo.CurRound = changeWarInfo.CurFrag;
                tuituInfo.CurMissionProgress = curMissionProgress;
                tuituInfo.CurMissionId = changeWarInfo.CurMissionId;
                LJMapManager.Instance.RefreshMission();
                tuituInfo.CurMissionTotalHp = tHp;
                // A chapter with no recorded challenge count shows 0.
                if (pdt.ChallengeTimes != null && pdt.ChallengeTimes.ContainsKey(changeWarInfo.ChapterId))
                {
                    tuituInfo.ChallengeTimes = pdt.ChallengeTimes[changeWarInfo.ChapterId];
                }
                else
                {
                    tuituInfo.ChallengeTimes = 0;
                }
            }
        }

        // 计算推图进度
        private float CalculateTuituProcess(int chapterId, int curMissionId, 
            ushort curRound, long curLeftHp, out float curMissionProgress, out long tHp)
        {
            // Walks the chapter's missions in map tab order and each mission's monster groups,
            // summing each group's monster HP into totalHp. Groups not yet fought go into tLeftHp,
            // the current mission's groups go into cmTotalHp, and its groups after the current
            // round go into cmLeftHp. The out values give the current mission's progress and total
            // HP, and the return value is the chapter progress.
            float rate = 0f;
            long totalHp = 0;
            long tLeftHp = 0;
            long cmTotalHp = 0;
            long cmLeftHp = 0;

            // With any of the four configs absent, every sum stays 0 and the returned rate is 0.
            if (mapCfg != null && missionCfg != null && monsterCfg != null && monsterTeamCfg != null)
            {
                LJDtMapTab mapTab = mapCfg.GetTab(chapterId) as LJDtMapTab;
                if (mapTab != null)
                {
                    bool hasPassedMission = false; // 是否经过当前副本
                    bool isPassedRound = false; // 是否经过当前这个关卡
                    List<ushort> missionIds = mapTab.MissionId;
                    for (ushort i = 0; i < missionIds.Count; i++)
                    {
                        // Once set, this flag stays true for the rest of the chapter, so every
                        // mission whose id is numerically greater than the current one counts as
                        // unfought; missions with smaller ids count as cleared.
                        if (curMissionId < missionIds[i])
                        {
                            hasPassedMission = true;
                        }
                        LJDtMissionTab missonTab = missionCfg.GetTab(missionIds[i]) as LJDtMissionTab;
                        if (missonTab != null)
                        {
                            List<ushort> teamIds = missonTab.MonsterGroupID;
                            for (ushort j = 0; j < teamIds.Count; j++)
                            {
                                // Recomputed for each group: it is true only for groups in the
                                // current mission whose index is after curRound.
                                if (curMissionId == missionIds[i] && j > curRound)
                                {
                                    isPassedRound = true;
                                }
                                else
                                {
                                    isPassedRound = false;
                                }
                                LJDtMonsterTeamTab monsterTeamTab = monsterTeamCfg.GetTab(teamIds[j]) as LJDtMonsterTeamTab;
                                if (monsterTeamTab != null)
                                {
                                    long lastTotalHp = totalHp;
                                    #region 算一個副本的總血量
                                    // Slots with id 0 or below are skipped; each other slot adds
                                    // that monster's Health, which is 0 for unknown ids.
                                    if (monsterTeamTab.Monster1 > 0)
                                    {
                                        totalHp += GetMonsterTotalHp(monsterTeamTab.Monster1);
                                    }
                                    if (monsterTeamTab.Monster2 > 0)
                                    {
                                        totalHp += GetMonsterTotalHp(monsterTeamTab.Monster2);
                                    }
                                    if (monsterTeamTab.Monster3 > 0)
                                    {
                                        totalHp += GetMonsterTotalHp(monsterTeamTab.Monster3);
                                    }
                                    if (monsterTeamTab.Monster4 > 0)
                                    {
                                        totalHp += GetMonsterTotalHp(monsterTeamTab.Monster4);
                                    }
                                    if (monsterTeamTab.Monster5 > 0)
                                    {
                                        totalHp += GetMonsterTotalHp(monsterTeamTab.Monster5);
                                    }
                                    long roundHp = totalHp - lastTotalHp;
                                    #endregion
                                    #region 计算最终结果
                                    // For example, with missions 101, 102 and 103 each holding
                                    // three 100 HP groups, current mission 102 and round 1,
                                    // totalHp ends at 900. Mission 103's 300 and round 2 of
                                    // mission 102 (100) go to tLeftHp, giving 400. cmTotalHp is
                                    // 300 and cmLeftHp is 100.
                                    if (isPassedRound || hasPassedMission)
                                    {
                                        tLeftHp += roundHp;
                                    }
                                    if (curMissionId == missionIds[i])
                                    {
                                        cmTotalHp += roundHp;
                                    }
                                    if (isPassedRound)
                                    {
                                        cmLeftHp += roundHp;
                                    }
                                    #endregion
                                }
                            }
                        }
                    }
                }
            }

            // The current round's remaining HP comes from the server value rather than config; in
            // the example, 40 makes tLeftHp 440.
            tLeftHp += curLeftHp;
            // In the example, (900 − 440) / 900 ≈ 0.511; a chapter with no HP at all gives 0.
            rate=(totalHp == 0 ? 0f : (float)(totalHp - tLeftHp) / (float)totalHp);
            // In the example, 1 − (40 + 100) / 300 ≈ 0.533.
            curMissionProgress = 1f - (float)(curLeftHp + cmLeftHp) / (float)cmTotalHp;
            tHp = cmTotalHp;
            return rate;
        }

        /// <summary>
        /// 获取怪物总HP
        /// </summary>
        /// <param name="monsterId">怪物id</param>
        /// <returns>怪物总HP</returns>
        private long GetMonsterTotalHp(int monsterId)
        {
            long totalHp = 0;
            if (monsterCfg != null)
            {
                // Gives 0 when monster config is not loaded or the id has no tab.
                LJDtMonsterTab monsterTab = monsterCfg.GetTab(monsterId) as LJDtMonsterTab;
                if (monsterTab != null)
                {
                    totalHp += (long)monsterTab.Health;
                }
            }
            return totalHp;
        }

        private void OnResetBtnClick()
        {
            int chapterId = LJUIDataAllianceTuituData.Instance.SelChapterId;
            // The indexer needs an entry for the selected chapter in AllianceTuituInfos.
            AllianceTuituInfo tInfo = LJUIDataAllianceTuituData.Instance.AllianceTuituInfos[chapterId];
            // A reset costing more than the player's alliance contribution shows a tip and opens
            // no dialog.
            if (tInfo.ResetCost > alliancePdt.Contribution)
            {
                LJUIUtils.Instance.ShowTipInfo(
                    LJUIUtils.Instance.GetString("E_S3702"));
                return;
            }

            string strContent = LJUIUtils.Instance.GetString("AllianceWarReset");
            string strYes = LJUIUtils.Instance.GetString("Yes");
            string strNo = LJUIUtils.Instance.GetString("No");
            // OnResetOk runs when the dialog closes and reads the chosen button from
            // LJUIDataDialog.
            LJUIUtils.Instance.ShowUIDialogYesNo(strContent, strYes, strNo, OnResetOk);
        }

        private void OnResetOk(object obj)
        {
            if (LJUIDataDialog.Instance.operate == OperateType.Ok)
            {
                // The chapter is read again at confirm time, so the reset goes to whatever chapter
                // is selected then.
                int chapterId = LJUIDataAllianceTuituData.Instance.SelChapterId;
                LJDtAllianceTuitu.OPAllianceTuituReset opR = new LJDtAllianceTuitu.OPAllianceTuituReset();
                opR.ChapterId = chapterId;

                LJGame.Instance.SendMessage(this, MsgTarget.Data,
                    new LJMsgDtOperation(LJDataGlobal.IdDtAllianceTuitu,
                        opR));
            }
        }

        // 推图数据发生变化
        private void OnTuituDataChange(LJData data, List<LJDtOperationParam> changeParams)
        {
            if (data is LJDtAllianceTuitu)
            {
                foreach (LJDtOperationParam p in changeParams)
                {
                    // Only reset notices are acted on; other change params in the list are
                    // ignored.
                    if (p is LJDtAllianceTuitu.OPAllianceTuituResetResNotice)
                    {
                        LJDtAllianceTuitu.OPAllianceTuituResetResNotice opRn =
                            (p as LJDtAllianceTuitu.OPAllianceTuituResetResNotice);
                        // The notice's war info is run through the same fill as the initial load
                        // before the panel is given the data again.
                        FillServerData(opRn.ChangeWarInfo);
                        tuituPanel.SetData(LJUIDataAllianceTuituData.Instance);
                    }
                }
            }
        }

        #endregion

        #region UI

        private void OnDamageListBtnClick()
        {
            LJUIUtils.Instance.ShowPanel((byte)LJUIDefine.PanelId.AllianceTuituDamageList,
                true, true, false);
        }

        private void OnRewardBtnClick()
        {
            LJUIUtils.Instance.ShowPanel((byte)LJUIDefine.PanelId.AllianceRewardList,
                true, true, false);
        }

        private void OnDetailBtnClick()
        {
            // The tips type is set on the shared sign data before the show message is sent, so it
            // is in place when the tips panel is shown as modal and auto-closing.
            LJUIDataSign.Instance.wordsTipsType = WordsTipsType.AllianceRuleTips;
            LJMsgUIShow.MsgArg arg = new LJMsgUIShow.MsgArg();
            arg.IsModel = true;
            arg.IsCloseAuto = true;
            LJGame.Instance.SendMessage(this, MsgTarget.UI,
                    new LJMsgUIShow((byte)LJUIDefine.PanelId.SignWordsTips, arg));
        }

        #endregion
    }
}
