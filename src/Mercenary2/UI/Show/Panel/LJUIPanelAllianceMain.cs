/*
 * Shows an alliance screen: flag, name, id, member count, notice, contribution figures and one
 * scroll row per member, with buttons to manage, quit, worship or open a member. Show sends three
 * data queries and registers change handlers on data sources 0xc3 and 0xb8; replies arrive in
 * OnDataQuery and later changes in OnDataChange. Both store the alliance, player and configuration
 * objects they receive, and FillData redraws everything once all three are present, whatever order
 * they came in. Button clicks send operations back through LJGame, whose results come back as
 * change params. Destroy undoes the registrations made in Show.
 */
namespace Cymevel.Mercenary2.UI.Show.Panel
{
    using Cymevel.Mercenary2.Data;
    using Cymevel.Mercenary2.Message;
    using Cymevel.Mercenary2.UI.Data;
    using Cymevel.Mercenary2.UI.Show.Panel;
    using Cymevel.Mercenary2.UI.Show.Widget;
    using Cymevel.Mercenary2.UI.Utils;
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    public class LJUIPanelAllianceMain : LJUIPanel
    {
        private const string ItemName = "Item1";
        private LJUIImage _imgAllianceFlag;
        private LJUILabel _labelAllianceName;
        private LJUILabel _labelAllianceId;
        private LJUILabel _labelAllianceMemNum;
        private LJUILabel _labelAllianceNotice;
        private LJUILabel _labelWorshipNum;
        private LJUIButton _btnClose;
        private LJUIButton _btnManager;
        private LJUIButton _btnAllianceMission;
        private LJUIButton _btnAllianceGold;
        private LJUIButton _btnAllianceFight;
        private LJUIButton _btnQuit;
        /// <summary>
        /// Row wrappers in the same order as AllianceData.CharAlliacneInfos; buttons carry the list
        /// index as userData, so the two must stay aligned or a click resolves to the wrong member.
        /// </summary>
        private List<MemberWrapper> _members = new List<MemberWrapper>();
        private LJUIScrollist _scrollMember;
        private LJUILabel _allianceContribution;
        private LJUILabel _curContribution;
        private LJUIImage _imgRedWipe;
        /// <summary>
        /// Container of the panel's content; IntialValues hides it and FillData shows it, so
        /// nothing is visible until the first complete fill.
        /// </summary>
        private GameObject _go;
        /// <summary>
        /// These three objects are filled in by OnDataQuery or OnDataChange; FillData is reached
        /// only when none of them is null.
        /// </summary>
        private Cymevel.Mercenary2.Data.LJDtAlliance _dtAlliance;
        private Cymevel.Mercenary2.Data.LJDtPlayerMe playerMe;
        private Cymevel.Mercenary2.Data.LJDtAllianceMasterCfg _allianceCfg;

        public LJUIPanelAllianceMain(int id) : base(id)
        {
        }

        /// <summary>
        /// Tears down what Show and FillData set up: the red-mark callback, both change handlers,
        /// the two images and every row wrapper.
        /// </summary>
        public override void Destroy()
        {
            // Until isScaleDone is set, this call only sets delayDestroy and returns; nothing is
            // unregistered or released on that call.
            if (!this.isScaleDone)
            {
                this.delayDestroy = true;
            }
            else
            {
                LJUIDataAlliance.Instance.CheckMainShowRedWipeEvent = null;
                // The handler passed here is a new delegate instance, but delegates compare equal
                // by target and method, so it matches the one added in Show.
                LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtDelChangeHandler(0xc3, new DataChangeHandler(this.OnDataChange)));
                LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtDelChangeHandler(0xb8, new DataChangeHandler(this.OnDataChange)));
                if (this._imgAllianceFlag != null)
                {
                    this._imgAllianceFlag.Destroy();
                    this._imgAllianceFlag = null;
                }
                if (this._imgRedWipe != null)
                {
                    this._imgRedWipe.Destroy();
                    this._imgRedWipe = null;
                }
                this._labelAllianceName = null;
                this._labelAllianceId = null;
                this._labelAllianceMemNum = null;
                this._labelAllianceNotice = null;
                this._labelWorshipNum = null;
                this._btnClose = null;
                this._btnManager = null;
                this._btnQuit = null;
                this._scrollMember = null;
                this._go = null;
                this._dtAlliance = null;
                this._curContribution = null;
                this._allianceContribution = null;
                // Each wrapper's Release destroys its two images before the list is dropped;
                // afterwards _members is null and FillData must not run again on this instance.
                if (this._members != null)
                {
                    for (int i = 0; i < this._members.Count; i++)
                    {
                        this._members[i].Release();
                        this._members[i] = null;
                    }
                    this._members.Clear();
                    this._members = null;
                }
                base.Destroy();
            }
        }

        /// <summary>
        /// Redraws the whole panel from _dtAlliance, playerMe and _allianceCfg, which callers must
        /// have checked are non-null. Rows are rebuilt from scratch on each call, so every data
        /// change costs a full rebuild of the member list.
        /// </summary>
        private void FillData()
        {
            if (!this._go.activeSelf)
            {
                UIUtils.SetActive(this._go, true);
            }
            // Clearing the scroll items and the wrapper list together keeps index i in both
            // pointing at the same row.
            this._scrollMember.ClearItem();
            this._members.Clear();
            // Default button state, which the two vocation checks below then adjust.
            this._btnManager.Visible = false;
            this._btnQuit.Visible = true;
            this._imgAllianceFlag.SetIcon(this._dtAlliance.AllianceData.LogoId);
            this._labelAllianceName.SetText(this._dtAlliance.AllianceData.Name, 0);
            this._labelAllianceId.SetText(this._dtAlliance.AllianceData.Alliance.ToString(), 0);
            // Member count over the configured maximum; with 12 entries and a MaxNumber of 30 the
            // label reads "12/30".
            string text = $"{this._dtAlliance.AllianceData.CharAlliacneInfos.Count}/{LJUIUtils.Instance.GetAllianceMasterTab().MaxNumber}";
            this._labelAllianceMemNum.SetText(text, 0);
            this._labelAllianceNotice.SetTextByKeyWord(this._dtAlliance.AllianceData.Notice, string.Empty, string.Empty);
            this._labelWorshipNum.Visible = false;
            // Only tab 0 of the configuration is read; its ContributionDailyLimit is the
            // right-hand number of the contribution text.
            Cymevel.Mercenary2.Data.LJDtAllianceMasterTab tab = this._allianceCfg.GetTab(0) as Cymevel.Mercenary2.Data.LJDtAllianceMasterTab;
            // Player contribution followed by today's amount and the daily limit; with 500, 20 and
            // 100 this prints "500(20/100)".
            this._curContribution.SetText(string.Format("{0}({1}/{2})", this._dtAlliance.PlayerContribution.ToString(), this.playerMe.DayContribution, tab.ContributionDailyLimit), 0);
            this._allianceContribution.SetText(this._dtAlliance.Contribution.ToString(), 0);
            // Saved so that OnClickBtnMember compares against the vocation the panel last drew
            // with.
            LJUIDataAlliance.Instance.currentAllianceType = this._dtAlliance.GetMyVocation();
            // Outcome by vocation: Chairman sees Manager but not Quit, Presbyter sees both, and
            // any other vocation keeps the default of Quit only.
            if (this._dtAlliance.GetMyVocation() == Cymevel.MercenarySoldier2.Protocols.LJAllianceJobType.Chairman)
            {
                this._btnManager.Visible = true;
                this._btnQuit.Visible = false;
            }
            if (this._dtAlliance.GetMyVocation() == Cymevel.MercenarySoldier2.Protocols.LJAllianceJobType.Presbyter)
            {
                this._btnManager.Visible = true;
            }
            int count = this._dtAlliance.AllianceData.CharAlliacneInfos.Count;
            if (count > 0)
            {
                // CreateItems names each row by appending its index to "Item1", which the loop
                // below rebuilds to look the row up: index 0 gives "Item10" and index 3 gives
                // "Item13".
                this._scrollMember.CreateItems(count, "Item1");
                for (int i = 0; i < count; i++)
                {
                    string str = "Item1" + i;
                    MemberWrapper item = new MemberWrapper();
                    item.Go = FindChild(str, this.cachedTransform, false).gameObject;
                    item.ImgPhoto = this._scrollMember.FindWidget<LJUIImage>(str, "LJUIImageEquipIcon");
                    item.ImgSide = this._scrollMember.FindWidget<LJUIImage>(str, "LJUIImageEquipSide");
                    item.LabelLevel = this._scrollMember.FindWidget<LJUILabel>(str, "LJUILabelLevel");
                    item.LabelName = this._scrollMember.FindWidget<LJUILabel>(str, "LJUILabelArmyName");
                    item.LabelVocation = this._scrollMember.FindWidget<LJUILabel>(str, "LJUILabelLimit");
                    item.BtnWorship = this._scrollMember.FindWidget<LJUIButton>(str, "LJUIButtonWarship");
                    // The index is stored as a string and turned back into an int by the click
                    // handlers to find the wrapper.
                    item.BtnWorship.userData = i.ToString();
                    item.BtnWorship.AddMsgHandler(new LJUIEventWidget.MessageListener(this.OnClickBtnWorship));
                    this._members.Add(item);
                    LJUIButton button = this._scrollMember.FindWidget<LJUIButton>(str, "LJUIButtonAlliance");
                    button.userData = i.ToString();
                    button.AddMsgHandler(new LJUIEventWidget.MessageListener(this.OnClickBtnMember));
                }
                // Rows are filled in a second pass, after every wrapper exists, using the alliance
                // entry at the same index.
                for (int j = 0; j < count; j++)
                {
                    Cymevel.MercenarySoldier2.Protocols.LJCharAlliacneInfo info = this._dtAlliance.AllianceData.CharAlliacneInfos[j];
                    this._members[j].FillData(info.CharId, info.LogoId, info.VipRank, info.Level, info.Name, info.JobType);
                }
            }
        }

        /// <summary>
        /// Looks up every widget by its name in the panel hierarchy and attaches the click
        /// handlers. The content container and the red mark start hidden; FillData and ShowRedWipe
        /// reveal them later.
        /// </summary>
        public override void IntialValues()
        {
            this._imgAllianceFlag = base.FindWidget<LJUIImage>("LJUIImageEquipIcon", (UnityEngine.Transform)null, true);
            this._labelAllianceName = base.FindWidget<LJUILabel>("LJUILabelAllianceName", (UnityEngine.Transform)null, true);
            this._labelAllianceId = base.FindWidget<LJUILabel>("LJUILabelAllianceIdValue", (UnityEngine.Transform)null, true);
            this._labelAllianceMemNum = base.FindWidget<LJUILabel>("LJUILabelAllianceNumValue", (UnityEngine.Transform)null, true);
            this._labelAllianceNotice = base.FindWidget<LJUILabel>("LJUILabelAllianceDecInfo", (UnityEngine.Transform)null, true);
            this._labelWorshipNum = base.FindWidget<LJUILabel>("LJUILabelWorshipValue", (UnityEngine.Transform)null, true);
            this._btnClose = base.FindWidget<LJUIButton>("LJUIButtonClose", (UnityEngine.Transform)null, true);
            this._btnManager = base.FindWidget<LJUIButton>("LJUIButtonControl", (UnityEngine.Transform)null, true);
            this._btnAllianceMission = base.FindWidget<LJUIButton>("LJUIButtonControl3", (UnityEngine.Transform)null, true);
            this._btnAllianceGold = base.FindWidget<LJUIButton>("LJUIButtonControl2", (UnityEngine.Transform)null, true);
            this._btnAllianceFight = base.FindWidget<LJUIButton>("LJUIButtonControl1", (UnityEngine.Transform)null, true);
            this._btnQuit = base.FindWidget<LJUIButton>("4LJUIButtonExit", (UnityEngine.Transform)null, true);
            this._scrollMember = base.FindWidget<LJUIScrollist>("ScrollPanel", (UnityEngine.Transform)null, true);
            this._curContribution = base.FindWidget<LJUILabel>("LJUILabeDevoteNum1", (UnityEngine.Transform)null, true);
            this._allianceContribution = base.FindWidget<LJUILabel>("LJUILabeDevoteNum", (UnityEngine.Transform)null, true);
            this._go = FindChild("LJUIActive", base.cachedTransform, false).gameObject;
            UIUtils.SetActive(this._go, false);
            this._imgRedWipe = base.FindWidget<LJUIImage>("LJUIImageNotice3", (UnityEngine.Transform)null, true);
            this._imgRedWipe.SetVisible(false);
            this._btnClose.AddMsgHandler(new LJUIEventWidget.MessageListener(this.OnClickBtnClose));
            this._btnManager.AddMsgHandler(new LJUIEventWidget.MessageListener(this.OnClickBtnManager));
            this._btnQuit.AddMsgHandler(new LJUIEventWidget.MessageListener(this.OnClickBtnQuit));
            this._btnAllianceMission.AddMsgHandler(new LJUIEventWidget.MessageListener(this.OnClickAllianceMission));
            this._btnAllianceGold.AddMsgHandler(new LJUIEventWidget.MessageListener(this.OnClickAllianceGold));
            this._btnAllianceFight.AddMsgHandler(new LJUIEventWidget.MessageListener(this.OnClickAllianceFight));
        }

        /// <summary>
        /// This button and the two below show the same info code 0x83 and do nothing else.
        /// </summary>
        private void OnClickAllianceFight(object obj)
        {
            LJUIUtils.Instance.ShowUIErrorInfo(0x83, string.Empty);
        }

        private void OnClickAllianceGold(object obj)
        {
            LJUIUtils.Instance.ShowUIErrorInfo(0x83, string.Empty);
        }

        private void OnClickAllianceMission(object obj)
        {
            LJUIUtils.Instance.ShowUIErrorInfo(0x83, string.Empty);
        }

        /// <summary>
        /// Clears the shared IsAllianceTuituFight flag before hiding panel 0x59.
        /// </summary>
        private void OnClickBtnClose(object obj)
        {
            LJUIDataAllianceTuituData.Instance.IsAllianceTuituFight = false;
            LJUIUtils.Instance.HidePanel(0x59);
        }

        private void OnClickBtnManager(object obj)
        {
            LJUIUtils.Instance.ShowPanel(90, true, true, false);
        }

        /// <summary>
        /// Records the clicked member in LJUIDataAlliance, then opens panel 0x5f only if every
        /// check passes.
        /// </summary>
        private void OnClickBtnMember(object obj)
        {
            LJUIButton button = obj as LJUIButton;
            int index = Convert.ToInt32(button.userData);
            LJUIDataAlliance.Instance.CurSelectMember = this._members[index];
            // The checks, in order, are: the viewer is not a Leaguer, the member is not the
            // viewer, the member is not the Chairman, and not both viewer and member are
            // Presbyters. A Presbyter clicking a Leaguer opens the panel; a Presbyter clicking
            // another Presbyter does not.
            if (this._dtAlliance.GetMyVocation() != Cymevel.MercenarySoldier2.Protocols.LJAllianceJobType.Leaguer)
            {
                if (LJPlayerSetting.Instance.GetCharId() != LJUIDataAlliance.Instance.CurSelectMember.CharId)
                {
                    if (LJUIDataAlliance.Instance.CurSelectMember.Vocation != Cymevel.MercenarySoldier2.Protocols.LJAllianceJobType.Chairman)
                    {
                        if ((LJUIDataAlliance.Instance.currentAllianceType != Cymevel.MercenarySoldier2.Protocols.LJAllianceJobType.Presbyter) || (LJUIDataAlliance.Instance.CurSelectMember.Vocation != Cymevel.MercenarySoldier2.Protocols.LJAllianceJobType.Presbyter))
                        {
                            LJUIUtils.Instance.ShowPanel(0x5f, true, true, false);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Worships the member of the row, free.
        /// </summary>
        private void OnClickBtnWorship(object obj)
        {
            LJUIButton button = obj as LJUIButton;
            Cymevel.Mercenary2.Data.LJDtAlliance.OPAllianceWorship worship = new Cymevel.Mercenary2.Data.LJDtAlliance.OPAllianceWorship();
            // The row index from userData selects the wrapper whose CharId is sent as the worship
            // target.
            worship.WorshipId = this._members[Convert.ToInt32(button.userData)].CharId;
            worship.WorshipType = Cymevel.MercenarySoldier2.Protocols.LJAllianceWorshipType.Free;
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOperation(0xc3, new Cymevel.Mercenary2.Data.LJDtOperationParam[] { worship }));
        }

        /// <summary>
        /// Asks for confirmation first; the quit operation is sent only when the dialog reports
        /// OperateType.Ok, and its result comes back to OnDataChange as OPAllianceQuitRes.
        /// </summary>
        private void OnClickBtnQuit(object obj)
        {
            string mCancel = LJUIUtils.Instance.GetString("Yes");
            string left = LJUIUtils.Instance.GetString("No");
            string info = LJUIUtils.Instance.GetString("QuitAllianceOk");
            LJUIUtils.Instance.ShowUIDialog(info, mCancel, left, DialogStyle.OK_CLOSE, delegate (object obje) {
                if (LJUIDataDialog.Instance.operate == OperateType.Ok)
                {
                    Cymevel.Mercenary2.Data.LJDtAlliance.OPAllianceQuit quit = new Cymevel.Mercenary2.Data.LJDtAlliance.OPAllianceQuit();
                    LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOperation(0xc3, new Cymevel.Mercenary2.Data.LJDtOperationParam[] { quit }));
                }
            }, false);
        }

        /// <summary>
        /// Reacts to changes on the two sources registered in Show. Player data is just stored;
        /// alliance change params are handled one by one, and most of them trigger a fresh query
        /// whose reply goes through OnDataQuery. Unless a disband or quit result returned early,
        /// the panel is refilled at the end once all three data objects are present.
        /// </summary>
        private void OnDataChange(Cymevel.Mercenary2.Data.LJData data, List<Cymevel.Mercenary2.Data.LJDtOperationParam> changeParams)
        {
            // A null cachedTransform means the panel's view is gone, so the change is ignored.
            if (!(this.cachedTransform == null))
            {
                if (data is Cymevel.Mercenary2.Data.LJDtPlayerMe)
                {
                    this.playerMe = data as Cymevel.Mercenary2.Data.LJDtPlayerMe;
                }
                if (data is Cymevel.Mercenary2.Data.LJDtAlliance)
                {
                    for (int i = 0; i < changeParams.Count; i++)
                    {
                        Cymevel.Mercenary2.Data.LJDtOperationParam param = changeParams[i];
                        // Any of these six results shows an info message for its kind and then
                        // re-queries the alliance, so the rows are redrawn from the new state.
                        if (((param is Cymevel.Mercenary2.Data.LJDtAlliance.OPAllianceProcessJoinRes) || (param is Cymevel.Mercenary2.Data.LJDtAlliance.OPAllianceSettingRes)) || ((param is Cymevel.Mercenary2.Data.LJDtAlliance.OPAllianceSetNoticeRes) || (param is Cymevel.Mercenary2.Data.LJDtAlliance.OPAllianceKickRes)) || ((param is Cymevel.Mercenary2.Data.LJDtAlliance.OPAllianceHandOverRes) || (param is Cymevel.Mercenary2.Data.LJDtAlliance.OPAlliancePresbyterRes)))
                        {
                            if (param is Cymevel.Mercenary2.Data.LJDtAlliance.OPAllianceSettingRes)
                            {
                                LJUIUtils.Instance.ShowUIErrorInfo(0x3b, string.Empty);
                            }
                            if (param is Cymevel.Mercenary2.Data.LJDtAlliance.OPAllianceSetNoticeRes)
                            {
                                LJUIUtils.Instance.ShowUIErrorInfo(0x3a, string.Empty);
                            }
                            if (param is Cymevel.Mercenary2.Data.LJDtAlliance.OPAllianceHandOverRes)
                            {
                                // Kick and presbyter results both show code 0x3d.
                                LJUIUtils.Instance.ShowUIErrorInfo(60, string.Empty);
                            }
                            if (param is Cymevel.Mercenary2.Data.LJDtAlliance.OPAlliancePresbyterRes)
                            {
                                LJUIUtils.Instance.ShowUIErrorInfo(0x3d, string.Empty);
                            }
                            if (param is Cymevel.Mercenary2.Data.LJDtAlliance.OPAllianceKickRes)
                            {
                                LJUIUtils.Instance.ShowUIErrorInfo(0x3d, string.Empty);
                            }
                            if (param is Cymevel.Mercenary2.Data.LJDtAlliance.OPAllianceProcessJoinRes)
                            {
                                Cymevel.Mercenary2.Data.LJDtAlliance.OPAllianceProcessJoinRes res = param as Cymevel.Mercenary2.Data.LJDtAlliance.OPAllianceProcessJoinRes;
                                // The message appears when the request was accepted, or when it
                                // was refused while the alliance is not full. A refusal of a full
                                // alliance shows nothing, but it still falls through to the query
                                // below.
                                if (((res.Res.RequestType == Cymevel.MercenarySoldier2.Protocols.LJRequestType.Refuse) && !this._dtAlliance.CheckMemberIsFull()) || (res.Res.RequestType == Cymevel.MercenarySoldier2.Protocols.LJRequestType.OK))
                                {
                                    LJUIUtils.Instance.ShowUIErrorInfo(0x3d, string.Empty);
                                }
                            }
                            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(0xc3, new DataQueryHandler(this.OnDataQuery), new Cymevel.Mercenary2.Data.LJDtQueryParam[] { new Cymevel.Mercenary2.Data.LJDtAlliance.QPAllianceAfter() }));
                        }
                        // An accepted join gets a second alliance query, this one with Refresh
                        // set, on top of the one sent just above.
                        if (param is Cymevel.Mercenary2.Data.LJDtAlliance.OPAllianceProcessJoinRes)
                        {
                            Cymevel.Mercenary2.Data.LJDtAlliance.OPAllianceProcessJoinRes res2 = param as Cymevel.Mercenary2.Data.LJDtAlliance.OPAllianceProcessJoinRes;
                            if (res2.Res.RequestType == Cymevel.MercenarySoldier2.Protocols.LJRequestType.OK)
                            {
                                Cymevel.Mercenary2.Data.LJDtAlliance.QPAllianceAfter param2 = new Cymevel.Mercenary2.Data.LJDtAlliance.QPAllianceAfter();
                                param2.Refresh = true;
                                LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(0xc3, new DataQueryHandler(this.OnDataQuery), new Cymevel.Mercenary2.Data.LJDtQueryParam[] { param2 }));
                            }
                        }
                        // Disband and quit both hide this panel and panel 90 and return at once.
                        // The remaining change params are skipped, and the panel holds no alliance
                        // (so no later change refills it) until the next alliance snapshot.
                        if (param is Cymevel.Mercenary2.Data.LJDtAlliance.OPAllianceDisbandRes)
                        {
                            // Player base data is refreshed with no reply handler; any update
                            // comes back through OnDataChange because of the 0xb8 handler added in
                            // Show.
                            Cymevel.Mercenary2.Data.LJDtPlayer.QPBase base2 = new Cymevel.Mercenary2.Data.LJDtPlayer.QPBase();
                            base2.Refresh = true;
                            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(0xb8, null, new Cymevel.Mercenary2.Data.LJDtQueryParam[] { base2 }));
                            string mCancel = LJUIUtils.Instance.GetString("Yes");
                            string info = LJUIUtils.Instance.GetString("SorryAllianceDown");
                            LJUIUtils.Instance.ShowUIDialog(info, mCancel, string.Empty, DialogStyle.OK, null, false);
                            LJUIUtils.Instance.HidePanel(0x59);
                            LJUIUtils.Instance.HidePanel(90);
                            this._dtAlliance = null;
                            return;
                        }
                        else if (param is Cymevel.Mercenary2.Data.LJDtAlliance.OPAllianceQuitRes)
                        {
                            string str4 = LJUIUtils.Instance.GetString("Yes");
                            string str5 = LJUIUtils.Instance.GetString("NinQuitAllianceOk");
                            LJUIUtils.Instance.ShowUIDialog(str5, str4, string.Empty, DialogStyle.OK, null, false);
                            LJUIUtils.Instance.HidePanel(0x59);
                            LJUIUtils.Instance.HidePanel(90);
                            Cymevel.Mercenary2.Data.LJDtPlayer.QPBase base3 = new Cymevel.Mercenary2.Data.LJDtPlayer.QPBase();
                            base3.Refresh = true;
                            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(0xb8, null, new Cymevel.Mercenary2.Data.LJDtQueryParam[] { base3 }));
                            this._dtAlliance = null;
                            return;
                        }
                        else if (param is Cymevel.Mercenary2.Data.LJDtAlliance.OPAllianceAfterRes)
                        {
                            this._dtAlliance = data as Cymevel.Mercenary2.Data.LJDtAlliance;
                        }
                        // Sets the shared red-mark flag from whether any join requests are
                        // pending, then shows or hides the mark; a null list counts as empty.
                        if (param is Cymevel.Mercenary2.Data.LJDtAlliance.OPAllianceGetRequestListRes)
                        {
                            Cymevel.Mercenary2.Data.LJDtAlliance.OPAllianceGetRequestListRes res3 = param as Cymevel.Mercenary2.Data.LJDtAlliance.OPAllianceGetRequestListRes;
                            if ((res3.Res.RequestInfos != null) && (res3.Res.RequestInfos.Count > 0))
                            {
                                LJUIDataAlliance.Instance.ShowRedApplyWipe = true;
                            }
                            else
                            {
                                LJUIDataAlliance.Instance.ShowRedApplyWipe = false;
                            }
                            this.ShowRedWipe();
                        }
                    }
                }
                // Runs after every non-ignored change, including player-only changes, so any
                // change redraws the panel once all three objects are loaded.
                if (((this._dtAlliance != null) && (this.playerMe != null)) && (this._allianceCfg != null))
                {
                    this.FillData();
                }
            }
        }

        /// <summary>
        /// Receives replies to the queries sent by Show and OnDataChange, stores whichever object
        /// arrived, and fills the panel once all three are present.
        /// </summary>
        private void OnDataQuery(Cymevel.Mercenary2.Data.LJData data)
        {
            if (!(this.cachedTransform == null))
            {
                if (data is Cymevel.Mercenary2.Data.LJDtAlliance)
                {
                    // Each alliance reply also requests the join request list; its result arrives
                    // in OnDataChange as OPAllianceGetRequestListRes and drives the red mark.
                    this._dtAlliance = data as Cymevel.Mercenary2.Data.LJDtAlliance;
                    LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOperation(0xc3, new Cymevel.Mercenary2.Data.LJDtOperationParam[] { new Cymevel.Mercenary2.Data.LJDtAlliance.OPAllianceGetRequestList() }));
                }
                if (data is Cymevel.Mercenary2.Data.LJDtPlayerMe)
                {
                    this.playerMe = data as Cymevel.Mercenary2.Data.LJDtPlayerMe;
                }
                if (data is Cymevel.Mercenary2.Data.LJDtAllianceMasterCfg)
                {
                    this._allianceCfg = data as Cymevel.Mercenary2.Data.LJDtAllianceMasterCfg;
                }
                if (((this._dtAlliance != null) && (this.playerMe != null)) && (this._allianceCfg != null))
                {
                    this.FillData();
                }
            }
        }

        /// <summary>
        /// Called directly and through CheckMainShowRedWipeEvent, so code outside this panel can
        /// update the mark from the shared flag.
        /// </summary>
        private void ShowRedWipe()
        {
            this._imgRedWipe.SetVisible(LJUIDataAlliance.Instance.ShowRedApplyWipe);
        }

        /// <summary>
        /// If the base panel refuses to show, nothing is registered or queried. Otherwise three
        /// queries go out and change handlers are added for 0xc3 and 0xb8; Destroy removes both
        /// handlers and clears the callback set here.
        /// </summary>
        public override bool Show(LJMsgUIShow.MsgArg arg)
        {
            if (!base.Show(arg))
            {
                return false;
            }
            LJUIDataAlliance.Instance.CheckMainShowRedWipeEvent = new Action(this.ShowRedWipe);
            LJUIDataAlliance.Instance.GetIcons();
            Cymevel.Mercenary2.Data.LJDtAlliance.QPAllianceAfter after = new Cymevel.Mercenary2.Data.LJDtAlliance.QPAllianceAfter();
            after.Refresh = true;
            // The QPAll query on source 43 and the QPBase query below reach OnDataQuery, which
            // stores the configuration and player objects that FillData also needs.
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(43, new DataQueryHandler(this.OnDataQuery), new Cymevel.Mercenary2.Data.LJDtQueryParam[] { new Cymevel.Mercenary2.Data.LJData.QPAll() }));
            // The alliance query carries Refresh set to true, unlike the query OnDataChange sends
            // after a membership result.
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(0xc3, new DataQueryHandler(this.OnDataQuery), new Cymevel.Mercenary2.Data.LJDtQueryParam[] { after }));
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtAddChangeHandler(0xc3, new DataChangeHandler(this.OnDataChange)));
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(0xb8, new DataQueryHandler(this.OnDataQuery), new Cymevel.Mercenary2.Data.LJDtQueryParam[] { new Cymevel.Mercenary2.Data.LJDtPlayer.QPBase() }));
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtAddChangeHandler(0xb8, new DataChangeHandler(this.OnDataChange)));
            return true;
        }

        /// <summary>
        /// Binds one scroll row's widgets to the member data it currently shows; OnClickBtnMember
        /// hands the wrapper itself to LJUIDataAlliance as the selected member.
        /// </summary>
        public class MemberWrapper
        {
            public string CharId;
            public int PhotoId;
            public int Level;
            public string Name;
            public Cymevel.MercenarySoldier2.Protocols.LJAllianceJobType Vocation;
            public Cymevel.MercenarySoldier2.Protocols.LJVipRankEnum Vip;
            public GameObject Go;
            public LJUIImage ImgPhoto;
            public LJUIImage ImgSide;
            public LJUILabel LabelLevel;
            public LJUILabel LabelName;
            public LJUILabel LabelVocation;
            public LJUIButton BtnWorship;

            public void ClearData()
            {
                UIUtils.SetActive(this.Go, false);
            }

            /// <summary>
            /// Stores the member fields read by the click handlers, makes the row visible and draws
            /// it.
            /// </summary>
            public void FillData(string charId, int photoId, Cymevel.MercenarySoldier2.Protocols.LJVipRankEnum vip, int level, string name, Cymevel.MercenarySoldier2.Protocols.LJAllianceJobType vocation)
            {
                this.CharId = charId;
                this.PhotoId = photoId;
                this.Level = level;
                this.Name = name;
                this.Vocation = vocation;
                this.Vip = vip;
                UIUtils.SetActive(this.Go, true);
                this.ImgPhoto.SetIcon(photoId);
                // Any VIP rank other than None gets the VIP frame; everyone else gets the plain
                // quality frame.
                if (vip != Cymevel.MercenarySoldier2.Protocols.LJVipRankEnum.None)
                {
                    this.ImgSide.SetSpriteByName("UINewIconVipSide");
                }
                else
                {
                    this.ImgSide.SetSpriteByName("UINewIconHeroQuality1");
                }
                this.LabelLevel.SetText(level.ToString(), 0);
                this.LabelName.SetText(name, 0);
                // Each vocation sets the label from a text key, and None gives an empty label; a
                // vocation outside these four leaves the previous text.
                if (vocation == Cymevel.MercenarySoldier2.Protocols.LJAllianceJobType.None)
                {
                    this.LabelVocation.SetText(string.Empty, 0);
                }
                if (vocation == Cymevel.MercenarySoldier2.Protocols.LJAllianceJobType.Chairman)
                {
                    this.LabelVocation.SetTextByKeyWord("Chairman", string.Empty, string.Empty);
                }
                if (vocation == Cymevel.MercenarySoldier2.Protocols.LJAllianceJobType.Leaguer)
                {
                    this.LabelVocation.SetTextByKeyWord("Member", string.Empty, string.Empty);
                }
                if (vocation == Cymevel.MercenarySoldier2.Protocols.LJAllianceJobType.Presbyter)
                {
                    this.LabelVocation.SetTextByKeyWord("OldMan", string.Empty, string.Empty);
                }
            }

            /// <summary>
            /// Destroys the two images and drops the other references; the row GameObject itself is
            /// only un-referenced, not destroyed.
            /// </summary>
            public void Release()
            {
                this.Go = null;
                if (this.ImgPhoto != null)
                {
                    this.ImgPhoto.Destroy();
                    this.ImgPhoto = null;
                }
                if (this.ImgSide != null)
                {
                    this.ImgSide.Destroy();
                    this.ImgSide = null;
                }
                this.LabelLevel = null;
                this.LabelName = null;
                this.LabelVocation = null;
                this.BtnWorship = null;
            }
        }
    }
}
