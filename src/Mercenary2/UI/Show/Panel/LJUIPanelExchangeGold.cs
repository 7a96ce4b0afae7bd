/*
 * Shows the diamond-to-gold exchange screen. It displays the cost and gold of the next exchange,
 * the remaining count as (left/limit), and a scroll list with one row per exchange result. Button
 * clicks become string events handled by LJUILogicExchangeGold. SetData redraws only the labels.
 * The public UpdatePanel, which the logic calls after an exchange result, reveals the bottom area
 * and appends result rows. OnUpdate watches the shared daily refresh time and sends RefreshLayout
 * when it passes.
 */
using System;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Show.Widget;
using Cymevel.Mercenary2.UI.Utils;
using UnityEngine;
using Cymevel.MercenarySoldier2.Protocols;

namespace Cymevel.Mercenary2.UI.Show.Panel 
{
    /// <summary>
    /// 兑换金币界面
    /// </summary>
    public class LJUIPanelExchangeGold : LJUIPanel
    {
        /// <summary>
        /// 用一次按钮点击事件
        /// </summary>
        public const string UseOnceBtnClickEvent = "UseOnceBtnClickEvent";

        /// <summary>
        /// 用很多次按钮点击事件
        /// </summary>
        public const string UseManyBtnClickEvent = "UseManyBtnClickEvent";

        /// <summary>
        /// 刷新界面
        /// </summary>
        public const string RefreshLayout = "RefreshLayout";

        /// <summary>
        /// 底部面板
        /// </summary>
        private Transform bottomPanel;

        /// <summary>
        /// 一次兑换按钮
        /// </summary>
        private LJUIButton useOnceBtn;

        /// <summary>
        /// 快速兑换按钮
        /// </summary>
        private LJUIButton useManyBtn;

        /// <summary>
        /// 标签:钻石数量
        /// </summary>
        private LJUILabel diamondValue;

        /// <summary>
        /// 标签:金币数量
        /// </summary>
        private LJUILabel goldValue;

        /// <summary>
        /// 标签:剩余次数
        /// </summary>
        private LJUILabel labelValue;

        /// <summary>
        /// 滚动条
        /// </summary>
        private LJUIScrollist scrollList;

        /// <summary>
        /// 初始化一个GUIPanel实例化对象
        /// </summary>
        /// <param name="id">该Panel对象的id号</param>
        public LJUIPanelExchangeGold(int id) :
            base(id)
        {
        }

        /// <summary>
        /// 在子类中,用于初始化本panel的数值
        /// </summary>
        public override void IntialValues()
        {
            // Children and widgets are found by name, so these strings must match the names in the
            // panel's hierarchy.
            this.bottomPanel = FindChild("LJUIBottom", cachedTransform);

            this.useOnceBtn 
                = this.FindWidget<LJUIButton>("LJUIButtonOnce");
            this.useManyBtn
                = this.FindWidget<LJUIButton>("LJUIButtonMore");

            this.diamondValue 
                = FindWidget<LJUILabel>("LJUILabelDiamondValue");
            this.goldValue 
                = FindWidget<LJUILabel>("LJUILabelGoldValue");
            this.labelValue 
                = FindWidget<LJUILabel>("LJUILabelValue");

            this.scrollList
                = this.FindWidget<LJUIScrollist>("LJUIScrollListExchange");
            // The list starts with zero items; rows are added later by the public UpdatePanel.
            this.scrollList.CreateItems(0, "LJUIMore");

            // Buttons only forward events; the limit checks and requests happen in the logic
            // class.
            this.useOnceBtn.AddMsgHandler(this.OnUseOnceBtnClick);
            this.useManyBtn.AddMsgHandler(this.OnUseManyBtnClick);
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

            // On each show the bottom area stays hidden until the first exchange result arrives
            // and UpdatePanel turns it on.
            this.bottomPanel.gameObject.SetActive(false);

            /**< 初始化滚动条数据 */
            LJUIDataExchangeGold.Instance.buyGoldTimeNow = 0;
            // Clearing the list and zeroing buyGoldTimeNow together keeps the row counter equal to
            // the number of rows, which the name lookups in UpdatePanel depend on.
            this.scrollList.ClearItem();
            return true;
        }

