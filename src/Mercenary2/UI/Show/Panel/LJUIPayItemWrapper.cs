/*
 * Represents one purchasable entry in a VIP payment list. The constructor copies a VipPayItem's
 * values into fields and derives a widget name from the entry's index. FillData then finds this
 * entry's widgets inside a scroll list and hides the optional markers. It fills prices and bonus
 * labels by item type (monthly card or top-up) and purchase history, applies any time-limited
 * discount, and hooks up the select button. A click sends a UI disable message and an order
 * request built from the product fields. OnDiscountTime may have overwritten those fields, so the
 * call order constructor, FillData, click determines what is ordered.
 */
using UnityEngine;
using Cymevel.Mercenary2.UI.Show.Panel;
using Cymevel.Mercenary2.UI.Show.Widget;
using Cymevel.Mercenary2.UI.Utils;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.Data;
using System;
namespace Cymevel.Mercenary2.UI.Show.Panel
{
    /// <summary>
    /// Widget fields stay null until FillData binds them, and Destroy clears them again. The item
    /// value fields are set once by the constructor, and some can later be replaced by discount
    /// data.
    /// </summary>
    public class LJUIPayItemWrapper
    {
        /// <summary>
        /// VIP特权卡
        /// </summary>
        private const int VIP_MOUTH_CARD = 0 ;

        /// <summary>
        /// 超值返利
        /// </summary>
        private const int VIP_PAY = 1;

        /// <summary>
        /// 月卡图片名
        /// </summary>
        private const string VIP_MOUTH_CARD_ICON = "UINewIconVipMounth";

        /// <summary>
        /// 超值返利图片名
        /// </summary>
        private const string VIP_PAY_ICON = "UINewIconVipIcon";

        /// <summary>
        /// 关键词"RMB"
        /// </summary>
        private const string KEYWORD_RMB = "RMB";

        /// <summary>
        /// 关键词"HalfSellCaption"
        /// </summary>
        private const string KEYWORD_SPECIAL = "HalfSellCaption";

        /// <summary>
        /// 实例名字
        /// </summary>
        private const string INSTANCE_ITEMNAME = "LJUIButtonSelect";
        
        /// <summary>
        /// id
        /// </summary>
        public int _itemId = 0;

        /// <summary>
        /// 货币数量
        /// </summary>
        public int _rmb = 0;

        /// <summary>
        /// 道具
        /// </summary>
        public int _dollar = 0;
       
        /// <summary>
        /// 类型
        /// </summary>
        public int _type = 0;
        
        /// <summary>
        /// 花费描述
        /// </summary>
        public string _spendInfo = string.Empty;

        /// <summary>
        /// 是否显示圆角
        /// </summary>
        public int _nConnerIsShow = 0;

        /// <summary>
        /// 文本
        /// </summary>
        public string _caption = string.Empty;

        /// <summary>
        /// 商品id
        /// </summary>
        public string _goodId = string.Empty;

        /// <summary>
        /// 付费次数
        /// </summary>
        private int _iPayTime = 0;

        /// <summary>
        /// 月卡购买次数
        /// </summary>
        private int _iVipMouth = 0;

        /// <summary>
        /// vip钻石数量
        /// </summary>
        private int Count = 0;

        /// <summary>
        /// 常规钻石数量
        /// </summary>
        private int GeneralAdd = 0;

        /// <summary>
        /// 购买经验
        /// </summary>
        private int BuyExp = 0;

        /// <summary>
        /// 首次购买赠送数量
        /// </summary>
        private int FirstAdd = 0;

        /// <summary>
        /// 图片
        /// </summary>
        private int Icon = 0;

        /// <summary>
        /// 选项图标
        /// </summary>
        public LJUIImage imageSelectIcon = null;

        /// <summary>
        /// 圆角图片
        /// </summary>
        public LJUIImage imageConner = null;

        /// <summary>
        /// Caption标签
        /// </summary>
        public LJUILabel labelCaption = null;

        /// <summary>
        /// 价格标签
        /// </summary>
        public LJUILabel labelAmount = null;

        /// <summary>
        /// 可花费标签
        /// </summary>
        public LJUILabel labelSpendInfo = null;

        /// <summary>
        /// 推荐标签
        /// </summary>
        public LJUIImage labelRecommoned = null;

        /// <summary>
        /// 按钮
        /// </summary>
        public LJUIButton btnSelect = null;

        /// <summary>
        /// 特价信息
        /// </summary>
        public LJUILabel labelSpecial = null;

        /// <summary>
        /// 特价标签
        /// </summary>
        public LJUILabel labelDiscount = null;

