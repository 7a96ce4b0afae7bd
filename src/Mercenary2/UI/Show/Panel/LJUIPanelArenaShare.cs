/*
 * Drives the arena result panel that offers a replay and sharing a battle record to friends, the
 * world channel or the alliance. Show sends two data queries, and OnDataQuery waits for both
 * answers before FillData enables the share buttons that the player is allowed to use. Each share
 * button stores its channel in LJUIDataArena's shared ShareType and opens the ArenaShareChat
 * panel, which later reads that channel and the shared RecordIndex. IntialValues registers a
 * player-data change handler to report share results, and Destroy removes it, but only when
 * isScaleDone is set.
 */
using System.Collections.Generic;
using System.Globalization;
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Show.Widget;
using Cymevel.Mercenary2.UI.Utils;
using Cymevel.MercenarySoldier2.Protocols;
using UnityEngine;

namespace Cymevel.Mercenary2.UI.Show.Panel
{
    public class LJUIPanelArenaShare : LJUIPanel
    {
        #region 控件
        //按钮
        private LJUIButton _btnReplay; //重播
        private LJUIButton _btnShareToInternet; //分享到知己
        private LJUIButton _btnShareToWorld; //分享到世界
        private LJUIButton _btnShareToAlliance; // 分享到联盟
        #endregion
        #region 数据
        private LJDtPlayerMe _dtPlayerMe; //自己数据
        private LJDtArena _dtArena; //竞技场数据
        #endregion

        public LJUIPanelArenaShare(int id)
            : base(id)
        {
        }

        #region 接口重载
        /// <summary>
        /// OnDataChange is registered for player-data changes here and removed in Destroy, so the
        /// two calls must be changed together or the subscription is left stale or missing.
        /// </summary>
        public override void IntialValues()
        {
            //初始化控件
            _btnReplay = FindWidget<LJUIButton>("LJUIButtonRepeat");//重播
            _btnShareToInternet = FindWidget<LJUIButton>("LJUIButtonShareFriend");//分享到知己
            _btnShareToWorld = FindWidget<LJUIButton>("LJUIButtonShareWorld");//分享到世界
            _btnShareToAlliance = FindWidget<LJUIButton>("LJUIButtonShareAlliance");//分享到联盟

            //绑定按钮事件
            _btnReplay.AddMsgHandler(OnBtnReplayClick);
            _btnShareToInternet.AddMsgHandler(OnBtnShareToInternetClick);
            _btnShareToWorld.AddMsgHandler(OnBtnShareToWorldClick);
            _btnShareToAlliance.AddMsgHandler(OnBtnShareToAllianceClick);

            //绑定数据变动回调
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtAddChangeHandler(LJDataGlobal.IdDtPlayerMe, OnDataChange));
        }

