/*
 * Shows one selected alliance member with buttons to hand over chairmanship, set or remove the
 * presbyter role, and kick the member. The member comes from the shared
 * LJUIDataAlliance.CurSelectMember. On Show the panel queries alliance data, and FillData runs
 * only once that data has arrived, so button visibility depends on _dtAlliance being set first.
 * Each button sends one operation to the alliance data module with the selected member's CharId
 * and then hides the AllianceAction panel.
 */
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Show.Widget;
using Cymevel.Mercenary2.UI.Utils;
using Cymevel.MercenarySoldier2.Protocols;

namespace Cymevel.Mercenary2.UI.Show.Panel
{
    public class LJUIPanelAlliancePromote : LJUIPanel
    {
        private LJUIButton _btnChairmen;

        private LJUIButton _btnPresbyter;

        private LJUIButton _btnKick;

        private LJUILabel _labelChairmen;

        private LJUILabel _labelPresbyter;

        /// <summary>
        /// Widgets of the displayed member card, found in IntialValues; it reuses the alliance main
        /// panel's wrapper type so that type's FillData fills it.
        /// </summary>
        private LJUIPanelAllianceMain.MemberWrapper _member;

        /// <summary>
        /// Alliance data from the last query reply; null until OnDataQuery receives it, and
        /// OnClickBtnPresbyter reads it for the full check.
        /// </summary>
        private LJDtAlliance _dtAlliance;

        public LJUIPanelAlliancePromote(int id)
            : base(id)
        {
        }

        public override void IntialValues()
        {
            _btnChairmen = FindWidget<LJUIButton>("LJUIButtonPromote1");
            _btnPresbyter = FindWidget<LJUIButton>("LJUIButtonPromote2");
            _btnKick = FindWidget<LJUIButton>("LJUIButtonQuit");
            _labelChairmen = FindWidget<LJUILabel>("LJUILabelPromote1");
            _labelPresbyter = FindWidget<LJUILabel>("LJUILabelPromoteControl2");

            _member = new LJUIPanelAllianceMain.MemberWrapper();
            _member.Go = FindChild("LJUIButtonAlliance", cachedTransform, false).gameObject;
            _member.ImgPhoto = FindWidget<LJUIImage>("LJUIImageEquipIcon");
            _member.ImgSide = FindWidget<LJUIImage>("LJUIImageEquipSide");
            _member.LabelLevel = FindWidget<LJUILabel>("LJUILabelLevel");
            _member.LabelName = FindWidget<LJUILabel>("LJUILabelArmyName");
            _member.LabelVocation = FindWidget<LJUILabel>("LJUILabelLimit");

            _btnChairmen.AddMsgHandler(OnClickBtnChairmen);
            _btnPresbyter.AddMsgHandler(OnClickBtnPresbyter);
            _btnKick.AddMsgHandler(OnClickBtnKick);
        }


        public override bool Show(LJMsgUIShow.MsgArg arg)
        {
            if (base.Show(arg)==false)
            {
                return false;
            }
            // The reply comes back through OnDataQuery, so the panel is shown before its member
            // card is filled.
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(LJDataGlobal.IdDtAlliance, new DataQueryHandler(OnDataQuery), new LJDtAlliance.QPAllianceAfter()));
            return true;
        }

        public override void Destroy()
        {
            if (isScaleDone == false)
            {
                delayDestroy = true;
                return;
            }
            _btnChairmen = null;
            _btnPresbyter = null;
            _btnKick = null;
            _member = null;
            _dtAlliance = null;
            _labelChairmen = null;
            _labelPresbyter = null;
            base.Destroy();
        }

        private void OnDataQuery(LJData data)
        {
            // A reply of another type leaves any earlier alliance data in place, and FillData
            // still runs if that earlier data exists.
            if (data is LJDtAlliance)
            {
                _dtAlliance = data as LJDtAlliance;
            }
            if (_dtAlliance != null)
            {
                FillData();
            }
        }

        private void FillData()
        {
            LJUIPanelAllianceMain.MemberWrapper wrapperData = LJUIDataAlliance.Instance.CurSelectMember;

            _member.FillData(wrapperData.CharId, wrapperData.PhotoId, wrapperData.Vip, wrapperData.Level, wrapperData.Name, wrapperData.Vocation);

            // All three buttons are reset to visible on each fill, because an earlier fill may
            // have hidden two of them.
            _btnChairmen.Visible = true;
            _btnPresbyter.Visible = true;
            _btnKick.Visible = true;
            // A presbyter viewer keeps only the kick button; handover and presbyter changes are
            // hidden.
            if (_dtAlliance.GetMyVocation() == LJAllianceJobType.Presbyter)
            {
                _btnChairmen.Visible = false;
                _btnPresbyter.Visible = false;
            }

            // The label reads FireOldMan for a member who is already a presbyter and PromoteOldMan
            // otherwise, matching the Rescind or Set choice in OnClickBtnPresbyter.
            if (LJUIDataAlliance.Instance.CurSelectMember.Vocation == LJAllianceJobType.Presbyter)
            {
                _labelPresbyter.SetTextByKeyWord("FireOldMan");
            }
            if (LJUIDataAlliance.Instance.CurSelectMember.Vocation != LJAllianceJobType.Presbyter)
            {
                _labelPresbyter.SetTextByKeyWord("PromoteOldMan");
            }
        }

        private void OnClickBtnChairmen(object obj)
        {
            LJDtAlliance.OPAllianceHandOver op = new LJDtAlliance.OPAllianceHandOver();
            op.NewChairmanId = LJUIDataAlliance.Instance.CurSelectMember.CharId;
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOperation(LJDataGlobal.IdDtAlliance, op));
            LJUIUtils.Instance.HidePanel((byte)LJUIDefine.PanelId.AllianceAction);
        }

        private void OnClickBtnPresbyter(object obj)
        {

            // The full check applies only when promoting, so removing a presbyter never shows
            // error 53.
            if (LJUIDataAlliance.Instance.CurSelectMember.Vocation != LJAllianceJobType.Presbyter)
            {
                if (_dtAlliance.CheckPresbyterIsFull())
                {
                    LJUIUtils.Instance.ShowUIErrorInfo(53);
                    return;
                }
            }

            LJDtAlliance.OPAlliancePresbyter op = new LJDtAlliance.OPAlliancePresbyter();
            op.PresbyterId = LJUIDataAlliance.Instance.CurSelectMember.CharId;
            // The two tests are exact opposites, so exactly one of Rescind or Set is chosen.
            if (LJUIDataAlliance.Instance.CurSelectMember.Vocation == LJAllianceJobType.Presbyter)
            {
                op.OptType = LJPresbyterOptType.Rescind;
            }
            if (LJUIDataAlliance.Instance.CurSelectMember.Vocation != LJAllianceJobType.Presbyter)
            {
                op.OptType = LJPresbyterOptType.Set;
            }

            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOperation(LJDataGlobal.IdDtAlliance, op));
            LJUIUtils.Instance.HidePanel((byte)LJUIDefine.PanelId.AllianceAction);
        }

        private void OnClickBtnKick(object obj)
        {
            // Kicking sends at once with no confirmation dialog, then the action panel closes.
            LJDtAlliance.OPAllianceKick op = new LJDtAlliance.OPAllianceKick();
            op.KickCharId = LJUIDataAlliance.Instance.CurSelectMember.CharId;
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOperation(LJDataGlobal.IdDtAlliance, op));

            LJUIUtils.Instance.HidePanel((byte)LJUIDefine.PanelId.AllianceAction);
        }
    }
}
