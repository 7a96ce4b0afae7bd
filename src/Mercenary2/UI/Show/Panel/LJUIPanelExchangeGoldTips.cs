/*
 * Shows the confirmation panel for exchanging many times at once. It displays the total diamonds
 * to spend and gold to gain, and forwards its two button clicks as string events to
 * LJUILogicExchangeGoldTips. The totals are read from the shared LJUIDataExchangeGold instance
 * each time the panel is shown. They therefore reflect whatever the exchange-gold logic last
 * computed.
 */
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Show.Widget;
using Cymevel.Mercenary2.UI.Utils;
using UnityEngine;

namespace Cymevel.Mercenary2.UI.Show.Panel 
{
    /// <summary>
    /// 快速兑换
    /// </summary>
    public class LJUIPanelExchangeGoldTips : LJUIPanel
    {
        /// <summary>
        /// 取消按钮点击回调
        /// </summary>
        public const string CloseBtnClickEvent = "CloseBtnClickEvent";

        /// <summary>
        /// 确认按钮点击回调
        /// </summary>
        public const string ConfirmBtnClickEvent = "ConfirmBtnClickEvent";

        /// <summary>
        /// 取消按钮
        /// </summary>
        private LJUIButton closeBtn;

        /// <summary>
        /// 确定按钮
        /// </summary>
        private LJUIButton confirmBtn;

        /// <summary>
        /// 要花费钻石数量标签
        /// </summary>
        private LJUILabel labelDiamondValue;

        /// <summary>
        /// 要获得金币数量标签
        /// </summary>
        private LJUILabel labelGoldValue;

        /// <summary>
        /// 初始化一个GUIPanel实例化对象
        /// </summary>
        /// <param name="id">该Panel对象的id号</param>
        public LJUIPanelExchangeGoldTips(int id) :
            base(id)
        {
        }

        /// <summary>
        /// 在子类中,用于初始化本panel的数值
        /// </summary>
        public override void IntialValues()
        {
            // Widgets are found by name, so these strings must match the children of this panel.
            this.closeBtn 
                = this.FindWidget<LJUIButton>("LJUIButtonCancel");
            this.confirmBtn
                = this.FindWidget<LJUIButton>("LJUIButtonOk");

            this.labelDiamondValue
                = FindWidget<LJUILabel>("LJUILabelDiamondValue");
            this.labelGoldValue
                = FindWidget<LJUILabel>("LJUILabelGoldValue");
            // The buttons only forward events; hiding the panel and sending the request are
            // decided by the logic class.
            this.closeBtn.AddMsgHandler(this.OnCloseBtnClick);
            this.confirmBtn.AddMsgHandler(this.OnConfirmBtnClick);
        }


        /// <summary>
        /// 用于不立即显示与触发提取操作的消息优先级
        /// </summary>
        /// <returns>是否需要进行变成显示</returns>
        public override bool Show(LJMsgUIShow.MsgArg arg)
        {
            if (!base.Show(arg))
            {
                return false;
            }

            // Recomputing on every Show picks up values changed since the panel was last open.
            this.UpdatePanel();
            return true;
        }

        /// <summary>
        /// 更新面板数据
        /// </summary>
        private void UpdatePanel()
        {
            // Each total is the per-exchange value times nowDiaLeftExcTime; for example, a cost of
            // 20 with 8 exchanges left shows 160.
            this.labelDiamondValue.SetText((LJUIDataExchangeGold.Instance.buyGoldMoneyNex * 
                LJUIDataExchangeGold.Instance.nowDiaLeftExcTime).ToString());
            this.labelGoldValue.SetText((LJUIDataExchangeGold.Instance.exchangeGoldNex * 
                LJUIDataExchangeGold.Instance.nowDiaLeftExcTime).ToString());
        }

        /// <summary>
        /// 设置界面数据显示
        /// </summary>
        /// <param name="data">显示数据</param>
        /// <returns>
        /// True:设置成功
        /// False:数据格式不匹配，设置失败
        /// </returns>
        public override bool SetData(LJUIData data)
        {
            if (!base.SetData(data))
            {
                return false;
            }

            // SetData accepts LJUIDataExchangeGold but draws nothing; the labels change only when
            // Show calls UpdatePanel.
            if (data is LJUIDataExchangeGold)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// 取消按钮回调
        /// </summary>
        /// <param name="obj">
        /// 按钮对象
        /// </param>
        private void OnCloseBtnClick(object obj)
        {
            // Only the event string is sent; LJUILogicExchangeGoldTips reacts by hiding the panel.
            this.SendMessage(LJUIPanelExchangeGoldTips.CloseBtnClickEvent);
        }

        /// <summary>
        /// 确认按钮回调
        /// </summary>
        /// <param name="obj">
        /// 按钮对象
        /// </param>
        private void OnConfirmBtnClick(object obj)
        {
            // The logic class computes the exchange count and sends the request when it receives
            // this event.
            this.SendMessage(LJUIPanelExchangeGoldTips.ConfirmBtnClickEvent);
        }
    }
}
