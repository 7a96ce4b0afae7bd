/*
 * Lets the user edit the alliance notice: on Show it queries alliance data and puts the current
 * notice into the input, and on confirm it checks the text, sends it as a set-notice operation,
 * then returns to the alliance main panel.
 */
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Show.Widget;
using Cymevel.Mercenary2.UI.Utils;

namespace Cymevel.Mercenary2.UI.Show.Panel
{
    public class LJUIPanelAllianceSetNotice : LJUIPanel
    {

        //ui---------------
        private LJUIButton _btnSet;

        private LJUIInput _input;

        /// <summary>
        /// Set by the query reply; FillData reads its notice.
        /// </summary>
        private LJDtAlliance _dtAlliance;

        public LJUIPanelAllianceSetNotice(int id) : base(id)
        {

        }
        public override void IntialValues()
        {
            _btnSet = FindWidget<LJUIButton>("LJUIButtonOk");
            _input = FindWidget<LJUIInput>("LJUINoticeInput");

            _btnSet.AddMsgHandler(OnClickSetBtn);

        }

        public override bool Show(LJMsgUIShow.MsgArg arg)
        {
            if (base.Show(arg) == false)
            {
                return false;
            }
            //Init data---------------
            LJDtAlliance.QPAllianceAfter query = new LJDtAlliance.QPAllianceAfter();
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(LJDataGlobal.IdDtAlliance, new DataQueryHandler(OnDataQuery), query));
            return true;
        }

        public override void Destroy()
        {
            if (isScaleDone == false)
            {
                delayDestroy = true;
                return;
            }
            _btnSet = null;
            _input = null;

            _dtAlliance = null;
            base.Destroy();
        }

        private void OnDataQuery(LJData data)
        {
            // A reply of another type keeps any earlier alliance data, which is still used to fill
            // the input.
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
            _input.SetTextByKeyWord(_dtAlliance.AllianceData.Notice);
        }

        private void OnClickSetBtn(object obj)
        {
            string notice = _input.GetText();
            // Empty input shows error 52 and keeps the panel open with nothing sent.
            if (string.IsNullOrEmpty(notice))
            {
                LJUIUtils.Instance.ShowUIErrorInfo(52);
                return;
            }
            bool isHadChange=false;
			// The replaced text is discarded; only the change flag is used, and any match shows
			// error 76 with nothing sent.
			LJUIDataChatWorldsReplace.Instance.ReplaceBadWord(notice, out isHadChange);
			if (isHadChange)
			{
				LJUIUtils.Instance.ShowUIErrorInfo(76);
				return;
            }

            LJDtAlliance.OPAllianceSetNotice op = new LJDtAlliance.OPAllianceSetNotice();
            // The input is read again here rather than reusing notice.
            op.NewManifesto = _input.GetText();
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOperation(LJDataGlobal.IdDtAlliance, op));

            LJUIUtils.Instance.HidePanel((byte)LJUIDefine.PanelId.AllianceSetNotice);
            LJUIUtils.Instance.ShowPanel((byte)LJUIDefine.PanelId.AllianceMain, true, true);
        }
    }
}