        /// <summary>
        /// 钻石
        /// </summary>
        public LJUILabel labelDiamondPerDay = null;

        /// <summary>
        /// 恭喜你增加了
        /// </summary>
        public LJUILabel labelPresentCount = null;

        /// <summary>
        /// 增加Vip经验
        /// </summary>
        public LJUILabel labelAddVipExp = null;

        /// <summary>
        ///  购买月卡次数
        /// </summary>
        public LJUILabel labelMonthCount = null;

        /// <summary>
        /// 购买对应的月卡次数给予每日钻石
        /// </summary>
        public LJUILabel labelVipEveryday = null;

        /// <summary>
        ///  返利信息
        /// </summary>
        public LJUILabel labelVipMonthlyInfo = null;

        /// <summary>
        /// 立即获得
        /// </summary>
        public LJUILabel labelVipSlefy = null;

        /// <summary>
        /// 推荐图片
        /// </summary>
        public LJUIImage imgBestValue = null;

        /// <summary>
        /// 最热图片
        /// </summary>
        public LJUIImage imgMostPopular = null;

        /// <summary>
        /// 首冲礼包
        /// </summary>
        public LJUIImage imgFirstBuy = null;

        /// <summary>
        /// 选中图片
        /// </summary>
        public LJUIImage imgSelectIcon = null;

        /// <summary>
        /// 红线
        /// </summary>
        public LJUIImage imageRedLine = null;

        /// <summary>
        /// 特价tab
        /// </summary>
        private LJDtVipPayTab _discountTab = null;

        /// <summary>
        /// 首冲时间
        /// </summary>
        private DateTime FirstPayTime;

        /// <summary>
        /// 是否特价
        /// </summary>
        private bool isDiscout = false;

        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="item">vipPayItem</param>
        /// <param name="i">VipPayItem序号</param>
        public LJUIPayItemWrapper(VipPayItem item,int i)
        {
            // After construction, later methods read only these copies and never the VipPayItem
            // itself.
            _itemId = item.id;
            _rmb = item.rmbCount;
            _type = item.type;
            _spendInfo = item.spendInfo;
            _nConnerIsShow = item.isRecommed;
            _caption = item.caption;
            // Localized strings are looked up once by keyword. rmbText prefixes the displayed
            // price, and specialText becomes the discount caption.
            rmbText = LJUIUtils.Instance.GetString(KEYWORD_RMB);
            specialText = LJUIUtils.Instance.GetString(KEYWORD_SPECIAL);
            // For example, index 3 gives "LJUIButtonSelect3". FillData uses this name as the
            // parent for every child widget lookup and as the button's own name, so it must match
            // the list's instance names.
            WrapperName = INSTANCE_ITEMNAME + i;
            _iVipMouth = item.iVipMouth;
            _iPayTime = item.PayNum;
            firstInfo = item.firstInfo;
            Icon = item.Icon;
            Count = item.Count;
            GeneralAdd = item.GeneralAdd;
            BuyExp = item.BuyExp;
            FirstAdd = item.FirstAdd;
            _goodId = item.goodId;
            // When this tab is null, OnDiscountTime returns at once and price and product fields
            // keep the item's values.
            _discountTab = item.discountTab;
            _dollar = item.dollar;
            // The discount window is measured from this time against the server clock.
            FirstPayTime = item.FirstPayTime;
        }

        /// <summary>
        /// 销毁物件
        /// </summary>
        public void Destroy()
        {
            // Image widgets are destroyed and then cleared. Each null check lets Destroy run
            // before FillData, or a second time, without dereferencing null.
            if (imageSelectIcon != null)
            {
                imageSelectIcon.Destroy();
                imageSelectIcon = null;
            }

            if (imageConner != null)
            {
                imageConner.Destroy();
                imageConner = null;
            }

            if (labelRecommoned != null)
            {
                labelRecommoned.Destroy();
                labelRecommoned = null;
            }

            if (imageRedLine!=null)
            {
                imageRedLine.Destroy();
                imageRedLine = null;
            }
           
            // These labels, the button and the discount tab are only dropped as references;
            // Destroy is not called on them.
            labelCaption = null;
            labelAmount = null;
            labelSpendInfo = null;
            btnSelect = null;
            labelSpecial = null;
            labelDiscount = null;
            _discountTab = null;

            labelDiamondPerDay = null;
            labelPresentCount = null;
            labelAddVipExp = null;
            labelMonthCount = null;
            labelVipEveryday = null;
            labelVipSlefy = null;
            labelVipMonthlyInfo = null;

            if (imgBestValue != null)
            {
                imgBestValue.Destroy();
                imgBestValue = null;
            }

            if (imgMostPopular != null)
            {
                imgMostPopular.Destroy();
                imgMostPopular = null;
            }

            if (imgFirstBuy != null)
            {
                imgFirstBuy.Destroy();
                imgFirstBuy = null;
            }

            if (imgSelectIcon != null)
            {
                imgSelectIcon.Destroy();
                imgSelectIcon = null;
            }
        }

