/*
 * Drives the alliance management menu. On setup it looks up its buttons and the apply marker
 * image, shows the disband, setting and assign buttons only when the local player's alliance job
 * is Chairman, and wires each button to a handler. Most handlers hide the alliance main panel and
 * open another alliance panel. Disband first asks for confirmation in a dialog and then sends a
 * disband operation to the alliance data module. Assign depends on the enterAssignGood flag, which
 * only OnDataQuery sets from the goods of received alliance data; while the flag is false, assign
 * shows error 155.
 */
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.Data.ProtectedData;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Show.Widget;
using Cymevel.Mercenary2.UI.Utils;
using Cymevel.MercenarySoldier2.Protocols;

namespace Cymevel.Mercenary2.UI.Show.Panel
{
    public class LJUIPanelAllianceManager : LJUIPanel
    {
        private LJUIButton _btnProcessJoin;

        private LJUIButton _btnSetNotice;

        private LJUIButton _btnSetting;

        private LJUIButton _btnDisband;

        private LJUIButton _btnAssign;

        private LJUIImage _imgRedWipe;

        /// <summary>
        /// True when at least one goods entry of the last received data had a nonzero RemainNum; it
        /// starts false, so assign is refused until OnDataQuery sets it.
        /// </summary>
        private bool enterAssignGood;

        public LJUIPanelAllianceManager(int id)
            : base(id)
        {
        }


        public override void IntialValues()
        {
            _btnProcessJoin = FindWidget<LJUIButton>("LJUIButtonApply");
            _btnSetNotice = FindWidget<LJUIButton>("LJUIButtonDec");
            _btnSetting = FindWidget<LJUIButton>("LJUIButtonInstall");
            _btnDisband = FindWidget<LJUIButton>("LJUIButtonDismiss");
            _btnAssign = FindWidget<LJUIButton>("LJUIButtonDistribute");
            _imgRedWipe = FindWidget<LJUIImage>("LJUIImageNotice3");
            // The red marker mirrors the shared ShowRedApplyWipe flag, which
            // OnClickBtnProcessJoint clears.
            _imgRedWipe.SetVisible(LJUIDataAlliance.Instance.ShowRedApplyWipe);
            // Only the Chairman job gets an active disband button; the same job check drives the
            // assign and setting buttons below.
            UIUtils.SetActive(_btnDisband.cachedTransform.gameObject, LJUIDataAlliance.Instance.currentAllianceType == LJAllianceJobType.Chairman);
            UIUtils.SetActive(_btnAssign.cachedTransform.gameObject, LJUIDataAlliance.Instance.currentAllianceType == LJAllianceJobType.Chairman);
            UIUtils.SetActive(_btnSetting.cachedTransform.gameObject, LJUIDataAlliance.Instance.currentAllianceType == LJAllianceJobType.Chairman);
            _btnProcessJoin.AddMsgHandler(OnClickBtnProcessJoint);
            _btnSetNotice.AddMsgHandler(OnClickBtnSetNotice);
            _btnSetting.AddMsgHandler(OnClickBtnSetting);
            _btnDisband.AddMsgHandler(OnClickBtnDisband);
            // Visible is set to false after the SetActive call above, so the assign button starts
            // hidden whatever the job.
            _btnAssign.Visible = false;
            _btnAssign.AddMsgHandler(OnClickBtnAssign);
            OnQueryData();
        }
        public override void Destroy()
        {
            // While the panel's scale animation is not done, destruction is deferred through
            // delayDestroy and nothing is released yet.
            if (isScaleDone == false)
            {
                delayDestroy = true;
                return;
            }
            if (_imgRedWipe != null)
            {
                _imgRedWipe.Destroy();
                _imgRedWipe = null;
            }
            _btnProcessJoin = null;
            _btnSetNotice = null;
            _btnSetting = null;
            _btnDisband = null;
            base.Destroy();
        }

        public void OnClickBtnProcessJoint(object obj)
        {
            // Clearing the shared flag keeps the red marker hidden the next time this panel is set
            // up.
            LJUIDataAlliance.Instance.ShowRedApplyWipe = false;
            LJUIUtils.Instance.HidePanel((byte)LJUIDefine.PanelId.AllianceMain);
            LJUIUtils.Instance.ShowPanel((byte)LJUIDefine.PanelId.AllianceProcessJoin, true, true);
        }

        public void OnClickBtnSetNotice(object obj)
        {
            LJUIUtils.Instance.HidePanel((byte)LJUIDefine.PanelId.AllianceMain);
            LJUIUtils.Instance.ShowPanel((byte)LJUIDefine.PanelId.AllianceSetNotice, true, true);
        }

        public void OnClickBtnSetting(object obj)
        {
            LJUIUtils.Instance.HidePanel((byte)LJUIDefine.PanelId.AllianceMain);
            LJUIUtils.Instance.ShowPanel((byte)LJUIDefine.PanelId.AllianceSetting, true, true);
        }

        public void OnClickBtnDisband(object obj)
        {
            string ok = LJUIUtils.Instance.GetString("Yes");
            string cancel = LJUIUtils.Instance.GetString("No");
            string contex = LJUIUtils.Instance.GetString("DismissAllianceOk");
            LJUIUtils.Instance.ShowUIDialog(contex, ok, cancel, DialogStyle.OK_CLOSE,
                (obje) =>
                {
                    // The callback argument is not read; the choice is taken from the shared
                    // dialog data, and only Ok sends the disband operation.
                    if (LJUIDataDialog.Instance.operate == OperateType.Ok)
                    {
                        LJDtAlliance.OPAllianceDisband op = new LJDtAlliance.OPAllianceDisband();
                        LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOperation(LJDataGlobal.IdDtAlliance, op));
                    }
                },false);
        }

        private void OnQueryData()
        {
        }

        private void OnDataQuery(LJData data)
        {
            // Only data of the tuitu type is handled; it is stored in the shared tuitu UI data
            // before its goods are scanned.
            if (data is LJDtAllianceTuitu)
            {
                var pdt = (LJPDtAllianceTuitu)data;
                LJUIDataAllianceTuituData.Instance.TuituPdt = pdt;
                LJPDtAllianceTuitu tit = pdt;
                if (tit.GoodsInfo != null && tit.GoodsInfo.Count != 0)
                {
                    // Example: goods with RemainNum 0, 0, 3 set the flag true at the third entry
                    // and return; a null or empty list, or all zeros, falls through to false.
                    foreach (var good in tit.GoodsInfo)
                    {
                        if (good.RemainNum != 0)
                        {
                            enterAssignGood = true;
                            return;
                        }
                    }
                }
                enterAssignGood = false;
            }
        }

        private void OnClickBtnAssign(object obj)
        {
            // With no goods left to assign, error 155 is shown and the main panel stays open.
            if (enterAssignGood == false)
            {
                LJUIUtils.Instance.ShowUIErrorInfo(155, string.Empty);
                return;
            }
            LJUIUtils.Instance.HidePanel((byte)LJUIDefine.PanelId.AllianceMain);
            // The tuitu corps panel is opened by a UI message with modal and auto-close set, not
            // through ShowPanel like the other buttons.
            LJMsgUIShow.MsgArg msgArg = new LJMsgUIShow.MsgArg();
            msgArg.IsModel = true;
            msgArg.IsCloseAuto = true;
            LJMsgUIShow msg = new LJMsgUIShow((byte)LJUIDefine.PanelId.AllianceTuituCorps, msgArg);
            LJGame.Instance.SendMessage(this, MsgTarget.UI, msg);
        }

    }
}
