/*
 * Draws the monthly sign-in grid. After the widgets are bound, the logic calls SetData with the
 * shared LJUIDataSign. UpdateSignList then rebuilds one list cell per day entry, chooses which
 * state images each cell shows, and stores canSign and needPay on each entry for the logic to read
 * on click. Button clicks become string messages sent to the logic, with the clicked cell's index
 * placed in the shared data first. OnUpdate compares server time with the stored refresh time and
 * sends RefreshLayout when it passes, which makes the logic rebuild the data and call SetData
 * again.
 */
using System;
using UnityEngine;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Show.Widget;
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.UI.Utils;
using Cymevel.MercenarySoldier2.Protocols;

namespace Cymevel.Mercenary2.UI.Show.Panel
{
    /// <summary>
    /// 签到界面
    /// </summary>
    public class LJUIPanelSign : LJUIPanel
    {
        #region 事件

        /// <summary>
        /// 关闭按钮点击事件
        /// </summary>
        public const string CloseBtnClickEvent = "CloseBtnClickEvent";
        /// <summary>
        ///列表选择按钮点击
        /// </summary>
        public const string ItemClickEvent = "ItemClickEvent";
        /// <summary>
        ///签到详情按钮点击
        /// </summary>
        public const string SignInfoBtnClickEvent = "SignInfoBtnClickEvent";

        /// <summary>
        /// Sent by OnUpdate when the daily refresh time passes; the logic answers by rebuilding the
        /// day list.
        /// </summary>
        public const string RefreshLayout = "RefreshLayout";
        #endregion

        /// <summary>
        /// 关闭按钮
        /// </summary>
        private LJUIButton closeBtn;
        /// <summary>
        /// 签到详情按钮
        /// </summary>
        private LJUIButton signInfoBtn;
        /// <summary>
        /// 滚动列表
        /// </summary>
        private LJUIScrollist signList;
        /// <summary>
        /// 标签：签到次数
        /// </summary>
        private LJUILabel labelTimeInfo;
        /// <summary>
        /// 标签：月份
        /// </summary>
        private LJUILabel labelTopCaption;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="id">面板ID</param>
        public LJUIPanelSign(int id)
            : base(id)
        {
        }

        /// <summary>
        /// 面板初始化界面
        /// </summary>
        public override void IntialValues()
        {
            // Widgets are found by name in the panel's hierarchy, so these names must match it.
            signList = FindWidget<LJUIScrollist>("LJUIScrollPanelSignList");
            labelTimeInfo = FindWidget<LJUILabel>("LJUILabelTimeNum");
            closeBtn = FindWidget<LJUIButton>("LJUIButtonClose");
            signInfoBtn = FindWidget<LJUIButton>("LJUIButtonSignInfo");
            labelTopCaption = FindWidget<LJUILabel>("LJUILabelTopCaption");
            closeBtn.AddMsgHandler(OnCloseBtnClick);
            signInfoBtn.AddMsgHandler(OnSignInfoBtnClick);
            // The list starts with no cells; UpdateSignList creates one per day once data arrives.
            signList.CreateItems(0, "Item");
           
        }


        /// <summary>
        /// 显示面板
        /// </summary>
        /// <param name="arg">参数</param>
        /// <returns>是否显示成功</returns>
        public override bool Show(LJMsgUIShow.MsgArg arg)
        {
            bool result = base.Show(arg);
            if (!result)
            {
                return false;
            }       
            return true;
        }
        /// <summary>
        /// 销毁的时候，清理一些数据
        /// </summary>
        public override void Destroy()
        {
            // While the scale animation is unfinished, destruction is put off by setting
            // delayDestroy and returning, and the widget fields stay in place. They are cleared
            // only on the real destroy.
            if (!isScaleDone)
            {
                delayDestroy = true;
                return;
            }

            closeBtn = null;
            signInfoBtn = null;
            signList = null;
            labelTimeInfo = null;
            labelTopCaption = null;
            base.Destroy();
        }
        #region 事件处理

