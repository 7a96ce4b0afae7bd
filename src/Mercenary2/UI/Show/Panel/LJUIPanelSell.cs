/*
 * Sell dialog for one bag item: it shows the item's name, count, icon and unit price, plus the
 * chosen quantity and its total. The five buttons only emit named messages; the quantity is
 * decided elsewhere and comes back as LJUIDataSellInfo. SetData must receive the LJUIDataBag
 * first. That pass stores the unit price in perCost and the owned count in the clicked item's
 * totalCount, and the later sell-info pass reads both.
 */
using UnityEngine;
using Cymevel.MercenarySoldier2.Protocols;
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.UI.Show.Widget;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Utils;

namespace Cymevel.Mercenary2.UI.Show.Panel
{
    public class LJUIPanelSell : LJUIPanel
    {
        public const string SellBtnClickEvent   = "SellBtnClickEvent";
        public const string LeftBtnClickEvent   = "LeftBtnClickEvent";
        public const string RightBtnClickEvent  = "RightBtnClickEvent";
        public const string AllBtnClickEvnet    = "AllBtnClickEvnet";
        /// <summary>
        /// This is sent by the widget named LJUIButtonAddRight.
        /// </summary>
        public const string MinBtnClickEvent    = "MinBtnClickEvent";

        LJUILabel nameLabel;
        LJUILabel numLabel;
        LJUILabel costLabel;
        LJUILabel sellCountLabel;

        LJUIImage iconImage;
        LJUIButton leftBtn;
        LJUIButton rightBtn;
        LJUILabel totalCostLabel;
        LJUIButton sellBtn;
        LJUIButton allBtn;
        LJUIImage sideImage;
        LJUIButton minBtn;
        LJUIImage fragImage;

        /// <summary>
        /// This stays 1 until UpdateClickItemInfo parses the item's price, so any total computed
        /// before then equals the sell count.
        /// </summary>
        int perCost = 1;//单个物品的单价

        public LJUIPanelSell(int id)
            : base(id)
        {
        }

        /// <summary>
        /// Widget names must match the panel's children. The five buttons get their click handlers
        /// here, so this must run before any click can be reported.
        /// </summary>
        public override void IntialValues()
        {
            nameLabel = FindWidget<LJUILabel>("LJUILabelEquipName");
            numLabel = FindWidget<LJUILabel>("LJUILabelEquipNumber");
            costLabel = FindWidget<LJUILabel>("LJUILabelSellNumber");
            sellCountLabel = FindWidget<LJUILabel>("LJUILabelSellSum");
            iconImage = FindWidget<LJUIImage>("LJUIImageEquipIcon");
            leftBtn = FindWidget<LJUIButton>("LJUIButtonSubtract");
            rightBtn = FindWidget<LJUIButton>("LJUIButtonAdd");
            totalCostLabel = FindWidget<LJUILabel>("LJUILabelSumNumber");
            sellBtn = FindWidget<LJUIButton>("LJUIButtonSell");
            allBtn = FindWidget<LJUIButton>("LJUIButtonAll");
            sideImage = FindWidget<LJUIImage>("LJUIImageEquipSide");
            minBtn = FindWidget<LJUIButton>("LJUIButtonAddRight");
            fragImage = FindWidget<LJUIImage>("LJUIImageChipIcon1");
            // 设置点击事件
            leftBtn.AddMsgHandler(LeftBtnClick);
            rightBtn.AddMsgHandler(RightBtnClick);
            sellBtn.AddMsgHandler(SellBtnClick);
            allBtn.AddMsgHandler(AllBtnClick);
            minBtn.AddMsgHandler(MinBtnClick);
        }

        private void LeftBtnClick(object obj)
        {
            SendMessage(LeftBtnClickEvent);
        }

        private void RightBtnClick(object obj)
        {
            SendMessage(RightBtnClickEvent);
        }

        private void SellBtnClick(object obj)
        {
            SendMessage(SellBtnClickEvent);
        }
        private void AllBtnClick(object obj)
        {
            SendMessage(AllBtnClickEvnet);
        }
        private void MinBtnClick(object obj)
        {
            SendMessage(MinBtnClickEvent);
        }

        /// <summary>
        /// The two payload types drive two separate update paths. Any other type the base accepts
        /// returns true with no visible change.
        /// </summary>
        public override bool SetData(LJUIData data)
        {
            if (base.SetData(data))
            {

                if (data is LJUIDataBag)
                {
                    UpdateClickItemInfo((data as LJUIDataBag).curClickItem);
                }
                else if (data is LJUIDataSellInfo)
                {
                    UpdateSellInfo(data as LJUIDataSellInfo);
                }
                return true;
            }
            return false;
        }

        private void UpdateClickItemInfo(ClickItemInfo itemInfo)
        {
            LJDtBagItem bagItem = itemInfo.curClickItem;
            numLabel.SetText(bagItem.Number.ToString());
            string name   = string.Empty;
            int cost      = bagItem.Number;
            // The owned count is stored on the ClickItemInfo. UpdateSellInfo later reads it
            // through LJUIDataBag.Instance as the denominator of the count label.
            itemInfo.totalCount = cost;
            string costStr = "0";
            // Equipment prices come from LJDtEquipTab and everything else from LJDtPItemTab. Both
            // pass their SellMoneys field to UIUtils.SpliteStr with separator '|' and index 1.
            if(itemInfo.curClickItem.ResType == LJItemTypeEnum.Equip)
            {
                LJDtEquipTab equipTab = itemInfo.tab as LJDtEquipTab;
                name =  equipTab.Name;
                costStr = UIUtils.SpliteStr(equipTab.SellMoneys, '|', 1);
            }
            else
            {
                LJDtPItemTab tab = itemInfo.tab as LJDtPItemTab;
                name =  tab.Name;
                costStr = UIUtils.SpliteStr(tab.SellMoneys, '|', 1);
            }
            nameLabel.SetTextByKeyWord(name);
            numLabel.SetText(cost.ToString());
            costLabel.SetText(costStr);
            // int.Parse throws FormatException when the extracted text is not an integer. On
            // success, perCost feeds every later total.
            perCost = int.Parse(costStr);
            iconImage.SetIcon(bagItem.iconResId);

            if (bagItem.ResType == LJItemTypeEnum.Frag || bagItem.ResType == LJItemTypeEnum.HeroFrag) 
            {
                fragImage.SetVisible (true);
            }
            else
            {
                fragImage.SetVisible (false);
            }
            sideImage.SetSpriteByName(LJUIUtils.Instance.GetItemBIconByQuality(bagItem.ResType, (byte)bagItem.Quality));
        }
        private void UpdateSellInfo(LJUIDataSellInfo sellIno)
        {
            int sellCount = sellIno.sellCount;
            // The owned count comes from the singleton, not from sellIno, so it shows whatever the
            // last item pass stored.
            int totalCount = LJUIDataBag.Instance.curClickItem.totalCount;
            string totalStr = string.Format("{0}/{1}", sellCount, totalCount);
            sellCountLabel.SetText(totalStr);

            // Example: selling 3 of 10 owned at perCost 50 shows "3/10" and a total of 150.
            int totalCost = sellCount * perCost;
            totalCostLabel.SetText(totalCost.ToString());
        }
    }
}