        /// <summary>
        /// 绑定数据
        /// </summary>
        /// <param name="_list">LJUIScrollist控件</param>
        public void FillData(LJUIScrollist _list)
        {
            // With a null list nothing is bound, and the button handler is not attached either.
            if (_list == null)
            {
                return;
            }

            labelAmount = _list.FindWidget<LJUILabel>(WrapperName, "LJUILabelAmount");
            labelCaption = _list.FindWidget<LJUILabel>(WrapperName, "LJUILabelSelectCaption");
            imageSelectIcon = _list.FindWidget<LJUIImage>(WrapperName, "LJUIImageSelectIcon");
            imageRedLine = _list.FindWidget<LJUIImage>(WrapperName, "LJUIImageRedLine");
            labelDiscount = _list.FindWidget<LJUILabel>(WrapperName, "LJUILabelDiscount");

            labelDiamondPerDay = _list.FindWidget<LJUILabel>(WrapperName, "LJUILabelVipMoney");
            labelPresentCount = _list.FindWidget<LJUILabel>(WrapperName, "LJUILabelVipMoney1");
            labelAddVipExp = _list.FindWidget<LJUILabel>(WrapperName, "LJUILabelVipMoney2");
            labelMonthCount = _list.FindWidget<LJUILabel>(WrapperName, "LJUILabelVipMoney3");
            labelVipEveryday = _list.FindWidget<LJUILabel>(WrapperName, "LJUILabelVipEveryday");
            labelVipMonthlyInfo = _list.FindWidget<LJUILabel>(WrapperName, "LJUILabelVipMonthlyInfo");
            labelVipSlefy = _list.FindWidget<LJUILabel>(WrapperName, "LJUILabelVipSlefy");

            imgBestValue = _list.FindWidget<LJUIImage>(WrapperName, "LJUIImageBestValue");
            imgMostPopular = _list.FindWidget<LJUIImage>(WrapperName, "LJUIImageMostPopular");
            imgFirstBuy = _list.FindWidget<LJUIImage>(WrapperName, "LJUIImageFirstBuy");

            imgSelectIcon = _list.FindWidget<LJUIImage>(WrapperName, "LJUIImageSelectIcon2");
            // Optional badges and labels are hidden first, so only the type and history branches
            // below decide what appears.
            if (imgBestValue != null)
            {
                imgBestValue.Visible = false;
            }

            if (imgMostPopular != null)
            {

                imgMostPopular.Visible = false;
            }

            if (imgFirstBuy != null)
            {

                imgFirstBuy.Visible = false;
            }

            if (labelMonthCount != null)
            {

                labelMonthCount.Visible = false;
            }

            if (labelVipEveryday != null)
            {
                labelVipEveryday.Visible = false;
            }

            if (labelVipSlefy != null)
            {
                labelVipSlefy.Visible = false;
            }

            // A value of 1 shows the best-value badge and 2 the most-popular badge; any other
            // value shows neither. The monthly-card-without-purchase branch and the first-top-up
            // branch hide both again.
            if (_nConnerIsShow == 1)
            {
                imgBestValue.Visible = true;
            }
            else if (_nConnerIsShow == 2)
            {
                imgMostPopular.Visible = true;
            }

            if (imgSelectIcon != null)
            {
                // The sprite is chosen by the item's Icon value, then MakePixelPerfect is applied
                // to the image.
                imgSelectIcon.SetIcon(Icon);
                imgSelectIcon.MakePixelPerfect();
            }

           

            if (labelDiamondPerDay != null)
            {
                // For example, GeneralAdd 60 and Count 6 display "66". Both type branches below
                // overwrite this text with Count, so the sum remains only when _type is neither 0
                // nor 1.
                labelDiamondPerDay.SetText((GeneralAdd + Count).ToString());
            }

            if (labelAddVipExp != null)
            {
                labelAddVipExp.SetText("+ " + BuyExp.ToString());
            }

            // Discount markers start hidden, and OnDiscountTime shows them only while the discount
            // window is open.
            if (labelSpecial!=null)
            {
                labelSpecial.SetVisible(false);
            }

            if (imageRedLine != null)
            {
                imageRedLine.SetVisible(false);
            }

            if (labelDiscount != null)
            {
                labelDiscount.SetVisible(false);
            }
            
            if (labelCaption != null)
            {
                labelCaption.SetTextByKeyWord(_caption, string.Empty, string.Empty);
            }

            if (labelSpendInfo != null)
            {
                // The spend text keyword receives the monthly card purchase count as its first
                // argument.
                labelSpendInfo.SetTextByKeyWord(_spendInfo, _iVipMouth.ToString(), string.Empty);
            }

            if (labelVipMonthlyInfo!=null)
            {
                // The monthly info line appears only for monthly card items.
                if (_type==VIP_MOUTH_CARD)
                {
                    labelVipMonthlyInfo.SetVisible(true);
                }
                else
                {
                    labelVipMonthlyInfo.SetVisible(false);
                }
               
            }

            // _rmb holds hundredths of the displayed amount: 680 becomes 6.8 and displays as
            // rmbText followed by "6.8". This is the undiscounted price, because OnDiscountTime
            // runs later.
            float rmb = _rmb/100.0f;
            string strAmount = rmbText + rmb.ToString();
            if (labelAmount != null)
            {
                labelAmount.SetText(strAmount);
            }

            // Monthly card branch: the GameMaster value and Count set here are replaced inside
            // both inner branches.
            if (_type == VIP_MOUTH_CARD)
            {
                if (labelDiamondPerDay != null)
                {
                    labelDiamondPerDay.SetText(LJUIUtils.Instance.GetGameMasterTab().MonthlyCardSend.ToString());
                }

                if (labelPresentCount!=null)
                {
                    labelPresentCount.Visible = true;
                }

                if (labelPresentCount != null)
                {
                    labelPresentCount.SetTextByKeyWord(firstInfo, Count.ToString(), string.Empty);
                }

                // Zero monthly card purchases: all corner and first-buy badges are cleared,
                // including any badge turned on from _nConnerIsShow above.
                if (_iVipMouth == 0)
                {

                    if (imgFirstBuy != null)
                    {
                        imgFirstBuy.Visible = false;
                    }

                    if (imgBestValue != null)
                    {
                        imgBestValue.Visible = false;
                    }

                    if (imgMostPopular != null)
                    {

                        imgMostPopular.Visible = false;
                    }

                    if (labelDiamondPerDay != null)
                    {
                        labelDiamondPerDay.SetText(Count.ToString());
                    }

                    // A first-purchase bonus appears only when FirstAdd is positive. For example,
                    // FirstAdd 300 fills firstInfo with "300"; otherwise the bonus line is hidden.
                    if (labelPresentCount != null && FirstAdd > 0)
                    {
                        labelPresentCount.SetTextByKeyWord(firstInfo, FirstAdd.ToString(), string.Empty);
                    }
                    else
                    {
                        labelPresentCount.Visible = false;
                    }
                    


                }
                else
                {
                    // With at least one purchase, the count and the extra label are shown. The
                    // bonus line switches to the "ExtraDiamond" keyword with GeneralAdd.
                    if (labelMonthCount != null)
                    {
                        labelMonthCount.Visible = true;
                        labelMonthCount.SetText(_iVipMouth.ToString());
                    }

                    if (labelVipSlefy != null)
                    {
                        labelVipSlefy.Visible = true;
                    }

                    if (labelDiamondPerDay != null)
                    {
                        labelDiamondPerDay.SetText(Count.ToString());
                    }

                    if (labelPresentCount != null && GeneralAdd > 0)
                    {
                        labelPresentCount.SetTextByKeyWord("ExtraDiamond", GeneralAdd.ToString(), string.Empty);
                    }
                    else
                    {
                        labelPresentCount.Visible = false;
                    }
                }
            }
            else if (_type == VIP_PAY)
            {
                // Top-up never paid for (PayNum 0): the first-buy badge replaces any corner badge,
                // and the bonus uses FirstAdd.
                if (_iPayTime == 0)
                {
                    if (labelPresentCount != null)
                    {
                        labelPresentCount.Visible =true;
                    }

                    if (imgFirstBuy != null)
                    {
                        imgFirstBuy.Visible = true;
                    }

                    if (imgBestValue != null)
                    {
                        imgBestValue.Visible = false;
                    }

                    if (imgMostPopular != null)
                    {

                        imgMostPopular.Visible = false;
                    }

                    if (labelDiamondPerDay != null)
                    {
                        labelDiamondPerDay.SetText(Count.ToString());
                    }

                    if (labelPresentCount != null && FirstAdd > 0)
                    {
                        labelPresentCount.SetTextByKeyWord(firstInfo, FirstAdd.ToString(), string.Empty);
                    }
                    else
                    {
                        labelPresentCount.Visible = false;
                    }
                }
                else
                {
                    // Repeat top-up: corner badges from _nConnerIsShow stay as set, and the bonus
                    // uses GeneralAdd through the "ExtraDiamond" keyword.
                    if (labelPresentCount != null)
                    {
                        labelPresentCount.Visible = true;
                    }

                    if (labelDiamondPerDay != null)
                    {
                        labelDiamondPerDay.SetText(Count.ToString());
                    }

                    if (labelPresentCount != null && GeneralAdd > 0)
                    {
                        labelPresentCount.SetTextByKeyWord("ExtraDiamond", GeneralAdd.ToString(), string.Empty);
                    }
                    else
                    {
                        labelPresentCount.Visible = false;
                    }
                }
            }

            // This runs after the price label is filled. The discount therefore changes the values
            // used by OnButtonClick, while labelAmount keeps the original price and the discounted
            // price goes to labelDiscount.
            OnDiscountTime();

            // The button is looked up with the list's own name as parent and WrapperName as its
            // name. Its click handler is OnButtonClick.
            btnSelect = _list.FindWidget<LJUIButton>(_list.Name, WrapperName);
            btnSelect.AddMsgHandler(OnButtonClick);
        }

