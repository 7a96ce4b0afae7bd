/*
 * Connects data changes to the function-open tip panel. Initial registers OnDataChange with the
 * data side under id 194, and a PanelDestory message removes the same handler. Each
 * OPFunctionTipsNotice in a change batch writes its type into the shared LJUIDataFunctionTips
 * instance and pushes it to the panel. Hide messages send a hide request for id 99 through the UI
 * target.
 */
using System.Collections.Generic;
using UnityEngine;

using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Utils;
using Cymevel.Mercenary2.Message;

using Cymevel.Mercenary2.UI.Show.Widget;
using Cymevel.Mercenary2.UI.Show.Panel;
using Cymevel.MercenarySoldier2.Protocols;

namespace Cymevel.Mercenary2.UI.Logic
{
    /// <summary>
    /// 功能开启提示
    /// </summary>
    public class LJUILogicFunctionTips : LJUILogic
    {
        private LJUIPanelFunctionTips tipPanel;

        public LJUILogicFunctionTips(byte id, LJUIPanel panel) : base(id, panel)
        { }
        protected override bool Initial()
        {
            if (base.Initial())
            {
                // The cast assumes the panel given to the constructor is an LJUIPanelFunctionTips;
                // any other panel type makes it throw here.
                tipPanel = (LJUIPanelFunctionTips)Panel;
                Panel.AddMsgHandler(OnPanelMsgHandler);
                //数据监测 功能开启提示
                LJGame.Instance.SendMessage(this, MsgTarget.Data,
                    new LJMsgDtAddChangeHandler(194, this.OnDataChange));
                return true;
            }
            else
                return false;
        }

        //面板的消息处理
        private void OnPanelMsgHandler(object obj)
        {
            if (obj is LJUIDefine.PanelBaseMessage)
            {
                // The boxed value is unboxed to int and then cast to the enum, which relies on the
                // enum's underlying type being int.
                ProcessPanelBaseMessage((LJUIDefine.PanelBaseMessage)(int)obj);
            }
        }

        //处理基础消息
        private void ProcessPanelBaseMessage(LJUIDefine.PanelBaseMessage message)
        {
            // Nothing happens on show; the panel gets its content only when a notice arrives
            // through OnDataChange.
            if (message == LJUIDefine.PanelBaseMessage.PanelShow)
            { }
            else if (message == LJUIDefine.PanelBaseMessage.PanelAutoHide ||
                message == LJUIDefine.PanelBaseMessage.PanelHide)
            {
                // Automatic and manual hide both go through the same hide request.
                HidePanel();
            }
            else if (message == LJUIDefine.PanelBaseMessage.PanelDestory)
            {
                //数据监测 功能开启提示
                LJGame.Instance.SendMessage(this, MsgTarget.Data,
                    new LJMsgDtDelChangeHandler(194, this.OnDataChange));
            }
        }
        //关闭界面
        private void HidePanel()
        {
            LJGame.Instance.SendMessage(this, MsgTarget.UI,
                new LJMsgUIHide(99));
        }
        //数据变更
        private void OnDataChange(LJData data, List<LJDtOperationParam> changeParams)
        {
            //功能开启提示
            if (data is LJDtFunctionTips)
            {
                // Each notice is applied immediately. With several notices in one batch, the panel
                // ends up showing the type of the last one.
                LJDtFunctionTips.OPFunctionTipsNotice opResMaxLevel = null;
                for (int i = 0; i < changeParams.Count; i++)
                {
                    LJDtOperationParam changeParam = changeParams[i];
                    if (changeParam is LJDtFunctionTips.OPFunctionTipsNotice)
                    {
                        opResMaxLevel = changeParam as LJDtFunctionTips.OPFunctionTipsNotice;
                        // If there is no panel reference the notice is dropped, not queued.
                        if (tipPanel != null)
                        {
                            // The same shared instance is changed and passed on every time, so the
                            // panel always sees the type written last.
                            LJUIDataFunctionTips fdata = LJUIDataFunctionTips.Instance;
                            fdata.funcType = opResMaxLevel.type;
                            tipPanel.SetData(fdata);
                        }
                    }
                }
            }
        }
    }
}