        /// <summary>
        /// Returns false without sending any query when the base refuses to show. The player and
        /// arena queries are separate requests whose answers reach OnDataQuery one at a time.
        /// </summary>
        public override bool Show(LJMsgUIShow.MsgArg arg)
        {
            if (!base.Show(arg))
            {
                return false;
            }
            //数据查询
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(LJDataGlobal.IdDtPlayerMe, OnDataQuery,
                    new LJDtPlayer.QPBase(),
                    new LJDtPlayerMe.QPChatInfo()));

            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(LJDataGlobal.IdDtArena, OnDataQuery,
                new LJDtArena.QPArenaBase(), new LJDtArena.QPArenaReplay()));
            return true;
        }

        public override void Destroy()
        {
            // Until isScaleDone is true, this call only sets delayDestroy: the change handler
            // stays registered and no references are released.
            if (!isScaleDone)
            {
                delayDestroy = true;
                return;
            }
            //删除数据监听添加
            LJGame.Instance.SendMessage(this, MsgTarget.Data,
                new LJMsgDtDelChangeHandler(LJDataGlobal.IdDtPlayerMe, OnDataChange));
            //释放空间
            _btnReplay = null;
            _btnShareToInternet = null;
            _btnShareToWorld = null;
            _btnShareToAlliance = null;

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
            //擂台数据
            if (data is LJDtArena)
            {
                _dtArena = data as LJDtArena;
            }
            //自己数据
            if (data is LJDtPlayerMe)
            {
                _dtPlayerMe = data as LJDtPlayerMe;
            }
            // FillData runs only after both references are set, and again on every later answer.
            // For example, a second arena answer fills the buttons a second time.
            if (_dtArena != null && _dtPlayerMe != null)
            {
                FillData();
            }
        }

        /// <summary>
        /// Opens one success dialog for each OPReportShareRes in the batch, so two such entries
        /// open two dialogs. All other change types and data sources are ignored.
        /// </summary>
        private void OnDataChange(LJData data, List<LJDtOperationParam> changeParams)
        {
            if (data is LJDtPlayerMe)
            {
                for (int i = 0; i < changeParams.Count; i++)
                {
                    LJDtOperationParam param = changeParams[i];
                    if (param is LJDtPlayerMe.OPReportShareRes)
                    {
                        string title = LJUIUtils.Instance.GetString("SucceedShare");
                        string yes = LJUIUtils.Instance.GetString("Yes");
                        LJUIUtils.Instance.ShowUIDialog(title,
                            yes,
                            string.Empty, DialogStyle.OK, null);
                    }
                }
            }
        }

        /// <summary>
        /// All three share buttons are disabled first, then world and alliance are re-enabled by
        /// their checks. The friend button is not re-enabled here, and the replay button is left
        /// untouched.
        /// </summary>
        private void FillData()
        {
            _btnShareToInternet.SetEnable(false);
            _btnShareToAlliance.SetEnable(false);
            _btnShareToWorld.SetEnable(false);

            //世界频道发送权限
            if (_dtPlayerMe.CheckWorldChatLevel())
            {
                _btnShareToWorld.SetEnable(true);
            }

            //联盟发送权限
            if (_dtPlayerMe.AllianceId != 0)
            {
                _btnShareToAlliance.SetEnable(true);
            }
        }

        /// <summary>
        /// 重播
        /// </summary>
        /// <param name="data"></param>
        private void OnBtnReplayClick(object data)
        {
            // Without arena data there is no record to replay, so the click is ignored until
            // OnDataQuery has stored it.
            if (_dtArena == null)
            {
                return;
            }
            //发送请求
            LJDtArena.OPArenaReplayRecord op = new LJDtArena.OPArenaReplayRecord();
            // The index comes from the shared arena UI data rather than this panel, so it is the
            // same index the chat panel uses to pick the record.
            op.RecordIndex = LJUIDataArena.Instance.RecordIndex;

            LJGame.Instance.SendMessage(this, MsgTarget.Data,
                new LJMsgDtOperation(LJDataGlobal.IdDtArena, op));
        }

        private void OnBtnShareToInternetClick(object data)
        {
            LJUIDataArena.Instance.ShareType = LJUIDataArena.LJShareType.Internet;

            ShowShareChatPanel();
        }

        /// <summary>
        /// CheckWorldChatRemainTime returns the remaining count and sets cost through its out
        /// parameter. With a positive count, only the cooldown blocks the share. With none left, a
        /// purchase prompt shows the cost. For example, with cost 20 and OK pressed, Diamond 15
        /// shows NeedMoreDiamond and Diamond 25 opens the chat panel. This handler only compares
        /// Diamond with cost and sends no purchase itself.
        /// </summary>
        private void OnBtnShareToWorldClick(object data)
        {
            int cost;
            //有消费次数
            if (_dtPlayerMe.CheckWorldChatRemainTime(out cost) > 0)
            {
                //检查CD
                if (_dtPlayerMe.CheckWorldChatInCD())
                {
                    LJUIUtils.Instance.ShowUIErrorInfo((int)LJUIErrorID.InCD, string.Empty);
                    return;
                }
                LJUIDataArena.Instance.ShareType = LJUIDataArena.LJShareType.World;

                ShowShareChatPanel();
            }
            else
            {
                string info = LJUIUtils.Instance.GetString("needBuyChatTimes",
                    new[] { cost.ToString(CultureInfo.CurrentCulture) });
                string yes = LJUIUtils.Instance.GetString("Yes");
                string no = LJUIUtils.Instance.GetString("No");
                LJUIUtils.Instance.ShowUIDialog(info,
                    yes, no, DialogStyle.OK_CLOSE,
                    (obje) =>
                    {
                        // The callback reads the pressed button from LJUIDataDialog's shared
                        // instance, not from its argument. Any result other than Ok does nothing.
                        if (LJUIDataDialog.Instance.operate == OperateType.Ok)
                        {
                            if (_dtPlayerMe.Diamond >= cost)
                            {
                                LJUIDataArena.Instance.ShareType = LJUIDataArena.LJShareType.World;

                                ShowShareChatPanel();
                            }
                            else
                            {
                                LJUIUtils.Instance.ShowUIErrorInfo((int)LJUIErrorID.NeedMoreDiamond,
                                    string.Empty);
                            }
                        }
                    });
            }
        }

        private void OnBtnShareToAllianceClick(object data)
        {
            LJUIDataArena.Instance.ShareType = LJUIDataArena.LJShareType.Alliance;

            ShowShareChatPanel();
        }


        /// <summary>
        /// Opens ArenaShareChat as a modal with IsCloseAuto off, so that panel closes only through
        /// its own buttons. ShareType must already be set, because the chat panel reads it on
        /// confirm.
        /// </summary>
        private void ShowShareChatPanel()
        {
            LJMsgUIShow.MsgArg arg = new LJMsgUIShow.MsgArg();
            arg.IsModel = true;
            arg.IsCloseAuto = false;

            LJGame.Instance.SendMessage(this, MsgTarget.UI,
                new LJMsgUIShow((int)LJUIDefine.PanelId.ArenaShareChat, arg));
        }
        #endregion
    }
}