        /// <summary>
        /// 特价时间处理
        /// </summary>
        private void OnDiscountTime()
        {
            // Without a discount tab, visibility and the product fields are left as FillData set
            // them.
            if (_discountTab ==null)
            {
                return;
            }
        
            // Elapsed hours since FirstPayTime are compared with DiscountTime. With DiscountTime
            // 24, 30 elapsed hours ends the discount and hides the markers, while 10 hours keeps
            // it active. Exactly 24 hours still counts as active because the comparison is strict.
            if ((LJTime.ServerTime-FirstPayTime).TotalHours>_discountTab.DiscountTime)
            {
                if (labelSpecial!=null)
                {
                    labelSpecial.SetVisible(false);
                }
                
                imageRedLine.SetVisible(false);
                labelDiscount.SetVisible(false);
               return;
            }

            if (labelSpecial != null)
            {
                labelSpecial.SetVisible(true);
            }
            imageRedLine.SetVisible(true);
            labelDiscount.SetVisible(true);

            string strSpecial = specialText;
            if (labelSpecial!=null)
            {
                labelSpecial.SetText(strSpecial);
            }

            // The discount price is in hundredths too: 300 displays as "3".
            float num = _discountTab.Rmb/100.0f;
            labelDiscount.SetText(num.ToString());
            // Product id, price, dollar amount and caption are replaced, so a later click orders
            // the discounted product.
            _goodId = _discountTab.GoodId;
            _rmb = _discountTab.Rmb;
            _dollar = _discountTab.DollarNum;
            _caption = _discountTab.Caption;
        }