        /// <summary>
        /// 点击关闭按钮，设置事件
        /// </summary>
        /// <param name="sender">触发对象</param>
        private void OnCloseBtnClick(object sender)
        {
            SendMessage(CloseBtnClickEvent);
        }
        /// <summary>
        /// 点击签到详情按钮，设置事件
        /// </summary>
        /// <param name="sender">触发对象</param>
        private void OnSignInfoBtnClick(object sender)
        {
            SendMessage(SignInfoBtnClickEvent);
        }
        /// <summary>
        /// 点击列表选择按钮，设置事件
        /// </summary>
        /// <param name="obj">触发对象</param>
        private void OnItemClick(object obj)
        {
            // The button's userData holds the cell's zero-based index, written in UpdateSignList.
            // It is parsed and stored before ItemClickEvent so the logic reads the matching entry.
            var button = (LJUIButton)obj;
            LJUIDataSign.Instance.itemIndex = int.Parse(button.userData);
            SendMessage(ItemClickEvent);

        }



        #endregion

        #region 更新数据
        /// <summary>
        /// 显示列表
        /// </summary>
        private void UpdateSignList(LJUIDataSign data)
        {
            signList.RefreshLayout();

            // The caption uses server time shifted back five hours, the same shift the logic
            // applies when it picks the month's table rows, so caption and rows name the same
            // month.
            var now = LJTime.ServerTime.AddHours(-5);//当前的当地时间
            switch (now.Month)
            {
                case 1: labelTopCaption.SetTextByKeyWord("January", string.Empty, string.Empty); break;
                case 2: labelTopCaption.SetTextByKeyWord("February", string.Empty, string.Empty); break;
                case 3: labelTopCaption.SetTextByKeyWord("March", string.Empty, string.Empty); break;
                case 4: labelTopCaption.SetTextByKeyWord("April", string.Empty, string.Empty); break;
                case 5: labelTopCaption.SetTextByKeyWord("May", string.Empty, string.Empty); break;
                case 6: labelTopCaption.SetTextByKeyWord("June", string.Empty, string.Empty); break;
                case 7: labelTopCaption.SetTextByKeyWord("July", string.Empty, string.Empty); break;
                case 8: labelTopCaption.SetTextByKeyWord("August", string.Empty, string.Empty); break;
                case 9: labelTopCaption.SetTextByKeyWord("September", string.Empty, string.Empty); break;
                case 10: labelTopCaption.SetTextByKeyWord("October", string.Empty, string.Empty); break;
                case 11: labelTopCaption.SetTextByKeyWord("November", string.Empty, string.Empty); break;
                case 12: labelTopCaption.SetTextByKeyWord("December", string.Empty, string.Empty); break;
                // Month is always 1 to 12, so this branch is never taken.
                default: break;
            }

            if (this.signList != null && data != null)
            {   
                // Old cells are cleared and one cell is created per entry. The cells are named
                // Item0, Item1 and so on, and the lookups below rely on those names.
                this.signList.ClearItem();
                bool needInitial = this.signList.CreateItems(data.signList.Count, "Item");
                // Cells are filled only when CreateItems reports that they need setting up;
                // otherwise the list is only laid out again.
                if (needInitial)
                {
                    int dayCounter = 0;
                    LJUIDataSign Instance = LJUIDataSign.Instance;
                    labelTimeInfo.SetText(Instance.signinTimes.ToString(), 0);

                    foreach (var item in data.signList)
                    {
                        // Every widget is looked up under the cell named by the running counter,
                        // so dayCounter must advance in step with the entries.
                        var no_sign = this.signList.FindWidget<LJUIImage>("Item" + dayCounter, "LJUIImageBlack");
                        var canSignAward = this.signList.FindWidget<LJUIImage>("Item" + dayCounter, "LJUIImageGain");
                        var needPayImage = this.signList.FindWidget<LJUIImage>("Item" + dayCounter, "LJUIImageGainDouble");
                        var signButton = this.signList.FindWidget<LJUIButton>("Item" + dayCounter, "LJUIButtonSelectSign");
                        var doubleLabel = this.signList.FindWidget<LJUILabel>("Item" + dayCounter, "LJUILabelVipReward");
                        var cornerImage = this.signList.FindWidget<LJUIImage>("Item" + dayCounter, "LJUIImageCorner");
                        var cornerGrayImage = this.signList.FindWidget<LJUIImage>("Item" + dayCounter, "LJUIImageCornerGray");
                        var awardIcon = this.signList.FindWidget<LJUIImage>("Item" + dayCounter, "LJUIImageItemIcon");
                        var bgImage = this.signList.FindWidget<LJUIImage>("Item" + dayCounter, "LJUIImageSignSide");
                        var awardNum = this.signList.FindWidget<LJUILabel>("Item" + dayCounter, "LJUILabelSelectSign");
                        var has_sign = this.signList.FindWidget<LJUIImage>("Item" + dayCounter, "LJUIImageGet");
                        var canSign = this.signList.FindWidget<LJUIImage>("Item" + dayCounter, "LJUIImageSelectGive");
                        var soulIcon = this.signList.FindWidget<LJUIImage>("Item" + dayCounter, "LJUIImageSoulIcon1");
                        var chipIcon = this.signList.FindWidget<LJUIImage>("Item" + dayCounter, "LJUIImageChipIcon1");
                        // The highlight object under the cell is hidden by default and switched on
                        // only for a cell that can be signed.
                        var itemBox = FindChild("Item" + dayCounter, cachedTransform, false);
                        GameObject flag = FindChild("TX_Uisign",itemBox, false).gameObject;
                        flag.SetActive(false);
                        //碎片的个数
                        awardNum.SetText(string.Empty + item.AwardNum);

                        // Diamond rewards show the currency icon instead of the icon id taken from
                        // the config tables.
                        if ((LJDropDownEnum)item.AwardType == LJDropDownEnum.Diamond)
                        {
                            awardIcon.SetIcon(LJUIUtils.Instance.GetMoneyIconIDByType(LJDropDownEnum.Diamond));
                        }
                        else
                        {
                            awardIcon.SetIcon(item.IconId);
                        }
                        // A chip marker shows only for hero fragment and item fragment rewards.
                        chipIcon.Visible = item.IconType == (byte)LJItemTypeEnum.HeroFrag || item.IconType == (byte)LJItemTypeEnum.Frag;
                        //bg图
                        bgImage.SetSpriteByName(LJUIUtils.Instance.GetItemBIconByQuality((LJItemTypeEnum)item.IconType, item.ItemQuality));

                        cornerImage.SetVisible(false);
                        cornerGrayImage.SetVisible(false);
                        doubleLabel.SetVisible(false);
                        //默认设置
                        item.canSign = false;
                        // Both flags are reset on each draw, so an entry carries no state over
                        // from a previous draw.
                        item.needPay = false;
                        needPayImage.SetVisible(false);

                        bool isChengeShow = false;
                        bool findTag = false;
                        // A nonzero DoubleLevel marks a VIP-double day: its label shows the level,
                        // and a corner image is chosen further down.
                        if (item.DoubleLevel != 0)
                        {
                            doubleLabel.SetTextByKeyWord("VipDouble", item.DoubleLevel.ToString(), string.Empty);
                            doubleLabel.SetVisible(true);
                            isChengeShow = true;
                        }
                        else
                        {
                            doubleLabel.SetVisible(false);
                        }
                        DateTime? zeroTime = Instance.refreshTime;
                        // 864000000000 ticks is one day, since a tick is 100 ns. When the stored
                        // refresh time is more than a day after the last sign-in, the next day is
                        // open. With signinTimes 4, the entry with SignTime 5 becomes signable and
                        // entries from SignTime 6 on show as unsigned.
                        if (((DateTime)zeroTime - Instance.lastSigninTime).Ticks > 864000000000)
                        {
                            if ((item.SignTime - 1) == Instance.signinTimes)
                            {
                                item.canSign = true;
                                no_sign.SetVisible(false);
                                canSignAward.SetVisible(false);
                                has_sign.SetVisible(true);
                                canSign.SetVisible(true);
                                flag.SetActive(true);
                                // The signable day's index is recorded as the double-award day
                                // only when the player's VIP level reaches its nonzero double
                                // level.
                                if (Instance.vipLevel >= item.DoubleLevel && item.DoubleLevel != 0)
                                {
                                    Instance.awardDoubleItem = (Int16)dayCounter;
                                }
                                findTag = true;
                            }
                            if ((item.SignTime - 1) > Instance.signinTimes)
                            {
                                item.canSign = false;
                                no_sign.SetVisible(true);
                                canSignAward.SetVisible(false);
                                has_sign.SetVisible(false);
                                canSign.SetVisible(false);
                                findTag = true;
                            }
                        }
                        else
                        {
                            // Otherwise, entries beyond signinTimes show as unsigned, and entries
                            // at or below it keep the cell's default images unless the check below
                            // applies.
                            if (item.SignTime > Instance.signinTimes)
                            {
                                item.canSign = false;
                                no_sign.SetVisible(true);
                                canSignAward.SetVisible(false);
                                has_sign.SetVisible(false);
                                canSign.SetVisible(false);
                                findTag = true;
                            }
                            // The most recently signed day is marked as paid when it is a double
                            // day and signinDouble differs from signinTimes. It is also signable
                            // when the VIP level is high enough, for example VIP 3 on a day with
                            // DoubleLevel 2.
                            if (item.SignTime == Instance.signinTimes && Instance.signinTimes != Instance.signinDouble && item.DoubleLevel != 0)
                            {
                                needPayImage.SetVisible(true);
                                item.needPay = true;
                                canSignAward.SetVisible(false);

                                if (Instance.vipLevel >= item.DoubleLevel)
                                {
                                    item.canSign = true;
                                    no_sign.SetVisible(false);
                                    has_sign.SetVisible(true);
                                    canSign.SetVisible(true);
                                    flag.SetActive(true);
                                    findTag = true;
                                }
                            }
                        }

                        // Double days that got a state above show the coloured corner; double days
                        // left untouched show the grey one.
                        if (findTag && isChengeShow)
                        {
                            cornerImage.SetVisible(true);
                        }
                        if (!findTag && isChengeShow)
                        {
                            cornerGrayImage.SetVisible(true);
                        }
                        signButton.AddMsgHandler(OnItemClick);
                        // This index is what OnItemClick parses back into itemIndex.
                        signButton.userData = dayCounter.ToString();
                        dayCounter++;

                    }
                }
                this.signList.RefreshLayout();
            }

        }


