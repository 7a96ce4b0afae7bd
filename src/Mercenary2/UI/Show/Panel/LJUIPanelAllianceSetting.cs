/*
 * Edits alliance settings: the join type, the minimum join level and the logo. On Show it queries
 * alliance data and copies its values into three working fields. Arrow buttons step the type and
 * level fields, and each update clamps them and refreshes its label. The logo is picked in a
 * separate icon panel, which reports back through the shared ChangeIconCb callback. Ok sends all
 * three working values as one setting operation and returns to the alliance main panel.
 */
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Show.Widget;
using Cymevel.Mercenary2.UI.Utils;
using Cymevel.MercenarySoldier2.Protocols;

namespace Cymevel.Mercenary2.UI.Show.Panel
{
    public class LJUIPanelAllianceSetting : LJUIPanel
    {


        private LJUIImage _imgAllianceIcon;

        private LJUILabel _labelAllianceJoinType;

        private LJUILabel _labelAllianceJoinLevel;

        private LJUIButton _btnTypeLeft;

        private LJUIButton _btnTypeRight;

        private LJUIButton _btnLevelLeft;

        private LJUIButton _btnLevelRight;

        private LJUIButton _btnOk;

        private LJUIButton _btnFlag;

        private LJDtAlliance _dtAlliance;

        /// <summary>
        /// Working join type, kept in 1 to 3 by UpdateUIJoinType and sent as LJAllianceSettingType
        /// on Ok.
        /// </summary>
        private int _curJoinType = 0;

        /// <summary>
        /// Working minimum join level, kept between the master table's MinJoinLevel and 80 by
        /// UpdateUIJoinLevel.
        /// </summary>
        private int _curJoinLevel = 0;

        /// <summary>
        /// Logo id to send; set from the alliance data, then from ChangedIconId when the icon panel
        /// reports.
        /// </summary>
        private int _curAllianceIcon;

        public LJUIPanelAllianceSetting(int id) : base(id)
        {

        }

        public override void IntialValues()
        {
            _imgAllianceIcon = FindWidget<LJUIImage>("LJUIImageAlterIcon");
            _labelAllianceJoinType = FindWidget<LJUILabel>("LJUILabelTypeInfo");
            _labelAllianceJoinLevel = FindWidget<LJUILabel>("LJUILabelLimitLevel");

            _btnTypeLeft = FindWidget<LJUIButton>("LJUIButtonTypeSubtract");
            _btnTypeRight = FindWidget<LJUIButton>("LJUIButtonTypeAdd");
            _btnLevelLeft = FindWidget<LJUIButton>("LJUIButtonLevelSubtract");
            _btnLevelRight = FindWidget<LJUIButton>("LJUIButtonLevelAdd");
            _btnOk = FindWidget<LJUIButton>("LJUIButtonOk");
            _btnFlag = FindWidget<LJUIButton>("LJUIButtonAlterIcon");

            _btnTypeLeft.AddMsgHandler(OnClickTypeLeftBtn);
            _btnTypeRight.AddMsgHandler(OnClickTypeRightBtn);
            _btnLevelLeft.AddMsgHandler(OnClickLevelLeftBtn);
            _btnLevelRight.AddMsgHandler(OnClickLevelRightBtn);
            _btnOk.AddMsgHandler(OnClickOkBtn);
            _btnFlag.AddMsgHandler(OnClickFlag);
            // Subscribes to the shared icon change callback; Destroy later sets the whole callback
            // to null.
            LJUIDataAlliance.Instance.ChangeIconCb += OnChangeIcon;
        }
        public override bool Show(LJMsgUIShow.MsgArg arg)
        {
            if (base.Show(arg)==false)
            {
                return false;
            }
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
            if (_imgAllianceIcon != null)
            {
                _imgAllianceIcon.Destroy();
                _imgAllianceIcon = null;
            }
            _labelAllianceJoinType = null;
            _labelAllianceJoinLevel = null;

            _btnTypeLeft = null;
            _btnTypeRight = null;
            _btnLevelLeft = null;
            _btnLevelRight = null;
            _btnOk = null;
            _btnFlag = null;
            _dtAlliance = null;
            // Assigning null clears every handler on the shared callback, not only this panel's.
            LJUIDataAlliance.Instance.ChangeIconCb = null;
            base.Destroy();
        }

