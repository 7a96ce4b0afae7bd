/*
 * Runs the chat panel where the player types a message to attach when sharing an arena record.
 * Show queries player chat info and base arena data, and once both have arrived the input is
 * cleared. Confirm looks up the record at LJUIDataArena's RecordIndex, builds a report-share
 * operation for the World or Alliance channel from the shared ShareType, sends it to player data,
 * and hides the panel. Cancel only hides it.
 */
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.UI.Show.Widget;
using UnityEngine;
using Cymevel.Mercenary2.UI.Utils;
using Cymevel.MercenarySoldier2.Protocols;
using Cymevel.Mercenary2.UI.Data;

namespace Cymevel.Mercenary2.UI.Show.Panel
{
    public class LJUIPanelArenaShareChat : LJUIPanel
    {
        #region 事件名字
        public const string BtnYesEvent = "BtnYesEvent";
        public const string BtnNoEvent = "BtnNoEvent";
        #endregion
        #region 控件
        public LJUILabel _labelTitleDic;//标题
        public LJUILabel _labelInfo;//信息
        public LJUIInput _input;//输入
        public LJUIButton _btnYes;//确认按钮
        public LJUIButton _btnNo;//取消按钮
        #endregion
        #region 数据
        private LJDtPlayerMe _dtPlayerMe; //自己数据
        private LJDtArena _dtArena; //竞技场数据
        #endregion

        public LJUIPanelArenaShareChat(int id)
            : base(id)
        {
        }

        #region 接口重载
        public override void IntialValues()
        {
            //初始化控件
            _labelTitleDic = FindWidget<LJUILabel>("LJUILabelShare");//对白
            _labelInfo = FindWidget<LJUILabel>("LJUILabelShareVsValue");//信息
            _input = FindWidget<LJUIInput>("LJUIInputShare");//输入
            _btnYes = FindWidget<LJUIButton>("LJUIButtonOk");//确认按钮
            _btnNo = FindWidget<LJUIButton>("LJUIButtonClose");//取消按钮
 
            //绑定按钮事件
            _btnYes.AddMsgHandler(OnBtnYesClick);
            _btnNo.AddMsgHandler(OnBtnNoClick);

        }

        public override bool Show(LJMsgUIShow.MsgArg arg)
        {
            if (!base.Show(arg))
            {
                return false;
            }
            //数据查询
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(LJDataGlobal.IdDtPlayerMe, OnDataQuery,
                    new LJDtPlayerMe.QPChatInfo()));

            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(LJDataGlobal.IdDtArena, OnDataQuery,
                new LJDtArena.QPArenaBase()));
            return true;
        }

        /// <summary>
        /// This panel registers no change handler, so Destroy only drops references. It is deferred
        /// the same way when isScaleDone is false.
        /// </summary>
        public override void Destroy()
        {
            if (!isScaleDone)
            {
                delayDestroy = true;
                return;
            }

            _labelTitleDic = null;
            _labelInfo = null;
            _input = null;
            _btnYes = null;
            _btnNo = null;

            _dtPlayerMe = null;
            _dtArena = null;
            //析构
            base.Destroy();
        }
        #endregion
        #region 方法
        /// <summary>
        /// 数据获取
        /// </summary>
        /// <param name="data"></param>
        private void OnDataQuery(LJData data)
        {
            //自己数据
            if (data is LJDtPlayerMe)
            {
                _dtPlayerMe = data as LJDtPlayerMe;
            }
            //擂台数据
            if (data is LJDtArena)
            {
                _dtArena = data as LJDtArena;
            }

            // Both answers are needed, and every later answer clears the input again.
            if (_dtPlayerMe != null && _dtArena != null)
            {
                FillData();
            }
        }

        private void FillData()
        {
            // Clears the input whenever OnDataQuery sees both references set, so text typed before
            // a repeated query answer is lost.
            _input.ClearText();
        }

        /// <summary>
        /// YES按钮点击
        /// </summary>
        /// <param name="data"></param>
        private void OnBtnYesClick(object data)
        {
            // If either data set has not arrived, this returns before HidePanel, so an early
            // confirm does nothing and the panel stays open.
            if (_dtArena == null)
            {
                return;
            }

            if (_dtPlayerMe == null)
            {
                return;
            }

            //世界
            if (LJUIDataArena.Instance.ShareType == LJUIDataArena.LJShareType.World)
            {
                // The record supplies the report id and the attacker and defender names. The
                // operation also carries the typed text as ChatContent.
                LJArenaRecordInfo record = _dtArena.GetRecord(LJUIDataArena.Instance.RecordIndex);

                LJDtPlayerMe.OPReportShare op = new LJDtPlayerMe.OPReportShare();
                op.Type = LJBattleReportTypeEnum.Arena;
                op.DataId = record.Id;
                op.ReportChannel = LJChatChannelTypeEnum.World;
                op.UserNameAttack = record.ChalengerName;
                op.UserNameDefense = record.DefenderName;
                op.ChatContent = _input.GetText();
                LJGame.Instance.SendMessage(this, MsgTarget.Data,
                    new LJMsgDtOperation(LJDataGlobal.IdDtPlayerMe, op));
            }

            //联盟
            if (LJUIDataArena.Instance.ShareType == LJUIDataArena.LJShareType.Alliance)
            {
                // Same operation as the world branch; only ReportChannel differs.
                LJArenaRecordInfo record = _dtArena.GetRecord(LJUIDataArena.Instance.RecordIndex);

                LJDtPlayerMe.OPReportShare op = new LJDtPlayerMe.OPReportShare();
                op.Type = LJBattleReportTypeEnum.Arena;
                op.DataId = record.Id;
                op.ReportChannel = LJChatChannelTypeEnum.Alliance;
                op.UserNameAttack = record.ChalengerName;
                op.UserNameDefense = record.DefenderName;
                op.ChatContent = _input.GetText();
                LJGame.Instance.SendMessage(this, MsgTarget.Data,
                    new LJMsgDtOperation(LJDataGlobal.IdDtPlayerMe, op));
            }


           // Hides the panel by sending a UI hide message for its own id, not by calling Destroy.
           HidePanel();
        }

        /// <summary>
        /// 取消按钮点击
        /// </summary>
        /// <param name="data"></param>
        private void OnBtnNoClick(object data)
        {
           HidePanel();
        }

        /// <summary>
        /// Both buttons close the panel through this hide message for the ArenaShareChat id.
        /// </summary>
        private void HidePanel()
        {
            LJGame.Instance.SendMessage(this, MsgTarget.UI,
                new LJMsgUIHide((int)LJUIDefine.PanelId.ArenaShareChat));
        }

        #endregion


    }
}