        /// <summary>
        /// 更新面板数据
        /// </summary>
        private void UpdatePanel(LJUIDataExchangeGold data)
        {
            this.diamondValue.SetText(data.buyGoldMoneyNex.ToString());
            this.goldValue.SetText(data.exchangeGoldNex.ToString());
            // Example: a limit of 30 with 12 used gives "(18/30)".
            this.labelValue.SetText("(" + (data.nowVipExchangeTime - data.buyGoldTime) + "/" + data.nowVipExchangeTime + ")");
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

            // Any other data type is rejected with false after the base call.
            if (data is LJUIDataExchangeGold)
            {
                this.UpdatePanel((LJUIDataExchangeGold)data);
                return true;
            }

            return false;
        }

        /// <summary>
        /// 一次兑换按钮回调
        /// </summary>
        /// <param name="obj">
        /// 按钮对象
        /// </param>
        private void OnUseOnceBtnClick(object obj)
        {
            this.SendMessage(LJUIPanelExchangeGold.UseOnceBtnClickEvent);
        }

        /// <summary>
        /// 快速兑换按钮回调
        /// </summary>
        /// <param name="obj">
        /// 按钮对象
        /// </param>
        private void OnUseManyBtnClick(object obj)
        {
            this.SendMessage(LJUIPanelExchangeGold.UseManyBtnClickEvent);
        }

        /// <summary>
        /// 更新界面
        /// </summary>
        public void UpdatePanel()
        {
            // Turning the bottom area on here makes the results visible after Show hid it.
            this.bottomPanel.gameObject.SetActive(true);
            //添加滚动条数据
            foreach (LJExchangeInfo item in LJUIDataExchangeGold.Instance.resultItems)
            {
                this.scrollList.AppendItem("LJUIMore");
                // Each new row is found by the template name plus buyGoldTimeNow. Rows appended
                // over several exchanges therefore get distinct lookups while the counter keeps
                // growing.
                LJUILabel labelLeftValue = this.scrollList.FindWidget<LJUILabel>("LJUIMore" + LJUIDataExchangeGold.Instance.buyGoldTimeNow, "LJUILabelSpend2");
                LJUILabel labelRightValue = this.scrollList.FindWidget<LJUILabel>("LJUIMore" + LJUIDataExchangeGold.Instance.buyGoldTimeNow, "LJUILabelGain");
                LJUILabel labelStormValue = this.scrollList.FindWidget<LJUILabel>("LJUIMore" + LJUIDataExchangeGold.Instance.buyGoldTimeNow, "LJUILabelStormValue");

                // PayMoney is formatted through the "ExchangeGold" string, while GainMoney and
                // Critical are shown as plain numbers.
                labelLeftValue.SetText(LJUIUtils.Instance.GetString("ExchangeGold", item.PayMoney.ToString()));
                labelRightValue.SetText(item.GainMoney.ToString());
                labelStormValue.SetText(item.Critical.ToString());
                LJUIDataExchangeGold.Instance.buyGoldTimeNow++;
            }
            //更新界面屏显数据
            this.labelValue.SetText("(" + (LJUIDataExchangeGold.Instance.nowVipExchangeTime - LJUIDataExchangeGold.Instance.buyGoldTime) + "/" + LJUIDataExchangeGold.Instance.nowVipExchangeTime + ")");
            this.diamondValue.SetText(LJUIDataExchangeGold.Instance.buyGoldMoneyNex.ToString());
            this.goldValue.SetText(LJUIDataExchangeGold.Instance.exchangeGoldNex.ToString());
        }

        /// <summary>
        /// 重写渲染逻辑
        /// </summary>
        public override void OnUpdate()
        {
            long currentTicks = LJTime.ServerTime.Ticks;
            // Checked every frame. Once server time passes the refresh time, the time moves
            // forward one day. RefreshLayout then makes the logic rerun OnGetCharInfo, which
            // recomputes today's count and limits.
            if (currentTicks - LJUIDataExchangeGold.Instance.refreshTime.Value.Ticks > 0)
            {
                LJUIDataExchangeGold.Instance.refreshTime = LJUIDataExchangeGold.Instance.refreshTime + new TimeSpan(24, 0, 0);
                this.SendMessage(RefreshLayout);
            }

            base.OnUpdate();
        }
    }
}
