/*
 * Handles the confirm-or-cancel panel for exchanging many times at once. It reads the values that
 * LJUILogicExchangeGold stored in the shared LJUIDataExchangeGold instance. On confirm it sends
 * one exchange request with the computed count, and either button hides the panel.
 */
using System;
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Show.Panel;
using Cymevel.MercenarySoldier2.Protocols;

namespace Cymevel.Mercenary2.UI.Logic
{
    /// <summary>
    /// 快速兑换金币界面
    /// </summary>
    public class LJUILogicExchangeGoldTips : LJUILogic
    {
        /// <summary>
        /// 构造选择界面逻辑对象
        /// </summary>
        /// <param name="id">界面逻辑对象ID</param>
        /// <param name="panel">
        /// 此界面逻辑对象对应的界面实现对象
        /// </param>
        public LJUILogicExchangeGoldTips(byte id, LJUIPanel panel)
            : base(id, panel)
        {
        }

        /// <summary>
        /// 初始化对象到默认状态
        /// </summary>
        /// <returns>初始化成功与否状态</returns>
        protected override bool Initial()
        {
            // If the base set-up fails, no panel handler is attached and false is returned.
            if (base.Initial())
            {
                // 添加面板消息接收协议
                this.Panel.AddMsgHandler(this.OnPanelMsgHandler);
                return true;
            }

            return false;
        }

        /// <summary>
        /// 接收面板的消息
        /// </summary>
        /// <param name="obj">
        /// 面板消息
        /// </param>
        private void OnPanelMsgHandler(object obj)
        {
            if (obj is LJUIDefine.PanelBaseMessage)
            {
                this.ProcessPanelBaseMessage((LJUIDefine.PanelBaseMessage)obj);
            }
            else if (obj is string)
            {
                string message = (string)obj;
                // The two event constants differ, so at most one branch runs.
                if (message.CompareTo(LJUIPanelExchangeGoldTips.CloseBtnClickEvent) == 0)
                {
                    this.OnCloseBtnClick();
                }
                if (message.CompareTo(LJUIPanelExchangeGoldTips.ConfirmBtnClickEvent) == 0)
                {
                    this.OnConfirmBtnClick();
                }
            }
        }

        /// <summary>
        /// 响应面板基本消息
        /// </summary>
        /// <param name="message">
        /// 消息对应的值
        /// </param>
        private void ProcessPanelBaseMessage(LJUIDefine.PanelBaseMessage message)
        {
        }

        /// <summary>
        /// 取消按钮点击回调
        /// </summary>
        private void OnCloseBtnClick()
        {
            // Cancel only hides the panel; no request is sent.
            this.HidePanel();
        }

        /// <summary>
        /// 确认按钮点击回调
        /// </summary>
        private void OnConfirmBtnClick()
        {
            // Times is the smaller of two counts: exchanges left under the VIP limit and exchanges
            // left at the current price. A tie takes nowDiaLeftExcTime. Example: limit 30, 12 used
            // and 8 left at this price give 18 versus 8, so 8. With limit 15 and 3 left, 3 is not
            // below 3, so 3. CheckMax is not repeated here; the main screen ran it before opening
            // this panel.
            LJDtPlayerMe.OPExchangeMoney data = new LJDtPlayerMe.OPExchangeMoney();
            if ((LJUIDataExchangeGold.Instance.nowVipExchangeTime - LJUIDataExchangeGold.Instance.buyGoldTime)
                < LJUIDataExchangeGold.Instance.nowDiaLeftExcTime)
            {
                data.Times = (LJUIDataExchangeGold.Instance.nowVipExchangeTime 
                    - LJUIDataExchangeGold.Instance.buyGoldTime);
            }
            else
            {
                data.Times = LJUIDataExchangeGold.Instance.nowDiaLeftExcTime;
            }
            data.type = LJExchangeMoneyTypeEnum.Diamond2Gold;
            LJGame.Instance.SendMessage(
                this,
                MsgTarget.Data,
                    new LJMsgDtOperation(
                    LJDataGlobal.IdDtPlayerMe, 
                    data));
            // The panel is hidden right after sending, whatever the request's outcome.
            this.HidePanel();
        }

        /// <summary>
        /// 隐藏面板
        /// </summary>
        private void HidePanel()
        {
            LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIHide((byte)LJUIDefine.PanelId.ExchangeGoldTips));
        }
    }
}