        /// <summary>
        /// 货币相关字符串
        /// </summary>
        private string rmbText = string.Empty;

        /// <summary>
        /// 折扣相关字符串
        /// </summary>
        private string specialText = string.Empty;

        /// <summary>
        ///  WrapperName
        /// </summary>
        public string WrapperName = string.Empty;

        /// <summary>
        /// FirstInfo
        /// </summary>
        private string firstInfo = string.Empty;
        
        /// <summary>
        /// 倒计时id
        /// </summary>
        private int iTimeId = -1;
            
        /// <summary>
        /// 响应按钮
        /// </summary>
        /// <param name="obj"></param>
        public void OnButtonClick(object obj)
        {
            // With no product id, the method only logs and returns, so no disable or order message
            // is sent.
            if (string.IsNullOrEmpty(_goodId))
            {
                Debug.Log("goodId is null");
                return;
            }

            // The UI disable message is sent before the order request.
            LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIDisable(false,false));

            // The order is always for one unit of the current product. total uses the same
            // hundredths as _rmb, and the request carries the login account and the device's
            // unique identifier.
            GenerateOrderArg orderArg=new GenerateOrderArg();
            orderArg.productCount = 1;
            orderArg.productId = _goodId;
            orderArg.productName = _caption;
            orderArg.total = _rmb;
            orderArg.totalDollar = _dollar;
            orderArg.uuid = LJUIDataLoginAccount.Instance.account;
            orderArg.deviceId = SystemInfo.deviceUniqueIdentifier;
            LJMsgGenerateOrder msgOrder=new LJMsgGenerateOrder(orderArg);
            // The order message is addressed to the Regcharge target rather than the UI.
            LJGame.Instance.SendMessage(this, MsgTarget.Regcharge, msgOrder);

        }

    }
}
