/*
 * Lists pending alliance join requests under a members-count label and lets the user agree to or
 * refuse each one. IntialValues finds the widgets and registers OnDataChange under id 0xc3.
 * OnPanelShow sends a query, answered in OnDataQuery, which fills the count label, and then
 * requests the request list. That list arrives in OnDataChange, which stores it and rebuilds the
 * rows. Each row's button opens a dialog that sends a join decision; its response removes the
 * request and rebuilds the rows again.
 */
namespace Cymevel.Mercenary2.UI.Show.Panel
{
    using Cymevel.Mercenary2.Data;
    using Cymevel.Mercenary2.Message;
    using Cymevel.Mercenary2.UI.Data;
    using Cymevel.Mercenary2.UI.Show.Widget;
    using Cymevel.Mercenary2.UI.Utils;
    using Cymevel.MercenarySoldier2.Protocols;
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    public class LJUIPanelAllianceApply : LJUIPanel
    {
        private LJUILabel _labelMemNum;
        /// <summary>
        /// One wrapper per row, at the same index as its request entry and as the index stored in
        /// the row button's userData.
        /// </summary>
        private List<MemberWrapper> _members = new List<MemberWrapper>();
        private LJUIScrollist _scrollMember;
        private const string ItemName = "Item1";
        private const string ScrollTabName = "ScrollPanel";
        private LJDtAlliance _dtAlliance;
        /// <summary>
        /// Holds the list taken from the request-list response; KillMember removes entries from
        /// this same list object.
        /// </summary>
        private List<LJRequestInfo> _requestInfos;

        public LJUIPanelAllianceApply(int id) : base(id)
        {
        }

        /// <summary>
        /// Cleanup runs only after scaling has finished; before that, this method only sets
        /// delayDestroy. The change handler is removed with the same id it was added under in
        /// IntialValues.
        /// </summary>
        public override void Destroy()
        {
            LJGame instance;
            if (base.isScaleDone)
            {
                instance = LJGame.Instance;
                instance.SendMessage(this, MsgTarget.Data, new LJMsgDtDelChangeHandler(0xc3, new DataChangeHandler(this.OnDataChange)));
                this._labelMemNum = null;
                this._scrollMember = null;
                this._dtAlliance = null;
                if (this._members != null)
                {
                    // Each wrapper destroys its image widgets before its slot is nulled.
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
            else
            {
                base.delayDestroy = true;
            }
        }

        private void FillData()
        {
            // Counts current members against the master table's MaxNumber; for example, 12 members
            // and a maximum of 30 give "12/30". This needs _dtAlliance, which OnDataQuery sets.
            string text = string.Format("{0}/{1}", this._dtAlliance.AllianceData.CharAlliacneInfos.Count, LJUIUtils.Instance.GetAllianceMasterTab().MaxNumber);
            this._labelMemNum.SetText(text, 0);
        }

        private void FillMember()
        {
            // Existing rows and wrappers are cleared first, so a rebuild leaves no stale rows.
            this._scrollMember.ClearItem();
            this._members.Clear();
            // With a null list, nothing further happens, not even the layout refresh. With an
            // empty list, the cleared scroll list is still laid out again.
            if (this._requestInfos != null)
            {
                int count = this._requestInfos.Count;
                if (count > 0)
                {
                    this._scrollMember.CreateItems(count, "Item1");
                    for (int i = 0; i < count; i++)
                    {
                        // Row names are "Item1" followed by the index, so index 0 gives "Item10"
                        // and index 12 gives "Item112". These must match the names CreateItems
                        // produced.
                        string itemName = "Item1" + i;
                        MemberWrapper item = new MemberWrapper {
                            Go = base.FindChild(itemName, base.cachedTransform, false).gameObject,
                            ImgPhoto = this._scrollMember.FindWidget<LJUIImage>(itemName, "LJUIImageApplicatIcon"),
                            ImgSide = this._scrollMember.FindWidget<LJUIImage>(itemName, "LJUIImageApplicatSide"),
                            LabelLevel = this._scrollMember.FindWidget<LJUILabel>(itemName, "LJUILabelLevel"),
                            LabelName = this._scrollMember.FindWidget<LJUILabel>(itemName, "LJUILabelApplicatName"),
                            LabelFightPower = this._scrollMember.FindWidget<LJUILabel>(itemName, "LJUILabelPowerValue")
                        };
                        this._members.Add(item);
                        // The button stores its row index as a string, which OnClickMemBtn
                        // converts back to pick the wrapper.
                        LJUIButton local1 = this._scrollMember.FindWidget<LJUIButton>(itemName, "LJUIButtonAlliance");
                        local1.userData = i.ToString();
                        local1.AddMsgHandler(new LJUIEventWidget.MessageListener(this.OnClickMemBtn));
                    }
                    // Filling starts only after every wrapper exists; each row shows the request
                    // at the same index.
                    for (int j = 0; j < count; j++)
                    {
                        LJRequestInfo info = this._requestInfos[j];
                        this._members[j].FillData(info.CharId, info.LogoId, info.VipRank, info.Level, info.Name, info.FightValue);
                    }
                }
                // The layout refresh and table reset run after filling, so positions reflect the
                // new row count.
                this._scrollMember.RefreshLayout();
                base.ResetNGUITable("ScrollPanel");
            }
        }

        public override void IntialValues()
        {
            this._labelMemNum = base.FindWidget<LJUILabel>("LJUILabelMemberValue", (UnityEngine.Transform)null, true);
            this._scrollMember = base.FindWidget<LJUIScrollist>("ScrollPanel", (UnityEngine.Transform)null, true);
            LJGame instance = LJGame.Instance;
            // Registration here is paired with removal in Destroy.
            instance.SendMessage(this, MsgTarget.Data, new LJMsgDtAddChangeHandler(0xc3, new DataChangeHandler(this.OnDataChange)));
        }

        private void KillMember(string charId)
        {
            if (this._requestInfos != null)
            {
                for (int i = 0; i < this._requestInfos.Count; i++)
                {
                    // Only the first entry with a matching CharId is removed.
                    if (this._requestInfos[i].CharId == charId)
                    {
                        this._requestInfos.RemoveAt(i);
                        break;
                    }
                }
            }
        }

        private void OnClickMemBtn(object obj)
        {
            LJUIButton button = obj as LJUIButton;
            // The index comes from the userData set in FillMember, so it refers to the row order
            // of the most recent rebuild.
            int index = Convert.ToInt32(button.userData);
            MemberWrapper selectMem = this._members[index];
            string titleInfo = LJUIUtils.Instance.GetString("JoinAllianceOk");
            string yesInfo = LJUIUtils.Instance.GetString("AgreeButton");
            string noInfo = LJUIUtils.Instance.GetString("RefuseButton");
            // The callback captures the selected wrapper and its index, and runs when the dialog
            // is answered.
            LJUIUtils.Instance.ShowUIDialog(titleInfo, yesInfo, noInfo, DialogStyle.OK_CLOSE, delegate (object obje) {
                LJDtAlliance.OPAllianceProcessJoin operationParam = new LJDtAlliance.OPAllianceProcessJoin {
                    RequestId = selectMem.CharId
                };
                // Answering OK sends an agree request unless the alliance is full. In that case
                // error 0x36 is shown and a refuse is sent instead. Any other answer sends a
                // refuse.
                if (LJUIDataDialog.Instance.operate == OperateType.Ok)
                {
                    operationParam.RequestType = LJRequestType.OK;
                    if (this._dtAlliance.CheckMemberIsFull())
                    {
                        LJUIUtils.Instance.ShowUIErrorInfo(0x36, string.Empty);
                        operationParam.RequestType = LJRequestType.Refuse;
                    }
                    LJGame instance = LJGame.Instance;
                    instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOperation(0xc3, new LJDtOperationParam[] { operationParam }));
                }
                else
                {
                    operationParam.RequestType = LJRequestType.Refuse;
                    LJGame game2 = LJGame.Instance;
                    game2.SendMessage(this, MsgTarget.Data, new LJMsgDtOperation(0xc3, new LJDtOperationParam[] { operationParam }));
                }
                // The row is hidden right away, whichever answer was given; the process-join
                // response later removes the request and rebuilds the list.
                this._scrollMember.HideItem(index);
            }, true);
        }

        private void OnDataChange(LJData data, List<LJDtOperationParam> changeParams)
        {
            if (data is LJDtAlliance)
            {
                // Several results may arrive together, and both checks run independently on each
                // entry.
                for (int i = 0; i < changeParams.Count; i++)
                {
                    LJDtOperationParam param = changeParams[i];
                    if (param is LJDtAlliance.OPAllianceGetRequestListRes)
                    {
                        LJDtAlliance.OPAllianceGetRequestListRes res = param as LJDtAlliance.OPAllianceGetRequestListRes;
                        // The response's list replaces the stored one, and the rows are rebuilt
                        // from it.
                        this._requestInfos = res.Res.RequestInfos;
                        this.FillMember();
                    }
                    if (param is LJDtAlliance.OPAllianceProcessJoinRes)
                    {
                        LJDtAlliance.OPAllianceProcessJoinRes res2 = param as LJDtAlliance.OPAllianceProcessJoinRes;
                        // Removes the request named in the response and rebuilds, so the remaining
                        // rows get fresh indices.
                        this.KillMember(res2.Res.RequestId);
                        this.FillMember();
                    }
                }
            }
        }

        private void OnDataQuery(LJData data)
        {
            // _dtAlliance is replaced only when the queried data is alliance data; otherwise the
            // earlier value is kept.
            if (data is LJDtAlliance)
            {
                this._dtAlliance = data as LJDtAlliance;
            }
            if (this._dtAlliance != null)
            {
                this.FillData();
            }
        }

        public override void OnPanelShow()
        {
            LJGame instance = LJGame.Instance;
            // The query result comes back through OnDataQuery, and the request-list result comes
            // back through OnDataChange.
            instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(0xc3, new DataQueryHandler(this.OnDataQuery), new LJDtQueryParam[] { new LJDtAlliance.QPAllianceAfter() }));
            LJGame game2 = LJGame.Instance;
            game2.SendMessage(this, MsgTarget.Data, new LJMsgDtOperation(0xc3, new LJDtOperationParam[] { new LJDtAlliance.OPAllianceGetRequestList() }));
        }

        /// <summary>
        /// Holds one row's widgets and the CharId of the request it shows; OnClickMemBtn sends that
        /// CharId as the request id.
        /// </summary>
        private class MemberWrapper
        {
            public string CharId;
            public GameObject Go;
            public LJUIImage ImgPhoto;
            public LJUIImage ImgSide;
            public LJUILabel LabelFightPower;
            public LJUILabel LabelLevel;
            public LJUILabel LabelName;

            public void ClearData()
            {
                // Only hides the row; its widgets keep their last values.
                UIUtils.SetActive(this.Go, false);
            }

            /// <summary>
            /// Activates the row and sets its widgets. Any VIP rank other than None selects the VIP
            /// side frame, and None selects the quality-1 frame.
            /// </summary>
            public void FillData(string charId, int photoId, LJVipRankEnum vip, int level, string name, int fightPower)
            {
                this.CharId = charId;
                UIUtils.SetActive(this.Go, true);
                this.ImgPhoto.SetIcon(photoId);
                if (vip != LJVipRankEnum.None)
                {
                    this.ImgSide.SetSpriteByName("UINewIconVipSide");
                }
                else
                {
                    this.ImgSide.SetSpriteByName("UINewIconHeroQuality1");
                }
                this.LabelLevel.SetText(level.ToString(), 0);
                this.LabelName.SetText(name, 0);
                this.LabelFightPower.SetText(fightPower.ToString(), 0);
            }

            /// <summary>
            /// The image widgets are destroyed, while the GameObject and the labels are only set to
            /// null.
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
                this.LabelFightPower = null;
            }
        }
    }
}