        private void OnDataQuery(LJData data)
        {
            if (data is LJDtAlliance)
            {
                _dtAlliance = data as LJDtAlliance;
            }
            if (_dtAlliance!=null)
            {
                FillData();
            }

        }

        private void FillData()
        {
            // Values are copied so arrow clicks change only the working fields until Ok is
            // pressed.
            _curJoinType = (int)_dtAlliance.AllianceData.JoinType;
            _curJoinLevel = _dtAlliance.AllianceData.JoinLevel;
            _curAllianceIcon = _dtAlliance.AllianceData.LogoId;
            _imgAllianceIcon.SetIcon(_curAllianceIcon);
            UpdateUIJoinType();
            UpdateUIJoinLevel();
        }

        private void UpdateUIJoinType()
        {
            // Clamping, not wrapping: left at 1 stays 1 and right at 3 stays 3.
            if (_curJoinType<1)
            {
                _curJoinType = 1;
            }
            if (_curJoinType > 3)
            {
                _curJoinType = 3;
            }
            string type_01 = LJUIUtils.Instance.GetString("AllianceJoinType1");
            string type_02 = LJUIUtils.Instance.GetString("AllianceJoinType2");
            string type_03 = LJUIUtils.Instance.GetString("AllianceJoinType3");
            // Label order is 1 to AllianceJoinType1, 3 to AllianceJoinType2 and 2 to
            // AllianceJoinType3.
            if (_curJoinType==1)
            {
                _labelAllianceJoinType.SetText(type_01);
            }
            if (_curJoinType == 3)
            {
                _labelAllianceJoinType.SetText(type_02);
            }
            if (_curJoinType == 2)
            {
                _labelAllianceJoinType.SetText(type_03);
            }
        }

        private void UpdateUIJoinLevel()
        {
            // The lower bound comes from the master table and the upper bound is fixed at 80; if
            // MinJoinLevel were 10, a level of 9 would become 10 and 81 would become 80.
            LJDtAllianceMasterTab tab= LJUIUtils.Instance.GetAllianceMasterTab();
            int minLevel = tab.MinJoinLevel;
            if (_curJoinLevel < minLevel)
            {
                _curJoinLevel = minLevel;
            }
            if (_curJoinLevel>80)
            {
                _curJoinLevel = 80;
            }
            _labelAllianceJoinLevel.SetText(_curJoinLevel.ToString());
        }

        private void OnClickTypeLeftBtn(object obj)
        {
            // The field may leave its range here; UpdateUIJoinType brings it back before anything
            // is shown.
            _curJoinType--;
            UpdateUIJoinType();
        }
        private void OnClickTypeRightBtn(object obj)
        {
            _curJoinType++;
            UpdateUIJoinType();
        }
        private void OnClickLevelLeftBtn(object obj)
        {
            _curJoinLevel--;
            UpdateUIJoinLevel();
        }
        private void OnClickLevelRightBtn(object obj)
        {
            _curJoinLevel++;
            UpdateUIJoinLevel();
        }
        /// <summary>
        /// Type and level are already clamped, since every change to them passes through an update
        /// method.
        /// </summary>
        private void OnClickOkBtn(object obj)
        {
            LJDtAlliance.OPAllianceSetting op = new LJDtAlliance.OPAllianceSetting();
            op.LogoId = _curAllianceIcon;
            op.SettingType = (LJAllianceSettingType)_curJoinType;
            op.MinLevelLimit = _curJoinLevel;
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOperation(LJDataGlobal.IdDtAlliance, op));

            LJUIUtils.Instance.HidePanel((byte)LJUIDefine.PanelId.AllianceSetting);
            LJUIUtils.Instance.ShowPanel((byte)LJUIDefine.PanelId.AllianceMain, true, true);
        }

        private void OnClickFlag(object obj)
        {
            // Opens the icon picker on top; this panel stays shown and waits for ChangeIconCb.
            LJUIUtils.Instance.ShowPanel((byte)LJUIDefine.PanelId.VangInsideChangeIcon, true, true);
        }

        private void OnChangeIcon(object obj)
        {
            // Only the working logo changes here; nothing is sent until Ok.
            _curAllianceIcon = LJUIDataAlliance.Instance.ChangedIconId;
            _imgAllianceIcon.SetIcon(_curAllianceIcon);
        }
    }
}