        /// <summary>
        /// 更新界面显示.
        /// </summary>
        /// <param name="data">数据</param>
        /// <returns>是否更新成功</returns>
        public override bool SetData(LJUIData data)
        {
            // Only LJUIDataSign is drawn; any other data, or a failed base update, returns false.
            if (base.SetData(data))
            {
                if (data is LJUIDataSign)
                {
                    UpdateSignList((LJUIDataSign)data);
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// 获取当前界面相关数据.
        /// </summary>
        /// <param name="type">数据类型</param>
        /// <returns>数据</returns>
        public override object GetData(Type type)
        {
            // Returns the shared singleton for LJUIDataSign requests and null for every other
            // type.
            if (type.Equals(typeof(LJUIDataSign)))
            {
                LJUIDataSign data = LJUIDataSign.Instance;
                return data;
            }

            return null;
        }
        #endregion
        /// <summary>
        /// 判断是否刷新签到表
        /// </summary>
        public override void OnUpdate()
        {
            long now = LJTime.ServerTime.Ticks;
            DateTime? zeroTime = LJUIDataSign.Instance.refreshTime;
           
            // Runs on each update: once server time passes the stored refresh time, a rebuild is
            // requested.
            if ((now - zeroTime.Value.Ticks) > 0)
            {
                var Instance = LJUIDataSign.Instance;
                // The refresh time moves forward exactly 24 hours per pass. If it lags by several
                // days, several updates in a row each advance it one day and each send
                // RefreshLayout.
                Instance.refreshTime = Instance.refreshTime + new TimeSpan(24,0,0);
                SendMessage(RefreshLayout);
            }
            

            base.OnUpdate();
        }
    }
}
